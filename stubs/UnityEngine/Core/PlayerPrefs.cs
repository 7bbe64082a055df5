// Stand-in for UnityEngine's PlayerPrefs: key/value pairs kept in PlayerPrefs.json under persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_File;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null || s_File != FilePath())
                {
                    Reload();
                }
                return s_Values;
            }
        }

        private static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        }

        internal static void Reload()
        {
            s_File = FilePath();
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(s_File))
            {
                return;
            }
            JObject json = JObject.Parse(File.ReadAllText(s_File));
            foreach (KeyValuePair<string, JToken> pair in json)
            {
                JToken token = pair.Value;
                if (token.Type == JTokenType.Integer)
                {
                    s_Values[pair.Key] = token.Value<int>();
                }
                else
                {
                    s_Values[pair.Key] = token.Value<string>();
                }
            }
        }

        // Every key with its value, sorted by key (the host's `prefs` command lists them).
        public static IEnumerable<KeyValuePair<string, object>> All
        {
            get
            {
                List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>(Values);
                list.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
                return list;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Each Set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            if (Values.TryGetValue(key, out value) && value is T)
            {
                return (T)value;
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            JObject json = new JObject();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                json[pair.Key] = JToken.FromObject(pair.Value);
            }
            File.WriteAllText(s_File, json.ToString(Formatting.Indented));
        }
    }
}
