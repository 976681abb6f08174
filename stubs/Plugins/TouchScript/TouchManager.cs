// Stand-in for TouchScript.TouchManager (TouchScript): the touch manager the scripts reach through TouchManager.Instance.
// The stand-in reads no device: ActiveTouches holds what the host or a test put there with BeginTouch/EndTouch.
using UnityEngine;

namespace TouchScript
{
    public sealed class TouchManager : MonoBehaviour
    {
        static TouchManagerInstance instance;

        public static TouchManagerInstance Instance
        {
            get
            {
                if (instance == null) instance = new TouchManagerInstance();
                return instance;
            }
        }
    }
}
