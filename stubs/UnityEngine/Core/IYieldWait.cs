// Part of the stand-in for the Unity engine: the hook for yieldable objects of the stand-in (WWW,
// AsyncOperation and the like). A coroutine that yields an object implementing it waits, frame by
// frame, until IsDone is true, then resumes in the coroutine pass after Update.
namespace UnityEngine
{
    internal interface IYieldWait
    {
        bool IsDone { get; }
    }
}
