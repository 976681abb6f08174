// Stand-in for ClipperLib.Clipper of Clipper 6 (use_xyz build): an adapter that hands the clipping to Clipper2 (Clipper64).
// Clipper 6 behaviour kept: fill types per operand (pftEvenOdd by default), open paths only as subject and only
// with the PolyTree forms of Execute, Execute may run again on the same paths, and Z of every output vertex that
// is an input vertex comes back from the input (new intersection vertices get Z = 0).
// Clipper2 has no StrictlySimple switch: its output polygons are simple but may touch themselves at a vertex, so
// with StrictlySimple the list form of Execute splits them there, as Clipper 6 does.
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public class Clipper
    {
        List<List<IntPoint>> subjects = new List<List<IntPoint>>();
        List<List<IntPoint>> openSubjects = new List<List<IntPoint>>();
        List<List<IntPoint>> clips = new List<List<IntPoint>>();

        public bool PreserveCollinear { get; set; }
        public bool StrictlySimple { get; set; }
        public bool ReverseSolution { get; set; }

        public bool AddPath(List<IntPoint> pg, PolyType polyType, bool Closed)
        {
            // AddPath makes no range check on coordinates here. Clipper 6 throws a
            // ClipperException for a coordinate outside its allowed range, but this stub stores
            // any long value and hands it to Clipper2.
            if (!Closed && polyType == PolyType.ptClip)
                throw new ClipperException("AddPath: Open paths must be subject.");
            //与 Clipper 6 一样: 去掉相邻的重复点, 闭合路径少于3点、开放路径少于2点时忽略
            List<IntPoint> path = StripDuplicates(pg, Closed);
            // Only adjacent repeated points are removed, along with closing points that equal the
            // first point. So a closed path whose points all lie on one line is kept here and
            // gives true. Clipper 6 by default also removes collinear vertices, so it drops such a
            // path and returns false.
            if (path.Count < (Closed ? 3 : 2)) return false;
            if (!Closed) openSubjects.Add(path);
            else if (polyType == PolyType.ptSubject) subjects.Add(path);
            else clips.Add(path);
            return true;
        }

        public bool AddPaths(List<List<IntPoint>> ppg, PolyType polyType, bool closed)
        {
            bool result = false;
            foreach (List<IntPoint> pg in ppg)
            {
                if (AddPath(pg, polyType, closed)) result = true;
            }
            return result;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution,
            PolyFillType subjFillType = PolyFillType.pftEvenOdd, PolyFillType clipFillType = PolyFillType.pftEvenOdd)
        {
            if (openSubjects.Count > 0)
                throw new ClipperException("Error: PolyTree struct is needed for open path clipping.");
            solution.Clear();
            Clipper64 c = Prepare(subjFillType, clipFillType);
            Paths64 closed = new Paths64();
            bool ok = c.Execute(ToClipType(clipType), RuleFor(subjFillType, clipFillType), closed);
            Dictionary<long, Dictionary<long, long>> zs = ZTable();
            foreach (Path64 p in closed)
            {
                foreach (Path64 part in StrictlySimple ? SplitTouching(p) : new Paths64 { p }) solution.Add(FromPath(part, zs));
            }
            return ok;
        }

        //在自身相接的顶点处拆开: 两次经过的顶点之间的一段成为单独的多边形
        static Paths64 SplitTouching(Path64 path)
        {
            Paths64 result = new Paths64();
            Path64 rest = new Path64(path);
            for (int j = 1; j < rest.Count; j++)
            {
                Point64 pj = rest[j];
                int i = rest.FindIndex(0, j, q => q.X == pj.X && q.Y == pj.Y);
                if (i < 0) continue;
                if (j - i >= 3) result.Add(new Path64(rest.GetRange(i, j - i)));
                rest.RemoveRange(i, j - i);
                j = i;
            }
            if (rest.Count >= 3) result.Add(rest);
            return result;
        }

        public bool Execute(ClipType clipType, PolyTree polytree,
            PolyFillType subjFillType = PolyFillType.pftEvenOdd, PolyFillType clipFillType = PolyFillType.pftEvenOdd)
        {
            polytree.Clear();
            Clipper64 c = Prepare(subjFillType, clipFillType);
            Paths64 open = new Paths64();
            bool ok = c.Execute(ToClipType(clipType), RuleFor(subjFillType, clipFillType), polytree.tree, open);
            polytree.zs = ZTable();
            foreach (Path64 p in open) polytree.openPaths.Add(FromPath(p, polytree.zs));
            return ok;
        }

        //Clipper 6 的 PolyTreeToPaths 收集树中全部节点(闭合的和开放的)
        public static List<List<IntPoint>> PolyTreeToPaths(PolyTree polytree)
        {
            List<List<IntPoint>> result = new List<List<IntPoint>>();
            foreach (Path64 p in Clipper2Lib.Clipper.PolyTreeToPaths64(polytree.tree)) result.Add(FromPath(p, polytree.zs));
            foreach (List<IntPoint> p in polytree.openPaths) result.Add(new List<IntPoint>(p));
            return result;
        }

        //有符号面积: Y 轴向上时逆时针为正
        public static double Area(List<IntPoint> poly)
        {
            if (poly.Count < 3) return 0;
            return Clipper2Lib.Clipper.Area(ToPath(poly));
        }

        public static bool Orientation(List<IntPoint> poly)
        {
            return Area(poly) >= 0;
        }

        //0: 在外, 1: 在内, -1: 在边上
        public static int PointInPolygon(IntPoint pt, List<IntPoint> path)
        {
            if (path.Count < 3) return 0;
            switch (Clipper2Lib.Clipper.PointInPolygon(new Point64(pt.X, pt.Y), ToPath(path)))
            {
                case PointInPolygonResult.IsInside: return 1;
                case PointInPolygonResult.IsOn: return -1;
                default: return 0;
            }
        }

        //Clipper 6: 对单个多边形做并集, 去掉自交
        public static List<List<IntPoint>> SimplifyPolygon(List<IntPoint> poly, PolyFillType fillType = PolyFillType.pftEvenOdd)
        {
            List<List<IntPoint>> result = new List<List<IntPoint>>();
            Clipper c = new Clipper();
            c.StrictlySimple = true;
            c.AddPath(poly, PolyType.ptSubject, true);
            c.Execute(ClipType.ctUnion, result, fillType, fillType);
            return result;
        }

        // Clipper2 takes one fill rule for both operands. When the two differ, each closed set is first
        // resolved under its own rule by a union; the resolved sets then clip under NonZero, which gives
        // the same regions.
        Clipper64 Prepare(PolyFillType subjFillType, PolyFillType clipFillType)
        {
            Clipper64 c = new Clipper64();
            c.PreserveCollinear = PreserveCollinear;
            c.ReverseSolution = ReverseSolution;
            Paths64 subj = ToPaths(subjects);
            Paths64 clip = ToPaths(clips);
            if (subjFillType != clipFillType)
            {
                subj = Resolve(subj, subjFillType);
                clip = Resolve(clip, clipFillType);
            }
            c.AddSubject(subj);
            c.AddOpenSubject(ToPaths(openSubjects));
            c.AddClip(clip);
            return c;
        }

        Paths64 Resolve(Paths64 paths, PolyFillType fillType)
        {
            Paths64 result = new Paths64();
            if (paths.Count == 0) return result;
            Clipper64 c = new Clipper64();
            c.PreserveCollinear = PreserveCollinear;
            c.AddSubject(paths);
            c.Execute(Clipper2Lib.ClipType.Union, ToFillRule(fillType), result);
            return result;
        }

        static FillRule RuleFor(PolyFillType subjFillType, PolyFillType clipFillType)
        {
            return subjFillType == clipFillType ? ToFillRule(subjFillType) : FillRule.NonZero;
        }

        //输入点的 Z 值表 (X -> Y -> Z), 全部为0时返回 null
        Dictionary<long, Dictionary<long, long>> ZTable()
        {
            // Z is found by position. An output vertex gets the Z of the first input point at the
            // same X and Y, searching subjects, then open subjects, then clips. Points that share
            // a position but have different Z all get the first point's Z. Clipper 6 instead keeps
            // each input vertex's own Z.
            Dictionary<long, Dictionary<long, long>> table = null;
            foreach (List<List<IntPoint>> set in new List<List<IntPoint>>[] { subjects, openSubjects, clips })
            {
                foreach (List<IntPoint> path in set)
                {
                    foreach (IntPoint ip in path)
                    {
                        if (ip.Z == 0 && table == null) continue;
                        if (table == null) table = new Dictionary<long, Dictionary<long, long>>();
                        Dictionary<long, long> column;
                        if (!table.TryGetValue(ip.X, out column))
                        {
                            column = new Dictionary<long, long>();
                            table.Add(ip.X, column);
                        }
                        if (!column.ContainsKey(ip.Y)) column.Add(ip.Y, ip.Z);
                    }
                }
            }
            return table;
        }

        static List<IntPoint> StripDuplicates(List<IntPoint> pg, bool closed)
        {
            List<IntPoint> path = new List<IntPoint>(pg.Count);
            foreach (IntPoint ip in pg)
            {
                if (path.Count > 0 && path[path.Count - 1].X == ip.X && path[path.Count - 1].Y == ip.Y) continue;
                path.Add(ip);
            }
            if (closed)
            {
                while (path.Count > 1 && path[0].X == path[path.Count - 1].X && path[0].Y == path[path.Count - 1].Y)
                    path.RemoveAt(path.Count - 1);
            }
            return path;
        }

        internal static Path64 ToPath(List<IntPoint> path)
        {
            Path64 result = new Path64(path.Count);
            foreach (IntPoint ip in path) result.Add(new Point64(ip.X, ip.Y));
            return result;
        }

        internal static Paths64 ToPaths(List<List<IntPoint>> paths)
        {
            Paths64 result = new Paths64(paths.Count);
            foreach (List<IntPoint> p in paths) result.Add(ToPath(p));
            return result;
        }

        internal static List<IntPoint> FromPath(Path64 path, Dictionary<long, Dictionary<long, long>> zs)
        {
            List<IntPoint> result = new List<IntPoint>(path.Count);
            foreach (Point64 p in path)
            {
                long z = 0;
                Dictionary<long, long> column;
                if (zs != null && zs.TryGetValue(p.X, out column)) column.TryGetValue(p.Y, out z);
                result.Add(new IntPoint(p.X, p.Y, z));
            }
            return result;
        }

        internal static FillRule ToFillRule(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftNonZero: return FillRule.NonZero;
                case PolyFillType.pftPositive: return FillRule.Positive;
                case PolyFillType.pftNegative: return FillRule.Negative;
                default: return FillRule.EvenOdd;
            }
        }

        static Clipper2Lib.ClipType ToClipType(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctIntersection: return Clipper2Lib.ClipType.Intersection;
                case ClipType.ctUnion: return Clipper2Lib.ClipType.Union;
                case ClipType.ctDifference: return Clipper2Lib.ClipType.Difference;
                default: return Clipper2Lib.ClipType.Xor;
            }
        }
    }
}
