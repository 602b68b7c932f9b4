// Stand-in for the Unity engine (UnityEngine.CoreModule): Time, Input, Screen, Application, SystemInfo, PlayerPrefs (kept in a
// file in the data folder), Debug, Resources (text assets from src/Resources, blank placeholders for the other assets),
// the asset classes and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// realtimeSinceStartup is the sum of the steps given to Advance, so it moves only between
        /// frames, unlike Unity, which reads the real clock and also changes within a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount => Engine.FrameCount;
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>No touches, keys or clicks unless the caller feeds them (Press/Release/Move are the stand-in's own).</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static readonly List<Touch> touchList = new List<Touch>();
        public static int touchCount => touchList.Count;
        public static bool GetMouseButtonDown(int b) => down[b];
        public static bool GetMouseButtonUp(int b) => up[b];
        /// <summary>
        /// GetKey is true only until the next EndFrame, which clears keys, so a pressed key counts
        /// as held for one frame, unlike Unity, where GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode k) => keys.Contains(k);

        public static void PressMouse(Vector3 at, int button = 0) { mousePosition = at; held[button] = true; down[button] = true; }
        public static void MoveMouse(Vector3 to) => mousePosition = to;
        public static void ReleaseMouse(Vector3 at, int button = 0) { mousePosition = at; held[button] = false; up[button] = true; }
        /// <summary>Holds a key down for the next frame.</summary>
        public static void PressKey(KeyCode k) { keys.Add(k); keysDown.Add(k); }
        internal static void EndFrame()
        {
            Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
            keys.Clear(); keysDown.Clear();
        }
        internal static void Reset() { EndFrame(); Array.Clear(held, 0, 3); touchList.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed, settable fields here, unlike Unity, where width, height
        /// and dpi are read-only and report the actual display.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 320f;
        public static bool fullScreen = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum SystemLanguage { Korean = 23, English = 10, Japanese = 22, Chinese = 6, Unknown = 43 }

    public static class Application
    {
        public static string persistentDataPath => Engine.DataPath;
        public static string dataPath => Engine.DataPath;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        public static string version = "1.0";
        public static bool isPlaying => true;
        /// <summary>The URLs the game asked to open (the stand-in opens nothing).</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) { OpenedURLs.Add(url); Engine.Write("Application.OpenURL " + url); }
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; Engine.Write("Application.Quit"); Engine.Quit(); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Engine.LoadScene(name, true);
        public static void LoadLevel(string name) => Engine.LoadScene(name, false);
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Handheld;
        public static string deviceUniqueIdentifier = "stand-in-device-0001";
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    /// <summary>Kept in PlayerPrefs.txt in the data folder, written through on every change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string File => Path.Combine(Engine.DataPath, "PlayerPrefs.txt");

        internal static void Reload()
        {
            values.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (var line in System.IO.File.ReadAllLines(File))
            {
                var p = line.Split('\t');
                if (p.Length < 3) continue;
                var key = Unescape(p[1]); var v = Unescape(p[2]);
                values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t')
                  .Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            System.IO.File.WriteAllText(File, sb.ToString());
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); Save(); }
        /// <summary>
        /// Each setter rewrites the whole file through Save at once, unlike Unity, which keeps
        /// changes in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }


    public static class Debug
    {
        public static void Log(object message) => Engine.Write(Convert.ToString(message, CultureInfo.InvariantCulture));
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Engine.Write("Error: " + message);
    }

    // ---- assets ----
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
        public byte[] bytes => Encoding.UTF8.GetBytes(text);
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }
    public enum TextureWrapMode { Repeat, Clamp }
    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
        public TextureWrapMode wrapMode;
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGB = 3, RGBA = 4 }
    public class Texture2D : Texture
    {
        byte[] data = Array.Empty<byte>();
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// ReadPixels and Apply do nothing and data is never filled, so EncodeToPNG gives the same
        /// fixed 8-byte array for every texture, unlike Unity, which encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG() => data.Length > 0 ? data : new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
    }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        /// <summary>
        /// Create allocates nothing and always gives true, and Graphics.Blit copies nothing, unlike
        /// Unity.
        /// </summary>
        public bool Create() => true;
    }
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }
    public class TouchScreenKeyboard { }
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// pivot and pixelsPerUnit are ignored here, unlike Unity, which keeps them in the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }
    public class AudioClip : Object
    {
        public float length = 1f;
    }
    public class Font : Object { }
    public class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name, unlike Unity, which gives null when no shader of that
        /// name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        internal Material() { }
    }
    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() => cache.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// A path with no file still gives a placeholder GameObject or a blank asset, and only a
        /// missing text asset gives null, unlike Unity, which gives null whenever nothing is found
        /// at the path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) type = TextFile(path) != null ? typeof(TextAsset) : typeof(GameObject);
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            Object result;
            if (type == typeof(TextAsset))
            {
                var file = TextFile(path);
                if (file == null) return null;
                result = new TextAsset(System.IO.File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = Prefab(path);
                result = type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            else result = Blank(type, System.IO.Path.GetFileName(path));
            return cache[(path, type)] = result;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = System.IO.Path.Combine(Engine.ResourcesPath, path);
            // Only TextAsset files are listed; any other type gives an empty array here, unlike
            // Unity, which loads every asset of that type in the folder.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(path.TrimEnd('/') + "/" + System.IO.Path.GetFileNameWithoutExtension(f))).Where(x => x != null).ToArray();
        }

        static string TextFile(string path)
        {
            var full = System.IO.Path.Combine(Engine.ResourcesPath, path);
            var dir = System.IO.Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, System.IO.Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        static GameObject Prefab(string path)
        {
            if (cache.TryGetValue((path, typeof(GameObject)), out var hit) && hit) return (GameObject)hit;
            var go = new GameObject(System.IO.Path.GetFileName(path), true) { placeholder = true };
            cache[(path, typeof(GameObject))] = go;
            return go;
        }

        /// <summary>A blank asset of a kind that has no file here (sprite, clip, texture, font, material…).</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(RenderTexture)) return new RenderTexture(4, 4, 0) { name = name };
            if (type == typeof(Material)) return new Material() { name = name };
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene, buildIndex = Engine.BuildScenes.IndexOf(Engine.ActiveScene) };
        public static void LoadScene(string name) => Engine.LoadScene(name, false);
        public static void LoadScene(int index) => Engine.LoadScene(Engine.BuildScenes[index], false);
        public static AsyncOperation LoadSceneAsync(string name) => Engine.LoadScene(name, false);
        public static AsyncOperation LoadSceneAsync(int index) => Engine.LoadScene(Engine.BuildScenes[index], false);
    }
}
