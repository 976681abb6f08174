// Stand-in for TouchScript.Layers.FullscreenLayer (TouchScript): a layer that takes every touch; Camera is its camera, the main camera by default.
using UnityEngine;

namespace TouchScript.Layers
{
    public class FullscreenLayer : TouchLayer
    {
        [SerializeField]
        Camera targetCamera;

        public Camera Camera
        {
            get { return targetCamera != null ? targetCamera : Camera.main; }
            set { targetCamera = value; }
        }
    }
}
