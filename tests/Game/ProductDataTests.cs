/*
 * Checks two ProductData operations. DeleteContent removes content entries whose adhere names a
 * room or wall id that is not listed. HandleHomeTypeData reports whether a set of polygons
 * contains a closed room and keeps that set in polygons. Poly builds the test outlines from x,y
 * pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    public class ProductDataTests
    {
        /// <summary>
        /// Builds a Polygon at height 0 from x,y pairs; loop marks whether it is closed.
        /// </summary>
        static Polygon Poly(bool loop, params float[] xy)
        {
            Polygon p = new Polygon();
            p.vs = new List<Vector3>();
            for (int i = 0; i < xy.Length; i += 2)
            {
                p.vs.Add(new Vector3(xy[i], xy[i + 1], 0));
            }
            p.isLoop = loop;
            return p;
        }

        [Fact]
        public void DeleteContentDropsFurnitureOnRoomsThatAreGone()
        {
            // There are four contents: one on room face 12, one on room 99, one on wall 7 (written
            // with a space before '='), and one with no adhere. A non-content center entry follows
            // them.
            string param = "content=(mid=1;url=a;adhere=HomeRoot_12@Face_Full;position=0,0,0);"
                + "content=(mid=2;url=b;adhere=HomeRoot_99@Face_Full);"
                + "content=(mid=3;url=c;adhere =7@Wall_0);"
                + "content=(mid=4;url=d);"
                + "center=1,0,2";

            // 12 is passed in the first list and 7 in the second. Only mid=2, on room 99, is
            // missing from the result; everything else keeps its text and order.
            string result = ProductData.DeleteContent(param, new List<int>() { 12 }, new List<int>() { 7 });

            Assert.Equal("content=(mid=1;url=a;adhere=HomeRoot_12@Face_Full;position=0,0,0);"
                + "content=(mid=3;url=c;adhere =7@Wall_0);"
                + "content=(mid=4;url=d);"
                + "center=1,0,2", result);
        }

        [Fact]
        public void HandleHomeTypeDataTellsWhetherThePlanHasAClosedRoom()
        {
            ProductData pd = new ProductData();
            Polygon line = Poly(false, 0, 0, 4, 0, 4, 4);
            Polygon room = Poly(true, 0, 0, 4, 0, 4, 4, 0, 4);
            Polygon post = Poly(true, 0, 0, 1, 0, 1, 1);
            post.isPost = true;

            // No polygons gives IsNull. An open line plus a closed outline marked isPost gives
            // NoRoom, so a post does not count as a room. An open line plus one closed non-post
            // outline gives Success.
            Assert.Equal(HomeTypeDataState.IsNull, pd.HandleHomeTypeData(new List<Polygon>()));
            Assert.Equal(HomeTypeDataState.NoRoom, pd.HandleHomeTypeData(new List<Polygon>() { line, post }));
            Assert.Equal(HomeTypeDataState.Success, pd.HandleHomeTypeData(new List<Polygon>() { line, room }));
            // After the last call, polygons holds exactly the polygons passed in, in the same
            // order.
            Assert.Equal(new Polygon[] { line, room }, pd.polygons.ToArray());
        }
    }
}
