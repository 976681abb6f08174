/*
 * Checks that Segment works out length and centre from its two end points when it is constructed.
 */
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class SegmentTests
    {
        [Fact]
        public void LengthAndCentreAreWorkedOutFromTheEnds()
        {
            Segment s = new Segment(new Vector3(1, 1, 0), new Vector3(4, 5, 0), 0, 1, 7);

            // The ends differ by (3,4), so the length is 5 and the centre is the average of the
            // ends, (2.5,3).
            Assert.Equal(5f, s.length, 4);
            Assert.True((s.center - new Vector3(2.5f, 3f, 0)).magnitude < 1e-5f);
        }
    }
}
