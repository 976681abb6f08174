// Stand-in for TouchScript.Gestures.PressGesture (TouchScript): the Pressed event (nothing raises it here).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;
    }
}
