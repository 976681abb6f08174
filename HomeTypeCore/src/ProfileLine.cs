/*
 * Builds parallel outlines around a wall centre line: at each point it finds the corner bisector
 * and sets points to either side so each offset edge stays a given distance from the original
 * edge. The constructor does this for half the wall thickness and for wider bands for the wall
 * line, ceiling border and roof, turns the half-thickness pair into one quad per edge, then copies
 * those quads shifted along z by the room and balcony heights. Open lines and closed loops both
 * work; ends of an open line are pushed straight out from their single edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HomeTypeCore
{
    public class ProfileLine
    {
        /// <summary>
        /// The centre-line points given to the constructor, kept as the same list object.
        /// </summary>
        public List<Vector3> vs;
        public List<Segment> segments;

        public bool isLoop;

        public List<Vector3> halfAngleDirs;
        public List<Vector3> offsetPoints;

        public List<Vector3> shrinkOffsetPoints;


        public List<Vector3> moreShrinkOffsetPoints;
        public List<Vector3> moreOffsetPoints;


        public List<Vector3> ceilingOffsetPoints;
        public List<Vector3> ceilingOffsetPointsOuter;


        public List<Vector3> roofPoint;
        public List<Vector3> roofPointOuter;


        public List<Vector3[]> borderPolyVectors; //挤出
        public List<Vector3[]> borderPolyVectors_H; //挤出
        public List<Vector3[]> borderPolyVectors_Balcony; //挤出



        /// <summary>
        /// 相对于传入点向外扩张或收缩的角平分线点
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="isLoop"></param>
        /// <param name="dis"></param>
        /// <param name="angularBisectors_in"></param>
        /// <param name="angularBisectors_out"></param>
        public static void GetPolyZoom(List<Vector3> vs, bool isLoop, float dis, out List<Vector3> angularBisectors_in, out List<Vector3> angularBisectors_out)
        {
            List<Vector3> halfAngleDirs = new List<Vector3>();

            LoopData loop = new LoopData(vs.Count);
            loop.isLoop = isLoop;

            // The out lists cross over by position: angularBisectors_out receives
            // GetAngularBisectors' ang_out and angularBisectors_in its ang_in, although they sit
            // in the opposite order in the two parameter lists.
            GetAngularBisectors(vs, isLoop, dis, out angularBisectors_out, out angularBisectors_in);

            return;


        }

        /// <summary>
        /// Closed-loop offset by dis that returns the points on the side of the summed left-hand
        /// edge normals, which lies outside the loop only when its points run clockwise.
        /// </summary>
        public static List<Vector3> Expand(List<Vector3> vs, float dis)
        {
            List<Vector3> angularBisectors_in;
            List<Vector3> angularBisectors_out;
            GetPolyZoom(vs, true, dis, out angularBisectors_in, out angularBisectors_out);

            return angularBisectors_out;
        }

        /// <summary>
        /// For each vertex, ang_out gets the point on the side of the summed left-hand normals and
        /// ang_in its reflection through the vertex. Both are placed dis / sin(angle) from the
        /// vertex, the angle being between the bisector and the next edge, so each offset edge lies
        /// exactly dis away: a right-angle corner with dis 0.1 has an angle of 135 degrees and puts
        /// the point 0.141 from the corner, while a straight run gives 90 degrees and exactly dis.
        /// </summary>
        public static void GetAngularBisectors(List<Vector3> vs, bool isLoop, float dis,
            out List<Vector3> ang_out, out List<Vector3> ang_in)
        {
            ang_out = new List<Vector3>();
            ang_in = new List<Vector3>();
            LoopData loop = new LoopData(vs.Count);
            loop.isLoop = isLoop;
            for (int i = 0; i < vs.Count; i++)
            {

                Vector3 point_c = vs[i];
                Vector3 point_a = Vector3.zero;
                Vector3 point_b = Vector3.zero;

                // Coincident neighbours are skipped so a zero-length edge cannot give a zero
                // normal.
                int pre = GetPre(loop, vs, i);
                int next = GetNext(loop, vs, i);

                if (pre >= 0 && next >= 0)
                {
                    point_a = vs[pre];
                    point_b = vs[next];
                }
                else if (pre >= 0)
                {
                    point_a = vs[pre];
                    // A missing neighbour is replaced by the mirror of the other one through this
                    // vertex, so the edge runs on straight and an end point is pushed out square
                    // to it.
                    point_b = 2 * point_c - point_a;
                }
                else if (next >= 0)
                {
                    point_b = vs[next];
                    point_a = 2 * point_c - point_b;
                }

                // The math runs in the XY plane; each result gets this vertex's own z back.
                float z = point_c.z;
                point_c.z = 0;
                point_a.z = 0;
                point_b.z = 0;

                // Crossing with -forward turns an edge direction 90 degrees to its left in the XY
                // plane, so (1,0,0) becomes (0,1,0).
                Vector3 n1 = Vector3.Cross(point_c - point_a, -Vector3.forward).normalized;
                Vector3 n2 = Vector3.Cross(point_b - point_c, -Vector3.forward).normalized;



                Vector3 inPoint = (n1 + n2).normalized * dis + point_c;
                Vector3 outPoint = point_c * 2 - inPoint;


                float angle = Vector3.Angle(outPoint - point_c, point_b - point_c);
                float l = dis / Mathf.Sin(angle * Mathf.Deg2Rad);

                outPoint = Utility.MovePointAlongDir(point_c, outPoint - point_c, l);
                inPoint = Utility.MovePointAlongDir(point_c, inPoint - point_c, l);

                inPoint.z = z;
                outPoint.z = z;
                ang_out.Add(inPoint);
                ang_in.Add(outPoint);
            }
        }

        /// <summary>
        /// Steps back past points with the same x and y, at most vs.Count times so a list of
        /// identical points cannot loop forever; -1 means no usable neighbour. GetNext does the
        /// same going forward.
        /// </summary>
        static int GetPre(LoopData ld, List<Vector3> vs, int i)
        {
            int pre = ld.PreNode(i);
            int t = 0;
            while (t < vs.Count && pre != -1 && vs[i].x == vs[pre].x && vs[i].y == vs[pre].y)
            {
                pre = ld.PreNode(pre);
                t++;
            }
            return pre;
        }

        static int GetNext(LoopData ld, List<Vector3> vs, int i)
        {
            int next = ld.NextNode(i);
            int t = 0;
            while (t < vs.Count && next != -1 && vs[i].x == vs[next].x && vs[i].y == vs[next].y)
            {
                next = ld.NextNode(next);
                t++;
            }
            return next;
        }


        /// <summary>
        /// Extra margin beyond the ceiling border, used only for the roof outline.
        /// </summary>
        float rootBorder = 0.2f;
        public ProfileLine(List<Vector3> vs,
            float homeWallThick,
            float wallLineOffset,
            float ceilingBorder,
            float homeHeight,
            float homeBalconyHeight,
            bool isLoop)
        {

            this.isLoop = isLoop;
            this.vs = vs;

            // With one point or none every derived list stays null.
            if (vs.Count > 1)
            {

                halfAngleDirs = GetHalfAngleDirs(vs, isLoop);

                // shrinkOffsetPoints receives the reflected side and offsetPoints the side of the
                // summed left normals; the later calls split the same way at wider distances.
                GetPolyZoom(vs, isLoop, homeWallThick * 0.5f, out shrinkOffsetPoints, out offsetPoints);
                GetPolyZoom(vs, isLoop, homeWallThick * 0.5f + wallLineOffset, out moreShrinkOffsetPoints, out moreOffsetPoints);

                GetPolyZoom(vs, isLoop, homeWallThick * 0.5f + ceilingBorder, out ceilingOffsetPoints, out ceilingOffsetPointsOuter);


                GetPolyZoom(vs, isLoop, homeWallThick * 0.5f + ceilingBorder + rootBorder, out roofPoint, out roofPointOuter);



                // Reads offsetPoints and shrinkOffsetPoints, so it must run after the GetPolyZoom
                // calls above.
                borderPolyVectors = GetBorderPoly();


                borderPolyVectors_H = ExtendBorderPoly(borderPolyVectors, homeHeight);
                borderPolyVectors_Balcony = ExtendBorderPoly(borderPolyVectors, homeBalconyHeight);

            }
        }

        /// <summary>
        /// Unit bisector of the left normals of the two edges meeting at each point; ends of an
        /// open line take their single edge's normal.
        /// </summary>
        public List<Vector3> GetHalfAngleDirs(List<Vector3> vs, bool isLoop)
        {
            List<Vector3> pre_nextDirs = new List<Vector3>();

            LoopData ld = new LoopData(vs.Count);
            ld.isLoop = isLoop;
            for (int i = 0; i < vs.Count; i++)
            {
                int pre = ld.PreNode(i);
                int next = ld.NextNode(i);

                if (pre == -1)
                {
                    pre_nextDirs.Add(Vector3.Cross(vs[next] - vs[i], -Vector3.forward).normalized);
                    continue;
                }
                else if (next == -1)
                {
                    pre_nextDirs.Add(Vector3.Cross(vs[i] - vs[pre], -Vector3.forward).normalized);
                    continue;
                }
                else
                {
                    Vector3 p = Vector3.Cross(vs[i] - vs[pre], -Vector3.forward).normalized;
                    Vector3 n = Vector3.Cross(vs[next] - vs[i], -Vector3.forward).normalized;
                    pre_nextDirs.Add((p + n).normalized);
                }

            }
            return pre_nextDirs;
        }

        /// <summary>
        /// 原多边形偏移, v1 角平分线
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="halfAngleDirs"></param>
        /// <param name="offset"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        List<Vector3> GetOffsetPoint(List<Vector3> vs, List<Vector3> halfAngleDirs, float offset, int dir)
        {
            List<Vector3> offsetPoint = new List<Vector3>();

            LoopData ld = new LoopData(vs.Count);
            ld.isLoop = isLoop;

            List<Vector3> dirs = new List<Vector3>();
            for (int i = 0; i < vs.Count; i++)
            {
                int pre = ld.PreNode(i);
                int next = ld.NextNode(i);
                if (pre == -1)
                {
                    dirs.Add(Vector3.Cross(vs[next] - vs[i], -Vector3.forward).normalized);
                    continue;
                }
                else if (next == -1)
                {
                    dirs.Add(Vector3.Cross(vs[i] - vs[pre], -Vector3.forward).normalized);
                    continue;
                }
                else
                {
                    dirs.Add(Vector3.Cross(vs[next] - vs[i], -Vector3.forward).normalized);
                }
            }

            for (int i = 0; i < vs.Count; i++)
            {
                // Turns the square-on offset into a distance along the half-angle direction,
                // offset / cos of the angle between them, capped at 0.5, with dir picking the
                // side; a right-angle corner with offset 0.1 gives 0.1 / cos 45 degrees = 0.141.
                // Interior points measure against the next edge's normal only.
                Vector3 t = Utility.MovePointAlongDir(vs[i], dirs[i], offset) - vs[i];
                float angle = Vector3.Angle(t, halfAngleDirs[i]);
                float dis = Math.Abs(offset / Mathf.Cos(angle * Mathf.Deg2Rad));

                dis = Mathf.Min(dis, 0.5f);

                offsetPoint.Add(Utility.MovePointAlongDir(vs[i], halfAngleDirs[i], dir * dis));
            }
            return offsetPoint;
        }

        public List<Vector3[]> GetBorderPoly()
        {
            List<Vector3[]> borders = new List<Vector3[]>();
            // One quad per edge, ordered offsetPoints i, i+1 then shrinkOffsetPoints i+1, i so the
            // corners go round the strip; a loop adds the closing edge from the last point to the
            // first.
            for (int i = 0; i < vs.Count - 1; i++)
            {
                Vector3[] t = new Vector3[4];
                t[0] = offsetPoints[i];
                t[1] = offsetPoints[i + 1];
                t[2] = shrinkOffsetPoints[i + 1];
                t[3] = shrinkOffsetPoints[i];
                borders.Add(t);
            }

            if (isLoop)
            {
                Vector3[] t = new Vector3[4];
                t[0] = offsetPoints[vs.Count - 1];
                t[1] = offsetPoints[0];
                t[2] = shrinkOffsetPoints[0];
                t[3] = shrinkOffsetPoints[vs.Count - 1];
                borders.Add(t);
            }
            return borders;
        }

        /// <summary>
        /// 挤出厚度
        /// </summary>
        /// <param name="border"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public List<Vector3[]> ExtendBorderPoly(List<Vector3[]> border, float height)
        {
            List<Vector3[]> vectors = new List<Vector3[]>();
            for (int i = 0; i < border.Count; i++)
            {
                Vector3[] t = new Vector3[4];
                for (int j = 0; j < t.Length; j++)
                {
                    // Subtracting forward moves each corner height units toward negative z while x
                    // and y stay put.
                    t[j] = border[i][j] - Vector3.forward * height;
                }
                vectors.Add(t);
            }
            return vectors;
        }



    }
}
