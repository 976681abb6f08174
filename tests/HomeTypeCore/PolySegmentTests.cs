/*
 * Checks that PolySegment.GetPolySegment turns three outline points into three segments, the last
 * of which closes from index 2 back to 0.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class PolySegmentTests
    {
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
