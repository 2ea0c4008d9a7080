/*
 * Set of ints with no duplicates, kept in a fixed array of MaxBallCount entries. TryAppend
 * searches linearly and returns false for an id already present, and Clear empties the set by
 * resetting only the count.
 */
namespace Assets.Game.Contracts
{
    public class IdenityCollection
    {
        private int _count;
        private readonly int[] _identities = new int[BallCollection.MaxBallCount];

        public bool TryAppend(int id)
        {
            for (int i = 0; i < _count; i++)
            {
                if (_identities[i] == id)
                {
                    return false;
                }
            }
            _identities[_count] = id;
            _count++;
            return true;
        }

        public void Clear()
        {
            _count = 0;
        }
    }
}
