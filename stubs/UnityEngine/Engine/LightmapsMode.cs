// Part of the stand-in for the Unity engine: LightmapsMode.
namespace UnityEngine
{
    public enum LightmapsMode
    {
        Single = 0,
        Dual = 1,
        Directional = 2
    }
}
