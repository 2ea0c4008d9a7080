/*
 * Counts down on its Text child while special balls exist and hides itself when they are gone or
 * the time runs out; clicking it destroys all special balls at once. Begin has to be called before
 * the first Update, which reads the _startTime and _text that Begin sets.
 */
using Assets.Game.Queue;
using Assets.Game.Tools;
using System;
using TMPro;
using UnityEngine;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Helpers;

namespace Assets.Game.UI.Controls
{
    public class BoomButton : MonoBehaviour
    {
        #region Props
        private const int MaxSecond = 7;

        /// <summary>
        /// _startTime and _currentSecond drive the countdown: _currentSecond counts the whole
        /// seconds already shown.
        /// </summary>
        private DateTime _startTime;

        private int _currentSecond;

        private TextMeshProUGUI _text;
        #endregion

        #region Methods

        public void Begin()
        {
            _text = gameObject.transform.FindChild("Text").GetComponent<TextMeshProUGUI>();
            _text.text = MaxSecond.ToString();
            _currentSecond = 0;
            _startTime = DateTime.Now;
        }

        private void Update()
        {
            // Each whole second elapsed shows the seconds left, plays a tick and advances the
            // counter. At 0.01 s it shows 7 and the counter becomes 1; just after 7 s it shows 0
            // and the counter becomes 8, which exceeds 7 and hides the button. Only one step runs
            // per frame.
            var mustSecond = (DateTime.Now - _startTime).TotalSeconds;
            if (mustSecond > _currentSecond)
            {
                _text.text = (MaxSecond - _currentSecond).ToString();
                _currentSecond++;
                AudioHelper.PlaySound(SoundType.MechTick);
                // The button also hides as soon as no special balls remain, whatever time is left.
                if (!BallCollection.HasSpecBalls() || _currentSecond > MaxSecond)
                    Hide();
            }
        }

        public void OnBoomClick()
        {
            QueueBoard.Instanse.SkipClick = true;
            Boom();
            Hide();
        }

        private void Boom()
        {
            BallCollection.AppendAllSpecBallsToDestroy();
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
