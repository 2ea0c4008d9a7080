/*
 * One row of the quest list. SetQuest shows a Complete button for a completed quest, an Execute
 * button for an executable one, or neither. It shows the point reward or a potion icon depending
 * on GetPotionType, fills in the texts and sizes the background to fit. Both click handlers act on
 * the stored quest and ignore clicks while FrameCanvasSystem is blocked; completing also notifies
 * QuestsFrame.
 */
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Quests.Base;
using Assets.Game.Tools;
using Assets.Game.UI;
using Assets.Game.UI.Frames;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestItem : MonoBehaviour
    {
        #region Members

        QuestBase _quest;

        public TextMeshProUGUI XpCountText;
        public TextMeshProUGUI QuestTitle;
        public TextMeshProUGUI QuestText;
        public TextMeshProUGUI DoneText;
        public Button ExecuteButton;
        public Button CompleteButton;
        public TextMeshProUGUI ExecuteText;
        public RectTransform Background;

        public Image[] Potions;

        #endregion

        #region Methods

        public void SetQuest(QuestBase quest)
        {
            _quest = quest;
            ExecuteButton.gameObject.SetActive(false);
            CompleteButton.gameObject.SetActive(false);
            // Completion is checked first, so at most one of the two buttons is shown.
            if (quest.IsCompleted())
            {
                CompleteButton.gameObject.SetActive(true);
            }
            else if (quest.IsExecutable())
            {
                ExecuteButton.gameObject.SetActive(true);
            }

            SpecState specState = quest.GetPotionType();
            
            XpCountText.enabled = false;
            for (int i = 0; i < Potions.Length; i++)
            {
                Potions[i].enabled = false;
            }
            // None shows the points number, Multy lights Potions[3], and any other state uses its
            // enum value as the index. Potions therefore needs an entry for each such value; for
            // example, SpecState value 1 lights Potions[1].
            switch (specState)
            {
                case SpecState.None:
                    XpCountText.enabled = true;
                    XpCountText.text = quest.CalcPoints().ToString();
                    // A completed quest's points use (219,141,0), the same orange as the #DB8D00
                    // rich-text highlight; otherwise a muted tone is used.
                    XpCountText.color = quest.IsCompleted()
                        ? new Color(219f / 255f, 141f / 255f, 0f)
                        : new Color(149f/255f, 137f/255f, 119f/255f);
                    break;
                case SpecState.Multy:
                    Potions[3].enabled = true;
                    break;
                default:
                    Potions[(int)specState].enabled = true;
                    break;
            }
            DoneText.text = TranslateHelper.GetTextValue("Quest_Done");
            QuestTitle.text = quest.GetTitle();
            QuestText.text = quest.GetText();
            ExecuteText.text = quest.GetExecuteText();
            // QuestContainer stacks rows by this height: 116 without a button and 200 with one.
            // The taller background is moved down by 42, half of the extra 84.
            if (!ExecuteButton.gameObject.activeSelf && !CompleteButton.gameObject.activeSelf)
            {
                Background.sizeDelta = new Vector2(Background.sizeDelta.x, 116); 
                Background.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                Background.sizeDelta = new Vector2(Background.sizeDelta.x, 200);
                Background.localPosition = new Vector3(0, -42, 0);
            }
            gameObject.transform.localRotation = Quaternion.identity;
        }

        public void OnExecuteClick()
        {
            if (FrameCanvasSystem.IsBlocked)
            {
                return;
            }
            _quest.Execute();
            AudioHelper.PlaySound(SoundType.MechTick);
        }

        public void OnCompleteClick()
        {
            if (FrameCanvasSystem.IsBlocked)
            {
                return;
            }
            _quest.Complete();
            // Called after Complete so the frame sees the quest's new state.
            QuestsFrame.Instance.OnQuestChanged();
            AudioHelper.PlaySound(SoundType.MechTick);
        }

        #endregion
    }
}
