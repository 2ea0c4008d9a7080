using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Machines;
using Assets.Game.Queue;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Matches, scores, rows and stars on level 1 of the player's scene. Frames do not run during a
    // test: balls meet when a test steps the physics, and a test's own destroy machine clears them.
    public class PlayRuleTests : IDisposable
    {
        private readonly DestroyBallMachine _sceneMachine;
        private readonly DestroyBallMachine _machine;

        public PlayRuleTests()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            // The scene another test built serves as well; the game keeps its parts in statics.
            if (BallContainer.Instanse == null)
            {
                var scene = new GameObject("PlayRuleScene").transform;
                scene.gameObject.SetActive(false);
                Player.Menu.Build(scene);
                Player.Board.Build(scene, Player.Menu.GameCamera, Player.Menu.PointBar);
                scene.gameObject.SetActive(true);
                EngineLoop.Frame(0.02f);
                EngineLoop.Frame(0.02f);
            }
            BallContainer.Instanse.OnGameEnd();
            GamePrefs.SelectedLevel = 0;
            BallContainer.Instanse.BeginGame();
            EngineLoop.Frame(0.02f);
            _sceneMachine = DestroyBallMachine.Instanse;
            _machine = new DestroyBallMachine();
            _machine.OnStartGame();
        }

        public void Dispose()
        {
            DestroyBallMachine.Instanse = _sceneMachine;
            BallContainer.Instanse.OnGameEnd();
            BallContainer.Instanse.IsGameBegin = false;
        }

        // Plain balls of a colour side by side in a row from a column, y above the launcher, held
        // still; they meet in one physics step.
        private static List<Ball> Row(int typeId, int count, float y, float column = 0)
        {
            var container = BallContainer.Instanse;
            var balls = new List<Ball>();
            for (var i = column; i < column + count; i++)
            {
                var pos = QueueBoard.Instanse.BallSource.position + new Vector3((i - 2) * container.BallSize, y, 0);
                var ball = BallCollection.Create(BallState.Game, pos, typeId);
                ball.SetPosition(container._tr, pos, container.BallSize, container.Colors[typeId], container.ShadowColors[typeId], SpecState.Simple);
                ball._rb.gravityScale = 0;
                balls.Add(ball);
            }
            Physics2D.Simulate(EngineLoop.FixedStep);
            return balls;
        }

        // The score one destroy step adds, 350 ms after the balls were marked.
        internal int Destroy()
        {
            var score = BallContainer.Instanse.PointBar.Score;
            Thread.Sleep(400);
            _machine.OnUpdate(DateTime.Now);
            return BallContainer.Instanse.PointBar.Score - score;
        }

        internal static bool OnBoard(Ball ball)
        {
            return BallCollection.Balls[ball.Id] == ball;
        }

        [Fact]
        public void TwoJoinedBallsOfAColourStayAndAThirdDestroysThemAll()
        {
            var pair = Row(3, 2, 150);

            Assert.Equal(0, Destroy());
            Assert.True(pair.All(OnBoard));

            var third = Row(3, 1, 150, 2);

            Assert.Equal(3, Destroy());
            Assert.DoesNotContain(pair.Concat(third), OnBoard);
        }

        // Index 2 makes the quest of the day the Chain one: a chain of plain balls counts for it.
        [Fact]
        public void AChainOfPlainBallsCountsForTheChainQuestOfTheDay()
        {
            var quest = Assets.Game.Quests.QuestPrefs.GetQuestsState().QuestOfTheDayQuest;
            quest.Index = 2;
            quest.IsActive = true;
            quest.FromObjectives = 0;

            Row(3, 3, 150);
            Destroy();

            Assert.Equal(3, quest.FromObjectives);
        }

        [Fact]
        public void ChainsScoreByLengthAndComboAndAClosedComboScoresItsLength()
        {
            // 5 x (1 + 0.5 per ball over three); then combo 1, 2, 3: + 0.5 per step over two.
            var scores = new List<int>();
            Row(0, 5, 150);
            scores.Add(Destroy());
            Row(1, 3, 250);
            scores.Add(Destroy());
            Row(2, 3, 350);
            scores.Add(Destroy());
            Row(4, 4, 450);
            scores.Add(Destroy());
            Assert.Equal(new[] { 10, 3, 3, 8 }, scores);

            // Over 2.6 s later the combo of 3 is closed: its length is scored with the next chain.
            Thread.Sleep(DestroyBallMachine.ComboStepMs);
            Row(5, 3, 150);
            Assert.Equal(3 + 3, Destroy());
        }

        [Fact]
        public void EveryForceMaxthShotAddsARow()
        {
            var queue = QueueBoard.Instanse;
            var rowShots = new List<int>();
            for (var shot = 1; shot <= 2 * queue.ForceMax; shot++)
            {
                var lines = BallContainer.Instanse.LineIndex;
                queue.ForceBall(new Vector2(240, 600));
                if (BallContainer.Instanse.LineIndex > lines)
                    rowShots.Add(shot);
            }

            Assert.Equal(new[] { queue.ForceMax, 2 * queue.ForceMax }, rowShots);
        }

        // A ball at the loss line ends the game when its mass holds 15 links or more: the walk
        // counts every neighbour of every ball once.
        [Fact]
        public void TheLossLineCountsTheLinksOfTheWholeMass()
        {
            // Rows of 7 and 6 balls, the upper one in the gaps, no three of a colour together.
            var balls = Enumerable.Range(-1, 7).Select(c => Row(c & 1, 1, 150, c)[0]).ToList();
            for (var c = -1; c < 5; c++)
                balls.Add(Row(2 + (c & 1), 1, 150 + 55.43f, c + 0.5f)[0]);

            // 6 and 5 links within the rows, 12 between them, each counted at both ends.
            var links = balls.Sum(b => b.Joints.JointCount);
            Assert.Equal(2 * (6 + 5 + 12), links);
            Assert.Equal(links, balls[0].Joints.GetAllJointCount(new List<JointCollection> { balls[0].Joints }, 15));
        }

        // Every chain shakes the camera; a shake that starts during another still ends at rest.
        [Fact]
        public void ACameraShakenAgainWhileShakingComesBackToRest()
        {
            var camera = CameraShake.CameraShaker.transform;
            var rest = camera.localPosition;
            Modifier.Instanse.SetCombo(1);
            EngineLoop.Frame(0.25f);
            Assert.NotEqual(rest.x, camera.localPosition.x);
            Modifier.Instanse.SetCombo(2);
            for (var i = 0; i < 3; i++)
                EngineLoop.Frame(0.25f);

            Assert.False(CameraShake.CameraShaker.IsShake);
            Assert.Equal(rest.x, camera.localPosition.x);
        }

        [Fact]
        public void StarsComeFromTheScoreAgainstTheTarget()
        {
            // 3 at the target, 2 from a seventh below it, else 1.
            var bar = BallContainer.Instanse.PointBar;
            bar.BeginGame(0, 700, false);

            bar.AppendScore(599);
            Assert.Equal(1, bar.StarCount);
            bar.AppendScore(1);
            Assert.Equal(2, bar.StarCount);
            Assert.False(bar.AppendScore(99));
            Assert.Equal(2, bar.StarCount);
            Assert.True(bar.AppendScore(1));
            Assert.Equal(3, bar.StarCount);
        }
    }
}
