/*
 * Runs the player as a separate process with a command script (wait, click, key, show) and checks
 * its printed output. Each test uses a new prefs file, and some seed it first.
 * ChosenLanguageShowsInTheMenuAndIsKept runs twice on the same file to see what persists.
 */
using System.IO;
using Xunit;

namespace Tests
{
    // The menu's screens, run as a user does.
    public class MenuTests
    {
        [Fact]
        public void LevelsPageShowsTheStarsAndATileStartsItsLevel()
        {
            var prefs = PlayerProcess.NewPrefs();
            // Seeds star counts for the first levels before the game starts.
            File.WriteAllText(prefs, "bytes Levels AwIB\n");

            var output = PlayerProcess.Run("wait 4; click LevelsButton; wait 0.3; show; click Level_1; wait 0.5; show", prefs);

            // The first page lists levels 1–16 and shows 6 of the 44 stars needed.
            Assert.Contains("text PageText: 1 - 16", output);
            Assert.Contains("6</color> / 44", output);
            // Tile 1 has three stars, tile 3 one and tile 4 none.
            Assert.Contains("ComboBox/Level_0/Star_3/Level: 1\n", output);
            Assert.Contains("ComboBox/Level_2/Star_1/Level: 3\n", output);
            Assert.Contains("ComboBox/Level_3/Star_0/Level: 4\n", output);
            // Tiles are numbered from 0, so Level_1 starts level 2.
            Assert.Contains("game: level 2,", output);
        }

        [Fact]
        public void ShopShowsItsItemsAndAnUnpaidPurchaseGrantsNothing()
        {
            var prefs = PlayerProcess.NewPrefs();

            // Billing does not pay by default, so both purchases fail.
            var output = PlayerProcess.Run("wait 4; click StoreButton; wait 0.3; click BombPackButton; click DisableAdsButton; wait 0.3; show", prefs);

            Assert.Contains("text DisableAdsButton/Text: No ads", output);
            Assert.Contains("text FreeBombsButton/Text: Free gift", output);
            Assert.Contains("text BombPackButton/Text: 5 bombs", output);
            Assert.Contains("Billing: purchase bombpack5 failed (unpaid)", output);
            Assert.Contains("frames: ShopFrame", output);
            // The unpaid purchases write nothing to the prefs file.
            var saved = File.ReadAllText(prefs);
            Assert.DoesNotContain("Purchase_", saved);
            Assert.DoesNotContain("BombCount", saved);
            Assert.DoesNotContain("DisableAds", saved);
        }

        [Fact]
        public void ChosenLanguageShowsInTheMenuAndIsKept()
        {
            var prefs = PlayerProcess.NewPrefs();

            var first = PlayerProcess.Run("wait 4; click SettingsButton; click LangButton; click Lang_de; wait 0.2; click MenuButton; wait 0.2; show", prefs);
            // The second run reads the same file, so German must still be chosen.
            var second = PlayerProcess.Run("wait 4; show", prefs);

            Assert.Contains("frames: SplashFrame", first);
            Assert.Contains("text PlayButton/Menu_Play: Spielen", first);
            Assert.Contains("text SettingsButton/Menu_Settings: Einstellungen", second);
        }

        [Fact]
        public void FirstPlayShowsTheTutorialThenLaterPlaysStartAtOnce()
        {
            // The first Play opens the tutorial; clicking "2" moves to its third page. After
            // Escape, a second Play goes straight to the game.
            var output = PlayerProcess.Run("wait 4; click PlayButton; wait 0.3; show; click 2; show; click CloseButton; wait 0.5; show; "
                + "key Escape; wait 0.3; click PlayButton; wait 0.5; show");

            Assert.Contains("frames: TutorFrame\n[TutorFrame]\n  text frame1/Menu_Tutor_1", output);
            Assert.Contains("frames: TutorFrame\n[TutorFrame]\n  text frame3/Menu_Tutor_3", output);
            // Three parts mean GameFrame was shown exactly twice, and the second time without the
            // tutorial.
            var games = output.Split("frames: GameFrame");
            Assert.Equal(3, games.Length);
            Assert.Contains("game: level 1,", games[1]);
            Assert.DoesNotContain("TutorFrame", games[2]);
            Assert.Contains("game: level 1,", games[2]);
        }
    }
}
