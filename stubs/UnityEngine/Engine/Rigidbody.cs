// Part of the stand-in for the Unity engine: Rigidbody (state only; no simulation runs).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private bool m_UseGravity = true;

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool freezeRotation { get; set; }

        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }
    }
}
