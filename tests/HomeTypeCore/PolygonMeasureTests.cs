/*
 * Checks PolygonMeasure on a 4 × 3 room. It pairs neighbouring points into edges, places
 * edge-length labels outside the room, and measures a corner angle while queuing its drawing into
 * the shared GLDrawLine.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

namespace Tests.HomeTypeCoreTests
{
    public class PolygonMeasureTests
    {
        static readonly List<Vector3> Room = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 3, 0), new Vector3(0, 3, 0) };

        [Fact]
        public void MeasureDataPairsNeighboursAndClosesLoops()
        {
            // Without the closing flag, four points give only three edges.
            Assert.Equal(3, PolygonMeasure.CreateMeasureData(Room).Count);
            List<Vector3[]> loop = PolygonMeasure.CreateMeasureData(Room, true);
            Assert.Equal(4, loop.Count);
            // With the flag set, the extra last edge runs from the last point back to the first.
            Assert.Equal(new[] { Room[3], Room[0] }, loop[3]);
        }

        [Fact]
        public void EdgeLengthLabelSitsOutsideTheRoomAtTheRadius()
        {
            PolygonMeasure pm = new PolygonMeasure { gl = new GLDrawLine(), radius = 0.5f };
            List<MeasuureResult> outline;
            List<MeasuureResult> overall;

            // The closed edge list and the room outline go in, and two lists of labels come out.
            pm.MeasureLineLength(PolygonMeasure.CreateMeasureData(Room, true), Room, true, out outline, out overall);

            Assert.Equal("4.00", outline[0].text);
            // The bottom edge's midpoint (2,0) is pushed 0.5 to the side away from the room, which
            // gives y = -0.5.
            Near(new Vector3(2, -0.5f, 0), outline[0].position);
            Assert.Equal("3.00", outline[1].text);
            // The right edge's midpoint (4,1.5) moves 0.5 outward to x = 4.5.
            Near(new Vector3(4.5f, 1.5f, 0), outline[1].position);
            // The overall labels give the room's 4.00 width and 3.00 height, with two decimals as
            // in the edge labels.
            Assert.Equal(new[] { "4.00", "3.00" }, overall.ConvertAll(r => r.text));
        }

        [Fact]
        public void CornerAngleIsMeasuredBetweenItsNeighbours()
        {
            PolygonMeasure pm = new PolygonMeasure { gl = new GLDrawLine() };
            MeasuureResult r;

            pm.MeasureLineAngle(Room, 1, 0, 2, Color.white, out r);

            Assert.Equal("90°", r.text);
            // Measuring the corner also queues 10 segments into gl.
            Assert.Equal(10, pm.gl.GetLength());
        }
    }
}
