/*
 * Draws type ids from a seeded System.Random while limiting repeats of the same value. With
 * isPressVisible set, NextFromQueue picks evenly among the types that now have Game-state balls,
 * and asks DestroyBallMachine to check for the end of the game when there are none. Otherwise it
 * draws in the range from to to and redraws values that would make a run longer than the limit.
 */
using System;
using Assets.Game.Machines;
using Random = UnityEngine.Random;

namespace Assets.Game.Contracts
{
    /// <summary>
    /// Не позволяет на ряд выкатывать фишки меньше указанного
    /// </summary>
    public class FixedRandom
    {
        /// <summary>
        /// Seeded, so the same seed gives the same sequence of draws.
        /// </summary>
        private readonly System.Random _rnd;
        private readonly int _maxDublicateCount;
        /// <summary>
        /// The last value returned and the length of its current run, both kept across calls.
        /// </summary>
        private int _dublicateId;
        private int _dublicateCount;
        public FixedRandom(int seed, int maxDublicateCount)
        {            
            _maxDublicateCount = maxDublicateCount;
            _dublicateId = 0;
            _dublicateCount = 0;
            _rnd = new System.Random(seed);
        }

        /// <summary>
        /// Что-бы выкатывался шар, который есть на экране, даже если шаров этого типа меньше 2
        /// </summary>
        public int NextFromQueue(int from, int to, bool isPressVisible)
        {
            if (isPressVisible)
            {
                var types = BallCollection.GetGameTypes();

                int totalCount = 0;
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i])
                    {
                        totalCount++;
                    }
                }

                if (totalCount == 0)
                {
                    DestroyBallMachine.Instanse.CheckEndGame(true);
                    // With no type present, the previously returned value is given back after the
                    // end-of-game check.
                    return _dublicateId;
                }
                
                // rnd is a position among the present types: with types 1 and 4 present,
                // totalCount is 2 and rnd 1 returns type 4. With a single type, no draw is used.
                int rnd = totalCount == 1 ? 0 : NextInt(0, totalCount);
                totalCount = 0;
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i])
                    {
                        if (totalCount == rnd)
                        {
                            return i;
                        }
                        totalCount++;
                    }
                }
                //типов 0
                DestroyBallMachine.Instanse.CheckEndGame(true);
                return _dublicateId;
            }

            // Up to 50 draws. A value equal to the previous one lengthens the run and is accepted
            // only while the run stays within the limit; with limit 2 and a value 3 already drawn
            // twice, a third 3 makes the run 3 and is redrawn.
            for (int i = 0; i < 50; i++)
            {
                var result = NextInt(@from, to);
                if (_dublicateId == result)
                {
                    _dublicateCount++;
                }
                else
                {
                    _dublicateCount = 1;
                }
            
                _dublicateId = result;
                if (_dublicateCount <= _maxDublicateCount)
                {                
                    return  result;
                }
            }

            // After 50 rejected draws the repeated value is returned anyway, and the run restarts
            // at 1.
            _dublicateCount = 1;
            return _dublicateId;
        }

        public int NextInt(int from, int to)
        {
            // to is exclusive, as in System.Random.Next.
            return _rnd.Next(from, to);
        }
    }
}
