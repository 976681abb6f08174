// Stand-in for TouchScript.Gestures.TapGesture (TouchScript): raises Tapped when the host or a test calls RaiseTapped.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;

        public bool RaiseTapped(Vector2 screenPosition)
        {
            if (!Track(screenPosition, true)) return false;
            Raise(Tapped);
            return true;
        }
    }
}
