// Stand-in for TouchScript.Gestures.FlickGesture (TouchScript): raises Flicked when the host or a test calls RaiseFlicked.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class FlickGesture : Gesture
    {
        public event EventHandler<EventArgs> Flicked;

        public bool RaiseFlicked(Vector2 screenPosition)
        {
            if (!Track(screenPosition, true)) return false;
            Raise(Flicked);
            return true;
        }
    }
}
