// Stand-in for Unity's player: the player loop, the typed commands that stand for the mouse,
// touches and keys, and the screen printed as text. Not part of Unity's API; the start calls it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60, FixedStep = 0.02f;
        /// <summary>Where the screen and what the player prints go.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Whether wait runs the frames at the pace of the clock, as a player does; tests run them at once.</summary>
        public static bool RealTime = true;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool quit, loaded;
        static float fixedTime;

        /// <summary>Clears the scene and sets the data folder, for a new scene to be built.</summary>
        public static void Reset(string dataPath)
        {
            objects.Clear();
            coroutines.Clear();
            loaded = quit = false;
            fixedTime = Time.time = 0;
            Input.Release();
            Physics.contacts.Clear();
            // Scripts read and write numbers as Unity's players do, in the invariant culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
        }

        /// <summary>Loads the built scene (Awake, then Start) and runs its first frame.</summary>
        public static void Load()
        {
            loaded = true;
            Awaken();
            Frame();
        }

        /// <summary>The components of type T on objects active in the hierarchy, in scene order.</summary>
        internal static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Awaken()
        {
            if (!loaded) return;
            foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Send("Awake");
            }
        }

        public static void Frame()
        {
            Time.time += FrameTime;
            Awaken();
            foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            bool stepped = false;
            for (Time.deltaTime = FixedStep; fixedTime + FixedStep <= Time.time + 1e-5f; fixedTime += FixedStep, stepped = true)
            {
                foreach (MonoBehaviour b in Active<MonoBehaviour>()) b.Send("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = FrameTime;
            foreach (MonoBehaviour b in Active<MonoBehaviour>()) b.Send("Update");
            foreach (Coroutine c in coroutines.ToList().Where(c => c.Ready)) c.Step();
            coroutines.RemoveAll(c => c.done);
            // A key press lasts one frame, or until a frame that ran the physics step.
            if (stepped) Input.keysDown.Clear();
        }

        /// <summary>Reads commands until quit, the end of input or Application.Quit.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!quit && (line = input.ReadLine()) != null && Command(line)) { }
        }

        /// <summary>Carries out one typed command; false for quit.</summary>
        public static bool Command(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
            switch (w.FirstOrDefault())
            {
                case null: return true;
                case "quit": return false;
                case "show": Show(); return true;
                case "wait" when n.Length == 1:
                    var clock = System.Diagnostics.Stopwatch.StartNew();
                    for (int i = 1; i <= Math.Round(n[0] / FrameTime) && !quit; i++)
                    {
                        Frame();
                        if (RealTime) System.Threading.Thread.Sleep(Math.Max(0, (int)(i * FrameTime * 1000 - clock.ElapsedMilliseconds)));
                    }
                    return true;
                case "click" when w.Length > 1:
                    string target = line.Substring(line.IndexOf("click") + 5).Trim();
                    Button button = Active<Button>().FirstOrDefault(b => b.name == target || b.label?.text == target);
                    if (button == null) return Say("no button " + target);
                    button.onClick.Invoke();
                    break;
                case "slide" when n.Length == 2:
                    Slider slider = Active<Slider>().FirstOrDefault(s => s.name == w[1]);
                    if (slider == null) return Say("no slider " + w[1]);
                    slider.value = n[1];
                    break;
                case "mouse" when n.Length == 2 || w.Skip(1).SequenceEqual(new[] { "up" }):
                    Input.mouseHeld = n.Length == 2;
                    if (Input.mouseHeld) Input.mousePosition = new Vector3(n[0], n[1], 0);
                    break;
                case "touch" when n.Length % 2 == 0 && n.Length <= 4:
                    Input.touches = Enumerable.Range(0, n.Length / 2).Select(i => new Touch { position = new Vector2(n[2 * i], n[2 * i + 1]) }).ToArray();
                    break;
                case "key" when w.Length == 2 && Enum.TryParse(w[1], out KeyCode key):
                    Input.keysDown.Add(key);
                    break;
                default: return Say("unknown command: " + line);
            }
            Frame();
            return !quit;
        }

        static bool Say(string text)
        {
            Out.WriteLine(text);
            return true;
        }

        /// <summary>Prints each object active in the hierarchy that shows something.</summary>
        public static void Show()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null)) Show(o);
            Out.WriteLine("--");
        }

        static void Show(GameObject o)
        {
            if (!o.activeSelf) return;
            foreach (Component c in o.components)
            {
                string line = c switch
                {
                    Text t when o.transform.parent?.GetComponent<Button>() == null =>
                        $"text {o.name} \"{t.text.Replace("\n", "\\n")}\" {t.color} at {(Vector2)o.transform.position}",
                    Button b => $"button {o.name} \"{b.label?.text}\"",
                    Slider s => $"slider {o.name} {s.value.ToString(CultureInfo.InvariantCulture)}",
                    Image i => $"image {o.name} {i.sprite?.ToString() ?? "none"} at {(Vector2)o.transform.position}",
                    RawImage r => $"image {o.name} {r.texture?.ToString() ?? "none"}",
                    Renderer r => $"renderer {o.name} {r.sharedMaterial?.name} at {o.transform.position}",
                    AudioSource a when a.isPlaying => $"audio {a.clip.name} volume {a.volume.ToString("F2", CultureInfo.InvariantCulture)}",
                    ParticleSystem p when p.isPlaying => $"particles {o.name}",
                    _ => null
                };
                if (line != null) Out.WriteLine(line);
            }
            foreach (Transform child in o.transform.children.ToList()) Show(child.gameObject);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>The fixed step inside FixedUpdate, the frame's time elsewhere.</summary>
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
    }

    public enum KeyCode { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape, Return }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>The left mouse button, up to two touches and key presses, as the typed commands set them.</summary>
    public static class Input
    {
        internal static bool mouseHeld;
        internal static Touch[] touches = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void Release()
        {
            mouseHeld = false;
            touches = new Touch[0];
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 43 }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        /// <summary>Project settings, set by the start.</summary>
        public static string productName { get; set; } = "";
        public static string version { get; set; } = "";
        public static string companyName { get; set; } = "";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;

        /// <summary>The language of the process's culture (LANG).</summary>
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "en" => SystemLanguage.English,
            "ru" => SystemLanguage.Russian,
            _ => SystemLanguage.Unknown
        };

        public static void OpenURL(string url) => Engine.Out.WriteLine("OpenURL " + url);
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        /// <summary>Appends to Player.log in the data folder, as a Unity player does.</summary>
        public static void Log(object message) =>
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), message + Environment.NewLine);

        /// <summary>As a Unity player does, a script's exception is logged and the game goes on; it is told on stderr too.</summary>
        public static void LogException(Exception exception)
        {
            Log(exception);
            Console.Error.WriteLine(exception.Message);
        }
    }

    /// <summary>Kept in the file "prefs" in the data folder; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string File => Path.Combine(Application.persistentDataPath, "prefs");

        internal static void Load()
        {
            values.Clear();
            if (System.IO.File.Exists(File))
                foreach (string[] kv in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(kv => kv.Length == 2))
                    values[kv[0]] = kv[1];
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetFloat(string key, float value) => values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static float GetFloat(string key) => values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
        public static int GetInt(string key) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(kv => kv.Key + "\t" + kv.Value));
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>Reads and writes the public fields of [Serializable] classes as JSON.</summary>
    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    /// <summary>Unity's cache of downloaded asset bundles; this player downloads none.</summary>
    public static class Caching
    {
        public static bool CleanCache() => true;
    }
}
