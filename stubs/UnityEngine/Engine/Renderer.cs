// Part of the stand-in for the Unity engine: Renderer (materials with Unity's instance copies, world bounds,
// lighting state). It draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool[] m_Instanced = new bool[0];
        private bool m_CastShadows = true;
        private bool m_ReceiveShadows = true;
        private int m_LightmapIndex = -1;
        private Vector4 m_LightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);

        /// The first shared material.
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                    SetMaterials(new Material[] { value }, false);
                else
                    SetSlot(0, value, false);
            }
        }

        /// <summary>
        /// Only the shared array and slot 0 are reachable from outside; this stub has no materials
        /// property, which in Unity gives per-renderer copies of every slot.
        /// </summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { SetMaterials(value, false); }
        }

        /// The first material, copied for this renderer on first use (named "<name> (Instance)").
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                    return null;
                Instance(0);
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0)
                    SetMaterials(new Material[] { value }, true);
                else
                    SetSlot(0, value, true);
            }
        }

        private void SetMaterials(Material[] value, bool instanced)
        {
            m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
            m_Instanced = new bool[m_Materials.Length];
            for (int i = 0; i < m_Instanced.Length; i++)
                m_Instanced[i] = instanced;
        }

        /// <summary>
        /// In this stub only slot 0 is ever copied, through material, because no materials property
        /// calls this for the other slots.
        /// </summary>
        private void Instance(int i)
        {
            if (m_Instanced[i] || m_Materials[i] == null)
                return;
            Material copy = new Material(m_Materials[i]);
            string n = m_Materials[i].name ?? "";
            copy.name = n.EndsWith(" (Instance)") ? n : n + " (Instance)";
            SetSlot(i, copy, true);
        }

        // The arrays are replaced, never written in place: a copied component may share them.
        private void SetSlot(int i, Material value, bool instanced)
        {
            Material[] mats = (Material[])m_Materials.Clone();
            bool[] flags = (bool[])m_Instanced.Clone();
            mats[i] = value;
            flags[i] = instanced;
            m_Materials = mats;
            m_Instanced = flags;
        }

        /// World axis-aligned box of the mesh's bounds through the transform.
        public Bounds bounds
        {
            get
            {
                Mesh mesh = RenderedMesh();
                if (mesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                return PhysicsMath.TransformBounds(transform.localToWorldMatrix, mesh.bounds);
            }
        }

        internal virtual Mesh RenderedMesh()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            return f != null ? f.sharedMesh : null;
        }

        public bool castShadows
        {
            get { return m_CastShadows; }
            set { m_CastShadows = value; }
        }

        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        public int lightmapIndex
        {
            get { return m_LightmapIndex; }
            set { m_LightmapIndex = value; }
        }

        public Vector4 lightmapTilingOffset
        {
            get { return m_LightmapTilingOffset; }
            set { m_LightmapTilingOffset = value; }
        }
    }
}
