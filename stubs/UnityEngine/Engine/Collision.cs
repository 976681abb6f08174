// Part of the stand-in for the Unity engine: Collision (the argument of OnCollisionEnter/Stay/Exit).
// No simulation runs, so the engine itself makes none; the type exists for the scripts' handlers.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider m_Collider;

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        public override string ToString()
        {
            return "Collision with " + (m_Collider != null ? m_Collider.name : "null");
        }
    }
}
