/*
 * Dimension marks of a plan outline. Each measured edge gets a dimension line with an arrow head
 * at both ends, drawn radius away from the edge through GLDrawLine, and a result telling where its
 * length label goes. Corners get an arc and their angle. The subclass in the game turns the
 * results into labels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class PolygonMeasure
    {
        public GLDrawLine gl;
        //标注线离边的距离
        public float radius = 0.5f;
        public Color color = Color.white;
        //长度文字的格式（米，两位小数）
        public string lengthFormat = "f2";

        public PolygonMeasure()
        {
        }

        /// <summary>
        /// 清除已画的标注（线和箭头）。
        /// </summary>
        public void Clear()
        {
            if (gl != null)
            {
                gl.Clear();
                gl.ClearTriangles();
            }
        }

        /// <summary>
        /// 测量数据：相邻两点一组；闭合时再加末点到首点一组。
        /// </summary>
        public static List<Vector3[]> CreateMeasureData(List<Vector3> vs)
        {
            return CreateMeasureData(vs, false);
        }

        public static List<Vector3[]> CreateMeasureData(List<Vector3> vs, bool isLoop)
        {
            List<Vector3[]> list = new List<Vector3[]>();
            if (vs == null || vs.Count < 2)
                return list;

            for (int i = 0; i < vs.Count - 1; i++)
            {
                list.Add(new Vector3[] { vs[i], vs[i + 1] });
            }
            //两点的闭合只有一条边
            if (isLoop && vs.Count > 2)
            {
                list.Add(new Vector3[] { vs[vs.Count - 1], vs[0] });
            }
            return list;
        }

        /// <summary>
        /// 整个轮廓的标注：outline 为每条边在轮廓外侧的尺寸；overall 为轮廓总宽（下方）和总高（左侧）。
        /// </summary>
        public void MeasureLineLength(List<Vector3[]> lines, List<Vector3> vs, bool isLoop, out List<MeasuureResult> outline, out List<MeasuureResult> overall)
        {
            outline = new List<MeasuureResult>();
            overall = new List<MeasuureResult>();
            if (lines == null || lines.Count == 0)
                return;

            Vector3 centre = vs != null && vs.Count > 0 ? GeometryLib.GetPolyCentreOfGravity(vs.ToArray()) : lines[0][0];
            foreach (Vector3[] line in lines)
            {
                outline.Add(MeasureSegment(line[0], line[1], OutwardSide(line[0], line[1], centre), color));
            }

            if (vs != null && vs.Count > 2)
            {
                Rect r = GeometryLib.GetPolygonRect(vs.ToArray());
                float gap = radius * 2;
                overall.Add(MeasureSegment(new Vector3(r.xMin, r.yMin - gap, 0), new Vector3(r.xMax, r.yMin - gap, 0), 0, color));
                overall.Add(MeasureSegment(new Vector3(r.xMin - gap, r.yMax, 0), new Vector3(r.xMin - gap, r.yMin, 0), 0, color));
            }
        }

        /// <summary>
        /// 只标注 lines[index] 一条边（在它的左侧）。index 越界时没有结果。
        /// </summary>
        public void MeasureLineLength(List<Vector3[]> lines, int index, Color c, out List<MeasuureResult> results)
        {
            results = new List<MeasuureResult>();
            if (lines == null || index < 0 || index >= lines.Count)
                return;

            Vector3[] line = lines[index];
            results.Add(MeasureSegment(line[0], line[1], 1, c));
        }

        /// <summary>
        /// 角 pre-i-next 的标注：以 vs[i] 为圆心、半径 radius 的圆弧，结果为角度（整数度）与文字位置。
        /// </summary>
        public void MeasureLineAngle(List<Vector3> vs, int i, int pre, int next, Color c, out MeasuureResult result)
        {
            Vector3 o = vs[i];
            Vector3 a = vs[pre];
            Vector3 b = vs[next];
            float angle = Vector3.Angle(a - o, b - o);

            if (gl != null)
                gl.SetArc(o, a, b, radius, c);

            Vector3 bis = (a - o).normalized + (b - o).normalized;
            if (bis.sqrMagnitude < 1e-8f)
                bis = Vector3.Cross(a - o, -Vector3.forward);

            result = new MeasuureResult();
            result.position = Utility.MovePointAlongDir(o, bis, radius * 1.5f);
            result.text = Mathf.RoundToInt(angle).ToString() + "°";
            result.rotation = Quaternion.identity;
        }

        //边的外侧（离重心较远的一侧）：1 为左侧，-1 为右侧
        static float OutwardSide(Vector3 a, Vector3 b, Vector3 centre)
        {
            Vector3 left = Vector3.Cross(b - a, -Vector3.forward);
            Vector3 mid = (a + b) * 0.5f;
            return Vector3.Dot(centre - mid, left) > 0 ? -1 : 1;
        }

        /// <summary>
        /// 在边 a-b 的 side 侧（1 左、-1 右、0 就在边上）画尺寸线，返回文字的位置、长度与沿线的旋转。
        /// </summary>
        MeasuureResult MeasureSegment(Vector3 a, Vector3 b, float side, Color c)
        {
            Vector3 dir = b - a;
            Vector3 n = Vector3.Cross(dir, -Vector3.forward).normalized * (radius * side);
            Vector3 p0 = a + n;
            Vector3 p1 = b + n;

            if (gl != null && dir.sqrMagnitude > 0)
            {
                gl.AddArrow(p0, p1, c);
                //尺寸界线
                if (side != 0)
                {
                    gl.Set(a, p0, c);
                    gl.Set(b, p1, c);
                }
            }

            //文字沿线方向，保持不倒置
            float deg = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            if (deg > 90)
                deg -= 180;
            else if (deg < -90)
                deg += 180;

            MeasuureResult r = new MeasuureResult();
            r.position = (p0 + p1) * 0.5f;
            r.text = dir.magnitude.ToString(lengthFormat);
            r.rotation = Quaternion.AngleAxis(deg, Vector3.forward);
            return r;
        }
    }
}
