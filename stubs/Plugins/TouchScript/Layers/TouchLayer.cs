// Stand-in for TouchScript.Layers.TouchLayer (TouchScript): a layer that can be registered with the touch manager.
using UnityEngine;

namespace TouchScript.Layers
{
    public abstract class TouchLayer : MonoBehaviour
    {
        public string Name;

        //层被销毁时从管理器中移除, 与 TouchScript 一样
        protected virtual void OnDestroy()
        {
            TouchManager.Instance.RemoveLayer(this);
        }
    }
}
