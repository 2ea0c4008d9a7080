/*
 * Runs the launcher queue: one selected ball ready to fire, plus QueueCount waiting balls placed
 * at Poses. InitQueue or Deserialize fills the queue, and Update first animates it into place
 * through OnCheckBallReady before it turns a mouse release into ForceBall. ForceBall launches the
 * selected ball, charges spec-ball stock, advances quests, pulls the next ball and counts shots
 * toward adding a field line. Launched balls are tracked in _forcedBalls until they settle, and
 * RefreshPositions keeps the queue compact and full after removals.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Machines;
using Assets.Game.Quests;
using Assets.Game.Tools;
using static Assets.Game.UI.Controls.BombButton;
using Assets.Game.UI.Frames;
using UnityEngine;

namespace Assets.Game.Queue
{
    public class QueueBoard : MonoBehaviour
    {
        /// <summary>
        /// Number of waiting balls kept behind the selected one; RefreshPositions refills the queue
        /// to this count.
        /// </summary>
        public const int QueueCount = 4;
        /// <summary>
        /// Time after a launched ball's UpdatedTime before its field joint size is applied and
        /// tracking of it stops.
        /// </summary>
        public const int ChangeSizeMs = 350;

        public static QueueBoard Instanse;

        /// <summary>
        /// Shot limit before a new line is appended; ForceBall may lower it while the press is
        /// visible.
        /// </summary>
        public int ForceMax;
        /// <summary>
        /// Shots counted toward ForceMax; it is saved and restored with the game.
        /// </summary>
        public int ForceCount;
        private DateTime _prevFire;
        private int _ballMax;
        private DateTime _prevEmptyCheckTime;
        public Ball SelectedBall;
        public bool SkipClick;
        public LaserBeam Launcher;
        public Transform BallSource;
        public bool IsBallReady;
        public Transform[] Poses;
        public Transform[] BeginPoses;
        public Camera GameCamera;
        public List<Ball> _queue = new List<Ball>();
        /// <summary>
        /// Balls launched from the queue that are still in flight or settling; Update drives them
        /// and prunes the list.
        /// </summary>
        private List<Ball> _forcedBalls = new List<Ball>(15);
        /// <summary>
        /// Counts releases that come less than a second apart while the field is at least two lines
        /// past MaxLineCount and all ball types are in play.
        /// </summary>
        private int _forceCount;
        /// <summary>
        /// Update skips the ready check until this time has passed; Deserialize sets it 75 ms
        /// ahead.
        /// </summary>
        private DateTime _ballReadyWaitTime;
        private Transform _tr;
        /// <summary>
        /// Decides, for each new queue ball, whether it becomes a press ball; see
        /// AppendNextToQueue.
        /// </summary>
        private RandomPercent _blackAtEndRandom;


        private void Start()
        {
            Instanse = this;
            _tr = gameObject.transform;
        }

        /// <summary>
        /// Removes every entry with the same Id, stepping i back so adjacent duplicates are also
        /// found.
        /// </summary>
        public void RemoveFromForcedBall(Ball removeBall)
        {
            for (int i = 0; i < _forcedBalls.Count; i++)
            {
                var tmpBall = _forcedBalls[i];
                if (tmpBall.Id == removeBall.Id)
                {
                    _forcedBalls.RemoveAt(i);
                    i--;
                }
            }
        }

        private void Update()
        {

            if (!BallContainer.Instanse.IsGameBegin)
                return;
            // A ball still flagged IsFromQueue has its velocity reset every frame to 1850 along
            // its direction, which keeps its launch speed constant while in flight.
            for (int i = 0; i < _forcedBalls.Count; i++)
            {
                var tmpBall = _forcedBalls[i];
                if (tmpBall.IsFromQueue)
                {
                    tmpBall._rb.velocity = tmpBall.CurrentDirection.normalized * 1850;
                    continue;
                }
                // Once a ball has been out of flight longer than ChangeSizeMs, it stops being
                // tracked. If it is in the game, its field joint size is applied first.
                if ((DateTime.Now - tmpBall.UpdatedTime).TotalMilliseconds > QueueBoard.ChangeSizeMs)
                {
                    if (tmpBall.State == BallState.Game)
                    {
                        tmpBall.SetFieldJointSize(true);
                    }
                    _forcedBalls.RemoveAt(i);
                    i--;
                }
            }
            // Input is ignored until the queue has finished moving into place.
            if (!IsBallReady)
            {
                if ((DateTime.Now - _ballReadyWaitTime).TotalMilliseconds < 0)
                {
                    return;
                }
                OnCheckBallReady();
                return;
            }
            var currentTime = DateTime.Now;
            // Holding the button updates the aiming ray; releasing it ends the ray and may fire.
            if (Input.GetMouseButton(0))
            {
                Launcher.RayUpdate(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0))
            {
                Launcher.RayEnd();
                // A release within 120 ms of the last shot fires nothing, which filters double
                // clicks.
                var clickTolerance = 120;
                if (BallContainer.Instanse.LineIndex >= BallContainer.Instanse.MaxLineCount + 2 && BallCollection.IsMaxTypes())
                {
                    if ((currentTime - _prevFire).TotalMilliseconds < 1000)
                    {
                        _forceCount++;

                    }
                    else
                    {
                        _forceCount = 0;
                    }
                }
                if ((currentTime - _prevFire).TotalMilliseconds > clickTolerance && SelectedBall != null)
                {
                    // SkipClick swallows exactly one release without firing and is then cleared.
                    if (SkipClick)
                    {
                        SkipClick = false;
                        return;
                    }
                    // No shots are fired once the end-game sequence has started.
                    if (DestroyBallMachine.Instanse._endGameBegin)
                        return;
                    ForceBall(Input.mousePosition);
                    // _prevFire changes only on an actual shot, so both the 120 ms filter and the
                    // one-second rapid-shot window measure from the last shot.
                    _prevFire = currentTime;
                }
            }
        }

        /// <summary>
        /// Restores queue state from a save; a ball index of -1 means no ball.
        /// </summary>
        public void Deserialize(SaveGameInfo info)
        {
            ForceMax = info.ForceMax;
            _ballMax = info.BallMax;
            ForceCount = info.ForceCount;
            SelectedBall = info.SelectedBall == -1 ? null : BallCollection.Balls[info.SelectedBall];
            // IsBallReady is reset here rather than restored, so the queue is animated into place
            // again after a 75 ms wait.
            IsBallReady = false;
            _ballReadyWaitTime = DateTime.Now.AddMilliseconds(75);
            _queue.Clear();
            for (int i = 0; i < info.Queue.Count; i++)
            {
                var tmpIndex = info.Queue[i];
                _queue.Add(tmpIndex == -1 ? null : BallCollection.Balls[tmpIndex]);
            }
            // A save without a selected ball pulls one from the queue straight away.
            if (SelectedBall == null)
            {
                NextQueueBall();
            }
            // The forced list itself is not saved, so it is rebuilt from balls that are in the
            // game and still flagged as coming from the queue.
            _forcedBalls.Clear();
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                var tmpBall = BallCollection.Balls[i];
                if (tmpBall != null && tmpBall.State == BallState.Game && tmpBall.IsFromQueue)
                {
                    _forcedBalls.Add(tmpBall);
                }
            }
            SkipClick = false;
            InitRandom();
        }

        /// <summary>
        /// Writes the queue as ball Ids, with -1 for empty slots, matching what Deserialize reads
        /// back.
        /// </summary>
        public void SerializeTo(SaveGameInfo info)
        {
            info.ForceMax = ForceMax;
            info.BallMax = _ballMax;
            info.ForceCount = ForceCount;
            info.SelectedBall = SelectedBall == null ? -1 : SelectedBall.Id;
            info.IsBallReady = IsBallReady;

            info.Queue = new List<int>();
            for (int i = 0; i < _queue.Count; i++)
            {
                info.Queue.Add(_queue[i] == null ? -1 : _queue[i].Id);
            }
        }

        /// <summary>
        /// SelectedBall must not be null. If the ball does not launch, nothing else changes.
        /// </summary>
        public void ForceBall(Vector2 screenPos)
        {
            if (!SelectedBall.Force(GameCamera, screenPos))
                return;
            _forcedBalls.Add(SelectedBall);
            // A spec ball uses up one unit of its own stock and counts as a bomb use for the
            // quest, whichever of the three types was fired.
            switch (SelectedBall.SpecState)
            {
                case SpecState.SpecBomb:
                    GamePrefs.BombCount--;
                    FireButton.RefreshCount();
                    QuestPrefs.GetQuestsState().OnBombUsed();
                    GooglePlayAnalitics.LogSpecUsing(SelectedBall.SpecState, GamePrefs.SelectedLevel);
                    break;
                case SpecState.SpecElectro:
                    GamePrefs.ElectroCount--;
                    ElectroButton.RefreshCount();
                    QuestPrefs.GetQuestsState().OnBombUsed();
                    GooglePlayAnalitics.LogSpecUsing(SelectedBall.SpecState, GamePrefs.SelectedLevel);
                    break;
                case SpecState.Multy:
                    GamePrefs.MultyCount--;
                    MultyButton.RefreshCount();
                    QuestPrefs.GetQuestsState().OnBombUsed();
                    GooglePlayAnalitics.LogSpecUsing(SelectedBall.SpecState, GamePrefs.SelectedLevel);
                    break;
            }
            GameFrame.Instanse.HideCancelButton();
            GameFrame.Instanse.HideBombButtons();
            SelectedBall = null;
            NextQueueBall();
            // While the press is visible, the shot limit drops to the number of ball types in
            // play, but never below 3 or above ForceMax. With ForceMax 6 and 2 types, the limit is
            // min(6, max(3, 2)) = 3.
            var forcMax = ForceMax;
            if (BallContainer.Instanse.IsPressVisible())
            {
                forcMax = Math.Min(ForceMax, Math.Max(3, BallCollection.GetGameTypesCount()));
            }
            // When ForceCount sits one below a multiple of the limit, a line is appended and
            // ForceCount is left unchanged; otherwise it grows by one. With limit 3, counts 0 and
            // 1 each rise by one, and count 2 appends a line.
            if (ForceCount % forcMax == forcMax - 1)
            {
                BallContainer.Instanse.AppendLine(false);
            }
            else
            {
                ForceCount++;
            }
        }

        /// <summary>
        /// Turns the selected ball into the given spec type; any type other than Simple is also
        /// marked as forced.
        /// </summary>
        public void SetCurrentSpecType(SpecState state)
        {
            if (SelectedBall == null)
            {
                return;
            }
            SelectedBall.SetSpecState(state);
            SelectedBall.IsForseSpecBall = state != SpecState.Simple;
        }

        /// <summary>
        /// Marks every queued ball of the given type as dead and clears its slot, and does the same
        /// for the selected ball; slots already null are cleared again. The nulls stay until
        /// RefreshAfterDelete compacts the queue.
        /// </summary>
        public void RemoveNextFromQueue(int typeId)
        {
            for (int i = 0; i < _queue.Count; i++)
            {
                var tmpBall = _queue[i];
                if (tmpBall != null && tmpBall.TypeId != typeId) continue;
                if (tmpBall != null) tmpBall.Joints.RenderAsDead(SpecState.Simple);
                _queue[i] = null;
            }
            if (SelectedBall != null)
            {
                if (SelectedBall.TypeId == typeId)
                {
                    SelectedBall.Joints.RenderAsDead(SpecState.Simple);
                    SelectedBall = null;
                }
            }
        }

        /// <summary>
        /// Meant to follow RemoveNextFromQueue: it compacts and refills the queue, then picks a new
        /// selected ball if the old one was removed.
        /// </summary>
        public void RefreshAfterDelete()
        {
            RefreshPositions();
            if (SelectedBall == null)
            {
                NextQueueBall();
            }
        }

        /// <summary>
        /// The percent generator takes its count from the level's black-at-end setting and is
        /// seeded with the selected level number.
        /// </summary>
        private void InitRandom()
        {
            _blackAtEndRandom = new RandomPercent(1, GamePrefs.GetCurrentBlackAtEndCount(GamePrefs.SelectedLevel));
            _blackAtEndRandom.SetSeed(GamePrefs.SelectedLevel);
        }

        /// <summary>
        /// Starts a fresh queue for the selected level. It resets the counters, creates the
        /// selected ball at BallSource and adds one waiting ball at each of the first QueueCount
        /// BeginPoses, which must hold at least that many entries. IsBallReady stays false, so
        /// Update then moves the balls into Poses.
        /// </summary>
        public void InitQueue()
        {
            InitRandom();
            SelectedBall = null;
            _forcedBalls.Clear();
            ForceMax = GamePrefs.GetCurrentForceMax(GamePrefs.SelectedLevel);
            _ballMax = 0;
            ForceCount = 0;
            IsBallReady = false;
            _queue.Clear();
            SelectedBall = BallContainer.Instanse
                    .CreateBall(Instanse.BallSource.position, _tr, BallState.Queue);
            SelectedBall.SetLayer(LayerType.Queued);
            for (int i = 0; i < QueueCount; i++)
            {
                AppendNextToQueue(BeginPoses[i].position);
            }

            SkipClick = false;
        }

        /// <summary>
        /// Moves every queued ball toward its slot at up to 200 units per second and tilts it by
        /// its x position. Only when all balls are within 0.1 of their slots are they snapped into
        /// place and firing enabled. Poses needs an entry for each queued ball.
        /// </summary>
        public void OnCheckBallReady()
        {
            for (int i = 0; i < _queue.Count; i++)
            {
                var tmpPos = Vector3.MoveTowards(_queue[i].GetWorldPosition(), Poses[i].position, Time.deltaTime * 200);
                _queue[i].SetPosition(tmpPos);
                _queue[i].SetRotation(Quaternion.AngleAxis(tmpPos.x * -3.1415927f / 1.5f, Vector3.forward));
            }
            for (int i = 0; i < _queue.Count; i++)
            {
                if (Vector3.Distance(_queue[i].GetWorldPosition(), Poses[i].position) > 0.1f)
                {
                    return;
                }
            }
            RefreshPositions();
            IsBallReady = true;
        }

        /// <summary>
        /// Pops balls from the front until a non-null one becomes selected. RefreshPositions
        /// refills the queue after each pop, so the front never runs out.
        /// </summary>
        public void NextQueueBall()
        {
            while (SelectedBall == null)
            {
                var tmpBall = _queue[0];
                if (tmpBall != null)
                {
                    tmpBall.SetLayer(LayerType.Queued);
                }
                SelectedBall = tmpBall;
                _queue.RemoveAt(0);
                RefreshPositions();
            }
        }

        /// <summary>
        /// Swaps the selected ball with the first waiting one and swaps their layers to match; both
        /// must be non-null.
        /// </summary>
        public void Exchange()
        {
            SelectedBall.SetLayer(LayerType.Queue);
            var tmpBall = SelectedBall;
            SelectedBall = _queue[0];
            SelectedBall.SetLayer(LayerType.Queued);

            _queue[0] = tmpBall;
            RefreshPositions();
        }

        /// <summary>
        /// Drops empty slots and balls no longer in the Queue state, refills to QueueCount with new
        /// balls, then snaps each ball to its slot.
        /// </summary>
        private void RefreshPositions()
        {

            for (int i = 0; i < _queue.Count; i++)
            {
                if (_queue[i] == null || _queue[i].State != BallState.Queue)
                {
                    _queue.RemoveAt(i);
                    i--;
                }
            }
            while (_queue.Count < QueueCount)
            {
                AppendNextToQueue(Vector3.zero);
            }
            for (int i = 0; i < _queue.Count; i++)
            {
                _queue[i].SetPosition(Poses[i].position);
            }
        }

        private void AppendNextToQueue(Vector3 pos)
        {
            // A new ball becomes a press ball only while the press is visible, fewer than 28 balls
            // are in the game and the random try succeeds.
            bool isPress = false;
            if (BallContainer.Instanse.IsPressVisible() && BallCollection.GameCount < 28 && _blackAtEndRandom.IsGoodTry())
            {
                isPress = true;
            }
            var tmpBall = BallContainer.Instanse
                        .CreateBall(pos, _tr, BallState.Queue, isPress: isPress);
            tmpBall.SetLayer(LayerType.Queue);
            _queue.Add(tmpBall);
        }
    }
}
