// Stand-in for TouchScript.Gestures.Simple.SimplePanGesture (TouchScript): a one-finger pan: the PanStarted,
// Panned and PanCompleted events (nothing raises them here).
using System;
using UnityEngine;

namespace TouchScript.Gestures.Simple
{
    public class SimplePanGesture : Gesture
    {
        public event EventHandler<EventArgs> PanStarted;
        public event EventHandler<EventArgs> Panned;
        public event EventHandler<EventArgs> PanCompleted;
    }
}
