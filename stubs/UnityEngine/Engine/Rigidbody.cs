// Part of the stand-in for the Unity engine: Rigidbody (state only; no simulation runs).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private bool m_UseGravity = true;
        private float m_Mass = 1f;

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool isKinematic { get; set; }

        public bool freezeRotation { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public float drag { get; set; }

        public float angularDrag { get; set; }

        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public RigidbodyInterpolation interpolation { get; set; }

        public bool detectCollisions { get; set; }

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

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force)
        {
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        public void AddForce(float x, float y, float z)
        {
        }

        public void AddTorque(Vector3 torque)
        {
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
        }

        public void AddRelativeForce(Vector3 force)
        {
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
        }

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }

        public bool IsSleeping()
        {
            return true;
        }
    }
}
