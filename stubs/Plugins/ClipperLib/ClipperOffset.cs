// Stand-in for ClipperLib.ClipperOffset of Clipper 6: an adapter that hands the offsetting to Clipper2's ClipperOffset.
// Clipper 6 defaults kept: MiterLimit 2, ArcTolerance 0.25. Offset vertices are new points, so their Z is 0.
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public class ClipperOffset
    {
        List<List<IntPoint>> paths = new List<List<IntPoint>>();
        List<JoinType> joinTypes = new List<JoinType>();
        List<EndType> endTypes = new List<EndType>();

        public double MiterLimit { get; set; }
        public double ArcTolerance { get; set; }

        public ClipperOffset(double miterLimit = 2.0, double arcTolerance = 0.25)
        {
            MiterLimit = miterLimit;
            ArcTolerance = arcTolerance;
        }

        public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
        {
            // Clipper 6 strips repeated points and ignores a closed polygon with fewer than three
            // distinct points. This stub stores any non-empty path as given and hands it to
            // Clipper2 unchanged.
            if (path == null || path.Count == 0) return;
            paths.Add(new List<IntPoint>(path));
            joinTypes.Add(joinType);
            endTypes.Add(endType);
        }

        public void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            solution.Clear();
            Clipper2Lib.ClipperOffset co = new Clipper2Lib.ClipperOffset(MiterLimit, ArcTolerance);
            for (int i = 0; i < paths.Count; i++)
            {
                co.AddPath(Clipper.ToPath(paths[i]), ToJoinType(joinTypes[i]), ToEndType(endTypes[i]));
            }
            Paths64 result = new Paths64();
            co.Execute(delta, result);
            foreach (Path64 p in result) solution.Add(Clipper.FromPath(p, null));
        }

        static Clipper2Lib.JoinType ToJoinType(JoinType joinType)
        {
            switch (joinType)
            {
                case JoinType.jtRound: return Clipper2Lib.JoinType.Round;
                case JoinType.jtMiter: return Clipper2Lib.JoinType.Miter;
                default: return Clipper2Lib.JoinType.Square;
            }
        }

        static Clipper2Lib.EndType ToEndType(EndType endType)
        {
            switch (endType)
            {
                case EndType.etClosedLine: return Clipper2Lib.EndType.Joined;
                case EndType.etOpenButt: return Clipper2Lib.EndType.Butt;
                case EndType.etOpenSquare: return Clipper2Lib.EndType.Square;
                case EndType.etOpenRound: return Clipper2Lib.EndType.Round;
                default: return Clipper2Lib.EndType.Polygon;
            }
        }
    }
}
