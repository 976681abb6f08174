using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class PolySegmentTests
    {
        [Fact]
        public void SegmentKeepsASnapshotOfItsEnds()
        {
            VectorIndex a = new VectorIndex(new Vector3(1, 1, 0), 0);
            PolySegment s = new PolySegment(a, new VectorIndex(new Vector3(2, 1, 0), 1));

            a.v = Vector3.zero;

            Assert.Equal(new Vector3(1, 1, 0), s.p0.v);
        }

        [Fact]
        public void OutlineGetsOneSegmentPerEdgeIncludingTheClosingOne()
        {
            List<PolySegment> segs = PolySegment.GetPolySegment(new List<Vector3> { Vector3.zero, Vector3.right, Vector3.up }, 7);

            Assert.Equal(3, segs.Count);
            Assert.Equal(2, segs[2].p0.index);
            Assert.Equal(0, segs[2].p1.index);
        }
    }
}
