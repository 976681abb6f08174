/*
 * Checks that SignalSends hands one payload to every ReceiverItem, calling the method named in
 * each item's action on that item's GameObject. It also checks that items which cannot take the
 * call are passed over.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Records each payload it receives, kept apart by the method that got it, so the tests can see
    /// which action was called on which object.
    /// </summary>
    public class SignalRecorder : MonoBehaviour
    {
        public List<object> got = new List<object>();
        public List<object> other = new List<object>();

        void OnSignal(object payload)
        {
            got.Add(payload);
        }

        void OnOther(object payload)
        {
            other.Add(payload);
        }
    }

    public class SignalSendsTests
    {
        static ReceiverItem Item(GameObject go, string action)
        {
            ReceiverItem item = new ReceiverItem();
            item.receiver = go;
            item.action = action;
            return item;
        }

        [Fact]
        public void EveryReceiverGetsThePayloadThroughItsAction()
        {
            PlayerLoop.Reset();
            SignalRecorder a = new GameObject("a").AddComponent<SignalRecorder>();
            SignalRecorder b = new GameObject("b").AddComponent<SignalRecorder>();
            SignalSends s = new SignalSends();
            // Each item names a different method, so the payload must reach a only through
            // OnSignal and b only through OnOther.
            s.receives = new ReceiverItem[] { Item(a.gameObject, "OnSignal"), Item(b.gameObject, "OnOther") };

            // The first argument is the sender. Passing a here does not keep a from receiving the
            // payload.
            s.SendSigna(a, "command=Delete");

            Assert.Equal(new object[] { "command=Delete" }, a.got.ToArray());
            // a's item names only OnSignal, so its other list stays empty.
            Assert.Empty(a.other);
            Assert.Equal(new object[] { "command=Delete" }, b.other.ToArray());
        }

        [Fact]
        public void AReceiverWithoutTheMethodIsSkippedAndTheRestStillGetIt()
        {
            PlayerLoop.Reset();
            GameObject empty = new GameObject("empty");
            SignalRecorder b = new GameObject("b").AddComponent<SignalRecorder>();
            SignalSends s = new SignalSends();
            // The first item names a method its object lacks, and the second entry is null.
            // Neither may stop delivery to the third.
            s.receives = new ReceiverItem[] { Item(empty, "OnSignal"), null, Item(b.gameObject, "OnSignal") };

            // A float payload is delivered unchanged, showing that payloads are not limited to
            // strings.
            s.SendSigna(b, 2.5f);

            Assert.Equal(new object[] { 2.5f }, b.got.ToArray());
        }
    }
}
