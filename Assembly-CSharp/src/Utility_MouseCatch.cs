/*
 * Adapters that flatten a list of Polygon into the per-polygon lists the HomeTypeCore snapping
 * routines take, and pass their outputs straight back to the caller. Outlines and segment lists
 * are filled in the same loop, so their entries stay aligned with polys by index.
 */
using HomeTypeCore;
using UnityEngine;
using System.Collections.Generic;

// c# 文件相互访问，相同命名空间即可
public static partial class Utility {

    /// <summary>
    /// 点获取
    /// </summary>
    /// <param name="mpos">鼠标位置</param>
    /// <param name="polys">所有多边形</param>
    /// <param name="snapRadius">捕捉半径</param>
    /// <param name="minXPoint">获取点的下标(Level,Index) Index:负数为线段,正数为关键点,非Horizontal的线段(默认会跳过水平线)</param>
    /// <param name="minYPoint">获取点的下标(Level,Index) Index:负数为线段,正数为关键点,非Vertical的线段(默认会跳过垂直线)</param>
    /// <returns></returns>
    public static Vector3 MouseCatch(Vector3 mpos, List<Polygon> polys, float snapRadius, out VectorIndex minXPoint, out VectorIndex minYPoint) {
        List<List<Vector3>> vs = new List<List<Vector3>>();
        List<List<PolySegment>> segments = new List<List<PolySegment>>();
        foreach (Polygon p in polys) {
            vs.Add(p.vs);
            segments.Add(p.polySegment);
        }
        return HomeTypeCore.Utility.MouseCatch(mpos, vs, segments, snapRadius, out minXPoint, out minYPoint);
    }

    // 水平直线捕抓(3种情况拉上),记录捕抓线的index
    public static Vector3 CatchPositionStraight(Vector3 mPos, Vector3 last, List<Polygon> polys, float snapRadius, out VectorIndex minXPoint, out VectorIndex minYPoint) {
        List<List<Vector3>> vs = new List<List<Vector3>>();
        foreach (Polygon p in polys) {
            vs.Add(p.vs);
        }
        // Only the outlines are passed here; polySegment plays no part in straight-line catching.
        return HomeTypeCore.Utility.CatchPositionStraight(mPos, last, vs, snapRadius, out minXPoint, out minYPoint);
    }
}
