// Part of the stand-in for the Unity engine: ImagePosition.
namespace UnityEngine
{
    public enum ImagePosition
    {
        ImageLeft = 0,
        ImageAbove = 1,
        ImageOnly = 2,
        TextOnly = 3
    }
}
