/*
 * One door, window or skylight opening in a plan polygon: which wall edge it sits on (index0 to
 * index1, rate along it from index0), its size, kind, model and where it ended up in the world.
 * The static helpers pick the openings of one edge in order along it, build the corner points of
 * an opening in the wall face, and drop openings of one kind.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class HoleData
    {
        public int id;                  //平面图标的 InstanceID
        public int index0;              //所在墙边的起点下标
        public int index1;              //所在墙边的终点下标
        public int ceilingIndex;        //天窗所在的天花子区域
        public int modelId;             //加载后模型的 InstanceID

        public float rate;              //中心在边上的位置（从 index0 起算的比例）
        public float width;
        public float height;
        public float thick;
        public float rise;              //离地高度

        public Vector3 v0;              //边的两个端点
        public Vector3 v1;
        public Vector3 center;
        public Vector3 holeP0;          //洞口在边上的两端
        public Vector3 holeP1;
        public Vector3 worldCenter;
        public Quaternion worldRotation;

        public HoleType type;
        public DoorDirction doorDirction;
        public FurnitureAnimType animType;
        public LayerName setLayer;
        public WindowShape ws;          //异形窗，普通窗为 null

        public string mid;
        public string modelurl;
        public string iconMatResource;
        public string lpmd5;
        public List<string> maturls;
        public List<string> mnames;

        public List<Vector3> ceilingSkyWindowHoles;

        //仅随数据复制
        public Quaternion q;
        public Quads quad;

        /// <summary>
        /// 边 i0-i1 上的洞口（两个方向记录的都算），按离 i0 的距离从近到远排序；没有时返回空表。
        /// </summary>
        public static List<HoleData> FindByIndex(List<HoleData> holes, int i0, int i1)
        {
            List<HoleData> list = new List<HoleData>();
            if (holes == null)
                return list;

            List<float> keys = new List<float>();
            foreach (HoleData hd in holes)
            {
                float fromI0;
                if (hd.index0 == i0 && hd.index1 == i1)
                    fromI0 = hd.rate;
                else if (hd.index0 == i1 && hd.index1 == i0)
                    fromI0 = 1 - hd.rate;
                else
                    continue;

                //插入排序，保持同距离时的原有顺序
                int k = keys.Count;
                while (k > 0 && keys[k - 1] > fromI0)
                    k--;
                keys.Insert(k, fromI0);
                list.Insert(k, hd);
            }
            return list;
        }

        /// <summary>
        /// 洞口在墙面 a-b 上的四个角：a 侧下、a 侧上、b 侧上、b 侧下（与墙面轮廓 a 下、a 上、b 上、b 下
        /// 同向，墙面按 3,2,1,0 或 0,1,2,3 接上洞口成缺口）。宽取 holeP0 到 holeP1 的长度（两点重合时取
        /// width），高取 height。
        /// </summary>
        public static Vector3[] GetHolePoints(HoleData hd, Vector3 a, Vector3 b)
        {
            float w = (hd.holeP1 - hd.holeP0).magnitude;
            if (w <= 0)
                w = hd.width;
            return GetHolePoints(hd, a, b, w, hd.height);
        }

        /// <summary>
        /// 按给定宽高求四个角。中心在 a-b 上 rate 处；底边离地 rise。平面在 XY，向上是 -z
        /// （与 ProfileLine 的挤出方向一致）。
        /// </summary>
        public static Vector3[] GetHolePoints(HoleData hd, Vector3 a, Vector3 b, float w, float h)
        {
            Vector3 dir = (b - a).normalized;
            Vector3 c = Vector3.Lerp(a, b, hd.rate);
            Vector3 up = -Vector3.forward;

            Vector3 bottom = c + up * hd.rise;
            Vector3[] points = new Vector3[4];
            points[0] = bottom - dir * (w * 0.5f);
            points[3] = bottom + dir * (w * 0.5f);
            points[2] = points[3] + up * h;
            points[1] = points[0] + up * h;
            return points;
        }

        /// <summary>
        /// 异形窗的轮廓：从左下、右下起，上边换成以 ws.circleCentre 为圆心、过两个上角的圆弧，
        /// 圆弧分 arcNum 段。没有 ws 时就是矩形四个角。
        /// </summary>
        public static List<Vector3> GetHolePointsShape(HoleData hd, Vector3 a, Vector3 b, int arcNum)
        {
            Vector3[] rect = GetHolePoints(hd, a, b);
            List<Vector3> list = new List<Vector3>();
            list.Add(rect[0]);
            list.Add(rect[3]);

            if (hd.ws == null || arcNum < 1)
            {
                list.Add(rect[2]);
                list.Add(rect[1]);
                return list;
            }

            Vector3 dir = (rect[3] - rect[0]).normalized;
            Vector3 up = -Vector3.forward;
            Vector3 mid = (rect[0] + rect[3]) * 0.5f;
            Vector3 centre = mid + dir * hd.ws.circleCentre.x + up * hd.ws.circleCentre.y;

            //从右上角绕圆心转到左上角
            Vector3 r0 = rect[2] - centre;
            Vector3 r1 = rect[1] - centre;
            float a0 = Mathf.Atan2(Vector3.Dot(r0, up), Vector3.Dot(r0, dir));
            float a1 = Mathf.Atan2(Vector3.Dot(r1, up), Vector3.Dot(r1, dir));
            if (a1 < a0)
                a1 += Mathf.PI * 2;
            float radius = r0.magnitude;

            for (int i = 0; i <= arcNum; i++)
            {
                float t = a0 + (a1 - a0) * i / arcNum;
                list.Add(centre + dir * (Mathf.Cos(t) * radius) + up * (Mathf.Sin(t) * radius));
            }
            return list;
        }

        /// <summary>
        /// 去掉某一类洞口，返回新表（原表不变）。
        /// </summary>
        public static List<HoleData> DeleteByType(List<HoleData> holes, HoleType type)
        {
            List<HoleData> list = new List<HoleData>();
            if (holes == null)
                return list;

            foreach (HoleData hd in holes)
            {
                if (hd.type != type)
                    list.Add(hd);
            }
            return list;
        }
    }
}
