/*
 * Maps Unity's SystemLanguage to the game's LanguageCode. Languages not covered by the switch fall
 * back to the Android locale's three-letter code, which picks out Hindi and Malay; anything else
 * becomes English.
 */
using System;
using SmartLocalization;
using UnityEngine;

namespace Assets.Game.Enums
{
    public static class LanguageHelper
    {
        public static LanguageIsoEnum LastLanguage = LanguageIsoEnum.TUR;

        public static LanguageCode Convert(SystemLanguage lang)
        {
            switch (lang)
            {
                case SystemLanguage.English: return LanguageCode.en;
                case SystemLanguage.Arabic: return LanguageCode.ar;
                case SystemLanguage.French: return LanguageCode.fr;
                case SystemLanguage.German: return LanguageCode.de;
                case SystemLanguage.Indonesian: return LanguageCode.id;
                case SystemLanguage.Italian: return LanguageCode.it;
                case SystemLanguage.Japanese: return LanguageCode.ja;
                case SystemLanguage.Korean: return LanguageCode.ko;
                case SystemLanguage.Polish: return LanguageCode.pl;
                case SystemLanguage.Portuguese: return LanguageCode.pt;
                case SystemLanguage.Russian: return LanguageCode.ru;
                case SystemLanguage.Spanish: return LanguageCode.es;
                case SystemLanguage.Thai: return LanguageCode.th;
                case SystemLanguage.Turkish: return LanguageCode.tr;
                // SystemLanguage has no case for these two, so the ISO 639-2 code "hin" or "msa"
                // picks them; any other code, including "Error", gives English.
                default:
                    switch (GetISO3Language())
                    {
                        case "hin":
                            return LanguageCode.hi;
                        case "msa":
                            return LanguageCode.ms;
                        default:
                            return LanguageCode.en;
                    }
            }
        }

        /// <summary>
        /// Reads the default java.util.Locale through the Android bridge. If any step throws, the
        /// method returns "Error", which Convert maps to English.
        /// </summary>
        private static string GetISO3Language()
        {
            try
            {
                var locale = new AndroidJavaClass("java.util.Locale");
                var locDef = locale.CallStatic<AndroidJavaObject>("getDefault");
                var language = locDef.Call<string>("getISO3Language");
                return language;
            }
            catch (Exception)
            {
                return "Error";
            }
        }
    }
}
