/*
 * Keeps, for each ball id, the smallest distance seen with its angle, and chooses an angle from
 * these records. CheckAngle stores values in the slot for each ball's id and GetForceAngle reads
 * them. Clear empties every slot and deselects every ball in BallCollection.
 */
using Assets.Game.Contracts;

namespace Assets.Game.UI.Tests.Contracts
{
    public class BallAnglesCollection
    {
        /// <summary>
        /// Indexed by ball Id, so ids must lie in 0..999. Slots are created on first use.
        /// </summary>
        private DistanseAngle[] _balls = new DistanseAngle[1000];
        /// <summary>
        /// First returns the angle of the lowest-id non-empty slot whose type matches. If none
        /// matches, it returns the angle of the slot with the largest stored distance above 0. For
        /// example, distances 2 and 5 give the angle stored with 5. It returns -1 when no slot
        /// qualifies.
        /// </summary>
        public float GetForceAngle(int typeId)
        {
            for (int i = 0; i < _balls.Length; i++)
            {
                var ball = _balls[i];
                if(ball == null || ball.IsEmpty)
                {
                    continue;
                }
                if(ball.TypeId == typeId)
                {
                    return ball.Angle;
                }
            }


            float distanse = 0;
            DistanseAngle best = null;
            for (int i = 0; i < _balls.Length; i++)
            {
                var ball = _balls[i];
                if (ball == null || ball.IsEmpty)
                {
                    continue;
                }
                if (ball.Distanse > distanse)
                {
                    distanse = ball.Distanse;
                    best = ball;
                }
            }

            if(best == null)
            {
                return -1;
            }

            return best.Angle;
        }

        public void CheckAngle(Ball ball, float distanse, int angle)
        {
            if(_balls[ball.Id] == null)
            {
                // Clearing the new slot marks it empty, so the first Check always takes its
                // values.
                _balls[ball.Id] = new DistanseAngle();
                _balls[ball.Id].Clear();
            }

            _balls[ball.Id].Check(distanse, angle, ball.TypeId);
        }

        public void Clear()
        {
            for (int i = 0; i < _balls.Length; i++)
            {
                if (_balls[i] != null)
                {
                    _balls[i].Clear();
                }
            }

            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                var ball = BallCollection.Balls[i];
                if(ball != null)
                {
                    ball.SetAsSelected(false);
                }
            }
        }
    }

    /// <summary>
    /// One slot that holds the nearest distance seen. float.MaxValue marks it as empty.
    /// </summary>
    public class DistanseAngle
    {
        public int TypeId;
        public float Distanse;
        public float Angle;
        public bool IsEmpty
        {
            get { return Distanse == float.MaxValue; }
        }

        public void Clear()
        {
            Distanse = float.MaxValue;
            TypeId = -1;
            Angle = -1;
        }

        /// <summary>
        /// TypeId is overwritten on every call, even when the distance is not smaller. The type is
        /// therefore the latest one, while angle and distance belong to the nearest call. An equal
        /// distance keeps the earlier angle.
        /// </summary>
        public void Check(float distanse, float angle, int typeId)
        {
            TypeId = typeId;
            if (Distanse > distanse)
            {
                Angle = angle;
                Distanse = distanse;
            }
        }
    }
}
