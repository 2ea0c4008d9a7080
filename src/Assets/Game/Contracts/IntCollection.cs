/*
 * Fixed-length array of int counters with helpers to zero them and to count entries above zero.
 */
namespace Assets.Game.Contracts
{
    public class IntCollection
    {
        public readonly int[] Value;

        public IntCollection(int count)
        {
            Value = new int[count];
        }

        public void Clear()
        {
            for (int i = 0; i < Value.Length; i++)
            {
                Value[i] = 0;
            }
        }

        public int GetNotZeroCount()
        {
            int count = 0;
            for (int i = 0; i < Value.Length; i++)
            {
                // Negative values are skipped; only values above zero count.
                if (Value[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
