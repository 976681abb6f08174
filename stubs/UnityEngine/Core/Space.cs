// Part of the stand-in for the Unity engine: the space a rotation or translation is given in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
