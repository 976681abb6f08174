// Part of the stand-in for the Unity engine: LightmapData (the far and near lightmaps of one index).
namespace UnityEngine
{
    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }

        public Texture2D lightmapNear { get; set; }
    }
}
