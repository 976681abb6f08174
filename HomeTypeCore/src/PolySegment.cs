/*
 * One edge of a polygon outline, its two ends with their vertex indices. The constructor keeps
 * copies of the ends, so a segment stays a snapshot when the outline is edited later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class PolySegment
    {
        public VectorIndex p0;
        public VectorIndex p1;

        public PolySegment(VectorIndex p0, VectorIndex p1)
        {
            this.p0 = p0 == null ? null : p0.Copy();
            this.p1 = p1 == null ? null : p1.Copy();
        }

        /// <summary>
        /// 每条边一段：i 到 i+1，最后一段从末点回到 0 点（闭合轮廓）。少于两点时为空表。
        /// polyId 只用于区分调用者的多边形，不写入结果。
        /// </summary>
        public static List<PolySegment> GetPolySegment(List<Vector3> vs, int polyId)
        {
            List<PolySegment> list = new List<PolySegment>();
            if (vs == null || vs.Count < 2)
                return list;

            LoopData ld = new LoopData(vs.Count);
            for (int i = 0; i < vs.Count; i++)
            {
                int next = ld.NextNode(i);
                //两点时只有一条边
                if (vs.Count == 2 && i == 1)
                    break;
                list.Add(new PolySegment(new VectorIndex(vs[i], i), new VectorIndex(vs[next], next)));
            }
            return list;
        }
    }
}
