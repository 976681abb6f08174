// Stand-in for TouchScript.Gestures.TapGesture (TouchScript): the Tapped event (nothing raises it here).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;
    }
}
