// Stand-in for TouchScript.Gestures.LongPressGesture (TouchScript): the LongPressed event (nothing raises it here).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class LongPressGesture : Gesture
    {
        public event EventHandler<EventArgs> LongPressed;
    }
}
