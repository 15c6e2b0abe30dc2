// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application's log event, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Application.Raise(message, LogType.Log); }
        public static void LogWarning(object message) { Application.Raise(message, LogType.Warning); }
        public static void LogError(object message) { Application.Raise(message, LogType.Error); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Raise(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            logMessageReceived?.Invoke(text, "", type);
        }

        internal static void ClearLogHandlers() { logMessageReceived = null; }
    }

    public static class Resources
    {
        /// <summary>Finds Resources/path.* in the build output; a placeholder file loads as a blank prefab named after it.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, name + ".*").Length == 0) return null;
            return Host.Prefab(new GameObject(name));
        }
    }

    /// <summary>Kept in a file in the user's data folder, one for each program; Save writes it, first use reads it.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "unity3d", Assembly.GetEntryAssembly()?.GetName().Name ?? "Player", "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                            if (line.Contains('\t')) values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string value) ? value : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }
}
