// Stand-in for UnityEngine's AssetBundle: a zip archive whose entries are assets in the formats of Resources/.
//
// Format: each zip entry is one asset file (`.prefab`, `.txt`, `.png`, ...), loaded like a file under
// Resources/. The main bundle also holds an entry named `AssetBundleManifest` (any extension) in the
// text format that AssetBundleManifest reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private class Entry
        {
            public string path;
            public byte[] bytes;
            public Object asset;
        }

        private List<Entry> m_Entries = new List<Entry>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null)
            {
                Debug.LogError("AssetBundle.LoadFromMemory: no data");
                return null;
            }
            // Nothing tracks loaded bundles in this stub, so the same data loads again as a second
            // bundle; Unity logs an error and returns null for a bundle that is already loaded.
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry zipEntry in zip.Entries)
                    {
                        if (zipEntry.FullName.EndsWith("/"))
                        {
                            continue;
                        }
                        Entry entry = new Entry();
                        entry.path = zipEntry.FullName;
                        using (Stream stream = zipEntry.Open())
                        {
                            MemoryStream copy = new MemoryStream();
                            stream.CopyTo(copy);
                            entry.bytes = copy.ToArray();
                        }
                        bundle.m_Entries.Add(entry);
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("AssetBundle: the data is not a valid AssetBundle");
                return null;
            }
            return bundle;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return LoadFromMemory(File.ReadAllBytes(path));
        }

        // By the entry's path or file name, with or without extension, in any case.
        public Object LoadAsset(string name)
        {
            foreach (Entry entry in m_Entries)
            {
                if (Matches(entry.path, name))
                {
                    return Load(entry);
                }
            }
            return null;
        }

        public Object[] LoadAllAssets()
        {
            List<Object> assets = new List<Object>();
            foreach (Entry entry in m_Entries)
            {
                Object asset = Load(entry);
                if (asset != null)
                {
                    assets.Add(asset);
                }
            }
            return assets.ToArray();
        }

        public string[] GetAllAssetNames()
        {
            string[] names = new string[m_Entries.Count];
            for (int i = 0; i < names.Length; i++)
            {
                // Paths come back as the zip stores them, with their case kept; Unity gives
                // lowercase asset paths.
                names[i] = m_Entries[i].path;
            }
            return names;
        }

        // The bundle's contents go; assets already loaded stay unless asked to go too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Entry entry in m_Entries)
                {
                    if (entry.asset != null)
                    {
                        Destroy(entry.asset);
                    }
                }
            }
            m_Entries = new List<Entry>();
        }

        private static bool Matches(string path, string name)
        {
            // A null name matches no entry, so LoadAsset gives null in this stub, unlike Unity,
            // which throws on a null name.
            if (name == null)
            {
                return false;
            }
            string file = Path.GetFileName(path);
            return Same(path, name) || Same(StripExtension(path), name)
                || Same(file, name) || Same(Path.GetFileNameWithoutExtension(file), name);
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string StripExtension(string path)
        {
            string ext = Path.GetExtension(path);
            return path.Substring(0, path.Length - ext.Length);
        }

        private static Object Load(Entry entry)
        {
            if (entry.asset != null)
            {
                return entry.asset;
            }
            string name = Path.GetFileNameWithoutExtension(entry.path);
            if (name == "AssetBundleManifest")
            {
                entry.asset = AssetBundleManifest.Read(System.Text.Encoding.UTF8.GetString(entry.bytes));
            }
            else
            {
                entry.asset = AssetFiles.Load(name, Path.GetExtension(entry.path), entry.bytes, typeof(Object));
            }
            return entry.asset;
        }
    }
}
