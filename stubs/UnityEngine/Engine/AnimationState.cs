// Part of the stand-in for the Unity engine: AnimationState (the playing state of one clip of an Animation).
using System;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        private readonly Animation m_Animation;
        private AnimationClip m_Clip;
        private float m_Speed = 1f;
        private WrapMode m_WrapMode;

        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            m_Animation = animation;
            m_Clip = clip;
            this.name = name;
            m_WrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public string name { get; set; }

        public AnimationClip clip
        {
            get { return m_Clip; }
            internal set { m_Clip = value; }
        }

        /// True while the state plays.
        public bool enabled { get; set; }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// Seconds into the clip (it keeps growing for looping modes).
        public float time { get; set; }

        public float normalizedTime
        {
            get
            {
                float len = length;
                return len > 0f ? time / len : 0f;
            }
            set { time = value * length; }
        }

        public float length
        {
            get { return m_Clip != null ? m_Clip.length : 0f; }
        }

        public int layer { get; set; }

        internal Animation animation
        {
            get { return m_Animation; }
        }

        /// The wrap mode in force: the state's, else the Animation's, else Once.
        internal WrapMode EffectiveWrap
        {
            get
            {
                if (m_WrapMode != WrapMode.Default)
                    return m_WrapMode;
                if (m_Animation != null && m_Animation.wrapMode != WrapMode.Default)
                    return m_Animation.wrapMode;
                return WrapMode.Once;
            }
        }

        /// The time within the clip that the pose is taken at.
        internal float SampleTime()
        {
            return SampleTimeAt(time);
        }

        internal float SampleTimeAt(float time)
        {
            float len = length;
            if (len <= 0f)
                return 0f;
            switch (EffectiveWrap)
            {
                case WrapMode.Loop:
                {
                    float t = time % len;
                    return t < 0f ? t + len : t;
                }
                case WrapMode.PingPong:
                {
                    float t = time % (2f * len);
                    if (t < 0f)
                        t += 2f * len;
                    return t <= len ? t : 2f * len - t;
                }
                default:
                    return Math.Max(0f, Math.Min(len, time));
            }
        }
    }
}
