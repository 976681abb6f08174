// Part of the stand-in for the Unity engine: Collision (the argument of OnCollisionEnter/Stay/Exit).
// No simulation runs, so the engine itself makes none; the type exists for the scripts' handlers.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider m_Collider;
        private readonly Vector3 m_RelativeVelocity;

        public Collision(Collider collider, Vector3 relativeVelocity)
        {
            m_Collider = collider;
            m_RelativeVelocity = relativeVelocity;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Rigidbody rigidbody
        {
            get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        public GameObject gameObject
        {
            get { return m_Collider != null ? m_Collider.gameObject : null; }
        }

        public Vector3 relativeVelocity
        {
            get { return m_RelativeVelocity; }
        }

        public override string ToString()
        {
            return "Collision with " + (m_Collider != null ? m_Collider.name : "null");
        }
    }
}
