/*
 * Checks PolygonOperation's face clipping and room splitting on axis-aligned rectangles. Rect
 * builds the outlines, and Area sums the triangles ClipDifference returns so that hole cutting can
 * be checked against plain arithmetic. PolygonsCalculate is tried with a room drawn across another
 * and with one that only touches it. GetSubvsIndex is tried with a point on an outline's edge and
 * a point inside an outline.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    public class PolygonOperationTests
    {
        /// <summary>
        /// The corners run (x0,y0), (x1,y0), (x1,y1), (x0,y1), so for x0&lt;x1 and y0&lt;y1 the
        /// outline turns counterclockwise. Every corner gets height z.
        /// </summary>
        static List<Vector3> Rect(float x0, float y0, float x1, float y1, float z)
        {
            return new List<Vector3>() { new Vector3(x0, y0, z), new Vector3(x1, y0, z), new Vector3(x1, y1, z), new Vector3(x0, y1, z) };
        }

        /// <summary>
        /// ts holds index triples into vs. Half the length of the cross product of two edges is one
        /// triangle's area, so the sum does not depend on winding.
        /// </summary>
        static float Area(Vector3[] vs, int[] ts)
        {
            float area = 0;
            for (int i = 0; i < ts.Length; i += 3)
            {
                area += Vector3.Cross(vs[ts[i + 1]] - vs[ts[i]], vs[ts[i + 2]] - vs[ts[i]]).magnitude / 2f;
            }
            return area;
        }

        [Fact]
        public void ClipDifferenceCutsTheHolesOutOfTheFaceAtTheFacesHeight()
        {
            Vector3[] vs;
            int[] ts;
            // The first hole, 2 by 2, lies inside the 4 by 4 face; the second, spanning 10 to 11,
            // lies entirely outside it.
            List<Vector3[]> holes = new List<Vector3[]>() { Rect(1, 1, 3, 3, 0).ToArray(), Rect(10, 10, 11, 11, 0).ToArray() };

            PolygonOperation.ClipDifference(Rect(0, 0, 4, 4, 2.5f), holes, out vs, out ts);

            // 16 minus the inner hole's 4 gives 12, so the outside hole removes nothing. The holes
            // sit at height 0, yet every output vertex takes the face's height of 2.5.
            Assert.Equal(12f, Area(vs, ts), 3);
            foreach (Vector3 v in vs)
            {
                Assert.Equal(2.5f, v.z);
            }
        }

        [Fact]
        public void ClipDifferenceWithoutHolesTriangulatesTheFaceItself()
        {
            Vector3[] vs;
            int[] ts;

            PolygonOperation.ClipDifference(Rect(0, 0, 4, 3, 0), null, out vs, out ts);

            // With null holes, the vertices come back as the face's own corners in their original
            // order, and the triangles cover the whole 4 by 3 area of 12.
            Assert.Equal(Rect(0, 0, 4, 3, 0).ToArray(), vs);
            Assert.Equal(12f, Area(vs, ts), 3);
        }

        [Fact]
        public void ARoomDrawnAcrossAnotherBecomesItsDividingWall()
        {
            Polygon host = new Polygon() { vs = Rect(0, 0, 4, 4, 0), isLoop = true };
            Polygon drawn = new Polygon() { vs = Rect(2, -1, 6, 5, 0), isLoop = true };
            Polygon divideWall;
            List<Vector3> top, bottom;
            List<List<Vector3>> subs;

            // The drawn room spans x 2 to 6 and y -1 to 5, so it cuts the 4 by 4 host along x = 2.
            Assert.True(PolygonOperation.PolygonsCalculate(drawn, host, out divideWall, out top, out bottom, out subs, null));

            Assert.Null(divideWall);
            // top holds just the two ends of the dividing segment, (2,0) and (2,4). bottom has six
            // points, both of those among them. The host splits into two 2 by 4 parts of area 8
            // each.
            Assert.Equal(2, top.Count);
            Assert.Contains(new Vector3(2, 0, 0), top);
            Assert.Contains(new Vector3(2, 4, 0), top);
            Assert.Equal(6, bottom.Count);
            Assert.Contains(new Vector3(2, 0, 0), bottom);
            Assert.Contains(new Vector3(2, 4, 0), bottom);
            Assert.Equal(2, subs.Count);
            Assert.Equal(8f, Mathf.Abs(PL_Polygon.GetArea(subs[0])), 3);
            Assert.Equal(8f, Mathf.Abs(PL_Polygon.GetArea(subs[1])), 3);
        }

        [Fact]
        public void RoomsThatDoNotOverlapGiveNoDividingWall()
        {
            Polygon host = new Polygon() { vs = Rect(0, 0, 4, 4, 0), isLoop = true };
            Polygon apart = new Polygon() { vs = Rect(4, 0, 8, 4, 0), isLoop = true };
            Polygon divideWall;
            List<Vector3> top, bottom;
            List<List<Vector3>> subs;

            // The two rooms share only the edge x = 4 and never cross, so the call returns false
            // and top and bottom stay null.
            Assert.False(PolygonOperation.PolygonsCalculate(apart, host, out divideWall, out top, out bottom, out subs, null));
            Assert.Null(top);
            Assert.Null(bottom);
        }

        [Fact]
        public void GetSubvsIndexFindsTheSubOutlineAndTheInsertPosition()
        {
            List<List<Vector3>> subs = new List<List<Vector3>>() { Rect(0, 0, 2, 4, 0), Rect(2, 0, 4, 4, 0.3f) };

            // (3,4) lies on the edge of subs[1] that runs from its corner 2, (4,4), to its corner
            // 3, (2,4). That gives sub 1 and insert position 3, even though that outline sits at
            // height 0.3. (1,1) lies inside subs[0] but on no edge, so the result is -1, -1.
            Assert.Equal(new int[] { 1, 3 }, PolygonOperation.GetSubvsIndex(new Vector3(3, 4, 0), subs));
            Assert.Equal(new int[] { -1, -1 }, PolygonOperation.GetSubvsIndex(new Vector3(1, 1, 0), subs));
        }
    }
}
