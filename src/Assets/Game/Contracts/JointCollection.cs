/*
 * Stores each ball's links to up to six neighbouring balls by id, and uses them to find and
 * destroy groups of connected balls. Slot i of the id array is paired with spring joint i, and -1
 * marks a free slot. Neighbours are looked up through BallCollection.Balls. HitJoint collects the
 * connected same-type group into a static BallStack that every instance shares. SetAsDied then
 * walks that stack, grows it through the bomb, electro and glass spreads, and renders each ball
 * dead. Because the stack and identity set are static, anything that reads BallStack must finish
 * before the next HitJoint clears it.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Game.Contracts
{
    public class JointCollection
    {
        // Cache these instances so as not to create them further
        private static IdenityCollection Identies = new IdenityCollection();
        /// <summary>
        /// Shared by every collection: HitJoint fills it, SetAsDied and the Append*ToBallStack
        /// helpers grow it, and both read it back by index.
        /// </summary>
        private static BallStack BallStack = new BallStack();
        /// <summary>
        /// Sets the length of _joints, and every loop here indexes _springJoints by the same slot,
        /// so the spring array must hold at least this many joints.
        /// </summary>
        public const int MaxJointsCount = 6;
        /// <summary>
        /// Ball ids of linked neighbours, with -1 as a free slot, so a ball id of -1 can never be
        /// stored.
        /// </summary>
        public int[] _joints = new int[JointCollection.MaxJointsCount];

        private SpringJoint2D[] _springJoints;
        private Transform _source;
        private Ball _sourceBall;
        /// <summary>
        /// Makes RenderAsDead run only once per life; SetAsNew sets it back to false.
        /// </summary>
        private bool _isDied;
        /// <summary>
        /// Number of occupied slots: AppendJoint raises it, RemoveJoint lowers it, and ClearAll and
        /// RemoveAllJoints reset it to zero.
        /// </summary>
        public int JointCount;

        /// <summary>
        /// Every slot starts free; the joints array is kept as given and indexed by slot from here
        /// on.
        /// </summary>
        public JointCollection(Ball sourceBall, Transform source, SpringJoint2D[] joints)
        {
            this._sourceBall = sourceBall;
            this._source = source;
            this._springJoints = joints;
            for (int j = 0; j < this._joints.Length; j++)
            {
                this._joints[j] = -1;
            }
        }

        /// <summary>
        /// Drops links on this side only, so neighbours still list this ball; RemoveAllJoints is
        /// the version that also unlinks them.
        /// </summary>
        public void ClearAll()
        {
            for (int i = 0; i < this._joints.Length; i++)
            {
                this._joints[i] = -1;
                this._springJoints[i].enabled = false;
            }
            this.JointCount = 0;
        }

        /// <summary>
        /// Counts links reachable through neighbours; the parents list doubles as a visited set, which
        /// the caller starts with this collection, and stops the walk once it holds maxCount entries.
        /// </summary>
        public int GetAllJointCount(List<JointCollection> parents, int maxCount)
        {
            if (maxCount <= parents.Count)
            {
                return parents.Count;
            }

            // Each visited collection adds its own JointCount, so every link is counted from both
            // ends. For a chain A-B-C started with parents [A], A gives 1, B gives 2 and C gives
            // 1, for 4 in total.
            int count = this.JointCount;
            for (int i = 0; i < this._joints.Length; i++)
            {
                if (this._joints[i] == -1)
                {
                    continue;
                }

                int ballId = this._joints[i];
                Ball targetBall = BallCollection.Balls[ballId];
                // Each neighbour is marked in parents before the walk goes on from it, so it is
                // visited once even if it is reached through another path.
                if (targetBall == null || parents.Contains(targetBall.Joints))
                {
                    continue;
                }

                parents.Add(targetBall.Joints);
                count += targetBall.Joints.GetAllJointCount(parents, maxCount);
            }

            return count;
        }

        /// <summary>
        /// Returns the first slot holding ballId, or -1. Passing -1 finds the first free slot.
        /// </summary>
        private int GetFirstPosition(int ballId)
        {
            for (int j = 0; j < this._joints.Length; j++)
            {
                if (this._joints[j] == ballId)
                {
                    return j;
                }
            }
            return -1;
        }

        /// <summary>
        /// Joins the ids of occupied slots in slot order, for example slots 3, -1, 7 give "3, 7";
        /// with no links the result is empty.
        /// </summary>
        public string GetJointString()
        {
            string res = String.Empty;
            for (int i = 0; i < _joints.Length; i++)
            {
                int ballId = this._joints[i];
                if (ballId == -1)
                {
                    continue;
                }

                if (res.Length > 0)
                {
                    res += ", ";
                }
                res += ballId.ToString();
            }
            return res;
        }

        /// <summary>
        /// Walks breadth-first from the source ball over links to balls with the same TypeId that
        /// are simple and not kinematic. Each ball is gated by Identies.TryAppend. The result is
        /// the size of the gathered group, including the source.
        /// </summary>
        public int HitJoint(bool playHit)
        {
            int countDelete = 0;
            int typeId = this._sourceBall.TypeId;
            // Both shared sets are cleared before the kinematic check, so a kinematic source
            // returns 0 and leaves the stack empty for SetAsDied.
            JointCollection.Identies.Clear();
            JointCollection.BallStack.Clear();
            if (this._sourceBall.IsKinematic)
            {
                return countDelete;
            }
            JointCollection.BallStack.Push(this._sourceBall);
            JointCollection.Identies.TryAppend(this._sourceBall.Id);
            // One timestamp is taken so every ball in the group gets the same UpdatedTime.
            DateTime now = DateTime.Now;

            int k = 0;
            // Count is read again on each pass, so balls pushed during the loop are visited too.
            // The stack works as a queue here, and k ends equal to the final count.
            for (; k < JointCollection.BallStack.Count; k++)
            {
                Ball ball = JointCollection.BallStack.Index[k];
                if (playHit)
                {
                    ball.PlayHit();
                }
                ball.UpdatedTime = now;
                for (int j = 0; j < JointCollection.MaxJointsCount; j++)
                {
                    int ballId = ball.Joints._joints[j];
                    if (ballId == -1)
                    {
                        continue;
                    }
                    Ball targetBall = BallCollection.Balls[ballId];
                    if (targetBall == null)
                    {
                        Debug.Log("not found " + ballId);
                    }
                    else if (targetBall.TypeId == typeId && targetBall.IsSimpleBall() && !targetBall.IsKinematic && JointCollection.Identies.TryAppend(targetBall.Id))
                    {
                        JointCollection.BallStack.Push(targetBall);
                    }
                }
            }

            return k;
        }

        /// <summary>
        /// Unlinks, on this side only, any neighbour that is missing or farther than 1.5 ball
        /// sizes. With BallSize 0.4 the limit is 0.6. Distance is measured on x and y only.
        /// </summary>
        public void CheckMaxDistanse()
        {
            Vector3 sourceWorldPosition = this._sourceBall.GetWorldPosition();
            float maxDistance = this._sourceBall.BallSize * 1.5f;
            for (int i = 0; i < JointCollection.MaxJointsCount; i++)
            {
                int ballId = this._joints[i];
                if (ballId == -1)
                {
                    continue;
                }
                Ball targetBall = BallCollection.Balls[ballId];
                if (targetBall == null)
                {
                    RemoveJoint(ballId);
                    Debug.Log("not found " + ballId);
                }
                else
                {
                    Vector3 targetPos = targetBall.GetWorldPosition();
                    if (Vector2.Distance(targetPos, sourceWorldPosition) > maxDistance)
                    {
                        RemoveJoint(ballId);
                    }
                }
            }
        }

        public bool ContainsJoint(int ballId)
        {
            for (int i = 0; i < _joints.Length; i++)
            {
                if (_joints[i] == ballId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the first free slot and returns false when all six are taken. Only this side is
        /// recorded, so the other ball needs its own AppendJoint. With appendBallJoint false, only
        /// the id is stored and the spring stays as it was.
        /// </summary>
        public bool AppendJoint(Ball ball, Rigidbody2D ballRb, bool appendBallJoint)
        {
            int position = this.GetFirstPosition(-1);
            if (position == -1)
            {
                return false;
            }
            if (appendBallJoint)
            {
                SpringJoint2D createJoin = this._springJoints[position];
                createJoin.connectedBody = ballRb;
                createJoin.collideConnected = false;
                createJoin.dampingRatio = 1f;
                createJoin.frequency = 16f;
                // The spring's rest length is the joined ball's size.
                createJoin.distance = ball.BallSize;
                createJoin.enabled = true;
            }
            this._joints[position] = ball.Id;
            this.JointCount++;
            return true;
        }

        /// <summary>
        /// Prepares a pooled ball for reuse: it clears the dead and electro flags, direction, every
        /// slot and spring, and its velocity.
        /// </summary>
        public void SetAsNew()
        {
            this._isDied = false;
            this._sourceBall.IsDeadAsElectro = false;
            this._sourceBall.CurrentDirection = Vector2.zero;
            for (int i = 0; i < this._joints.Length; i++)
            {
                this._springJoints[i].enabled = false;
                this._joints[i] = -1;
            }
            this._sourceBall._rb.velocity = Vector3.zero;
        }

        /// <summary>
        /// The _isDied guard makes repeat calls do nothing. Links are removed on both sides before
        /// the effect is shown. A Glass ball always uses the Multy explosion, and isNotVisible
        /// skips the effect entirely. Last, the ball is removed from BallCollection.
        /// </summary>
        public void RenderAsDead(SpecState sourceState, bool isNotVisible = false)
        {
            if (this._isDied)
            {
                return;
            }
            this._isDied = true;
            this.RemoveAllJoints(sourceState);
            if (!isNotVisible)
            {
                if (this._sourceBall.State == BallState.Glass)
                {
                    BallContainer.Instanse.AppendExplosion(this._source.position, SpecState.Multy);
                }
                else
                {
                    BallContainer.Instanse.AppendExplosion(this._source.position, sourceState);
                }
            }
            this._sourceBall.IsForseSpecBall = false;
            BallCollection.RemoveBall(this._sourceBall);
        }

        /// <summary>
        /// For Simple, Bomb and SpecBomb deaths, each neighbour gets an impulse of 120 along the
        /// direction from this ball to it, unless either ball is Glass. The neighbour then drops
        /// its link here, and only after that are this side's slots cleared.
        /// </summary>
        private void RemoveAllJoints(SpecState sourceState)
        {
            for (int i = 0; i < this._joints.Length; i++)
            {
                int ballId = this._joints[i];
                if (ballId == -1)
                {
                    continue;
                }
                Ball targetBall = BallCollection.Balls[ballId];
                if (targetBall != null)
                {
                    if (sourceState == SpecState.Simple || sourceState == SpecState.Bomb || sourceState == SpecState.SpecBomb)
                    {
                        if (targetBall.State != BallState.Glass && this._sourceBall.State != BallState.Glass)
                        {
                            Vector3 force = (targetBall._tr.position - this._sourceBall._tr.position).normalized * 120f;
                            targetBall._rb.AddForce(force, ForceMode2D.Impulse);
                        }
                    }
                    targetBall.Joints.RemoveJoint(this._sourceBall.Id);
                }
            }

            for (int j = 0; j < this._joints.Length; j++)
            {
                this._springJoints[j].enabled = false;
                this._joints[j] = -1;
            }
            this._sourceBall._rb.velocity = Vector3.zero;
            this.JointCount = 0;
        }

        /// <summary>
        /// The first pass pushes at most one Dark neighbour, because of the break. The second pass
        /// pushes non-glass neighbours depth-first and recurses from each one. IsDeadAsElectro
        /// marks a ball as taken. The limit applies to the whole shared stack, not just the balls
        /// added here: with maxCount 7 and 7 balls already stacked, nothing is added.
        /// </summary>
        private void AppendElectroToBallStack(BallStack stack, int maxCount)
        {
            if (stack.Count >= maxCount)
            {
                return;
            }

            for (int p = 0; p < this._joints.Length; p++)
            {
                int ballId = this._joints[p];
                if (ballId == -1)
                {
                    continue;
                }
                Ball targetBall = BallCollection.Balls[ballId];
                if (targetBall != null && !targetBall.IsKinematic && targetBall.State == BallState.Dark && !targetBall.IsDeadAsElectro)
                {
                    stack.Push(targetBall);
                    targetBall.IsDeadAsElectro = true;
                    break;
                }
            }

            for (int j = 0; j < this._joints.Length; j++)
            {
                int ballId = this._joints[j];
                if (ballId == -1)
                {
                    continue;
                }
                Ball targetBall = BallCollection.Balls[ballId];
                if (targetBall != null && !targetBall.IsKinematic && targetBall.State != BallState.Glass && !targetBall.IsDeadAsElectro)
                {
                    stack.Push(targetBall);
                    targetBall.IsDeadAsElectro = true;
                    targetBall.Joints.AppendElectroToBallStack(stack, maxCount);
                    if (stack.Count >= maxCount)
                    {
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Adds Glass neighbours that are not yet on the stack, one link deep only.
        /// </summary>
        private void AppendGlassesToBallStack(BallStack stack)
        {
            for (int j = 0; j < this._joints.Length; j++)
            {
                int ballId = this._joints[j];
                if (ballId == -1)
                {
                    continue;
                }
                Ball targetBall = BallCollection.Balls[ballId];
                if (targetBall != null && !targetBall.IsKinematic && targetBall.State == BallState.Glass)
                {
                    if (!stack.Exists(targetBall))
                    {
                        stack.Push(targetBall);
                    }
                }
            }
        }

        /// <summary>
        /// Adds every non-kinematic neighbour not yet on the stack. For each non-glass one added,
        /// its Glass neighbours are also added, to the shared stack.
        /// </summary>
        private void AppendBombToBallStack(BallStack stack)
        {
            for (int j = 0; j < this._joints.Length; j++)
            {
                int ballId = this._joints[j];
                if (ballId == -1)
                {
                    continue;
                }
                Ball targetBall = BallCollection.Balls[ballId];
                if (targetBall != null && !targetBall.IsKinematic)
                {
                    if (!stack.Exists(targetBall))
                    {
                        stack.Push(targetBall);
                        if (targetBall.State != BallState.Glass)
                        {
                            targetBall.Joints.AppendGlassesToBallStack(JointCollection.BallStack);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the bomb spread around each non-kinematic neighbour, so balls up to two links away
        /// are added.
        /// </summary>
        private void AppendSpecBombToBallStack()
        {
            for (int j = 0; j < this._joints.Length; j++)
            {
                int ballId = this._joints[j];
                if (ballId == -1)
                {
                    continue;
                }
                Ball targetBall = BallCollection.Balls[ballId];
                if (targetBall != null && !targetBall.IsKinematic)
                {
                    targetBall.Joints.AppendBombToBallStack(JointCollection.BallStack);
                }
            }
        }

        /// <summary>
        /// HitJoint(false) builds the group without hit effects. The loop then re-reads Count, so
        /// balls added by each spread are also processed and rendered dead in turn. The loop also
        /// tracks a bounding box, the highest SpecState and how many special balls died.
        /// </summary>
        public int SetAsDied(out SpecState maxSpecState, out Vector2 middlePoint, out int mineCount)
        {
            HitJoint(false);
            maxSpecState = this._sourceBall.SpecState;
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            mineCount = 0;
            for (int i = 0; i < JointCollection.BallStack.Count; i++)
            {
                Ball ball = JointCollection.BallStack.Index[i];
                Vector3 position = ball.GetWorldPosition();
                minX = Math.Min(minX, position.x);
                minY = Math.Min(minY, position.y);
                maxX = Math.Max(maxX, position.x);
                maxY = Math.Max(maxY, position.y);
                switch (ball.SpecState)
                {
                    case SpecState.Simple:
                        // A simple ball reached by an electro spread dies with the Electro effect
                        // and does not pull in glass.
                        if (ball.IsDeadAsElectro)
                        {
                            ball.Joints.RenderAsDead(SpecState.Electro);
                        }
                        else
                        {
                            if (ball.State != BallState.Glass)
                            {
                                ball.Joints.AppendGlassesToBallStack(BallStack);
                            }
                            ball.Joints.RenderAsDead(SpecState.Simple);
                        }
                        break;
                    case SpecState.Bomb:
                        ball.Joints.AppendBombToBallStack(BallStack);
                        ball.Joints.RenderAsDead(SpecState.Bomb);
                        mineCount++;
                        break;
                    case SpecState.Electro:
                        ball.IsDeadAsElectro = true;
                        // An Electro ball spreads until the shared stack holds 7 balls;
                        // SpecElectro below allows 14.
                        ball.Joints.AppendElectroToBallStack(JointCollection.BallStack, 7);
                        ball.Joints.RenderAsDead(SpecState.Electro);
                        mineCount++;
                        break;
                    case SpecState.SpecBomb:
                        ball.Joints.AppendSpecBombToBallStack();
                        // A SpecBomb ball is rendered with the Bomb effect after its wider spread.
                        ball.Joints.RenderAsDead(SpecState.Bomb);
                        mineCount++;
                        break;
                    case SpecState.SpecElectro:
                        ball.IsDeadAsElectro = true;
                        ball.Joints.AppendElectroToBallStack(JointCollection.BallStack, 14);
                        ball.Joints.RenderAsDead(SpecState.Electro);
                        mineCount++;
                        break;
                    default:
                        Debug.Log("wtf? " + ball.SpecState);
                        break;
                }
                // The comparison follows the declaration order of SpecState.
                if (ball.SpecState > maxSpecState)
                {
                    maxSpecState = ball.SpecState;
                }
            }

            Vector2 sourcePoint = new Vector2(minX, minY);
            Vector2 projPoint = new Vector2(maxX, maxY);

            Vector2 px = projPoint - sourcePoint;

            // The middle of the bounding box: positions (0,0) and (2,4) give (1,2).
            middlePoint = sourcePoint + (px * 0.5f);
            this.RemoveAllJoints(maxSpecState);
            int countDelete = 0;
            // Glass balls (type 9, as all are Dead by now) are cleared but not counted in the total.
            for (int j = 0; j < JointCollection.BallStack.Count; j++)
            {
                if (JointCollection.BallStack.Index[j].TypeId != 9)
                {
                    countDelete++;
                }
            }
            return countDelete;
        }

        /// <summary>
        /// Clears only the first slot holding ballId and only on this side; it returns false when
        /// the id is not linked.
        /// </summary>
        public bool RemoveJoint(int ballId)
        {
            int position = this.GetFirstPosition(ballId);
            if (position == -1)
            {
                return false;
            }
            this._joints[position] = -1;
            this._springJoints[position].enabled = false;
            this.JointCount--;
            return true;
        }
    }
}
