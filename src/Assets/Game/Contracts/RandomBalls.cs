using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;

namespace Assets.Game.Contracts
{
    /// <summary>
    /// Seeded colour generator of one ball stream: the board (Game) or the queue (Queue). Its whole
    /// state is the seed, the colour count and the number of draws made since that seed, so a
    /// loaded game replays the draws and deals the same colours again.
    /// </summary>
    public class RandomBalls
    {
        /// <summary>
        /// A colour comes at most this many times in a row.
        /// </summary>
        private const int MaxDublicateCount = 2;

        private int _seed;
        private readonly BallState _state;
        private readonly int _typeCount;
        /// <summary>
        /// The queue's generator carries a board generator of the same seed. The callers show no
        /// draw that uses it, so it is only kept and saved with its owner.
        /// </summary>
        private readonly RandomBalls _gameRandom;
        private FixedRandom _random;
        private int _nextCount;

        public RandomBalls(int seed, BallState state, int typeCount, RandomBalls gameRandom)
        {
            _seed = seed;
            _state = state;
            _typeCount = typeCount;
            _gameRandom = gameRandom;
            _random = new FixedRandom(seed, MaxDublicateCount);
        }

        /// <summary>
        /// A colour id in [0, typeCount); while the press is visible, one of the colours still on
        /// the board. With types (BallContainer's row record while the starting rows are built),
        /// the colour is none of types[index - 1], types[index] and types[index + 1]: the left
        /// neighbour just placed in this row and the cells of the previous row at index and
        /// index + 1, which a 6-ball row touches (a 7-ball row touches its index - 1 and index).
        /// Starting rows then hold no group of three. The drawn colour moves on to the next one
        /// allowed, so the draw is the same as a plain one and Deserialize replays it.
        /// </summary>
        public int NextTypeId(bool isPressVisible, int[] types, int index)
        {
            _nextCount++;
            var result = _random.NextFromQueue(0, _typeCount, isPressVisible);
            if (isPressVisible)
                Reseed();
            if (types == null)
                return result;

            for (int i = 0; i < _typeCount; i++)
            {
                var typeId = (result + i) % _typeCount;
                if (!IsNeighbourType(types, index, typeId))
                    return typeId;
            }

            // Every colour touches: the drawn one stays.
            return result;
        }

        /// <summary>
        /// A draw while the press is visible takes its colour from the board, which a replay does
        /// not have, so the stream goes on from a seed drawn here; the draws after it are plain
        /// and replay the same.
        /// </summary>
        private void Reseed()
        {
            _seed = _random.NextInt(0, int.MaxValue);
            _random = new FixedRandom(_seed, MaxDublicateCount);
            _nextCount = 0;
        }

        private static bool IsNeighbourType(int[] types, int index, int typeId)
        {
            for (int i = index - 1; i <= index + 1; i++)
            {
                if (i >= 0 && i < types.Length && types[i] == typeId)
                    return true;
            }

            return false;
        }

        public RandomInfo Serialize()
        {
            return new RandomInfo
            {
                State = _state,
                GameRandom = _gameRandom == null ? null : _gameRandom.Serialize(),
                TypeCount = _typeCount,
                Seed = _seed,
                NextCount = _nextCount
            };
        }

        /// <summary>
        /// Rebuilds the generator and replays its NextCount draws, all plain since the last seed.
        /// </summary>
        public static RandomBalls Deserialize(RandomInfo info)
        {
            var result = new RandomBalls(info.Seed, info.State, info.TypeCount,
                info.GameRandom == null ? null : Deserialize(info.GameRandom));

            for (int i = 0; i < info.NextCount; i++)
            {
                result.NextTypeId(false, null, 0);
            }

            return result;
        }
    }
}
