// Stand-in for the Unity engine: only the members the game's scripts call. The host runs the
// frames (Frames.Run) with the game time it advances; coroutines resume on that time.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        public Transform transform { get; }
        public GameObject(string name = "GameObject") { this.name = name; transform = AddComponent<Transform>(); }
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            _components.Add(component);
            if (component is MonoBehaviour behaviour) Frames.awake(behaviour);
            return component;
        }
        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component { }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Frames.resume(routine);
        internal void call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The player loop: Start before a behaviour's first frame, then the coroutines that are due.
    public static class Frames
    {
        public static float time;
        private static readonly List<MonoBehaviour> _unstarted = new List<MonoBehaviour>();
        private static readonly List<(IEnumerator routine, Func<bool> due)> _coroutines = new List<(IEnumerator, Func<bool>)>();

        internal static void awake(MonoBehaviour behaviour) { _unstarted.Add(behaviour); behaviour.call("Awake"); }

        internal static void resume(IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            object wait = routine.Current;
            float at = time + ((wait as WaitForSeconds)?.seconds ?? 0);
            // Only WaitForSeconds and WWW are waited on. Any other yielded value resumes on the
            // next frame, so a yielded nested IEnumerator is not run; Unity runs it and waits for
            // it to finish.
            _coroutines.Add((routine, wait is WWW www ? () => www.isDone : () => time >= at));
        }

        public static void Run(float delta_time)
        {
            time += delta_time;
            MonoBehaviour[] starting = _unstarted.ToArray();
            _unstarted.Clear();
            foreach (MonoBehaviour behaviour in starting) behaviour.call("Start");
            var waiting = _coroutines.ToArray();
            _coroutines.Clear();
            foreach (var c in waiting)
            {
                if (c.due()) resume(c.routine); else _coroutines.Add(c);
            }
        }

        // A new player: nothing left from the last one runs on.
        public static void Clear() { _unstarted.Clear(); _coroutines.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
        WebGLPlayer, TizenPlayer, PSP2, PS4, PSM, XboxOne, SamsungTVPlayer, WiiU, tvOS
    }

    public enum SystemLanguage { Arabic, English, Russian, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string bundleIdentifier = Assembly.GetEntryAssembly()?.GetName().Name;
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(new CultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName, out SystemLanguage language)
                ? language : SystemLanguage.Unknown;
        private static string _persistent_data_path =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), bundleIdentifier ?? "player");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistent_data_path); return _persistent_data_path; }
            // Settable here so each test run can use its own folder; in Unity this path is
            // read-only.
            set { _persistent_data_path = value; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Only #-prefixed hex is accepted here; colour names such as red, which Unity also
            // parses, give false.
            string hex = htmlString != null && htmlString.StartsWith("#") ? htmlString.Substring(1) : "";
            if (!hex.All(Uri.IsHexDigit) || (hex.Length != 3 && hex.Length != 6 && hex.Length != 8)) return false;
            if (hex.Length == 3) hex = string.Concat(hex.Select(c => new string(c, 2)));
            uint v = Convert.ToUInt32(hex.PadRight(8, 'F'), 16);
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    // Kept as key=value lines in a file under persistentDataPath, written at each Set.
    public static class PlayerPrefs
    {
        private static string path => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        private static Dictionary<string, string> read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        public static int GetInt(string key, int defaultValue = 0) => read().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        /// <summary>
        /// Unity holds values in memory until Save or quit; here each call rewrites the whole file
        /// at once.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var prefs = read();
            prefs[key] = value.ToString();
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Font : Object { }

    public static class Resources
    {
        // Resources/<path> with any extension, in the output folder.
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Returns an object that carries only the file's name; Unity would load the asset's
            // contents.
            return file == null ? null : new T { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();
        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Reads only the image's size and keeps no pixels, unlike Unity, which fills the texture
        /// with the decoded image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = StbImageSharp.ImageResult.FromMemory(data);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    /// <summary>
    /// Both ignore their arguments, so sprites here carry no rect or pivot.
    /// </summary>
    public struct Rect { public Rect(float x, float y, float width, float height) { } }
    public struct Vector2 { public Vector2(float x, float y) { } }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class WWW : UnityWebRequest
    {
        public WWW(string url) : base(url) { }
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
    }
}

namespace UnityEngine.Networking
{
    // An HTTP GET, started at once; done when the answer is in.
    public class UnityWebRequest
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly Task _get;
        protected byte[] data = Array.Empty<byte>();
        public string error { get; private set; }
        public bool isDone => _get.IsCompleted;
        /// <summary>
        /// The GET starts in the constructor; Unity's UnityWebRequest sends only when
        /// SendWebRequest is called.
        /// </summary>
        public UnityWebRequest(string url) { _get = get(url); }
        private async Task get(string url)
        {
            try
            {
                HttpResponseMessage response = await _client.GetAsync(url);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public Font font;
        public string text;
    }
}
