// Part of the stand-in for the Unity engine: an asynchronous operation a coroutine can yield.
// A subclass (e.g. AssetBundleCreateRequest) sets done and progressValue when its work is over.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction, IYieldWait
    {
        internal bool done;
        internal float progressValue;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1f : progressValue; }
        }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        bool IYieldWait.IsDone
        {
            get { return isDone; }
        }
    }
}
