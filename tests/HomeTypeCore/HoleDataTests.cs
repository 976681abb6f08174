/*
 * Checks HoleData placement of openings on a wall edge. It finds and orders holes on an edge,
 * works out corner and arched-top outlines from the rate along the wall, and filters holes by
 * type. In the plan, height runs along -z.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

namespace Tests.HomeTypeCoreTests
{
    public class HoleDataTests
    {
        [Fact]
        public void HolesOfAnEdgeComeInOrderFromItsFirstIndexWhicheverWayTheyWereRecorded()
        {
            List<HoleData> holes = new List<HoleData>
            {
                new HoleData { id = 1, index0 = 0, index1 = 1, rate = 0.7f },
                new HoleData { id = 2, index0 = 1, index1 = 2, rate = 0.5f },
                new HoleData { id = 3, index0 = 1, index1 = 0, rate = 0.6f },
                new HoleData { id = 4, index0 = 0, index1 = 1, rate = 0.2f }
            };

            // Only holes on the edge between vertices 0 and 1 are kept, in either direction. Hole
            // 2 sits on edge 1–2 and is dropped.
            List<HoleData> found = HoleData.FindByIndex(holes, 0, 1);

            // Hole 3 is recorded from vertex 1, so it sits at 0.4 from vertex 0.
            Assert.Equal(new[] { 4, 3, 1 }, found.ConvertAll(h => h.id));
        }

        [Fact]
        public void HoleCornersSitOnTheWallFaceAboveItsRise()
        {
            HoleData hd = new HoleData { rate = 0.5f, width = 1, height = 2, rise = 0.5f };

            // Rate 0.5 on a 4-long edge centres the hole at x = 2, and width 1 spans x from 1.5 to
            // 2.5.
            Vector3[] c = HoleData.GetHolePoints(hd, new Vector3(0, 0, 0), new Vector3(4, 0, 0), hd.width, hd.height);

            // Up is -z in the plan: the bottom at -0.5, the top at -2.5.
            Assert.Equal(new Vector3(1.5f, 0, -0.5f), c[0]);
            Assert.Equal(new Vector3(1.5f, 0, -2.5f), c[1]);
            Assert.Equal(new Vector3(2.5f, 0, -2.5f), c[2]);
            Assert.Equal(new Vector3(2.5f, 0, -0.5f), c[3]);
        }

        [Fact]
        public void ShapedWindowTopIsAnArcThroughBothTopCorners()
        {
            HoleData hd = new HoleData { rate = 0.5f, width = 2, height = 2, holeP0 = new Vector3(1, 0, 0), holeP1 = new Vector3(3, 0, 0), ws = new WindowShape { circleCentre = new Vector2(0, 1) } };

            // The last argument of 4 sets the number of arc segments in the top.
            List<Vector3> outline = HoleData.GetHolePointsShape(hd, new Vector3(0, 0, 0), new Vector3(4, 0, 0), 4);

            // There are two points plus five arc points, which is one more than the four segments.
            Assert.Equal(2 + 5, outline.Count);
            Near(new Vector3(3, 0, -2), outline[2]);
            // The arc runs from the top right corner at index 2 to the top left at index 6.
            Near(new Vector3(1, 0, -2), outline[6]);
            // The middle of the arc is the highest point, radius sqrt(2) above the centre.
            Assert.Equal(-1 - Mathf.Sqrt(2), outline[4].z, 3);
        }

        [Fact]
        public void DeleteByTypeKeepsTheOtherKindsInANewList()
        {
            List<HoleData> holes = new List<HoleData> { new HoleData { id = 1, type = HoleType.Door }, new HoleData { id = 2, type = HoleType.window } };

            // The result keeps only hole 1.
            List<HoleData> kept = HoleData.DeleteByType(holes, HoleType.Window);

            Assert.Equal(new[] { 1 }, kept.ConvertAll(h => h.id));
            // The input list is left with both holes, so DeleteByType builds a new list.
            Assert.Equal(2, holes.Count);
        }
    }
}
