/*
 * Snapshot of player progress for cloud sync, covering levels, scores, hearts, boosters, language,
 * quests and gift time. CreateCloudInfo gathers it from GamePrefs, QuestPrefs and ObscuredPrefs.
 * Read and Write move it through the property serializer by numbered slots. ApplyCloudInfo writes
 * it back into the prefs, saves them, and refreshes any live UI that shows these values.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Game.Enums;
using Assets.Game.Serialization;
using System;
using System.Collections.Generic;
using Assets.Game.UI.Controls;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;

namespace Assets.Game.Contracts.Serialize
{
    public class CloudInfo : ISerialize
    {
        public List<byte> Levels;
        public List<int> LevelScores;
        public int CurrentHearts;
        public DateTime HeartsLossTime;
        public LanguageCode Lang;
        public int ElectroCount;
        public int BombCount;
        public int MultyCount;
        public int SelectedLevel;
        public QuestsState QuestState;
        public DateTime GiftTime;
        public int QuestsPoints;
        public int ShowedQuestsPoints;

        public static CloudInfo CreateCloudInfo()
        {
            // A missing HeartsLossTime key reads as DateTime.MinValue, while a missing GiftTime
            // key reads as the current time.
            return new CloudInfo
            {
                Levels = new List<byte>(GamePrefs.GetLevels()),
                LevelScores = new List<int>(GamePrefs.GetLevelsScores()),
                CurrentHearts = GamePrefs.GetCurrentHearts(),
                HeartsLossTime = new DateTime(ObscuredPrefs.GetLong("HeartsLossTime", DateTime.MinValue.Ticks)),
                Lang = GamePrefs.GetLanguage(),
                ElectroCount = GamePrefs.ElectroCount,
                BombCount = GamePrefs.BombCount,
                MultyCount = GamePrefs.MultyCount,
                SelectedLevel = GamePrefs.SelectedLevel,
                QuestState = QuestPrefs.GetQuestsState(),
                GiftTime = new DateTime(ObscuredPrefs.GetLong("GiftTime", DateTime.Now.Ticks)),
                QuestsPoints = QuestPrefs.GetQuestsPoints(),
                ShowedQuestsPoints = QuestPrefs.GetShowedQuestsPoints()
            };
        }

        public static void ApplyCloudInfo(CloudInfo info)
        {
            GamePrefs.SetLevels(info.Levels.ToArray());
            GamePrefs.SetLevelScoreArray(info.LevelScores.ToArray());
            ObscuredPrefs.SetInt("CurrentHearts", info.CurrentHearts);
            ObscuredPrefs.SetLong("HeartsLossTime", info.HeartsLossTime.Ticks);
            GamePrefs.SaveLanguage(info.Lang);
            GamePrefs.ElectroCount = info.ElectroCount;
            GamePrefs.BombCount = info.BombCount;
            GamePrefs.MultyCount = info.MultyCount;
            GamePrefs.SelectedLevel = info.SelectedLevel;
            // The state is saved before Reload is called, so the instance from
            // QuestPrefs.GetQuestsState reloads after the new data is stored.
            QuestsState.Save(info.QuestState);
            QuestPrefs.GetQuestsState().Reload();
            ObscuredPrefs.SetLong("GiftTime", info.GiftTime.Ticks);
            ObscuredPrefs.SetInt("QuestsPoints", info.QuestsPoints);
            ObscuredPrefs.SetInt("ShowedQuestsPoints", info.ShowedQuestsPoints);
            // One Save call commits every ObscuredPrefs write made above.
            ObscuredPrefs.Save();

            // Each UI element is refreshed only if an instance exists; calling OnEnable directly
            // makes it re-read the values just applied.
            if (GiftButton.LastButton != null)
            {
                GiftButton.LastButton.RefreshButton();
            }
            if (QuestScore.LastQuestScore != null)
            {
                QuestScore.LastQuestScore.OnEnable();
            }
            if (HeartBar.LastInstance != null)
            {
                HeartBar.LastInstance.OnEnable();
            }
        }

        #region ISerialize members

        /// <summary>
        /// Slot numbers must match those in Write. Lang travels as an int, so a stored number
        /// outside LanguageCode still casts without error.
        /// </summary>
        public void Read(PropertyReader reader)
        {
            Levels = reader.ReadValues<byte>(0);
            LevelScores = reader.ReadValues<int>(1);
            CurrentHearts = reader.ReadInt(2);
            HeartsLossTime = reader.ReadDateTime(3);
            Lang = (LanguageCode)reader.ReadInt(4);
            ElectroCount = reader.ReadInt(5);
            BombCount = reader.ReadInt(6);
            MultyCount = reader.ReadInt(7);
            SelectedLevel = reader.ReadInt(8);
            QuestState = reader.Read<QuestsState>(9);
            GiftTime = reader.ReadDateTime(10);
            QuestsPoints = reader.ReadInt(11);
            ShowedQuestsPoints = reader.ReadInt(12);
        }

        /// <summary>
        /// A new field needs an unused slot number, used the same way here and in Read.
        /// </summary>
        public void Write(PropertyWriter writer)
        {
            writer.WriteValues(0, Levels);
            writer.WriteValues(1, LevelScores);
            writer.Write(2, CurrentHearts);
            writer.Write(3, HeartsLossTime);
            writer.Write(4, (int)Lang);
            writer.Write(5, ElectroCount);
            writer.Write(6, BombCount);
            writer.Write(7, MultyCount);
            writer.Write(8, SelectedLevel);
            writer.Write(9, QuestState);
            writer.Write(10, GiftTime);
            writer.Write(11, QuestsPoints);
            writer.Write(12, ShowedQuestsPoints);
        }

        #endregion
    }
}
