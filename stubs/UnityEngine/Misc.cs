// Engine stand-in: saved prefs, resources, assets, audio, camera, screen, input, scenes, and the phone's neutral Android/WWW/screenshot services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates engine services with plain files and fixed values: prefs are kept in a dictionary
    /// and written as tab-separated lines, resources are read from a Resources folder beside the
    /// program, and screen, input, web and scene calls give fixed answers or record the request.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath => string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        // One line a key: type (i, f, s), key, value, separated by tabs.
        public static void Save()
        {
            if (FilePath == null) return;
            var sb = new StringBuilder();
            foreach (var kv in values.OrderBy(kv => kv.Key, StringComparer.Ordinal))
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(val)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Load()
        {
            values.Clear();
            if (FilePath == null || !File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unesc(p[1]), val = Unesc(p[2]);
                values[key] = p[0] == "i" ? int.Parse(val, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(val, CultureInfo.InvariantCulture) : (object)val;
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() => text;
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Always a black image of the texture's size, unlike Unity, which encodes the texture's
        /// pixels.
        /// </summary>
        public byte[] EncodeToPNG() => Png.Blank(width, height);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// Empty body: no sound is played, unlike Unity.
        /// </summary>
        public void Play() { }
    }

    public sealed class LineRenderer : Behaviour
    {
        List<Vector3> points = new List<Vector3>();
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public int positionCount
        {
            get => points.Count;
            set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        internal override void AfterClone() => points = new List<Vector3>(points);
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// Returns the point unchanged, unlike Unity, which maps screen pixels through the camera
        /// into the world.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var t = systemTypeInstance ?? typeof(Object);
            if (t.IsAssignableFrom(typeof(GameObject)) && Engine.prefabBuilders.ContainsKey(path)) return Engine.Prefab(path);
            foreach (var ext in Extensions(t))
            {
                var o = LoadFile(path, ext);
                if (o != null) return o;
            }
            return null;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            var exts = Extensions(systemTypeInstance ?? typeof(Object)).ToArray();
            return Directory.GetFiles(dir)
                .Where(f => exts.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .Select(f => Path.GetFileNameWithoutExtension(f)).Distinct().OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load(path.TrimEnd('/') + "/" + n, systemTypeInstance)).Where(o => o != null).ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        static IEnumerable<string> Extensions(Type t)
        {
            if (t.IsAssignableFrom(typeof(TextAsset))) yield return ".txt";
            if (t.IsAssignableFrom(typeof(Sprite))) yield return ".png";
            if (t.IsAssignableFrom(typeof(AudioClip))) yield return ".wav";
        }

        static Object LoadFile(string path, string ext)
        {
            string key = path + ext;
            if (cache.TryGetValue(key, out var o)) return o;
            string file = Path.Combine(Root, path + ext);
            if (!File.Exists(file)) return null;
            string name = Path.GetFileName(path);
            if (ext == ".txt") o = new TextAsset { name = name, text = File.ReadAllText(file) };
            else if (ext == ".png")
            {
                var (w, h) = Png.Size(File.ReadAllBytes(file));
                o = new Sprite { name = name, texture = new Texture2D(w, h) { name = name } };
            }
            else o = new AudioClip { name = name, length = Wav.Length(File.ReadAllBytes(file)) };
            return cache[key] = o;
        }
    }

    static class Png
    {
        public static (int, int) Size(byte[] b) => b.Length < 24 ? (0, 0) : (Be(b, 16), Be(b, 20));
        static int Be(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        // A black RGB image of the given size.
        public static byte[] Blank(int w, int h)
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + 3 * Math.Max(w, 0)];
                for (int y = 0; y < h; y++) z.Write(row);
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            Put(c, 0, (int)~crc);
            s.Write(c);
        }
    }

    static class Wav
    {
        // Seconds of sound: the data chunk's size over the fmt chunk's bytes per second.
        public static float Length(byte[] b)
        {
            int byteRate = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0;
                i += 8 + size + (size & 1);
            }
            return 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; internal set; } = "";
        /// <summary>
        /// Always game, and OpenURL only writes a line to Engine.Out instead of opening the address
        /// as Unity does.
        /// </summary>
        public static string productName => "game";
        public static void OpenURL(string url) => Engine.Out.WriteLine("OpenURL " + url);
    }

    public static class Input
    {
        internal static bool held, down, up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 can report a press here, and every other button always gives false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal bool done;
        public bool allowSceneActivation { get; set; } = true;
        public float progress => done ? 1 : 0.9f;
        public bool isDone => done;
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            // Writes a black PNG of the fixed screen size, not the rendered frame that Unity
            // captures.
            File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
        }
    }

    public class WWW
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
        }
        public bool isDone => true;
        public byte[] bytes { get; } = new byte[0];
        public Texture2D texture
        {
            get { var (w, h) = Png.Size(bytes); return new Texture2D(w, h) { name = "" }; }
        }
        public void Dispose() { }
    }

    // The phone's Java side: every call answers a neutral value and does nothing.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Neutral<T>();
        public T CallStatic<T>(string methodName, params object[] args) => Neutral<T>();
        public T GetStatic<T>(string fieldName) => Neutral<T>();
        static T Neutral<T>()
        {
            var t = typeof(T);
            if (t == typeof(string)) return (T)(object)"";
            if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
            if (t == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("");
            if (t == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("");
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.asyncLoad = new AsyncOperation { scene = sceneName };
    }
}
