// Part of the stand-in for the Unity engine: Terrain (its TerrainData and settings; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Terrain : MonoBehaviour
    {
        public TerrainData terrainData { get; set; }

        /// Nothing to push to the renderer.
        public void Flush()
        {
        }

        public void AddTreeInstance(TreeInstance instance)
        {
            if (terrainData != null)
                terrainData.AddTree(instance);
        }
    }
}
