// Stand-in for TouchScript.Gestures.Gesture (TouchScript): base of the gesture components, with the screen position state the scripts read.
// Nothing recognizes gestures here: the host or a test fires them with the Raise... method of each gesture, which
// sets the state (screen position and the gesture's own values) and then raises the event, as a recognized gesture
// does. A gesture that is disabled, or whose object is inactive, does not fire (Raise... returns false).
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

        // Sets the position for the next event. begin: the gesture starts here, so the previous
        // position is the same point; otherwise the former position becomes the previous one.
        protected bool Track(Vector2 position, bool begin)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            previousScreenPosition = begin ? position : screenPosition;
            screenPosition = position;
            return true;
        }

        protected void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null) handler(this, EventArgs.Empty);
        }

        static Vector2 Normalize(Vector2 position)
        {
            return new Vector2(position.x / Screen.width, position.y / Screen.height);
        }
    }
}
