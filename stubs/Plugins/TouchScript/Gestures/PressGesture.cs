// Stand-in for TouchScript.Gestures.PressGesture (TouchScript): raises Pressed when the host or a test calls RaisePressed.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        public bool RaisePressed(Vector2 screenPosition)
        {
            if (!Track(screenPosition, true)) return false;
            Raise(Pressed);
            return true;
        }
    }
}
