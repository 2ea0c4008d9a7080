/*
 * Static store for gift and quest-level progress, persisted through ObscuredPrefs under string
 * keys and saved after each write. Gifts run on a 24-hour cycle: the gift day index rises to at
 * most 2 with each collection and falls back to 0 if more than two days pass without one. Quest
 * points are a running total, and its level is found by summing per-level requirements that grow
 * with the level. A separate shown total feeds the score animation, and the quest state is loaded
 * once and cached.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Quests
{
    public static class QuestPrefs
    {
        #region Members

        static QuestsState _questState;

        #endregion

        #region Static_Members

        /// <summary>
        /// 86400 seconds.
        /// </summary>
        public static readonly int DaySeconds = 1 * 24 * 60 * 60;

        #endregion

        #region Gift methods
        
        public static void OnGiftGet()
        {
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.Ticks);
            // GiftTime is written first, so GetNextGiftDay sees no elapsed time here and does not
            // reset; the index climbs 0, 1, 2 and then stays at 2.
            ObscuredPrefs.SetInt("GiftDay", Math.Min(2, GetNextGiftDay() + 1));
            ObscuredPrefs.Save();
        }

        public static bool IsGiftNotReady()
        {
            return (DateTime.Now - GetLastGiftTime()).TotalSeconds < DaySeconds;
        }

        public static DateTime GetTimeToGetGift()
        {
            return GetLastGiftTime().AddDays(1);
        }

        public static DateTime GetLastGiftTime()
        {
            if (!ObscuredPrefs.HasKey("GiftTime"))
            {
                // With no gift recorded yet, the current time is stored, so the first gift becomes
                // ready a full day after the first check.
                ObscuredPrefs.SetLong("GiftTime", DateTime.Now.Ticks);
                ObscuredPrefs.Save();
            }
            return new DateTime(ObscuredPrefs.GetLong("GiftTime"));
        }

        public static int GetNextGiftDay()
        {
            // More than 48 hours since the last gift resets the day index to 0.
            if ((DateTime.Now - GetLastGiftTime()).TotalSeconds > DaySeconds * 2)
            {
                ObscuredPrefs.SetInt("GiftDay", 0);
                ObscuredPrefs.Save();
            }
            return ObscuredPrefs.GetInt("GiftDay", 0);
        }

        #endregion

        #region Quest level methods
        public static void AppendQuestsPoints(int questPoint)
        {
            ObscuredPrefs.SetInt("QuestsPoints", GetQuestsPoints() + questPoint);
            ObscuredPrefs.Save();
        }

        public static int GetQuestLevelAllPoints(int levelIndex)
        {
            int count = 0;
            // The sum includes levelIndex, so it is the total needed to finish that level; for
            // example, index 1 gives 1000 + 1200 = 2200.
            for (int i = 0; i <= levelIndex; i++)
            {
                count += GetQuestLevelPoints(i);
            }
            return count;
        }

        public static int GetQuestLevelPoints(int levelIndex)
        {
            // Computes (i^1.5 + 5) × 2, rounded, times 100. Level 0 needs 1000, level 1 needs
            // 1200, level 2 gives 15.66 → 16, so 1600, and level 3 gives 20.39 → 20, so 2000.
            return Convert.ToInt32((Math.Pow(levelIndex, 1.5) + 5) * 200 / 100) * 100;
        }

        public static int GetQuestLevel(int points)
        {
            int summ = 0;
            int needPoints = 0;
            int i;
            for (i = 0; i < int.MaxValue; i++)
            {
                needPoints = GetQuestLevelPoints(i);
                summ += needPoints;
                // Returns the first level whose cumulative total exceeds points: 999 gives 0, 1000
                // gives 1, and 2200 gives 2.
                if (summ > points)
                {
                    break;
                }
            }
            return i;
        }

        public static void SetShowedQuestsPoints(int points)
        {
            ObscuredPrefs.SetInt("ShowedQuestsPoints", points);
            ObscuredPrefs.Save();
        }

        public static int GetShowedQuestsPoints()
        {
            return ObscuredPrefs.GetInt("ShowedQuestsPoints", 0);
        }

        public static int GetQuestsPoints()
        {
            return ObscuredPrefs.GetInt("QuestsPoints", 0);
        }

        public static QuestsState GetQuestsState()
        {
            if (_questState == null)
            {
                // Loaded on the first call and then served from the static field.
                _questState = QuestsState.Load();
            }
            return _questState;
        }

        public static string GetTime(int totalSeconds)
        {
            // Only hours, minutes and seconds are formatted and whole days are dropped, so 90061
            // seconds (1 day, 1:01:01) shows as 01:01:01.
            TimeSpan t = TimeSpan.FromSeconds(totalSeconds);
            int answerHours = t.Hours;
            int answerMinutes = t.Minutes;
            int answerSeconds = t.Seconds;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", answerHours, answerMinutes, answerSeconds);
        }
        #endregion
    }
}
