// Part of the stand-in for the Unity engine: RenderSettings (the scene's render state, kept).
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        private static Color s_AmbientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        private static Color s_FogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        private static FogMode s_FogMode = FogMode.ExponentialSquared;
        private static float s_FogDensity = 0.01f;
        private static float s_FogEnd = 300f;
        private static float s_HaloStrength = 0.5f;
        private static float s_FlareStrength = 1f;

        private RenderSettings()
        {
        }

        public static Material skybox { get; set; }

        public static Color ambientLight
        {
            get { return s_AmbientLight; }
            set { s_AmbientLight = value; }
        }

        public static bool fog { get; set; }

        public static Color fogColor
        {
            get { return s_FogColor; }
            set { s_FogColor = value; }
        }

        public static FogMode fogMode
        {
            get { return s_FogMode; }
            set { s_FogMode = value; }
        }

        public static float fogDensity
        {
            get { return s_FogDensity; }
            set { s_FogDensity = value; }
        }

        public static float fogStartDistance { get; set; }

        public static float fogEndDistance
        {
            get { return s_FogEnd; }
            set { s_FogEnd = value; }
        }

        public static float haloStrength
        {
            get { return s_HaloStrength; }
            set { s_HaloStrength = value; }
        }

        public static float flareStrength
        {
            get { return s_FlareStrength; }
            set { s_FlareStrength = value; }
        }
    }
}
