// Part of the stand-in for the Unity engine: a running coroutine (see PlayerLoop.Coroutines.cs).
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Inner, Hook }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal float until;
        internal Coroutine inner;
        internal IYieldWait hook;

        internal Coroutine()
        {
        }
    }
}
