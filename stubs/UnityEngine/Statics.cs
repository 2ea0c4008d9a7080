// Stand-in for Unity's static services and assets (UnityEngine.Application, Debug, Input, Screen,
// Time, Resources, TextAsset, AudioClip, Sprite, Material, Shader, AndroidJavaClass and the enums the
// game names). Input is fed by the host (player/); Resources reads the game's Resources folder,
// copied beside the program by the build.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, English, French, German, Hindi, Indonesian, Italian, Japanese, Korean, Polish,
        Portuguese, Russian, Spanish, Thai, Turkish, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback _logCallback;

        public static bool IsQuitRequested { get; private set; }

        // The machine's language, by its English name.
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                var name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            _logCallback = handler;
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            var handler = _logCallback;
            if (handler != null)
                handler(condition, stackTrace, type);
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            IsQuitRequested = true;
        }
    }

    // Log lines are printed as lines of their own; an exception's stack goes to standard error.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
            Application.Log(Convert.ToString(message), "", LogType.Log);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("log error: " + message);
            Application.Log(Convert.ToString(message), "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("log exception: " + exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
            Application.Log(exception.Message, exception.StackTrace, LogType.Exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get { return 480; } }

        public static int height { get { return 854; } }

        public static int sleepTimeout { get; set; }
    }

    // Mouse buttons and keys as the host presses them: down and up hold for one frame.
    public static class Input
    {
        private static readonly bool[] _held = new bool[3];
        private static readonly bool[] _down = new bool[3];
        private static readonly bool[] _up = new bool[3];
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return _held[button]; }

        public static bool GetMouseButtonDown(int button) { return _down[button]; }

        public static bool GetMouseButtonUp(int button) { return _up[button]; }

        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }

        public static void PressMouse(int button, Vector3 position)
        {
            mousePosition = position;
            _held[button] = true;
            _down[button] = true;
        }

        public static void ReleaseMouse(int button)
        {
            _held[button] = false;
            _up[button] = true;
        }

        // The key is held for one frame and let go in the next.
        public static void PressKey(KeyCode key)
        {
            _keys.Add(key);
        }

        internal static void EndFrame()
        {
            for (var i = 0; i < _held.Length; i++)
                _down[i] = _up[i] = false;
            _keysUp.Clear();
            _keysUp.UnionWith(_keys);
            _keys.Clear();
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }

        public void SetFloat(int nameID, float value) { _floats[nameID] = value; }

        public Color GetColor(string propertyName) { Color color; return _colors.TryGetValue(propertyName, out color) ? color : Color.black; }

        public float GetFloat(string propertyName) { float value; return _floats.TryGetValue(Shader.PropertyToID(propertyName), out value) ? value : 0; }
    }

    public static class Shader
    {
        private static readonly List<string> _names = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!_names.Contains(name))
                _names.Add(name);
            return _names.IndexOf(name);
        }
    }

    // Assets come from Assets/Resources beside the program: a file's bytes for a TextAsset, a
    // blank asset named after the file for anything else; an audio clip's length from its WAV header.
    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var directory = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(directory))
                return null;
            var file = Directory.GetFiles(directory, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : Create<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var directory = Path.Combine(Folder, path);
            if (!Directory.Exists(directory))
                return new T[0];
            return Directory.GetFiles(directory).OrderBy(f => f).Select(Create<T>).ToArray();
        }

        private static T Create<T>(string file) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            var bytes = File.ReadAllBytes(file);
            var text = asset as TextAsset;
            if (text != null)
                text.bytes = bytes;
            var clip = asset as AudioClip;
            if (clip != null && bytes.Length > 44 && BitConverter.ToInt32(bytes, 28) > 0)
                clip.length = (float)(bytes.Length - 44) / BitConverter.ToInt32(bytes, 28);
            return asset;
        }
    }

    // No Java here: calls throw, and the game's callers catch it.
    public class AndroidJavaObject
    {
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            throw new InvalidOperationException("no Java virtual machine: " + methodName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            throw new InvalidOperationException("no Java virtual machine: " + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
