// Stand-in for the Unity engine: AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public sealed class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();
        /// <summary>
        /// No property sets these two, so Evaluate always treats them as ClampForever and returns
        /// the first or last key's value for times outside the keys. Unity exposes preWrapMode and
        /// postWrapMode so that Loop and PingPong can be chosen.
        /// </summary>
        WrapMode m_PreWrapMode = WrapMode.ClampForever;
        WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>();
                if (value != null)
                {
                    m_Keys.AddRange(value);
                }
                Sort();
            }
        }

        public Keyframe this[int index]
        {
            get { return m_Keys[index]; }
        }

        public int length
        {
            get { return m_Keys.Count; }
        }

        void Sort()
        {
            List<Keyframe> sorted = new List<Keyframe>(m_Keys);
            m_Keys.Clear();
            foreach (Keyframe k in sorted)
            {
                Insert(k);
            }
        }

        // Stable insertion by time; returns the index.
        int Insert(Keyframe key)
        {
            int i = m_Keys.Count;
            while (i > 0 && m_Keys[i - 1].time > key.time)
            {
                i--;
            }
            m_Keys.Insert(i, key);
            return i;
        }

        int IndexOfTime(float time)
        {
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (m_Keys[i].time == time)
                {
                    return i;
                }
            }
            return -1;
        }

        public int AddKey(float time, float value)
        {
            if (IndexOfTime(time) >= 0)
            {
                return -1;
            }
            int i = Insert(new Keyframe(time, value));
            SmoothTangents(i, 0f);
            return i;
        }

        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Keys.Count)
            {
                return;
            }
            Keyframe k = m_Keys[index];
            float tangent = 0f;
            if (index > 0 && index < m_Keys.Count - 1)
            {
                Keyframe p = m_Keys[index - 1];
                Keyframe n = m_Keys[index + 1];
                float dx1 = k.time - p.time;
                float dx2 = n.time - k.time;
                float m1 = dx1 > 0f ? (k.value - p.value) / dx1 : 0f;
                float m2 = dx2 > 0f ? (n.value - k.value) / dx2 : 0f;
                tangent = (0.5f + 0.5f * weight) * m1 + (0.5f - 0.5f * weight) * m2;
            }
            k.inTangent = tangent;
            k.outTangent = tangent;
            m_Keys[index] = k;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0)
            {
                return 0f;
            }
            if (n == 1)
            {
                return m_Keys[0].value;
            }
            Keyframe first = m_Keys[0];
            Keyframe last = m_Keys[n - 1];
            float start = first.time;
            float end = last.time;
            float span = end - start;
            if (time < start)
            {
                time = Wrap(time, start, span, m_PreWrapMode);
            }
            else if (time > end)
            {
                time = Wrap(time, start, span, m_PostWrapMode);
            }
            if (time <= start)
            {
                return first.value;
            }
            if (time >= end)
            {
                return last.value;
            }
            int i = 0;
            while (i < n - 2 && m_Keys[i + 1].time <= time)
            {
                i++;
            }
            return Interpolate(m_Keys[i], m_Keys[i + 1], time);
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f)
            {
                return start;
            }
            if (mode == WrapMode.Loop)
            {
                return start + Mathf.Repeat(time - start, span);
            }
            if (mode == WrapMode.PingPong)
            {
                return start + Mathf.PingPong(time - start, span);
            }
            return time;
        }

        static float Interpolate(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
