/*
 * Turns the plan data held by a Model3D into Unity mesh objects for one storey: floors, inner and
 * outer wall faces with door and window openings, balcony walls and handrails, ceilings, roof
 * slabs, skirting strips and the reveal faces inside openings. Each Draw method builds vertex
 * rings in plan space, where heights are negative z, triangulates them and hands them to
 * CreateMeshObject, which turns each mesh upright and parents it under model3d.root. Results go
 * back into shared lists on model3d (wall objects, bounds, normals, light positions, entry doors,
 * end-cap points), and some methods feed each other. DrawInnerWalls and DrawOuterWalls return
 * per-segment hole outlines for DrawHolesLinkGaps, and DrawWallLine collects end points for
 * DrawHeadEndWallLine. Segments are addressed by index pairs "i,next", which also key staggered
 * heights, optional filters and the balcony hide list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HomeTypeCore;

/// <summary>
/// Holds one Model3D and four shared materials; every mesh it makes goes under model3d.root, and
/// the root field below is separate from that parent.
/// </summary>
public class PL_ModelDraw
{
    /// <summary>
    /// Moved by SetLayerOffse; the constructor never sets it, so it must be assigned before that
    /// call.
    /// </summary>
    public GameObject root;
    /// <summary>
    /// Set from the constructor's polyid argument and not read anywhere else in this class.
    /// </summary>
    public int id;

    Model3D model3d;

    /// <summary>
    /// Loaded once per instance in the constructor from the Resources paths below; each stays null
    /// if no Material exists at its path.
    /// </summary>
    private Material floorMat;
    private Material innerWallMat;
    private Material outerWallMat;
    private Material ceilingMat;

    private string floorMatName = "Materials/3D/FloorMaterial";
    private string innerWallMatName = "Materials/3D/InnerWallMaterial";
    private string outerWallMatName = "Materials/3D/OuterWallMaterial";
    private string ceilingMatName = "Materials/3D/CeilingMaterial";


    /// <summary>
    /// Binds the model and loads the four default materials, so one instance draws every part of
    /// the same Model3D.
    /// </summary>
    public PL_ModelDraw(Model3D model3d, int polyid)
    {
        this.id = polyid;
        this.model3d = model3d;

        // "as Material" yields null rather than throwing when the asset is missing or is another
        // type, and a null material then reaches every renderer built from it.
        floorMat = Resources.Load(floorMatName) as Material;
        innerWallMat = Resources.Load(innerWallMatName) as Material;
        outerWallMat = Resources.Load(outerWallMatName) as Material;
        ceilingMat = Resources.Load(ceilingMatName) as Material;
    }

    #region 通用方法
    /// <summary>
    /// Wraps an already built Mesh, used for roof pieces from PL_DrawGeometry, so no UVs, normals
    /// or bounds are recomputed here.
    /// </summary>
    GameObject CreateMeshObject(string name, Mesh mesh, Material mat, int layer)
    {
        GameObject obj = new GameObject(name, new Type[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(Model3DController) });
        // The same mesh instance serves both rendering and the MeshCollider, so clicks and
        // raycasts hit exactly the drawn surface.
        obj.GetComponent<MeshFilter>().sharedMesh = obj.GetComponent<MeshCollider>().sharedMesh = mesh;
        obj.GetComponent<MeshRenderer>().sharedMaterial = mat;
        obj.layer = layer;
        //正方向设置（竖直平面坐标系统）
        obj.transform.RotateAround(Vector3.right, (Mathf.PI / 2));

        // Parenting happens after the rotation, so the world turn applied above stays with the
        // object under model3d.root.
        obj.transform.parent = model3d.root.transform;

		Model3DController ctr = obj.GetComponent<Model3DController>();
		ctr.fma = new FixMaterialAttribute();
		ctr.defaultMaterial = mat;

        return obj;
    }

    /// <summary>
    /// Builds a mesh from raw vertices and triangles with the given UVs. nvs and uv must have the
    /// same length, and ts must hold index triples into nvs.
    /// </summary>
    GameObject CreateMeshObject(string name, Vector3[] nvs, int[] ts, Material mat, int layer, Vector2[] uv)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = nvs;
        mesh.triangles = ts ;
        mesh.uv = uv ;
        // Every tangent is a zero Vector4, since a new array holds default values.
        mesh.tangents = new Vector4[nvs.Length];

        // Normals are computed from triangle winding, which is why callers reverse index arrays to
        // make a face point the other way (floor seals, ceilings, handrail bottoms).
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        GameObject obj = new GameObject(name, new Type[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(Model3DController) });
        obj.GetComponent<MeshFilter>().sharedMesh = obj.GetComponent<MeshCollider>().sharedMesh = mesh;
        obj.GetComponent<MeshRenderer>().sharedMaterial = mat;
        obj.layer = layer;
        //正方向设置（竖直平面坐标系统）
        obj.transform.RotateAround(Vector3.right, (Mathf.PI / 2));

        obj.transform.parent = model3d.root.transform;

        Model3DController ctr = obj.GetComponent<Model3DController>();
        ctr.fma = new FixMaterialAttribute();
        ctr.defaultMaterial = mat;
        return obj;
    }

    /// <summary>
    /// Convenience overload that derives UVs from the vertices' plan x and y through GetUV.
    /// </summary>
    GameObject CreateMeshObject(string name, Vector3[] nvs, int[] ts, Material mat, int layer)
    {
        return CreateMeshObject(name, nvs, ts, mat, layer, GetUV(nvs));
    }

    /// <summary>
    /// Planar projection that tiles the texture once per Database.uvW along x and once per
    /// Database.uvH along y. For example, a vertex at x equal to twice uvW gets u = 2, so the
    /// texture repeats twice across it, and z is ignored.
    /// </summary>
    public Vector2[] GetUV(Vector3[] vertices)
    {
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            uv[i] = new Vector2(vertices[i].x / Database.uvW, vertices[i].y / Database.uvH);
        }
        return uv;
    }

    /// <summary>
    /// With a single floor polygon the model's one floor material pair applies. With several, the
    /// pair at position order in the sub lists applies, so floor i uses entry i.
    /// </summary>
    private void SetFloorMaterial(GameObject obj, int order, int floornun){

        if(floornun == 1)
        {
            SetMaterial(obj,model3d.faceObjMat,model3d.faceObjMatMid);
        }
        else
        {
            SetMaterial(obj,model3d.faceSubObjsMat,model3d.faceSubObjsMatMid,order);
        }
    }

    /// <summary>
    /// Queues a material replacement for obj only when both strings are non-empty; otherwise obj
    /// keeps the default material set in CreateMeshObject.
    /// </summary>
    private void SetMaterial(GameObject obj,string mat,string mid){

        if(!string.IsNullOrEmpty(mat) && !string.IsNullOrEmpty(mid))
            Database.commHMModifer.replaceMatsMid.Add(obj,new List<string>(){mat,mid});
    }

    /// <summary>
    /// Picks the pair at index, returning silently when either list is null or shorter than index +
    /// 1. For example, with three wall entries, wall 3 keeps its default material.
    /// </summary>
    private void SetMaterial(GameObject obj,List<string> mats,List<string> mids,int index){

        if(mats == null || mids == null)
            return;

        if(index >= mats.Count || index >= mids.Count)
            return;

        SetMaterial(obj,mats[index],mids[index]);
    }

    #endregion

    /// <summary>
    /// 地板
    /// </summary>
    public void DrawFloors(List<List<Vector3>> floors, List<Vector3[]> floorHoles, List<Bounds> floorBounds, List<float> floorAreas, bool seal)
    {
        // Subtracts floorHoles from each floor polygon, builds a floor mesh, and appends its
        // bounds and absolute area to the caller's lists in polygon order. A polygon that clips to
        // nothing adds no entry, so the lists can be shorter than floors.
        int floornum = floors.Count;
        // A single polygon is named Face_Full. Several are named Face_Sub followed by their index,
        // for example Face_Sub0, Face_Sub1.
        string faceTypeName = floornum > 1 ? FaceTypeName.Face_Sub.ToString() : FaceTypeName.Face_Full.ToString();
        for (int i = 0; i < floornum; i++)
        {
            Vector3[] vs;
            int[] type;
            PolygonOperation.ClipDifference(floors[i], floorHoles, out vs, out type);

            if (vs != null && type != null)
            {
                string name = faceTypeName + (floors.Count == 1 ? string.Empty : i.ToString());
                GameObject obj = CreateMeshObject(name, vs, type, floorMat, LayerMask.NameToLayer(LayerName.modelFaceLayer.ToString()));
                SetFloorMaterial(obj,i,floornum);
                // Floors are shown only for closed outlines or balconies; otherwise they exist but
                // start inactive.
                obj.SetActive(model3d.isLoop || model3d.isBalcony);
                model3d.faceObjSubs.Add(obj);
                floorBounds.Add(obj.GetComponent<MeshRenderer>().bounds);
                // Abs makes the stored area independent of the winding the clipper produced.
                floorAreas.Add(Mathf.Abs(HomeTypeCore.GeometryLib.GetPolyArea(obj.GetComponent<MeshFilter>().mesh.vertices)));

                // The seal reuses the same vertices with the triangle list reversed, giving a face
                // that points the opposite way, drawn with the outer-wall material on the
                // outer-wall layer.
                if(seal)
                {
                    // 对封口顶点数组进行反序
                    name = faceTypeName + "_seal_" + (floors.Count == 1 ? string.Empty : i.ToString());
                    List<int> back = new List<int>();
                    back.AddRange(type);
                    back.Reverse();
                    GameObject sealObj = CreateMeshObject(name, vs, back.ToArray(), outerWallMat, LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
                }
            }
        }
    }

    /// <summary>
    /// 绘制内墙
    /// </summary>
    /// <param name="baseLine"></param>
    public List<List<Vector3[]>> DrawInnerWalls(List<Vector3> vs, ProfileLine baseLine, List<int[]> only)
    {
        // Returns one entry per border segment, null where the only filter skipped it, so the
        // indexes line up with DrawOuterWalls' result for DrawHolesLinkGaps. Door, default and
        // None openings are spliced into the wall outline, while windows are passed as separate
        // hole rings.
        List<List<Vector3[]>> totalHoles = new List<List<Vector3[]>>();

        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = model3d.isLoop;
        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            if (!AllowCreat(only, ld, i))
            {
                totalHoles.Add(null);
                continue;
            }

            List<Vector3[]> segHoles = new List<Vector3[]>();

            #region 实际绘制的线的位置
            // The starting outline is the inner side of the segment: base corner 3, the _H corner
            // 3, the _H corner 2, then base corner 2. Opening corners are appended after these
            // four by InsertDoorWindowInInner.
            List<Vector3> wvs = new List<Vector3>();
            wvs.Add(baseLine.borderPolyVectors[i][3]);
            wvs.Add(baseLine.borderPolyVectors_H[i][3]);
            wvs.Add(baseLine.borderPolyVectors_H[i][2]);
            wvs.Add(baseLine.borderPolyVectors[i][2]);
            #endregion
            //根据相邻开洞顶点缝洞
            int next = ld.NextNode(i);

            //(i   , i+1) -- 此段墙上的相交洞口，顶点分内外两侧,以 i 为基准
            //i == next when only one wall 


            //找到被线段穿过的洞口
            //顶点集合 -- 加入到墙的顶点列表中 vWall
            //顶点集合 -- 组成缝洞的嵌入点
            List<HoleData> has = HoleData.FindByIndex(model3d.holes, i, next);

            // This call changes both wvs (adds opening corners) and has (reverses it), and it
            // fills segHoles. Windows come back only in the returned list, which is null when the
            // segment has no windows.
            List<List<Vector3>> holes = InsertDoorWindowInInner(wvs, segHoles, has, baseLine, i);
            totalHoles.Add(segHoles);


            //字符串生成
            List<Vector3> src = Utility.CopyVectorList(wvs);
            // Segment keys are the text "i,next", for example "2,3"; the same format names the
            // objects and is looked up in staggeredLines.
            string seg = i + "," + next;
            if (model3d.staggeredLines.ContainsKey(seg))
            {
                src = Utility.AddStaggeredHeight(wvs, model3d.staggeredLines[seg]);
            }
            src = Utility.AddStaggeredHeight(src, model3d.hangInTheAirHeight);
            // The window rings move with the outline.
            for (int k = 0; holes != null && k < holes.Count; k++)
            {
                holes[k] = AddSegmentHeights(holes[k], seg);
            }

            List<Vector3> mesh;
            int[] meshtris;
            // Triangulates the outline, with any door notches included, together with the window
            // rings as holes.
            UnityTriangulate.GetMesh(src, holes, out mesh, out meshtris);

            bool hide = CheckSegmentIsHide(i, next);
            string hidestr = hide ? "hide_" : string.Empty;

            // bool.ToString gives "True" or "False", so a hidden inner segment 2 to 3 on a closed
            // outline is named "True_wall_inner_hide_2,3".
            string name = model3d.isLoop + "_wall_inner_" + hidestr + i + "," + next;
            // UVs come from the ChangePlane_XX copy of the vertices, while the mesh itself keeps
            // the original positions.
            Vector2[] uv = GetUV(HomeTypeCore.GeometryLib.ChangePlane_XX(mesh).ToArray());
            GameObject obj = CreateMeshObject(name, mesh.ToArray(), meshtris, innerWallMat, LayerMask.NameToLayer(LayerName.modelInnerWallLayer.ToString()), uv);
            obj.SetActive(!hide);
            model3d.innerWallObjs.Add(obj);
            obj.GetComponent<Model3DController>().wallVs = wvs;
            SetMaterial(obj, model3d.wallInnerObjsMat, model3d.wallInnerObjsMatMid, i);
            //地面法线
            model3d.GetFlooringAngularLine(wvs, i);

            // Runs after the object exists because it needs the wall's localToWorldMatrix to put
            // hole rotations and centres into world space. Outer walls do not call it, so hole
            // data comes from the inner face.
            ModifyHole(obj, has);

            //门洞 墙洞
            if (has != null && has.Count > 0 && model3d.isLoop && !model3d.isBalcony)
            {
                foreach (var hi in has)
                {
                    if (hi.type == HoleType.Door)
                    {
                        Matrix4x4 model = obj.transform.localToWorldMatrix;
                        model3d.entryDoors.Add(new Vector3[]{
                            model.MultiplyPoint(hi.holeP0),
                            model.MultiplyPoint(hi.holeP1)
                        });
                    }
                }
            }
        }
        return totalHoles;
    }

    /// <summary>
    /// 绘制外墙
    /// </summary>
    /// <param name="baseLine"></param>
    public List<List<Vector3[]>> DrawOuterWalls(List<Vector3> vs, ProfileLine baseLine, List<int[]> only)
    {
        // Mirrors DrawInnerWalls for the outer face, built from base corners 1 and 0. The base
        // corners are pushed by ceilingHolesThickness + 0.001 along +z, and
        // InsertDoorWindowInOuter adds the same shift to door corners so the notch stays on the
        // outline.
        List<List<Vector3[]>> totalHoles = new List<List<Vector3[]>>();
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = model3d.isLoop;
        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            if (!AllowCreat(only, ld, i))
            {
                totalHoles.Add(null);
                continue;
            }

            List<Vector3[]> segHoles = new List<Vector3[]>();

            #region 实际绘制的线的位置
            List<Vector3> wvs = new List<Vector3>();
            wvs.Add(baseLine.borderPolyVectors[i][1] + Vector3.forward * (Database.ceilingHolesThickness + 0.001f));
            wvs.Add(baseLine.borderPolyVectors_H[i][1]);
            wvs.Add(baseLine.borderPolyVectors_H[i][0]);
            wvs.Add(baseLine.borderPolyVectors[i][0] + Vector3.forward * (Database.ceilingHolesThickness + 0.001f));
            #endregion



            int next = ld.NextNode(i);
            List<HoleData> has = HoleData.FindByIndex(model3d.holes, i, next);
            // Unlike the inner side, has is not reversed here, so segHoles lists openings in
            // FindByIndex order. DrawHolesLinkGaps reverses this side to pair them up.
            List<List<Vector3>> holes = InsertDoorWindowInOuter(wvs, segHoles, has, baseLine, i);
            totalHoles.Add(segHoles);


            List<Vector3> src = Utility.CopyVectorList(wvs);

            string seg = i + "," + next;
            if (model3d.staggeredLines.ContainsKey(seg))
            {
                src = Utility.AddStaggeredHeight(wvs, model3d.staggeredLines[seg]);
            }
            src = Utility.AddStaggeredHeight(src, model3d.hangInTheAirHeight);
            // The window rings move with the outline.
            for (int k = 0; holes != null && k < holes.Count; k++)
            {
                holes[k] = AddSegmentHeights(holes[k], seg);
            }

            List<Vector3> mesh;
            int[] meshtris;
            UnityTriangulate.GetMesh(src, holes, out mesh, out meshtris);

            bool hide = CheckSegmentIsHide(i, next);
            string hidestr = hide ? "hide_" : string.Empty;
            string name = model3d.isLoop + "_wall_outer_" + hidestr + i + "," + next;


            // Open outlines and isPost models get the inner-wall material on their outer face; the
            // layer below is the inner-wall layer in every case.
            Material m = outerWallMat;
            if (!model3d.isLoop || model3d.isPost)
                m = innerWallMat;

            Vector2[] uv = GetUV(HomeTypeCore.GeometryLib.ChangePlane_XX(mesh).ToArray());
            GameObject obj = CreateMeshObject(name, mesh.ToArray(), meshtris, m, LayerMask.NameToLayer(LayerName.modelInnerWallLayer.ToString()), uv);
            model3d.outerWallObjs.Add(obj);
            obj.SetActive(!hide);

            // outWallBounds lives on model3d, so it gathers bounds from every outer-wall call,
            // including DrawWallOuterBalcony, not just this one.
            model3d.outWallBounds.Add(obj.renderer.bounds);
            SetMaterial(obj, model3d.wallOutterObjsMat, model3d.wallOutterObjsMatMid, i);
            if (model3d.isLoop && !model3d.isPost)
            {
                Matrix4x4 model = obj.transform.localToWorldMatrix;
                // Keyed by the wall object and holding its first mesh normal passed through the
                // world matrix. This applies only to closed outlines that are not isPost.
                model3d.outWallNormals.Add(obj, model.MultiplyPoint(obj.GetComponent<MeshFilter>().mesh.normals[0]));
            }

            model3d.GetFlooringAngularLineOuter(wvs, i);
        }

        // renderBounds is rebuilt as the union of all collected outer-wall bounds. This reads
        // element 0, so at least one bound must already be in the list.
        model3d.renderBounds = model3d.outWallBounds[0];
        foreach (var b in model3d.outWallBounds)
        {
            model3d.renderBounds.Encapsulate(b);
        }

        return totalHoles;
    }

    /// <summary>
    /// 绘制阳台扶手
    /// </summary>
    /// <param name="baseLine"></param>
    public void DrawBalconyHandrail(List<Vector3> vs, ProfileLine baseLine)
    {
        // Builds the balcony rail as separate quads. There are two long side faces per segment
        // (inner and outer), an end cap at the first and last segment, and a top and bottom face
        // per segment, plus one pillar prefab at each outline vertex.
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = model3d.isLoop;
        // Heights are negative z, so offset_Top lies further along −z than offset by
        // BalconyHandrailHeight. For example, a gap of 0.1 and a height of 0.05 give offset = −0.1
        // and offset_Top = −0.15.
        float offset = -Database.BalconyHandrailGap;
        float offset_Top = offset - Database.BalconyHandrailHeight;

        // Each row lists the borderPolyVectors_Balcony corner used for the four quad vertices, and
        // layHeight gives the height for the same position. Row {3,3,2,2} therefore yields corner
        // 3 low, corner 3 high, corner 2 high, corner 2 low.
        List<int[]> used = new List<int[]>()
        {
            /// 内侧
            new int[]{3,3,2,2},
            /// 外侧
            new int[]{1,1,0,0},
        };

        List<float> layHeight = new List<float>()
        {
            offset,         //0,top_Inner
            offset_Top  ,    //1,bottom_Inner
            offset_Top  ,   //2,bottom_Inner
            offset,         //3,top_Inner


        };

        ///*扶手沿轨迹方向的面（侧面）*/
        for (int d = 0; d < 2; d++)
        {
            string info = d == 0 ? "inner_" : "outer_";

            for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
            {
                #region 各实际绘制的顶点位置 
                List<Vector3> wvs = new List<Vector3>();

                for (int h = 0; h < used[d].Length; h++)
                {
                    wvs.Add(baseLine.borderPolyVectors_Balcony[i][used[d][h]] + Vector3.forward * layHeight[h]);
                }

                // Triangulation uses the plane copy taken before staggering, so a staggered height
                // shift changes positions but not the triangle indexes.
                Vector3[] mesh = HomeTypeCore.GeometryLib.ChangePlane_XX(wvs).ToArray();

                if (model3d.isStaggered)
                    wvs = Utility.AddStaggeredHeight(wvs,model3d.staggeredHeight);

                bool hide = CheckSegmentIsHide(i, ld.NextNode(i));
                string hidestr = hide ? "hide_" : string.Empty;
                string name = model3d.isLoop + "_Handrail_" + info + hidestr + i;

                GameObject obj = CreateMeshObject(name, wvs.ToArray(), PolyToTriangles.TriangulateIndex(mesh, null), innerWallMat,
                LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
                obj.SetActive(!hide);
                #endregion
            }
        }

        //破口处理
        int[] breakIndex = new int[] { 0, baseLine.borderPolyVectors.Count - 1 };

        // Cap corner rows: {0,0,3,3} closes the start of segment 0 across its outer and inner
        // corners, and {2,2,1,1} closes the end of the last segment.
        used = new List<int[]>()
        {
            new int[]{0,0,3,3},
            new int[]{2,2,1,1}
        };

        /*扶手沿侧面方向*/
        for(int i =0; i < breakIndex.Length; i++)
        {
            List<Vector3> wvs = new List<Vector3>();
            int k = breakIndex[i];
            for (int h = 0; h < used[i].Length; h++)
            {
                wvs.Add(baseLine.borderPolyVectors_Balcony[k][used[i][h]] + Vector3.forward * layHeight[h]);
            }

            Vector3[] mesh = HomeTypeCore.GeometryLib.ChangePlane_XX(wvs).ToArray();

            if (model3d.isStaggered)
                wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredHeight);

            string name = model3d.isLoop + "_Handrail_break_" + i;

            GameObject obj = CreateMeshObject(name, wvs.ToArray(), PolyToTriangles.TriangulateIndex(mesh, null), outerWallMat,
            LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));

        }

        // The top face (d = 0) sits at offset_Top and the bottom face (d = 1) at offset, and the
        // bottom's triangle order is reversed so it faces the other way.
        layHeight = new List<float>()
        {
            offset_Top, //0
            offset      //1
        };


        /*扶手沿轨迹方向的面（顶底）*/
        for (int d = 0; d < 2; d++)
        {
            string info = d == 0 ? "top_" : "bottom_";

            for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
            {
                #region 各实际绘制的顶点位置
                Mesh mesh1 = new Mesh();
                List<Vector3> wvs = new List<Vector3>();
                foreach (Vector3 temp in baseLine.borderPolyVectors_Balcony[i])
                {
                    wvs.Add(temp + Vector3.forward * layHeight[d]);
                }

                if (model3d.isStaggered)
                    wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredHeight);

                int[] tri = PolyToTriangles.TriangulateIndex(wvs, null);

                if (d == 1)
                {
                    tri = HomeTypeCore.Utility.ReverseMeshTriangles(tri);
                }

                #endregion

                bool hide = CheckSegmentIsHide(i, ld.NextNode(i));
                string hidestr = hide ? "hide_" : string.Empty;
                string name = model3d.isLoop + "_Handrail_" + info + hidestr + i;
                GameObject obj = CreateMeshObject(name, wvs.ToArray(), tri, outerWallMat,
                LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));

                obj.SetActive(!hide);
            }
        }

        // Pillars are drawn only when a "BalconyPillar" prefab exists in Resources. Without one,
        // no pillar is placed and the end adjustment below is skipped.
        GameObject pillar = Resources.Load("BalconyPillar") as GameObject;
        List<GameObject> pillarObjs = new List<GameObject>();
        if(pillar != null)
        {
            // One pillar per outline vertex, staggered like the rail when isStaggered is set.
            List<Vector3> wvs = vs;

            if (model3d.isStaggered)
                wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredHeight);

            for(int i=0; i < wvs.Count; i ++)
            {
                GameObject balpillar = UnityEngine.Object.Instantiate(pillar) as GameObject;
                balpillar.transform.position = wvs[i];
                balpillar.layer = LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString());


                #region Copycat
                //正方向设置（竖直平面坐标系统）
                balpillar.transform.RotateAround(Vector3.right, (Mathf.PI / 2));

                balpillar.transform.parent = model3d.root.transform;


                // A 90° X rotation is applied to the position so the pillar lines up with meshes
                // that CreateMeshObject turned upright. Then the rotation is reset to identity and
                // the pillar is raised by homeBalconyHeight plus half the handrail gap.
                Matrix4x4 rotation = new Matrix4x4();
                rotation.SetTRS(Vector3.zero, Quaternion.Euler(90, 0, 0), Vector3.one);
                balpillar.transform.position = rotation.MultiplyPoint(balpillar.transform.position);

                balpillar.transform.localRotation = Quaternion.Euler(0, 0, 0);
                balpillar.transform.position += 
                    new Vector3(0,(Database.homeBalconyHeight+Database.BalconyHandrailGap/2f),0);
                #endregion

                pillarObjs.Add(balpillar);
            }

            //处理柱子偏向问题
            Vector3 pos = pillarObjs[0].transform.position;
            pos = HomeTypeCore.Utility.MovePointAlongDir(pos, pillarObjs[1].transform.position - pillarObjs[0].transform.position, 0.1f);
            pillarObjs[0].transform.position = pos;

            Vector3 pos2 = pillarObjs[pillarObjs.Count - 1].transform.position;
            pos2 = HomeTypeCore.Utility.MovePointAlongDir(pos2, pillarObjs[pillarObjs.Count - 2].transform.position - pillarObjs[pillarObjs.Count - 1].transform.position, 0.1f);
            pillarObjs[pillarObjs.Count - 1].transform.position = pos2;
        }
    }

    /// <summary>
    /// Builds the reveal faces that join each opening's inner ring to its outer ring, taking both
    /// lists in segment order as returned by DrawInnerWalls and DrawOuterWalls. Segments that are
    /// null, empty or have differing hole counts are skipped.
    /// </summary>
    public void DrawHolesLinkGaps(
        List<List<Vector3[]>> holeGaps_inner, 
        List<List<Vector3[]>> holeGaps_outer)
    {
        /*一个洞口多组数据*/
        LoopData ld = new LoopData(model3d.vs.Count);
        ld.isLoop = model3d.isLoop;

        //按墙、洞口段循环
        for (int i = 0; i < holeGaps_inner.Count; i++)
        {
            if (holeGaps_inner[i] == null || holeGaps_outer[i] == null)
                continue;
            if ((holeGaps_inner[i].Count == 0)
                || (holeGaps_inner[i].Count != holeGaps_outer[i].Count))
                continue;

            List<Vector3[]> inner = holeGaps_inner[i];
            List<Vector3[]> outer = holeGaps_outer[i];

            // Reverses the caller's outer list in place. The inner side reversed its hole order
            // when it was built, so after this the j-th inner and outer rings belong to the same
            // opening, and a second call would undo the pairing.
            outer.Reverse();

            //内外每个洞口的部分 …………… 每个部分的面
            for (int j = 0; j < inner.Count; j++)
            {
                Vector3[] vs_in = inner[j];
                Vector3[] vs_out = outer[j];

                /*顶点数相同时才创建*/
                if(vs_in.Length != vs_out.Length)
                    break;

                // Rings are treated as closed, so the last vertex joins back to the first; a
                // four-point ring gives edges 0-1, 1-2, 2-3 and 3-0.
                LoopData ld1 = new LoopData(vs_in.Length);
                ld1.isLoop = true;

                for (int k = 0; k < vs_in.Length; k++)
                {
                    int next = ld1.NextNode(k);
                    //填充层
                    if ((vs_in[k].z == 0f && vs_in[next].z == 0f)
                        || (vs_out[next].z == 0f && vs_out[k].z == 0f))
                        continue;

                    // The quad runs inner k, inner next, outer next, outer k, so triangles {0,1,2}
                    // and {0,2,3} span it.
                    Vector3[] vs = new Vector3[] {
                        vs_in[k],
                        vs_in[next],
                        vs_out[next],
                        vs_out[k],
                    };

                    string seg = i + "," + ld.NextNode(i);
                    if (model3d.staggeredLines.ContainsKey(seg))
                    {
                        vs = Utility.AddStaggeredHeight(vs, model3d.staggeredLines[seg]).ToArray();
                    }
                    string name = model3d.isLoop + "_wall_Gap_" + i + "," + ld.NextNode(i)+"," + k;
                    GameObject obj = CreateMeshObject(name, vs, new int[] { 0, 1, 2, 0, 2, 3 }, outerWallMat, LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
                    Mesh obj_mesh = obj.GetComponent<MeshFilter>().mesh;

                    // UVs are set from the quad's own side lengths, so texture scale matches the
                    // walls. For example, with uvW = uvH = 1, sides of 2 and 0.24 give (0,0),
                    // (0,2), (0.24,2), (0.24,0).
                    float h = (obj_mesh.vertices[1] - obj_mesh.vertices[0]).magnitude;
                    float w = (obj_mesh.vertices[3] - obj_mesh.vertices[0]).magnitude;
                    Vector2 uv0 = Vector2.zero;
                    Vector2 uv1 = new Vector2(0, h / Database.uvH);
                    Vector2 uv2 = new Vector2(w / Database.uvW, h / Database.uvH);
                    Vector2 uv3 = new Vector2(w / Database.uvW, 0);
                    obj_mesh.uv = new Vector2[] { uv0, uv1, uv2, uv3 };

                    // Bounds and normals are recomputed after the UVs replace those from GetUV;
                    // vertices and triangles stay as built.
                    obj_mesh.RecalculateBounds();
                    obj_mesh.RecalculateNormals();
                }

                //记录缝隙给灯光
                if (model3d.isLoop)
                    model3d.holeVrayLights.Add(holeGaps_outer[i][j]);
            }
        }
    }

    /// <summary>
    /// 绘制内墙
    /// </summary>
    /// <param name="baseLine"></param>
    public List<List<Vector3[]>> DrawWallInnerBalcony(List<Vector3> vs, ProfileLine baseLine)
    {
        // Builds balcony inner wall faces from base corners 3 and 2, raised by balconyConvex, up
        // to the matching balcony corners. No opening is cut, and hidden segments are created
        // inactive.
        List<List<Vector3[]>> totalHoles = new List<List<Vector3[]>>();
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = model3d.isLoop;
        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            List<Vector3[]> segHoles = new List<Vector3[]>();

            #region 实际绘制的线的位置
            List<Vector3> wvs = new List<Vector3>();
            wvs.Add(baseLine.borderPolyVectors[i][3] + Vector3.forward * (Database.balconyConvex));
            wvs.Add(baseLine.borderPolyVectors_Balcony[i][3]);
            wvs.Add(baseLine.borderPolyVectors_Balcony[i][2]);
            wvs.Add(baseLine.borderPolyVectors[i][2] + Vector3.forward * (Database.balconyConvex));
            #endregion
            int next = ld.NextNode(i);

            // Triangulation is taken from the plane copy before staggering, then applied to the
            // staggered vertices.
            Vector3[] meshSrc = HomeTypeCore.GeometryLib.ChangePlane_XX(wvs).ToArray();

            //加上阶梯的顶点墙线
            string seg = i + "," + next;
            if (model3d.staggeredLines.ContainsKey(seg))
            {
                wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredLines[seg]);
            }


            bool hide = CheckSegmentIsHide(i, next);
            string hidestr = hide ? "hide_" : string.Empty;
            string name = model3d.isLoop + "_wall_inner_" + hidestr + i;

            int[] mesh = PolyToTriangles.TriangulateIndex(meshSrc, null);
            GameObject obj = CreateMeshObject(name, wvs.ToArray(), mesh, innerWallMat, 
                LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
            obj.SetActive(!hide);

            //地面法线
            model3d.GetFlooringAngularLine(wvs, i);
        }
        return totalHoles;
    }

    /// <summary>
    /// 绘制外墙
    /// </summary>
    /// <param name="baseLine"></param>
    public List<List<Vector3[]>> DrawWallOuterBalcony(List<Vector3> vs, ProfileLine baseLine)
    {
        // Outer counterpart of DrawWallInnerBalcony using corners 1 and 0. Bounds are always added
        // to outWallBounds, but objects and normals are registered only on closed outlines, and
        // renderBounds is rebuilt from all bounds at the end.
        List<List<Vector3[]>> totalHoles = new List<List<Vector3[]>>();
        LoopData ld = new LoopData(model3d.vs.Count);
        ld.isLoop = model3d.isLoop;
        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            List<Vector3[]> segHoles = new List<Vector3[]>();

            #region 实际绘制的线的位置
            List<Vector3> wvs = new List<Vector3>();
            wvs.Add(baseLine.borderPolyVectors[i][1] + Vector3.forward * (Database.balconyConvex));
            wvs.Add(baseLine.borderPolyVectors_Balcony[i][1]);
            wvs.Add(baseLine.borderPolyVectors_Balcony[i][0]);
            wvs.Add(baseLine.borderPolyVectors[i][0] + Vector3.forward * (Database.balconyConvex));
            #endregion

            int next = ld.NextNode(i);

            Vector3[] meshSrc = HomeTypeCore.GeometryLib.ChangePlane_XX(wvs).ToArray();
            string seg = i + "," + next;
            if (model3d.staggeredLines.ContainsKey(seg))
            {
                wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredLines[seg]);
            }

            bool hideExtra = CheckSegmentIsHide(i, next);
            string hidestrExtra = hideExtra ? "hide_" : string.Empty;
            string nameExtra = model3d.isLoop + "_wall_outer_" + hidestrExtra + i;
             GameObject objExtra = CreateMeshObject(nameExtra, wvs.ToArray(), PolyToTriangles.TriangulateIndex(meshSrc, null), innerWallMat,
             LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
             objExtra.SetActive(!hideExtra);

            model3d.outWallBounds.Add(objExtra.renderer.bounds);
            if (model3d.isLoop)
            {
                model3d.outerWallObjs.Add(objExtra);
                Matrix4x4 model = objExtra.transform.localToWorldMatrix;
                model3d.outWallNormals.Add(objExtra, model.MultiplyPoint(objExtra.GetComponent<MeshFilter>().mesh.normals[0]));
            }

            model3d.GetFlooringAngularLineOuter(wvs, i);
        }


        model3d.renderBounds = model3d.outWallBounds[0];
        foreach (var b in model3d.outWallBounds)
        {
            model3d.renderBounds.Encapsulate(b);
        }
        return totalHoles;
    }

    ///// <summary>
    ///// 绘制边线
    ///// </summary>
    ///// <param name="baseLine"></param>
    public void DrawWallBorder(List<Vector3> vs, ProfileLine baseLine)
    {
        // Caps each wall segment with the polygon held in borderPolyVectors_H.
        // GeometryLib.AnalyzeTriangle triangulates it within the Database.deviation tolerance.
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = model3d.isLoop;
        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            Vector3[] wvs = baseLine.borderPolyVectors_H[i];

            string seg = i + "," + ld.NextNode(i);
            if (model3d.staggeredLines.ContainsKey(seg))
            {
                // When the segment is staggered, wvs is replaced by a staggered copy before
                // triangulation.
                wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredLines[seg]).ToArray();
            }


            int[] type = HomeTypeCore.GeometryLib.AnalyzeTriangle(wvs,
                Database.deviation);

            bool hide = CheckSegmentIsHide(i, ld.NextNode(i));
            string hidestr = hide ? "hide_" : string.Empty;
            string name = model3d.isLoop + "_wall_border_top_" + hidestr + i;

            GameObject obj = CreateMeshObject(name, wvs, type, outerWallMat, LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
            obj.SetActive(!hide);
        }
    }

    /// <summary>
    /// 绘制边线
    /// </summary>
    /// <param name="baseLine"></param>
    public void DrawWallBorderBalcony(List<Vector3> vs, ProfileLine baseLine)
    {
        // Draws two caps per balcony segment. The first uses the balcony corners, the second the
        // base corners shifted by balconyConvex with reversed winding, so the two face opposite
        // ways.
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = model3d.isLoop;
        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            Vector3[] wvs = baseLine.borderPolyVectors_Balcony[i];
            if (model3d.isStaggered)
                wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredHeight).ToArray();

            int[] type = PolyToTriangles.TriangulateIndex(wvs, null);

            bool hide = CheckSegmentIsHide(i, ld.NextNode(i));
            string hidestr = hide ? "hide_" : string.Empty;
            string name = model3d.isLoop + "_wall_border_top_" + hidestr + i;

            GameObject obj = CreateMeshObject(name, wvs, type, outerWallMat, LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
            obj.SetActive(!hide);


        }

        // Shares the "_wall_border_" naming with the first loop, using "bottom" in place of "top",
        // so both caps of segment i are easy to match.
        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            Vector3[] wvs = HomeTypeCore.Utility.CopyVectorList(baseLine.borderPolyVectors[i], Database.balconyConvex);

            if (model3d.isStaggered)
                wvs = Utility.AddStaggeredHeight(wvs, model3d.staggeredHeight).ToArray();


            int[] type = PolyToTriangles.TriangulateIndex(wvs, null);

            List<int> reverseType = new List<int>();
            reverseType.AddRange(type);
            reverseType.Reverse();

            bool hide = CheckSegmentIsHide(i, ld.NextNode(i));
            string hidestr = hide ? "hide_" : string.Empty;
            string name = model3d.isLoop + "_wall_border_bottom_" + hidestr + i;

            GameObject obj = CreateMeshObject(name, wvs, reverseType.ToArray(), outerWallMat, LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
            obj.SetActive(!hide);
        }
    }

    /// <summary>
    /// 绘制平层
    /// </summary>
    /// <param name="baseLine"></param>
    public void DrawCeiling(List<List<Vector3>> tem, List<int> only)
    {
        // Builds one ceiling piece per polygon in tem, lowered by forceLayerHeight. When only is
        // given, polygons whose index is not in it are skipped, but index still advances, so names
        // and per-index staggering keep the original positions.
        int index = 0;
        foreach (List<Vector3> tempVO in tem)
        {
            if (only != null && only.IndexOf(index) == -1)
            {
                index++;
                continue;
            }
            List<Vector3> li = new List<Vector3>();

            foreach (var wv in tempVO)
            {
                Vector3 temp = wv;
                temp.z -= model3d.forceLayerHeight;
                li.Add(temp);
            }

            // Balconies stagger only when isStaggered is set. Without sub outlines the single
            // staggeredHeight applies, and otherwise the per-index sub staggering chosen by
            // isSubStaggered is used.
            if(model3d.isBalcony)
            {
                if (model3d.isStaggered)
                    li = Utility.AddStaggeredHeight(li, model3d.staggeredHeight);
            }
            else if (model3d.subvs == null)
                li = Utility.AddStaggeredHeight(li, model3d.staggeredHeight);
            else
                li = Utility.AddStaggeredHeight(li, model3d.isSubStaggered, model3d.subStaggeredHeight, index);


            GameObject obj =null;
            // A three-point polygon becomes a parallelogram through TriangleToParallelogram before
            // triangulation and gets no holes cut. Larger polygons have the ceiling holes plus
            // this index's sky holes subtracted.
            if (li.Count == 3)
            {
                List<Vector3> newVec = HomeTypeCore.Utility.TriangleToParallelogram(li);
                List<int> obypm = new List<int>();

                int[] tri1 = PolyToTriangles.TriangulateIndex(newVec, null);
                if (tri1 != null)
                {
                    obypm.AddRange(tri1);
                }
                // Reversing the index list flips winding so the ceiling faces the opposite way to
                // the floor. When triangulation returns null, the list stays empty and the object
                // has no triangles.
                obypm.Reverse();
                string name1 = model3d.isLoop + "_ceilingSub_" + index;
                obj = CreateMeshObject(name1, newVec.ToArray(), obypm.ToArray(), ceilingMat,
                LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
            }
            else
            {
                Vector3[] nvs;
                int[] ts;

                List<Vector3[]> holes = new List<Vector3[]>();
                if (null != this.model3d.ceilingHoles)
                    holes.AddRange(this.model3d.ceilingHoles);
                holes.AddRange(Utility.GetSkyHoles(index, model3d.holes).ToArray<Vector3[]>());

                PolygonOperation.ClipDifference(li, holes, out nvs, out ts);
                if (nvs == null)
                    nvs = new Vector3[0];
                List<int> obypm = new List<int>();
                if (ts != null)
                {
                    obypm.AddRange(ts);
                }
                obypm.Reverse();
                string name = model3d.isLoop + "_ceilingSub_" + index;
                obj = CreateMeshObject(name, nvs, obypm.ToArray(), ceilingMat,
                LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
            }

            // Balcony ceilings are always shown; others are shown only on closed outlines.
            if (model3d.isBalcony)
                obj.SetActive(true);
            else
                obj.SetActive(model3d.isLoop);

            index++;
            model3d.ceilingObjSubs.Add(obj);
            if (model3d.isLoop)
            {
                Matrix4x4 model = obj.transform.localToWorldMatrix;
                // The light sits at the centroid of the original, unlowered polygon, with z forced
                // to −forceLayerHeight, so staggering does not move it.
                Vector3 center = HomeTypeCore.GeometryLib.GetPolyCentreOfGravity(tempVO.ToArray());
                center.z = -model3d.forceLayerHeight;
                model3d.lightPos.Add(model.MultiplyPoint(center));
            }
        }
    }

    /// <summary>
    /// 绘制屋顶
    /// </summary>
    /// <param name="vs"></param>
    public void DrawRoof(List<Vector3> vs)
    {
        // The upper slab sits 0.005 further along −z than the ceiling level, and the lower slab
        // sits realityRoofThick further. Both skip ceilingHoles and model holes, and nothing is
        // drawn unless both meshes are built.
        List<Vector3> roofVs = HomeTypeCore.Utility.CopyVectorList(vs, -model3d.forceLayerHeight - .005f);
        Mesh roofMesh = PL_DrawGeometry.PlaneXY(roofVs, model3d.ceilingHoles, model3d.holes, true);

        List<Vector3> underRoofVs = HomeTypeCore.Utility.CopyVectorList(vs, -model3d.forceLayerHeight 
            - Database.realityRoofThick);
        Mesh underRoofMesh = PL_DrawGeometry.PlaneXY(underRoofVs, model3d.ceilingHoles, model3d.holes, false);

        if (roofMesh != null && underRoofMesh != null)
        {
            GameObject roofObj = CreateMeshObject("Roof1", roofMesh, outerWallMat,
                LayerMask.NameToLayer(LayerName.modelCeiling2Layer.ToString()));
            GameObject underRoofObj = CreateMeshObject("Roof2", underRoofMesh, outerWallMat,
                LayerMask.NameToLayer(LayerName.modelCeiling2Layer.ToString()));

            model3d.ceilingObjSubs.Add(roofObj);
            model3d.ceilingObjSubs.Add(underRoofObj);

            // Closed loop so the last vertex links back to vertex 0. For four outline points,
            // edges 0-1, 1-2, 2-3 and 3-0 each get an edge strip. roofVs and underRoofVs must
            // index like vs.
            LoopData ld = new LoopData(vs.Count);
            ld.isLoop = true;
            for (int i = 0; i < vs.Count; i++)
            {
                int next = ld.NextNode(i);
                List<Vector3> roofthickness = new List<Vector3>()
                {
                    roofVs[i],
                    roofVs[next],
                    underRoofVs[next],
                    underRoofVs[i]
                };
                Mesh thickMesh = PL_DrawGeometry.Plane(roofthickness, false);
                GameObject thickobj = CreateMeshObject("Rooftape", thickMesh, outerWallMat,
                    LayerMask.NameToLayer(LayerName.modelCeiling2Layer.ToString()));
                model3d.ceilingObjSubs.Add(thickobj);
            }
        }
    }


    /// <summary>
    /// Builds one flat piece at z 0 from the outline grown by half of homeWallThick. It is not
    /// added to ceilingObjSubs, unlike the roof pieces.
    /// </summary>
    public void DrawUnderRoof(List<Vector3> vs)
    {
        List<Vector3> underRoofVs = HomeTypeCore.Utility.CopyVectorList(vs, 0);
        underRoofVs = HomeTypeCore.ProfileLine.Expand(underRoofVs, Database.homeWallThick / 2f);

        Mesh underRoofMesh = PL_DrawGeometry.PlaneXY(underRoofVs,  true);
        GameObject underRoofObj = CreateMeshObject("UnderRoof1", underRoofMesh, outerWallMat,
            LayerMask.NameToLayer(LayerName.modelCeiling2Layer.ToString()));
    }

    /// <summary>
    /// 绘制屋顶封厚度
    /// </summary>
    /// <param name="ceilingHoles"></param>
    public void DrawCeilingHolesThickness(List<Vector3[]> ceilingHoles)
    {
        // Lowers each ceiling hole ring by forceLayerHeight and extrudes it by
        // −ceilingHolesThickness to form the hole's side walls. A null list draws nothing.
        if (ceilingHoles == null)
            return;

        // A single-element type list {1} is passed to ExtrudePoly for every ring.
        List<int> type = new List<int>() { 1 };

        for (int i = 0; i < ceilingHoles.Count; i++)
        {
            List<Vector3> src = new List<Vector3>();

            foreach (Vector3 v in ceilingHoles[i])
            {
                Vector3 temp = v;
                temp.z -= model3d.forceLayerHeight;
                src.Add(temp);
            }
            /// 厚度（根据平面方向）
            Vector3[] nvs;
            int[] ts;
            PolygonOperation.ExtrudePoly(src.ToArray(), -model3d.ceilingHolesThickness, type, out nvs, out ts);
            string name = model3d.isLoop + "_ceilingThickness_" + i;
            CreateMeshObject(name, nvs, ts, ceilingMat, LayerMask.NameToLayer(LayerName.modelOuterWallLayer.ToString()));
        }
    }

    /// <summary>
    /// 绘制屋顶厚度
    /// </summary>
    /// <param name="ceilingHoles"></param>
    public void DrawCeilingHolesThicknessReality(List<Vector3[]> ceilingHoles)
    {
        // Same as DrawCeilingHolesThickness, but extrudes by Database.realityRoofThick and uses
        // the second ceiling layer, so these sides match the roof slabs.
        if (ceilingHoles == null)
            return;

        List<int> type = new List<int>() { 1 };

        for (int i = 0; i < ceilingHoles.Count; i++)
        {
            List<Vector3> src = new List<Vector3>();

            foreach (Vector3 v in ceilingHoles[i])
            {
                Vector3 temp = v;
                temp.z -= model3d.forceLayerHeight;
                src.Add(temp);
            }
            Vector3[] nvs;
            int[] ts;
            PolygonOperation.ExtrudePoly(src.ToArray(), -Database.realityRoofThick, type, out nvs, out ts);
            string name = model3d.isLoop + "_ceilingThicknessReality_" + i;
            CreateMeshObject(name, nvs, ts, ceilingMat, LayerMask.NameToLayer(LayerName.modelCeiling2Layer.ToString()));
        }
    }

    /// <summary>
    /// 绘制内墙边框
    /// </summary>
    /// <param name="zFrom"></param>
    /// <param name="zTo"></param>
    /// <param name="offset"></param>
    /// <param name="reverse"></param>
    public void DrawWallLine(float zFrom, float zTo, Dictionary<int, List<Vector3>> offset,
        Dictionary<int, List<Vector3>> NoOffset, bool reverse, List<int[]> only)
    {
        // Draws skirting strips. Each offset entry maps a segment index to point pairs, one pair
        // per strip piece, and NoOffset must hold the same index with matching pairs. A strip is
        // the vertical quad from zFrom to zTo plus a flat top joining offset and non-offset
        // points, merged into one mesh.
        if (NoOffset == null)
            return;
        LoopData ld = new LoopData(model3d.vs.Count);
        ld.isLoop = model3d.isLoop;
        float zToDefault = zTo;
        foreach (KeyValuePair<int, List<Vector3>> item in offset)
        {
            // With a filter, a segment is drawn only when [key, next key] is listed, the same rule
            // as AllowCreat.
            if(only != null)
            {
                bool allow =false;

                foreach(int[] line in only)
                {
                    if (line[0] == (item.Key) && line[1] == ld.NextNode(item.Key))
                    {
                        allow = true;
                        break;
                    }
                }

                if(!allow)
                    continue;
            }

            List<float> offsetHeights = null;
            if (reverse)
            {
                offsetHeights = model3d.wallLineHeightsOutside;
            }
            else
            {
                offsetHeights = model3d.wallLineHeights;
            }

            // A per-segment height replaces zTo when the list has an entry for this key; reverse
            // selects the outside heights. The value is negated because heights are negative z, so
            // a stored 0.1 gives zTo = −0.1.
            zTo = zToDefault;
            if (offsetHeights != null && item.Key < offsetHeights.Count)
            {
                zTo = -offsetHeights[item.Key];
            }

            bool isFirst = false, isLast = false;
            // Only open outlines stretch their ends. Key 0 is first and key offset.Count − 1 is
            // last, which assumes keys run from 0 to Count − 1, and a single segment is both.
            if (!model3d.isLoop)
            {
                if (item.Key == 0)//绘制的范围：0-5  6-7不需要进行偏移
                {
                    isFirst = true;
                }
                if (offset.Count == 1 || item.Key == offset.Count - 1)//绘制的范围：0-5  6-7不需要进行偏移
                {
                    isLast = true;
                }
            }
            List<Vector3> up = item.Value;
            for (int i = 0; i < up.Count / 2; i++)
            {
                Vector3 v1 = up[2 * i];
                Vector3 v2 = up[2 * i + 1];

                Vector3 v3 = Vector3.zero;
                Vector3 v4 = Vector3.zero;
                if (NoOffset != null)
                {
                     v3 = NoOffset[item.Key][2 * i];
                     v4 = NoOffset[item.Key][2 * i + 1];
                }
                if (isFirst && i == 0)
                {
                    // Pushes the first point outward along its own piece by wallLineOffset, so the
                    // open end runs past the wall corner.
                    v1 = HomeTypeCore.Utility.MovePointAlongDir(v1, v1 - v2, Database.wallLineOffset);
                }
                if (isLast && i == up.Count / 2 - 1)
                {
                    v2 = HomeTypeCore.Utility.MovePointAlongDir(v2, v2 - v1, Database.wallLineOffset);
                }

                List<Vector3> src = new List<Vector3>();
                src.Add(HomeTypeCore.Utility.MovePointAlongDir(v1, Vector3.forward, zFrom));
                src.Add(HomeTypeCore.Utility.MovePointAlongDir(v1, Vector3.forward, zTo));
                src.Add(HomeTypeCore.Utility.MovePointAlongDir(v2, Vector3.forward, zTo));
                src.Add(HomeTypeCore.Utility.MovePointAlongDir(v2, Vector3.forward, zFrom));

                // Without a filter, each open-chain call stores two start and two end points in
                // draw order. DrawHeadEndWallLine draws only when eight are present, which takes
                // two such calls.
                if (isFirst && i == 0 && only == null)
                {
                    model3d.otherWalllineVs.Add(src[0]);
                    model3d.otherWalllineVs.Add(src[1]);
                }
                if (isLast && i == up.Count / 2 - 1 && only == null)
                {
                    model3d.otherWalllineVs.Add(src[2]);
                    model3d.otherWalllineVs.Add(src[3]);
                }


                // The top strip lies at zTo: v1, its non-offset partner v3, v4, then v2.
                List<Vector3> srcSealRoof = new List<Vector3>();
                if (NoOffset != null)
                {
                    srcSealRoof.Add(HomeTypeCore.Utility.MovePointAlongDir(v1, Vector3.forward, zTo));
                    srcSealRoof.Add(HomeTypeCore.Utility.MovePointAlongDir(v3, Vector3.forward, zTo));
                    srcSealRoof.Add(HomeTypeCore.Utility.MovePointAlongDir(v4, Vector3.forward, zTo));
                    srcSealRoof.Add(HomeTypeCore.Utility.MovePointAlongDir(v2, Vector3.forward, zTo));
                    if (isFirst && i == 0 && only == null)
                    {
                        model3d.otherWalllineVsSealRoof.Add(srcSealRoof[0]);
                        model3d.otherWalllineVsSealRoof.Add(srcSealRoof[1]);
                    }
                    if (isLast && i == up.Count / 2 - 1 && only == null)
                    {
                        model3d.otherWalllineVsSealRoof.Add(srcSealRoof[2]);
                        model3d.otherWalllineVsSealRoof.Add(srcSealRoof[3]);
                    }
                }

                string temp = string.Empty;
                // Outside strips are mirrored by reversing vertex order, which flips their winding
                // and therefore their normals, and are tagged "outside_" in the name.
                if (reverse)
                {
                    src.Reverse();
                    temp = "outside_";
                }
                if (NoOffset != null && reverse)
                {
                    srcSealRoof.Reverse();
                }

                Vector3[] nvs = HomeTypeCore.GeometryLib.ChangePlane_XX(src).ToArray();
                int[] ts = PolyToTriangles.TriangulateIndex(nvs, null);
                Vector2[] uv = GetUV(nvs);
                Vector3[] pvs = src.ToArray();

                if (NoOffset != null)
                {
                    Vector3[] nvs_Roof = HomeTypeCore.GeometryLib.ChangePlane_XX(srcSealRoof).ToArray();
                    int[] ts_Roof = PolyToTriangles.TriangulateIndex(nvs_Roof, null);
                    Vector2[] uv_Roof = GetUV(nvs_Roof);
                    // Merges the vertical quad and the top strip into one vertex, triangle and UV
                    // set; pvs, ts and uv are replaced by the merged result.
                    PolygonOperation.MergeUV(src.ToArray(), ts, uv, srcSealRoof.ToArray(), ts_Roof, uv_Roof, out pvs, out ts, out uv);
                }

                string seg = item.Key + "," + ld.NextNode(item.Key);
                if (model3d.staggeredLines.ContainsKey(seg))
                {
                    pvs = Utility.AddStaggeredHeight(pvs, model3d.staggeredLines[seg]).ToArray();
                }

                // The hide lookup uses NextNode, like the walls, so the pair matched in
                // balconyVsIndex is (key, NextNode(key)).
                bool hide = CheckSegmentIsHide(item.Key, ld.NextNode(item.Key));
                string hidestr = hide ? "hide_" : string.Empty;
                string name = model3d.isLoop + "_wall_footLine_" + temp + hidestr + item.Key + "," + ld.NextNode(item.Key);

                GameObject obj = CreateMeshObject(name, pvs, ts, floorMat, LayerMask.NameToLayer(LayerName.modelInnerWallLayer.ToString()), uv);
                obj.SetActive(!hide);
                model3d.lineWallObjs.Add(obj);

                if (!reverse)
                {
                    SetMaterial(obj, model3d.wallLineObjsMat, model3d.wallLineObjsMatMid, item.Key);
                }
                else
                {
                    SetMaterial(obj, model3d.wallLineOutsideObjsMat, model3d.wallLineOutsideObjsMatMid, item.Key);
                }
            }
        }
    }

    /// <summary>
    /// 绘制内墙边框的头和尾
    /// </summary>
    /// <param name="wvs"></param>
    public void DrawHeadEndWallLine(List<Vector3> wvs, List<Vector3> wvsSealRoof)
    {
        // Closes the two ends of an open skirting with cap pieces joining the first and second
        // recorded point sets. Both lists must hold exactly eight points, otherwise nothing is
        // drawn.
        int count = wvs.Count;
        if (wvs != null && wvs.Count == 8 && wvsSealRoof != null && wvsSealRoof.Count == 8)
        {
            for (int i = 0; i < 2; i++)
            {
                List<Vector3> src = new List<Vector3>();
                // With eight points, cap 0 uses 4, 5, 1, 0 (the start points of both recorded
                // sets) and cap 1 uses 3, 2, 6, 7 (their end points).
                if (i == 0)
                {
                    src.Add(wvs[count - 4]);
                    src.Add(wvs[count - 3]);
                    src.Add(wvs[1]);
                    src.Add(wvs[0]);
                }
                else
                {
                    src.Add(wvs[3]);
                    src.Add(wvs[2]);
                    src.Add(wvs[count - 2]);
                    src.Add(wvs[count - 1]);
                }
                // Only the inner two points of the vertical cap are set to skirting height; all
                // four top-strip points are set to it.
                src[1] = AdjustHeight(i, src[1]);
                src[2] = AdjustHeight(i, src[2]);

                List<Vector3> srcSealRoof = new List<Vector3>();
                if (i == 0)
                {
                    srcSealRoof.Add(wvsSealRoof[count - 4]);
                    srcSealRoof.Add(wvsSealRoof[count - 3]);
                    srcSealRoof.Add(wvsSealRoof[1]);
                    srcSealRoof.Add(wvsSealRoof[0]);
                }
                else
                {
                    srcSealRoof.Add(wvsSealRoof[3]);
                    srcSealRoof.Add(wvsSealRoof[2]);
                    srcSealRoof.Add(wvsSealRoof[count - 2]);
                    srcSealRoof.Add(wvsSealRoof[count - 1]);
                }
                srcSealRoof[1] = AdjustHeight(i, srcSealRoof[1]);
                srcSealRoof[2] = AdjustHeight(i, srcSealRoof[2]);
                srcSealRoof[0] = AdjustHeight(i, srcSealRoof[0]);
                srcSealRoof[3] = AdjustHeight(i, srcSealRoof[3]);

                Vector3[] nvs = HomeTypeCore.GeometryLib.ChangePlane_XX(src).ToArray();
                Vector3[] pvs = src.ToArray();
                int[] ts = PolyToTriangles.TriangulateIndex(nvs, null);
                Vector2[] uv = GetUV(nvs);

                Vector3[] nvs_Roof = HomeTypeCore.GeometryLib.ChangePlane_XX(srcSealRoof).ToArray();
                Vector3[] pvs_Roof = srcSealRoof.ToArray();
                int[] ts_Roof = PolyToTriangles.TriangulateIndex(nvs_Roof, null);
                Vector2[] uv_Roof = GetUV(nvs_Roof);

                Vector3[] pvs_New;
                PolygonOperation.MergeUV(pvs, ts, uv, pvs_Roof, ts_Roof, uv_Roof, out pvs_New, out ts, out uv);

                string name = model3d.isLoop + "_wall_footLine_other_" + i;

                GameObject obj = CreateMeshObject(name, pvs_New, ts, floorMat, LayerMask.NameToLayer(LayerName.modelInnerWallLayer.ToString()), uv);
                SetMaterial(obj, model3d.wallLineOtherObjsMat, model3d.wallLineOtherObjsMatMid, i);
            }
        }
    }

    /// <summary>
    /// 绘制顶棚与墙体的边框
    /// </summary>
    /// <param name="ceilingOffset"></param>
    /// <param name="shrinkOffset"></param>
    public void DrawCeilingBorder(List<Vector3> ceilingOffset, List<Vector3> shrinkOffset)
    {
        // Draws the strip joining the ceiling outline to a shrunk outline just below it. The
        // shrunk points move forceLayerHeight − ceilingBorder along −z and the ceiling points move
        // forceLayerHeight. For example, 2.8 and 0.1 give 2.7 and 2.8.
        LoopData ld = new LoopData(ceilingOffset.Count);
        ld.isLoop = model3d.isLoop;
        for (int i = 0; i < ld.Length; i++)
        {
            int next = ld.NextNode(i);
            // NextNode returns −1 past the last vertex of an open outline, so no strip is drawn
            // there. shrinkOffset must be at least as long as ceilingOffset.
            if (next != -1)
            {
                List<Vector3> src = new List<Vector3>();

                src.Add(HomeTypeCore.Utility.MovePointAlongDir(shrinkOffset[i], -Vector3.forward, model3d.forceLayerHeight
                -Database.ceilingBorder));
                src.Add(HomeTypeCore.Utility.MovePointAlongDir(ceilingOffset[i], -Vector3.forward, model3d.forceLayerHeight));
                src.Add(HomeTypeCore.Utility.MovePointAlongDir(ceilingOffset[next], -Vector3.forward, model3d.forceLayerHeight));
                src.Add(HomeTypeCore.Utility.MovePointAlongDir(shrinkOffset[next], -Vector3.forward, model3d.forceLayerHeight
                -Database.ceilingBorder));

                // Triangles and UVs come from the plane copy taken before the staggered and
                // hanging heights are added.
                Vector3[] nvs = HomeTypeCore.GeometryLib.ChangePlane_XX(src).ToArray();
                string seg = i + "," + next;
                if (model3d.staggeredLines.ContainsKey(seg))
                {
                    src = Utility.AddStaggeredHeight(src, model3d.staggeredLines[seg]);
                }
                src = Utility.AddStaggeredHeight(src, model3d.hangInTheAirHeight);

                string name = model3d.isLoop + "_wall_ceilineBorder_" + i;

                GameObject obj = CreateMeshObject(name, src.ToArray(), PolyToTriangles.TriangulateIndex(nvs, null), outerWallMat,
                LayerMask.NameToLayer(LayerName.modelInnerWallLayer.ToString()), GetUV(nvs));
            }
        }
    }

    /// <summary>
    /// 将本层对象移动到指定位置
    /// </summary>
    /// <param name="offset"></param>
    public void SetLayerOffse(Vector3 offset)
    {
        // Meshes drawn here are parented to model3d.root, not to this root, so this moves them
        // only if the two refer to the same object.
        this.root.transform.position = offset;
    }



    /// <summary>
    /// With no filter every segment is drawn. Otherwise segment index is drawn only when some entry
    /// equals [index, NextNode(index)]; a reversed pair like [3,2] does not match segment 2.
    /// </summary>
    bool AllowCreat(List<int[]> only,LoopData ld,int index)
    {
        if(only != null)
        {
            foreach (var use in only)
            {
                if (use[0] == index && use[1] == ld.NextNode(index))
                    return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Moves the points by the staggered height of segment seg, when it has one, and by the
    /// hanging height, as a wall's outline is moved.
    /// </summary>
    private List<Vector3> AddSegmentHeights(List<Vector3> vs, string seg)
    {
        if (model3d.staggeredLines.ContainsKey(seg))
        {
            vs = Utility.AddStaggeredHeight(vs, model3d.staggeredLines[seg]);
        }
        return Utility.AddStaggeredHeight(vs, model3d.hangInTheAirHeight);
    }

    /// <summary>
    /// 插入洞口（门窗洞）
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="has"></param>
    /// <returns></returns>
    private List<List<Vector3>> InsertDoorWindowInInner(List<Vector3> inner, List<Vector3[]> segHoles,
        List<HoleData> has, ProfileLine baseLine, int index)
    {
        // Reverses has in place, then appends opening corners to the outline list in order 3, 2,
        // 1, 0, mirroring the inner wall's 3-to-2 direction. Windows become separate shaped rings
        // with Database.arcNum, and every opening's points also go into segHoles.
        List<List<Vector3>> interpolation = null;
        if (has != null && has.Count > 0)
        {
            has.Reverse();
            List<int> seq = new List<int>() { 3, 2, 1, 0 };

            foreach (HoleData hd in has)
            {
                if (hd.type == HoleType.Door || hd.type == HoleType.Default)
                {
                    Vector3[] vs1 = HoleData.GetHolePoints(hd,
                        baseLine.borderPolyVectors[index][3],
                        baseLine.borderPolyVectors[index][2]);

                    foreach (int num in seq)
                    {
                        inner.Add(vs1[num]);
                    }
                    segHoles.Add(vs1);
                }
                if (hd.type == HoleType.Window)
                {
                    List<Vector3> wv = HoleData.GetHolePointsShape(hd,
                        baseLine.borderPolyVectors[index][3], baseLine.borderPolyVectors[index][2],
                        Database.arcNum);
                    if (interpolation == null)
                    {
                        interpolation = new List<List<Vector3>>();
                    }
                    interpolation.Add(wv);
                    segHoles.Add(wv.ToArray());
                }
                if (hd.type == HoleType.None)
                {
                    // None-type openings use the hole's own width and height, unlike doors.
                    Vector3[] vs1 = HoleData.GetHolePoints(hd,
                        baseLine.borderPolyVectors[index][3],
                        baseLine.borderPolyVectors[index][2], hd.width, hd.height);

                    foreach (int num in seq)
                    {
                        inner.Add(vs1[num]);
                    }
                    segHoles.Add(vs1);
                }
            }
        }

        return interpolation;
    }




    /// <summary>
    /// 墙体创建是否需要隐藏
    /// </summary>
    /// <param name="v0"></param>
    /// <param name="v1"></param>
    private bool CheckSegmentIsHide(int index0, int index1)
    {
        // A segment is hidden only when the ordered pair (index0, index1) is listed in
        // balconyVsIndex. A null list means nothing is hidden.
        if (model3d.balconyVsIndex != null)
        {
            foreach (int[] a in model3d.balconyVsIndex)
            {
                if (index0 == a[0] && index1 == a[1])
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// 创建洞口旋转信息等
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="has"></param>
    private void ModifyHole(GameObject obj, List<HoleData> has)
    {
        // Sets each hole's world rotation and world centre from the wall object's matrix, so it
        // must run after the wall object is created and placed.
        Matrix4x4 model = obj.transform.localToWorldMatrix;

        //洞口信息
        if (has != null)
        {
            foreach (HoleData h in has)
            {
                // The rotation turns +X onto the world direction from v1 to v0. Windows get an
                // extra 180° about Y, and door direction can add another 180°.
                Vector3 v1 = model.MultiplyPoint(h.v0) - model.MultiplyPoint(h.v1);

                h.worldRotation = Quaternion.FromToRotation(Vector3.right, v1);
                //窗洞顶部构件模型方向矫正
                if (h.type == HoleType.Window)
                {
                    h.worldRotation = h.worldRotation * Quaternion.Euler(0, 180, 0);
                }

                //门窗洞开向矫正
                h.worldRotation = AddRotationByDoorDirction(h.doorDirction, h.worldRotation);

                Vector3 center_normal = Vector3.Cross(h.v1 - h.v0, -Vector3.forward).normalized;
                Vector3 newCenter = HomeTypeCore.Utility.MovePointAlongDir(h.center, center_normal, 0);


                // The centre used is the midpoint of holeP0 and holeP1, lowered along z by rise
                // for windows, then turned into world space.
                newCenter = (h.holeP0 + h.holeP1) * 0.5f;
                if(h.type== HoleType.Window)
                {
                    newCenter.z -= h.rise;
                }

                h.worldCenter = model.MultiplyPoint(newCenter);
            }
        }
    }

    /// <summary>
    /// 对洞口方向调整旋转
    /// </summary>
    /// <returns></returns>
    private Quaternion AddRotationByDoorDirction(DoorDirction dir, Quaternion q)
    {
        // Adds a 180° Y turn when bit value 2 of the direction is set. For example, a value of 2
        // or 3 flips the rotation, while 0 or 1 leaves it.
        if (((int)dir & 2) != 0)
        {
            q *= Quaternion.Euler(0, 180, 0);
        }
        return q;
    }
    

    /// <summary>
    /// 插入洞口（门窗洞）
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="has"></param>
    /// <returns></returns>
    private List<List<Vector3>> InsertDoorWindowInOuter(List<Vector3> inner, List<Vector3[]> segHoles,
        List<HoleData> has, ProfileLine baseLine, int index)
    {
        // Appends opening corners in order 0, 1, 2, 3, matching the outer outline's 1-to-0
        // corners, without reversing has. Door corners are shifted along +z like the outline,
        // windows become shaped rings, and None openings are placed from the inner corners.
        List<List<Vector3>> interpolation = null;
        if (has != null && has.Count > 0)
        {
            List<int> seq = new List<int>() { 0, 1, 2, 3 };

            foreach (HoleData hd in has)
            {
                if (hd.type == HoleType.Door || hd.type == HoleType.Default)
                {
                    Vector3[] vs1 = HoleData.GetHolePoints(hd,
                        baseLine.borderPolyVectors[index][0],
                        baseLine.borderPolyVectors[index][1]);

                    foreach (int num in seq)
                    {
                        inner.Add(vs1[num] + new Vector3(0, 0, (Database.ceilingHolesThickness + 0.001f)));
                    }
                    segHoles.Add(vs1);
                }
                if (hd.type == HoleType.Window)
                {
                    List<Vector3> wv = HoleData.GetHolePointsShape(hd,
                        baseLine.borderPolyVectors[index][0], baseLine.borderPolyVectors[index][1],
                        Database.arcNum);
                    if (interpolation == null)
                    {
                        interpolation = new List<List<Vector3>>();
                    }
                    interpolation.Add(wv);
                    segHoles.Add(wv.ToArray());
                }
                if (hd.type == HoleType.None)
                {
                    Vector3[] vs1 = HoleData.GetHolePoints(hd,
                        baseLine.borderPolyVectors[index][3],
                        baseLine.borderPolyVectors[index][2], hd.width, hd.height);

                    // op is perpendicular to segment corner 3 to 2 in the plan. None-opening
                    // corners are moved along it by homeWallThick, from the inner face across to
                    // the outer face.
                    Vector3 op = Vector3.Cross(baseLine.borderPolyVectors[index][2] - baseLine.borderPolyVectors[index][3],
                        -Vector3.forward);
                    foreach (int num in seq)
                    {
                        vs1[num] = HomeTypeCore.Utility.MovePointAlongDir(vs1[num], op,  Database.homeWallThick);
                    }

                    foreach (int num in seq)
                    {
                        inner.Add(vs1[num]);
                    }
                    segHoles.Add(vs1);
                }
            }
        }

        return interpolation;
    }
    /// <summary>
    /// 外侧墙面地标第二行触底
    /// </summary>
    /// <param name="index"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    private Vector3 AdjustHeight(int index, Vector3 v)
    {
        // Forces z to the skirting height, negated: wallLineHeightsOther[index] when that list
        // exists, else Database.wallLineHeight. Index is the cap number 0 or 1, so the list needs
        // two entries.
        Vector3 vTemp = v;
        vTemp.z = -Database.wallLineHeight;
        if (model3d.wallLineHeightsOther != null)
        {
            vTemp.z = -model3d.wallLineHeightsOther[index];
        }
        return vTemp;
    }

}
