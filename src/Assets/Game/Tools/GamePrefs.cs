/*
 * Persists the game's progress, economy and settings through ObscuredPrefs, and derives per-level
 * difficulty from them. Most writers store a value and call Save immediately, so each change is
 * saved on its own. Level progress is one star byte per level, grouped into pages of PageCount
 * levels. GetSafeSelectedLevelIndex reads these bytes to pick a level, falling back to an earlier
 * one when the previous page lacks the stars GetNeedStarsCount asks for. The balance getters mix
 * the level index with the persisted LostCount, WinCount and FullWinCount counters and shared
 * random helpers. GetCurrentScoreModifier also moves the persisted ModifierPercent on each call,
 * and OnWinGame resets it to 1.
 */
using Assets.Game.Contracts;
using Assets.Game.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Assets.Game.UI.Controls;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enviroments;

namespace Assets.Game.Tools
{
    public static class GamePrefs
    {

        /// <summary>
        /// Level schemas, loaded from resources on first use by GetLevel, AppendLevel or
        /// SchemaCount and kept for the rest of the run.
        /// </summary>
        private static List<LevelContract> _levels;

        /// <summary>
        /// Levels per page; star sums, the need-stars check and the modifier reset all work in
        /// blocks of this size.
        /// </summary>
        public const int PageCount = 16;

        private const int CheckGameCount = 5;


        /// <summary>
        /// Количечтво уровней в игре
        /// </summary>
        public const ushort LevelCount = 20000;
       
        /// <summary>
        /// True once CheckPurchase has applied the disableads purchase; false if it was never
        /// bought.
        /// </summary>
        public static bool IsDisabledAds
        {
            get
            {
                return ObscuredPrefs.GetBool("DisableAds", false);
            }
        }

        public static void UpdatePrevVideoShowTime()
        {
            ObscuredPrefs.SetLong("PrevVideShowTime", DateTime.Now.Ticks);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Returns the stored time of the last video. On the first call nothing is stored yet (-1),
        /// so the current time is stored and returned instead.
        /// </summary>
        public static DateTime GetPrevVideoShowTime()
        {
            var ticks = ObscuredPrefs.GetLong("PrevVideShowTime", -1);
            if (ticks == -1)
            {
                UpdatePrevVideoShowTime();
                ticks = ObscuredPrefs.GetLong("PrevVideShowTime", -1);
            }

            return new DateTime(ticks);
        }

        /// <summary>
        /// Same pattern as GetPrevVideoShowTime for the ad timestamp: a missing value (-1) is
        /// replaced by now before it is read.
        /// </summary>
        public static DateTime GetPrevAdsShowTime()
        {
            var ticks = ObscuredPrefs.GetLong("PrevAdsShowTime", -1);
            if (ticks == -1)
            {
                UpdatePrevAdsShowTime();
                ticks = ObscuredPrefs.GetLong("PrevAdsShowTime", -1);
            }

            return new DateTime(ticks);
        }

        public static void UpdatePrevAdsShowTime()
        {
            ObscuredPrefs.SetLong("PrevAdsShowTime", DateTime.Now.Ticks);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Applies a purchase at most once per type: the Purchase_&lt;type&gt; flag is checked
        /// first and set after a grant, so a repeated call for disableads or a bomb pack credits
        /// nothing. restorehearts and unblocklevels never set this flag and are passed to
        /// PurchaseHelper.ConsumeProduct every time.
        /// </summary>
        public static void CheckPurchase(PurchaseType purchase)
        {
            var key = "Purchase_" + purchase.ToString();
            if (ObscuredPrefs.GetBool(key, false))
            {
                return;
            }

            switch (purchase)
            {
                case PurchaseType.disableads:
                    ObscuredPrefs.SetBool("DisableAds", true);
                    ObscuredPrefs.SetBool(key, true);
                    ObscuredPrefs.Save();

                    break;
                case PurchaseType.bombpack5:
                    // Example: bombpack5 adds 5 to each of the fire, electro and multy counters,
                    // 15 items in all.
                    AppendBombPack(5);
                    ObscuredPrefs.SetBool(key, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.bombpack10:
                    AppendBombPack(10);
                    ObscuredPrefs.SetBool(key, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.bombpack30:
                    AppendBombPack(30);
                    ObscuredPrefs.SetBool(key, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.bombpack60:
                    AppendBombPack(60);
                    ObscuredPrefs.SetBool(key, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.restorehearts:
                    {
                        PurchaseHelper.ConsumeProduct(purchase);
                        break;
                    }
                case PurchaseType.unblocklevels:
                    {
                        PurchaseHelper.ConsumeProduct(purchase);
                        break;
                    }
            }
        }

        /// <summary>
        /// Falls back to the device language when nothing is stored; any stored or converted name
        /// that is not an exact, case-sensitive LanguageCode member name yields en.
        /// </summary>
        public static LanguageCode GetLanguage()
        {
            string languageString = ObscuredPrefs.GetString(LanguageKey, LanguageHelper.Convert(Application.systemLanguage).ToString());
            if (!Enum.IsDefined(typeof(LanguageCode), languageString))
            { return LanguageCode.en; }

            return (LanguageCode)Enum.Parse(typeof(LanguageCode), languageString);
        }

        public static void SaveLanguage(LanguageCode lang)
        {
            ObscuredPrefs.SetString(LanguageKey, lang.ToString());
            ObscuredPrefs.Save();
        }

        public static void RestoreAllHearts()
        {
            ObscuredPrefs.SetInt("CurrentHearts", GetMaxHearts());
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Adds one heart but never above GetMaxHearts, then refreshes the on-screen counter if a
        /// HeartBar instance exists.
        /// </summary>
        public static void AppendHeart()
        {
            ObscuredPrefs.SetInt("CurrentHearts", Math.Min(GetCurrentHearts() + 1, GetMaxHearts()));
            ObscuredPrefs.Save();
            if (HeartBar.LastInstance != null) HeartBar.LastInstance.RefreshHeartsText();
        }

        public static bool IsNeedHearts()
        {
            return GetCurrentHearts() < GetMaxHearts();
        }

        /// <summary>
        /// Never below 5, even if a smaller MaxHearts is stored.
        /// </summary>
        public static int GetMaxHearts()
        {
            return Math.Max(5, ObscuredPrefs.GetInt("MaxHearts", 5));
        }

        /// <summary>
        /// The recovery moment is the stored loss time plus 25 minutes; with no stored time it is
        /// 25 minutes after DateTime.MinValue, which is always in the past.
        /// </summary>
        public static DateTime GetTimeToHealthUp()
        {
            const string key = "HeartsLossTime";
            return new DateTime(ObscuredPrefs.GetLong(key, DateTime.MinValue.Ticks)).AddMinutes(25);
        }

        /// <summary>
        /// The loss time restarts only when the last heart goes and the previous 25-minute window
        /// has already ended, so losses inside a running window do not push it back. The count is
        /// floored at 0.
        /// </summary>
        public static void RemoveHeart()
        {
            if (GetCurrentHearts() == 1 && DateTime.Now > GetTimeToHealthUp())
            {
                ObscuredPrefs.SetLong("HeartsLossTime", DateTime.Now.Ticks);
            }
            ObscuredPrefs.SetInt("CurrentHearts", Math.Max(0, GetCurrentHearts() - 1));
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// An unset count means a full set of hearts.
        /// </summary>
        public static int GetCurrentHearts()
        {

            return ObscuredPrefs.GetInt("CurrentHearts", GetMaxHearts());
        }

        /// <summary>
        /// Stamps the current time on the first call, which Init makes, and returns that same stamp
        /// afterwards.
        /// </summary>
        public static DateTime GetStartDate()
        {
            if (!ObscuredPrefs.HasKey("GameStartDate"))
            {
                ObscuredPrefs.SetLong("GameStartDate", DateTime.Now.Ticks);
                ObscuredPrefs.Save();
            }
            return new DateTime(ObscuredPrefs.GetLong("GameStartDate"));
        }

        /// <summary>
        /// An empty byte array marks that there is no saved game; GetSavedGame returns null for it.
        /// </summary>
        public static void DeleteSavedGame()
        {
            ObscuredPrefs.SetByteArray("SavedGame", new byte[0]);
            ObscuredPrefs.Save();
        }

        public static void SaveGame(SaveGameInfo info)
        {
            ObscuredPrefs.SetByteArray("SavedGame", SerializeTool.SerializeSaveGame(info));
            ObscuredPrefs.Save();
        }

        public static SaveGameInfo GetSavedGame()
        {
            var bytes = ObscuredPrefs.GetByteArray("SavedGame", 0, 0);
            if (bytes.Length == 0)
            {
                return null;
            }
            else
            {
                return DeserializeTool.DeserializeSaveGame(bytes);
            }
        }

        public static bool IsFirstTutor()
        {
            return ObscuredPrefs.GetBool("IsFirstTutor", true);
        }

        public static void FirstTutorShowed()
        {
            ObscuredPrefs.SetBool("IsFirstTutor", false);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Levels 0-5 always get 15. Otherwise the value is 15 - ((level % 7) + 1) / mod plus up to
        /// 3 for losses, clamped to 5..15 and rounded half to even; mod is 1 for levels 6-14 and
        /// 0.7 after. Example: level 10 with one loss gives 15 - 4 + 1 = 12, and level 20 with no
        /// losses gives 15 - 7 / 0.7 = 5.
        /// </summary>
        public static int GetCurrentBlackAtEndCount(int levelIndex)
        {
            var maxBlacksAtEnd = 5f;
            var mod = 0.7f;
            if (levelIndex < 6)
            {
                return 15;
            }
            else
            {
                if (levelIndex < 15)
                {
                    mod = 1f;
                }
                    
            }

            var count = Convert.ToInt32(Math.Round(Math.Max(maxBlacksAtEnd, Math.Min(15f, (15f - ((levelIndex % 7) + 1) / mod) + Math.Min(3f, 1f * LostCount))), MidpointRounding.ToEven));
            return count;
        }

        /// <summary>
        /// Zero below level 4. Otherwise the value is (level % 8) / percent minus up to 3 for
        /// losses, clamped to 0..6; percent is 4 up to level 15, 3 up to 31, 2 up to 47 and 1
        /// after. Example with no losses: level 13 gives 1.25 → 1, level 14 gives 1.5 → 2, and
        /// level 10 gives 0.5 → 0, since halves round to even.
        /// </summary>
        public static int GetCurrentBlackBallCount(int levelIndex)
        {
            var blackballCount = 0f;
            var maxBlackBalls = 6f;
            var percent = 1f;
            if (levelIndex < 4)
            {
                return 0;
            }
            else
            {
                if (levelIndex < 16)
                {
                    percent = 4f;
                }
                else if (levelIndex < 32)
                {
                    percent = 3f;
                }
                else if (levelIndex < 48)
                {
                    percent = 2f;
                }
            }
            return Convert.ToInt32(Math.Round(Math.Max(blackballCount, Math.Min(maxBlackBalls, (levelIndex % 8) / percent - Math.Min(3f, LostCount))), MidpointRounding.ToEven));
        }

        private static Enviroments.RandomPercent _blackBallsRandom = new Enviroments.RandomPercent(1, 2);

        private static RandomPercent _forceRandom = new Enviroments.RandomPercent(1, 2);
        private static RandomPercent _force2Random = new Enviroments.RandomPercent(1, 2);

        /// <summary>
        /// Levels 0-2 get 9. Otherwise the floor is 5 or 6 from _forceRandom (always 6 after more
        /// than two losses). The value is 9 - ((level % 6) + 1) / mod plus up to 3 for losses,
        /// minus FullWinCount - 2 clamped to 0..2 when _force2Random succeeds, capped at 9. mod is
        /// 2 for levels 3-7 and 1.3 after. Example: level 10 with no losses or bonus gives 9 - 5 /
        /// 1.3 ≈ 5.15, so 5 with floor 5 or 6 with floor 6.
        /// </summary>
        public static int GetCurrentForceMax(int levelIndex)
        {
            var mod = 1.3f;
            var forceMax = _forceRandom.IsGoodTry() ? 5f : 6f;
            if (LostCount > 2) forceMax = 6f;
            var maxForceMax = 9f;

            if (levelIndex < 3)
            {
                return Convert.ToInt32(maxForceMax);
            }
            else
            {
                if (levelIndex < 8)
                {
                    mod = 2;
                }
            }



            var q = levelIndex;
            var forceWinForce2Percent = 0;
            if (_force2Random.IsGoodTry())
            {
                forceWinForce2Percent = Math.Max(0, Math.Min(2, FullWinCount - 2));
            }

            return Convert.ToInt32(Math.Round(Math.Max(forceMax, Math.Min(maxForceMax, maxForceMax - ((q % 6) + 1) / mod + Math.Min(3f, 1f * LostCount) - forceWinForce2Percent)), MidpointRounding.ToEven));
        }

        /// <summary>
        /// Integer division, so 10 points give 2 seconds and 3 give 0.
        /// </summary>
        public static int GetSeconds(int levelIndex, int scoreCount)
        {
            return scoreCount / 4;
        }

        private static RandomPercent _modifierRandom = new Enviroments.RandomPercent(1, 2);

        private static RandomPercent _typesRandom = new Enviroments.RandomPercent(1, 2);

        /// <summary>
        /// Result lies between 5 and maxtypes (6 below level 4, 7 after). The divisor 6 - (level +
        /// 3) % 6 is always 1..6, and FullWinCount - 3 clamped to 0..2 is added when _typesRandom
        /// succeeds. Convert.ToInt32 rounds half to even. Example: level 10 gives 7 - 2 / 5 = 6.6 →
        /// 7, and level 2 gives 6 - 1 / 1 = 5.
        /// </summary>
        public static int GetCurrentTypesCount(int levelIndex)
        {
            var maxtypes = 7f;
            if (levelIndex < 4)
            {
                maxtypes = 6;
            }

            var farbenWinPercent = 0;
            if (_typesRandom.IsGoodTry())
            {
                farbenWinPercent = Math.Max(0, Math.Min(2, FullWinCount - 3));
            }

            var q = levelIndex;
            return Convert.ToInt32(Math.Min(maxtypes, Math.Max(5f, maxtypes - (maxtypes - 5f) / (6 - (q + 3) % 6) + farbenWinPercent)));

        }

        /// <summary>
        /// Base value is max - (max - min) / (6 - (level + 4) % 6) within [min, max]. Without the
        /// random bonus, level 20 gives 2.71 - 0.9 / 6 = 2.56 and level 25 gives 1.81. Levels below
        /// 10 use 1.71..2.51, and levels below 8 are also scaled by 0.8. Past level 7 with WinCount
        /// above 1, _modifierRandom may raise both bounds slightly.
        /// </summary>
        public static float GetCurrentScoreModifier(int levelIndex)
        {
            var minModifier = 1.81f;
            var maxModifier = 2.71f;
            if (levelIndex < 10)
            {
                minModifier -= 0.1f;
                maxModifier -= 0.2f;
            }


            if (levelIndex > 7 && WinCount > 1)
            {
                if (_modifierRandom.IsGoodTry())
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        minModifier += 0.03f;
                        maxModifier += 0.035f;
                    }
                    else
                    {
                        minModifier += 0.06f;
                        maxModifier += 0.065f;
                    }
                }
            }

            float modifier = Math.Min(maxModifier, Math.Max(minModifier, maxModifier - (maxModifier - minModifier) / (6 - (levelIndex + 4) % 6)));
            if (levelIndex < 8)
            {
                modifier *= 0.8f;
            }

            // Each call moves the persisted ModifierPercent: +0.27 when WinCount is at least 2,
            // otherwise -0.21 on about half the calls. The setter keeps it within 0.8..1.25, and
            // the return uses the updated factor.
            var q = 6f;
            if (WinCount >= 2)
            {
                ModifierPercent += 0.045f * q;
            }
            else
            {
                if(UnityEngine.Random.Range(0, 2) == 0)
                {
                    ModifierPercent -= 0.035f * q;
                }
            }

            return modifier * ModifierPercent;
        }

        private static void ResetModifierPercent()
        {
            ModifierPercent = 1f;
        }


        /// <summary>
        /// Persisted factor, clamped on write to 0.8..1.25; reads as 1 when unset.
        /// </summary>
        public static float ModifierPercent
        {
            get
            {
                return ObscuredPrefs.GetFloat("ModifierPercent", 1f);
            }
            set
            {
                ObscuredPrefs.SetFloat("ModifierPercent", Math.Min(1.25f, Math.Max(0.8f, value)));
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// Negative values are stored as 0 and each set saves at once; WinCount and FullWinCount
        /// below behave the same way.
        /// </summary>
        public static int LostCount
        {
            get
            {
                return ObscuredPrefs.GetInt("LostCount", 0);
            }
            set
            {
                ObscuredPrefs.SetInt("LostCount", Math.Max(value, 0));
                ObscuredPrefs.Save();
            }
        }

        public static int WinCount
        {
            get
            {
                return ObscuredPrefs.GetInt("WinCount", 0);
            }
            set
            {
                ObscuredPrefs.SetInt("WinCount", Math.Max(value, 0));
                ObscuredPrefs.Save();
            }
        }

        public static int FullWinCount
        {
            get
            {
                return ObscuredPrefs.GetInt("FullWinCount", 0);
            }
            set
            {
                ObscuredPrefs.SetInt("FullWinCount", Math.Max(value, 0));
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// Reads the whole score array, changes one entry and writes all LevelCount ints back;
        /// levelIndex must be 0..LevelCount-1 or the indexer throws.
        /// </summary>
        public static void SaveLevelScore(int levelIndex, int score)
        {
            var scoreArray = GetLevelsScores();
            scoreArray[levelIndex] = score;
            SetLevelScoreArray(scoreArray);
        }



        public static void SetLevelScoreArray(int[] array)
        {
            SetIntArray("LevelScoreArray", array);
        }

        public static int[] GetLevelsScores()
        {
            return GetIntArray("LevelScoreArray", LevelCount);
        }

        public static int GetLevelScore(int levelIndex)
        {
            return GetLevelsScores()[levelIndex];
        }

        #region Byte Array To Int Array conver tion
        /// <summary>
        /// Copies the ints' raw bytes, four per value in the machine's byte order, into one stored
        /// byte array.
        /// </summary>
        private static void SetIntArray(string key, int[] values)
        {
            byte[] bytes = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            ObscuredPrefs.SetByteArray(key, bytes);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Returns exactly count ints: a shorter stored array is zero-padded and a longer one is
        /// truncated, so callers can always index 0..count-1.
        /// </summary>
        private static int[] GetIntArray(string key, int count)
        {
            int byteCount = count * 4;

            byte[] bytes = ObscuredPrefs.GetByteArray(key, 0, byteCount);

            if (bytes.Length != byteCount)
            {
                var newarr = new byte[byteCount];
                Array.Copy(bytes, newarr, Math.Min(bytes.Length, newarr.Length));
                bytes = newarr;
            }
            var result = new int[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, result, 0, result.Length * 4);

            return result;
        }
        #endregion

        /// <summary>
        /// Prints one tab-separated line per level with the five balance values; because
        /// GetCurrentScoreModifier runs, each line also shifts the stored ModifierPercent.
        /// </summary>
        private static void LogBalance()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < LevelCount; i++)
            {
                sb.AppendLine(i + "\t" + GetCurrentBlackAtEndCount(i) + "\t" + GetCurrentBlackBallCount(i) + "\t" + GetCurrentForceMax(i) + "\t" + GetCurrentTypesCount(i) + "\t" + GetCurrentScoreModifier(i));
            }

            Debug.Log(sb.ToString());
        }

        private static void TestNewLevels()
        {
            var bytes = GetLevels();
            for (int i = 0; i < 19999; i++)
            {
                bytes[i] = 3;
            }
            SetLevels(bytes);
        }

        /// <summary>
        /// Clears the NoRewardedVideo flag and marks the first game as seen. While IsNewLevels is
        /// still true (its default), it drops any saved game before clearing that flag, so this
        /// happens once. It then keeps the screen awake, starts analytics and ads, and stamps the
        /// start date.
        /// </summary>
        public static void Init()
        {
            if (ObscuredPrefs.GetBool("NoRewardedVideo", false))
            {
                ObscuredPrefs.SetBool("NoRewardedVideo", false);
                ObscuredPrefs.Save();
            }

            if (ObscuredPrefs.GetBool("IsFirstGame", true))
            {
                ObscuredPrefs.SetBool("IsFirstGame", false);
                ObscuredPrefs.Save();
            }

            if (ObscuredPrefs.GetBool("IsNewLevels", true))
            {
                DeleteSavedGame();
                ObscuredPrefs.SetBool("IsNewLevels", false);
                ObscuredPrefs.Save();
            }


            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            GooglePlayAnalitics.Begin();
            AdHelper.Init();
            GetStartDate();
        }



        private const string LevelsKey = "Levels";
        private const string SelectedLevelKey = "SelectedLevel";
        private const string LanguageKey = "Language";

        private const string BombKey = "FireBombCount";
        private const string ElectroKey = "ElectroBombCount";
        private const string MultyKey = "MultyCount";

        /// <summary>
        /// Defaults to 3 when never stored, and negative assignments store 0; BombCount and
        /// MultyCount follow the same rule.
        /// </summary>
        public static int ElectroCount
        {
            get { return ObscuredPrefs.GetInt(ElectroKey, 3); }
            set
            {
                if (value < 0) value = 0;
                ObscuredPrefs.SetInt(ElectroKey, value);
                ObscuredPrefs.Save();
            }
        }

        public static int BombCount
        {
            get { return ObscuredPrefs.GetInt(BombKey, 3); }
            set
            {
                if (value < 0) value = 0;
                ObscuredPrefs.SetInt(BombKey, value);
                ObscuredPrefs.Save();
            }
        }

        public static int MultyCount
        {
            get { return ObscuredPrefs.GetInt(MultyKey, 3); }
            set
            {
                if (value < 0) value = 0;
                ObscuredPrefs.SetInt(MultyKey, value);
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// Each counter saves separately, so one pack causes three Save calls.
        /// </summary>
        public static void AppendBombPack(int count = 1)
        {
            BombCount += count;
            ElectroCount += count;
            MultyCount += count;
        }

        /// <summary>
        /// A saved game's level takes precedence; without one, GetSafeSelectedLevelIndex decides.
        /// </summary>
        public static void CheckSelectedLevel()
        {
            var saveGame = GetSavedGame();
            if (saveGame == null)
                SelectedLevel = GetSafeSelectedLevelIndex();
            else
                SelectedLevel = saveGame.LevelIndex;
        }

        public static int SelectedLevel
        {
            get { return ObscuredPrefs.GetInt(SelectedLevelKey, 0); }
            set
            {
                if (value < 0) value = 0;
                ObscuredPrefs.SetInt(SelectedLevelKey, value);
                ObscuredPrefs.Save();
            }
        }



        public static void SaveLevels()
        {
            LevelContract.SaveToResource(_levels);
        }

        /// <summary>
        /// Calls GetLevel(0) only for its side effect of loading _levels.
        /// </summary>
        public static int SchemaCount
        {
            get
            {
                if (_levels == null) GetLevel(0);
                return _levels.Count;
            }
        }
        /// <summary>
        /// Appends to the in-memory list only and returns the new index; SaveLevels writes the list
        /// out.
        /// </summary>
        public static int AppendLevel(LevelContract level)
        {
            if (_levels == null) _levels = LevelContract.ReadFromResources();
            _levels.Add(level);
            return _levels.Count - 1;
        }

        /// <summary>
        /// Indices 6 and 8 are redirected to 26 and 28, then every index wraps by the schema count,
        /// so with 40 schemas level 100 uses schema 20. An empty list throws DivideByZeroException.
        /// </summary>
        public static LevelContract GetLevel(int levelIndex)
        {
            if (_levels == null) _levels = LevelContract.ReadFromResources();
            if (levelIndex == 6 || levelIndex == 8)
            {
                levelIndex += 20;
            }
            var schema = _levels[levelIndex % _levels.Count];
            return schema;
        }

        /// <summary>
        /// Only raises a level's stars. When they rise on a page's first level (index divisible by
        /// 16, e.g. 32), ModifierPercent is reset to 1.
        /// </summary>
        public static void OnWinGame(int levelIndex, byte starsCount)
        {
            var bytes = GetLevels();
            if (bytes[levelIndex] < starsCount)
            {
                bytes[levelIndex] = starsCount;
                SetLevels(bytes);

                if (levelIndex % GamePrefs.PageCount == 0)
                {
                    ResetModifierPercent();
                }
            }

        }

        /// <summary>
        /// One star byte per level, where 0 means not played and GetLastNotComplitedLevel treats 3
        /// as complete. A stored array of another length is resized with zero padding and saved
        /// back.
        /// </summary>
        public static byte[] GetLevels()
        {


            var bytes = ObscuredPrefs.GetByteArray(LevelsKey, 0, LevelCount);
            if (bytes.Length != LevelCount)
            {
                var newarr = new byte[LevelCount];
                Array.Copy(bytes, newarr, Math.Min(bytes.Length, newarr.Length));
                bytes = newarr;
                SetLevels(bytes);
            }
            return bytes;

        }

        public static void SetLevels(byte[] bytes)
        {
            ObscuredPrefs.SetByteArray(LevelsKey, bytes);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Starts at the first unplayed level. If that level opens a new page and the previous page
        /// holds fewer stars than GetNeedStarsCount asks, it steps back to the last level below 3
        /// stars and stores it as SelectedLevel. Example: the first unplayed level is 16 and page 0
        /// has 40 of the 44 needed, so the latest earlier level below 3 stars is chosen.
        /// </summary>
        public static int GetSafeSelectedLevelIndex()
        {
            var levels = GetLevels();
            int selIndex = GetFirstNotPlayedLevel(levels);
            if (selIndex > 0)
            {

                int preSelIndex = selIndex - 1;
                int pageIndex = preSelIndex / GamePrefs.PageCount;

                if (pageIndex != selIndex / GamePrefs.PageCount)
                {
                    if (GetCurrentStarsCount(levels, pageIndex) < GetNeedStarsCount(pageIndex))
                    {
                        selIndex = GetLastNotComplitedLevel(levels);
                        SelectedLevel = selIndex;
                    }
                }
            }

            return selIndex;
        }

        /// <summary>
        /// Sums the PageCount star bytes of one page; levels must cover the whole page.
        /// </summary>
        public static int GetCurrentStarsCount(byte[] levels, int pageIndex)
        {
            int sum = 0;
            for (int i = pageIndex * GamePrefs.PageCount; i < (pageIndex + 1) * GamePrefs.PageCount; i++)
            {
                sum += levels[i];
            }
            return sum;
        }

        /// <summary>
        /// Cycles by page: page 0 needs 44, page 1 needs 45, page 2 needs 46, and page 3 needs 44
        /// again.
        /// </summary>
        public static int GetNeedStarsCount(int pageIndex)
        {
            switch (pageIndex % 3)
            {
                case 1:
                    return 45;
                case 2:
                    return 46;
                default:
                    return 44;
            }
        }

        /// <summary>
        /// Scans back from just before the first unplayed level for one with fewer than 3 stars. If
        /// the first unplayed level is 0, or every earlier level has 3 stars, the result is
        /// LevelCount - 1.
        /// </summary>
        public static int GetLastNotComplitedLevel(byte[] bytes)
        {
            int selIndex = GetFirstNotPlayedLevel(bytes);
            selIndex--;
            for (int i = selIndex; i >= 0; i--)
            {
                if (bytes[i] != 3)
                {
                    return i;
                }
            }

            return LevelCount - 1;

        }

        /// <summary>
        /// With no zero byte it returns LevelCount - 1, not the array length.
        /// </summary>
        public static int GetFirstNotPlayedLevel(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0)
                {
                    return i;
                }

            }
            return LevelCount - 1;
        }

        /// <summary>
        /// Reads the Levels/Templates binary asset: a byte group count, then per group a byte
        /// template count, then per template a rows byte, a cols byte and rows*cols cell bytes in
        /// row order. Every count is a single byte, so each is at most 255.
        /// </summary>
        public static List<List<byte[,]>> ReadTemplates()
        {

            var q = Resources.Load<TextAsset>("Levels/Templates").bytes;
            int pos = 0;
            var result = new List<List<byte[,]>>();

            var groupCount = q[pos]; pos++;

            for (int i = 0; i < groupCount; i++)
            {
                var count = q[pos]; pos++;
                var group = new List<byte[,]>();
                for (int j = 0; j < count; j++)
                {
                    var rows = (int)q[pos]; pos++;
                    var cols = (int)q[pos]; pos++;

                    var template = new byte[rows, cols];
                    for (int k = 0; k < template.GetLength(0); k++)
                    {
                        for (int l = 0; l < template.GetLength(1); l++)
                        {
                            template[k, l] = q[pos]; pos++;
                        }
                    }

                    group.Add(template);

                }
                result.Add(group);
            }

            return result;

        }
    }
}
