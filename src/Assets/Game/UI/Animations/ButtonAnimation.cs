/*
 * Slides a set of buttons between one shared point (PoseTo) and each button's own point (PosesFrom
 * at the same index), fading them as they move. A public call picks a direction through
 * BeginAnimation, which first snaps the buttons to the start of that move. Update then steps them
 * each frame, and EndAnimation snaps them to the end, shows or hides them, stores the finished
 * direction in _prevState and sets _state back to None. BeginGameAnimation runs an Open and then,
 * once _beginGameAnimationCheck passes, an automatic Close, and the other public calls do nothing
 * until that Close starts.
 */
using System.Linq;
using Assets.Game.UI.Animations.Enums;
using Assets.Game.UI.Controls;
using UnityEngine;

namespace Assets.Game.UI.Animations
{
    public class ButtonAnimation : MonoBehaviour
    {
        #region Paramters

        /// <summary>
        /// World units per second each button moves; Update multiplies it by Time.deltaTime.
        /// </summary>
        public float Speed;

        /// <summary>
        /// Buttons and PosesFrom share indexes: button i pairs with PosesFrom[i], so PosesFrom
        /// needs at least as many entries as Buttons.
        /// </summary>
        public BombButton[] Buttons;

        public Transform[] PosesFrom;

        public Transform PoseTo;

        #endregion

        #region Props

        /// <summary>
        /// Direction of the last finished or forced animation; BeginNextAnimation plays its
        /// inverse.
        /// </summary>
        private ButtonAnimationState _prevState;

        /// <summary>
        /// Direction in progress, or None when idle; while None, Update only watches for the
        /// automatic Close.
        /// </summary>
        private ButtonAnimationState _state;

        /// <summary>
        /// True from BeginGameAnimation until the automatic Close begins; while set,
        /// BeginNextAnimation and CloseAll return at once.
        /// </summary>
        private bool _isBeginGameAnimation;

        private CheckWait _beginGameAnimationCheck = new CheckWait(1500);

        #endregion

        #region Mono

        private void Update()
        {
            if (_state == ButtonAnimationState.None)
            {
                // Checked only while idle, so the automatic Close waits for the Open to finish as
                // well as for the check to pass.
                if (_isBeginGameAnimation && _beginGameAnimationCheck.Check())
                {
                    _isBeginGameAnimation = false;
                    BeginAnimation(ButtonAnimationState.Close);
                }
                return;
            }
            var allAnimated = true;
            for (var i = 0; i < Buttons.Length; i++)
            {
                // Here fromPosition is the point the button moves toward (PosesFrom[i] when
                // opening, PoseTo when closing) and toPosition is where it started; their distance
                // allDis is the full path length.
                var toPosition = GetTransformTo(_state, i).position;
                var fromPosition = GetTransformFrom(_state, i).position;
                var item = Buttons[i];
                item.ButtonTr.position = Vector3.MoveTowards(item.ButtonTr.position, fromPosition, Time.deltaTime * Speed);

                var allDis = Vector3.Distance(toPosition, fromPosition);
                var curDis = Vector3.Distance(item.ButtonTr.position, fromPosition);
                // Opening fades in as a button nears its destination, and closing fades out. With
                // allDis 10 and curDis 5, both give 0.5 - 0.2 = 0.3; an arriving Open button ends
                // at 0.8, and a Close one at 0 after Max clamps -0.2.
                if (_state == ButtonAnimationState.Open)
                {
                    item.SetAlpha(Mathf.Max(0, (1 - curDis / allDis) - 0.2f));
                }
                else
                {
                    item.SetAlpha(Mathf.Max(0, (curDis / allDis) - 0.2f));
                }

                // A button within 0.1 counts as arrived, and the animation ends only when every
                // button has.
                if (curDis > 0.1f)
                {
                    allAnimated = false;
                }
            }

            if (allAnimated)
            {
                // EndAnimation puts each button exactly on its destination, closing the last gap
                // of under 0.1.
                EndAnimation(_state);
            }
        }


        #endregion

        #region BaseMethods

        //Base Methods
        private Transform GetTransformFrom(ButtonAnimationState state, int index)
        {
            // Destination for a direction: each button's own point when opening, the shared PoseTo
            // when closing, null for None.
            switch (state)
            {
                case ButtonAnimationState.Open: return PosesFrom[index];
                case ButtonAnimationState.Close: return PoseTo;
                default: return null;
            }
        }

        /// <summary>
        /// Start point, the opposite of GetTransformFrom; Update uses it only for the path length.
        /// </summary>
        private Transform GetTransformTo(ButtonAnimationState state, int index)
        {
            switch (state)
            {
                case ButtonAnimationState.Open: return PoseTo;
                case ButtonAnimationState.Close: return PosesFrom[index];
                default: return null;
            }
        }

        #endregion

        #region Publics

        public void BeginGameAnimation()
        {
            _isBeginGameAnimation = true;
            // Process is called on the checker here, and Update later polls its Check to start the
            // automatic Close.
            _beginGameAnimationCheck.Process();
            BeginAnimation(ButtonAnimationState.Open);
        }

        public void BeginNextAnimation()
        {
            if (_isBeginGameAnimation)
                return;
            // Toggles relative to the last finished state; GameFrame's OnEnable always ends a Close
            // or an Open first, so there is one.
            BeginAnimation(InvertState(_prevState));
        }

        public void CloseAll()
        {
            if (_isBeginGameAnimation)
                return;
            // Skips the movement: the buttons jump to PoseTo and are hidden, and _prevState
            // becomes Close, so the next BeginNextAnimation opens.
            EndAnimation(ButtonAnimationState.Close);
        }

        /// <summary>
        /// Swaps Open and Close; any other value gives None.
        /// </summary>
        private ButtonAnimationState InvertState(ButtonAnimationState state)
        {
            switch (state)
            {
                case ButtonAnimationState.Open: return ButtonAnimationState.Close;
                case ButtonAnimationState.Close: return ButtonAnimationState.Open;
                default: return ButtonAnimationState.None;
            }
        }

        private void BeginAnimation(ButtonAnimationState state)
        {
            // Ending the inverse direction first puts every button at this move's start (PoseTo
            // for opening, PosesFrom[i] for closing). It also records that inverse in _prevState
            // and clears _state, so _state has to be set after this call.
            EndAnimation(InvertState(state));
            _state = state;
            for (var i = 0; i < Buttons.Length; i++)
            {
                var item = Buttons[i];
                // All buttons are made active so they are visible while moving, even during a
                // Close.
                item.gameObject.SetActive(true);
            }
        }

        private void EndAnimation(ButtonAnimationState state)
        {
            for (var i = 0; i < Buttons.Length; i++)
            {
                var item = Buttons[i];
                item.ButtonTr.position = GetTransformFrom(state, i).position;
                switch (state)
                {
                    // Opening leaves buttons active, and closing deactivates them; other states
                    // only move them.
                    case ButtonAnimationState.Open: { item.gameObject.SetActive(true); break; }
                    case ButtonAnimationState.Close: { item.gameObject.SetActive(false); break; }
                }
            }
            _prevState = state;
            _state = ButtonAnimationState.None;
        }

        #endregion
    }
}
