// Stands in for ObscuredPrefs of the Anti-Cheat Toolkit (CodeStage), the game's only persistence.
// A typed key/value store that obscures nothing: Save() writes it to a plain text file, one
// "type key value" line an entry (byte arrays in base64, strings escaped), and it is loaded
// lazily from that file on first use. Only the members the game calls, plus FilePath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private static string _filePath = Path.Combine(AppContext.BaseDirectory, "prefs.txt");

        // Null until loaded from _filePath.
        private static Dictionary<string, object> _values;

        /// <summary>
        /// The file Save() writes and the store loads from (the player's --prefs FILE); by default
        /// prefs.txt beside the program. Setting it drops what was loaded, unsaved changes too, so
        /// the next read loads the new file; a path with no file behind it starts empty.
        /// </summary>
        public static string FilePath
        {
            get { return _filePath; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("The prefs file path is empty.");
                _filePath = value;
                _values = null;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static bool GetBool(string key)
        {
            return GetBool(key, false);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static long GetLong(string key)
        {
            return GetLong(key, 0L);
        }

        public static long GetLong(string key, long defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetLong(string key, long value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        /// <summary>
        /// A missing key (or one holding another type) gives defaultLength bytes of defaultValue;
        /// the game passes (0, 0) and reads an empty array as "nothing saved".
        /// </summary>
        public static byte[] GetByteArray(string key, byte defaultValue, int defaultLength)
        {
            object value;
            if (Values.TryGetValue(key, out value) && value is byte[])
                return (byte[])((byte[])value).Clone();

            var bytes = new byte[defaultLength];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = defaultValue;
            return bytes;
        }

        public static void SetByteArray(string key, byte[] value)
        {
            Values[key] = value == null ? new byte[0] : (byte[])value.Clone();
        }

        /// <summary>
        /// Writes every entry to FilePath, replacing the file.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(TypeName(pair.Value) + " " + Escape(pair.Key, true) + " " + Format(pair.Value));

            string folder = Path.GetDirectoryName(Path.GetFullPath(_filePath));
            Directory.CreateDirectory(folder);
            File.WriteAllLines(_filePath, lines);
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                    _values = Load(_filePath);
                return _values;
            }
        }

        // A key that holds another type reads as missing, as the vendor's typed store does.
        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            if (Values.TryGetValue(key, out value) && value is T)
                return (T)value;
            return defaultValue;
        }

        private static Dictionary<string, object> Load(string path)
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(path))
                return values;

            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                    continue;
                string[] parts = lines[i].Split(new[] { ' ' }, 3);
                if (parts.Length != 3)
                    throw new InvalidDataException(path + ":" + (i + 1) + ": expected 'type key value'.");
                try
                {
                    values[Unescape(parts[1])] = Parse(parts[0], parts[2]);
                }
                catch (FormatException e)
                {
                    throw new InvalidDataException(path + ":" + (i + 1) + ": " + e.Message, e);
                }
            }
            return values;
        }

        private static string TypeName(object value)
        {
            if (value is bool)
                return "bool";
            if (value is int)
                return "int";
            if (value is long)
                return "long";
            if (value is float)
                return "float";
            if (value is string)
                return "string";
            return "bytes";
        }

        private static string Format(object value)
        {
            if (value is bool)
                return (bool)value ? "true" : "false";
            if (value is byte[])
                return Convert.ToBase64String((byte[])value);
            if (value is string)
                return Escape((string)value, false);
            // int, long, float; a float's invariant text reads back to the same float.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object Parse(string type, string text)
        {
            switch (type)
            {
                case "bool":
                    return bool.Parse(text);
                case "int":
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case "long":
                    return long.Parse(text, CultureInfo.InvariantCulture);
                case "float":
                    return float.Parse(text, CultureInfo.InvariantCulture);
                case "string":
                    return Unescape(text);
                case "bytes":
                    return Convert.FromBase64String(text);
                default:
                    throw new FormatException("unknown type '" + type + "'.");
            }
        }

        // Keeps a key or string on one line (\\ \n \r) and a key free of spaces (\s).
        private static string Escape(string text, bool escapeSpaces)
        {
            text = text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
            return escapeSpaces ? text.Replace(" ", "\\s") : text;
        }

        private static string Unescape(string text)
        {
            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\')
                {
                    result.Append(text[i]);
                    continue;
                }
                if (++i == text.Length)
                    throw new FormatException("a lone '\\' at the end.");
                switch (text[i])
                {
                    case '\\': result.Append('\\'); break;
                    case 's': result.Append(' '); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    default: throw new FormatException("unknown escape '\\" + text[i] + "'.");
                }
            }
            return result.ToString();
        }
    }
}
