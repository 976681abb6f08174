// Stand-in for TouchScript.Gestures.LongPressGesture (TouchScript): raises LongPressed when the host or a test calls RaiseLongPressed.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class LongPressGesture : Gesture
    {
        public event EventHandler<EventArgs> LongPressed;

        public bool RaiseLongPressed(Vector2 screenPosition)
        {
            if (!Track(screenPosition, true)) return false;
            Raise(LongPressed);
            return true;
        }
    }
}
