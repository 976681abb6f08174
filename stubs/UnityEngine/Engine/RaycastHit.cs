// Part of the stand-in for the Unity engine: RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;
        private Vector3 m_Barycentric;
        private int m_TriangleIndex;
        private Vector2 m_TextureCoord;
        private Vector2 m_TextureCoord2;

        public Vector3 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        /// The index of the hit triangle of a MeshCollider's mesh, else -1.
        public int triangleIndex
        {
            get { return m_TriangleIndex; }
        }

        /// The uv at the hit point of a MeshCollider's mesh, else zero.
        public Vector2 textureCoord
        {
            get { return m_TextureCoord; }
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Rigidbody rigidbody
        {
            get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
        }

        /// The transform of the hit rigidbody, else of the hit collider.
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                    return body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }

        internal static RaycastHit Make(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            RaycastHit hit = new RaycastHit();
            hit.m_Collider = collider;
            hit.m_Point = point;
            hit.m_Normal = normal;
            hit.m_Distance = distance;
            hit.m_TriangleIndex = -1;
            return hit;
        }

        /// <summary>
        /// The barycentric and second uv set are stored here but no getter returns them, whereas
        /// Unity's RaycastHit exposes them as barycentricCoordinate and textureCoord2.
        /// </summary>
        internal void SetTriangle(int index, Vector3 barycentric, Vector2 uv, Vector2 uv2)
        {
            m_TriangleIndex = index;
            m_Barycentric = barycentric;
            m_TextureCoord = uv;
            m_TextureCoord2 = uv2;
        }
    }
}
