/*
 * Builds Unity meshes from outline points. The PlaneXY overloads triangulate through
 * PolygonOperation.ClipDifference, optionally cutting out ceiling and sky holes, and Plane uses
 * UnityTriangulate instead. CheckNormal flips a mesh's winding to face a given direction, and each
 * builder can reverse its index order to flip the faces.
 */
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;
using Vectrosity;
public static class PL_DrawGeometry
{

    public static Mesh CheckNormal(Mesh mesh,Vector3 normal)
    {
        Vector3 v_0 = mesh.vertices[mesh.triangles[0]];
        Vector3 v_1 = mesh.vertices[mesh.triangles[1]];
        Vector3 v_2 = mesh.vertices[mesh.triangles[2]];
        // Only the first triangle is tested, so the winding is taken to be consistent across the
        // mesh; Unity's != is approximate, so a nearly matching normal counts as equal.
        Vector3 n = Vector3.Cross(v_2 - v_0, v_1 - v_0).normalized;
        Debug.Log("n=" + n);
        if (n != normal)
        {
            List<int> mt = new List<int>();
            mt.AddRange(mesh.triangles);
            // Reversing the whole index array reverses every triangle: [0,1,2,3,4,5] becomes
            // (5,4,3),(2,1,0), each with opposite winding, so normals flip.
            mt.Reverse();
            mesh.triangles = mt.ToArray();
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }
        return mesh;
    }

    /// <summary>
    /// 通过vs构建面
    /// </summary>
    /// <param name="vs">轮廓节点</param>
    /// <param name="reverse">反转法线方向</param>
    public static Mesh PlaneXY(List<Vector3> vs, bool reverse)
    {
        Vector3[] vs_result;
        int[] ts_result;
        // Triangulation runs outside the try, so its exceptions reach the caller. Only failures
        // while building the mesh, such as null triangle output, are logged and return null.
        PolygonOperation.ClipDifference(vs, null, out vs_result, out ts_result);
        try
        {
            List<int> mt = new List<int>();
            mt.AddRange(ts_result);
            if (reverse) { mt.Reverse(); }

            Mesh mesh = new Mesh();
            mesh.vertices = vs_result;
            mesh.triangles = mt.ToArray();
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            return mesh;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }
    /// <summary>
    /// 裁剪后的面
    /// </summary>
    public static Mesh PlaneXY(List<Vector3> vs, List<Vector3[]> ceilingHoles,  List<HoleData> holes, bool reverse)
    {
        Vector3[] vs_result;
        int[] ts_result;
        List<Vector3[]> holes_all = new List<Vector3[]>();
        if (ceilingHoles != null) holes_all.AddRange(ceilingHoles);
        
        if (holes != null)
        {
            // Room holes are turned into sky holes and cut out together with the ceiling holes.
            holes_all.AddRange(Utility.GetSkyHoles(0, holes).ToArray());
        }
        Debug.Log("@@" + holes_all.Count);
        PolygonOperation.ClipDifference(vs, holes_all, out vs_result, out ts_result);
        try
        {
            List<int> mt = new List<int>();
            mt.AddRange(ts_result);
            if (reverse) { mt.Reverse(); }

            Mesh mesh = new Mesh();
            mesh.vertices = vs_result;
            mesh.triangles = mt.ToArray();
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            return mesh;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }

    /// <summary>
    /// 通过VS构建槽
    /// </summary>
    public static Mesh Plane(List<Vector3> vs,bool reverse)
    {
        List<Vector3> vs_result;
        int[] ts_result;
        // UnityTriangulate returns vertices as a list, which is converted to an array for the
        // mesh.
        UnityTriangulate.GetMesh(vs, null, out vs_result, out ts_result);
        try
        {
            List<int> mt = new List<int>();
            mt.AddRange(ts_result);
            if (reverse) { mt.Reverse(); }

            Mesh mesh = new Mesh();
            mesh.vertices = vs_result.ToArray();
            mesh.triangles = mt.ToArray();
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            return mesh;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }
    /// <summary>
    /// 构建带状网格
    /// </summary>
    public static void Tape(List<Vector3> vs)
    {

    }
    /// <summary>
    /// 构建符合卫生间内铺墙面的带状网格
    /// </summary>
    public static  void Extrusion(List<Vector3> vs,float thickness)
    {
        List<Vector3> vs_down = HomeTypeCore.Utility.CopyVectorList(vs);
        List<Vector3> vs_up = HomeTypeCore.Utility.CopyVectorList(vs, thickness);
        vs_down.AddRange(vs_up);
    }
   
    
   
}
