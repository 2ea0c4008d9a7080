/*
 * Tracks a combo quest. OnCreate derives a target combo count from Index and resets progress, and
 * completion compares FromObjectives with that target. The reward grows with Index and the quest
 * has no Execute action in the list. The next one is due eight hours after the previous
 * completion.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;

namespace Assets.Game.Quests
{
    public class ComboQuest : QuestBase
    {
        #region Members

        const int ComboCount = 4;

        #endregion

        #region Methods

        public override SpecState GetPotionType()
        {
            // Index values with remainder 1 mod 8 (1, 9, 17…) give SpecState value 1, and all
            // others give value 3.
            return (SpecState)(Index % 8 == 1 ? 1 : 3);
        }

        public override int CalcPoints()
        {
            // This works out to 100 times Index clamped to 1..6: Index 0 or 1 gives 100, Index 4
            // gives 400, and Index 9 gives 600.
            return Convert.ToInt32(200 * Math.Max(1, Math.Min(Index, 6)) * 0.5f);
        }

        public override QuestType GetQuestType()
        {
            return QuestType.Combo;
        }

        public override bool IsCompleted()
        {
            return FromObjectives >= ToObjectives;
        }

        public override DateTime GetNextQuestTime()
        {
            return PrevCompletedDate.AddHours(8);
        }

        public override bool IsExecutable()
        {
            return false;
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_Combo") + ": " + GetObjectives();
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Menu_Combo");
        }

        public override void OnCreate()
        {
            FromObjectives = 0;
            // The target falls between 4 and 7. For Index 1, |sin 1|/1.35 ≈ 0.623, times 4 ≈ 2.49,
            // which rounds to 2, so the target is 6.
            ToObjectives = ComboCount + Convert.ToInt32(Math.Abs(Math.Sin(Index) / 1.35f) * ComboCount);
        }

        #endregion
    }
}
