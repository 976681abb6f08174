// Part of the stand-in for the Unity engine: TerrainData. The height map, the alpha (splat) maps and the
// detail layers are kept as arrays with Unity's [y, x(, layer)] indexing; trees are a list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TerrainData : ScriptableObject
    {
        private int m_HeightmapResolution = 33;
        private float[,] m_Heights = new float[33, 33];
        private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);
        private int m_AlphamapResolution = 512;
        private float[,,] m_Alphamaps = new float[512, 512, 1];
        private SplatPrototype[] m_Splats = new SplatPrototype[] { new SplatPrototype() };
        private int m_DetailResolution = 1024;
        private int m_DetailPerPatch = 8;
        private List<int[,]> m_DetailLayers = new List<int[,]>();
        private DetailPrototype[] m_DetailPrototypes = new DetailPrototype[0];
        private List<TreeInstance> m_Trees = new List<TreeInstance>();
        private TreePrototype[] m_TreePrototypes = new TreePrototype[0];

        public TerrainData()
        {
            for (int y = 0; y < m_AlphamapResolution; y++)
                for (int x = 0; x < m_AlphamapResolution; x++)
                    m_Alphamaps[y, x, 0] = 1f;
        }

        // ---- heights ----

        /// Samples per side (2^n + 1); setting it clears the heights.
        public int heightmapResolution
        {
            get { return m_HeightmapResolution; }
            set
            {
                int r = Math.Max(33, Math.Min(4097, value));
                int p = 32;
                while (p + 1 < r)
                    p *= 2;
                m_HeightmapResolution = p + 1;
                m_Heights = new float[m_HeightmapResolution, m_HeightmapResolution];
            }
        }

        public int heightmapWidth
        {
            get { return m_HeightmapResolution; }
        }

        public int heightmapHeight
        {
            get { return m_HeightmapResolution; }
        }

        public Vector3 heightmapScale
        {
            get { return new Vector3(m_Size.x / (m_HeightmapResolution - 1), m_Size.y, m_Size.z / (m_HeightmapResolution - 1)); }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// Heights 0..1 of the block, indexed [y, x].
        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            Check(xBase, yBase, width, height, m_HeightmapResolution, m_HeightmapResolution);
            float[,] r = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    r[y, x] = m_Heights[yBase + y, xBase + x];
            return r;
        }

        public void SetHeights(int xBase, int yBase, float[,] heights)
        {
            int h = heights.GetLength(0), w = heights.GetLength(1);
            Check(xBase, yBase, w, h, m_HeightmapResolution, m_HeightmapResolution);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    m_Heights[yBase + y, xBase + x] = Math.Max(0f, Math.Min(1f, heights[y, x]));
        }

        /// The height sample nearest the point (x, y in samples).
        public float GetHeight(int x, int y)
        {
            x = Math.Max(0, Math.Min(m_HeightmapResolution - 1, x));
            y = Math.Max(0, Math.Min(m_HeightmapResolution - 1, y));
            return m_Heights[y, x] * m_Size.y;
        }

        /// Height in world units at normalized x, y (bilinear between samples).
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Math.Max(0f, Math.Min(1f, x)) * (m_HeightmapResolution - 1);
            float fy = Math.Max(0f, Math.Min(1f, y)) * (m_HeightmapResolution - 1);
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            int x1 = Math.Min(x0 + 1, m_HeightmapResolution - 1), y1 = Math.Min(y0 + 1, m_HeightmapResolution - 1);
            float tx = fx - x0, ty = fy - y0;
            float a = m_Heights[y0, x0] + (m_Heights[y0, x1] - m_Heights[y0, x0]) * tx;
            float b = m_Heights[y1, x0] + (m_Heights[y1, x1] - m_Heights[y1, x0]) * tx;
            return (a + (b - a) * ty) * m_Size.y;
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

        /// Setting the prototypes sets the number of alpha layers.
        public SplatPrototype[] splatPrototypes
        {
            get { return (SplatPrototype[])m_Splats.Clone(); }
            set
            {
                m_Splats = value != null ? (SplatPrototype[])value.Clone() : new SplatPrototype[0];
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

        public int detailResolutionPerPatch
        {
            get { return m_DetailPerPatch; }
        }

        public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
        {
            m_DetailResolution = Math.Max(0, Math.Min(4048, detailResolution));
            m_DetailPerPatch = Math.Max(8, Math.Min(128, resolutionPerPatch));
            m_DetailLayers = new List<int[,]>();
        }

        /// Setting the prototypes sets the number of detail layers (each starts empty).
        public DetailPrototype[] detailPrototypes
        {
            get { return (DetailPrototype[])m_DetailPrototypes.Clone(); }
            set
            {
                m_DetailPrototypes = value != null ? (DetailPrototype[])value.Clone() : new DetailPrototype[0];
                m_DetailLayers = new List<int[,]>();
            }
        }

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

        public int treeInstanceCount
        {
            get { return m_Trees.Count; }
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

        public void RefreshPrototypes()
        {
        }

        public float wavingGrassStrength { get; set; }

        public float wavingGrassAmount { get; set; }

        public float wavingGrassSpeed { get; set; }

        public Color wavingGrassTint { get; set; }

        private static void Check(int x, int y, int w, int h, int width, int height)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height)
                throw new ArgumentException("Trying to access out-of-bounds terrain data (" + x + ", " + y + ", " + w + "x" + h + " of " + width + "x" + height + ")");
        }
    }
}
