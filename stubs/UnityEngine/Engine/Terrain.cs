// Part of the stand-in for the Unity engine: Terrain (its TerrainData and settings; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Terrain : MonoBehaviour
    {
        private static readonly List<Terrain> s_None = new List<Terrain>();
        private float m_TreeDistance = 5000f;
        private float m_DetailObjectDistance = 80f;
        private float m_DetailObjectDensity = 1f;
        private float m_BasemapDistance = 1000f;
        private float m_HeightmapPixelError = 5f;

        public TerrainData terrainData { get; set; }

        /// The first enabled terrain of the scene.
        public static Terrain activeTerrain
        {
            get
            {
                foreach (Object o in Object.FindObjectsOfType(typeof(Terrain)))
                {
                    Terrain t = o as Terrain;
                    if (t != null && t.enabled)
                        return t;
                }
                return null;
            }
        }

        public static Terrain[] activeTerrains
        {
            get
            {
                List<Terrain> list = new List<Terrain>();
                foreach (Object o in Object.FindObjectsOfType(typeof(Terrain)))
                {
                    Terrain t = o as Terrain;
                    if (t != null && t.enabled)
                        list.Add(t);
                }
                return list.ToArray();
            }
        }

        public float treeDistance
        {
            get { return m_TreeDistance; }
            set { m_TreeDistance = value; }
        }

        public float detailObjectDistance
        {
            get { return m_DetailObjectDistance; }
            set { m_DetailObjectDistance = value; }
        }

        public float detailObjectDensity
        {
            get { return m_DetailObjectDensity; }
            set { m_DetailObjectDensity = value; }
        }

        public float basemapDistance
        {
            get { return m_BasemapDistance; }
            set { m_BasemapDistance = value; }
        }

        public float heightmapPixelError
        {
            get { return m_HeightmapPixelError; }
            set { m_HeightmapPixelError = value; }
        }

        public bool castShadows { get; set; }

        public int lightmapIndex { get; set; }

        public Material materialTemplate { get; set; }

        /// Nothing to push to the renderer.
        public void Flush()
        {
        }

        public void AddTreeInstance(TreeInstance instance)
        {
            if (terrainData != null)
                terrainData.AddTree(instance);
        }

        /// World height of the terrain surface under the world position (its y origin included).
        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null)
                return 0f;
            Vector3 p = worldPosition - transform.position;
            Vector3 s = terrainData.size;
            float nx = s.x != 0f ? p.x / s.x : 0f;
            float nz = s.z != 0f ? p.z / s.z : 0f;
            return terrainData.GetInterpolatedHeight(nx, nz) + transform.position.y;
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
        {
            GameObject go = new GameObject("Terrain");
            Terrain t = go.AddComponent<Terrain>();
            t.terrainData = assignTerrain;
            TerrainCollider c = go.AddComponent<TerrainCollider>();
            c.terrainData = assignTerrain;
            return go;
        }
    }
}
