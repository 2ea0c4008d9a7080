/*
 * Fixed-capacity stack of balls backed by an array of MaxBallCount entries. Clear resets only
 * Count, and Exists compares by Id among the pushed entries.
 */
namespace Assets.Game.Contracts
{
    public class BallStack
    {
        public int Count = 0;
        public readonly Ball[] Index = new Ball[BallCollection.MaxBallCount];

        public void Clear()
        {
            Count = 0;
        }

        public void Push(Ball ball)
        {
            Index[Count] = ball;
            Count++;
        }

        public bool Exists(Ball ball)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Index[i].Id == ball.Id)
                {
                    return true;
                }
            }
            return false;
        }

        public Ball Pop()
        {
            // With Count at 0, Count becomes -1 and the array access throws.
            Count--;
            return Index[Count];
        }
    }
}
