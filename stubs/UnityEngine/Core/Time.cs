// Part of the stand-in for the Unity engine: Time, advanced by PlayerLoop.Step at the end of each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Unless PlayerLoop.realTime is set, deltaTime is frameStep times timeScale, not the
        /// measured frame time as in Unity.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; } = 1f / 30f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        internal static float levelLoadTime;

        public static float realtimeSinceStartup
        {
            get { return PlayerLoop.RealTime; }
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            levelLoadTime = 0f;
            fixedDeltaTime = 0.02f;
            unscaledDeltaTime = PlayerLoop.frameStep;
            deltaTime = PlayerLoop.frameStep;
        }
    }
}
