// Stand-in for UnityEngine's LayerMask: layer names read from Resources/ProjectSettings/Layers.txt (lines "8 SameBall").
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static Dictionary<string, int> s_Layers;

        internal static void Reset()
        {
            s_Layers = null;
        }

        private static Dictionary<string, int> Layers()
        {
            if (s_Layers != null)
            {
                return s_Layers;
            }
            // Only the names the file lists resolve, so a missing file, or one without the
            // built-in layers, makes names like Default give -1, whereas Unity always knows its
            // built-in layers.
            Dictionary<string, int> layers = new Dictionary<string, int>();
            string file = Path.Combine(Application.dataPath, "Resources", "ProjectSettings", "Layers.txt");
            if (File.Exists(file))
            {
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    int space = line.IndexOf(' ');
                    int index;
                    if (space > 0 && int.TryParse(line.Substring(0, space), out index) && index >= 0 && index < 32)
                    {
                        layers[line.Substring(space + 1).Trim()] = index;
                    }
                }
            }
            else
            {
                Debug.LogWarning("LayerMask: no layer settings at " + file);
            }
            s_Layers = layers;
            return layers;
        }

        public static int NameToLayer(string layerName)
        {
            int index;
            return layerName != null && Layers().TryGetValue(layerName, out index) ? index : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int index = NameToLayer(layerName);
                if (index >= 0)
                {
                    mask |= 1 << index;
                }
            }
            return mask;
        }
    }
}
