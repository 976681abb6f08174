// Part of the stand-in for the Unity engine: MovieTexture (state only; no frames, no sound).
using System;

namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        private bool m_Playing;
        private AudioClip m_Audio;
        private readonly Func<bool> m_Loaded;

        internal MovieTexture(Func<bool> loaded)
        {
            m_Loaded = loaded;
        }

        /// Ready once its download has ended without an error (nothing is decoded).
        public bool isReadyToPlay
        {
            get { return m_Loaded(); }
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
