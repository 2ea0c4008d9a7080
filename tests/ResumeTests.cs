using System.Linq;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ResumeTests
    {
        // The last score, selected, queue and board lines that show printed.
        private static string[] Game(string output)
        {
            var lines = output.Split('\n').Select(l => l.TrimEnd()).ToList();
            return new[] { "game:", "  selected:", "  queue:", "  board:" }.Select(p => lines.Last(l => l.StartsWith(p))).ToArray();
        }

        // Two shots at the purple at the left end of level 1 score (as in PlayTests); quit saves
        // the game and the next start's Play brings it back.
        [Fact]
        public void AGameSavedByQuitComesBackOnPlayAfterAFreshStart()
        {
            var prefs = PlayerProcess.NewPrefs();
            var played = Game(PlayerProcess.Run("wait 4; click PlayButton; wait 1; click CloseButton; wait 3; tap 48 560; wait 1.5; tap 48 560; wait 2; show", prefs));
            var resumed = Game(PlayerProcess.Run("wait 4; click PlayButton; wait 2; show", prefs));

            Assert.DoesNotContain("score 0 /", played[0]);
            Assert.Equal(played, resumed);
        }

        private static Ball OnBoard(int typeId)
        {
            var ball = new GameObject("OnBoard").AddComponent<Ball>();
            ball.State = BallState.Game;
            ball.TypeId = typeId;
            return ball;
        }

        // Draws while the press is visible take a colour on the board (here 1 or 4), draws with
        // the row record avoid the neighbours; the rebuilt generator deals on the same.
        [Fact]
        public void AGeneratorRebuiltFromItsInfoDealsTheSameNextColours()
        {
            BallCollection.Balls[998] = OnBoard(1);
            BallCollection.Balls[999] = OnBoard(4);
            try
            {
                var types = new[] { 0, 1, 2, 3, 4, 5, 7, 7 };
                var random = new RandomBalls(3, BallState.Queue, 6, new RandomBalls(3, BallState.Game, 6, null));
                for (var i = 0; i < 40; i++)
                    random.NextTypeId(i % 3 == 0, i % 5 == 0 ? types : null, i % 7);
                var rebuilt = RandomBalls.Deserialize(random.Serialize());

                var next = Enumerable.Range(0, 40).Select(i => random.NextTypeId(i % 4 == 0, null, 0)).ToList();
                Assert.Equal(next, Enumerable.Range(0, 40).Select(i => rebuilt.NextTypeId(i % 4 == 0, null, 0)));
            }
            finally
            {
                BallCollection.Balls[998] = null;
                BallCollection.Balls[999] = null;
            }
        }
    }
}
