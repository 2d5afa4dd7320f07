// Stand-in for the Unity engine, not Unity's code: time, input, screen, logging, application facts,
// PlayerPrefs, Resources, WWW and the script attributes. Setters marked "host" are not Unity API: the
// host (a test or the example) sets what a device would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void Reset() { time = 0f; deltaTime = 0f; frameCount = 0; }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static bool s_down;
        static int s_downFrame = -1;
        static Touch s_touch;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 can read as down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && Time.frameCount == s_downFrame; }
        public static int touchCount { get; private set; }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return s_touch;
        }

        /// <summary>Host: the pointer's screen position and whether it is pressed; a press counts as down on the next frame.</summary>
        public static void SetPointer(Vector3 position, bool down)
        {
            if (down && !s_down) s_downFrame = Time.frameCount + 1;
            mousePosition = position;
            s_down = down;
        }

        /// <summary>Host: the first touch's screen position.</summary>
        public static void SetTouch(Vector2 position) { s_touch = new Touch { position = position }; touchCount = 1; }

        internal static void Reset() { s_down = false; s_downFrame = -1; s_touch = default(Touch); touchCount = 0; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;   // host
        public static int height { get; set; } = 768;   // host
        public static float dpi { get; set; } = 160f;   // host
        internal static void Reset() { width = 1024; height = 768; dpi = 160f; }
    }

    public static class Debug
    {
        /// <summary>Host: every line logged since the scene was reset, with its level.</summary>
        public static readonly List<string> Logs = new List<string>();
        public static bool isDebugBuild { get; set; } = true;   // host
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Host.Exceptions.Add(exception); Write("Exception", exception); }
        static void Write(string level, object message)
        {
            string line = level + ": " + message;
            Logs.Add(line);
            Console.WriteLine(line);
        }
        internal static void Reset() { Logs.Clear(); isDebugBuild = true; }
    }

    public enum RuntimePlatform { LinuxPlayer }

    public static class Application
    {
        public static bool isEditor { get; set; }   // host
        /// <summary>
        /// Always LinuxPlayer whatever the host runs on, unlike Unity, which reports the running
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant() + "-" + Environment.UserName; } }
    }

    /// <summary>Values kept in memory; Save writes them to the file at path (none by default), read back on the next run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_ints;
        public static string path { get; set; }   // host

        static Dictionary<string, int> Ints
        {
            get
            {
                if (s_ints != null) return s_ints;
                s_ints = new Dictionary<string, int>();
                if (path != null && File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int at = line.LastIndexOf('=');
                        if (at > 0 && int.TryParse(line.Substring(at + 1), out int v)) s_ints[line.Substring(0, at)] = v;
                    }
                return s_ints;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Ints[key] = value; }
        /// <summary>
        /// With no path set, Save does nothing and the values last only for this run, unlike Unity,
        /// which writes them to the device's store.
        /// </summary>
        public static void Save() { if (path != null) File.WriteAllLines(path, Ints.Select(p => p.Key + "=" + p.Value)); }
        internal static void Reset() { s_ints = null; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Assets under a Resources folder beside the program. A text asset is read from its file; sound is
    /// missing art, so an audio clip is a blank placeholder named by its path, ClipLength seconds long.
    /// </summary>
    public static class Resources
    {
        public static float ClipLength = 2f;

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(AudioClip)) return new AudioClip { name = path, length = ClipLength };
            // Only AudioClip and TextAsset load here; any other type gives null, unlike Unity,
            // which loads any asset type.
            if (type != typeof(TextAsset)) return null;
            string file = Directory.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)))
                ? Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Loads at once and is done before it returns; in Unity the request finishes on a
            // later frame.
            return new ResourceRequest { asset = Load<T>(path), isDone = true };
        }

        /// <summary>
        /// Frees nothing and reports done at once; Unity unloads unreferenced assets over later
        /// frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>A real HTTP GET run in the background; the standard proxy settings apply.</summary>
    public class WWW
    {
        volatile bool m_done;
        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.Message; }
                m_done = true;
            });
        }
        public string url { get; private set; }
        public bool isDone { get { return m_done; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, NotEditable = 8 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public sealed class NotConvertedAttribute : Attribute { }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_type;
        public RequireComponent(Type requiredComponent) { m_type = requiredComponent; }
    }
}
