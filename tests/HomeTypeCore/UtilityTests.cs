/*
 * Exercises HomeTypeCore.Utility one helper at a time with small worked inputs. It covers the
 * key=value parser with nested parentheses, vector, rotation and number parsing, the MD5 digest,
 * point, ring and bounds geometry, snapping a cursor against a 4 by 3 room, and the page and tile
 * layout helpers. Computed geometry is compared with VectorAssert.Near and exact results with
 * Assert.Equal.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

namespace Tests.HomeTypeCoreTests
{
    public class UtilityTests
    {
        [Fact]
        public void ParenthesisedValueIsOneValueWithoutItsParentheses()
        {
            // The content value holds semicolons and its own parentheses, yet it stays one value;
            // only its outer pair is removed.
            Dictionary<string, List<string>> kv = HomeTypeCore.Utility.ParseKeyValueRegex("command=BatchLoad;content=(mid=3;sub=(a=1;b=2));url=x.unity3d");

            Assert.Equal("mid=3;sub=(a=1;b=2)", kv["content"][0]);
            Assert.Equal("x.unity3d", kv["url"][0]);
            // Parsing the inner value again gives the next level down, so nested commands are read
            // one level per call.
            Assert.Equal("a=1;b=2", HomeTypeCore.Utility.ParseKeyValueRegex(kv["content"][0])["sub"][0]);
        }

        [Fact]
        public void RepeatedKeyAppendsItsValues()
        {
            // The same key twice yields a list of both values in order, and the trailing semicolon
            // adds no entry.
            Dictionary<string, List<string>> kv = HomeTypeCore.Utility.ParseKeyValueRegex("content=(a=1);content=(a=2);");

            Assert.Equal(new[] { "a=1", "a=2" }, kv["content"]);
        }

        [Fact]
        public void KeysAndValuesAreTrimmedAndAValueKeepsEverythingAfterTheFirstEqualsSign()
        {
            // The spaces around "adhere", "objLayer" and "up" are trimmed, and the url keeps its
            // later '=' and '&' signs.
            Dictionary<string, List<string>> kv = HomeTypeCore.Utility.ParseKeyValueRegex("adhere =HomeRoot_1@True_wall_inner_0,1 ; objLayer = up;url=http://h/a.php?x=1&y=2");

            Assert.Equal("HomeRoot_1@True_wall_inner_0,1", kv["adhere"][0]);
            Assert.Equal("up", kv["objLayer"][0]);
            Assert.Equal("http://h/a.php?x=1&y=2", kv["url"][0]);
        }

        [Fact]
        public void VectorWrittenByTheProgramOrByUnityParsesBack()
        {
            Vector3 v = new Vector3(1.25f, -2.5f, 3.125f);

            // The program's own "f6" text and Unity's "(1.250, -2.500, 3.125)" form must both
            // parse back to the same vector.
            Assert.Equal(v, HomeTypeCore.Utility.ParseVector<Vector3>(HomeTypeCore.Utility.Vector3ToString(v, "f6")));
            Assert.Equal(v, HomeTypeCore.Utility.ParseVector<Vector3>(v.ToString("f3")));
        }

        [Fact]
        public void RotationWrittenAsComponentsParsesBack()
        {
            Quaternion q = Quaternion.Euler(10, 75, -20);

            // The comparison is by angle, since the text is rounded to six places.
            Quaternion back = HomeTypeCore.Utility.ParseRotation(HomeTypeCore.Utility.GetToString(q, "f6"));

            Assert.True(Quaternion.Angle(q, back) < 0.01f);
        }

        [Fact]
        public void RotationWithThreeComponentsIsReadAsEulerAngles()
        {
            Quaternion q = HomeTypeCore.Utility.ParseRotation("(0.0, 90.0, 0.0)");

            // Three numbers are Euler angles: a 90 degree turn about y takes forward (+z) to +x.
            Near(Vector3.right, q * Vector3.forward);
        }

        [Fact]
        public void NumbersParseWithThePointAsDecimalSeparator()
        {
            // Surrounding spaces are trimmed, text that is not a number gives 0, and "3.9" read as
            // an int gives 3.
            Assert.Equal(2.5f, HomeTypeCore.Utility.ParseFloat(" 2.5 "));
            Assert.Equal(0f, HomeTypeCore.Utility.ParseFloat("abc"));
            Assert.Equal(3, HomeTypeCore.Utility.ParseInt("3.9"));
        }

        [Fact]
        public void Md5IsLowerCaseHexOfTheUtf8Bytes()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HomeTypeCore.Utility.MD5Encrypt("abc"));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HomeTypeCore.Utility.MD5Encrypt(new byte[] { 97, 98, 99 }));
        }

        [Fact]
        public void NumberArrayHoldsEveryIntegerOfTheName()
        {
            // Both integers after the last underscore come back in order.
            Assert.Equal(new[] { 3, 14 }, HomeTypeCore.Utility.GetNumberArray("True_wall_inner_3,14"));
        }

        [Fact]
        public void MovePointAlongDirIgnoresTheLengthOfTheDirection()
        {
            // The direction (0, 10, 0) counts only as a direction, so the point moves 2 along +y,
            // not 20.
            Near(new Vector3(1, 2, 0), HomeTypeCore.Utility.MovePointAlongDir(new Vector3(1, 0, 0), new Vector3(0, 10, 0), 2));
        }

        [Fact]
        public void RotateVSTurnsPointsAnticlockwiseAboutTheCentre()
        {
            // (2, 1) lies 1 to the right of the centre (1, 1); a 90 degree turn puts it 1 above,
            // at (1, 2).
            List<Vector3> r = HomeTypeCore.Utility.RotateVS(new List<Vector3> { new Vector3(2, 1, 0) }, 90, new Vector3(1, 1, 0));

            Near(new Vector3(1, 2, 0), r[0]);
        }

        [Fact]
        public void CopyWithOffsetRaisesZAndLeavesTheSourceAlone()
        {
            List<Vector3> src = new List<Vector3> { new Vector3(1, 2, 3) };

            List<Vector3> copy = HomeTypeCore.Utility.CopyVectorList(src, -0.5f);
            // Overwriting the copy checks that the source list stays as it was.
            copy[0] = Vector3.zero;

            Assert.Equal(new Vector3(1, 2, 3), src[0]);
            // The offset is added to z: 3 + (-0.5) = 2.5, while x and y are unchanged.
            Assert.Equal(new Vector3(1, 2, 2.5f), HomeTypeCore.Utility.CopyVectorList(src, -0.5f)[0]);
        }

        [Fact]
        public void CircularRingStartsOnPlusXAndRunsAnticlockwise()
        {
            // Radius 2 with 4 points gives steps of 90 degrees, starting at (2, 0) and then (0,
            // 2).
            List<Vector3> ring = HomeTypeCore.Utility.GetCircularRing(2, 4);

            Assert.Equal(4, ring.Count);
            Near(new Vector3(2, 0, 0), ring[0]);
            Near(new Vector3(0, 2, 0), ring[1]);
        }

        [Fact]
        public void ReverseMeshTrianglesFlipsEachTriangle()
        {
            // Each triple keeps its first index and swaps the other two, which flips its winding.
            Assert.Equal(new[] { 0, 2, 1, 3, 5, 4 }, HomeTypeCore.Utility.ReverseMeshTriangles(new[] { 0, 1, 2, 3, 4, 5 }));
        }

        [Fact]
        public void TriangleIsCompletedOppositeItsMiddlePoint()
        {
            // The fourth corner is first + third - middle: (0,0) + (1,1) - (1,0) = (0,1).
            List<Vector3> q = HomeTypeCore.Utility.TriangleToParallelogram(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) });

            Near(new Vector3(0, 1, 0), q[3]);
        }

        [Fact]
        public void BoundsVerticesGiveCornersCentreAndAxisEnds()
        {
            // For centre (1,1,1) and size (2,4,6) the box runs from (0,-1,-2) to (2,3,4); the 12
            // points are 8 corners, the centre, and three points moved from the centre to the
            // maximum face on each axis.
            Vector3[] vs = HomeTypeCore.Utility.GetBoundsVertices(new Bounds(new Vector3(1, 1, 1), new Vector3(2, 4, 6)));

            Assert.Equal(12, vs.Length);
            Assert.Equal(new Vector3(0, -1, -2), vs[0]);
            Assert.Equal(new Vector3(0, 3, -2), vs[4]);
            Assert.Equal(new Vector3(1, 1, 1), vs[8]);
            Assert.Equal(new Vector3(2, 1, 1), vs[9]);
        }

        /// <summary>
        /// A 4 by 3 rectangular room at z 0, used by the snapping tests below.
        /// </summary>
        static readonly List<List<Vector3>> Room = new List<List<Vector3>> { new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 3, 0), new Vector3(0, 3, 0) } };

        static List<List<PolySegment>> RoomSegments()
        {
            return new List<List<PolySegment>> { PolySegment.GetPolySegment(Room[0], 1) };
        }

        [Fact]
        public void CursorNearAVertexSnapsOntoIt()
        {
            VectorIndex v;
            VectorIndex h;

            // (3.9, 2.95) is within 0.2 of corner (4, 3), so the point jumps onto it and both
            // matches report vertex index 2.
            Vector3 p = HomeTypeCore.Utility.MouseCatch(new Vector3(3.9f, 2.95f, 0), Room, RoomSegments(), 0.2f, out v, out h);

            Assert.Equal(new Vector3(4, 3, 0), p);
            Assert.Equal(2, v.index);
            Assert.Equal(2, h.index);
        }

        [Fact]
        public void CursorInLineWithVerticesTakesTheirXAndY()
        {
            VectorIndex v;
            VectorIndex h;

            // x 3.95 is within 0.2 of the room's x = 4, but no vertex y is near 5.05, so only x
            // snaps and the second match stays null.
            Vector3 p = HomeTypeCore.Utility.MouseCatch(new Vector3(3.95f, 5.05f, 0), Room, RoomSegments(), 0.2f, out v, out h);

            Assert.Equal(new Vector3(4, 5.05f, 0), p);
            Assert.NotNull(v);
            Assert.Null(h);
        }

        [Fact]
        public void CursorNearASlantedEdgeSnapsToItsFootPoint()
        {
            List<List<Vector3>> triangle = new List<List<Vector3>> { new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 4, 0) } };
            VectorIndex v;
            VectorIndex h;

            // No vertex is near, so the point drops onto the slanted edge x + y = 4 at its foot
            // point (2, 2), and neither match is set.
            Vector3 p = HomeTypeCore.Utility.MouseCatch(new Vector3(2.1f, 2.1f, 0), triangle, new List<List<PolySegment>> { PolySegment.GetPolySegment(triangle[0], 1) }, 0.2f, out v, out h);

            Near(new Vector3(2, 2, 0), p);
            Assert.Null(v);
            Assert.Null(h);
        }

        [Fact]
        public void StraightCatchKeepsTheNewPointInLineWithTheLastOne()
        {
            VectorIndex v;
            VectorIndex h;

            // The move from (1, 3.2) is long in x and short in y, so the point keeps the last
            // point's y of 3.2 rather than the room's y of 3.
            Vector3 p = HomeTypeCore.Utility.CatchPositionStraight(new Vector3(6.3f, 3.05f, 0), new Vector3(1, 3.2f, 0), Room, 0.2f, out v, out h);

            Assert.Equal(new Vector3(6.3f, 3.2f, 0), p);
        }

        [Fact]
        public void StraightCatchAlignsTheFreeCoordinateWithAVertex()
        {
            VectorIndex v;
            VectorIndex h;

            // Here y comes from the last point (7.3), while the free x, 0.1 from the room's x = 4,
            // snaps onto it, and the vertex match reports that x.
            Vector3 p = HomeTypeCore.Utility.CatchPositionStraight(new Vector3(4.1f, 7, 0), new Vector3(8, 7.3f, 0), Room, 0.2f, out v, out h);

            Assert.Equal(new Vector3(4, 7.3f, 0), p);
            Assert.Equal(4f, v.v.x);
        }

        [Fact]
        public void PageRangeCentresTheCurrentPageAndStaysInsideTheBook()
        {
            int start = 0, end = 0;

            // Page 5 of 20 with a window of 5 shows two pages on each side: 3 to 7.
            HomeTypeCore.Utility.GetPageRange(5, 20, 5, ref start, ref end);
            Assert.Equal(new[] { 3, 7 }, new[] { start, end });

            // Near the end the window is pushed back inside the book, so page 19 gives 16 to 20,
            // not 17 to 21.
            HomeTypeCore.Utility.GetPageRange(19, 20, 5, ref start, ref end);
            Assert.Equal(new[] { 16, 20 }, new[] { start, end });
        }

        [Fact]
        public void RankPlacesTilesRowByRowAndRestartsOnEachPage()
        {
            // With 2 columns and 2 rows, index 3 is row 1, column 1: x = 96 + 40 = 136 and y =
            // -(96 + 10) = -106.
            Assert.Equal(new Vector2(136, -106), HomeTypeCore.Utility.GetRank(3, new Vector2(96, 96), 2, 2, 40, 10));
            // Index 4 is the first tile of the next page, so it goes back to (0, 0).
            Assert.Equal(Vector2.zero, HomeTypeCore.Utility.GetRank(4, new Vector2(96, 96), 2, 2, 40, 10));
        }

        [Fact]
        public void ArcPositionsSpreadTheAngleEvenlyAroundTheTop()
        {
            // Three points over 90 degrees at radius 10 sit at -45, 0 and 45 degrees from straight
            // up: the middle one is at (0, 10), the first at (-7.07, 7.07).
            List<Vector2> ps = HomeTypeCore.Utility.GetPosotion(3, 90, 10);

            Assert.True((ps[1] - new Vector2(0, 10)).magnitude < 1e-4f);
            Assert.True((ps[0] - new Vector2(-7.0710678f, 7.0710678f)).magnitude < 1e-4f);
        }
    }
}
