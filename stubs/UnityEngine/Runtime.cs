// Stand-in for the Unity engine (not rebuilt): time, input, application, screen, player prefs, resources, logging and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The stand-in's clock: a fixed step a frame.</summary>
        public const float Step = 1f / 30f;
        public static float time { get; private set; }
        public static float deltaTime { get { return Step; } }
        /// <summary>
        /// Returns the stepped game clock in this stub, unlike Unity, which returns wall-clock
        /// seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        internal static void Advance() { time += Step; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>The host gives the input: a key or button pressed goes down for one frame and up the next.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static readonly Queue<KeyCode> queued = new Queue<KeyCode>();
        public static Vector3 mousePosition;

        /// <summary>The host's call: the key goes down in the next frame and up in the one after.</summary>
        public static void Press(KeyCode key) { queued.Enqueue(key); }

        internal static void BeginFrame()
        {
            foreach (KeyCode k in down) { held.Remove(k); up.Add(k); }
            down.Clear();
            while (queued.Count > 0) { KeyCode k = queued.Dequeue(); down.Add(k); held.Add(k); }
        }
        internal static void EndFrame() { up.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        private static string Base { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".scenario-creator"); } }
        private static string Folder(string name) { string p = Path.Combine(Base, name); Directory.CreateDirectory(p); return p; }
        /// <summary>
        /// Points into a folder under the user's home, created on first read, unlike Unity, where
        /// it is the game's own data folder.
        /// </summary>
        public static string dataPath { get { return Folder("data"); } }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only sets a flag for the host to read in this stub, unlike Unity, which closes the
        /// application.
        /// </summary>
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// Prints the address in this stub, unlike Unity, which opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions
        {
            // A fixed list in this stub, unlike Unity, which reports the display's own modes.
            get { return new[] { Res(800, 600), Res(1024, 768), Res(1280, 720), Res(1366, 768), Res(1600, 900), Res(1920, 1080) }; }
        }
        private static Resolution Res(int w, int h) { return new Resolution { width = w, height = h }; }
        /// <summary>
        /// Only stores the values in this stub, unlike Unity, which resizes the window or display.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    /// <summary>Kept in a file under the home folder, written at each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }
        private static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value))); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { string v; return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    /// <summary>Reads the program's Resources folder (src/Resources, copied beside the program).</summary>
    public static class Resources
    {
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        private static string Locate(string path)
        {
            string full = Path.Combine(Root, path);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string file = Locate(path);
            if (file == null) return null;
            byte[] data = File.ReadAllBytes(file);
            Object result;
            if (type == typeof(Texture2D) || type == typeof(Texture) || (type == typeof(Object) && file.EndsWith(".png")))
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                result = tex;
            }
            else result = new TextAsset(data);
            result.name = Path.GetFileNameWithoutExtension(file);
            return type.IsInstanceOfType(result) ? result : null;
        }
    }

    public static class Debug
    {
        /// <summary>Each error logged (exceptions included), so a host or test can see that none happened.</summary>
        public static readonly List<string> errors = new List<string>();
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { errors.Add(Convert.ToString(message)); Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { LogError(e); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        // No renderer stands behind this stand-in: the graphics device is reported as absent.
        public static string graphicsDeviceName { get { return "none"; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsPixelFillrate { get { return 0; } }
        /// <summary>
        /// A fixed value in this stub, unlike Unity, which reports the graphics device's limit.
        /// </summary>
        public static int maxTextureSize { get { return 16384; } }
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing and never reports a click in this stub, unlike Unity, which draws the
        /// button and returns true when it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
