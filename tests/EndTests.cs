using System.Linq;
using Xunit;

namespace Tests
{
    public class EndTests
    {
        // TestEndGameButton scores twice the target: three stars. The three-star text shows once
        // the stars are lit; the levels screen shows level 1 with them kept.
        [Fact]
        public void AWinShowsTheLevelAndItsThreeStarsAndKeepsThem()
        {
            var output = PlayerProcess.Run("wait 4; click PlayButton; wait 1; click CloseButton; wait 2; click TestEndGameButton; wait 4; show; click NextButton; wait 1; show");

            Assert.Contains("frames: WinFrame", output);
            Assert.Matches(@"\[WinFrame\]\r?\n(.*\r?\n)*?  text LevelText: Level 1\r?\n", output);
            Assert.Matches(@"text Stars/StarText: \S", output);
            Assert.Matches(@"text Stars/ScoreText: <color=#DB8D00>\d+</color>\r?\n", output);
            Assert.Contains("frames: LevelsFrame", output);
            Assert.Contains("text ComboBox/Level_0/Star_3/Level: 1", output);
            Assert.Contains("text ComboBox/Level_1/Star_0/Level: 2", output);
        }

        // Shots at one spot pile up until the board reaches the launcher (within about 20); the
        // lose screen's rewarded video then gives the heart back.
        [Fact]
        public void ALossCostsAHeartAndShowsTheLoseScreen()
        {
            var shots = string.Concat(Enumerable.Repeat("tap 440 400; wait 0.5; ", 40));
            var output = PlayerProcess.Run("wait 4; click PlayButton; wait 1; click CloseButton; wait 1; show; " + shots + "wait 1; show; click FreeHeartButton; wait 0.5; show");

            Assert.Matches(@"game: level 1, score \d+ / \d+, hearts 5", output);
            Assert.Contains("frames: LoseFrame", output);
            Assert.Matches(@"\[LoseFrame\]\r?\n(.*\r?\n)*?  text LevelText: Level 1\r?\n", output);
            Assert.Contains("buttons: FreeHeartButton, GiftButton, ReplayButton", output);
            Assert.Contains("text HeartsText: 4", output);
            Assert.Contains("[ads] Vungle video shown and completed", output);
            Assert.Contains("text HeartsText: 5", output.Substring(output.IndexOf("text HeartsText: 4")));
        }
    }
}
