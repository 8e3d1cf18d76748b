// Stand-in for Unity's API (UnityEngine, UnityEngine.SceneManagement): the log, JsonUtility,
// Application, PlayerPrefs and SceneManager. The player takes up Quit and LoadScene at the end of
// the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Log and LogError both print just the message to standard error, whereas Unity keeps them
        /// apart as log and error entries with a stack trace.
        /// </summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Public fields, as Unity's serializer writes them.
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes public properties and dictionaries, which Unity's
        /// JsonUtility leaves out.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Application
    {
        internal static bool quitting;

        public static string persistentDataPath { get; internal set; }

        public static void Quit()
        {
            quitting = true;
        }
    }

    // Kept in prefs.json in the data folder: read on every call, written on every change.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static string file => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Store load() => File.Exists(file) ? JsonUtility.FromJson<Store>(File.ReadAllText(file)) : new Store();

        static void save(Store prefs)
        {
            File.WriteAllText(file, JsonUtility.ToJson(prefs));
        }

        public static int GetInt(string key, int defaultValue) => load().ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static string GetString(string key, string defaultValue) => load().strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Store prefs = load();
            prefs.ints[key] = value;
            save(prefs);
        }

        public static void SetString(string key, string value)
        {
            Store prefs = load();
            prefs.strings[key] = value;
            save(prefs);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static int? pending;

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }
    }
}
