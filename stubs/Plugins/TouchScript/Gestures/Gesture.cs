// Stand-in for TouchScript.Gestures.Gesture (TouchScript): base of the gesture components, with the screen position state the scripts read.
// Nothing recognizes gestures here: the events are there for the scripts to subscribe to and are not raised.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        Vector2 screenPosition;
        Vector2 previousScreenPosition;
        List<Gesture> friendlyGestures = new List<Gesture>();

        public Vector2 ScreenPosition
        {
            get { return screenPosition; }
        }

        public Vector2 NormalizedScreenPosition
        {
            get { return Normalize(screenPosition); }
        }

        public Vector2 PreviousNormalizedScreenPosition
        {
            get { return Normalize(previousScreenPosition); }
        }

        //友好手势可以与本手势同时识别; 替身不做手势间的竞争, 只记录
        public void AddFriendlyGesture(Gesture gesture)
        {
            if (gesture == null || gesture == this) return;
            if (!friendlyGestures.Contains(gesture)) friendlyGestures.Add(gesture);
            if (!gesture.friendlyGestures.Contains(this)) gesture.friendlyGestures.Add(this);
        }

        static Vector2 Normalize(Vector2 position)
        {
            return new Vector2(position.x / Screen.width, position.y / Screen.height);
        }
    }
}
