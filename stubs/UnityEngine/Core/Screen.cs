// Part of the stand-in for the Unity engine: Screen, the player window's size as the host sets it.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static bool fullScreen { get; set; }
        static Resolution[] m_resolutions;

        public static Resolution[] resolutions
        {
            get { return m_resolutions ?? new Resolution[] { currentResolution }; }
            set { m_resolutions = value; }
        }

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = width;
                r.height = height;
                r.refreshRate = 60;
                return r;
            }
        }

        /// <summary>
        /// Applies the size at once and ignores preferredRefreshRate; Unity switches at the frame's
        /// end and uses that rate.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
