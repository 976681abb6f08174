// Part of the stand-in for the Unity engine: MovieTexture (state only; no frames, no sound).
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        private bool m_Playing;
        private AudioClip m_Audio;

        internal MovieTexture()
        {
        }

        /// Nothing streams: ready at once.
        public bool isReadyToPlay
        {
            get { return true; }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool loop { get; set; }

        public AudioClip audioClip
        {
            get
            {
                if (m_Audio == null)
                    m_Audio = new AudioClip();
                return m_Audio;
            }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
