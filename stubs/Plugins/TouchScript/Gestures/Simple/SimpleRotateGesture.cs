// Stand-in for TouchScript.Gestures.Simple.SimpleRotateGesture (TouchScript): a two-finger twist; DeltaRotation is the
// angle of this step in degrees. Nothing raises Rotated here.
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
    }
}
