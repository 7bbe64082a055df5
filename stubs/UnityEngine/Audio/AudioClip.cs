// Stand-in for UnityEngine's AudioClip: a named sound of a known length in seconds; no samples are kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }
}
