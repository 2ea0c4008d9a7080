/*
 * Scrollable list of quest rows. RefreshQuests reuses existing children, instantiates more from
 * the QuestItem prefab when there are too few, fills each with a quest, hides the extras, stacks
 * the visible rows top to bottom and resizes the content. With no quests to show, it instead finds
 * the earliest next-quest time among all quests, and Update counts down to it and rebuilds the
 * list when it passes. Content is at least 558 tall, and the scrollbar only appears when content
 * is taller than that.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Quests.Base;
using Assets.Game.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestContainer : MonoBehaviour
    {
        #region Members

        RectTransform _rect;
        bool _isTimerEnabled;

        public RectTransform ScrollView;
        public Scrollbar ScrollBar;
        public GameObject QuestItem;
        public TextMeshProUGUI TimerText;

        DateTime _timeToNextQuest;

        #endregion

        #region Methods

        void Update()
        {
            if (_isTimerEnabled)
            {
                int seconds = ConvertSecondsToInt((_timeToNextQuest - DateTime.Now).TotalSeconds);
                if (seconds > 0)
                {
                    TimerText.text = QuestPrefs.GetTime(seconds);
                }
                else
                {
                    // Once the earliest quest time is reached, rebuilding shows any new quests and
                    // turns the timer off if there are some.
                    RefreshQuests();
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 throws outside the int range. When _timeToNextQuest is DateTime.MaxValue
        /// the difference is far above int.MaxValue, so it is clamped to int.MaxValue instead.
        /// </summary>
        int ConvertSecondsToInt(double seconds)
        {
            if (seconds < int.MinValue)
            {
                seconds = int.MinValue;
            }
            if (seconds > int.MaxValue)
            {
                seconds = int.MaxValue;
            }
            return Convert.ToInt32(seconds);
        }


        public void RefreshQuests()
        {
            if (_rect == null)
            {
                _rect = gameObject.GetComponent<RectTransform>();
            }
            QuestBase[] quests = QuestPrefs.GetQuestsState().GetQuests();
            List<RectTransform> itemsList = new List<RectTransform>();
            // Every existing child is treated as a quest row and reused rather than destroyed.
            foreach (Transform itemTransform in gameObject.transform)
            {
                itemsList.Add(itemTransform.gameObject.GetComponent<RectTransform>());
            }
            float scale = GlobalTool.GetScale();
            while (itemsList.Count < quests.Length)
            {
                Transform itemTransform = ((GameObject)Instantiate(QuestItem)).transform;
                itemTransform.SetParent(gameObject.transform);
                itemTransform.transform.localPosition = Vector3.zero;
                // Only the Y scale is multiplied by GlobalTool.GetScale; X stays at 1.
                itemTransform.localScale = new Vector3(1, 1 * scale, 1);
                itemsList.Add(itemTransform.gameObject.GetComponent<RectTransform>());
            }
            // Sets the gap between rows, which is also scaled; at scale 1 it is 18.
            float deltaOffset = 18 * scale;
            float offset = 0;
            for (int i = 0; i < itemsList.Count; i++)
            {
                RectTransform item = itemsList[i];
                if (quests.Length <= i)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    TranslateHelper.Translate(item.gameObject, true);
                    item.gameObject.SetActive(true);
                    QuestItem questItem = item.gameObject.GetComponent<QuestItem>();
                    // SetQuest has to run before the next line because it sets the Background
                    // height (116 or 200) that the offset reads.
                    questItem.SetQuest(quests[i]);
                    // Accumulates the total content height. Two rows of 116 and 200 at scale 1
                    // give 116+18+200+18 = 352.
                    offset += questItem.Background.sizeDelta.y * scale + deltaOffset;
                }
            }
            // Hidden rows are dropped so only visible rows get positioned. The i-- keeps the
            // element that shifts into slot i from being skipped.
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (!itemsList[i].gameObject.activeSelf)
                {
                    itemsList.RemoveAt(i);
                    i--;
                }
            }
            float height;
            if (itemsList.Count > 0)
            {
                // Content height never drops below 558, so the 352 example still gives 558.
                _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, Mathf.Max(558, offset));
                // The first row goes at half the content height minus 64, and each later row moves
                // down by the previous row's scaled height plus the gap. With height 558, the
                // first row is at 215, and after a 116 row at scale 1 the next is at 81.
                height = _rect.sizeDelta.y / 2 - 64;
                foreach (RectTransform item in itemsList)
                {
                    Vector2 deltaY = item.GetComponent<QuestItem>().Background.sizeDelta;
                    item.localPosition = new Vector3(item.localPosition.x, height, item.localPosition.z);
                    height -= deltaY.y * scale + deltaOffset;
                }
                TimerText.gameObject.SetActive(false);
                _isTimerEnabled = false;
            }
            else
            {
                _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, 558);
                // MaxValue is the starting point for the minimum search. If the array is empty it
                // stays there, and the countdown clamps to int.MaxValue.
                _timeToNextQuest = DateTime.MaxValue;
                List<QuestBase> questsArray = QuestPrefs.GetQuestsState().GetQuestsArray();
                // Looks at every quest in GetQuestsArray, not only the ones shown, to find the
                // earliest GetNextQuestTime.
                foreach (QuestBase questBase in questsArray)
                {
                    if (_timeToNextQuest > questBase.GetNextQuestTime())
                    {
                        _timeToNextQuest = questBase.GetNextQuestTime();
                    }
                }
                TimerText.gameObject.SetActive(true);
                _isTimerEnabled = true;
            }
            // Setting 0 before 1 makes the assignment of 1 a real change even when the value was
            // already 1; the layout rebuild then applies it.
            ScrollBar.value = 0;
            ScrollBar.value = 1;
            ScrollBar.Rebuild(CanvasUpdate.Layout);
            ScrollBar.gameObject.SetActive(_rect.sizeDelta.y > 558);
        }

        #endregion
    }
}
