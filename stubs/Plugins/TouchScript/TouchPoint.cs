// Stand-in for TouchScript.TouchPoint (TouchScript): one active touch.
using UnityEngine;

namespace TouchScript
{
    public sealed class TouchPoint
    {
        public int Id { get; private set; }
    }
}
