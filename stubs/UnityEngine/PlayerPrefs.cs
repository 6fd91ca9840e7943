// Stand-in for UnityEngine.PlayerPrefs: the keys and values live in a JSON file, written on every change.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        public static string path = "playerprefs.json";
        static JObject prefs;
        static string loadedFrom;

        static JObject Prefs
        {
            get
            {
                // Reloads whenever path changes, so a test can point it at a fresh file; Unity has
                // no settable path.
                if (prefs == null || loadedFrom != path)
                {
                    prefs = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                    loadedFrom = path;
                }
                return prefs;
            }
        }

        static void Set(string key, JValue value)
        {
            Prefs[key] = value;
            Save();
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key) => Prefs[key] is JValue { Type: JTokenType.String } v ? (string)v : "";
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static float GetFloat(string key, float defaultValue) => Prefs[key] is JValue { Type: JTokenType.Float } v ? (float)v : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));
        public static void Save() => File.WriteAllText(path, Prefs.ToString());
    }
}
