/*
 * Builds preset room outlines and shows the chosen one as a flat preview mesh. Init is run lazily
 * on the first CreateMesh call. It makes a 4×4 square, an L shape and a base with a raised centre
 * tab, adds the 90°, 180° and 270° rotations of the last two about their centroids, and builds a
 * ProfileLine for each from the Database wall settings. CreateMesh triangulates the chosen outline
 * into the shared mesh and records its bounds, and GetVector returns that outline moved to where
 * the preview now sits.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class HomeTempletsCreater : MonoBehaviour
{
    /// <summary>
    /// Outline vertices by key, in the z = 0 plane.
    /// </summary>
    public Dictionary<string, List<Vector3>> templets;
    private Dictionary<string, ProfileLine> profilelines;

    private float len = 4f;
    /// <summary>
    /// Key of the outline on show; it is null until the first CreateMesh call, and GetVector needs
    /// it set.
    /// </summary>
    private string cur;

    public Bounds bounds;

    private void Init()
    {
        templets = new Dictionary<string, List<Vector3>>();
        List<Vector3> list;

        //A
        float halflen = len * 0.5f;
        list = new List<Vector3>();
        list.Add(new Vector3(0, 0, 0));
        list.Add(new Vector3(0, len, 0));
        list.Add(new Vector3(len, len, 0));
        list.Add(new Vector3(len, 0, 0));
        // The square runs (0,0) to (4,4), listed counter-clockwise from the origin.
        templets.Add("Home11", list);

        //B
        list = new List<Vector3>();
        list.Add(new Vector3(0, 0, 0));
        list.Add(new Vector3(0, len, 0));
        list.Add(new Vector3(halflen, len, 0));
        list.Add(new Vector3(halflen, halflen, 0));
        list.Add(new Vector3(len, halflen, 0));
        list.Add(new Vector3(len, 0, 0));
        // The L shape is the 4×4 square with its top-right 2×2 quarter removed.
        templets.Add("Home12", list);

        Vector3 center = GeometryLib.GetPolyCentreOfGravity(list.ToArray());
        // Each rotation turns the L about its own centroid, so the rotated copies share the
        // original's centre.
        templets.Add("Home13", HomeTypeCore.Utility.RotateVS(list, 90, center));
        templets.Add("Home21", HomeTypeCore.Utility.RotateVS(list, 180, center));
        templets.Add("Home22", HomeTypeCore.Utility.RotateVS(list, 270, center));

        //C
        float o = len / 3f;
        // With len = 4, o ≈ 1.33 and t ≈ 2.67: a 4 × 2.67 base with a tab from x = 1.33 to 2.67
        // that rises to y = 4.
        float t = len * 2 / 3f;
        list = new List<Vector3>();
        list.Add(new Vector3(0, 0, 0));
        list.Add(new Vector3(0, t, 0));
        list.Add(new Vector3(o, t, 0));
        list.Add(new Vector3(o, len, 0));
        list.Add(new Vector3(t, len, 0));
        list.Add(new Vector3(t, t, 0));
        list.Add(new Vector3(len, t, 0));
        list.Add(new Vector3(len, 0, 0));
        templets.Add("Home23", list);

        center = GeometryLib.GetPolyCentreOfGravity(list.ToArray());
        templets.Add("Home31", HomeTypeCore.Utility.RotateVS(list, 90, center));
        templets.Add("Home32", HomeTypeCore.Utility.RotateVS(list, 180, center));
        templets.Add("Home33", HomeTypeCore.Utility.RotateVS(list, 270, center));

        mf = gameObject.GetComponent<MeshFilter>();
        mr = gameObject.GetComponent<MeshRenderer>();



        //生成轮廓数据
        profilelines = new Dictionary<string, ProfileLine>();
        foreach (var item in templets)
        {
            profilelines.Add(item.Key, new ProfileLine(item.Value,
                Database.homeWallThick,
                Database.wallLineOffset,
                Database.ceilingBorder,
                Database.defaultLayerHeight,
                Database.homeBalconyHeight, true));
        }
    }

    private MeshFilter mf;
    private MeshRenderer mr;
    public void CreateMesh(string key)
    {
        // A repeat call with the key already on show returns at once; a key not in templets throws
        // when it is looked up.
        if (cur == key) return;
        cur = key;
        // mf is only assigned inside Init, so a null mf means the templates have not been built
        // yet.
        if (mf == null) Init();

        // The previous preview mesh is destroyed before it is replaced, and the object is moved
        // back to the origin.
        DestroyImmediate(mf.sharedMesh);
        transform.position = Vector3.zero;

        Mesh mesh = new Mesh();
        mesh.vertices = templets[key].ToArray();
        List<int> triangles = new List<int>();
        triangles.AddRange(GeometryLib.AnalyzeTriangle(mesh.vertices, Database.deviation));
        mesh.triangles = triangles.ToArray();

        // Both UV scales are len, so the 4×4 square maps exactly onto 0..1 in u and v.
        mesh.uv = GetUV(mesh.vertices, len, len);
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mf.sharedMesh = mesh;

        // Bounds come from the renderer, so they are in world space.
        bounds = GetComponent<Renderer>().bounds;
    }

    public List<Vector3> GetVector()
    {
        List<Vector3> temp = new List<Vector3>();
        foreach (var item in templets[cur])
        {
            // Adds the preview's current offset to each vertex and flattens z to 0.
            Vector3 v = item + transform.position; v.z = 0;
            temp.Add(v);
        }
        return temp;
    }

    private Vector2[] GetUV(Vector3[] vertices, float w, float h)
    {
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(vertices[i].x / w, vertices[i].y / h);
        }
        return uvs;
    }

    /// <summary>
    /// Returns an untouched w×h RGB24 texture without mipmaps; vs is not read.
    /// </summary>
    private Texture2D DrawTexture(List<Vector3> vs, int w, int h)
    {
        Texture2D result = new Texture2D(w, h, TextureFormat.RGB24, false);
        result.Apply();
        return result;
    }
}
