// Stand-in for TouchScript.Layers.CameraLayer (TouchScript): a layer that hit-tests through a camera, limited to LayerMask.
using UnityEngine;

namespace TouchScript.Layers
{
    public class CameraLayer : TouchLayer
    {
        public LayerMask LayerMask = -1;
    }
}
