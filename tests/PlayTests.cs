using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        // Level 1 deals the same board every time: purple selected and next in the queue, and a
        // purple at the left end of the bottom row (screen 48, 600). The first purple sticks to it;
        // the second, fired at that pair, makes three.
        [Fact]
        public void AShotAtAGroupOfItsColourDestroysItAndScores()
        {
            var output = PlayerProcess.Run("wait 4; click PlayButton; wait 1; click CloseButton; wait 3; tap 48 560; wait 1.5; show; tap 48 560; wait 2; show");

            var scores = Regex.Matches(output, @"game: level 1, score (\d+) / \d+").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            var balls = Regex.Matches(output, @"board: (\d+) balls").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.Equal(2, scores.Count);
            Assert.Contains("selected: purple (ready)", output);
            Assert.Equal(0, scores[0]);
            Assert.True(scores[1] > 0, output);
            Assert.True(balls[1] < balls[0], output);
        }
    }
}
