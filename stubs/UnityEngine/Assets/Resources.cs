// Stand-in for UnityEngine's Resources: loads assets by name from <dataPath>/Resources through AssetFiles, one asset per path and type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        /// <summary>
        /// Not part of Unity's API: it empties the cache so later loads read the files again, then
        /// calls AssetFiles.Reset.
        /// </summary>
        internal static void Reset()
        {
            lock (s_Cache)
            {
                s_Cache.Clear();
            }
            AssetFiles.Reset();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Type wanted = systemTypeInstance ?? typeof(Object);
            string file = FindFile(path, wanted);
            if (file == null)
            {
                return null;
            }
            string key = file + "|" + AssetFiles.Kind(Path.GetExtension(file), wanted);
            Object asset;
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(key, out asset) || Object.IsNull(asset))
                {
                    // Unity reads these assets from data packed into the build; here each cache
                    // miss reads the file from disk.
                    asset = AssetFiles.Load(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), wanted);
                    s_Cache[key] = asset;
                }
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(wanted))
            {
                return go.GetComponent(wanted);
            }
            return wanted.IsInstanceOfType(asset) ? asset : null;
        }

        // <dataPath>/Resources/<path>.<ext>; with several extensions, one that gives the wanted type.
        private static string FindFile(string path, Type wanted)
        {
            string relative = path.Replace('\\', '/').Trim('/');
            string full = Path.Combine(Application.dataPath, "Resources", relative);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string fallback = null;
            foreach (string file in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != name || file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (AssetFiles.CanGive(Path.GetExtension(file), wanted))
                {
                    return file;
                }
                fallback = fallback ?? file;
            }
            return wanted == typeof(Object) ? fallback : null;
        }
    }
}
