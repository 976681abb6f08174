// Stand-in for TouchScript.Gestures.ReleaseGesture (TouchScript): the Released event (nothing raises it here).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;
    }
}
