// Part of the stand-in for the Unity engine: the player loop that the Player program and the tests drive.
// One Step() is one frame: BeforeUpdate, Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate,
// PostRender, OnGUI, WaitForEndOfFrame, pending Destroy, OnApplicationQuit, pending LoadLevel, Time.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        // The game time one frame adds to Time.time (before timeScale), unless realTime is set.
        public static float frameStep = 1f / 30f;
        public static bool realTime;
        // When set, setting an undefined tag throws as in Unity; else any tag is accepted.
        public static bool strictTags;
        // Every message logged through Debug (and every exception a script threw), for the host and the tests.
        public static Application.LogCallback onLog;
        public static bool logToConsole = true;

        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<string> tags = new HashSet<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        static string pendingLevel;
        internal static bool quitRequested;
        static bool quitSent;
        static float fixedAccumulator;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrameReal;

        static partial void BeforeUpdate();
        static partial void AfterFixedUpdate();
        static partial void PostRender();

        public static void RegisterScene(string name, Action builder)
        {
            if (!scenes.ContainsKey(name)) sceneNames.Add(name);
            scenes[name] = builder;
        }

        public static void DefineTag(string tag)
        {
            tags.Add(tag);
        }

        internal static void CheckTag(string tag)
        {
            if (strictTags && !tags.Contains(tag)) throw new UnityException("Tag: " + tag + " is not defined.");
        }

        internal static float RealTime
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        public static void Step()
        {
            BeforeUpdate();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            for (int n = 0; fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && n < 10; n++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                AfterFixedUpdate();
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
            }
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(Coroutine.Wait.NextFrame);
            RunInvokes();
            CallAll("LateUpdate");
            PostRender();
            CallAll("OnGUI");
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            if (quitRequested && !quitSent)
            {
                quitSent = true;
                SendAll("OnApplicationQuit", null);
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(level);
            }
            Input.EndFrame();
            AdvanceTime();
            Compact();
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                if (quitRequested) return false;
                Step();
            }
            return cond();
        }

        public static bool hasQuit
        {
            get { return quitRequested; }
        }

        internal static void RequestLoadLevel(string name)
        {
            pendingLevel = name;
        }

        // Switches the scene at once (LoadLevel does it at the end of the frame): destroys every root
        // object not kept by DontDestroyOnLoad, runs the builder, sends OnLevelWasLoaded(index).
        public static void LoadLevelNow(string name)
        {
            Action builder;
            if (name == null || !scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in SceneObjects())
            {
                if (!go.destroyed && (object)go.transform.parentInternal == null && !go.dontDestroyOnLoad) DestroyNow(go);
            }
            int index = sceneNames.IndexOf(name);
            Application.loadedLevelNameValue = name;
            Application.loadedLevelValue = index;
            Time.levelLoadTime = Time.time;
            try
            {
                if (builder != null) builder();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            SendAll("OnLevelWasLoaded", index);
        }

        // For the host's scene builders: the root objects of a scene come up together, as when Unity loads
        // a scene: all are active before the first Awake, so an Awake finds the objects of every root
        // (FindObjectOfType, GameObject.Find); then Awake and OnEnable run root by root.
        public static void ActivateTogether(params GameObject[] roots)
        {
            foreach (GameObject go in roots)
            {
                if (!go.destroyed) go.m_activeSelf = true;
            }
            foreach (GameObject go in roots) Refresh(go);
        }

        // For tests: destroys every object at once and forgets all pending work, coroutines, timers,
        // Input, the quit flag, Time, the loaded level and the log callback; keeps the scene table,
        // the tags and what Resources holds.
        public static void Reset()
        {
            pendingLevel = null;
            pendingDestroys.Clear();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.destroyed && (object)go.transform.parentInternal == null) DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            scriptables.Clear();
            coroutines.Clear();
            invokes.Clear();
            Input.Reset();
            Screen.SetResolution(1024, 768, false, 0);
            quitRequested = false;
            quitSent = false;
            fixedAccumulator = 0f;
            Time.Reset();
            lastFrameReal = clock.Elapsed.TotalSeconds;
            Application.loadedLevelNameValue = "";
            Application.loadedLevelValue = 0;
            Application.logCallback = null;
        }

        static void AdvanceTime()
        {
            double now = clock.Elapsed.TotalSeconds;
            float dt = realTime ? (float)(now - lastFrameReal) : frameStep;
            lastFrameReal = now;
            if (dt > Time.maximumDeltaTime) dt = Time.maximumDeltaTime;
            if (dt < 0f) dt = 0f;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledTime += dt;
            Time.time += Time.deltaTime;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.started || b.destroyed || !b.isOn) continue;
                    b.started = true;
                    any = true;
                    if (Messages.Has(b, "Start")) Messages.Call(b, "Start", null);
                }
                if (!any) return;
            }
        }

        // A frame message to every started, enabled script on an active object.
        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.isOn || !b.started) continue;
                if (Messages.Has(b, message)) Messages.Call(b, message, null);
            }
        }

        // A message to every script on an active object, enabled or not.
        internal static void SendAll(string message, object value)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.gameObject.IsLive) continue;
                if (Messages.Has(b, message)) Messages.Call(b, message, value);
            }
        }
    }
}
