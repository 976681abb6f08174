/*
 * Clipper 路径设置：one side of a clipping job for PL_Polygon.CommCliper, the paths with their
 * role (subject or clip), whether they are closed and their fill rule. SetSubject and SetCliper
 * wrap one path with the even-odd fill rule.
 */
using System.Collections.Generic;

namespace ClipperLib
{
    public class PathSetting
    {
        public List<List<IntPoint>> paths;
        public PolyType polyType;
        public bool closed;
        public PolyFillType fillType;

        public static PathSetting SetSubject(List<IntPoint> path, bool closed)
        {
            return Create(path, PolyType.ptSubject, closed);
        }

        public static PathSetting SetCliper(List<IntPoint> path, bool closed)
        {
            return Create(path, PolyType.ptClip, closed);
        }

        static PathSetting Create(List<IntPoint> path, PolyType type, bool closed)
        {
            PathSetting ps = new PathSetting();
            ps.paths = new List<List<IntPoint>>();
            ps.paths.Add(path);
            ps.polyType = type;
            ps.closed = closed;
            ps.fillType = PolyFillType.pftEvenOdd;
            return ps;
        }
    }
}
