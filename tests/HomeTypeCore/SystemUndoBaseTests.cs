/*
 * Tests SystemUndoBase through a small step type, a subclass that pushes steps, and a static
 * handler class that logs its calls. Init sets the history limit and the handler type before any
 * push. On undo or redo the handler gets the step, the previous step with the same id (or null),
 * and a direction, and each call lands in the shared calls list. The tests check undo and redo
 * order, the redo tail a new push drops, the empty history, and trimming to the limit.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class UndoStep
    {
        public int id;
        public string type = "Move";
        public string tag;
    }

    // The handler class the undo history calls by name: "Handler" + type.
    public static class UndoStepHandlers
    {
        /// <summary>
        /// This list is static, so it outlives each test; the test class constructor empties it.
        /// </summary>
        public static List<string> calls = new List<string>();

        public static void HandlerMove(UndoStep sp, UndoStep last, int dir)
        {
            // Each entry reads "step tag|other step tag or null|direction", so one string checks
            // all three arguments.
            calls.Add(sp.tag + "|" + (last == null ? "null" : last.tag) + "|" + dir);
        }
    }

    public class UndoStepHistory : SystemUndoBase<UndoStep>
    {
        public static void Add(int id, string tag)
        {
            Push(new UndoStep { id = id, tag = tag });
        }
    }

    public class SystemUndoBaseTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test: Init sets a
        /// limit of 50 and the handler class, and the log is emptied.
        /// </summary>
        public SystemUndoBaseTests()
        {
            UndoStepHistory.Init(50, typeof(UndoStepHandlers));
            UndoStepHandlers.calls.Clear();
        }

        [Fact]
        public void UndoHandsTheLastStepAndThePreviousStepOfTheSameIdToTheHandler()
        {
            UndoStepHistory.Add(1, "a1");
            UndoStepHistory.Add(2, "b1");
            UndoStepHistory.Add(1, "a2");

            UndoStep undone = UndoStepHistory.Undo();

            Assert.Equal("a2", undone.tag);
            // The other step passed is a1, the last one with id 1, not b1 that was pushed just
            // before; undo passes -1.
            Assert.Equal(new[] { "a2|a1|-1" }, UndoStepHandlers.calls);
            Assert.True(UndoStepHistory.RedoEnabled());
        }

        [Fact]
        public void RedoReappliesTheUndoneStep()
        {
            UndoStepHistory.Add(1, "a1");
            UndoStepHistory.Add(1, "a2");
            UndoStepHistory.Undo();
            UndoStepHistory.Undo();

            UndoStep redone = UndoStepHistory.Redo();

            Assert.Equal("a1", redone.tag);
            // Calls 0 and 1 are the two undos; the redo of a1 passes a2 as the other step and 1 as
            // the direction.
            Assert.Equal("a1|a2|1", UndoStepHandlers.calls[2]);
            // a2 is still ahead of a1, so one more redo remains.
            Assert.True(UndoStepHistory.RedoEnabled());
        }

        [Fact]
        public void PushAfterUndoDropsTheRedoTail()
        {
            UndoStepHistory.Add(1, "a1");
            UndoStepHistory.Add(1, "a2");
            UndoStepHistory.Add(1, "a3");
            UndoStepHistory.Undo();
            UndoStepHistory.Undo();

            UndoStepHistory.Add(1, "b");

            Assert.False(UndoStepHistory.RedoEnabled());
            // a2 and a3 are gone, so the stack holds only a1 and the new b.
            Assert.Equal(new[] { "a1", "b" }, UndoStepHistory.undoStack.ConvertAll(s => s.tag));
        }

        [Fact]
        public void NothingToUndoGivesNullAndCallsNoHandler()
        {
            UndoStepHistory.Add(1, "a1");
            UndoStepHistory.Undo();

            Assert.False(UndoStepHistory.UndoEnabled());
            Assert.Null(UndoStepHistory.Undo());
            // Only the first undo, the one that had a step, reached the handler.
            Assert.Single(UndoStepHandlers.calls);
        }

        [Fact]
        public void HistoryKeepsOnlyTheNewestStepsUpToTheLimit()
        {
            // This overrides the constructor's limit of 50; after five pushes only s3 to s5 stay,
            // oldest first.
            UndoStepHistory.Init(3, typeof(UndoStepHandlers));
            for (int i = 1; i <= 5; i++)
                UndoStepHistory.Add(i, "s" + i);

            Assert.Equal(new[] { "s3", "s4", "s5" }, UndoStepHistory.undoStack.ConvertAll(s => s.tag));
            Assert.Equal("s5", UndoStepHistory.Undo().tag);
            Assert.Equal("s4", UndoStepHistory.Undo().tag);
            Assert.Equal("s3", UndoStepHistory.Undo().tag);
            Assert.False(UndoStepHistory.UndoEnabled());
        }
    }
}
