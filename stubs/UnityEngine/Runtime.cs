// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, saved preferences, resources and
// scenes, fed by the host (EngineHost).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60;
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, Escape, LeftArrow, RightArrow, DownArrow, C }

    public static class Input
    {
        internal static bool held, wasHeld;
        internal static KeyCode key;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is ever reported, while Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode k) => k == key;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 and 420 dpi, whereas Unity reports the device's own
        /// values.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420;
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, Portuguese = 28, Russian = 30, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        internal static bool quitRequested;
        /// <summary>
        /// isEditor is always false and platform always Android, whereas Unity reports where the
        /// player really runs.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; internal set; }
        public static void Quit() { quitRequested = true; Console.WriteLine("[application] quit"); }
        public static void OpenURL(string url) => Console.WriteLine("[application] open " + url);

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "fr": return SystemLanguage.French;
                    case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": return SystemLanguage.English;
                    default: return culture.Equals(CultureInfo.InvariantCulture) ? SystemLanguage.English : SystemLanguage.Unknown;
                }
            }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the megabytes the .NET garbage collector may use, not the device RAM that Unity
        /// reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) { }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Saved in a file in persistentDataPath, written at each change, so the values survive a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        internal static void Reload() => values = null;

        static void Set(string key, string value)
        {
            Values[key] = value;
            System.IO.File.WriteAllLines(File, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        /// <summary>A TextAsset is read from the file Resources/path.* beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset)) return Load(path) as T;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = System.IO.File.ReadAllText(file) } as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>Scenes are registered by the host in build order; a load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int active = -1, pending = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        /// <summary>
        /// An unknown name sets pending to -1, so nothing loads and no error is logged, unlike
        /// Unity, which logs that the scene cannot be loaded.
        /// </summary>
        public static void LoadScene(string sceneName) => pending = scenes.FindIndex(s => s.name == sceneName);
        /// <summary>
        /// The mode is ignored: LoadPending destroys the old root objects either way, unlike an
        /// Additive load in Unity, which keeps them.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => pending = sceneBuildIndex;

        internal static void Reset() { active = -1; pending = -1; }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            active = pending;
            pending = -1;
            foreach (var go in Engine.objects.Where(g => g.transform.parent == null && !g.persistent && !g.isAsset).ToList())
                Object.DestroyImmediate(go);
            Engine.Batch(scenes[active].build);
        }
    }
}
