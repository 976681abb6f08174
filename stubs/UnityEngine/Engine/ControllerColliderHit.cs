// Part of the stand-in for the Unity engine: ControllerColliderHit (the argument of OnControllerColliderHit).
namespace UnityEngine
{
    public class ControllerColliderHit
    {
        private readonly CharacterController m_Controller;
        private readonly RaycastHit m_Hit;
        private readonly Vector3 m_MoveDirection;
        private readonly float m_MoveLength;

        internal ControllerColliderHit(CharacterController controller, RaycastHit hit, Vector3 motion)
        {
            m_Controller = controller;
            m_Hit = hit;
            m_MoveLength = motion.magnitude;
            m_MoveDirection = m_MoveLength > 0f ? motion / m_MoveLength : Vector3.zero;
        }

        public CharacterController controller
        {
            get { return m_Controller; }
        }

        public Collider collider
        {
            get { return m_Hit.collider; }
        }

        public Rigidbody rigidbody
        {
            get { return m_Hit.rigidbody; }
        }

        public GameObject gameObject
        {
            get { return m_Hit.collider != null ? m_Hit.collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return m_Hit.transform; }
        }

        public Vector3 point
        {
            get { return m_Hit.point; }
        }

        public Vector3 normal
        {
            get { return m_Hit.normal; }
        }

        public Vector3 moveDirection
        {
            get { return m_MoveDirection; }
        }

        public float moveLength
        {
            get { return m_MoveLength; }
        }
    }
}
