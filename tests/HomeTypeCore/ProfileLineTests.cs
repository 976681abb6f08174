/*
 * Checks ProfileLine offsetting for wall outlines. It covers growing a closed outline, left and
 * right offsets of an open line, and building wall strips with raised copies from a centre line.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

namespace Tests.HomeTypeCoreTests
{
    public class ProfileLineTests
    {
        [Fact]
        public void ExpandOfAClockwiseSquareGrowsEverySideByTheDistance()
        {
            List<Vector3> square = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) };

            // The square runs clockwise, and Expand pushes every corner 0.1 outward in both axes.
            List<Vector3> grown = ProfileLine.Expand(square, 0.1f);

            Near(new Vector3(-0.1f, -0.1f, 0), grown[0]);
            Near(new Vector3(-0.1f, 1.1f, 0), grown[1]);
            Near(new Vector3(1.1f, 1.1f, 0), grown[2]);
            Near(new Vector3(1.1f, -0.1f, 0), grown[3]);
        }

        [Fact]
        public void EndsOfAnOpenLineArePushedSquareToTheirEdgeAndKeepTheirHeight()
        {
            List<Vector3> line = new List<Vector3> { new Vector3(0, 0, 2), new Vector3(2, 0, 2) };
            List<Vector3> left;
            List<Vector3> right;

            // False marks the line as open. Each point gets a left and a right offset 0.5 from the
            // line.
            ProfileLine.GetAngularBisectors(line, false, 0.5f, out left, out right);

            // The offsets of the end points stay square to the single edge and keep z = 2.
            Near(new Vector3(0, 0.5f, 2), left[0]);
            Near(new Vector3(2, 0.5f, 2), left[1]);
            // The right offset lies on the opposite side at -0.5.
            Near(new Vector3(0, -0.5f, 2), right[0]);
        }

        [Fact]
        public void CoincidentNeighboursAreSkippedWhenFindingTheCorner()
        {
            // Points 1 and 2 are the same, so the corner has to be found from points 0 and 3.
            List<Vector3> line = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
            List<Vector3> left;
            List<Vector3> right;

            ProfileLine.GetAngularBisectors(line, false, 0.1f, out left, out right);

            // The doubled corner gets the same right-angle offset as a single one.
            Near(new Vector3(0.9f, 0.1f, 0), left[1]);
            Near(new Vector3(0.9f, 0.1f, 0), left[2]);
        }

        [Fact]
        public void ClosedWallGetsOneStripPerEdgeIncludingTheClosingEdge()
        {
            List<Vector3> square = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 4, 0), new Vector3(0, 4, 0) };

            // The closed square gives the wall strips. The 2.8 and 1.0 set how far the raised
            // copies are moved.
            ProfileLine pl = new ProfileLine(square, 0.2f, 0.05f, 0.1f, 2.8f, 1.0f, true);

            Assert.Equal(4, pl.borderPolyVectors.Count);
            // The fourth strip is the closing edge from corner 3 back to corner 0.
            Vector3[] closing = pl.borderPolyVectors[3];
            Near(pl.offsetPoints[3], closing[0]);
            Near(pl.offsetPoints[0], closing[1]);
            Near(pl.shrinkOffsetPoints[0], closing[2]);
            Near(pl.shrinkOffsetPoints[3], closing[3]);
            // The half-thickness strip is 0.2 wide across each wall.
            Assert.Equal(0.2f, GeometryLib.GetDistancePointToSegment(closing[0], closing[3], closing[2]), 3);
        }

        [Fact]
        public void OpenWallHasNoClosingStripAndItsRaisedCopiesMoveAlongMinusZ()
        {
            List<Vector3> line = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 3, 0) };

            // The open line has three points and two edges.
            ProfileLine pl = new ProfileLine(line, 0.2f, 0.05f, 0.1f, 2.8f, 1.0f, false);

            // Without the closing flag there is no strip from the last point back to the first.
            Assert.Equal(2, pl.borderPolyVectors.Count);
            // The _H copy is the same strip moved by 2.8 along -z.
            Near(pl.borderPolyVectors[1][2] - new Vector3(0, 0, 2.8f), pl.borderPolyVectors_H[1][2]);
            // The _Balcony copy is moved by 1.0 along -z.
            Near(pl.borderPolyVectors[0][0] - new Vector3(0, 0, 1.0f), pl.borderPolyVectors_Balcony[0][0]);
        }
    }
}
