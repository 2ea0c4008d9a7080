/*
 * Language selection button: a click switches the language, re-translates all frames and then goes
 * back through the frame stack. RefreshSelected restyles the button's image and text. Those
 * children are looked up by name on first use.
 */
using UnityEngine;
using Assets.Game.Enums;
using UnityEngine.UI;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using TMPro;

namespace Assets.Game.UI.Controls
{
    public class LangButton : MonoBehaviour
    {
        public LanguageCode Lang;
        private Image _buttonImg;
        private TextMeshProUGUI _buttonText;

        public void OnLanguageClick()
        {
            TranslateHelper.ChangeLanguage(Lang); 
            // Re-translation must follow ChangeLanguage so the frames pick up the new language's
            // texts.
            FrameCanvasSystem.Instanse.OnLanguageChanged();
            FrameCanvasSystem.Instanse.OnCloseButton();
        }

        /// <summary>
        /// Sprite and text color come from the caller, which decides whether this button is the
        /// selected one.
        /// </summary>
        public void RefreshSelected(Sprite buttonSprite, Color textColor)
        {
            if (_buttonImg == null)
            {
                _buttonImg = base.gameObject.transform.FindChild("ButtonImage").GetComponent<Image>();
            }
            if (_buttonText == null)
            {
                _buttonText = base.gameObject.transform.FindChild("Text").GetComponent<TextMeshProUGUI>();
            }
            _buttonImg.sprite = buttonSprite;
            _buttonText.color = textColor;
        }
    }
}
