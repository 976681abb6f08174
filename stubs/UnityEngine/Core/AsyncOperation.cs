// Part of the stand-in for the Unity engine: an asynchronous operation a coroutine can yield.
// A subclass (e.g. AssetBundleCreateRequest) sets done when its work is over.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction, IYieldWait
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        bool IYieldWait.IsDone
        {
            get { return isDone; }
        }
    }
}
