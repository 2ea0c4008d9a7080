/*
 * Plain data record of a random generator: seed, draw count, type count, ball state and a nested
 * RandomInfo.
 */
using UnityEngine;
using Assets.Game.Enums;
using Assets.Game.Serialization;

namespace Assets.Game.Contracts.Serialize
{
    public class RandomInfo
    {
        public BallState State;
        public RandomInfo GameRandom;

        public int TypeCount;

        public int Seed;

        public int NextCount;
    }
}
