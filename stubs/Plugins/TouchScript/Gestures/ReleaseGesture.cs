// Stand-in for TouchScript.Gestures.ReleaseGesture (TouchScript): raises Released when the host or a test calls RaiseReleased.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;

        public bool RaiseReleased(Vector2 screenPosition)
        {
            if (!Track(screenPosition, true)) return false;
            Raise(Released);
            return true;
        }
    }
}
