// Stand-in for UnityEngine.Audio's AudioMixerGroup: the sound manager imports this namespace; no mixer routing is used.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
