// Part of the stand-in for the Unity engine: yielded to resume after LateUpdate, rendering and OnGUI.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
