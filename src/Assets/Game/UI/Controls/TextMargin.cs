/*
 * Sets the font and size of a text for a language and replaces its text when a translation exists.
 * On the first call it caches the text component, its authored font size and the upper-cased
 * object name, which serves as the translation key. Fonts are loaded from Resources once, into
 * static fields that every instance shares. Sizes are always computed from the cached size, so
 * calling Apply repeatedly does not make the text keep growing.
 */
using UnityEngine;
using TMPro;
using Assets.Game.Tools;
using Assets.Game.Enums;
using SmartLocalization;

namespace Assets.Game.UI.Controls
{
    public class TextMargin : MonoBehaviour
    {
        private static TextMeshProFont ArabicFont;
        private static TextMeshProFont ThaiFont;
        private static TextMeshProFont KoreanFont;
        private static TextMeshProFont JapanFont;
        private static TextMeshProFont MainFont;
        private static TextMeshProFont HindiFont;

        private float _fontSize;
        private TextMeshProUGUI _text;
        private string _name;

        public void Apply(LanguageCode lang)
        {
            if (_text == null)
            {
                _text = base.gameObject.GetComponent<TextMeshProUGUI>();
                _fontSize = _text.fontSize;
                _name = base.gameObject.name.ToUpper();
            }

            if (ArabicFont == null)
            {
                ArabicFont = Resources.Load<TextMeshProFont>("Fonts/Arabic");
            }
            if (ThaiFont == null)
            {
                ThaiFont = Resources.Load<TextMeshProFont>("Fonts/Thai");
            }
            if (KoreanFont == null)
            {
                KoreanFont = Resources.Load<TextMeshProFont>("Fonts/Korean");
            }
            if (JapanFont == null)
            {
                JapanFont = Resources.Load<TextMeshProFont>("Fonts/Japan");
            }
            if (MainFont == null)
            {
                MainFont = Resources.Load<TextMeshProFont>("Fonts/Main");
            }
            if (HindiFont == null)
            {
                HindiFont = Resources.Load<TextMeshProFont>("Fonts/Hindi");
            }
            // Extra size for scripts that need bigger glyphs: with an authored size of 20,
            // Japanese gets 25, Arabic, Korean, Thai and Hindi get 30, and every other language
            // stays at 20 with the main font.
            float iconSize = 0;
            switch (lang)
            {
                case LanguageCode.ar:
                    iconSize = 10;
                    _text.font = ArabicFont;
                    break;
                case LanguageCode.ko:
                    iconSize = 10;
                    _text.font = KoreanFont;
                    break;
                case LanguageCode.ja:
                    iconSize = 5;
                    _text.font = JapanFont;
                    break;
                case LanguageCode.th:
                    iconSize = 10;
                    _text.font = ThaiFont;
                    break;
                case LanguageCode.hi:
                    iconSize = 10;
                    _text.font = HindiFont;
                    break;
                default:
                    _text.font = MainFont;
                    break;
            }
            _text.fontSize = _fontSize + iconSize;
            // Texts whose object name is not a localization key keep their current content.
            if (LanguageManager.Instance.HasKey(_name))
            {
                _text.text = TranslateHelper.GetTextValue(_name);
            }
        }
    }
}
