// Part of the stand-in for the Unity engine: Animation (legacy). Playing states advance by Time.deltaTime
// at the start of each frame; their curves are applied to the transforms (localPosition, localRotation,
// localScale at the bound child paths) and their events are sent as messages when the time passes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_States = new List<AnimationState>();
        private AnimationClip m_Clip;
        /// <summary>
        /// Autoplay on the first step is always on in this stub, because the flag has no setter;
        /// Unity exposes it as the settable playAutomatically.
        /// </summary>
        private bool m_PlayAutomatically = true;
        private bool m_Started;

        /// The default clip (Play() plays it).
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public WrapMode wrapMode { get; set; }

        /// True while any state plays.
        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    if (s.enabled)
                        return true;
                }
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States)
            {
                if (s.name == name)
                    return s;
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_States).GetEnumerator();
        }

        /// Adds the clip under the name (a clip added under another name than its own is copied).
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("Animation.AddClip: clip is null");
                return;
            }
            AnimationClip c = clip.name == newName ? clip : clip.Duplicate();
            c.name = newName;
            List<AnimationState> list = new List<AnimationState>(m_States);
            list.RemoveAll(delegate (AnimationState s) { return s.name == newName; });
            list.Add(new AnimationState(this, c, newName));
            m_States = list;
        }

        /// <summary>
        /// The frame range is ignored here and the whole clip is added, while Unity adds only the
        /// part of the clip between firstFrame and lastFrame.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
        {
            AddClip(clip, newName);
        }

        /// <summary>
        /// The frame range and addLoopFrame are ignored here, so the whole clip is added as it is,
        /// unlike Unity, which trims the clip and can add a loop frame.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame)
        {
            AddClip(clip, newName);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        /// Plays the default clip.
        public bool Play()
        {
            if (m_Clip == null)
                return false;
            if (Find(m_Clip.name) == null)
                AddClip(m_Clip, m_Clip.name);
            return Play(m_Clip.name);
        }

        /// Plays the named state and stops the others; a state already playing is not rewound.
        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            // Every other playing state is stopped here, whatever its layer, while Unity's Play by
            // default stops only the states on the same layer.
            foreach (AnimationState s in m_States)
            {
                if (s != state && s.enabled)
                    StopState(s);
            }
            if (!state.enabled)
            {
                state.enabled = true;
                m_FreshStart = state;
            }
            return true;
        }

        // The state just started: events at its start time fire on its first step.
        private AnimationState m_FreshStart;

        /// <summary>
        /// This stub plays the state outright and stops the others, unlike Unity, which fades the
        /// state's weight in and leaves the other states playing.
        /// </summary>
        public void Blend(string animation)
        {
            Play(animation);
        }

        /// <summary>
        /// targetWeight and fadeLength are ignored: the state plays at once and the others stop,
        /// with no weights or fading as in Unity.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            Play(animation);
        }

        /// Stops every state and rewinds it.
        public void Stop()
        {
            foreach (AnimationState s in m_States)
                StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
                StopState(s);
        }

        private static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        // ---- the frame step ----

        /// Advances every Animation of the active objects (called at the start of each frame).
        internal static void UpdateAll(float deltaTime)
        {
            Object[] all = Object.FindObjectsOfType(typeof(Animation));
            if (all == null)
                return;
            foreach (Object o in all)
            {
                Animation a = o as Animation;
                if (a != null && a.enabled && a.gameObject.activeInHierarchy)
                    a.Step(deltaTime);
            }
        }

        private void Step(float dt)
        {
            if (!m_Started)
            {
                m_Started = true;
                if (m_PlayAutomatically && m_Clip != null && !isPlaying)
                    Play();
            }
            foreach (AnimationState s in new List<AnimationState>(m_States))
            {
                if (!s.enabled)
                    continue;
                bool fresh = m_FreshStart == s;
                if (fresh)
                    m_FreshStart = null;
                float len = s.length;
                float prev = s.time;
                float next = prev + s.speed * dt;
                WrapMode wrap = s.EffectiveWrap;
                bool clamps = wrap == WrapMode.Once || wrap == WrapMode.ClampForever;
                bool ended = false;
                if (clamps)
                {
                    if (s.speed > 0f && next >= len)
                    {
                        next = len;
                        ended = true;
                    }
                    else if (s.speed < 0f && next <= 0f)
                    {
                        next = 0f;
                        ended = true;
                    }
                }
                s.time = next;
                Apply(s);
                FireEvents(s, prev, next, fresh);
                // an event handler may have changed the speed (e.g. to 0 to hold the pose) or stopped it
                if (ended && wrap == WrapMode.Once && s.enabled && s.time == next
                    && ((next >= len && s.speed > 0f) || (next <= 0f && s.speed < 0f)))
                    StopState(s);
            }
        }

        private void FireEvents(AnimationState s, float prev, float next, bool fresh)
        {
            AnimationClip c = s.clip;
            if (c == null || c.EventList.Count == 0)
                return;
            float len = s.length;
            WrapMode wrap = s.EffectiveWrap;
            List<AnimationEvent> events = c.EventList;
            if (len > 0f && (wrap == WrapMode.Loop || wrap == WrapMode.PingPong))
            {
                // fire on the times the sampled position crosses (at most one cycle a frame)
                float a = prev;
                float b = next;
                float pa = s.SampleTimeAt(a);
                float pb = s.SampleTimeAt(b);
                foreach (AnimationEvent e in new List<AnimationEvent>(events))
                {
                    if ((fresh && Math.Abs(e.time - pa) < 1e-6f) || Crosses(e.time, pa, pb) || Math.Abs(b - a) >= len)
                        Send(s, e);
                }
                return;
            }
            foreach (AnimationEvent e in new List<AnimationEvent>(events))
            {
                bool fire;
                if (next > prev)
                    fire = (e.time > prev || (fresh && e.time == prev)) && e.time <= next;
                else if (next < prev)
                    fire = (e.time < prev || (fresh && e.time == prev)) && e.time >= next;
                else
                    fire = fresh && e.time == prev;
                if (fire)
                    Send(s, e);
            }
        }

        private static bool Crosses(float t, float a, float b)
        {
            return a < b ? t > a && t <= b : b < a && t < a && t >= b;
        }

        private void Send(AnimationState s, AnimationEvent e)
        {
            if (string.IsNullOrEmpty(e.functionName))
                return;
            e.animationState = s;
            bool any = false;
            foreach (Component comp in gameObject.components.ToArray())
            {
                MonoBehaviour b = comp as MonoBehaviour;
                if ((object)b == null || b.destroyed || !b.isOn)
                    continue;
                MethodInfo m = EngineMessage.Find(b.GetType(), e.functionName, 0);
                object[] args = null;
                if (m == null)
                {
                    m = EngineMessage.Find(b.GetType(), e.functionName, 1);
                    if (m == null)
                        continue;
                    Type p = m.GetParameters()[0].ParameterType;
                    object arg;
                    if (p == typeof(string))
                        arg = e.stringParameter;
                    else if (p == typeof(float))
                        arg = e.floatParameter;
                    else if (p == typeof(int))
                        arg = e.intParameter;
                    else if (p == typeof(AnimationEvent))
                        arg = e;
                    else if (typeof(Object).IsAssignableFrom(p))
                        arg = e.objectReferenceParameter;
                    else
                        arg = null;
                    args = new object[] { arg };
                }
                any = true;
                try
                {
                    m.Invoke(b, args);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException ?? ex, b);
                }
            }
            if (!any && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + s.name + "' has no receiver!");
        }

        /// Sets the animated transform properties from the state's curves at its sample time.
        private void Apply(AnimationState s)
        {
            AnimationClip c = s.clip;
            if (c == null)
                return;
            float t = s.SampleTime();
            Dictionary<Transform, float[]> pos = new Dictionary<Transform, float[]>();
            Dictionary<Transform, float[]> rot = new Dictionary<Transform, float[]>();
            Dictionary<Transform, float[]> scl = new Dictionary<Transform, float[]>();
            foreach (AnimationClip.Binding b in c.Bindings)
            {
                if (b.curve == null || b.property == null)
                    continue;
                // Only Transform bindings are applied here, and only localPosition, localRotation
                // and localScale below, so curves on other components' properties or materials,
                // which Unity animates, have no effect in this stub.
                if (b.type != null && b.type != typeof(Transform))
                    continue;
                Transform target = string.IsNullOrEmpty(b.path) ? transform : transform.Find(b.path);
                if (target == null)
                    continue;
                string prop = b.property;
                if (prop.StartsWith("m_"))
                    prop = char.ToLowerInvariant(prop[2]) + prop.Substring(3);
                int dot = prop.LastIndexOf('.');
                if (dot < 0)
                    continue;
                string head = prop.Substring(0, dot);
                string comp = prop.Substring(dot + 1);
                int ci = comp == "x" ? 0 : comp == "y" ? 1 : comp == "z" ? 2 : comp == "w" ? 3 : -1;
                if (ci < 0)
                    continue;
                Dictionary<Transform, float[]> table = head == "localPosition" ? pos : head == "localRotation" ? rot : head == "localScale" ? scl : null;
                if (table == null)
                    continue;
                float[] v;
                if (!table.TryGetValue(target, out v))
                {
                    v = new float[] { float.NaN, float.NaN, float.NaN, float.NaN };
                    table[target] = v;
                }
                v[ci] = b.curve.Evaluate(t);
            }
            foreach (KeyValuePair<Transform, float[]> p in pos)
            {
                Vector3 cur = p.Key.localPosition;
                p.Key.localPosition = new Vector3(Pick(p.Value[0], cur.x), Pick(p.Value[1], cur.y), Pick(p.Value[2], cur.z));
            }
            foreach (KeyValuePair<Transform, float[]> p in rot)
            {
                Quaternion cur = p.Key.localRotation;
                float x = Pick(p.Value[0], cur.x), y = Pick(p.Value[1], cur.y), z = Pick(p.Value[2], cur.z), w = Pick(p.Value[3], cur.w);
                float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
                if (n > 1e-9f)
                    p.Key.localRotation = new Quaternion(x / n, y / n, z / n, w / n);
            }
            foreach (KeyValuePair<Transform, float[]> p in scl)
            {
                Vector3 cur = p.Key.localScale;
                p.Key.localScale = new Vector3(Pick(p.Value[0], cur.x), Pick(p.Value[1], cur.y), Pick(p.Value[2], cur.z));
            }
        }

        private static float Pick(float animated, float current)
        {
            return float.IsNaN(animated) ? current : animated;
        }
    }
}
