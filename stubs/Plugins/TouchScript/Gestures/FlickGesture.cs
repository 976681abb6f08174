// Stand-in for TouchScript.Gestures.FlickGesture (TouchScript): the Flicked event (nothing raises it here).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class FlickGesture : Gesture
    {
        public event EventHandler<EventArgs> Flicked;
    }
}
