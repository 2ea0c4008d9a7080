using Assets.Game.Enums;
using Assets.Game.UI.Controls;
using SmartLocalization;
using UnityEngine;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Texts of the saved language from SmartLocalization. The language is loaded on first use and
    /// loaded again whenever the saved one differs (a cloud save may change it).
    /// </summary>
    public static class TranslateHelper
    {
        /// <summary>
        /// Keys are upper-cased, as TextMargin does with its object names. A missing key gives the
        /// key itself, so the gap is seen on screen.
        /// </summary>
        public static string GetTextValue(string key)
        {
            CheckLanguage();
            var text = LanguageManager.Instance.GetTextValue(key.ToUpper());
            return text ?? key;
        }

        /// <summary>
        /// Applies the saved language to every TextMargin under root, inactive ones too when asked.
        /// </summary>
        public static void Translate(GameObject root, bool includeInactive)
        {
            CheckLanguage();
            var lang = GamePrefs.GetLanguage();
            foreach (var text in root.GetComponentsInChildren<TextMargin>(includeInactive))
            {
                text.Apply(lang);
            }
        }

        /// <summary>
        /// Saves the language and switches to it; the callers translate the screens afterwards.
        /// </summary>
        public static void ChangeLanguage(LanguageCode lang)
        {
            GamePrefs.SaveLanguage(lang);
            CheckLanguage();
        }

        private static void CheckLanguage()
        {
            var lang = GamePrefs.GetLanguage().ToString();
            if (LanguageManager.Instance.CurrentLanguage != lang)
            {
                LanguageManager.Instance.ChangeLanguage(lang);
            }
        }
    }
}
