/*
 * Runs the game headless from standard input. Command-line pairs pick the prefs file and one of
 * five scenes, and that scene is built under an inactive root that is switched on once it is
 * complete. A background thread queues typed lines while the main loop runs them ahead of idle
 * frames of about 16 ms each. The player ends on `quit`, at the end of input or when the
 * application asks to quit, and then saves the prefs. `show` prints the visible frames, texts,
 * buttons, sounds and game state, which the commands then address by name or path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The start: builds the scene, runs the loop in real time and carries out the typed
    /// commands (one a line) between frames, as the host program of the game would.
    /// </summary>
    public static class Program
    {
        private const int FrameMs = 16;
        /// <summary>
        /// Indexed by ball TypeId; Describe prints the bare number for an id outside the array.
        /// </summary>
        private static readonly string[] ColourNames = { "red", "green", "blue", "aquamarine", "purple", "yellow", "white", "dark", "", "glass" };

        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        /// <summary>
        /// Clock time in seconds of the last frame; Frame and `wait` both measure from it.
        /// </summary>
        private static double _lastFrame;
        /// <summary>
        /// Set by `pause`: Frame still sleeps and moves _lastFrame on, but skips EngineLoop.Frame.
        /// </summary>
        private static bool _isPaused;
        /// <summary>
        /// Root that PathOf stops at and under which Show looks for FrameCanvasSystem.
        /// </summary>
        private static Transform _scene;

        public static int Main(string[] args)
        {
            var sceneName = "game";
            // Arguments are read as flag/value pairs, so a trailing odd argument is ignored and
            // unknown flags are skipped with their values; e.g. "--scene editor --prefs p.dat".
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                // Set before any scene is built, since BuildEditor derives its schema path from
                // this file path.
                if (args[i] == "--prefs")
                    ObscuredPrefs.FilePath = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--scene")
                    sceneName = args[i + 1];
            }
            _scene = new GameObject("Scene").transform;
            // The root stays inactive until the chosen builders have all run; after the switch the
            // whole hierarchy is activated at once.
            _scene.gameObject.SetActive(false);
            switch (sceneName)
            {
                case "game":
                    Menu.Build(_scene);
                    Board.Build(_scene, Menu.GameCamera, Menu.PointBar);
                    break;
                case "autotest":
                    Tools.BuildAutoTest(_scene);
                    break;
                case "begintest":
                    Tools.BuildBeginTest(_scene);
                    break;
                case "editor":
                    Tools.BuildEditor(_scene);
                    break;
                case "effects":
                    Tools.BuildEffects(_scene);
                    break;
                default:
                    Console.WriteLine("error: unknown scene " + sceneName);
                    // Exit code 2 means no frame has run.
                    return 2;
            }
            _scene.gameObject.SetActive(true);

            var commands = new BlockingCollection<string>();
            // ReadLine blocks, so input is read apart from the frame loop; being a background
            // thread, it does not keep the process alive after Main returns.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    commands.Add(line);
                // Lets the loop see IsCompleted once the last queued line is taken.
                commands.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            // Taken just before the first frame, so the scene build time does not count toward the
            // first delta.
            _lastFrame = _clock.Elapsed.TotalSeconds;
            Frame();
            while (!Application.IsQuitRequested)
            {
                string line;
                // Queued commands run before the next idle frame; most of them run a frame of
                // their own inside Execute.
                if (commands.TryTake(out line))
                {
                    if (!Execute(line.Trim()))
                        break;
                    continue;
                }
                // True only after CompleteAdding and with the queue drained, so the last command
                // still runs before the player quits.
                if (commands.IsCompleted)
                    break;
                Frame();
            }
            Quit();
            return 0;
        }

        // One frame with the real time since the last one; none while the app is paused.
        private static void Frame()
        {
            // Sleeps for the rest of the 16 ms; e.g. 5 ms since the last frame gives an 11 ms
            // sleep, while 20 ms gives none.
            var sleep = FrameMs - (int)((_clock.Elapsed.TotalSeconds - _lastFrame) * 1000);
            if (sleep > 0)
                Thread.Sleep(sleep);
            var now = _clock.Elapsed.TotalSeconds;
            // The step is capped at 0.1 s, so a long command or stall advances the game by at most
            // that; e.g. 0.35 s elapsed gives 0.1.
            var delta = (float)Math.Min(now - _lastFrame, 0.1);
            _lastFrame = now;
            if (!_isPaused)
                EngineLoop.Frame(delta);
        }

        private static void Quit()
        {
            EngineLoop.Quit();
            // Prefs are saved after the engine has quit; "quit" is the last line printed.
            ObscuredPrefs.Save();
            Console.WriteLine("quit");
        }

        // False when the player is to end.
        private static bool Execute(string line)
        {
            // Splits on spaces with empty entries dropped, so repeated spaces are harmless; a line
            // starting with # is skipped.
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return true;
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // Runs whole frames until the clock passes the target; e.g. `wait 0.5` is
                        // about 31 frames of 16 ms. It returns without the trailing frame.
                        var until = _clock.Elapsed.TotalSeconds + Number(words, 1);
                        while (_clock.Elapsed.TotalSeconds < until && !Application.IsQuitRequested)
                            Frame();
                        return true;
                    case "show":
                        Show();
                        return true;
                    case "click":
                        // Find throws ArgumentException when nothing matches, which is printed as
                        // an error.
                        Find<Button>(words[1]).Press();
                        break;
                    case "slide":
                        Find<Slider>(words[1]).value = Number(words, 2);
                        break;
                    case "tap":
                        // An optional fourth word picks the mouse button, 0 by default. The press
                        // lasts one frame, and the release is seen in the frame after the switch.
                        var button = words.Length > 3 ? (int)Number(words, 3) : 0;
                        Input.PressMouse(button, new Vector3(Number(words, 1), Number(words, 2)));
                        Frame();
                        Input.ReleaseMouse(button);
                        break;
                    case "aim":
                        // The button stays held until `release`, so frames run in between (e.g. by
                        // `wait`) see a held press.
                        Input.PressMouse(0, new Vector3(Number(words, 1), Number(words, 2)));
                        break;
                    case "release":
                        Input.ReleaseMouse(0);
                        break;
                    case "key":
                        KeyCode key;
                        // The word must be a KeyCode member name, matched case-sensitively.
                        if (words.Length < 2 || !Enum.TryParse(words[1], out key))
                            throw new ArgumentException("no such key");
                        Input.PressKey(key);
                        break;
                    case "choose":
                        // Everything after the six letters of "choose" is taken, so a name may
                        // contain spaces.
                        if (!PlayGames.SavedGames.Choose(line.Substring(6).Trim()))
                            throw new ArgumentException("nothing to choose " + line.Substring(6).Trim());
                        break;
                    case "pause":
                        // The engine is paused before the flag is set, and no frame follows.
                        EngineLoop.Pause(true);
                        _isPaused = true;
                        return true;
                    case "resume":
                        _isPaused = false;
                        EngineLoop.Pause(false);
                        break;
                    case "quit":
                        return false;
                    default:
                        throw new ArgumentException("unknown command " + words[0]);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine("error: " + e.Message);
                return true;
            }
            // Every command that reaches the switch's end gets one frame here, so its effect is
            // processed before the next command.
            Frame();
            return true;
        }

        private static float Number(string[] words, int index)
        {
            // Invariant culture, so "0.5" parses the same in every locale.
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }

        // The path below the scene root, e.g. FrameCanvasSystem/SplashFrame/PlayButton.
        private static string PathOf(Transform t, Transform top = null)
        {
            var parts = new List<string>();
            // Walks up to top, or to the scene root when top is null; if neither is an ancestor,
            // the path runs up to the topmost object.
            for (; t != null && t != (top ?? _scene); t = t.parent)
                parts.Insert(0, NameOf(t));
            return string.Join("/", parts);
        }

        // A name that its siblings share gets its place among them, e.g. QuestItem(Clone)[1].
        private static string NameOf(Transform t)
        {
            if (t.parent == null)
                return t.name;
            // The index counts only siblings of the same name, in sibling order.
            var same = t.parent.Cast<Transform>().Where(c => c.name == t.name).ToList();
            return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
        }

        // The active one named so, or whose path ends so; the last in the hierarchy (drawn on top).
        private static T Find<T>(string name) where T : Component
        {
            // GetComponentsInChildren without includeInactive returns only active components. A
            // name matches whole, or as a path suffix on a "/" boundary; e.g.
            // "SplashFrame/PlayButton" does not match "XSplashFrame/PlayButton".
            var found = GameObject.Roots.ToList()
                .SelectMany(r => r.GetComponentsInChildren<T>())
                .LastOrDefault(c => c.name == name || ("/" + PathOf(c.transform)).EndsWith("/" + name));
            if (found == null)
                throw new ArgumentException("no active " + typeof(T).Name.ToLower() + " " + name);
            return found;
        }

        private static void Show()
        {
            var system = _scene.FindChild("FrameCanvasSystem");
            // Only children active themselves are listed; the "frames:" line names those with a
            // FrameBase, but every active child is dumped.
            var frames = system == null ? new List<Transform>() : system.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
            Console.WriteLine("frames: " + string.Join(", ", frames.Where(f => f.GetComponent<Assets.Game.UI.Frames.Base.FrameBase>() != null).Select(f => f.name)));
            foreach (var frame in frames.Concat(new[] { Tools.Tool }.Where(t => t != null)))
            {
                var lines = frame.GetComponentsInChildren<TMP_Text>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text))
                    .Select(x => "  text " + PathOf(x.transform, frame) + ": " + x.text.Replace("\n", " / "))
                    .Concat(frame.GetComponentsInChildren<InputField>().Select(x => "  input " + PathOf(x.transform, frame) + ": " + (x.text ?? "").Replace("\r\n", " / ")))
                    .Concat(frame.GetComponentsInChildren<Image>().Where(x => x.enabled && x.sprite != null).Select(x => "  image " + PathOf(x.transform, frame) + ": " + x.sprite.name))
                    .Concat(frame.GetComponentsInChildren<Slider>().Select(x => "  slider " + PathOf(x.transform, frame) + ": " + x.value.ToString("0.##", CultureInfo.InvariantCulture)))
                    .ToList();
                // Button paths are relative to the frame, a form `click` accepts as a suffix.
                var buttons = frame.GetComponentsInChildren<Button>().Select(b => PathOf(b.transform, frame)).ToList();
                if (buttons.Count > 0)
                    lines.Add("  buttons: " + string.Join(", ", buttons));
                if (lines.Count > 0)
                    Console.WriteLine("[" + frame.name + "]\n" + string.Join("\n", lines));
            }
            var sounds = GameObject.Roots.ToList().SelectMany(r => r.GetComponentsInChildren<AudioSource>()).Where(a => a.isPlaying).ToList();
            if (sounds.Count > 0)
                Console.WriteLine("sounds: " + string.Join(", ", sounds.Select(a => a.clip.name + " " + a.volume.ToString("0.##", CultureInfo.InvariantCulture))));
            // Game state is printed once a game has begun, or at any time in a tool scene.
            if (BallContainer.Instanse != null && (BallContainer.Instanse.IsGameBegin || Tools.Tool != null))
                ShowGame();
            if (Tools.Effects != null)
                ShowEffects();
        }

        private static string Point3(Vector3 p)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#},{2:0.#}", p.x, p.y, p.z);
        }

        // The transform of each effect sample, the burnout of the turret's parts, the glow colour.
        private static void ShowEffects()
        {
            Console.WriteLine("[Effects]");
            foreach (Transform t in Tools.Effects)
                Console.WriteLine("  " + t.name + ": position " + Point3(t.position) + ", rotation " + Point3(t.rotation.eulerAngles) + ", scale " + Point3(t.localScale));
            foreach (var part in Tools.Effects.GetComponentsInChildren<MeshRenderer>())
                Console.WriteLine("  " + PathOf(part.transform, Tools.Effects) + " _BurnOut: " + part.material.GetFloat("_BurnOut").ToString("0.##", CultureInfo.InvariantCulture));
            // First takes the GlowColorAnimation that BuildEffects adds.
            var glow = Tools.Effects.GetComponentsInChildren<GlowColorAnimation>().Select(g => g.glowMaterial.GetColor("_GlowColorMult")).First();
            Console.WriteLine("  GlowColorAnimation _GlowColorMult: " + Point3(new Vector3(glow.r, glow.g, glow.b)));
        }

        private static string Describe(Ball ball)
        {
            var colour = ball.TypeId >= 0 && ball.TypeId < ColourNames.Length ? ColourNames[ball.TypeId] : ball.TypeId.ToString();
            // Simple and None print as the bare colour; any other state is appended, e.g. "red+"
            // and the state name.
            return ball.SpecState == SpecState.Simple || ball.SpecState == SpecState.None ? colour : colour + "+" + ball.SpecState;
        }

        private static string Point(Vector3 p)
        {
            // Whole units, x and y only.
            return string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0}", p.x, p.y);
        }

        private static void ShowGame()
        {
            var bar = BallContainer.Instanse.PointBar;
            // Level shown counting from 1.
            Console.WriteLine("game: level " + (GamePrefs.SelectedLevel + 1) + ", score " + bar.Score + " / " + bar.MaxScore + ", hearts " + GamePrefs.GetCurrentHearts());
            var queue = QueueBoard.Instanse;
            if (queue != null)
            {
                Console.WriteLine("  selected: " + (queue.SelectedBall == null ? "none" : Describe(queue.SelectedBall)) + (queue.IsBallReady ? " (ready)" : ""));
                // Null queue slots are skipped.
                Console.WriteLine("  queue: " + string.Join(", ", queue._queue.Where(b => b != null).Select(Describe)));
            }
            if (Board.Launcher != null)
            {
                // Only renderers with exactly two points count, each printed as start -> end.
                var beam = Board.Launcher.GetComponentsInChildren<LineRenderer>().Where(l => l.Positions.Count == 2).ToList();
                if (beam.Count > 0)
                    Console.WriteLine("  beam: " + string.Join(" ", beam.Select(l => Point(l.Positions[0]) + " -> " + Point(l.Positions[1]))));
            }
            var digits = GameObject.Roots.ToList().SelectMany(r => r.GetComponentsInChildren<Assets.Game.Enviroments.Digit>()).Select(d => d.GetComponent<TextMeshPro>().text).ToList();
            if (digits.Count > 0)
                Console.WriteLine("  digits: " + string.Join(" ", digits));
            // Counts active balls that are not in the queue state.
            var onBoard = BallCollection.Balls.Where(b => b != null && b.gameObject.activeInHierarchy && b.State != BallState.Queue).ToList();
            Console.WriteLine("  board: " + onBoard.Count + " balls: " + string.Join(", ", onBoard
                .GroupBy(b => b.State + " " + Describe(b))
                .OrderBy(g => g.Key)
                .Select(g => g.Count() + " " + g.Key.ToLower())));
        }
    }
}
