// Part of the stand-in for the Unity engine: TerrainData. The height map, the alpha (splat) maps and the
// detail layers are kept as arrays with Unity's [y, x(, layer)] indexing; trees are a list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TerrainData : ScriptableObject
    {
        private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);
        private int m_AlphamapResolution = 512;
        private float[,,] m_Alphamaps = new float[512, 512, 1];
        private SplatPrototype[] m_Splats = new SplatPrototype[] { new SplatPrototype() };
        private int m_DetailResolution = 1024;
        private List<int[,]> m_DetailLayers = new List<int[,]>();
        private List<TreeInstance> m_Trees = new List<TreeInstance>();
        private TreePrototype[] m_TreePrototypes = new TreePrototype[0];

        public TerrainData()
        {
            for (int y = 0; y < m_AlphamapResolution; y++)
                for (int x = 0; x < m_AlphamapResolution; x++)
                    m_Alphamaps[y, x, 0] = 1f;
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        // ---- alpha maps ----

        /// Samples per side of the alpha maps; setting it resets them to the first layer.
        public int alphamapResolution
        {
            get { return m_AlphamapResolution; }
            set
            {
                m_AlphamapResolution = Math.Max(16, Math.Min(2048, value));
                ResetAlphamaps();
            }
        }

        public int alphamapWidth
        {
            get { return m_AlphamapResolution; }
        }

        public int alphamapHeight
        {
            get { return m_AlphamapResolution; }
        }

        public int alphamapLayers
        {
            get { return m_Splats.Length; }
        }

        /// The ground textures, one alpha map layer each; setting them resets the maps to the first.
        public SplatPrototype[] splatPrototypes
        {
            get { return (SplatPrototype[])m_Splats.Clone(); }
            set
            {
                m_Splats = value != null && value.Length > 0 ? (SplatPrototype[])value.Clone() : new SplatPrototype[] { new SplatPrototype() };
                ResetAlphamaps();
            }
        }

        private void ResetAlphamaps()
        {
            int layers = Math.Max(1, m_Splats.Length);
            m_Alphamaps = new float[m_AlphamapResolution, m_AlphamapResolution, layers];
            for (int y = 0; y < m_AlphamapResolution; y++)
                for (int x = 0; x < m_AlphamapResolution; x++)
                    m_Alphamaps[y, x, 0] = 1f;
        }

        /// Weights of each layer of the block, indexed [y, x, layer].
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            Check(x, y, width, height, m_AlphamapResolution, m_AlphamapResolution);
            int layers = m_Alphamaps.GetLength(2);
            float[,,] r = new float[height, width, layers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < layers; l++)
                        r[j, i, l] = m_Alphamaps[y + j, x + i, l];
            return r;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int h = map.GetLength(0), w = map.GetLength(1), layers = map.GetLength(2);
            if (layers != m_Alphamaps.GetLength(2))
                throw new ArgumentException("X or Y base out of bounds. Setting up to " + layers + " layers, terrain has " + m_Alphamaps.GetLength(2));
            Check(x, y, w, h, m_AlphamapResolution, m_AlphamapResolution);
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    for (int l = 0; l < layers; l++)
                        m_Alphamaps[y + j, x + i, l] = map[j, i, l];
        }

        // ---- details ----

        public int detailResolution
        {
            // The resolution stays fixed at its starting value, because this stub has no
            // SetDetailResolution, unlike Unity's TerrainData.
            get { return m_DetailResolution; }
        }

        public int detailWidth
        {
            get { return m_DetailResolution; }
        }

        public int detailHeight
        {
            get { return m_DetailResolution; }
        }

        /// <summary>
        /// Any non-negative index makes its layer on first use, sized to the detail resolution, so
        /// no detail prototypes bound the count; Unity rejects a detail layer index beyond the
        /// terrain's detail prototypes.
        /// </summary>
        private int[,] Layer(int layer)
        {
            if (layer < 0)
                throw new ArgumentException("Invalid detail layer index " + layer);
            while (m_DetailLayers.Count <= layer)
                m_DetailLayers.Add(null);
            if (m_DetailLayers[layer] == null)
                m_DetailLayers[layer] = new int[m_DetailResolution, m_DetailResolution];
            return m_DetailLayers[layer];
        }

        /// Detail densities of the block, indexed [y, x].
        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
        {
            Check(xBase, yBase, width, height, m_DetailResolution, m_DetailResolution);
            int[,] src = Layer(layer);
            int[,] r = new int[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    r[y, x] = src[yBase + y, xBase + x];
            return r;
        }

        /// Writes the block; parts outside the layer are skipped.
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
        {
            int[,] dst = Layer(layer);
            int h = details.GetLength(0), w = details.GetLength(1);
            for (int y = 0; y < h; y++)
            {
                int ty = yBase + y;
                if (ty < 0 || ty >= m_DetailResolution)
                    continue;
                for (int x = 0; x < w; x++)
                {
                    int tx = xBase + x;
                    if (tx < 0 || tx >= m_DetailResolution)
                        continue;
                    dst[ty, tx] = Math.Max(0, Math.Min(16, details[y, x]));
                }
            }
        }

        // ---- trees ----

        public TreeInstance[] treeInstances
        {
            get { return m_Trees.ToArray(); }
            set { m_Trees = value != null ? new List<TreeInstance>(value) : new List<TreeInstance>(); }
        }

        public TreePrototype[] treePrototypes
        {
            get { return (TreePrototype[])m_TreePrototypes.Clone(); }
            set { m_TreePrototypes = value != null ? (TreePrototype[])value.Clone() : new TreePrototype[0]; }
        }

        internal void AddTree(TreeInstance tree)
        {
            m_Trees.Add(tree);
        }

        private static void Check(int x, int y, int w, int h, int width, int height)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height)
                throw new ArgumentException("Trying to access out-of-bounds terrain data (" + x + ", " + y + ", " + w + "x" + h + " of " + width + "x" + height + ")");
        }
    }
}
