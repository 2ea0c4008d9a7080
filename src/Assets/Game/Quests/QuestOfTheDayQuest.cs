/*
 * Daily quest whose kind comes from Index mod 3: score, balls of one kind, or chain. OnCreate sets
 * the target from the kind and Index. GetText builds the description from the kind, using Index
 * mod 7 to pick the ball text for the balls kind. Completion compares FromObjectives with the
 * target, and the reward is a flat 800. Only Index values with remainder 2 mod 8 show the Bomb
 * potion. The next quest is due eight hours after the previous completion.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Quests.Enums;
using Assets.Game.Tools;
using SmartLocalization;

namespace Assets.Game.Quests
{
    public class QuestOfTheDayQuest : QuestBase
    {
        #region Members

        const int ScoreCount = 2500;
        const int BallsCount = 210;
        const int ChainCount = 4;

        #endregion

        #region Methods

        public override SpecState GetPotionType()
        {
            if (Index % 8 == 2)
            {
                return SpecState.Bomb;
            }
            return SpecState.None;
        }

        public QuestOfTheDayType GetQuestOfTheDayType()
        {
            // Index 0, 3, 6… gives Score; 1, 4, 7… gives Balls; and 2, 5, 8… gives Chain.
            switch (Index % 3)
            {
                case 0:
                    return QuestOfTheDayType.Score;
                case 1:
                    return QuestOfTheDayType.Balls;
                default:
                    return QuestOfTheDayType.Chain;
            }
        }

        public override QuestType GetQuestType()
        {
            return QuestType.QuestOfTheDay;
        }

        public override DateTime GetNextQuestTime()
        {
            return PrevCompletedDate.AddHours(8);
        }

        public override bool IsCompleted()
        {
            return FromObjectives >= ToObjectives;
        }

        public override bool IsExecutable()
        {
            return false;
        }

        public int GetBallIndex()
        {
            // Index 10, for example, is a Balls quest (10 mod 3 = 1) with ball index 3, the
            // aquamarine text.
            return Index % 7;
        }

        public override string GetText()
        {
            string quest = string.Empty;
            if (GetQuestOfTheDayType() == QuestOfTheDayType.Balls)
            {
                switch (GetBallIndex())
                {
                    case 0:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyRedBalls");
                        break;
                    case 1:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyGreenBalls");
                        break;
                    case 2:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyBlueBalls");
                        break;
                    case 3:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyAquamarineBalls");
                        break;
                    case 4:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyPurpleBalls");
                        break;
                    case 5:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyYellowBalls");
                        break;
                    case 6:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyWhiteBalls");
                        break;
                    case 7:
                        quest = TranslateHelper.GetTextValue("Quest_DestoyBlackBalls");
                        break;
                }
            }
            else {
                // For other kinds the key is built from enum names, for example
                // Quest_QuestOfTheDay_Score or Quest_QuestOfTheDay_Chain.
                quest = TranslateHelper.GetTextValue("Quest_" + GetQuestType() + "_" + GetQuestOfTheDayType());
            }
            return quest + ": " + GetObjectives();
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Quest_QuestOfTheDay");
        }

        /// <summary>
        /// Срабатывает сразу после создания объекта задания
        /// </summary>
        public override void OnCreate()
        {
            FromObjectives = 0;
            switch (GetQuestOfTheDayType())
            {
                case QuestOfTheDayType.Score:
                    // The score target is 2500..5000 using sin(Index × 10). Index 3 gives |sin 30|
                    // ≈ 0.988, so 2500 + 2470 = 4970.
                    ToObjectives = ScoreCount + Convert.ToInt32(Math.Abs(Math.Sin(Index * 10)) * ScoreCount);
                    break;
                case QuestOfTheDayType.Balls:
                    // The balls target is 225..435. Index 1 gives 210 + round(0.8415 × 210 =
                    // 176.7) + 15 = 402.
                    ToObjectives = BallsCount + Convert.ToInt32(Math.Abs(Math.Sin(Index)) * BallsCount) + 15;
                    break;
                case QuestOfTheDayType.Chain:
                    // The chain target is 4..8. Index 2 gives |sin 2| ≈ 0.909, times 4 ≈ 3.64,
                    // which rounds to 4, so the target is 8.
                    ToObjectives = ChainCount + Convert.ToInt32(Math.Abs(Math.Sin(Index)) * ChainCount);
                    break;
                default:
                    // GetQuestOfTheDayType only returns the three kinds handled above; this throw
                    // covers any other value.
                    throw new NotSupportedException();
            }
        }

        public override int CalcPoints()
        {
            return 800;
        }

        #endregion
    }
}
