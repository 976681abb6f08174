// Part of the stand-in for the Unity engine: Mesh (vertex data, triangles per submesh, normals and bounds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
            name = "";
        }

        // Arrays are copied in and out, as Unity does.
        private static T[] Copy<T>(T[] a)
        {
            if (a == null)
                return new T[0];
            return (T[])a.Clone();
        }

        public Vector3[] vertices
        {
            get { return Copy(m_Vertices); }
            set { m_Vertices = Copy(value); }
        }

        public Vector3[] normals
        {
            get { return Copy(m_Normals); }
            set { m_Normals = Copy(value); }
        }

        public Vector4[] tangents
        {
            get { return Copy(m_Tangents); }
            set { m_Tangents = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return Copy(m_Uv); }
            set { m_Uv = Copy(value); }
        }

        public Vector2[] uv2
        {
            get { return Copy(m_Uv2); }
            set { m_Uv2 = Copy(value); }
        }

        /// Every submesh's triangles, one after the other. Setting it leaves one submesh and
        /// recalculates the bounds, as Unity.
        public int[] triangles
        {
            get
            {
                if (m_SubMeshes.Count == 1)
                    return Copy(m_SubMeshes[0]);
                List<int> all = new List<int>();
                foreach (int[] s in m_SubMeshes)
                    all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                m_SubMeshes.Clear();
                m_SubMeshes.Add(Copy(value));
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                int n = Math.Max(1, value);
                while (m_SubMeshes.Count < n)
                    m_SubMeshes.Add(new int[0]);
                while (m_SubMeshes.Count > n)
                    m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
                return new int[0];
            }
            return Copy(m_SubMeshes[submesh]);
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        /// Bounds of all vertices.
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// Per-vertex normals: the sum of the (area-weighted) face normals of the triangles using the
        /// vertex, normalized. Vertices are not merged by position, as Unity.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] tris in m_SubMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    if (a < 0 || b < 0 || c < 0 || a >= n.Length || b >= n.Length || c >= n.Length)
                        continue;
                    Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += f;
                    n[b] += f;
                    n[c] += f;
                }
            }
            for (int i = 0; i < n.Length; i++)
                n[i] = n[i].magnitude > 0f ? n[i].normalized : Vector3.zero;
            m_Normals = n;
        }

        /// Nothing to optimize here.
        public void Optimize()
        {
        }

        // ---- raw access for the colliders (no copies) ----

        internal Vector3[] VerticesNoCopy
        {
            get { return m_Vertices; }
        }

        internal Vector2[] UvNoCopy
        {
            get { return m_Uv; }
        }

        internal Vector2[] Uv2NoCopy
        {
            get { return m_Uv2; }
        }

        internal List<int[]> SubMeshesNoCopy
        {
            get { return m_SubMeshes; }
        }

        /// A copy of the mesh (Instantiate and MeshFilter.mesh).
        internal Mesh Duplicate()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.m_Vertices = Copy(m_Vertices);
            m.m_Normals = Copy(m_Normals);
            m.m_Tangents = Copy(m_Tangents);
            m.m_Uv = Copy(m_Uv);
            m.m_Uv2 = Copy(m_Uv2);
            m.m_Colors = Copy(m_Colors);
            m.m_SubMeshes = new List<int[]>();
            foreach (int[] s in m_SubMeshes)
                m.m_SubMeshes.Add(Copy(s));
            m.m_Bounds = m_Bounds;
            return m;
        }

        /// Instantiate's copy: its own arrays.
        internal override Object CloneObject()
        {
            Mesh m = Duplicate();
            return m;
        }
    }
}
