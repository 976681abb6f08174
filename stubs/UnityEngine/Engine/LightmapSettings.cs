// Part of the stand-in for the Unity engine: LightmapSettings (the scene's lightmaps, kept).
namespace UnityEngine
{
    public sealed class LightmapSettings : Object
    {
        private static LightmapData[] s_Lightmaps = new LightmapData[0];

        private LightmapSettings()
        {
        }

        /// The scene's lightmaps (a copy of the array, as Unity).
        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_Lightmaps.Clone(); }
            set { s_Lightmaps = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; }
        }

        public static LightmapsMode lightmapsMode { get; set; }
    }
}
