// Stands in for Unity: Debug, Application, PlayerPrefs, the microphone list, the old Input keys, attributes and UnityAction.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Writes to standard output with a prefix for warnings, errors and exceptions, and drops
        /// the context object that Unity uses to highlight the sender.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public static class Application
    {
        private static string dataPath;

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed at true, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>
        /// Settable here, unlike Unity's read-only property; GAME_DATA_DIR wins over a folder under
        /// local application data.
        /// </summary>
        public static string persistentDataPath
        {
            get => dataPath ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CourtGame");
            set => dataPath = value;
        }

        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            EngineLoop.QuitRequested = true;
        }

        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values));
        }

        /// <summary>
        /// Each write saves the whole file at once, whereas Unity holds changes in memory until
        /// Save or quit.
        /// </summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }
    }

    public static class Microphone
    {
        /// <summary>
        /// Device names come from the MICROPHONES variable split on semicolons, not from real
        /// hardware as in Unity.
        /// </summary>
        public static string[] devices => (Environment.GetEnvironmentVariable("MICROPHONES") ?? "Default Microphone").Split(';');
    }

    public enum KeyCode { None, Return, UpArrow, DownArrow }

    /// <summary>
    /// Keys come only from PressKey and ReleaseKey, queued until NextFrame, whereas Unity reads the
    /// keyboard.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static void PressKey(KeyCode key) => queued.Add((key, true));
        public static void ReleaseKey(KeyCode key) => queued.Add((key, false));

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var (key, press) in queued)
            {
                if (press && held.Add(key)) down.Add(key);
                if (!press && held.Remove(key)) up.Add(key);
            }
            queued.Clear();
        }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }

        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad)
        {
            this.loadType = loadType;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
        public MultilineAttribute(int lines = 3) { }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}
