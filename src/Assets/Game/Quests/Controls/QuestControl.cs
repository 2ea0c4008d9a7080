/*
 * Quest icon with a badge that counts active quests which are completed. RefreshQuests recounts
 * them from QuestPrefs and sets the text and sprite. While the count is above zero, each time the
 * throttle fires Update plays a tick sound and flips the text colour and sprite. The last enabled
 * instance is exposed as LastQuestControl.
 */
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestControl : MonoBehaviour
    {
        #region Members

        public static QuestControl LastQuestControl;

        int _count;
        /// <summary>
        /// Interval for the blink and the tick sound.
        /// </summary>
        CheckWait _checkTick = new CheckWait(600);

        public TextMeshProUGUI CountText;
        public Image QuestImg;
        public Sprite QuestActiveSprite;
        public Sprite QuestNotActiveSprite;
        public Color ActiveCountColor = Color.red;
        public Color NotActiveCountColor = Color.white;

        #endregion

        #region Methods

        void OnEnable()
        {
            LastQuestControl = this;
            RefreshQuests();
        }

        public void RefreshQuests()
        {
            _count = 0;
            foreach (var quest in QuestPrefs.GetQuestsState().GetQuests())
            {
                if (quest.IsActive)
                {
                    if (quest.IsCompleted())
                    {
                        _count++;
                    }
                }
            }
            CountText.text = _count.ToString();
            // Resetting to the inactive colour means the blink in Update always starts from the
            // same phase.
            CountText.color = NotActiveCountColor;
            QuestImg.sprite = _count > 0 ? QuestActiveSprite : QuestNotActiveSprite;
        }

        void Update()
        {
            if (!_checkTick.Check())
            {
                return;
            }
            if (_count > 0)
            {
                AudioHelper.PlaySound(SoundType.BombTick);
                // The text colour holds the blink phase, and each tick flips colour and sprite
                // together so they stay in step.
                if (CountText.color == NotActiveCountColor)
                {
                    CountText.color = ActiveCountColor;
                    QuestImg.sprite = QuestActiveSprite;
                }
                else
                {
                    CountText.color = NotActiveCountColor;
                    QuestImg.sprite = QuestNotActiveSprite;
                }
            }
        }
        #endregion
    }
}
