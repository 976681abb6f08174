// Stand-in for TouchScript.Gestures.Simple.SimplePanGesture (TouchScript): a one-finger pan; the host or a test fires
// RaisePanStarted at the first point, RaisePanned at each later point and RaisePanCompleted at the last.
using System;
using UnityEngine;

namespace TouchScript.Gestures.Simple
{
    public class SimplePanGesture : Gesture
    {
        public event EventHandler<EventArgs> PanStarted;
        public event EventHandler<EventArgs> Panned;
        public event EventHandler<EventArgs> PanCompleted;

        public bool RaisePanStarted(Vector2 screenPosition)
        {
            if (!Track(screenPosition, true)) return false;
            Raise(PanStarted);
            return true;
        }

        public bool RaisePanned(Vector2 screenPosition)
        {
            if (!Track(screenPosition, false)) return false;
            Raise(Panned);
            return true;
        }

        public bool RaisePanCompleted(Vector2 screenPosition)
        {
            if (!Track(screenPosition, false)) return false;
            Raise(PanCompleted);
            return true;
        }
    }
}
