// Part of the stand-in for the Unity engine: one touch on the screen, as the host reports it.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }
}
