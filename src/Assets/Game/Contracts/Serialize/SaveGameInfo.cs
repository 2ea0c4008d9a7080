/*
 * Plain data snapshot of a game in progress: level and line state, camera position, every ball as
 * a BallInfo, random states, the queue, and score and force counters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Contracts.Serialize
{
    public class SaveGameInfo
    {
        public int LevelIndex;
        public List<int> PrevLine;
        public List<int> PrevTypes;
        public List<RandomInfo> Randoms;
        public bool IsSeven;
        public int BlackBallsCount;
        public int MaxBlackBallsCount;
        public int MaxLineCount;
        public int LineIndex;
        public Vector3 CameraPosition;
        public List<BallInfo> Balls;
        public int Count;
        public int GameCount;
        public float MaxScore;
        public bool IsFromLevels;
        public int BallCount;
        public int MaxBallCount;
        public int Score;
        public List<int> Queue;
        public int ForceMax;
        public int BallMax;
        public int ForceCount;
        public int SelectedBall;
        public bool IsBallReady;

        /// <summary>
        /// These two start as -1 and an empty list, while the other reference fields stay null
        /// until set.
        /// </summary>
        public float CurrentYPosition = -1f;
        public List<bool> TypesExists = new List<bool>();
    }
}
