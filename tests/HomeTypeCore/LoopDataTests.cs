/*
 * Checks LoopData index arithmetic over an outline of n nodes. It covers neighbours that wrap when
 * the outline is closed and return -1 when open, index shifting after an insert, and forward
 * distance.
 */
using HomeTypeCore;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class LoopDataTests
    {
        [Fact]
        public void ClosedOutlineWrapsAtBothEnds()
        {
            LoopData ld = new LoopData(4);

            // On a closed outline of 4, the node after 3 is 0 and the node before 0 is 3.
            Assert.Equal(0, ld.NextNode(3));
            Assert.Equal(3, ld.PreNode(0));
            Assert.Equal(2, ld.NextNode(1));
        }

        [Fact]
        public void OpenOutlineHasNoNeighbourPastItsEnds()
        {
            LoopData ld = new LoopData(4);
            ld.isLoop = false;

            // Once isLoop is false, stepping past either end gives -1.
            Assert.Equal(-1, ld.NextNode(3));
            Assert.Equal(-1, ld.PreNode(0));
        }

        [Fact]
        public void IndicesFromTheInsertOnMoveUpByOne()
        {
            LoopData ld = new LoopData(6);

            // Inserting at 2 leaves indices below 2 as they were and moves 2 and above up by one.
            ld.Insert(2);

            Assert.Equal(1, ld.GetInsertIndex(1));
            Assert.Equal(3, ld.GetInsertIndex(2));
            Assert.Equal(5, ld.GetInsertIndex(4));
        }

        [Fact]
        public void DistanceForwardWrapsRoundAClosedOutline()
        {
            LoopData ld = new LoopData(5);

            Assert.Equal(2, ld.DistanceForward(1, 3));
            // On 5 nodes, going forward from 4 passes 0 and reaches 1, which is two steps.
            Assert.Equal(2, ld.DistanceForward(4, 1));
        }
    }
}
