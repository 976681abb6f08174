/*
 * Builds and recolours the Unity mesh objects that show one polygon of the floor plan: point
 * discs, line strips, filled faces, door and window icons, stairs icons, and the A and B end
 * markers of a selected segment. Every shape goes through CreateMeshObject, which triangulates an
 * outline, adds a collider and an element controller, and parents the object under root.
 * SetCommParams then links that controller back to the Polygon and to root's instance id. Each
 * kind of object is kept in its own list, so selection colouring, ResetColor and Clear can act on
 * them as groups. Touch mode is fixed in the constructor and swaps in larger sizes, touch
 * materials and the touch colour tables.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using HomeTypeCore;

public class PL_PolygonDraw
{
    public GameObject root;
    public int id;

    private Material pointMat;
    private Material lineMat;
    private Material hideLineMat;
    private Material faceMat;
    private Material balconyLineMat;
    private Material balconyFaceMat;
    private Material aMat;
    private Material bMat;
    private Material sMat;

    /// <summary>
    /// Template disc centred on the origin. DrawPoint copies it and translates the copy, so this
    /// list itself is never moved.
    /// </summary>
    private List<Vector3> pointVertices = new List<Vector3>();

    private string pointMatName = "Materials/2D/PointMaterial";
    private string lineMatName = "Materials/2D/LineMaterial";
    private string hideLineMatName = "Materials/2D/HideLineMaterial";
    private string faceMatName = "Materials/2D/FaceMaterial";
    private string balconyLineName = "Materials/2D/BalconyLineMaterial";
    private string balconyFaceName = "Materials/2D/BalconyFaceMaterial";
    private string aName = "Materials/2D/aMaterial";
    private string bName = "Materials/2D/bMaterial";
    private string sName = "Materials/2D/sMaterial";
    private string TpointMatName = "Materials/2D/TPointMaterial";
    private string TlineMatName = "Materials/2D/TLineMaterial";
    private string TfaceMatName = "Materials/2D/TFaceMaterial";
    private string TbalconyFaceName = "Materials/2D/TBalconyFaceMaterial";

    /// <summary>
    /// Replaced by TlineWidth at the end of the constructor in touch mode, so every later line and
    /// balcony hole uses the wider value.
    /// </summary>
    private float lineWidth = 0.1f;
    private float TlineWidth = 0.15f;
    private float pointRadius = 0.1f;
    private float TpointRadius = 0.3f;
    /// <summary>
    /// Depth offsets applied along Vector3.forward: points and holes at 0, lines at 0.05, faces at
    /// 0.1 and endpoint icons at -5. These keep overlapping shapes of one polygon at distinct
    /// depths.
    /// </summary>
    private float pointZ;
    private float lineZ = 0.05f;
    private float holeZ;
    private float faceZ = 0.1f;
    private float lineIconZ = -5f;

    /// <summary>
    /// Random colour per sub-face index. Clear does not empty it, so a sub-face redrawn with the
    /// same index keeps its colour.
    /// </summary>
    private Dictionary<int, Color> subColor;
    /// <summary>
    /// Colour tables indexed by element kind. Normal colours are read up to index 7 and selection
    /// colours up to index 9, so the Database arrays must be at least that long.
    /// </summary>
    private Color[] csNormal;
    private Color[] csSelect;
    private Camera camera;
    private Polygon controller;

    private List<GameObject> pointObjs;
    private List<GameObject> segmentObjs;
    private List<GameObject> faceObjs;
    private List<GameObject> holeObjs;
    private List<GameObject> iconObjs;
    private List<GameObject> stairsObjs;

    private enum HoleDirAxis
    {
        Empty = 0,
        innerLeft,
        innerRight,
        OutterLeft,
        OutterRight
    }

    /// <summary>
    /// Touch mode is chosen when Database.isTouch is "T" or "W", and it cannot change for this
    /// instance afterwards.
    /// </summary>
    public PL_PolygonDraw(Polygon p)
    {
        float radius = Database.isTouch == "T" || Database.isTouch == "W" ? TpointRadius : pointRadius;
        int count = 24;
        pointVertices = new List<Vector3>();
        // Walks from i = 23 down to 0, so the 24 vertices run in decreasing angle (clockwise).
        // With radius 0.1, vertex 0 is at 345°, about (0.0966, -0.0259).
        for (int i = count - 1; i >= 0; i--)
        {
            var ang = 360.0f / count * i * Mathf.Deg2Rad;
            var x = Mathf.Cos(ang) * radius;
            var y = Mathf.Sin(ang) * radius;
            pointVertices.Add(new Vector3(x, y, 0));
        }

        pointMat = Database.isTouch == "T" || Database.isTouch == "W" ? Resources.Load(TpointMatName) as Material : Resources.Load(pointMatName) as Material;
        lineMat = Database.isTouch == "T" || Database.isTouch == "W" ? Resources.Load(TlineMatName) as Material : Resources.Load(lineMatName) as Material;
        hideLineMat = Resources.Load(hideLineMatName) as Material;
        faceMat = Database.isTouch == "T" || Database.isTouch == "W" ? Resources.Load(TfaceMatName) as Material : Resources.Load(faceMatName) as Material;
        balconyLineMat = Resources.Load(balconyLineName) as Material;
        balconyFaceMat = Database.isTouch == "T" || Database.isTouch == "W" ? Resources.Load(TbalconyFaceName) as Material : Resources.Load(balconyFaceName) as Material;
        aMat = Resources.Load(aName) as Material;
        bMat = Resources.Load(bName) as Material;
        sMat = Resources.Load(sName) as Material;
        subColor = new Dictionary<int, Color>();

        if (Database.isTouch=="T" || Database.isTouch=="W")
        {
            csNormal = Database.touchPolyNormalColors;
            csSelect = Database.touchPolySelectColors;
        }
        else
        {
            csNormal = Database.polyNormalColors;
            csSelect = Database.polySelectColors;
        }

        root = new GameObject();
        id = root.GetInstanceID();
        root.name = "Polygon_" + id;
        // Needs a CameraDesignController in the scene; if none is found, the cast gives null and
        // reading .camera throws.
        camera = ((CameraDesignController)GameObject.FindObjectOfType(typeof(CameraDesignController))).camera;
        controller = p;

        pointObjs = new List<GameObject>();
        segmentObjs = new List<GameObject>();
        faceObjs = new List<GameObject>();
        holeObjs = new List<GameObject>();
        iconObjs = new List<GameObject>();
        stairsObjs = new List<GameObject>();

        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            lineWidth = TlineWidth;
        }
    }

    #region helper
    /// <summary>
    /// Works on a copy so the caller's list, usually pointVertices, stays unchanged.
    /// </summary>
    private List<Vector3> Offset(List<Vector3> vs, Vector3 v)
    {
        List<Vector3> list = Utility.CopyVectorList(vs);
        for (int i = 0; i < vs.Count; i++)
        {
            list[i] += v;
        }
        return list;
    }

    /// <summary>
    /// Shared path for every shape: it triangulates the outline, builds UVs, and uses the same mesh
    /// for rendering and for the collider, so the drawn shape is also the pickable shape. Touch
    /// mode attaches TouchElementController instead of ElementController.
    /// </summary>
    private GameObject CreateMeshObject(string name, Vector3[] vertices, Material mat,float z)
    {
        Mesh mesh = new Mesh();

        mesh.vertices = vertices;
        mesh.triangles = new Triangulator(mesh.vertices).Triangulate();
        mesh.uv = GetUV(mesh.vertices);
        mesh.Optimize();

        GameObject obj = null;
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            obj = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(TouchElementController));
        }
        else
        {
            obj = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(ElementController));
        }
        obj.GetComponent<MeshFilter>().sharedMesh = obj.GetComponent<MeshCollider>().sharedMesh = mesh;
        obj.GetComponent<MeshRenderer>().sharedMaterial = mat;
        obj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Polygon.ToString());

        // Sets the world depth before parenting. Because root is at the origin after Clear, the
        // offset is the same in local space.
        obj.transform.position += Vector3.forward * z;
        obj.transform.parent = root.transform;

        return obj;
    }

    /// <summary>
    /// UVs are vertex coordinates divided by the screen size in pixels. On a 1920×1080 screen, a
    /// vertex at (2, 1) gets UV (0.00104, 0.00093), so texture mapping depends on resolution.
    /// </summary>
    private Vector2[] GetUV(Vector3[] vertices)
    {
        float w = Screen.width;
        float h = Screen.height;
        Vector2[] vs = new Vector2[vertices.Length];
        for (int i = 0; i < vs.Length; i++)
        {
            vs[i] = new Vector2(vertices[i].x / w, vertices[i].y / h);
        }
        return vs;
    }

    /// <summary>
    /// Gives the element's controller everything it needs to handle picking: vertex indices, a
    /// single vertex, the owning Polygon, the camera, root's id and face vertices. Unused arguments
    /// are passed as null or zero by the callers.
    /// </summary>
    private void SetCommParams(GameObject obj, ElementType type, VectorIndex[] vis, Vector3 vertice, Vector3[] facevs)
    {
        var ec = obj.GetComponent<ElementController>();
        ec.vis = vis;
        ec.vertice = vertice;
        ec.polyController = controller;
        ec.type = type;
        ec.camera = this.camera;
        ec.rootID = this.id;
        ec.facevs = facevs;
    }

    /// <summary>
    /// Stores the element's own colour. SetColor with primaryColor reads it back, so a face
    /// coloured by DrawSubFace keeps its colour on reset.
    /// </summary>
    private void SetParam(GameObject obj, Color color)
    {
        var ec = obj.GetComponent<ElementController>();
        ec.color = color;
    }

    /// <summary>
    /// Destroys every drawn child and resets root's transform, but keeps root and its id, so the
    /// same drawer can be filled again.
    /// </summary>
    public void Clear()
    {
        ClearObjList(pointObjs);
        ClearObjList(segmentObjs);
        ClearObjList(faceObjs);
        ClearObjList(holeObjs);
        ClearObjList(iconObjs);
        ClearObjList(stairsObjs);
        root.transform.position = Vector3.zero;
        root.transform.rotation = Quaternion.identity;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// DestroyImmediate removes the objects at once, so a redraw in the same frame does not overlap
    /// the old shapes.
    /// </summary>
    private void ClearObjList(List<GameObject> list)
    {
        foreach (GameObject item in list)
        {
            GameObject.DestroyImmediate(item);
        }
        list.Clear();
    }

    /// <summary>
    /// Offsets one long side of the door quad along the wall normal (axis rotated in the XY plane).
    /// When TopLeft is set, corners 0 and 1 move by width; otherwise corners 2 and 3 move the
    /// opposite way. The corner indices rely on the order left by ReOrderOutline.
    /// </summary>
    private void SetHolePoistion(List<Vector3> outline, HoleData hd)
    {
        Vector3 axis = hd.v1 - hd.v0;
        Vector3 move = Vector3.Cross(-Vector3.forward, axis).normalized;
        float width = hd.width - lineWidth;
        width = 1f - Database.homeWallThick - Database.homeWallThick * 0.5f;
        if ((hd.doorDirction & DoorDirction.TopLeft) == DoorDirction.TopLeft)
        {
            outline[0] = outline[0].MovePointAlongDir(move, width);
            outline[1] = outline[1].MovePointAlongDir(move, width);
        }
        else
        {
            outline[2] = outline[2].MovePointAlongDir(move, -width);
            outline[3] = outline[3].MovePointAlongDir(move, -width);
        }
    }

    /// <summary>
    /// Overwrites the UVs of a four-corner quad so the icon texture is turned or mirrored to match
    /// the hole's direction. For OutterLeft, corners 0 to 3 get (0,0), (1,0), (1,1), (0,1). Any
    /// other value leaves the screen-based UVs in place.
    /// </summary>
    private void SetHoleUV(GameObject obj, HoleData hd)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector2[] uvs = mesh.uv;
        switch (GetDirAxis(hd))
        {
            case HoleDirAxis.innerRight:
                uvs[3] = Vector2.zero;
                uvs[2] = Vector2.right;
                uvs[1] = Vector2.one;
                uvs[0] = Vector2.up;
                break;
            case HoleDirAxis.innerLeft:
                uvs[2] = Vector2.zero;
                uvs[3] = Vector2.right;
                uvs[0] = Vector2.one;
                uvs[1] = Vector2.up;
                break;
            case HoleDirAxis.OutterLeft:
                uvs[0] = Vector2.zero;
                uvs[1] = Vector2.right;
                uvs[2] = Vector2.one;
                uvs[3] = Vector2.up;
                break;
            case HoleDirAxis.OutterRight:
                uvs[1] = Vector2.zero;
                uvs[0] = Vector2.right;
                uvs[3] = Vector2.one;
                uvs[2] = Vector2.up;
                break;
        }
        mesh.uv = uvs;
    }

    /// <summary>
    /// Tests the flags in order: InWall with TopLeft gives innerLeft, InWall with TopRight gives
    /// OutterLeft, and OutWall with TopLeft gives innerRight. Every other combination falls through
    /// to OutterRight, and the first matching test wins when several flags are set.
    /// </summary>
    private HoleDirAxis GetDirAxis(HoleData hd)
    {
        HoleDirAxis axis = HoleDirAxis.OutterRight;
        if ((hd.doorDirction & HomeTypeCore.DoorDirction.InWall) == HomeTypeCore.DoorDirction.InWall && (hd.doorDirction & HomeTypeCore.DoorDirction.TopLeft) == HomeTypeCore.DoorDirction.TopLeft)
        {
            axis = HoleDirAxis.innerLeft;
        }
        else if ((hd.doorDirction & HomeTypeCore.DoorDirction.InWall) == HomeTypeCore.DoorDirction.InWall && (hd.doorDirction & HomeTypeCore.DoorDirction.TopRight) == HomeTypeCore.DoorDirction.TopRight)
        {
            axis = HoleDirAxis.OutterLeft;
        }
        else if ((hd.doorDirction & HomeTypeCore.DoorDirction.OutWall) == HomeTypeCore.DoorDirction.OutWall && (hd.doorDirction & HomeTypeCore.DoorDirction.TopLeft) == HomeTypeCore.DoorDirction.TopLeft)
        {
            axis = HoleDirAxis.innerRight;
        }
        return axis;
    }

    /// <summary>
    /// Draws a marker at one end of a selected segment. It is 0.1 across in normal mode and 0.2 in
    /// touch mode. SetIconUV writes four UV entries, so the outline must have at least four
    /// corners.
    /// </summary>
    private void CreateLineIcon(string name, Vector3 pos, Material mat)
    {
        float radius = pointRadius;
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            radius = TpointRadius - 0.1f;
        }
        List<List<Vector3>> outlines = PL_Polygon.GetOutlineFromLine(new List<Vector3>() { pos }, radius);
        GameObject icon = CreateMeshObject(name, outlines[0].ToArray(), mat, lineIconZ);
        iconObjs.Add(icon);
        SetIconUV(icon);
        SetCommParams(icon, HomeTypeCore.ElementType.Empty, null, pos, null);
        // The collider is removed so the marker cannot be picked in front of the segment it marks.
        // It is kept in iconObjs until ResetColor or Clear destroys it.
        GameObject.Destroy(icon.GetComponent<MeshCollider>());
    }

    private void SetIconUV(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector2[] uvs = mesh.uv;
        uvs[0] = Vector2.one;
        uvs[1] = Vector2.up;
        uvs[2] = Vector2.zero;
        uvs[3] = Vector2.right;
        mesh.uv = uvs;
    }

    /// <summary>
    /// Sets a unit square in corner order (0,0), (0,1), (1,1), (1,0). Unity requires the UV count
    /// to match the vertex count, so sd.drawIcon must have exactly four vertices.
    /// </summary>
    private void SetStairsIconUV(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector2[] uvs = mesh.uv;
        Vector2[] vs = new Vector2[4];
        vs[0] = new Vector2(0, 0);
        vs[1] = new Vector2(0, 1);
        vs[2] = new Vector2(1, 1);
        vs[3] = new Vector2(1, 0);
        mesh.uv = vs;
    }

    private void SetColor(List<GameObject> list, Color color,bool primaryColor)
    {
        if (list == null)
            return;
        foreach (GameObject obj in list)
        {
            SetColor(obj, color,primaryColor);
        }
    }

    private void SetColor(List<GameObject> list, Color color)
    {
        if (list == null)
            return;
        foreach (GameObject obj in list)
        {
            SetColor(obj, color, false);
        }
    }

    private void SetColor(GameObject obj, Color color)
    {
        SetColor(obj, color, false);
    }

    /// <summary>
    /// When primaryColor is set and the element stored a non-white colour through SetParam, that
    /// stored colour wins over the requested one. Exceptions are swallowed, so objects without a
    /// renderer or an ElementController are skipped silently.
    /// </summary>
    private void SetColor(GameObject obj, Color color,bool primaryColor)
    {
        try
        {
            Color c = color;
            if (primaryColor && obj.GetComponent<ElementController>().color != Color.white)
            {
                c = obj.GetComponent<ElementController>().color;
            }
            obj.renderer.material.color = c;
        }
        catch { }
    }
    #endregion

    #region draw
    public void DrawPoint(string name, Vector3 v, VectorIndex[] vis)
    {
        GameObject obj = CreateMeshObject(name, Offset(pointVertices, v).ToArray(), this.pointMat,pointZ);
        pointObjs.Add(obj);
        SetCommParams(obj, ElementType.Point, vis, v, null);
    }

    /// <summary>
    /// The name picks the material. "hide" is checked after "balcony", so a name containing both
    /// gets hideLineMat.
    /// </summary>
    public void DrawLine(string name, Vector3 s, Vector3 e, VectorIndex[] vis)
    {
        Material mat = lineMat;
        if (name.IndexOf("balcony") >= 0)
        {
            mat = balconyLineMat;
        }

        if (name.IndexOf("hide") >= 0)
        {
            mat = hideLineMat;
        }

        List<List<Vector3>> outlines = PL_Polygon.GetOutlineFromLine(new List<Vector3>() { s, e }, lineWidth);
        GameObject obj = CreateMeshObject(name, outlines[0].ToArray(), mat, this.lineZ);
        segmentObjs.Add(obj);
        SetCommParams(obj, ElementType.Segment, vis, Vector3.zero, null);
    }

    /// <summary>
    /// Keeps the face vertices on the controller, and IsError depends on at least one face having
    /// been drawn.
    /// </summary>
    public void DrawFace(string name, List<Vector3> vs)
    {
        Material mat = faceMat;
        if (name.IndexOf("balcony") >= 0)
        {
            mat = balconyFaceMat;
        }
        GameObject obj = CreateMeshObject(name, vs.ToArray(), mat, this.faceZ);
        faceObjs.Add(obj);
        SetCommParams(obj, ElementType.Polygon, null, Vector3.zero, vs.ToArray());
    }

    /// <summary>
    /// The first use of an index picks a random colour. Later sub-faces with the same index reuse
    /// it, and SetParam records it so resets restore it instead of the normal face colour.
    /// </summary>
    public void DrawSubFace(string name, List<Vector3> vs, int index)
    {
        GameObject obj = CreateMeshObject(name, vs.ToArray(), faceMat, this.faceZ);

        if (!subColor.ContainsKey(index))
        {
            subColor.Add(index, HomeTypeCore.Utility.RandomColor());
        }

        obj.renderer.material.color = subColor[index];
        faceObjs.Add(obj);
        SetCommParams(obj, ElementType.Polygon, null, Vector3.zero, vs.ToArray());
        SetParam(obj, subColor[index]);
    }

    /// <summary>
    /// Door, window and balcony icons are strips along holeP0 to holeP1. Balconies use the line
    /// width. For plain holes, SetHolePoistion then narrows the strip to one side of the wall, and
    /// SetHoleUV turns the texture.
    /// </summary>
    public void DrawHoleObj(string name, HoleData hd, ElementType type)
    {
        float width = hd.width;
        width = 1f - Database.homeWallThick;
        if (type == ElementType.Balcony)
        {
            width = lineWidth;
        }

        List<Vector3> line = new List<Vector3>() { hd.holeP0, hd.holeP1 };
        List<List<Vector3>> outlines = PL_Polygon.GetOutlineFromLine(line, width);
        PL_Polygon.ReOrderOutline(outlines[0], hd.holeP1);
        if (type == ElementType.Hole)
        {
            SetHolePoistion(outlines[0], hd);
        }

        Material mat = null;
        // The touch variant of the icon material is chosen by adding or removing the touch sign in
        // the resource name.
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            mat = Resources.Load(Utility.AddTouchSign(hd.iconMatResource)) as Material;
        }
        else
        {
            mat = Resources.Load(Utility.RemoveTouchSign(hd.iconMatResource)) as Material;
        }
        GameObject obj = CreateMeshObject(name, outlines[0].ToArray(), mat, this.holeZ);
        SetHoleUV(obj, hd);
        holeObjs.Add(obj);
        SetCommParams(obj, type, null, Vector3.zero, null);
        // Links the hole data and its drawn object both ways: hd.id gets the object's instance id
        // and the controller gets hd.
        hd.id = obj.GetInstanceID();
        ElementController ec = obj.GetComponent<ElementController>();
        ec.hd = hd;
    }

    public void DrawSkyWindow(HoleData hd)
    {
        Debug.LogError("DrawSkyWindow");
    }

    public void DrawStairs(StairsData sd)
    {
        Material mat = null;
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            mat = Resources.Load(Utility.AddTouchSign(sd.iconMatResource)) as Material;
        }
        else
        {
            mat = Resources.Load(Utility.RemoveTouchSign(sd.iconMatResource)) as Material;
        }
        // The name uses the polygon's id, so all stairs of one polygon share it; sd.objId tells
        // them apart.
        string name = "Stairs_" + this.id;
        GameObject obj = CreateMeshObject(name, sd.drawIcon, mat, this.holeZ);
        SetStairsIconUV(obj);
        sd.objId = obj.GetInstanceID();
        SetCommParams(obj, HomeTypeCore.ElementType.Stairs, null, Vector3.zero, null);
        ElementController ec = obj.GetComponent<ElementController>();
        ec.sd = sd;
        stairsObjs.Add(obj);
    }

    /// <summary>
    /// Highlights a picked element. A segment also gets A and B markers at vis[0] and vis[1], so
    /// vis needs two entries. Picking a polygon highlights all its points and lines, plus either
    /// only the picked sub-face (a name containing "subvs") or every face.
    /// </summary>
    public void SetColor(GameObject obj, ElementType type, VectorIndex[] vis)
    {
        switch (type)
        {
            case ElementType.Point:
                obj.renderer.material.color = csSelect[0];
                break;
            case ElementType.Segment:
                CreateLineIcon("A", vis[0].v, aMat);
                CreateLineIcon("B", vis[1].v, bMat);
                // Unlike DrawLine, "balcony" is tested first here, so a name containing both words
                // gets colour 5.
                if (obj.name.IndexOf("balcony") >= 0)
                {
                    obj.renderer.material.color = csSelect[5];
                }
                else if (obj.name.IndexOf("hide") >= 0)
                {
                    obj.renderer.material.color = csSelect[8];
                }
                else
                {
                    obj.renderer.material.color = csSelect[1];
                }
                break;
            case ElementType.Polygon:
                SetColor(pointObjs, csSelect[0]);
                SetColor(segmentObjs, csSelect[1]);
                if (obj.name.IndexOf("subvs") >= 0)
                {
                    SetColor(obj, csSelect[2]);
                }
                else
                {
                    SetColor(faceObjs, csSelect[2]);
                }
                break;
            default:
                obj.renderer.material.color = csSelect[3];
                break;
        }
    }

    /// <summary>
    /// Balcony polygons use normal colours 5 to 7 and leave holes untouched. Other polygons use 0
    /// to 3, with faces keeping their stored sub-face colours. Segment markers are always
    /// destroyed.
    /// </summary>
    public void ResetColor()
    {
        if (controller.isBalcony)
        {
            SetColor(pointObjs, csNormal[5]);
            SetColor(segmentObjs, csNormal[6]);
            SetColor(faceObjs, csNormal[7]);
        }
        else
        {
            SetColor(pointObjs, csNormal[0]);
            SetColor(segmentObjs, csNormal[1]);
            SetColor(faceObjs, csNormal[2], true);
            SetColor(holeObjs, csNormal[3]);
        }
        ClearObjList(iconObjs);
    }

    /// <summary>
    /// True when no face was drawn for this polygon.
    /// </summary>
    public bool IsError
    {
        get
        {
            return faceObjs.Count == 0;
        }
    }

    /// <summary>
    /// Gives the same result as ResetColor, for touch mode.
    /// </summary>
    public void TouchResetColor()
    {
        if (controller.isBalcony)
        {
            SetColor(pointObjs, csNormal[5]);
            SetColor(segmentObjs, csNormal[6]);
            SetColor(faceObjs, csNormal[7]);
        }
        else
        {
            SetColor(pointObjs, csNormal[0]);
            SetColor(segmentObjs, csNormal[1]);
            SetColor(faceObjs, csNormal[2], true);
            SetColor(holeObjs, csNormal[3]);
        }
        ClearObjList(iconObjs);
    }

    /// <summary>
    /// Matches SetColor except that other element kinds, such as holes and stairs, get selection
    /// colour 9 instead of 3.
    /// </summary>
    public void TouchSetColor(GameObject obj, ElementType type, VectorIndex[] vis)
    {
        switch (type)
        {
            case ElementType.Point:
                obj.renderer.material.color = csSelect[0];
                break;
            case ElementType.Segment:
                CreateLineIcon("A", vis[0].v, aMat);
                CreateLineIcon("B", vis[1].v, bMat);
                if (obj.name.IndexOf("balcony") >= 0)
                {
                    obj.renderer.material.color = csSelect[5];
                }
                else if (obj.name.IndexOf("hide") >= 0)
                {
                    obj.renderer.material.color = csSelect[8];
                }
                else
                {
                    obj.renderer.material.color = csSelect[1];
                }
                break;
            case ElementType.Polygon:
                SetColor(pointObjs, csSelect[0]);
                SetColor(segmentObjs, csSelect[1]);
                if (obj.name.IndexOf("subvs") >= 0)
                {
                    SetColor(obj, csSelect[2]);
                }
                else
                {
                    SetColor(faceObjs, csSelect[2]);
                }
                break;
            default:
                obj.renderer.material.color = csSelect[9];
                break;
        }
    }

    #endregion
}
