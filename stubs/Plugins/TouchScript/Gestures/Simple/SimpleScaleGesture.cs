// Stand-in for TouchScript.Gestures.Simple.SimpleScaleGesture (TouchScript): a two-finger pinch; LocalDeltaScale is the
// scale change of this step (1 = none). The host or a test fires RaiseScaled per step and RaiseScaleCompleted at the end.
using System;
using UnityEngine;

namespace TouchScript.Gestures.Simple
{
    public class SimpleScaleGesture : Gesture
    {
        public event EventHandler<EventArgs> Scaled;
        public event EventHandler<EventArgs> ScaleCompleted;

        float localDeltaScale = 1f;

        public float LocalDeltaScale
        {
            get { return localDeltaScale; }
        }

        public bool RaiseScaled(Vector2 screenPosition, float deltaScale)
        {
            if (!Track(screenPosition, false)) return false;
            localDeltaScale = deltaScale;
            Raise(Scaled);
            return true;
        }

        public bool RaiseScaleCompleted(Vector2 screenPosition)
        {
            if (!Track(screenPosition, false)) return false;
            localDeltaScale = 1f;
            Raise(ScaleCompleted);
            return true;
        }
    }
}
