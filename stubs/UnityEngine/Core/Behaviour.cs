// Part of the stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        internal bool isOn;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (!destroyed && (object)m_gameObject != null) PlayerLoop.RefreshComponent(this, m_gameObject.IsLive);
            }
        }
    }
}
