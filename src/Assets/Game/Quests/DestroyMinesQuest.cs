/*
 * Quest to explode a number of mines. OnCreate derives a target from Index, completion compares
 * FromObjectives with it, and the reward grows with Index. There is no Execute action in the list.
 * The next one is due a day after the previous completion.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;

namespace Assets.Game.Quests
{
    public class DestroyMinesQuest : QuestBase
    {
        #region Members

        private int MinesCount = 150;

        #endregion

        #region Methods

        public override SpecState GetPotionType()
        {
            // Index values with remainder 3 mod 9 give SpecState value 1, and all others give
            // value 3.
            return (SpecState)(Index % 9 == 3 ? 1 : 3);
        }
        
        public override int CalcPoints()
        {
            // Pays 200 times (Index/2 + 1), capped at 4: Index 0 gives 200, Index 3 gives 500, and
            // Index 6 or more gives 800.
            return Convert.ToInt32(200 * Math.Min(Index * 0.5f + 1, 4));
        }

        public override DateTime GetNextQuestTime()
        {
            return PrevCompletedDate.AddDays(1);
        }

        public override QuestType GetQuestType()
        {
            return QuestType.DestroyMines;
        }
        
        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_ExplodedMines") + ": " + GetObjectives();
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Menu_BombsAndMines");
        }

        public override bool IsCompleted()
        {
            return FromObjectives >= ToObjectives;
        }

        public override bool IsExecutable()
        {
            return false;
        }

        public override void OnCreate()
        {
            FromObjectives = 0;
            // The target falls between 150 and 300. Index 1 gives 150 + round(0.8415 × 150 =
            // 126.2) = 276.
            ToObjectives = MinesCount + Convert.ToInt32(Math.Abs(Math.Sin(Index)) * MinesCount);
        }

        #endregion
    }
}
