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

        public Transform transform
        {
            get { return m_Hit.transform; }
        }

        public Vector3 normal
        {
            get { return m_Hit.normal; }
        }
    }
}
