/*
 * Static registry of the ball objects in play, held in a fixed array of MaxBallCount slots indexed
 * by ball Id, plus a pool of deactivated balls kept for reuse. Create takes a pooled or newly
 * instantiated ball, gives it the next free Id and raises Count, and also GameCount for Game-state
 * balls. RemoveBall clears the slot, deactivates the object and pushes it onto the pool.
 * SerializeTo and Deserialize save and restore the balls, the counters and the Id cursor, and the
 * remaining members scan the array to answer questions about ball types and special states.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Machines;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Game.Contracts
{
    public static class BallCollection
    {
        public const int MaxBallCount = 1000;
        private static GameObject _ballPrefub;
        private static bool _isInited;

        /// <summary>
        /// Number of occupied slots, raised by Create and lowered by RemoveBall; Deserialize takes
        /// it from the save instead of counting.
        /// </summary>
        public static int Count;
        /// <summary>
        /// Raised for balls created in or moved to the Game state; RemoveBall lowers it for Game or
        /// Dead balls.
        /// </summary>
        public static int GameCount;

        public static bool IsFreeze;

        /// <summary>
        /// One flag per type id 0..6, refilled by GetGameTypes and handed to callers as this same
        /// array.
        /// </summary>
        private static readonly bool[] _typesExists = new bool[7];

        /// <summary>
        /// Rounds done by NextInit; at seven, NextInit stops doing work.
        /// </summary>
        private static int _initCount = 0;
        private static readonly List<Ball> _deadBalls = new List<Ball>(); //Мёртвые шары, которые ожидают нового рождения
        /// <summary>
        /// GetNextId starts searching just past this cursor, so a freed Id is not handed out again
        /// right away.
        /// </summary>
        private static int _curentId = 0;

        public static Ball[] Balls = new Ball[MaxBallCount]; //Существующие шары (в игре),

        
        /// <summary>
        /// Получить новый Id шара
        /// </summary>
        private static int GetNextId()
        {            
            // Advances the cursor with wraparound, searches to the end, then from 0. For example,
            // cursor 998 with slot 999 taken gives the lowest free slot from 0 upward; -1 means
            // every slot is full.
            _curentId++;
            if (_curentId >= MaxBallCount)
            {
                _curentId = 0;
            }

            for (int i = _curentId; i < MaxBallCount; i++)
            {
                if (Balls[i] == null)
                {
                    _curentId = i;
                    return i;
                }
            }

            for (int i = 0; i < _curentId; i++)
            {
                if (Balls[i] == null)
                {
                    _curentId = i;
                    return i;
                }
            }
            Debug.Log("Это невозможно");
            return -1;
        }

        /// <summary>
        /// Получить шар по порядковому номеру
        /// </summary>        
        private static Ball GetBall(int index)
        {
            // Returns the index-th non-null slot in array order, skipping gaps; with only slots 0
            // and 3 filled, index 1 gives the ball in slot 3, and index 2 gives null.
            int count = 0;
            for (int i = 0; i < Balls.Length; i++)
            {
                var b = Balls[i];
                if (b != null)
                {
                    if (count == index)
                    {
                        return b;
                    }
                    count++;
                }
            }
            return null;
        }


        public static void Deserialize(SaveGameInfo info, Transform parent, int ballSize)
        {
            // Redraws existing balls as dead and zeroes both counters before loading.
            RenderAllAsDead();

            _curentId = ObscuredPrefs.GetInt("CurrentBallId", 0);

            //Применить шары
            for (int i = 0; i < info.Balls.Count; i++)
            {
                var ballInfo = info.Balls[i];
                // InstanceBall assigns no Id and changes no counter; the slot below uses ball.Id
                // as it stands after ball.Deserialize.
                var ball = InstanceBall(true);
                ball.Deserialize(parent, ballInfo, ballSize);

                Balls[ball.Id] = ball;
            }            
            // Counters come from the save, not from the number of balls loaded.
            Count = info.Count;
            GameCount = info.GameCount;
            IsFreeze = false;
        }

        public static void SerializeTo(SaveGameInfo info)
        {
            // The Id cursor goes to ObscuredPrefs, outside SaveGameInfo, and Deserialize reads it
            // back from there.
            ObscuredPrefs.SetInt("CurrentBallId", _curentId);
            ObscuredPrefs.Save();

            //сериализуем проверенные типы
            info.TypesExists = new List<bool>(_typesExists);

            //Сериализуем шары
            info.Count = Count;
            info.GameCount = GameCount;

            var list = new List<BallInfo>();
            // Balls are written in slot order, with empty slots skipped.
            for (int i = 0; i < Balls.Length; i++)
            {
                var ball = Balls[i];
                if (ball == null) continue;
                list.Add(ball.Serialize());
            }
            info.Balls = list;
        }

        public static void SetFreeze(bool isFreeze)
        {
            // The flag covers the whole collection, but only balls now in the Game state are
            // frozen or unfrozen.
            IsFreeze = isFreeze;
            for (int i = 0; i < Balls.Length; i++)
            {
                if (Balls[i] != null && Balls[i].State == BallState.Game)
                {
                    Balls[i].SetFreeze(isFreeze);
                }
            }
        }


        public static Ball GetMaxUpdateTime()
        {
            // Finds the Dead ball with the latest UpdatedTime, or null when none is Dead; because
            // the compare is strict, a tie keeps the earlier slot.
            var maxTime = DateTime.MinValue;
            Ball maxBall = null;
            for (int i = 0; i < Balls.Length; i++)
            {
                Ball ball = Balls[i];
                if (ball != null && ball.State == BallState.Dead && ball.UpdatedTime > maxTime)
                {
                    maxBall = ball;
                    maxTime = ball.UpdatedTime;
                }
            }
            return maxBall;
        }
        
        /// <summary>
        /// Просто пометить шары на уничтожение, бомбы не иницируем
        /// </summary>
        public static void AppendAllSpecBallsToDestroy()
        {
            // Only changes State to Dead; the balls stay in their slots and the counters are
            // untouched.
            for (int i = 0; i < Balls.Length; i++)
            {
                var ball = Balls[i];
                if (ball != null && ball.SpecState != SpecState.Simple && !ball.IsKinematic)
                {
                    ball.State = BallState.Dead;
                }
            }
        }

        public static void RenderAllAsDead()
        {
            for (int i = 0; i < Balls.Length; i++)
            {
                var ball = Balls[i];
                if (ball != null)
                {                
                    ball.Joints.RenderAsDead(ball.SpecState, true);
                }
            }
            // The counters are zeroed while the balls stay in their slots.
            Count = 0;            
            GameCount = 0;
        }

        public static bool HasSpecBalls()
        {
            // Multy balls and kinematic balls do not count as special here.
            for (int i = 0; i < Balls.Length; i++)
            {
                var ball = Balls[i];
                if (ball != null && ball.SpecState != SpecState.Simple && ball.SpecState != SpecState.Multy && !ball.IsKinematic)
                {
                    return true;
                }
            }
            return false;
        }

        public static void SpecBallCheck()
        {
            // Unlike HasSpecBalls, this loop also covers kinematic balls; the tick sound plays
            // once per call if any ball was checked.
            bool isAny = false;
            for (int i = 0; i < Balls.Length; i++)
            {
                var ball = Balls[i];
                if (ball != null && ball.SpecState != SpecState.Simple && ball.SpecState != SpecState.Multy)
                {
                    Balls[i].CheckState();
                    isAny = true;
                }
            }

            if (isAny)
            {
                AudioHelper.PlaySound(SoundType.BombTick);
            }
        }


        public static Ball GetRandomBall()
        {
            // Picks among the first Count occupied slots; with Count 0 the index is 0 and GetBall
            // returns null when the array is empty.
            return GetBall(Random.Range(0, Count));
        }

        public static void NextInit()
        {
            if (_isInited) return;

            // Each round instantiates 20 fresh balls in the Dark state and removes them at once,
            // filling the pool; Dark leaves GameCount alone, and Count ends where it started.
            // Seven rounds give 140 pooled balls.
            for (int i = 0; i < 20; i++)
            {
                RemoveBall(Create(BallState.Dark, Vector3.zero,0, false));
            }

            _initCount++;
            _isInited = _initCount >= 7;

        }
        
        private static Ball InstanceBall(bool fromDeads)
        {            
            // The prefab is fetched from the container on first use.
            if (_ballPrefub == null)
            {
                _ballPrefub = BallContainer.Instanse.BallPrefub;
            }
            Ball ball = null;
            // Drops trailing null entries, which for Unity objects include destroyed ones, so the
            // top of the pool can be used.
            while (_deadBalls.Count > 0 && _deadBalls[_deadBalls.Count - 1] == null)
            {
                _deadBalls.RemoveAt(_deadBalls.Count - 1);
            }
            //Берём шар из архива, или создаём новый            
            if (fromDeads && _deadBalls.Count > 0)
            {
                ball = _deadBalls[_deadBalls.Count - 1];
                ball.gameObject.SetActive(true);                
                ball.Joints.SetAsNew();
                _deadBalls.RemoveAt(_deadBalls.Count - 1);
            }
            else
            {
                ball = ((GameObject)UnityEngine.Object.Instantiate(_ballPrefub)).GetComponent<Ball>();
                ball.DrawTr.localScale = ball.DrawTr.localScale * GlobalTool.GetScale();
            }
            return ball;
        }

        public static Ball Create(BallState state, Vector3 pos, int typeId, bool fromDeads = true)
        {
            var ball = InstanceBall(fromDeads);

            //Добавляем шар в архив
            ball.TypeId = typeId;
            // With every slot full GetNextId returns -1, and indexing Balls with it throws
            // IndexOutOfRangeException.
            ball.Id = GetNextId();
            ball.name = ball.Id.ToString();
            ball.State = state;
            ball.SetAsKinematic(false, false);
            ball.SetLayer(LayerType.Balls);
            Balls[ball.Id] = ball;

            // Only Game-state balls raise GameCount, while Count rises for every ball.
            if (ball.State == BallState.Game)
            {
                AppendGameCount();
            }
            Count++;

            return ball;
        }

        public static void AppendGameCount()
        {
            GameCount++;
        }

        public static void RemoveBall(Ball ball)
        {
            // Game and Dead balls lower GameCount; balls in any other state leave it as it is.
            if (ball.State == BallState.Game || ball.State == BallState.Dead)
            {
                GameCount--;
            }

            Balls[ball.Id] = null;
            ball.State = BallState.Dead;
            ball.gameObject.SetActive(false);
            // The object goes back under the container at unit scale and onto the pool that
            // InstanceBall takes from.
            ball._tr.SetParent(BallContainer.Instanse._tr);
            ball._tr.localScale = Vector3.one;
            //Помещаем шар в архив для того, чтобы потом (в случае чего), его можно было переиспользовать
            _deadBalls.Add(ball);
            
            Count--;
        }

        public static bool IsMaxTypes()
        {
            // Returns true as soon as two occupied slots hold different TypeIds, whatever their
            // state; -1 marks that no ball has been seen yet.
            int count = -1;
            for (int i = 0; i < Balls.Length; i++)
            {
                Ball b = Balls[i];
                if (b == null) continue;
                if (count == -1)
                {
                    count = b.TypeId;
                }
                else if (count != b.TypeId)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsGameEmpty(bool[] types)
        {
            // True when no flag is set, as for the GetGameTypes result when no Game-state ball
            // exists.
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsShadowTypeExistOnGame(bool[] types, int typeId)
        {
            // typeId must be a valid index into types; no range check is done.
            if (types[typeId])
            {
                return true;
            }
            return false;
        }

        public static bool[] GetGameTypes()
        {
            // Clears and refills the shared array, so each call overwrites the results an earlier
            // caller still holds.
            for (int i = 0; i < _typesExists.Length; i++)
            {
                _typesExists[i] = false;
            }
            for (int i = 0; i < Balls.Length; i++)
            {
                var ball = Balls[i];
                // Type ids of 7 or more are ignored.
                if (ball != null && ball.State == BallState.Game && ball.TypeId < _typesExists.Length)
                {
                    _typesExists[ball.TypeId] = true;
                }
            }
            return _typesExists;
        }

        public static int GetGameTypesCount()
        {
            var types = GetGameTypes();
            int count = 0;
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i])
                {
                    count++;
                }
            }
            return count;
        }
    }
}
