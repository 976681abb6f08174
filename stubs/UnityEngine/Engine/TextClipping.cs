// Part of the stand-in for the Unity engine: TextClipping.
namespace UnityEngine
{
    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }
}
