/*
 * Keeps balls both in an array indexed by each ball's Id and in a list used for ordered iteration
 * and random picks. Add and Remove update both containers so they stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Contracts
{
    public class BallArray
    {
        public readonly Ball[] Dictionary = new Ball[BallCollection.MaxBallCount];
        public readonly List<Ball> Collection = new List<Ball>(BallCollection.MaxBallCount);

        /// <summary>
        /// Returns the lowest free slot, or -1 after logging when all MaxBallCount slots are taken.
        /// </summary>
        public int GetNextId()
        {
            for (int i = 0; i < BallCollection.MaxBallCount; i++)
            {
                if (Dictionary[i] == null)
                {
                    return i;
                }
            }
            Debug.Log("Это невозможно");
            return -1;
        }

        public Ball GetRandomBall()
        {
            // Unity's integer Random.Range excludes the upper bound, so any list entry can be
            // picked; an empty list makes the index 0 and the list access throws.
            return Collection[Random.Range(0, Collection.Count)];
        }
        
        public void Add(Ball ball)
        {               
            // Id must lie in 0..MaxBallCount-1; the array slot is overwritten, while the list
            // simply gains another entry.
            Dictionary[ball.Id] = ball;
            Collection.Add(ball);
        }

        public void Remove(Ball ball)
        {
            var id = ball.Id;
            Dictionary[id] = null;
            for (int i = 0; i < Collection.Count; i++)
            {
                if (Collection[i].Id == id)
                {
                    Collection.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
