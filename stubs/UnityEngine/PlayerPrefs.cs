// Stand-in for Unity's PlayerPrefs (UnityEngine): key/value store kept in Engine.DataFolder/prefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        internal static Dictionary<string, JToken> s_prefs;

        static string FilePath { get { return Path.Combine(Engine.DataFolder, "prefs.json"); } }
        static Dictionary<string, JToken> Prefs
        {
            get
            {
                if (s_prefs == null)
                    s_prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) : new Dictionary<string, JToken>();
                return s_prefs;
            }
        }

        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out JToken v) && v.Type == JTokenType.Integer ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out JToken v) && v.Type == JTokenType.Float ? (float)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out JToken v) && v.Type == JTokenType.String ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); }
        /// <summary>
        /// Nothing reaches prefs.json except through this call; Unity also writes preferences by
        /// itself when the application quits, which this stub never does.
        /// </summary>
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented)); }
    }
}
