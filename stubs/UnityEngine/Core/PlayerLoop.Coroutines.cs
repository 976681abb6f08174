// Part of the stand-in for the Unity engine: the loop's coroutine scheduler and Invoke timers.
// A coroutine runs at once up to its first yield; then null (or any other object) resumes it in the
// next frame after Update, WaitForSeconds once Time.time has passed, WaitForEndOfFrame after OnGUI,
// WaitForFixedUpdate after the next FixedUpdate, a Coroutine or IEnumerator when that inner routine
// ends, and an IYieldWait (WWW, AsyncOperation) in the pass after Update once IsDone is true.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        class InvokeItem
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
            internal float repeat;
            internal bool cancelled;
        }

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeItem> invokes = new List<InvokeItem>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null", owner);
                return null;
            }
            if (!owner.m_gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.methodName = methodName;
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, co.owner);
                more = false;
            }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.frame = Time.frameCount;
            co.inner = null;
            co.hook = null;
            if (y is WaitForSeconds)
            {
                co.wait = Coroutine.Wait.Seconds;
                co.until = Time.time + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
            else if (y is WaitForFixedUpdate) co.wait = Coroutine.Wait.FixedUpdate;
            else if (y is Coroutine)
            {
                co.wait = Coroutine.Wait.Inner;
                co.inner = (Coroutine)y;
            }
            else if (y is IEnumerator)
            {
                co.wait = Coroutine.Wait.Inner;
                co.inner = StartCoroutine(co.owner, (IEnumerator)y, null);
            }
            else if (y is IYieldWait)
            {
                co.wait = Coroutine.Wait.Hook;
                co.hook = (IYieldWait)y;
            }
            else co.wait = Coroutine.Wait.NextFrame;
        }

        // NextFrame is the pass after Update: it also resumes WaitForSeconds, IYieldWait and inner routines.
        static void ResumeCoroutines(Coroutine.Wait pass)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool go;
                switch (co.wait)
                {
                    case Coroutine.Wait.NextFrame:
                        go = pass == Coroutine.Wait.NextFrame && co.frame < Time.frameCount;
                        break;
                    case Coroutine.Wait.Seconds:
                        go = pass == Coroutine.Wait.NextFrame && co.frame < Time.frameCount && Time.time >= co.until;
                        break;
                    case Coroutine.Wait.Hook:
                        go = pass == Coroutine.Wait.NextFrame && co.frame < Time.frameCount && co.hook.IsDone;
                        break;
                    case Coroutine.Wait.Inner:
                        go = pass == Coroutine.Wait.NextFrame && ((object)co.inner == null || co.inner.done);
                        break;
                    default:
                        go = pass == co.wait;
                        break;
                }
                if (go) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.done || (object)co.owner != owner) continue;
                if (methodName != null && co.methodName != methodName) continue;
                if (routine != null && co.routine != routine) continue;
                if ((object)coroutine != null && co != coroutine) continue;
                co.done = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            InvokeItem item = new InvokeItem();
            item.owner = owner;
            item.method = method;
            item.time = Time.time + time;
            item.repeat = repeat;
            invokes.Add(item);
        }

        static void RunInvokes()
        {
            foreach (InvokeItem item in invokes.ToArray())
            {
                if (item.cancelled) continue;
                if (item.owner.destroyed)
                {
                    item.cancelled = true;
                    continue;
                }
                if (Time.time < item.time) continue;
                if (item.repeat > 0f) item.time += item.repeat;
                else item.cancelled = true;
                if (!Messages.Call(item.owner, item.method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + item.owner.GetType().Name + "." + item.method + " couldn't be called.", item.owner);
                }
            }
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeItem item in invokes)
            {
                if ((object)item.owner == owner && (method == null || item.method == method)) item.cancelled = true;
            }
        }
    }
}
