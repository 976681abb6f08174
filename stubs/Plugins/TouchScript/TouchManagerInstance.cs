// Stand-in for TouchScript's touch manager instance (the object behind TouchManager.Instance): the registered layers and the active touches.
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Layers;

namespace TouchScript
{
    public sealed class TouchManagerInstance
    {
        List<TouchLayer> layers = new List<TouchLayer>();
        List<TouchPoint> activeTouches = new List<TouchPoint>();
        int nextTouchId;

        public IList<TouchLayer> Layers
        {
            get { return layers.AsReadOnly(); }
        }

        public IList<TouchPoint> ActiveTouches
        {
            get { return activeTouches.AsReadOnly(); }
        }

        //已注册的层不再重复添加
        public bool AddLayer(TouchLayer layer)
        {
            if (layer == null || layers.Contains(layer)) return false;
            layers.Add(layer);
            return true;
        }

        public bool RemoveLayer(TouchLayer layer)
        {
            return layers.Remove(layer);
        }

        // Host or test side: a finger (or the mouse) goes down at position and stays active until EndTouch.
        public TouchPoint BeginTouch(Vector2 position)
        {
            TouchPoint touch = new TouchPoint(nextTouchId++, position);
            activeTouches.Add(touch);
            return touch;
        }

        public void EndTouch(TouchPoint touch)
        {
            activeTouches.Remove(touch);
        }

        // Host or test side: forget every touch and layer, as a fresh player start would.
        public void Reset()
        {
            layers.Clear();
            activeTouches.Clear();
        }
    }
}
