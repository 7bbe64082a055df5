// Stand-in for QFramework's SerializeHelper: JSON files and strings through Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace QFramework
{
    public static class SerializeHelper
    {
        public static string ToJson<T>(this T obj) where T : class
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        // A missing file gives the type's default.
        public static T LoadJson<T>(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("SerializeHelper: no file " + path);
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        public static void SaveJson<T>(T obj, string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, JsonConvert.SerializeObject(obj));
        }
    }
}
