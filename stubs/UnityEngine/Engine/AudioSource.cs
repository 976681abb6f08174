// Part of the stand-in for the Unity engine: AudioSource (state only; plays no sound). isPlaying stays
// true from Play until Stop or Pause, or for the clip's length when the clip has one and does not loop.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private bool m_Playing;
        private float m_StartTime;
        private float m_PausedAt;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value; }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public float time
        {
            get { return m_Playing ? Time.time - m_StartTime : m_PausedAt; }
            set
            {
                m_PausedAt = value;
                m_StartTime = Time.time - value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing)
                    return false;
                if (!loop && clip != null && clip.length > 0f && Time.time - m_StartTime >= clip.length)
                    m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            m_StartTime = Time.time - m_PausedAt;
            m_Playing = true;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void Pause()
        {
            if (m_Playing)
                m_PausedAt = Time.time - m_StartTime;
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_PausedAt = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
