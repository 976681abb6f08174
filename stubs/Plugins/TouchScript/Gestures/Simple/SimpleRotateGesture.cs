// Stand-in for TouchScript.Gestures.Simple.SimpleRotateGesture (TouchScript): a two-finger twist; DeltaRotation is the
// angle of this step in degrees. The host or a test fires RaiseRotated per step.
using System;
using UnityEngine;

namespace TouchScript.Gestures.Simple
{
    public class SimpleRotateGesture : Gesture
    {
        public event EventHandler<EventArgs> Rotated;

        float deltaRotation;

        public float DeltaRotation
        {
            get { return deltaRotation; }
        }

        public bool RaiseRotated(Vector2 screenPosition, float delta)
        {
            if (!Track(screenPosition, false)) return false;
            deltaRotation = delta;
            Raise(Rotated);
            return true;
        }
    }
}
