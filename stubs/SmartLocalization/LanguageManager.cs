// Stands in for SmartLocalization's LanguageManager, the text store behind the game's
// TranslateHelper (and TextMargin's HasKey). It loads one language's texts from the files that
// ship in the game's Resources folder, switches language and answers keys.
//
// Data format: one UTF-8 file a language,
//   <program folder>/Assets/Resources/Languages/<code>.txt
// where <code> is a LanguageCode name (ISO-639-1: en, ar, fr, de, ...); the build copies
// src/Assets/Resources/** there. One "KEY=text" line a text: the key is what stands before the
// first '=', trimmed, and is matched exactly (the game asks for upper-case keys, e.g. MENU_PLAY);
// the text is the rest of the line as it is, where the two characters \n stand for a line break.
// Empty lines, lines starting with '#' and lines without '=' are skipped; a later line for the
// same key wins. A language with no file has no keys.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager _instance;

        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LanguageManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The code of the loaded language; null before the first ChangeLanguage.
        /// </summary>
        public string CurrentLanguage { get; private set; }

        /// <summary>
        /// Drops the loaded texts and loads those of the language with this code.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            CurrentLanguage = languageCode;
            _texts.Clear();

            var path = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Languages", languageCode + ".txt");
            if (!File.Exists(path))
            {
                return;
            }

            foreach (var line in File.ReadAllLines(path))
            {
                var split = line.IndexOf('=');
                if (split < 0 || line.StartsWith("#"))
                {
                    continue;
                }
                _texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
            }
        }

        public bool HasKey(string key)
        {
            return _texts.ContainsKey(key);
        }

        /// <summary>
        /// The text of the key in the loaded language, or null when it has none.
        /// </summary>
        public string GetTextValue(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
