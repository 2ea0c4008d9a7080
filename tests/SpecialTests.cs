using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Queue;
using Assets.Game.UI;
using Assets.Game.UI.Frames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SpecialTests
    {
        // Level 1 deals the same board every time. A bomb fired straight up at (240, 560) sticks
        // under the middle of the bottom row and 350 ms later takes the four balls around the one
        // it hit: five balls with the special's bonus, 5 x (1 + 1 + 0.75) = 14, before anything
        // else scores.
        [Fact]
        public void AnArmedBombIsUsedUpAndDestroysTheBallsAroundIt()
        {
            var prefs = PlayerProcess.NewPrefs();
            var output = PlayerProcess.Run("wait 4; click PlayButton; wait 1; click CloseButton; wait 3; click MenuButton; wait 1; show; "
                + "click FireButton; wait 0.5; show; tap 240 560; " + string.Concat(Enumerable.Repeat("wait 0.2; show; ", 8))
                + "click MenuButton; wait 1; show", prefs);

            var shows = output.Split("frames:").Skip(1).ToList();
            Assert.Contains("Bonuses/FireButton/Count: 3", shows[0]);
            Assert.Contains("selected: purple+SpecBomb (ready)", shows[1]);
            Assert.Contains("CancelBombButton", shows[1]);
            Assert.Contains(shows, s => s.Contains("1 dead purple+specbomb"));
            var blast = shows.First(s => !s.Contains("score 0 /"));
            Assert.Contains("score 14 /", blast);
            Assert.Contains("BombBoom", blast);
            Assert.DoesNotContain("specbomb", blast);
            Assert.Contains("Bonuses/FireButton/Count: 2", shows.Last());
            Assert.Contains("int FireBombCount 2", File.ReadAllText(prefs));
        }
    }

    // What the blasts and the multi-colour ball take and what long chains and combos grant, on
    // level 1 of the player's scene as PlayRuleTests sets it up: balls meet in one physics step and
    // its destroy machine clears them.
    public class SpecialRuleTests : IDisposable
    {
        private readonly PlayRuleTests _level = new PlayRuleTests();

        public SpecialRuleTests()
        {
            QueueBoard.Instanse.IsBallReady = false;
        }

        public void Dispose()
        {
            _level.Dispose();
        }

        // A ball held still at (x, y) from a point 200 above the launcher; glass is type 9, dark 7.
        private static Ball Place(int typeId, float x, float y, BallState state = BallState.Game, SpecState spec = SpecState.Simple)
        {
            var container = BallContainer.Instanse;
            var pos = QueueBoard.Instanse.BallSource.position + new Vector3(x, 200 + y, 0);
            var ball = BallCollection.Create(state, pos, typeId);
            ball.SetPosition(container._tr, pos, container.BallSize, container.Colors[typeId], container.ShadowColors[typeId], spec);
            ball._rb.gravityScale = 0;
            return ball;
        }

        private static int Count(SpecState spec)
        {
            return BallCollection.Balls.Count(b => b != null && b.SpecState == spec);
        }

        [Fact]
        public void ABombInAChainTakesEveryNeighbourWithDarkAndGlassAndCountsAsAMine()
        {
            // Three reds, the middle one a bomb; around it dark, glass, green and blue; yellow one
            // step further out.
            var h = 55.43f;
            var chain = new[] { Place(0, -64, 0), Place(0, 0, 0, spec: SpecState.Bomb), Place(0, 64, 0) };
            var around = new[] { Place(7, -32, h, BallState.Dark), Place(9, 32, h, BallState.Glass), Place(1, -32, -h), Place(2, 32, -h) };
            var outside = Place(5, 0, 2 * h);
            Physics2D.Simulate(EngineLoop.FixedStep);
            QuestPrefs.GetQuestsState().Reload();

            // Six balls (glass is not counted) at 1 + 1.5 for the length.
            Assert.Equal(15, _level.Destroy());
            Assert.DoesNotContain(chain.Concat(around), PlayRuleTests.OnBoard);
            Assert.True(PlayRuleTests.OnBoard(outside));
            Assert.Equal(1, QuestPrefs.GetQuestsState().DestroyMinesQuest.FromObjectives);
        }

        [Fact]
        public void AFiredElectroTakesFourteenBallsAndAMultyTakesTheColourItTouches()
        {
            // Three rows of 7, 6 and 7 with no two neighbours alike; the corner one an electro.
            var balls = Enumerable.Range(0, 20).Select(i =>
            {
                int row = i < 7 ? 0 : i < 13 ? 1 : 2, col = i - new[] { 0, 7, 13 }[row];
                return Place((col + 3 * row) % 7, col * 64 - (row == 1 ? 160 : 192), row * 55.43f);
            }).ToList();
            Physics2D.Simulate(EngineLoop.FixedStep);
            balls[0].SetSpecState(SpecState.SpecElectro);
            balls[0].State = BallState.Dead;
            balls[0].UpdatedTime = DateTime.Now;

            Assert.Equal(52, _level.Destroy());
            Assert.Equal(6, balls.Count(PlayRuleTests.OnBoard));

            // A multi-colour ball beside two greens becomes the third green.
            var greens = new[] { Place(1, -64, -150), Place(1, 0, -150) };
            var multy = Place(4, 64, -150, spec: SpecState.Multy);
            Physics2D.Simulate(EngineLoop.FixedStep);
            Assert.Equal(1, multy.TypeId);
            Assert.Equal(SpecState.Simple, multy.SpecState);
            Assert.Equal(3, _level.Destroy());
            Assert.DoesNotContain(greens.Append(multy), PlayRuleTests.OnBoard);
        }

        [Fact]
        public void GlassGoesUncountedWithAChainBesideItAndShattersWhenMetWithTheQueueReady()
        {
            // Three aquamarines with glass beside one: three balls, too short for a bomb.
            var glass = Place(9, 0, 0, BallState.Glass);
            var chain = new[] { Place(3, -64, 0), Place(3, -128, 0), Place(3, -96, 55.43f) };
            Physics2D.Simulate(EngineLoop.FixedStep);
            Assert.Equal(3, _level.Destroy());
            Assert.DoesNotContain(chain.Append(glass), PlayRuleTests.OnBoard);
            Assert.Equal(0, Count(SpecState.Bomb));

            glass = Place(9, 0, 150, BallState.Glass);
            Place(3, -64, 150);
            Physics2D.Simulate(EngineLoop.FixedStep);
            Assert.True(PlayRuleTests.OnBoard(glass));
            QueueBoard.Instanse.IsBallReady = true;
            Place(3, 64, 150);
            Physics2D.Simulate(EngineLoop.FixedStep);
            Assert.False(PlayRuleTests.OnBoard(glass));
        }

        [Fact]
        public void AChainOfFiveGrantsAnElectro()
        {
            for (var x = -128; x <= 128; x += 64)
                Place(0, x, 0);
            Physics2D.Simulate(EngineLoop.FixedStep);
            _level.Destroy();

            Assert.Equal(0, Count(SpecState.Bomb));
            Assert.Equal(1, Count(SpecState.Electro));
        }

        [Fact]
        public void AChainOfFourAndCombosGrantBombsAnElectroAndTheBoomButton()
        {
            Place(0, -64, 0);
            Place(0, 0, 0);
            Place(0, 64, 0);
            Place(0, 128, 0);
            Physics2D.Simulate(EngineLoop.FixedStep);
            _level.Destroy();
            Assert.Equal(1, Count(SpecState.Bomb));

            // Each further chain within 2.6 s raises the combo: over 3 a bomb, over 5 an electro,
            // over 8 the boom button while specials are on the board.
            var grants = new List<string>();
            for (var combo = 1; combo <= 9; combo++)
            {
                Place(combo % 7, -64, 0);
                Place(combo % 7, 0, 0);
                Place(combo % 7, 64, 0);
                Physics2D.Simulate(EngineLoop.FixedStep);
                _level.Destroy();
                grants.Add(Count(SpecState.Bomb) + "" + Count(SpecState.Electro));
            }
            Assert.Equal(new[] { "10", "10", "10", "20", "20", "21", "21", "21", "21" }, grants);
            Assert.EndsWith(" 9", ComboBehaviour.Instanse.GetComponent<TMPro.TextMeshProUGUI>().text);
            var boom = GameFrame.Instanse.transform.FindChild("BoomButton");
            Assert.True(boom.gameObject.activeSelf);
            Assert.Equal("7", boom.FindChild("Text").GetComponent<TMPro.TextMeshProUGUI>().text);

            boom.GetComponent<Button>().Press();
            Assert.False(boom.gameObject.activeSelf);
            Assert.All(BallCollection.Balls.Where(b => b != null && b.SpecState != SpecState.Simple), b => Assert.Equal(BallState.Dead, b.State));
        }
    }
}
