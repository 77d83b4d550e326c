// Stand-in for the Unity engine: PlayerPrefs, a key/value store saved to the file FilePath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string s_Path = "playerprefs.txt";
        static Dictionary<string, string> s_Data; // values are "i:", "f:" or "s:" prefixed

        public static string FilePath { get { return s_Path; } set { s_Path = value; s_Data = null; } }

        static Dictionary<string, string> Data
        {
            get
            {
                if (s_Data == null)
                    s_Data = File.Exists(s_Path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_Path)) : new Dictionary<string, string>();
                return s_Data;
            }
        }

        static string Get(string key, string kind) { return Data.TryGetValue(key, out var v) && v.StartsWith(kind) ? v.Substring(2) : null; }
        /// <summary>
        /// Each Set rewrites the whole file at once. Unity keeps changes in memory and writes them
        /// on Save or when the application quits.
        /// </summary>
        static void Set(string key, string value) { Data[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save() { File.WriteAllText(s_Path, JsonSerializer.Serialize(Data)); }
    }
}
