// Part of the stand-in for the Unity engine: TreeInstance (one tree placed on a terrain).
namespace UnityEngine
{
    public struct TreeInstance
    {
        /// Position in the terrain, normalized 0..1 on each axis.
        public Vector3 position;
        public float widthScale;
        public float heightScale;
        public Color color;
        public Color lightmapColor;
        public int prototypeIndex;
    }
}
