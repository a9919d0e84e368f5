// Stand-in for UnityEngine.PlayerPrefs, kept in a JSON file under Application.persistentDataPath (written on
// Save), and for Application.persistentDataPath: UNITY_PERSISTENT_DATA_PATH, else a folder in the temp dir.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return Directory.CreateDirectory(string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "UnityStandIn") : path).FullName;
            }
        }
    }

    // Values are held as text with a type letter in front: "i5", "f0.5", "sname".
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values => values ??= System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();

        internal static void Reset() => values = null;

        private static string Get(string _key, char _type) => Values.TryGetValue(_key, out string v) && v[0] == _type ? v.Substring(1) : null;

        public static int GetInt(string key, int defaultValue) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key, float defaultValue) => Get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;

        public static void SetInt(string key, int value) => Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture);

        public static void SetFloat(string key, float value) => Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture);

        public static void SetString(string key, string value) => Values[key] = "s" + value;

        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Only Save writes the file; Unity also writes its prefs when the application quits.
        /// </summary>
        public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
    }
}
