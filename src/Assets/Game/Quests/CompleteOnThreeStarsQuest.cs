/*
 * Asks the player to replay the first level whose saved GamePrefs value is 1 or 2. OnCreate stores
 * that level's index in ToObjectives, IsCompleted checks whether that level's value is now 3, and
 * Execute selects the level and starts a game. The quest is only creatable when such a level
 * exists before the first zero entry. The next one becomes due four hours after the previous
 * completion.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using SmartLocalization;

namespace Assets.Game.Quests
{
    public class CompleteOnThreeStarsQuest : QuestBase
    {
        #region Methods

        public override SpecState GetPotionType()
        {
            return SpecState.None;
        }

        public override int CalcPoints()
        {
            return 200;
        }

        public override QuestType GetQuestType()
        {
            return QuestType.ThreeStarsComplete;
        }

        public override bool IsCreatable()
        {
            // OnCreate stores GetFirstNotThreeStars in ToObjectives and IsCompleted indexes the
            // level array with it, so this declines creation when the search finds no level.
            return base.IsCreatable() && GetFirstNotThreeStars() != -1;
        }

        /// <summary>
        /// Scans levels in order. A 0 entry stops the scan with -1, so only levels before the first
        /// 0 are considered; otherwise it returns the first index below 3. Examples: {3,3,2,0}
        /// gives 2, {3,0,1} gives -1, and all 3s gives -1.
        /// </summary>
        int GetFirstNotThreeStars()
        {
            byte[] levels = GamePrefs.GetLevels();
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i] == 0)
                {
                    return -1;
                }
                if (levels[i] < 3)
                {
                    return i;
                }
            }
            return -1;
        }

        public override bool IsCompleted()
        {
            byte[] levels = GamePrefs.GetLevels();
            // Here ToObjectives is a level index, not a count, so completion is read live from the
            // saved level data rather than from FromObjectives.
            return levels[ToObjectives] == 3;
        }

        public override DateTime GetNextQuestTime()
        {
            return PrevCompletedDate.AddHours(4);
        }

        public override bool IsExecutable()
        {
            return true;
        }

        public override string GetExecuteText()
        {
            return TranslateHelper.GetTextValue("Menu_Play");
        }

        public override string GetText()
        {
            // Shows the level one-based in a highlight colour, so index 4 appears as 5.
            return TranslateHelper.GetTextValue("Menu_EndLevel") + ": <color=#DB8D00>" + (ToObjectives + 1) + "</color>";
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Quest_ThreeStarsLevelComplete");
        }

        public override void OnCreate()
        {
            ToObjectives = GetFirstNotThreeStars();
        }

        public override void Execute()
        {
            // The level has to be selected before BeginGame so the game starts on the quest's
            // level.
            GamePrefs.SelectedLevel = ToObjectives;
            BallContainer.Instanse.BeginGame(true);
        }

        #endregion
    }
}
