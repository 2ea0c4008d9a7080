/*
 * Holds the seven quest objects of the game and routes gameplay events to them. Write and Read
 * store the quests as properties 1 to 7 after a version number at property 0. Save and Load
 * persist the quests through each quest's own Save and Load instead; Load builds fresh instances
 * and then calls Reload. GetQuestsArray gives every quest in one fixed order, and GetQuests uses
 * it to start due quests and sort the active ones for display. The On* handlers advance a quest's
 * progress only while that quest is active, apart from the rate-us handler.
 */
using System.Collections.Generic;
using Assets.Game.Machines.DataContracts;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Enums;
using Assets.Game.Serialization;
using Assets.Game.Tools;
using UnityEngine;

namespace Assets.Game.Quests
{
    public class QuestsState : ISerialize
    {
        /// <summary>
        /// Written as property 0, so stored data carries the format version ahead of the quests.
        /// </summary>
        private readonly int Version = 1;

        public RateUsQuest RateUsQuest;
        public ShowVideoQuest ShowVideoQuest;
        public QuestOfTheDayQuest QuestOfTheDayQuest;
        public ComboQuest ComboQuest;
        public DestroyMinesQuest DestroyMinesQuest;
        public BombUsedQuest BombUsedQuest;
        public CompleteOnThreeStarsQuest CompleteOnThreeStarsQuest;

        /// <summary>
        /// Reads properties with the same indices and in the same order as Write. PropertyReader
        /// throws on a mismatched index, so both methods must change together. A quest stored as an
        /// empty list comes back as null.
        /// </summary>
        public void Read(PropertyReader reader)
        {
            var tmpVersion = reader.ReadInt(0);
            RateUsQuest = reader.Read<RateUsQuest>(1);
            ShowVideoQuest = reader.Read<ShowVideoQuest>(2);
            QuestOfTheDayQuest = reader.Read<QuestOfTheDayQuest>(3);
            ComboQuest = reader.Read<ComboQuest>(4);
            DestroyMinesQuest = reader.Read<DestroyMinesQuest>(5);
            BombUsedQuest = reader.Read<BombUsedQuest>(6);
            CompleteOnThreeStarsQuest = reader.Read<CompleteOnThreeStarsQuest>(7);
        }

        public void Write(PropertyWriter writer)
        {
            writer.Write(0, Version);
            writer.Write(1, RateUsQuest);
            writer.Write(2, ShowVideoQuest);
            writer.Write(3, QuestOfTheDayQuest);
            writer.Write(4, ComboQuest);
            writer.Write(5, DestroyMinesQuest);
            writer.Write(6, BombUsedQuest);
            writer.Write(7, CompleteOnThreeStarsQuest);
        }

        /// <summary>
        /// Persists each quest through its own Save. Every field must already be set, for example
        /// by Load.
        /// </summary>
        public static void Save(QuestsState state)
        {
            state.RateUsQuest.Save();
            state.ShowVideoQuest.Save();
            state.QuestOfTheDayQuest.Save();
            state.ComboQuest.Save();
            state.DestroyMinesQuest.Save();
            state.BombUsedQuest.Save();
            state.CompleteOnThreeStarsQuest.Save();
        }

        /// <summary>
        /// Creates one instance of each quest before Reload, so every field is non-null when each
        /// quest loads its own saved data.
        /// </summary>
        public static QuestsState Load()
        {
            var ss = new QuestsState
            {
                RateUsQuest = new RateUsQuest(),
                ShowVideoQuest = new ShowVideoQuest(),
                QuestOfTheDayQuest = new QuestOfTheDayQuest(),
                ComboQuest = new ComboQuest(),
                DestroyMinesQuest = new DestroyMinesQuest(),
                BombUsedQuest = new BombUsedQuest(),
                CompleteOnThreeStarsQuest = new CompleteOnThreeStarsQuest(),
            };
            ss.Reload();

            return ss;
        }

        public void Reload()
        {
            foreach (var questBase in GetQuestsArray())
            {
                questBase.Load();
            }
        }

        /// <summary>
        /// Builds a new list on each call, in the order RateUs, ShowVideo, QuestOfTheDay, Combo,
        /// DestroyMines, BombUsed, CompleteOnThreeStars. GetQuests removes entries from the list it
        /// gets, so each caller receives its own copy.
        /// </summary>
        public List<QuestBase> GetQuestsArray()
        {
            var allQuests = new List<QuestBase>(new QuestBase[7]);
            allQuests[0] = RateUsQuest;
            allQuests[1] = ShowVideoQuest;
            allQuests[2] = QuestOfTheDayQuest;
            allQuests[3] = ComboQuest;
            allQuests[4] = DestroyMinesQuest;
            allQuests[5] = BombUsedQuest;
            allQuests[6] = CompleteOnThreeStarsQuest;
            return allQuests;
        }


        /// <summary>
        /// Returns the active quests, with completed ones first; each group keeps GetQuestsArray
        /// order.
        /// </summary>
        public QuestBase[] GetQuests()
        {
            var allQuests = GetQuestsArray();
            // An inactive quest that reports it can be created is started here, so it can appear
            // in the result below.
            for (int i = 0; i < allQuests.Count; i++)
            {
                var tmpQuest = allQuests[i];
                if (tmpQuest.IsActive)
                {
                    continue;
                }
                if (tmpQuest.IsCreatable())
                {
                    tmpQuest.CreateNew();
                }
            }

            var outdatedQuests = new List<QuestBase>();
            // Drops inactive quests and pulls completed ones out. The index i is stepped back
            // after each RemoveAt so the following entry is not skipped.
            for (int i = 0; i < allQuests.Count; i++)
            {
                var tmpQuest = allQuests[i];
                if (!tmpQuest.IsActive)
                {
                    allQuests.RemoveAt(i);
                    i--;
                    continue;
                }
                if (tmpQuest.IsActive && tmpQuest.IsCompleted())
                {
                    outdatedQuests.Add(tmpQuest);
                    allQuests.RemoveAt(i);
                    i--;
                }
            }
            // Reversing and then inserting each at index 0 puts completed quests in front in their
            // original order. With completed [A, B] and remaining [C], B goes in first giving [B,
            // C], then A giving [A, B, C].
            outdatedQuests.Reverse();
            foreach (var tmp in outdatedQuests)
            {
                allQuests.Insert(0, tmp);
            }
            return allQuests.ToArray();
        }


        /// <summary>
        /// Each launched bomb, electro or multy ball adds one to the BombUsed progress, since
        /// QueueBoard.ForceBall calls this for all three.
        /// </summary>
        public void OnBombUsed()
        {
            if (BombUsedQuest.IsActive)
            {
                BombUsedQuest.SetFromObjectives(BombUsedQuest.FromObjectives +1);
            }
        }


        /// <summary>
        /// Mine counts add up across calls.
        /// </summary>
        public void OnMineDestroyd(int mineCount)
        {
            if (DestroyMinesQuest.IsActive)
            {
                DestroyMinesQuest.SetFromObjectives(DestroyMinesQuest.FromObjectives+ mineCount);
            }
        }

        /// <summary>
        /// Keeps the largest combo seen rather than a sum. With progress 3, a combo of 2 is ignored
        /// and a combo of 5 sets it to 5.
        /// </summary>
        public void OnCombo(int comboCount)
        {
            if (ComboQuest.IsActive && ComboQuest.FromObjectives < comboCount)
            {
                ComboQuest.SetFromObjectives(comboCount);
            }
        }

        /// <summary>
        /// Marks the rate-us quest executed and refreshes the quests frame. QuestsFrame.Instance is
        /// expected to exist here.
        /// </summary>
        public void OnRateUs()
        {
            RateUsQuest.OnExecuted();
            UI.QuestsFrame.Instance.OnQuestChanged();
            UI.QuestsFrame.Instance.RefreshDelay();
        }

        /// <summary>
        /// The previous-video time and the extra heart are applied on every video shown, even when
        /// the quest is inactive. Only the quest completion and the frame refresh depend on the
        /// quest.
        /// </summary>
        public void OnVideoShowed()
        {
             GamePrefs.UpdatePrevVideoShowTime();
             GamePrefs.AppendHeart();
            if (ShowVideoQuest != null && ShowVideoQuest.IsActive)
            {
                ShowVideoQuest.OnExecuted();
                if (UI.QuestsFrame.Instance != null)
                {
                    UI.QuestsFrame.Instance.OnQuestChanged();
                }
            }
        }

        /// <summary>
        /// Only for a Balls-type quest of the day, it adds the count destroyed of the quest's
        /// chosen ball type, read from counter.Counts at GetBallIndex.
        /// </summary>
        public void OnBallsDestroyed(DestroyBallCounter counter)
        {
            if (counter == null)
                return;
            if (QuestOfTheDayQuest.IsActive && QuestOfTheDayQuest.GetQuestOfTheDayType() == QuestOfTheDayType.Balls)
            {
                QuestOfTheDayQuest.SetFromObjectives(QuestOfTheDayQuest.FromObjectives + counter.Counts[QuestOfTheDayQuest.GetBallIndex()]);
            }
        }

        /// <summary>
        /// For a Chain-type quest of the day, progress is the longest chain so far, so only a
        /// larger destroyCount replaces it.
        /// </summary>
        public void OnMaxChainChanged(int destroyCount)
        {
            if (QuestOfTheDayQuest.IsActive && QuestOfTheDayQuest.GetQuestOfTheDayType() == QuestOfTheDayType.Chain
                && QuestOfTheDayQuest.FromObjectives < destroyCount)
            {
                QuestOfTheDayQuest.SetFromObjectives(destroyCount);
            }
        }

        /// <summary>
        /// For a Score-type quest of the day, each score passed in is added to the running total.
        /// </summary>
        public void OnScoreChanged(int score)
        {
            if (QuestOfTheDayQuest.IsActive && QuestOfTheDayQuest.GetQuestOfTheDayType() == QuestOfTheDayType.Score)
            {
                QuestOfTheDayQuest.SetFromObjectives(QuestOfTheDayQuest.FromObjectives + score);
            }
        }
    }
}
