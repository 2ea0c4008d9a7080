/*
 * Checks the game's bundled data through its own readers. It covers the level file's byte layout
 * and cell values, how GamePrefs.GetLevel maps level numbers onto schemas, the dark and glass
 * templates TemplatesTool builds, and whether each language resolves each text key the code looks
 * up. CountOnBoard checks the shape rules shared by both kinds of template and returns the count
 * of filled cells.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Quests.Enums;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The data under src/Assets/Resources, through the game's own readers.
    public class DataTests
    {
        [Fact]
        public void LevelsReadBackAsTheRowsWritten()
        {
            var levels = LevelContract.ReadFromResources();
            // All levels sit back to back in this one file, so its total length must match the sum
            // over every level read.
            var file = File.ReadAllBytes(Path.Combine(Resources.Folder, "Levels", "Shema599.bytes"));

            // Every row took exactly 7 bytes after its level's count byte.
            Assert.Equal(file.Length, levels.Sum(l => 1 + 7 * l.Rows.Count));
            // The first level's second row has six filled cells and an empty seventh, so it is one
            // of the 6-cell rows.
            Assert.Equal(new byte[] { 1, 1, 1, 1, 1, 1, 0 }, levels[0].Rows[1]);
            Assert.All(levels, l =>
            {
                // Each cell holds 0, 1 or 2.
                Assert.All(l.Rows, r => Assert.All(r, c => Assert.InRange(c, 0, 2)));
                // The last row has 7 cells, the rows alternate 7 and 6: a 6 row's 7th cell is empty.
                for (int j = l.Rows.Count - 2; j >= 0; j -= 2)
                    Assert.Equal(0, l.Rows[j][6]);
            });
            // None of the first six levels use glass, and more than ten levels do.
            Assert.True(levels.Take(6).All(l => !l.IsGlassLevel()) && levels.Count(l => l.IsGlassLevel()) > 10);
            // The last level starts with more rows than the first.
            Assert.True(levels[0].Rows.Count < levels[levels.Count - 1].Rows.Count);
        }

        [Fact]
        public void GetLevelRedirectsSixAndEightAndWraps()
        {
            var count = GamePrefs.SchemaCount;

            // Level 26 returns the very same object as level 6, and 28 the same as 8. Past
            // SchemaCount the numbering wraps, so count + 1 gives level 1.
            Assert.Same(GamePrefs.GetLevel(26), GamePrefs.GetLevel(6));
            Assert.Same(GamePrefs.GetLevel(28), GamePrefs.GetLevel(8));
            Assert.Same(GamePrefs.GetLevel(1), GamePrefs.GetLevel(count + 1));
            // The redirects land on schemas of their own.
            Assert.False(GamePrefs.GetLevel(6).IsEqual(GamePrefs.GetLevel(count + 6)));
            Assert.False(GamePrefs.GetLevel(8).IsEqual(GamePrefs.GetLevel(count + 8)));
            // The two redirect targets also differ from each other.
            Assert.False(GamePrefs.GetLevel(6).IsEqual(GamePrefs.GetLevel(8)));
        }

        [Fact]
        public void TemplatesToolGivesTheAskedDarkBallsAndOneGlassTemplateALevel()
        {
            // For 1 to 6 dark balls, the template holds exactly that many cells equal to 1.
            for (int dark = 1; dark <= 6; dark++)
                Assert.Equal(dark, CountOnBoard(TemplatesTool.GetBlackTemplate(dark)));

            var glass = Enumerable.Range(0, 64).Select(TemplatesTool.GetGlassTemplates).ToList();
            for (int level = 0; level < glass.Count; level++)
            {
                // A second call for the same level must give the same shape and contents, so the
                // templates do not depend on when they are built.
                var again = TemplatesTool.GetGlassTemplates(level);
                Assert.Equal(glass[level].GetLength(1), again.GetLength(1));
                Assert.Equal(glass[level].Cast<byte>(), again.Cast<byte>());
                // Called only for its shape assertions; the count it returns is not used.
                CountOnBoard(glass[level]);
            }
            // Some levels have an empty glass template and others do not.
            Assert.Contains(glass, t => t.Length == 0);
            Assert.Contains(glass, t => t.Length > 0);
        }

        // [column, line], at most 7 columns; lines alternate 7 and 6 cells, so a 6 line's 7th is 0.
        private static int CountOnBoard(byte[,] template)
        {
            // A template may be empty, and it is never wider than 7 columns.
            Assert.InRange(template.GetLength(0), 0, 7);
            for (int line = 1; line < template.GetLength(1) && template.GetLength(0) == 7; line += 2)
                Assert.Equal(0, template[6, line]);
            // Only cells equal to 1 count; a 2 is not counted.
            return template.Cast<byte>().Count(c => c == 1);
        }

        /// <summary>
        /// Keys the code passes to the translator by their literal names.
        /// </summary>
        private static readonly string[] Keys =
        {
            "Menu_Conn", "Menu_BombsAndMines", "Menu_Combo", "Menu_Play", "Menu_EndLevel", "Menu_DisableAds",
            "Menu_Gifts", "Menu_LoadingVideo", "Quest_UsedBombs", "Quest_Combo", "Quest_ThreeStarsLevelComplete",
            "Quest_Done", "Quest_ExplodedMines", "Quest_DestoyRedBalls", "Quest_DestoyGreenBalls",
            "Quest_DestoyBlueBalls", "Quest_DestoyAquamarineBalls", "Quest_DestoyPurpleBalls",
            "Quest_DestoyYellowBalls", "Quest_DestoyWhiteBalls", "Quest_DestoyBlackBalls", "Quest_QuestOfTheDay",
            "Quest_RateUsExecute", "Quest_RateUs", "Stats_RateUS", "Quest_WatchVideoReward", "Quest_ShowVideoText",
            "Quest_ShowVideo",
            // The scene's TextMargin objects.
            "MENU_LEVELS", "MENU_SETTINGS", "MENU_STORE", "MENU_QUESTS", "MENU_GIFT", "MENU_HELP", "MENU_EXIT",
            "MENU_CLOUD", "MENU_LEADERBOARD", "MENU_NEXT", "MENU_REPLAY", "MENU_RATEUS", "MENU_MENU", "MENU_BACK",
            "MENU_WIN", "MENU_LOSE", "MENU_FREEHEART", "MENU_SOUND", "MENU_MUSIC", "MENU_LANGUAGE", "MENU_CLOSE",
            "MENU_TUTOR_1", "MENU_TUTOR_2", "MENU_TUTOR_3", "MENU_TUTOR_4", "MENU_TAKEGIFT", "MENU_NOHEARTS",
            "MENU_RESTOREHEARTS", "MENU_LEVELLOCKED", "MENU_UNBLOCK", "MENU_BONUSES", "MENU_CANCEL",
            "MENU_EXCHANGE", "MENU_SCORE"
        };

        [Fact]
        public void EveryLanguageFileHoldsEveryKeyTheCodeAsksFor()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            // Beyond the fixed list, the keys are built from enums: each WinType name starting
            // with C_, "iap_" plus each bombpack purchase name, and "Quest_QuestOfTheDay_" plus
            // each quest-of-the-day type name.
            var keys = Keys
                .Concat(Enum.GetNames(typeof(WinType)).Where(n => n.StartsWith("C_")))
                .Concat(Enum.GetNames(typeof(PurchaseType)).Where(n => n.StartsWith("bombpack")).Select(n => "iap_" + n))
                // The Balls quest of the day asks for the colour keys instead.
                .Concat(Enum.GetNames(typeof(QuestOfTheDayType)).Where(n => n != "Balls").Select(n => "Quest_" + QuestType.QuestOfTheDay + "_" + n))
                .ToList();

            foreach (LanguageCode lang in Enum.GetValues(typeof(LanguageCode)))
            {
                TranslateHelper.ChangeLanguage(lang);
                // A missing key comes back as the key itself.
                var missing = keys.Where(k => TranslateHelper.GetTextValue(k) == k || TranslateHelper.GetTextValue(k).Trim() == "");
                // Prefixing both sides with the language means a failure shows which language
                // failed and the keys it lacks. The test passes only when nothing is missing.
                Assert.Equal(lang + ":", lang + ":" + string.Join(" ", missing));
            }
        }
    }
}
