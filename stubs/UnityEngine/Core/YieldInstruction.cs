// Part of the stand-in for the Unity engine: the base of the objects a coroutine yields.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
