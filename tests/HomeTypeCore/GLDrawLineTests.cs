/*
 * Checks how many line segments GLDrawLine queues for each shape, read back through GetLength.
 * Shapes add to one shared queue until Clear empties it.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class GLDrawLineTests
    {
        static readonly List<Vector3> Square = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) };

        [Fact]
        public void PolygonIsClosedFromTheLastPointBackToTheFirst()
        {
            GLDrawLine gl = new GLDrawLine();

            gl.SetPolygon(Square, Color.red);

            // Four corners give four segments, because the last point is joined back to the first.
            Assert.Equal(4, gl.GetLength());
        }

        [Fact]
        public void LinesStayOpen()
        {
            GLDrawLine gl = new GLDrawLine();

            gl.SetLines(Square, Color.red);

            // The same four points as open lines give three segments, with no closing edge.
            Assert.Equal(3, gl.GetLength());
        }

        [Fact]
        public void CircleIsFourArcsOfTenSegments()
        {
            GLDrawLine gl = new GLDrawLine();

            gl.SetCircle(Vector3.zero, 1f, Color.red);

            // A circle is queued as 40 segments, whatever its radius.
            Assert.Equal(40, gl.GetLength());
        }

        [Fact]
        public void ArrowShaftIsDrawnOnlyWhenLongerThanTheGap()
        {
            GLDrawLine longArrow = new GLDrawLine();
            GLDrawLine shortArrow = new GLDrawLine();

            longArrow.AddArrow(Vector3.zero, new Vector3(3, 0, 0), Color.red);
            shortArrow.AddArrow(Vector3.zero, new Vector3(1, 0, 0), Color.red);

            // A 3-unit arrow queues 2 segments. A 1-unit arrow queues none, not even its head.
            Assert.Equal(2, longArrow.GetLength());
            Assert.Equal(0, shortArrow.GetLength());
        }

        [Fact]
        public void PlaneGridHasALinePerStepPlusTwoCentreRings()
        {
            GLDrawLine gl = new GLDrawLine();

            gl.DrawPlaneGrid(Vector3.zero, 0.25f, 0.5f, 8, 4, Color.gray, Color.white);

            // There is one line more than each count, 8 + 1 and 4 + 1, and the 80 matches two
            // 40-segment circles from the circle case.
            Assert.Equal(9 + 5 + 80, gl.GetLength());
        }

        [Fact]
        public void QuadOutlinesRunThroughAllCornersAsOneLoop()
        {
            GLDrawLine gl = new GLDrawLine();
            List<Quads> quads = new List<Quads> { Quads.ParseQuads(new Rect(0, 0, 1, 1)), Quads.ParseQuads(new Rect(2, 0, 1, 1)) };

            gl.DrawQuadsLines(quads, Color.yellow);

            // Two rectangles with four corners each give eight segments.
            Assert.Equal(8, gl.GetLength());
        }

        [Fact]
        public void ClearDropsTheQueuedLines()
        {
            GLDrawLine gl = new GLDrawLine();
            gl.SetPolygon(Square, Color.red);

            gl.Clear();

            // Clear empties the queue filled by SetPolygon, so the count goes back to zero.
            Assert.Equal(0, gl.GetLength());
        }
    }
}
