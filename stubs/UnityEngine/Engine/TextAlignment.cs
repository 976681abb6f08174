// Part of the stand-in for the Unity engine: TextAlignment.
namespace UnityEngine
{
    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }
}
