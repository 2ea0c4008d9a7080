/*
 * Runs the player with a show, four-second wait, show script and checks frames shown and the level
 * label.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheAgeRatingThenTheMenuWithLevelOne()
        {
            var output = PlayerProcess.Run("show; wait 4; show");

            Assert.Contains("frames: PegiFrame", output);
            Assert.Contains("frames: SplashFrame", output);
            // The line break after 1 makes the pattern reject multi-digit levels such as 12.
            Assert.Matches(@"text PlayButton/LevelText: \w+ 1\r?\n", output);
        }
    }
}
