/*
 * Writes one SaveGameInfo through GamePrefs.SaveGame into a fresh prefs file and reads it back
 * with GetSavedGame. It checks that nested randoms, null entries, vectors, enums, flags and an
 * empty list survive unchanged.
 */
using System.Collections.Generic;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveGameTests
    {
        [Fact]
        public void SavedGameReadsBackWhatWasWritten()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            // The info mixes a RandomInfo nested in another, a null entry in Randoms, a null
            // PrevTypes and an empty Queue. A correct read has to keep nesting, null and empty
            // apart.
            var info = new SaveGameInfo
            {
                LevelIndex = 12,
                CurrentYPosition = 3.5f,
                PrevLine = new List<int> { 1, 0, 2 },
                PrevTypes = null,
                Randoms = new List<RandomInfo>
                {
                    new RandomInfo { State = BallState.Queue, TypeCount = 6, Seed = 77, NextCount = 9, GameRandom = new RandomInfo { State = BallState.Game, TypeCount = 6, Seed = 77, NextCount = 4 } },
                    null
                },
                CameraPosition = new Vector3(0, 4.25f, -10),
                Balls = new List<BallInfo>
                {
                    new BallInfo { Id = 5, TypeId = 3, State = BallState.Glass, SpecState = SpecState.SpecBomb, LayerType = LayerType.Balls, Position = new Vector3(1, 2, 0), Velocity = new Vector3(0, 1.5f, 0), CurrentDirection = new Vector2(0.6f, 0.8f), IsFromQueue = true }
                },
                Score = 1234,
                MaxScore = 5000f,
                Queue = new List<int>(),
                SelectedBall = 2,
                IsBallReady = true,
                TypesExists = new List<bool> { true, false }
            };

            GamePrefs.SaveGame(info);
            ObscuredPrefs.FilePath = ObscuredPrefs.FilePath;
            var read = GamePrefs.GetSavedGame();

            Assert.Equal(12, read.LevelIndex);
            Assert.Equal(3.5f, read.CurrentYPosition);
            Assert.Equal(new[] { 1, 0, 2 }, read.PrevLine);
            Assert.Null(read.PrevTypes);
            // Seed and both NextCount values confirm that the nested GameRandom came back inside
            // its parent.
            Assert.Equal(77, read.Randoms[0].Seed);
            Assert.Equal(9, read.Randoms[0].NextCount);
            Assert.Equal(4, read.Randoms[0].GameRandom.NextCount);
            // The second entry must come back as null, not as a default RandomInfo.
            Assert.Null(read.Randoms[1]);
            Assert.Equal(4.25f, read.CameraPosition.y);
            Assert.Equal(-10f, read.CameraPosition.z);
            // Assert.Single fails unless exactly one ball was read back, and returns that ball for
            // the checks below.
            var ball = Assert.Single(read.Balls);
            Assert.Equal(5, ball.Id);
            Assert.Equal(BallState.Glass, ball.State);
            Assert.Equal(SpecState.SpecBomb, ball.SpecState);
            Assert.Equal(1.5f, ball.Velocity.y);
            // Non-integer values such as 1.5 and 0.8 show that floats are not rounded on the way
            // through.
            Assert.Equal(0.8f, ball.CurrentDirection.y);
            Assert.True(ball.IsFromQueue);
            Assert.Equal(1234, read.Score);
            // An empty list stays empty, as a null one (PrevTypes) stays null.
            Assert.Empty(read.Queue);
            // SelectedBall, IsBallReady and the bool list check the queue state that a resumed
            // game rebuilds from.
            Assert.Equal(2, read.SelectedBall);
            Assert.True(read.IsBallReady);
            Assert.Equal(new[] { true, false }, read.TypesExists);
        }
    }
}
