// Part of the stand-in for the Unity engine: AnimationClip (curves bound to properties, events, wrap mode).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal sealed class Binding
        {
            public string path;
            public Type type;
            public string property;
            public AnimationCurve curve;
        }

        private List<Binding> m_Bindings = new List<Binding>();
        private List<AnimationEvent> m_Events = new List<AnimationEvent>();
        /// <summary>
        /// The frame rate has no public accessor in this stub and is only carried into duplicates,
        /// unlike Unity's settable frameRate.
        /// </summary>
        private float m_FrameRate = 60f;

        public AnimationClip()
        {
            name = "";
        }

        public WrapMode wrapMode { get; set; }

        /// The time of the last key of all curves.
        public float length
        {
            get
            {
                float len = 0f;
                foreach (Binding b in m_Bindings)
                {
                    if (b.curve == null)
                        continue;
                    int n = b.curve.length;
                    if (n > 0)
                        len = Math.Max(len, b.curve[n - 1].time);
                }
                return len;
            }
        }

        public Bounds localBounds { get; set; }

        /// Binds the curve to the property of the component type at the child path ("" = the object
        /// itself); a null curve removes the binding.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            string path = relativePath ?? "";
            List<Binding> list = new List<Binding>(m_Bindings);
            list.RemoveAll(delegate (Binding b) { return b.path == path && b.type == type && b.property == propertyName; });
            if (curve != null)
            {
                Binding nb = new Binding();
                nb.path = path;
                nb.type = type;
                nb.property = propertyName;
                nb.curve = curve;
                list.Add(nb);
            }
            m_Bindings = list;
        }

        public void ClearCurves()
        {
            m_Bindings = new List<Binding>();
        }

        /// Flips the sign of rotation keys (x, y, z, w at the same times) that would turn the long way.
        public void EnsureQuaternionContinuity()
        {
            Dictionary<string, AnimationCurve[]> groups = new Dictionary<string, AnimationCurve[]>();
            foreach (Binding b in m_Bindings)
            {
                string prop = b.property ?? "";
                int dot = prop.LastIndexOf('.');
                if (dot < 0 || prop.IndexOf("otation", StringComparison.Ordinal) < 0)
                    continue;
                string head = prop.Substring(0, dot);
                string comp = prop.Substring(dot + 1);
                int ci = comp == "x" ? 0 : comp == "y" ? 1 : comp == "z" ? 2 : comp == "w" ? 3 : -1;
                if (ci < 0)
                    continue;
                string key = b.path + "|" + (b.type != null ? b.type.FullName : "") + "|" + head;
                AnimationCurve[] g;
                if (!groups.TryGetValue(key, out g))
                {
                    g = new AnimationCurve[4];
                    groups[key] = g;
                }
                g[ci] = b.curve;
            }
            foreach (AnimationCurve[] g in groups.Values)
            {
                if (g[0] == null || g[1] == null || g[2] == null || g[3] == null)
                    continue;
                Keyframe[][] k = { g[0].keys, g[1].keys, g[2].keys, g[3].keys };
                int n = k[0].Length;
                if (k[1].Length != n || k[2].Length != n || k[3].Length != n)
                    continue;
                bool changed = false;
                for (int i = 1; i < n; i++)
                {
                    float dot = 0f;
                    for (int c = 0; c < 4; c++)
                        dot += k[c][i].value * k[c][i - 1].value;
                    if (dot < 0f)
                    {
                        for (int c = 0; c < 4; c++)
                        {
                            Keyframe f = k[c][i];
                            f.value = -f.value;
                            f.inTangent = -f.inTangent;
                            f.outTangent = -f.outTangent;
                            k[c][i] = f;
                        }
                        changed = true;
                    }
                }
                if (changed)
                {
                    for (int c = 0; c < 4; c++)
                        g[c].keys = k[c];
                }
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null)
                return;
            List<AnimationEvent> list = new List<AnimationEvent>(m_Events);
            list.Add(evt);
            list.Sort(delegate (AnimationEvent a, AnimationEvent b) { return a.time.CompareTo(b.time); });
            m_Events = list;
        }

        internal List<Binding> Bindings
        {
            get { return m_Bindings; }
        }

        internal List<AnimationEvent> EventList
        {
            get { return m_Events; }
        }

        /// A copy with its own curve list and events (the curves themselves are shared until set again).
        internal AnimationClip Duplicate()
        {
            AnimationClip c = new AnimationClip();
            c.name = name;
            c.wrapMode = wrapMode;
            c.m_FrameRate = m_FrameRate;
            c.localBounds = localBounds;
            c.m_Bindings = new List<Binding>(m_Bindings);
            c.m_Events = new List<AnimationEvent>(m_Events);
            return c;
        }
    }
}
