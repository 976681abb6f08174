// Stand-in for TouchScript.Gestures.Simple.SimpleScaleGesture (TouchScript): a two-finger pinch; LocalDeltaScale is the
// scale change of this step (1 = none). Nothing raises Scaled or ScaleCompleted here.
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
    }
}
