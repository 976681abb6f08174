/*
 * Checks the plane and space geometry in GeometryLib. This covers projection onto lines and
 * segments, signed area and centroid, triangulation, laying a wall face flat, segment crossing,
 * ray and plane meeting, and bounding rectangles.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

namespace Tests.HomeTypeCoreTests
{
    public class GeometryLibTests
    {
        /// <summary>
        /// An L of six corners made from three unit squares, listed anticlockwise, with area 3.
        /// </summary>
        static readonly Vector3[] LShape = { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 2, 0), new Vector3(0, 2, 0) };

        [Fact]
        public void FootPointGivesItsParameterAlongTheLineUnclamped()
        {
            float t;

            Vector3 foot = GeometryLib.GetFootpoint(new Vector3(6, 3, 0), new Vector3(0, 0, 0), new Vector3(4, 0, 0), out t);

            Near(new Vector3(6, 0, 0), foot);
            // The foot (6,0) lies past the end at x = 4, and t = 6 / 4 = 1.5, so the parameter is
            // not clamped to 0..1.
            Assert.Equal(1.5f, t, 4);
        }

        [Fact]
        public void DistanceToASegmentBeyondItsEndIsTheDistanceToThatEnd()
        {
            // The foot of (7,4) falls past (4,0), so the distance is to that end: sqrt(3² + 4²) =
            // 5.
            Assert.Equal(5f, GeometryLib.GetDistancePointToSegment(new Vector3(7, 4, 0), new Vector3(0, 0, 0), new Vector3(4, 0, 0)), 4);
        }

        [Fact]
        public void AreaIsPositiveAnticlockwise()
        {
            Assert.Equal(3f, GeometryLib.GetPolyArea(LShape), 4);
            // Reversing the corner order flips the sign of the area, so the sign tells the
            // winding.
            Assert.Equal(-3f, GeometryLib.GetPolyArea(new[] { LShape[5], LShape[4], LShape[3], LShape[2], LShape[1], LShape[0] }), 4);
        }

        [Fact]
        public void CentreOfGravityIsWeightedByArea()
        {
            // Two unit squares and one more: (1*0.5 + 1*1.5 + 1*0.5) / 3 in x, the same in y.
            Near(new Vector3(5f / 6f, 5f / 6f, 0), GeometryLib.GetPolyCentreOfGravity(LShape));
        }

        [Fact]
        public void SpacePolygonCentreWorksOnAVerticalFace()
        {
            Vector3[] wall = { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, -3), new Vector3(0, 0, -3) };

            // The rectangle lies in the x–z plane with y fixed at 0. Its centre is the middle of
            // both spans.
            Near(new Vector3(2, 0, -1.5f), GeometryLib.GetSpacePolyCenterOfGravity(wall));
        }

        [Fact]
        public void TriangulationOfAConcaveOutlineCoversItsArea()
        {
            int[] tris = GeometryLib.AnalyzeTriangle(LShape, 0.001f);

            // Six corners give four triangles of three indices each.
            Assert.Equal(3 * 4, tris.Length);
            // Summing the triangle areas through the indices gives back the L's area of 3, so the
            // concave notch is not covered.
            Assert.Equal(3f, GeometryLib.GetSpacePolyArea(LShape, tris), 4);
        }

        [Fact]
        public void WallFaceIsLaidFlatKeepingItsSizes()
        {
            List<Vector3> wall = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(3, 4, 0), new Vector3(3, 4, -2), new Vector3(0, 0, -2) };

            // The wall runs 5 along the ground from (0,0,0) to (3,4,0) and drops 2 in z.
            List<Vector3> flat = GeometryLib.ChangePlane_XX(wall);

            Assert.Equal(5f, (flat[1] - flat[0]).magnitude, 4);
            Assert.Equal(2f, (flat[2] - flat[1]).magnitude, 4);
            // The second edge goes up the wall, and in the flat copy it points to +y.
            Assert.True(flat[2].y > flat[1].y);
            Assert.All(flat, p => Assert.Equal(0f, p.z));
        }

        [Fact]
        public void CrossingSegmentsGiveTheirCrossingPoint()
        {
            Vector3 hit = Vector3.zero;

            int r = GeometryLib.GetIntersection(new Vector3(0, 0, 0), new Vector3(2, 2, 0), new Vector3(0, 2, 0), new Vector3(2, 0, 0), ref hit);

            // The diagonals of the 2 × 2 square cross at its middle. A result of 1 means a
            // crossing was found and written into hit.
            Assert.Equal(1, r);
            Near(new Vector3(1, 1, 0), hit);
        }

        [Fact]
        public void SegmentsThatDoNotReachEachOtherDoNotCross()
        {
            Vector3 hit = Vector3.zero;

            // The lines would meet at (2,2), but that is beyond the first segment, so the result
            // is 0.
            Assert.Equal(0, GeometryLib.GetIntersection(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 4, 0), new Vector3(4, 0, 0), ref hit));
            // The two horizontal segments are parallel, and for them the result is -1.
            Assert.Equal(-1, GeometryLib.GetIntersection(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), ref hit));
        }

        [Fact]
        public void RayMeetsThePlaneThroughThreePoints()
        {
            float[] r = GeometryLib.GetRayProjectionPlane(new Ray(new Vector3(1, 5, 2), Vector3.down), Vector3.zero, Vector3.right, Vector3.forward);

            // The plane through zero, right and forward is y = 0. The downward ray meets it at
            // (1,0,2), returned as three floats.
            Assert.Equal(new[] { 1f, 0f, 2f }, r);
            // A ray pointing up moves away from the plane, and the result is null.
            Assert.Null(GeometryLib.GetRayProjectionPlane(new Ray(new Vector3(1, 5, 2), Vector3.up), Vector3.zero, Vector3.right, Vector3.forward));
        }

        [Fact]
        public void BoundingRectSpansAllPoints()
        {
            Rect r = GeometryLib.GetPolygonRect(new[] { new Vector3(3, -1, 0), new Vector3(-2, 4, 0) });

            // The minimum corner is (-2,-1). The width is 3 - (-2) = 5 and the height is 4 - (-1)
            // = 5.
            Assert.Equal(new Rect(-2, -1, 5, 5), r);
        }
    }
}
