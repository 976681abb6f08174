// Part of the stand-in for the Unity engine: AudioSource (state only; plays no sound). time runs from
// Play until Stop or Pause.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartTime;
        private float m_PausedAt;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float time
        {
            get { return m_Playing ? Time.time - m_StartTime : m_PausedAt; }
            set
            {
                m_PausedAt = value;
                m_StartTime = Time.time - value;
            }
        }

        public void Play()
        {
            m_StartTime = Time.time - m_PausedAt;
            m_Playing = true;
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
    }
}
