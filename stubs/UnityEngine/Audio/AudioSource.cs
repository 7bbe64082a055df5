// Stand-in for UnityEngine's AudioSource: plays a clip in game time (unscaled, as audio ignores timeScale); no sound is made.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        // Playback is runtime state: a copy made by Instantiate starts silent.
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_StartTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(m_Clip, value))
                {
                    // Changing the clip stops the one that was playing.
                    m_Playing = false;
                }
                m_Clip = value;
            }
        }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        // Playing from Play until Stop, or until the clip's length has passed unless looping.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                if (!loop && Time.realtimeSinceStartup - m_StartTime >= m_Clip.length)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null)
            {
                return;
            }
            m_Playing = true;
            m_StartTime = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
