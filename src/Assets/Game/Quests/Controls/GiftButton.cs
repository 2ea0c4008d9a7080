/*
 * Gift button with two modes. It either counts down to the next daily gift or, once the gift is
 * ready, keeps replaying an attention animation. RefreshButton reads the gift state from
 * QuestPrefs, picks the sprite for the next gift day and sets up a CheckWait throttle; Update does
 * nothing until that throttle fires. The most recently enabled instance is exposed through
 * LastButton.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class GiftButton : MonoBehaviour
    {
        #region Members

        public static GiftButton LastButton;

        bool _isTimerEnabled;
        CheckWait _check;
        DateTime _lastGiftTime;

        public Image ImageButton;
        public TextMeshProUGUI TimeText;

        public Sprite[] GiftsImage;

        public Animator PlayAnimation;

        #endregion

        #region Methods

        void Update()
        {
            if (_check == null)
            {
                return;
            }
            if (!_check.Check())
            {
                return;
            }
            if (_isTimerEnabled)
            {
                // Computes the seconds left of the 24-hour wait since the last gift. At zero or
                // below, the button refreshes and switches to ready mode.
                int time = Convert.ToInt32(QuestPrefs.DaySeconds - (DateTime.Now - _lastGiftTime).TotalSeconds);
                if (time <= 0)
                {
                    RefreshButton();
                }
                else
                {
                    TimeText.text = QuestPrefs.GetTime(time);
                }
            }
            else
            {
                // The attention animation is skipped while the gift frame is open.
                if (!FrameCanvasSystem.Instanse.GetGiftFrame.activeSelf)
                {
                    PlayAnimation.Play("Gift");
                }
            }
        }

        void OnEnable()
        {
            LastButton = this;
            RefreshButton();
        }

        public void RefreshButton()
        {
            // Returning to the Default animation and resetting scale and rotation puts the button
            // back at rest, whatever pose the Gift animation left it in.
            PlayAnimation.Play("Default");
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localRotation = Quaternion.identity;
            _isTimerEnabled = QuestPrefs.IsGiftNotReady();
            _lastGiftTime = QuestPrefs.GetLastGiftTime();
            // GetNextGiftDay yields 0, 1 or 2, so GiftsImage needs at least three sprites.
            ImageButton.sprite = GiftsImage[QuestPrefs.GetNextGiftDay()];
            // Countdown mode uses a 500 interval to update the text, and ready mode uses 3000
            // between animation replays.
            _check = _isTimerEnabled ? new CheckWait(500) : new CheckWait(3000);
            _check.Process(DateTime.Now.AddSeconds(-2));
            if (!_isTimerEnabled)
            {
                TimeText.text = string.Empty;
            }
        }

        #endregion
    }
}
