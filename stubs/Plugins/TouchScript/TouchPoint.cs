// Stand-in for TouchScript.TouchPoint (TouchScript): one active touch.
using UnityEngine;

namespace TouchScript
{
    public sealed class TouchPoint
    {
        public int Id { get; private set; }
        public Vector2 Position { get; set; }

        public TouchPoint(int id, Vector2 position)
        {
            Id = id;
            Position = position;
        }
    }
}
