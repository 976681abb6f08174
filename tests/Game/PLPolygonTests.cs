using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    // The rule behind closing a drawn outline (PL_Polygon.SplitExecute): a crossing outline comes apart
    // into simple rooms, as does one whose corner touches one of its own walls.
    public class PLPolygonTests
    {
        static List<Vector3> Path(params float[] xy)
        {
            List<Vector3> vs = new List<Vector3>();
            for (int i = 0; i < xy.Length; i += 2) vs.Add(new Vector3(xy[i], xy[i + 1], 0));
            return vs;
        }

        static float[] Areas(List<List<Vector3>> parts)
        {
            return parts.ConvertAll(p => Mathf.Round(Mathf.Abs(PL_Polygon.GetArea(p)) * 100f) / 100f).ToArray();
        }

        [Fact]
        public void OutlinesComeApartWhereTheyCrossOrTouchThemselves()
        {
            Assert.Equal(new[] { 1f, 1f }, Areas(PL_Polygon.SplitSelfInterPoly(Path(0, 0, 2, 2, 2, 0, 0, 2), false)));
            Assert.Single(PL_Polygon.SplitSelfInterPoly(Path(0, 0, 4, 0, 4, 3, 0, 3), false));
            Assert.Empty(PL_Polygon.SplitSelfInterPoly(Path(0, 0, 2, 0, 4, 0), false));

            List<List<Vector3>> touching = PL_Polygon.SplitSelfInterPoly(Path(0, 0, 4, 0, 4, 4, 2, 0, 0, 4), true);
            Assert.Equal(new[] { 4f, 4f }, Areas(touching));
        }
    }
}
