// Stand-in for UnityEngine's AssetBundleManifest: each bundle's hash and dependencies, read from the main bundle.
//
// Text format, one bundle a line (blank lines and lines starting with `#` skipped):
//     <bundle name> <hash: 32 hex digits> [<dependency bundle name> ...]
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub answers only GetAllDependencies and GetAssetBundleHash; Unity's
    /// AssetBundleManifest also offers GetAllAssetBundles and GetDirectDependencies, which have no
    /// counterpart here.
    /// </summary>
    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        internal static AssetBundleManifest Read(string text)
        {
            AssetBundleManifest manifest = new AssetBundleManifest();
            manifest.name = "AssetBundleManifest";
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string bundle = parts[0];
                manifest.m_Hashes[bundle] = parts.Length > 1 ? Hash128.Parse(parts[1]) : default(Hash128);
                string[] dependencies = new string[Math.Max(0, parts.Length - 2)];
                Array.Copy(parts, 2, dependencies, 0, dependencies.Length);
                manifest.m_Dependencies[bundle] = dependencies;
            }
            return manifest;
        }

        // Every bundle it needs, directly or through others; a dependency comes before those that
        // need it.
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> result = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            seen.Add(assetBundleName);
            Collect(assetBundleName, seen, result);
            return result.ToArray();
        }

        private void Collect(string bundle, HashSet<string> seen, List<string> result)
        {
            string[] dependencies;
            if (!m_Dependencies.TryGetValue(bundle, out dependencies))
            {
                return;
            }
            foreach (string dependency in dependencies)
            {
                if (seen.Add(dependency))
                {
                    Collect(dependency, seen, result);
                    result.Add(dependency);
                }
            }
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 hash;
            return m_Hashes.TryGetValue(assetBundleName, out hash) ? hash : default(Hash128);
        }
    }
}
