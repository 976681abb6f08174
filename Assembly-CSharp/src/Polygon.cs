using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;
using PolygonClipperLib;

public class Polygon
{

    //draw
    PL_PolygonDraw draw;
    /// <summary>
    /// Rebuilt from vs and id near the end of every ReBuild.
    /// </summary>
    public List<PolySegment> polySegment;

    //VECTORS
    public WholePolygon w_vs;
    /// <summary>
    /// Outline points in plan coordinates. Hole indices and object names refer to positions in this
    /// list, and ReBuild may reverse it for a closed outline.
    /// </summary>
    public List<Vector3> vs;
    List<Vector3> zeroVS;
    /// <summary>
    /// Optional sub-regions of the face. When non-empty they replace the single face in ReBuild,
    /// follow vertex moves through ChangeSubvs, and are dropped by DeleteSubvs once their point
    /// total stops matching vs.
    /// </summary>
    public List<List<Vector3>> subvs;
    public List<Color> subvsColor;
    /// <summary>
    /// Ids of other polygons that ReBuild shifts together with this one when the root has been
    /// moved.
    /// </summary>
    public List<int> divideWallIds;
    /// <summary>
    /// Derived from Time.time whenever the polygon is constructed or copied.
    /// </summary>
    public string md5;
    public List<List<IntPoint>> unions;
    /// <summary>
    /// Index pairs toggled by SetHideSegment; a segment whose (start, end) pair appears here, in
    /// that order, is drawn under a "hide_" name.
    /// </summary>
    public List<int[]> balconyVsIndex;
    /// <summary>
    /// Separate face outline for balcony polygons; ReBuild moves its points along with the outline
    /// vertices they sit on.
    /// </summary>
    public List<Vector3> balconyFaceVS;
    public List<List<Vector3>> divideLines;
    public string defaultLight = string.Empty;
    public List<int> LinkPolys;
    public List<int> LinkLines;

    public string faceObjMat, balconyfaceObjMat;
    public List<string> faceSubObjsMat;
    public List<string> wallInnerObjsMat, wallOutterObjsMat, wallLineObjsMat, wallLineOutsideObjsMat, wallLineOtherObjsMat;
    public string faceObjMatMid, balconyfaceObjMatMid;
    public List<string> faceSubObjsMatMid;
    public List<string> wallInnerObjsMatMid, wallOutterObjsMatMid, wallLineObjsMatMid, wallLineOutsideObjsMatMid, wallLineOtherObjsMatMid;
    public List<float> wallLineHeights, wallLineHeightsOutside, wallLineHeightsOther;
    //--------------------当前墙体，其它墙体侧显示参数-------------
    public bool isLoop, isBalcony;
    /// <summary>
    /// isLoop marks a closed outline, which enables the closing segment, the face, the area and
    /// default lights. Centre of gravity, area and the in/out flag are recomputed by every ReBuild,
    /// and area stays 0 for an open outline that is not a balcony.
    /// </summary>
    public Vector3 gc;
    public float area;
    public bool gcInOut;
    public Mesh meshFace;
    public Vector3 meshNormal;

    //GLDRAW
    public GLDrawLine glDrawLine, measureGL;

    /// <summary>
    /// Measurement display, cleared and refilled by each of the Show…Measure methods.
    /// </summary>
    public PolygonMeasureObject pm;

    //DATA
    public List<HoleData> holes;
    public List<VectorIndex> convex;
    /// <summary>
    /// Instance id of the draw root; every child made by CreateGameObject carries it as rootID, and
    /// ReBuildColor and ReBuildPosition compare against it.
    /// </summary>
    public int id;
    public int rootId;
    public List<Segment> commBorders;
    public tk2dTextMesh measureValueText, measureValueTextAngle;
    public GameObject measureContainer;
    public Camera camera;

    /// <summary>
    /// Default light spots, one entry per lit region in each of the three parallel lists, replaced
    /// by every ReBuild.
    /// </summary>
    public List<Vector3> lightPos;
    public List<Quaternion> lightRotation;
    public List<string> lightID;

    /// <summary>
    /// Floor this outline belongs to; measurements and visibility only show on the current floor.
    /// </summary>
    public int buildLayer = 0;
    public float layerHeight = 2.8f;
    public bool isStaggered = false;
    public float staggeredHeight = 0;
    public List<bool> isSubStaggered;
    public List<float> subStaggeredHeight;
    Material staggeredMaterial;
    Material staggeredMaterial2;
    public List<List<Vector3>> divideWallsVs;
    public List<DivideWalls> dwDatas;
    public SingleWallInfo swi;
    public List<Vector3[]> floorHoles;
    public List<Vector3[]> ceilingHoles;
    public List<StairsData> stairsData;
    /// <summary>
    /// Scene objects for stairs, labels and posts, destroyed and recreated on each rebuild, so
    /// their instance ids change every time.
    /// </summary>
    public List<GameObject> stairsObjs;
    public List<LabelData> labelData;
    public List<GameObject> labelObjs;
    public List<PostData> postData;
    public List<GameObject> postObjs;
    /// <summary>
    /// A post polygon skips the normal rebuild and draws only the single post described by pd.
    /// </summary>
    public bool isPost = false;
    public PostData pd;

    /// <summary>
    /// ReBuild passes Database.pd.modelAndMatsLoadParam through this and stores the result back.
    /// </summary>
    ModelLoadParamModify mlpm;
    string curSelectObjName;

    //保存的几何数据
    int holdArrIndex = -1;

    /// <summary>
    /// Snapshot taken by ReBuild only when asked to record and no self-intersection is reported.
    /// </summary>
    public Polygon initPolygon;
    public Polygon midPolygon;

    /// <summary>
    /// Root local-to-world matrix, read at the start of each ReBuild; anything but identity means
    /// the root was moved, and its transform is then applied to the stored coordinates.
    /// </summary>
    public Matrix4x4 rootmat;

    /// <summary>
    /// Copies of the divide-wall polygons taken after they were shifted, in the latest ReBuild that
    /// found a moved root.
    /// </summary>
    public List<Polygon> divideWallsInitPolygon;

    /// <summary>
    /// Leaves draw and every list null, so the instance suits a data holder filled by CopyData;
    /// ReBuild and the object methods cannot run on it.
    /// </summary>
    public Polygon()
    {

    }

    /// <summary>
    /// Keeps the given list itself as vs; nothing else is set up.
    /// </summary>
    public Polygon(List<Vector3> vs)
    {
        this.vs = vs;
    }

    /// <summary>
    /// Full constructor: creates the measure and line helpers and the lists the rebuild relies on,
    /// and loads the two staggered materials from Resources.
    /// </summary>
    public Polygon(Camera camera, tk2dTextMesh measureValueText, tk2dTextMesh measureValueTextAngle, GameObject measureContainer, string defautLight, int bLayer)
    {
        // Must come first: GetRoot reads draw.root, and the id on the next line comes from that
        // root.
        draw = new PL_PolygonDraw(this);
        id = GetRoot.GetInstanceID();
        this.camera = camera;
        this.measureValueText = measureValueText;
        this.measureValueTextAngle = measureValueTextAngle;
        this.measureContainer = measureContainer;
        this.buildLayer = bLayer;
        this.defaultLight = defautLight;

        glDrawLine = new GLDrawLine();
        glDrawLine.zOffset = -0.8f;
        measureGL = new GLDrawLine();
        pm = new PolygonMeasureObject(measureGL, this);

        vs = new List<Vector3>();
        holes = new List<HoleData>();
        balconyVsIndex = new List<int[]>();
        subvsColor = new List<Color>();
        divideWallIds = new List<int>();
        md5 = HomeTypeCore.Utility.MD5Encrypt(Time.time.ToString());
        unions = new List<List<IntPoint>>();
        mlpm = new ModelLoadParamModify(this);
        stairsData = new List<StairsData>();
        stairsObjs = new List<GameObject>();
        labelObjs = new List<GameObject>();
        postObjs = new List<GameObject>();
        isSubStaggered = new List<bool>();
        subStaggeredHeight = new List<float>();
        staggeredMaterial = Resources.Load("Materials/staggered") as Material;
        staggeredMaterial2 = Resources.Load("Materials/staggered2") as Material;

    }

    #region draw
    /// <summary>
    /// Forwards the draw helper's error flag.
    /// </summary>
    public bool IsError
    {
        get { return draw.IsError; }
    }

    /// <summary>
    /// -1 not find
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public int FindSubObjIndex(GameObject obj)
    {
        return -1;
    }

    public GameObject GetRoot
    {
        get { return draw.root; }
    }

    public int vsLen
    {
        get { return vs.Count; }
    }
    #endregion
    //外部参数保存
    float deviation, selectZoffset, homeWallThick, homeHeight;
    Color[] csNormal, csSelect;
    float[] elementZorder;
    /// <summary>
    /// Stores editor-wide values. Of these, this class reads deviation in ReBuild's in/out test and
    /// selectZoffset in ReBuildPosition.
    /// </summary>
    public void SetParams(float deviation, float selectZoffset, float homeWallThick, float homeHeight, Color[] csNormal, Color[] csSelect, float[] elementZorder)
    {
        this.deviation = deviation;
        this.selectZoffset = selectZoffset;
        this.homeWallThick = homeWallThick;
        this.homeHeight = homeHeight;
        this.csNormal = csNormal;
        this.csSelect = csSelect;
        this.elementZorder = elementZorder;
    }
    //=======================Maneger By Editor=========================
    public void Add(Vector3 v)
    {
        // Appends a point while drawing. It gets a point object and a segment back to the previous
        // point, but no closing segment or face until PointEnd.
        vs.Add(v);
        CreatePointObj(vs.Count - 1);

        if (vs.Count > 1)
        {
            CreateSegmentObj(vs.Count - 2, vs.Count - 1);
        }
    }
    //多边形连线到开始点形成闭合多边形
    public bool PointEnd()
    {
        // Marks the outline closed and runs a full rebuild, which adds the closing segment and the
        // face; the return value is the shared-border result from ReBuild.
        isLoop = true;
        return ReBuild(null, ElementType.None);
    }

    void CreatePointObj(int index)
    {
        // Names look like "Point_3", or "Point_balcony_3" on a balcony.
        string hide = string.Empty;
        if (isBalcony)
        {
            hide = "balcony_";
        }
        string pointName = "Point_" + hide + index;
        VectorIndex[] vis = new VectorIndex[1] { new VectorIndex(vs[index], index) };
        draw.DrawPoint(pointName, vs[index], vis);
    }

    void CreateSegmentObj(int index0, int index1)
    {
        // A hidden segment takes the "hide_" prefix in place of "balcony_", giving names such as
        // "Line_hide_2_3".
        string hide = string.Empty;
        if (isBalcony)
        {
            hide = "balcony_";
        }
        if (CheckSegmentIsHide(index0, index1) != null)
        {
            hide = "hide_";
        }
        string lineName = "Line_" + hide + index0 + "_" + index1;
        VectorIndex[] vis = new VectorIndex[2] { new VectorIndex(vs[index0], index0), new VectorIndex(vs[index1], index1) };
        draw.DrawLine("Line_" + hide + index0 + "_" + index1, vs[index0], vs[index1], vis);
    }

    public int[] CheckSegmentIsHide(int index0, int index1)
    {
        // Matches only the exact order (index0, index1), so (3, 2) does not match a stored (2, 3).
        if (balconyVsIndex != null)
        {
            foreach (var a in balconyVsIndex)
            {
                if (index0 == a[0] && index1 == a[1])
                {
                    return a;
                }
            }
        }
        return null;
    }

    public void SetHideSegment(int index0, int index1)
    {
        // Toggles: an existing pair is removed, otherwise a new pair is added. The change shows on
        // the next ReBuild.
        int[] data = new int[2] { index0, index1 };
        int[] tryData = CheckSegmentIsHide(index0, index1);
        if (tryData == null)
        {
            balconyVsIndex.Add(data);
        }
        else
        {
            balconyVsIndex.Remove(tryData);
        }
    }


    void CreateSubFaceObj(List<List<Vector3>> subs)
    {
        // Walks the subvs field and skips regions that do not triangulate. The counter only grows
        // for drawn regions, so if the middle of three regions is skipped, the names are still
        // face_subvs_0 and face_subvs_1.
        int subObjIndex = 0;
        foreach (List<Vector3> s in subvs)
        {
            int[] tris = PolyToTriangles.TriangulateIndex(s.ToArray(), null);
            if (tris == null || tris.Length == 0)
            {
                continue;
            }
            else
            {
                string lineName = "face_subvs_" + subObjIndex;
                draw.DrawSubFace(lineName, s, subObjIndex);
                subObjIndex++;
            }
        }
    }
    void CreateFaceObj(List<Vector3> vs)
    {
        // Triangulation only tests that the outline yields a face; nothing is drawn when it
        // returns null or an empty array.
        int[] tris = PolyToTriangles.TriangulateIndex(vs.ToArray(), null);
        if (tris != null && tris.Length > 0)
        {
            draw.DrawFace("face_", vs);
        }
    }
    void CreateBalconyFaceObj(List<Vector3> vs)
    {
        int[] tris = PolyToTriangles.TriangulateIndex(vs.ToArray(), null);
        if (tris != null && tris.Length > 0)
        {
            draw.DrawFace("face_balcony", vs);
        }
    }
    /// <summary>
    /// 创建门
    /// </summary>
    /// <param name="v0"></param>
    void CreateDoorObj(HoleData hd, Vector3 v0, Vector3 v1)
    {
        // The segment ends are not used here; the draw helper reads everything it needs from hd.
        string lineName = "door_";
        draw.DrawHoleObj(lineName, hd, ElementType.Door);
    }

    void CreateSkyWindowObj(HoleData hd)
    {
        draw.DrawSkyWindow(hd);
    }

    void CreateWindowObj(HoleData hd, Vector3 v0, Vector3 v1)
    {
        string lineName = "Window_";
        draw.DrawHoleObj(lineName, hd, ElementType.Window);
    }

    //多边形重建
    //==========根据操作修改绘制图形==============
    public void ReBuildPost(VectorIndex[] changed, ElementType holdSelectType)
    {
        // Moves the changed points, with z dropped by the Vector2 cast, then clears everything and
        // recreates only the post object from pd.
        if (changed != null)
        {
            foreach (var c in changed)
            {
                ChangeSubvs(vs[c.index], (Vector2)c.v);
                vs[c.index] = (Vector2)c.v;
            }
        }
        ClearAllGameObjects();
        
        CreatePostObj();
    }

    //无参数重建，同 PointEnd 的调用
    public bool ReBuild()
    {
        return ReBuild(null, ElementType.None);
    }

    public bool ReBuild(VectorIndex[] changed, ElementType type)
    {
        // Shortest overload: checks shared borders, passes no other polygons and holds no
        // selection.
        return ReBuild(changed, type, true, null);
    }
    public bool ReBuild(VectorIndex[] changed, ElementType type, bool checkCommBorders, List<Polygon> polygons)
    {
        return ReBuild(changed, type, checkCommBorders, polygons, ElementType.None, 0);
    }

    /// <summary>
    /// 重建单个多边形
    /// <param name="changed">移动的顶点，最多两个</param>
    /// </summary>
    public bool ReBuild(VectorIndex[] changed, ElementType type, bool checkCommBorders, List<Polygon> polygons, ElementType holdSelectType, int holdId)
    {
        return ReBuild(changed, type, checkCommBorders, polygons, holdSelectType, holdId, false);
    }

    public bool ReBuild(VectorIndex[] changed, ElementType type, bool checkCommBorders, List<Polygon> polygons, ElementType holdSelectType, int holdId, bool isRecodeInit)
    {
        if (isPost)
        {
            ReBuildPost(changed, holdSelectType);
            return false;
        }
        // Copy of the points before any change, used further down to carry balcony face points
        // along with their vertices.
        List<Vector3> orivs = Utility.CopyVectorList(vs);
        // A moved root is folded into the data. Every vertex is transformed, sub-regions and
        // divide-wall polygons get the same shift as vertex 0, and stairs, label and post
        // positions are transformed in their own loops below.
        rootmat = GetRoot.transform.localToWorldMatrix;
        if (rootmat != Matrix4x4.identity)
        {
            List<Vector3> orivsf = HomeTypeCore.Utility.CopyVs(vs);
            for (int i = 0; i < vs.Count; i++)
            {
                vs[i] = PolygonOperation.Specification(rootmat.MultiplyPoint(vs[i]));
            }
            // Only the shift of the first vertex is passed on, so sub-regions and divide walls
            // follow a move of the root but not a rotation or scale.
            Vector3 offset = vs[0] - orivsf[0];
            ChangeSubvs(offset);
            if (divideWallIds != null)
            {
                divideWallsInitPolygon = new List<Polygon>();
                foreach (int i in divideWallIds)
                {
                    Polygon p = Utility.FindPolygonById(polygons, i);
                    if (p != null)
                    {
                        // ChangeDivideWalls runs a full ReBuild on that polygon before its copy is
                        // stored.
                        p.ChangeDivideWalls(offset);
                        Polygon poly = new Polygon();
                        CopyData(p, poly);
                        poly.id = p.id;
                        divideWallsInitPolygon.Add(poly);//拷贝薄边所在的原来顶点数据
                    }
                }
            }
        }
        //修改平台的区域的三角坐标系
        if (rootmat != Matrix4x4.identity && balconyFaceVS != null)
        {
            for (int i = 0; i < balconyFaceVS.Count; i++)
            {
                // The Vector2 cast sets z to 0 for every balcony face point.
                balconyFaceVS[i] = (Vector2)rootmat.MultiplyPoint(balconyFaceVS[i]);
            }
        }
        if (changed != null)
        {
            foreach (var c in changed)
            {
                // Sub-regions are updated first because they are matched by the vertex's old
                // position, which the next line overwrites; the Vector2 cast also sets the new z
                // to 0.
                ChangeSubvs(vs[c.index], (Vector2)c.v);
                vs[c.index] = (Vector2)c.v;
            }
        }
        if (balconyFaceVS != null)
        {
            // Each original vertex moves the first balcony face point lying within 0.01 of it to
            // that vertex's current position.
            for (int i = 0; i < orivs.Count; i++)
            {
                for (int j = 0; j < balconyFaceVS.Count; j++)
                {
                    if ((balconyFaceVS[j] - orivs[i]).magnitude < 0.01f)
                    {
                        balconyFaceVS[j] = vs[i];
                        break;
                    }
                }
            }
        }
        // Must run before ClearAllGameObjects, because it looks the held stairs object up in
        // stairsObjs, which that call empties.
        RecordHold(holdSelectType, holdId);
        ClearAllGameObjects();
        //多边形拆面，修正为逆时针
        if (isLoop && PL_Polygon.GetPolyOrientation(vs))
        {
            // Reversal changes every index, which is why holes below are matched again by position
            // rather than trusted by index.
            vs.Reverse();
        }

        // For n points this makes n point objects and n-1 segments, and a closed outline with at
        // least 3 points gets the closing segment too. For example, 4 points give Line_0_1,
        // Line_1_2, Line_2_3 and Line_3_0.
        for (int i = 0; i < vs.Count; i++)
        {
            CreatePointObj(i);

            if (i > 0)
            {
                CreateSegmentObj(i - 1, i);
            }
        }
        if (isLoop && vs.Count > 2)
        {
            CreateSegmentObj(vs.Count - 1, 0);
        }

        //重建面
        if (subvs != null && subvs.Count > 0)
        {
            // Sub-regions take precedence over the whole face. A balcony face is drawn only when
            // there are no sub-regions at all, the outline is open, and the face has at least
            // three points.
            CreateSubFaceObj(subvs);
        }
        else if (isLoop)
        {
            CreateFaceObj(vs);
        }
        else if (isBalcony && subvs == null && balconyFaceVS != null && balconyFaceVS.Count > 2)
        {
            CreateBalconyFaceObj(balconyFaceVS);
        }
        //重建门窗
        if (holes != null && !isBalcony)
        {
            // Balcony outlines get no holes and no stairs openings.
            foreach (var hd in holes)
            {
                // A hole keeps its old index when AboutIndexOf gives a negative result, then takes
                // its ends, centre and opening points from vs. For example, v0 (0,0), v1 (4,0) and
                // rate 0.25 give a centre at (1,0), and the opening points are offset from it by
                // half the width toward v0 and toward v1.
                int ni0 = Utility.AboutIndexOf(vs, hd.v0);
                int ni1 = Utility.AboutIndexOf(vs, hd.v1);
                if (ni0 >= 0) hd.index0 = ni0;
                if (ni1 >= 0) hd.index1 = ni1;
                
                hd.v0 = vs[hd.index0];
                hd.v1 = vs[hd.index1];
                hd.center = Vector3.Lerp(hd.v0, hd.v1, hd.rate);
                hd.holeP0 = HomeTypeCore.Utility.MovePointAlongDir(hd.center, hd.v0 - hd.v1, hd.width * 0.5f);
                hd.holeP1 = HomeTypeCore.Utility.MovePointAlongDir(hd.center, hd.v1 - hd.v0, hd.width * 0.5f);
                if (hd.type == HoleType.Door)
                {
                    CreateDoorObj(hd, hd.v0, hd.v1);
                }
                else if (hd.type == HoleType.Window)
                {
                    CreateWindowObj(hd, hd.v0, hd.v1);
                }
                else if (hd.type == HoleType.SkyWindow)
                {
                    CreateSkyWindowObj(hd);
                }
            }
        }

		//重建楼梯洞洞
		if (stairsData != null && !isBalcony)
		{
			foreach (var sd in stairsData)
			{
				// The root transform moves only the rectangle's centre; its size stays as stored.
				if (rootmat != Matrix4x4.identity)
				{
					sd.floorRect.center = rootmat.MultiplyPoint(sd.floorRect.center);
				}
				Rect rect = sd.floorRect;
				// Corner order is (xMin,yMin), (xMin,yMax), (xMax,yMax), (xMax,yMin). drawIcon
				// keeps these corners, while the hole outline comes from StairsData.GetStairsHole.
				Vector3[] vvs = new Vector3[4];
				vvs[0] = new Vector3(rect.xMin, rect.yMin, 0);
				vvs[1] = new Vector3(rect.xMin, rect.yMax, 0);
				vvs[2] = new Vector3(rect.xMax, rect.yMax, 0);
				vvs[3] = new Vector3(rect.xMax, rect.yMin, 0);
				sd.drawIcon = Utility.CopyVectorList(vvs).ToArray();
				vvs = StairsData.GetStairsHole(sd.type, rect, sd.holeRadius, Database.stairsHoledivision).ToArray();
				// The hole and the icon both turn by the stored accumulated angle around the
				// rectangle centre; the stored rectangle itself stays axis-aligned.
				if (sd.rectRotation != 0)
				{
					vvs = HomeTypeCore.Utility.RotateVS(vvs, sd.rectRotation, rect.center);
					sd.drawIcon = HomeTypeCore.Utility.RotateVS(sd.drawIcon, sd.rectRotation, rect.center);
				}
				sd.floorHole = vvs;
				// Floor and ceiling hole share one array instance.
				sd.ceilingHole = vvs;
			
				Quaternion rota = Quaternion.AngleAxis(90, Vector3.right);
				if (sd.type == StairsType.L)
				{
					sd.worldCenter = rota * ((sd.drawIcon[0] + sd.drawIcon[3]) / 2); //UI提示用的编辑模型
				}
				else if (sd.type == StairsType.I)
				{
					sd.worldCenter = rota * ((sd.drawIcon[0] + sd.drawIcon[2]) / 2);
				}
				sd.worldRotation = Quaternion.identity;
				CreateStairsObj(sd);
			}
		}
        if (labelData != null && !isPost)
        {
            foreach (var ld in labelData)
            {
                // Label positions are transformed in place, so the moved position is kept for
                // later rebuilds.
                if (rootmat != Matrix4x4.identity)
                {
                    ld.position = rootmat.MultiplyPoint(ld.position);
                }
                CreateLabelObj(ld);
            }
        }
        if (postData != null)
        {
            foreach (var pd in postData)
            {
                // Post rectangles are moved only by their centre, like stairs.
                if (rootmat != Matrix4x4.identity)
                {
                    pd.floorRect.center = rootmat.MultiplyPoint(pd.floorRect.center);
                }

                CreatePostObj(pd);
            }
        }

        //面积，重心
        gc = GeometryLib.GetPolyCentreOfGravity(vs.ToArray());
        // gcInOut is true when the returned value lies within deviation of zero.
        float dis = GeometryLib.IsPolygonOuterArc(gc, vs.ToArray(), deviation);
        gcInOut = HomeTypeCore.Utility.IsFloatEqual(dis, 0, deviation) ? true : false;
        // Balcony outlines get an area even when open; other open outlines report 0.
        if (isLoop)
        {
            area = PL_Polygon.GetArea(vs);
        }
        else if (isBalcony)
        {
            area = PL_Polygon.GetArea(vs);
        }
        else
        {
            area = 0f;
        }
        //灯光设定
        this.lightPos = new List<Vector3>();
        // The light lists are replaced on every rebuild, so spots from the previous shape never
        // remain.
        this.lightRotation = new List<Quaternion>();
        this.lightID = new List<string>();
        //list中存放每个添加轮廓的中心位置；
        if (isLoop && defaultLight != string.Empty)
            {
                // Lights need a closed outline and a non-empty defaultLight: one spot per
                // sub-region, or one for the whole outline when there are none.
                List<List<Vector3>> subs = new List<List<Vector3>>();
                if (subvs == null)
                {
                    subs.Add(vs);
                }
                else
                {
                    subs = subvs;
                }
                foreach (List<Vector3> ss in subs)
                {
                    Vector3 pos = GeometryLib.GetPolyCentreOfGravity(ss.ToArray());
                    // With z set to minus the floor's height, the 90° turn puts the light that
                    // high above the plan centroid; a plan centroid (3, 4) with height 2.8 becomes
                    // (3, 2.8, 4).
                    pos.z = -Database.layerHeights[buildLayer];
                    this.lightPos.Add((Quaternion.AngleAxis(90, Vector3.right) * pos));
                    this.lightRotation.Add(Quaternion.Euler(0, 180, 180));
                    this.lightID.Add("light");
                }
            }

        //segment
        polySegment = PolySegment.GetPolySegment(vs, id);

        //不是点或平台的话检查公共边界
        bool hasSelfIntersectant = false;
        // The shared-border check runs only on closed, non-balcony, non-post outlines, and its
        // result is what ReBuild returns.
        if (checkCommBorders)
        {
            if (!isBalcony && isLoop && !isPost)
            {
                hasSelfIntersectant = camera.GetComponent<CameraDesignController>().GetCommBorders(this);
            }
        }
        // Measurements, total area and the stored model load parameters are refreshed after every
        // rebuild.
        ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);
        camera.GetComponent<CameraDesignController>().GetAllArea();
        Database.pd.modelAndMatsLoadParam = mlpm.Modity(Database.pd.modelAndMatsLoadParam);
        // Reselects the held object only after its new instance exists.
        if (holdSelectType != ElementType.None)
        {
            HoleSelectObject(holdSelectType);
        }

        // The snapshot is taken only for a rebuild that asks for it and reports no
        // self-intersection.
        if (!hasSelfIntersectant && isRecodeInit)
        {
            initPolygon = new Polygon();
            CopyData(this, initPolygon);
        }
        return hasSelfIntersectant;
    }

    void HoleSelectObject(ElementType holdSelectType)
    {
        // Only stairs openings can be held. holdArrIndex is the list position found by RecordHold,
        // so this relies on stairs being recreated in stairsData order.
        switch (holdSelectType)
        {
            case ElementType.StairsHole:
                if (holdArrIndex != -1)
                {
                    CameraDesignController.selected = new SelectedElement(stairsObjs[holdArrIndex], null, this, ElementType.StairsHole, stairsObjs[holdArrIndex].GetInstanceID(), 0);
                    camera.GetComponent<CameraDesignController>().ReBuildColorAndPosition();
                }
                break;
        }
    }
    //重建颜色 外部调用，传入旋转角度，
    public void ReBuildColor(int rootID, GameObject obj, ElementType type, VectorIndex[] vis)
    {
        // Touch modes "T" and "W" use the touch colouring routines. In every mode all colours are
        // reset first, and only the polygon whose id matches rootID colours the selection.
        if (Database.isTouch != "T" && Database.isTouch != "W")
        {
            draw.ResetColor();
            if (id == rootID)
                draw.SetColor(obj, type, vis);
        }
        else
        {
            draw.TouchResetColor();
            if (id == rootID)
                draw.TouchSetColor(obj, type, vis);
        }
    }
    //重建零件位置
    public void ReBuildPosition(int rootID, GameObject obj, ElementType type)
    {
        // Points, lines, doors, windows and faces of this polygon are pushed forward by
        // selectZoffset when selected.
        ResetPosition();
        if (rootID != id)
            return;
        if (type == ElementType.Door || type == ElementType.Line || type == ElementType.Point || type == ElementType.Window)
        {
            obj.transform.position += Vector3.forward * selectZoffset;
        }
        if (type == ElementType.Face)
        {
            obj.transform.position += Vector3.forward * selectZoffset;
        }
    }

    void ResetPosition()
    {
    }
    //显示测量
    public void ShowAllMeasure(bool showMeasure, int layer)
    {
        // Measurements are shown only when enabled, for non-post outlines on the given floor.
        pm.Clear();
        if (showMeasure && !isPost && layer == buildLayer)
        {
            pm.MeasureLineLength(PolygonMeasure.CreateMeasureData(vs, isLoop), vs, isLoop);
        }
    }
    //显示面异动的测量
    public void ShowFaceMeasure(Vector3 oldp, Vector3 newp, Vector3 horizon)
    {
        pm.Clear();
        // The three points form a closed triangle horizon, oldp, newp. Lengths are shown for pairs
        // 0 and 1, and an angle is measured with oldp as first index, between horizon and newp.
        List<Vector3> vsToMesure = new List<Vector3>();
        vsToMesure.Add(horizon);
        vsToMesure.Add(oldp);
        vsToMesure.Add(newp);
        List<Vector3[]> poss = PolygonMeasure.CreateMeasureData(vsToMesure, true);
        Color c = Database.measureLineColor;
        pm.MeasureLineLength(poss, 0, c);
        pm.MeasureLineLength(poss, 1, c);
        pm.MeasureLineAngle(vsToMesure, 1, 0, 2, c);
    }
    /// <summary>
    /// 显示线测量
    /// </summary>
    /// <param name="s0">线索引1</param>
    /// <param name="s1">线索引2</param>
    /// <param name="ipre"></param>
    /// <param name="inext"></param>
    /// <param name="m0">线异动后点1移动到的位置</param>
    /// <param name="m1">线异动后点2移动到的位置</param>
    public void ShowLineMeasure(int s0, int s1, int ipre, int inext, Vector3 m0, Vector3 m1)
    {
        pm.Clear();
        // The length of segment s0 comes from the unmoved points, while neighbour lengths and
        // angles use a copy with s0 and s1 moved. A neighbour index of -1, as at the end of an
        // open outline, skips that side.
        List<Vector3[]> srcPair = PolygonMeasure.CreateMeasureData(vs, isLoop);
        List<Vector3> dtvs = new List<Vector3>();
        dtvs.AddRange(vs);
        dtvs[s0] = m0;
        dtvs[s1] = m1;
        List<Vector3[]> dstPair = PolygonMeasure.CreateMeasureData(dtvs, isLoop);
        Color c = Database.measureLineColor;
        pm.MeasureLineLength(srcPair, s0, c);
        if (ipre != -1)
        {
            pm.MeasureLineLength(dstPair, ipre, c);
            pm.MeasureLineAngle(dtvs, s0, ipre, s1, c);
        }
        if (inext != -1)
        {
            pm.MeasureLineLength(dstPair, s1, c);
            pm.MeasureLineAngle(dtvs, s1, inext, s0, c);
        }
    }
    /// <summary>
    /// 显示点测量信息
    /// </summary>
    /// <param name="i0">点索引</param>
    /// <param name="ipre">前一个点索引</param>
    /// <param name="inext">后一个点索引</param>
    /// <param name="move">点异动后移动到的位置</param>
    public void ShowPointMeasure(int i0, int ipre, int inext, Vector3 move)
    {
        pm.Clear();
        // Both adjoining lengths use the moved copy. The angle needs both neighbours, so an end
        // point of an open outline shows lengths only.
        List<Vector3[]> srcPair = PolygonMeasure.CreateMeasureData(vs, isLoop);
        List<Vector3> dtvs = new List<Vector3>();
        dtvs.AddRange(vs);
        dtvs[i0] = move;
        List<Vector3[]> dstPair = PolygonMeasure.CreateMeasureData(dtvs, isLoop);
        Color c = Database.measureLineColor;
        if (ipre != -1)
        {
            pm.MeasureLineLength(dstPair, ipre, c);
        }
        if (inext != -1)
        {
            pm.MeasureLineLength(dstPair, i0, c);
        }
        if (ipre != -1 && inext != -1)
        {
            pm.MeasureLineAngle(dtvs, i0, ipre, inext, c);
        }
    }
    /// <summary>
    /// 显示门窗测量信息
    /// </summary>
    /// <param name="foot">门窗在线上的投影</param>
    /// <param name="v0"></param>
    /// <param name="v1"></param>
    public void ShowHoleMeasure(Vector3 foot, Vector3 v0, Vector3 v1)
    {
        // The open path v0, foot, v1 yields two lengths, one from each wall end to the hole's
        // projection.
        List<Vector3> vsToMesure = new List<Vector3>();
        vsToMesure.Add(v0);
        vsToMesure.Add(foot);
        vsToMesure.Add(v1);
        pm.Clear();
        pm.MeasureLineLength(PolygonMeasure.CreateMeasureData(vsToMesure, false), vsToMesure, false);
    }
    /// <summary>
    /// 保存数据
    /// </summary>
    public void ReBuildHole(int id, float rate, int index0, int index1)
    {
        // Only the first hole with this id is updated; the rebuild runs even when none matches.
        foreach (var a in holes)
        {
            if (a.id == id)
            {
                a.rate = rate;
                a.index0 = index0;
                a.index1 = index1;
                break;
            }
        }
        ReBuild(null, ElementType.None);
    }
    //=================楼梯洞洞的处理==============
    public void ReBuildStairs(int id, Vector3 pos, float angle)
    {
        ReBuildStairs(id, pos, angle, ElementType.None, 0);
    }

    public Polygon ReBuildStairs(int id, Vector3 pos, float angle, ElementType holdSelectType, int holdId)
    {
        // A zero offset or a zero angle leaves that part unchanged, and angles add up in
        // rectRotation.
        foreach (var a in stairsData)
        {
            if (a.objId == id)
            {
                if (pos != Vector3.zero) {
                    Vector3 center = (Vector3)a.floorRect.center + pos;
                    a.floorRect.center = center;
                }
                if (angle != 0) {
                    a.rectRotation += angle;
                }
                break;
            }
        }
        // Passing the held selection lets the recreated stairs object be selected again; shared
        // borders are not rechecked.
        ReBuild(null, ElementType.None, false, null, holdSelectType, holdId);
        return this;
    }
    //==========标签数据处理===========
    public void ReBuildLabel(int id, Vector3 pos)
    {
        // pos is an offset added to the label's position, not a new position.
        foreach (var a in labelData)
        {
            if (a.objId == id)
            {
                a.position += pos;
                break;
            }
        }
        ReBuild(null, ElementType.None, false, null);
    }

    public void RecordHold(ElementType holdSelectType, int holdId)
    {
        // Reset first, so a hold type other than stairs, or an id that is not found, leaves -1 and
        // nothing is reselected.
        holdArrIndex = -1;
        switch (holdSelectType)
        {
            case ElementType.StairsHole:
                if (stairsObjs != null)
                {
                    for (int i = 0; i < stairsObjs.Count; i++)
                    {
                        if (stairsObjs[i].GetInstanceID() == holdId)
                        {
                            holdArrIndex = i;
                            break;
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 清除所有子物体
    /// </summary>
    public void ClearAllGameObjects()
    {
        // The lists are emptied after their objects are destroyed, so this needs the lists created
        // by the full constructor.
        draw.Clear();
        foreach (GameObject g in stairsObjs)
        {
            GameObject.DestroyImmediate(g);
        }
        stairsObjs.Clear();
        foreach (GameObject g in labelObjs)
        {
            GameObject.DestroyImmediate(g);
        }
        labelObjs.Clear();
        foreach (GameObject g in postObjs)
        {
            GameObject.DestroyImmediate(g);
        }
        postObjs.Clear();

    }
    /// <summary>
    /// 清除所有物体以及根节点
    /// </summary>
    public void ClearAllGameObjects(bool containRoot)
    {
        ClearAllGameObjects();
        // Also destroys the root and clears measurements, which removes this polygon from the
        // scene.
        if (containRoot)
            GameObject.DestroyImmediate(GetRoot);
        pm.Clear();
    }
    /// <summary>
    /// at minimum ,triangle represent polygon
    /// delete point need to detect 
    /// </summary>
    /// <param name="index"></param>
    public void RemovePoint(int index, out int subvsIndex, out int subvsElementIndex)
    {
        // Holes touching the removed vertex are dropped first. Indices of the other holes are not
        // shifted here, because ReBuild finds them again by position.
        List<int> si = new List<int>();

        si.Add(index);
        RemoveHole(si);
        subvsIndex = -1;
        subvsElementIndex = -1;
        if (subvs != null)
        {
            for (int i = 0; i < subvs.Count; i++)
            {
                // List.IndexOf compares exactly, so the vertex is removed only from the first
                // sub-region holding the identical value; the out values let a caller put it back
                // with AddSubvsPoint.
                int index0 = subvs[i].IndexOf(vs[index]);
                if (index0 >= 0)
                {
                    subvs[i].Remove(vs[index]);
                    subvsIndex = i;
                    subvsElementIndex = index0;
                    break;
                }
            }
        }
        vs.RemoveAt(index);

        ReBuild(null, ElementType.None);
    }
    /// <summary>
    /// insert point to segment 
    /// </summary>
    public void AddPoint(Vector3 v, int index0, int index1, int subvsIndex, int subvsElementIndex)
    {
        // The new point takes position index1, pushing the old index1 and all later points up by
        // one.
        vs.Insert(index1, v);

        ReAdjustDoorWindowPos(index1, v, "insert");

        AddSubvsPoint(subvsIndex, subvsElementIndex, v);

        ReBuild(null, ElementType.None);
    }

    public void AddSubvsPoint(int subvsIndex, int subvsElementIndex, Vector3 v)
    {
        // A -1 for either index, a null subvs or an out-of-range region skips the insert.
        if (subvsIndex != -1 && subvsElementIndex != -1 && subvs != null && subvs.Count > subvsIndex)
        {
            subvs[subvsIndex].Insert(subvsElementIndex, v);
        }
    }
    /// <summary>
    /// 添加边（插入点）
    /// 插入点后处理洞位置变化问题
    /// </summary>
    /// <param name="insertPos"></param>
    /// <param name="num"></param>
    public void AdjustHoleByInsertPoints(int insertPos, int num)
    {
        // Any hole whose index1 is beyond insertPos shifts both indices by num. For example,
        // insertPos 2 and num 3 turn a hole on 3-4 into 6-7, while a hole on 1-2 stays.
        if (insertPos == -1 || num == 0 || holes.Count == 0)
        {
            return;
        }

        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = isLoop;
        foreach (var hd in holes)
        {
            if (hd.index1 > insertPos)
            {
                hd.index0 += num;
                hd.index1 += num;
            }
        }
    }

    /// <summary>
    /// 添加边（批量插入点）
    /// </summary>
    /// <param name="vvs"></param>
    /// <param name="index0"></param>
    /// <param name="index1"></param>
    public void AddPoints(Vector3[] vvs, int index0, int index1)
    {
        // Points go in right after index0 in array order, so index0 1 and two points fill
        // positions 2 and 3. Holes, sub-regions and objects are not touched.
        for (int i = 0; i < vvs.Length; i++)
        {
            vs.Insert(index0 + 1 + i, vvs[i]);
        }
    }

    public void AddLine(Vector3 v0, Vector3 v1, int index0, int index1)
    {
        // Both points land before the old index0. With index0 2 and index1 3, v0 goes to 2 and v1
        // to 3, giving old1, v0, v1, old2; each AddPoint rebuilds.
        AddPoint(v0, index0 - 1, index0, -1, -1);
        AddPoint(v1, index0, index1, -1, -1);
    }
    //移动点p时重定位门窗位置
    void ReAdjustDoorWindowPos(int index, Vector3 p, string type)
    {
        // After hole indices are shifted for the insert, a hole whose ends are now two steps apart
        // sat on the split wall and stays with the part holding its centre. For a wall (0,0)-(4,0)
        // with rate 0.25 and a new point at (2,0), the point's fraction 0.5 exceeds 0.25, so
        // index1 moves back to the new point, and over (0,0)-(2,0) the centre (1,0) gives rate
        // 0.5.
        LoopData ld = new LoopData(vs.Count);
        if (type == "insert")
        {
            ld.Insert(index);
            foreach (var hd in holes)
            {
                hd.index0 = ld.GetInsertIndex(hd.index0);
                hd.index1 = ld.GetInsertIndex(hd.index1);
                if (ld.DistanceForward(hd.index0, hd.index1) == 2)
                {
                    float p0 = (p - hd.v0).magnitude / (hd.v1 - hd.v0).magnitude;
                    if (p0 > hd.rate)
                    {
                        hd.index1--;
                    }
                    else
                    {
                        hd.index0++;
                    }
                    hd.rate = (vs[hd.index0] - hd.center).magnitude / (vs[hd.index0] - vs[hd.index1]).magnitude;
                }
            }
        }
        else if (type == "delete")
        {
        }
    }
    /// <summary>
    /// 改变线段长度
    /// type:
    /// 0:两边变化，线段中心位置不变
    /// 1:移动德尔塔x，线段末点不变
    /// 2:移动德尔塔x，线段始点不变
    /// </summary>
    /// <param name="vis"></param>
    /// <param name="len"></param>
    /// <param name="type"></param>
    /// <param name="p"></param>
    /// <param name="newvis"></param>
    /// <returns></returns>
    public VectorIndex[] ChangeSegLength(VectorIndex[] vis, float len, int type, out Polygon p, out VectorIndex[] newvis)
    {
        // dir runs from the first given vertex to the second, and delta is the required change.
        // Asking 6 for a 4-long segment gives delta 2, which type 0 splits into 1 per end, type 1
        // applies to the start and type 2 to the end.
        int i0 = vis[0].index;
        int i1 = vis[1].index;
        Vector3 dir = vs[vis[1].index] - vs[vis[0].index];
        float delta = len - dir.magnitude;
        dir.Normalize();
        // Copies of the input are returned for undo; the input array itself gets the new positions
        // and is passed to ReBuild.
        VectorIndex[] srcvis = new VectorIndex[vis.Length];
        srcvis[0] = vis[0].Copy();
        srcvis[1] = vis[1].Copy();
        // Changes of 0.0001 or less do nothing and yield null for the result and both out values.
        if (Mathf.Abs(delta) > 0.0001f)
        {
            if (type == 1)
            {
                vis[0].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[0].index], -dir, delta);
            }
            else if (type == 2)
            {
                vis[1].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[1].index], dir, delta);
            }
            else
            {
                delta = delta / 2.0f;
                vis[0].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[0].index], -dir, delta);
                vis[1].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[1].index], dir, delta);
            }
            ReBuild(vis, ElementType.None);
            p = this;
            newvis = new VectorIndex[2] { new VectorIndex(vs[i0], i0), new VectorIndex(vs[i1], i1) };
            return srcvis;
        }
        p = null;
        newvis = null;
        return null;
    }

    //===============================
    public void RemoveStairs(int objId)
    {
        StairsData sdd = null;
        // Removes the first stairs entry with this object id, then rebuilds without a
        // shared-border check even when nothing matched.
        foreach (var a in stairsData)
        {
            if (a.objId == objId)
            {
                sdd = a;
                break;
            }
        }
        if (sdd != null)
        {
            stairsData.Remove(sdd);
        }
        ReBuild(null, ElementType.None, false, null);
    }
    //================删除标签================
    public void RemoveLabel(int objId)
    {
        // Same pattern as RemoveStairs, for labels.
        LabelData ldd = null;
        foreach (var a in labelData)
        {
            if (a.objId == objId)
            {
                ldd = a;
                break;
            }
        }
        if (ldd != null)
        {
            labelData.Remove(ldd);
        }
        ReBuild(null, ElementType.None, false, null);
    }
    /// <summary>
    /// 删除直线
    /// </summary>
    /// <param name="index0"></param>
    /// <param name="index1"></param>
    public void RemoveLine(int index0, int index1)
    {
        // Holes on either point go first. The outline is then rebuilt as a new list without the
        // two points, and sub-regions are left as they are.
        List<int> si = new List<int>();
        si.Add(index0);
        si.Add(index1);
        RemoveHole(si);
        List<Vector3> rvs = new List<Vector3>();
        for (int i = 0; i < vs.Count; i++)
        {
            if (i != index0 && i != index1)
            {
                rvs.Add(vs[i]);
            }
        }
        vs = rvs;
        ReBuild(null, ElementType.None);
    }

    private void RemoveHole(List<int> indexs)
    {
        if (holes != null)
        {
            // Matches are collected first and removed afterwards, because removing inside the loop
            // would change the list being walked.
            List<HoleData> lvd = new List<HoleData>();
            for (int i = 0; i < holes.Count; i++)
            {
                if (indexs.Contains(holes[i].index0) || indexs.Contains(holes[i].index1))
                {
                    lvd.Add(holes[i]);
                }
            }
            foreach (var b in lvd)
            {
                holes.Remove(b);
            }
        }
    }
    /// <summary>
    /// 删除门窗
    /// </summary>
    /// <param name="id"></param>
    public void RemoveDoorWindow(int id)
    {
        // Every hole with the id is removed; nothing is rebuilt when holes is null.
        if (holes != null)
        {
            List<HoleData> lhd = new List<HoleData>();
            foreach (var a in holes)
            {
                if (a.id == id)
                {
                    lhd.Add(a);
                }
            }
            foreach (var b in lhd)
            {
                holes.Remove(b);
            }
            ReBuild(null, ElementType.None);
        }
    }
    /// <summary>
    /// 删除所有门窗
    /// </summary>
    public void RemoveAllDoorWindow()
    {
        // No rebuild here: the existing door and window objects stay until the next ReBuild.
        holes.Clear();
    }
    /// <summary>
    /// 游戏物体生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="type"></param>
    /// <param name="mesh"></param>
    /// <param name="mat"></param>
    /// <returns></returns>
    GameObject CreateGameObject(string name, ElementType type, Mesh mesh, Material mat, VectorIndex[] vis, float zOffset)
    {
        // MeshFilter and MeshCollider share one mesh, so picking matches what is drawn. The z
        // offset is applied before parenting, and setting the parent keeps world position, so the
        // offset stays in world space.
        GameObject gameObject = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(ElementController));
        gameObject.GetComponent<MeshFilter>().sharedMesh = gameObject.GetComponent<MeshCollider>().sharedMesh = mesh;
        gameObject.GetComponent<MeshRenderer>().sharedMaterial = mat;
        gameObject.layer = LayerMask.NameToLayer(LayerName.BlockPickLayer.ToString());
        gameObject.transform.position += Vector3.forward * zOffset;
        gameObject.transform.parent = GetRoot.transform;
        ElementController ec = gameObject.GetComponent<ElementController>();
        ec.polyController = this;
        ec.type = type;
        ec.camera = camera;
        ec.vis = vis;
        ec.rootID = id;
        return gameObject;
    }

    Vector2[] GetUV(Vector3[] vertices)
    {
        // Maps vertex x and y to fractions of the screen size; x 480 on a 960-wide screen gives u
        // 0.5.
        float width = Screen.width;
        float height = Screen.height;
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(vertices[i].x / width, vertices[i].y / height);
        }
        return uvs;
    }

    /// <summary>
    /// next node in poly
    /// </summary>
    /// <param name="cur"></param>
    /// <returns></returns>
    public int GetNextIndex(int cur)
    {
        // With 4 points, index 3 wraps to 0 on a closed outline and gives -1 on an open one.
        return cur + 1 > (vs.Count - 1) ? isLoop ? 0 : -1 : cur + 1;
    }
    /// <summary>
    /// pre node in poly
    /// </summary>
    /// <param name="cur"></param>
    /// <returns></returns>
    public int GetPreIndex(int cur)
    {
        // With 4 points, index 0 wraps to 3 on a closed outline and gives -1 on an open one.
        return cur - 1 < 0 ? isLoop ? vs.Count - 1 : -1 : cur - 1;
    }
    /// <summary>
    /// create door,save data
    /// </summary>
    /// <param name="rate"></param>
    /// <param name="index0"></param>
    /// <param name="index1"></param>
    /// <param name="dir"></param>
    /// <returns></returns>
    public HoleData CreateDoorData(float rate, int index0, int index1, DoorDirction dir, DoorWindowProperty dwp)
    {
        // The hole is added and drawn at once without a full rebuild. Its centre and opening
        // points follow the same rule ReBuild uses, so the next rebuild reproduces them.
        HoleData hd = new HoleData();
        hd.rate = rate;
        hd.index0 = index0;
        hd.index1 = index1;
        hd.width = dwp.width;
        hd.height = dwp.height;
        hd.rise = dwp.rise;
        hd.doorDirction = dwp.dirction;
        hd.type = HoleType.Door;
        hd.v0 = vs[hd.index0];
        hd.v1 = vs[hd.index1];
        hd.center = Vector3.Lerp(hd.v0, hd.v1, rate);
        hd.holeP0 = HomeTypeCore.Utility.MovePointAlongDir(hd.center, hd.v0 - hd.v1, hd.width * 0.5f);
        hd.holeP1 = HomeTypeCore.Utility.MovePointAlongDir(hd.center, hd.v1 - hd.v0, hd.width * 0.5f);
        hd.modelurl = dwp.modelurl;
        hd.mid = dwp.mid;
        hd.maturls = dwp.maturls;
        hd.mnames = dwp.mnames;
        hd.animType = dwp.animType;
        hd.setLayer = dwp.setLayer;
        hd.iconMatResource = dwp.iconMatResource;
        holes.Add(hd);
        CreateDoorObj(hd, hd.v0, hd.v1);
        return hd;
    }
    /// <summary>
    /// create window,save data
    /// </summary>
    /// <param name="rate"></param>
    /// <param name="index0"></param>
    /// <param name="index1"></param>
    /// <param name="dir"></param>
    /// <returns></returns>
    public HoleData CreateWindowData(float rate, int index0, int index1, DoorDirction dir, DoorWindowProperty dwp)
    {
        // Same steps as CreateDoorData, but typed and drawn as a window.
        HoleData hd = new HoleData();
        hd.rate = rate;
        hd.index0 = index0;
        hd.index1 = index1;
        hd.width = dwp.width;
        hd.height = dwp.height;
        hd.rise = dwp.rise;
        hd.doorDirction = dwp.dirction;
        hd.type = HoleType.Window;
        hd.v0 = vs[hd.index0];
        hd.v1 = vs[hd.index1];
        hd.center = Vector3.Lerp(hd.v0, hd.v1, rate);
        hd.holeP0 = HomeTypeCore.Utility.MovePointAlongDir(hd.center, hd.v0 - hd.v1, hd.width * 0.5f);
        hd.holeP1 = HomeTypeCore.Utility.MovePointAlongDir(hd.center, hd.v1 - hd.v0, hd.width * 0.5f);
        hd.modelurl = dwp.modelurl;
        hd.mid = dwp.mid;
        hd.maturls = dwp.maturls;
        hd.mnames = dwp.mnames;
        hd.animType = dwp.animType;
        hd.setLayer = dwp.setLayer;
        hd.iconMatResource = dwp.iconMatResource;
        holes.Add(hd);
        CreateWindowObj(hd, hd.v0, hd.v1);
        return hd;
    }

    /// <summary>
    /// 楼梯洞洞，每10厘米一个点
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="dwp"></param>
    public void CreateStairsData(Rect rect, DoorWindowProperty dwp)
    {
        // The icon keeps the four rectangle corners, while the hole outline comes from
        // GetStairsHole with the division setting; floor and ceiling share that array.
        if (stairsData == null)
            stairsData = new List<StairsData>();
        ///---------------构造洞轮廓------------------///
        Vector3[] vvs = new Vector3[4];
        vvs[0] = new Vector3(rect.xMin, rect.yMin, 0);
        vvs[1] = new Vector3(rect.xMin, rect.yMax, 0);
        vvs[2] = new Vector3(rect.xMax, rect.yMax, 0);
        vvs[3] = new Vector3(rect.xMax, rect.yMin, 0);
        StairsData sd = new StairsData();
        sd.drawIcon = Utility.CopyVectorList(vvs).ToArray();
        vvs = StairsData.GetStairsHole(dwp.stairsType, rect, dwp.holeRadius, Database.stairsHoledivision).ToArray();
        sd.floorRect = rect;
        sd.floorHole = vvs;
        sd.ceilingHole = vvs;
        sd.iconMatResource = dwp.iconMatResource;
        sd.stepMid = dwp.mid;
        sd.stepWidth = dwp.width;
        sd.stepHeight = dwp.height;
        sd.stepLength = dwp.length;
        sd.stepRise = dwp.rise;
        sd.stepModelurl = dwp.modelurl;
        sd.baseMid = dwp.mid2;
        sd.baseWidth = dwp.width2;
        sd.baseHeight = dwp.height2;
        sd.baseLength = dwp.length2;
        sd.baseRise = dwp.rise2;
        sd.baseModelurl = dwp.modelurl2;
        sd.fenceMid = dwp.mid3;
        sd.fenceWidth = dwp.width3;
        sd.fenceHeight = dwp.height3;
        sd.fenceLength = dwp.length3;
        sd.fenceRise = dwp.rise3;
        sd.fenceModelurl = dwp.modelurl3;
        sd.tilingNum = dwp.tilingNum;
        sd.setLayer = LayerName.RoomDesignBuildLayer0;
        Quaternion rota = Quaternion.AngleAxis(90, Vector3.right);
        if (dwp.stairsType == StairsType.L)
        {
            sd.worldCenter = rota * ((sd.drawIcon[0] + sd.drawIcon[3]) / 2); //UI提示用的编辑模型
        }
        else if (dwp.stairsType == StairsType.I)
        {
            sd.worldCenter = rota * ((sd.drawIcon[0] + sd.drawIcon[2]) / 2);
        }
        sd.worldRotation = Quaternion.identity;
        sd.roatateAngle = dwp.roatateAngle;
        sd.holeRadius = dwp.holeRadius;
        //----------------end 构造洞轮廓----------------//
        sd.type = dwp.stairsType;
        stairsData.Add(sd);
        CreateStairsObj(sd);


    }

    void CreateStairsObj(StairsData sd)
    {
        //----------------创建楼梯----------------------//
        draw.DrawStairs(sd);
    }

    /// <summary>
    /// 标签特殊数据
    /// </summary>
    /// <param name="mouse"></param>
    /// <param name="mid"></param>
    /// <param name="faceId"></param>
    public void CreateLabelData(Vector3 mouse, string mid, int faceId)
    {
        if (labelData == null)
            labelData = new List<LabelData>();
        LabelData ld = new LabelData();
        ld.associateFaceId = faceId;
        // int.Parse throws on an mid that is not a whole number; the same text also picks the
        // material "Materials/Label_" + mid.
        ld.id = int.Parse(mid);
        ld.size = new Vector2(0.845f, 0.806f); //根据背景图片宽高比计算
        ld.position = mouse;
        ld.iconMatResource = "Materials/Label_" + mid;
        labelData.Add(ld);
        CreateLabelObj(ld);
        Debug.Log(mouse);
    }

    void CreateLabelObj(LabelData ld)
    {
        Mesh mesh = new Mesh();
        // The four UV entries fit only a four-point mesh, so this relies on SpreadCubeFromPoint
        // returning four points.
        mesh.vertices = Utility.SpreadCubeFromPoint(ld.position, ld.size);
        mesh.triangles = PolyToTriangles.TriangulateIndex(mesh.vertices, null);
        Vector2[] uv = new Vector2[4];
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(0, 1);
        uv[2] = new Vector2(1, 1);
        uv[3] = new Vector2(1, 0);
        mesh.uv = uv;
        GameObject labelObj = CreateGameObject("Label_" + id, ElementType.Label, mesh, Resources.Load(ld.iconMatResource) as Material, null, 0);
        // The object id changes on every rebuild; ReBuildLabel and RemoveLabel search by the
        // current one.
        ld.objId = labelObj.GetInstanceID();
        labelObjs.Add(labelObj);
        ElementController ec = labelObj.GetComponent<ElementController>();
        ec.ld = ld;
    }
    /// <summary>
    /// show or hide label
    /// </summary>
    /// <param name="value"></param>
    public void OnShowLabel(bool value)
    {
        // Only toggles existing objects; labels recreated by the next ReBuild start active again.
        foreach (var a in labelObjs)
        {
            a.SetActive(value);
        }
    }

    public void CreatePostData(DoorWindowProperty dwp)
    {
        // Dispatches on the post type.
        if (dwp.postType == PostType.Rectangle)
        {
            CreatePostData_Rectangle(dwp);
        }
        if (dwp.postType == PostType.Circle)
        {
            CreatePostData_Circular(dwp);
        }
    }
    /// <summary>
    /// create Post ,record base 
    /// </summary>
    /// <param name="dwp"></param>
    public void CreatePostData_Rectangle(DoorWindowProperty dwp)
    {
        // Records the post with its rectangle centre as world centre and draws its floor quad at
        // once.
        if (postData == null)
            postData = new List<PostData>();
        PostData pd = new PostData();
        pd.floorRect = dwp.drawRect;
        pd.width = dwp.width;
        pd.height = dwp.height;
        pd.length = dwp.length;
        pd.rise = dwp.rise;
        pd.worldCenter = dwp.drawRect.center;
        pd.worldRotation = Quaternion.identity;
        pd.iconMatResource = dwp.iconMatResource;
        pd.url = dwp.modelurl;

        Rect rect = pd.floorRect;
        Vector3[] vvs = new Vector3[4];
        vvs[0] = new Vector3(rect.xMin, rect.yMin, 0);
        vvs[1] = new Vector3(rect.xMin, rect.yMax, 0);
        vvs[2] = new Vector3(rect.xMax, rect.yMax, 0);
        vvs[3] = new Vector3(rect.xMax, rect.yMin, 0);
        postData.Add(pd);
        CreatePostObj(pd);
    }
    /// <summary>
    /// 柱子，圆柱
    /// </summary>
    /// <param name="dwp"></param>
    public void CreatePostData_Circular(DoorWindowProperty dwp)
    {
    }

    /// <summary>
    /// create Post data
    /// </summary>
    /// <param name="pd"></param>
    void CreatePostObj(PostData pd)
    {
        // Draws the post's floor rectangle as a textured quad with the corner order used for
        // stairs.
        Rect rect = pd.floorRect;
        Vector3[] vvs = new Vector3[4];
        vvs[0] = new Vector3(rect.xMin, rect.yMin, 0);
        vvs[1] = new Vector3(rect.xMin, rect.yMax, 0);
        vvs[2] = new Vector3(rect.xMax, rect.yMax, 0);
        vvs[3] = new Vector3(rect.xMax, rect.yMin, 0);
        Vector2[] uv = new Vector2[4];
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(0, 1);
        uv[2] = new Vector2(1, 1);
        uv[3] = new Vector2(1, 0);
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] { vvs[0], vvs[1], vvs[2], vvs[3] };
        mesh.triangles = PolyToTriangles.TriangulateIndex(mesh.vertices, null);
        mesh.uv = uv;
        GameObject postObj = CreateGameObject("Post_" + id, ElementType.Post, mesh, Resources.Load(pd.iconMatResource) as Material, null, 0);
        pd.objId = postObj.GetInstanceID();
        postObjs.Add(postObj);
        ElementController ec = postObj.GetComponent<ElementController>();
        ec.pd = pd;
    }

    void CreatePostObjWWW()
    {
        if (pd.postType == PostType.Rectangle)
        {

        }
    }
    /// <summary>
    /// create post obj
    /// </summary>
    void CreatePostObj()
    {
        // A post polygon draws from pd.postVs, and the four UV entries require exactly four points
        // there.
        Vector2[] uv = new Vector2[4];
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(0, 1);
        uv[2] = new Vector2(1, 1);
        uv[3] = new Vector2(1, 0);
        Mesh mesh = new Mesh();
        mesh.vertices = pd.postVs.ToArray();
        mesh.triangles = PolyToTriangles.TriangulateIndex(mesh.vertices, null);
        mesh.uv = uv;
        GameObject postObj = CreateGameObject("Post_" + id, ElementType.Post, mesh, Resources.Load(pd.iconMatResource) as Material, null, 0);
        pd.objId = postObj.GetInstanceID();
        postObjs.Add(postObj);
        ElementController ec = postObj.GetComponent<ElementController>();
        ec.pd = pd;
    }
    /// <summary>
    /// 异动时删除子区域
    /// </summary>
    public void DeleteSubvs()
    {
        // Sub-regions are discarded when their point total no longer equals the outline's; regions
        // of 3 and 4 points against 8 outline points set subvs to null.
        int totalLen = 0;
        if (subvs == null)
        {
            return;
        }
        else
        {
            foreach (List<Vector3> a in subvs)
            {
                totalLen += a.Count;
            }
            if (totalLen != vsLen)
            {
                subvs = null;
            }
        }
    }

    public void ChangeSubvs(Vector3 offset)
    {
        // Shifts every sub-region point by the same offset; nothing happens without sub-regions.
        if (subvs == null)
        {
            return;
        }
        foreach (List<Vector3> ss in subvs)
        {
            for (int i = 0; i < ss.Count; i++)
            {
                ss[i] += offset;
            }
        }
    }

    public void ChangeDivideWalls(Vector3 offset)
    {
        // Shifts the whole outline and runs a default ReBuild, which also checks shared borders.
        for (int i = 0; i < vs.Count; i++)
        {
            vs[i] += offset;
        }
        ReBuild(null, ElementType.None);
    }

    public void ChangeSubvs(Vector3 from, Vector3 to)
    {
        if (subvs == null)
        {
            return;
        }
        // In each sub-region only the first point within 0.01 of from is replaced, so a vertex
        // shared by two regions moves in both.
        foreach (List<Vector3> ss in subvs)
        {
            for (int i = 0; i < ss.Count; i++)
            {
                if ((ss[i] - from).magnitude < 0.01f)
                {
                    ss[i] = to;
                    break;
                }
            }
        }
    }

    public void Changeb(Vector3 from, Vector3 to)
    {
    }

    /// <summary>
    /// 判断节点是否为端点，不是闭合折线图
    /// </summary>
    /// <returns></returns>
    public int IsSxtremePoint(VectorIndex[] vis)
    {
        // Returns 0 for closed outlines and inner points, -1 for the first point and 1 for the
        // last of an open outline; only vis[0] is read.
        if (isLoop)
        {
            return 0;
        }
        if (vis[0].index == 0)
        {
            return -1;
        }
        if (vis[0].index == vsLen - 1)
        {
            return 1;
        }
        return 0;
    }

    public void SetStartPoint(int start, bool isLoop)
    {
        // Rotates the points so start comes first, always wrapping, so 5 points with start 2
        // become 2, 3, 4, 0, 1. Hole indices are left to ReBuild's position matching.
        this.isLoop = isLoop;
        Debug.Log(start);
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = true;
        List<Vector3> newvs = new List<Vector3>();
        int next = start;
        for (int i = 0; i < vs.Count; i++)
        {
            newvs.Add(vs[next]);
            next = ld.NextNode(next);
        }
        vs = newvs;
        ReBuild(null, ElementType.None);
    }

    public void SetVisibility(int layer)
    {
        // Shows the root only on its own floor.
        if (layer == buildLayer)
        {
            GetRoot.SetActive(true);
        }
        else
        {
            GetRoot.SetActive(false);
        }
    }

    public static Polygon CopyData(Polygon p)
    {
        // Light copy holding only the point and sub-region lists.
        Polygon c = new Polygon();
        c.vs = Utility.CopyVectorList(p.vs);
        if (p.subvs != null)
            c.subvs = Utility.CopyVectorList(p.subvs);
        return c;
    }

    public static Polygon Copy(Polygon p)
    {
        // Copies to the next floor and builds its objects.
        return Copy(p, true, true);
    }

    public static Polygon Copy(Polygon p, bool create, bool autoLayerPlus)
    {
        // The new polygon shares the source's camera and measure objects. The floor passed here is
        // overwritten below, and homeHeight comes from the source floor's height.
        Polygon c = new Polygon(p.camera, p.measureValueText, p.measureValueTextAngle, p.measureContainer, string.Empty, p.buildLayer + 1);
        c.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.layerHeights[p.buildLayer], Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);
        c.vs = Utility.CopyVectorList(p.vs);
        c.subvs = Utility.CopyVectorList(p.subvs);
        c.balconyFaceVS = Utility.CopyVectorList(p.balconyFaceVS);
        c.subvsColor = Utility.CopyColorList(p.subvsColor);
        c.md5 = HomeTypeCore.Utility.MD5Encrypt(Time.time.ToString());

        c.isLoop = p.isLoop;
        c.isBalcony = p.isBalcony;
        c.isPost = p.isPost;

        // Post, hidden-segment pairs, labels, stairs and holes go into new objects field by field;
        // labels carry only material, id, position and size.
        if (p.pd != null)
        {
            c.pd = new PostData();
            c.pd.floorRect = p.pd.floorRect;
            c.pd.height = p.pd.height;
            c.pd.iconMatResource = p.pd.iconMatResource;
            c.pd.length = p.pd.length;
            c.pd.mid = p.pd.mid;
            c.pd.modelurl = p.pd.modelurl;
            c.pd.objId = p.pd.objId;
            c.pd.postVs = Utility.CopyVectorList(p.pd.postVs);
            c.pd.rectRotation = p.pd.rectRotation;
            c.pd.rise = p.pd.rise;
            c.pd.setLayer = p.pd.setLayer;
            c.pd.url = p.pd.url;
            c.pd.width = p.pd.width;
            c.pd.worldCenter = p.pd.worldCenter;
            c.pd.worldRotation = p.pd.worldRotation;
            c.pd.postType = p.pd.postType;
            c.pd.radius = p.pd.radius;
        }

        if (p.balconyVsIndex != null)
        {
            c.balconyVsIndex = new List<int[]>();
            foreach (var a in p.balconyVsIndex)
            {
                c.balconyVsIndex.Add(new int[a.Length]);
                for (int i = 0; i < a.Length; i++)
                {
                    c.balconyVsIndex[c.balconyVsIndex.Count - 1][i] = a[i];
                }
            }
        }

        if (p.labelData != null)
        {
            c.labelData = new List<LabelData>();
            foreach (var a in p.labelData)
            {
                LabelData ld = new LabelData();
                ld.iconMatResource = a.iconMatResource;
                ld.id = a.id;
                ld.position = a.position;
                ld.size = a.size;
                c.labelData.Add(ld);
            }
        }

        if (p.stairsData != null)
        {
            c.stairsData = StairsData.CopyList(p.stairsData);
        }

        if (p.holes != null)
        {
            c.holes = new List<HoleData>();
            foreach (var a in p.holes)
            {
                HoleData hd = new HoleData();
                hd.animType = a.animType;
                hd.center = a.center;
                hd.doorDirction = a.doorDirction;
                hd.height = a.height;
                hd.holeP0 = a.holeP0;
                hd.holeP1 = a.holeP1;
                hd.iconMatResource = a.iconMatResource;
                hd.setLayer = a.setLayer;
                hd.mnames = a.mnames;
                hd.maturls = a.maturls;
                hd.modelurl = a.modelurl;
                hd.q = a.q;
                hd.quad = a.quad;
                hd.rate = a.rate;
                hd.type = a.type;
                hd.v0 = a.v0;
                hd.v1 = a.v1;
                hd.width = a.width;
                hd.worldCenter = a.worldCenter;
                hd.worldRotation = a.worldRotation;
                hd.index0 = a.index0;
                hd.index1 = a.index1;
                hd.mid = a.mid;
                hd.rise = a.rise;
                hd.type = a.type;
                hd.ceilingIndex = a.ceilingIndex;
                hd.ceilingSkyWindowHoles = Utility.CopyVectorList(a.ceilingSkyWindowHoles);
                if (a.ws != null) //异形窗不赋值
                {
                    hd.ws = new WindowShape();
                    hd.ws.circleCentre = a.ws.circleCentre;
                }
                c.holes.Add(hd);
            }
        }

        // The material, height, staggered and divide-wall lists are assigned directly, so the copy
        // and the source share those lists.
        c.defaultLight = p.defaultLight;
        c.faceObjMat = p.faceObjMat;
        c.faceSubObjsMat = p.faceSubObjsMat;
        c.balconyfaceObjMat = p.balconyfaceObjMat;
        c.wallInnerObjsMat = p.wallInnerObjsMat;
        c.wallOutterObjsMat = p.wallOutterObjsMat;
        c.wallLineObjsMat = p.wallLineObjsMat;
        c.wallLineOutsideObjsMat = p.wallLineOutsideObjsMat;
        c.wallLineOtherObjsMat = p.wallLineOtherObjsMat;

        c.wallLineHeights = p.wallLineHeights;
        c.wallLineHeightsOutside = p.wallLineHeightsOutside;
        c.wallLineHeightsOther = p.wallLineHeightsOther;

        // autoLayerPlus decides whether the copy lands one floor up, and the layer height resets
        // to the default.
        c.buildLayer = p.buildLayer + (autoLayerPlus ? 1 : 0);
        c.layerHeight = Database.defaultLayerHeight;
        c.faceObjMatMid = p.faceObjMatMid;
        c.faceSubObjsMatMid = p.faceSubObjsMatMid;
        c.balconyfaceObjMatMid = p.balconyfaceObjMatMid;
        c.wallInnerObjsMatMid = p.wallInnerObjsMatMid;
        c.wallOutterObjsMatMid = p.wallOutterObjsMatMid;
        c.wallLineObjsMatMid = p.wallLineObjsMatMid;
        c.wallLineOutsideObjsMatMid = p.wallLineOutsideObjsMatMid;
        c.wallLineOtherObjsMatMid = p.wallLineOtherObjsMatMid;

        c.isStaggered = p.isStaggered;
        c.staggeredHeight = p.staggeredHeight;
        c.isSubStaggered = p.isSubStaggered;
        c.subStaggeredHeight = p.subStaggeredHeight;
        c.divideWallsVs = p.divideWallsVs;

        if (create)
        {
            // Built without a shared-border check.
            c.ReBuild(null, ElementType.None, false, null);
        }
        return c;
    }

    public static void CopyData(Polygon from, Polygon to)
    {
        // Overwrites to with from's data but keeps to's draw helper, id and objects; used for
        // snapshots such as initPolygon, and unlike Copy it also carries divideWallIds and
        // rootmat.
        to.vs = Utility.CopyVectorList(from.vs);
        to.subvs = Utility.CopyVectorList(from.subvs);
        to.balconyFaceVS = Utility.CopyVectorList(from.balconyFaceVS);
        to.subvsColor = Utility.CopyColorList(from.subvsColor);
        to.md5 = HomeTypeCore.Utility.MD5Encrypt(Time.time.ToString());
        to.divideWallIds = Utility.CopyIntList(from.divideWallIds);
        to.isLoop = from.isLoop;
        to.isBalcony = from.isBalcony;
        to.isPost = from.isPost;

        if (from.pd != null)
        {
            to.pd = new PostData();
            to.pd.floorRect = from.pd.floorRect;
            to.pd.height = from.pd.height;
            to.pd.iconMatResource = from.pd.iconMatResource;
            to.pd.length = from.pd.length;
            to.pd.mid = from.pd.mid;
            to.pd.modelurl = from.pd.modelurl;
            to.pd.objId = from.pd.objId;
            to.pd.postVs = Utility.CopyVectorList(from.pd.postVs);
            to.pd.rectRotation = from.pd.rectRotation;
            to.pd.rise = from.pd.rise;
            to.pd.setLayer = from.pd.setLayer;
            to.pd.url = from.pd.url;
            to.pd.width = from.pd.width;
            to.pd.worldCenter = from.pd.worldCenter;
            to.pd.worldRotation = from.pd.worldRotation;
            to.pd.postType = from.pd.postType;
            to.pd.radius = from.pd.radius;
        }

        if (from.balconyVsIndex != null)
        {
            to.balconyVsIndex = new List<int[]>();
            foreach (var a in from.balconyVsIndex)
            {
                to.balconyVsIndex.Add(new int[a.Length]);
                for (int i = 0; i < a.Length; i++)
                {
                    to.balconyVsIndex[to.balconyVsIndex.Count - 1][i] = a[i];
                }
            }
        }

        if (from.labelData != null)
        {
            to.labelData = new List<LabelData>();
            foreach (var a in from.labelData)
            {
                LabelData ld = new LabelData();
                ld.iconMatResource = a.iconMatResource;
                ld.id = a.id;
                ld.position = a.position;
                ld.size = a.size;
                to.labelData.Add(ld);
            }
        }

        if (from.stairsData != null)
        {
            to.stairsData = StairsData.CopyList(from.stairsData);
        }

        if (from.holes != null)
        {
            to.holes = new List<HoleData>();
            foreach (var a in from.holes)
            {
                HoleData hd = new HoleData();
                hd.animType = a.animType;
                hd.center = a.center;
                hd.doorDirction = a.doorDirction;
                hd.height = a.height;
                hd.holeP0 = a.holeP0;
                hd.holeP1 = a.holeP1;
                hd.iconMatResource = a.iconMatResource;
                hd.setLayer = a.setLayer;
                hd.mnames = a.mnames;
                hd.maturls = a.maturls;
                hd.modelurl = a.modelurl;
                hd.q = a.q;
                hd.quad = a.quad;
                hd.rate = a.rate;
                hd.type = a.type;
                hd.v0 = a.v0;
                hd.v1 = a.v1;
                hd.width = a.width;
                hd.worldCenter = a.worldCenter;
                hd.worldRotation = a.worldRotation;
                hd.index0 = a.index0;
                hd.index1 = a.index1;
                hd.mid = a.mid;
                hd.rise = a.rise;
                hd.type = a.type;
                hd.ceilingIndex = a.ceilingIndex;
                hd.ceilingSkyWindowHoles = Utility.CopyVectorList(a.ceilingSkyWindowHoles);
                if (a.ws != null) //异形窗不赋值
                {
                    hd.ws = new WindowShape();
                    hd.ws.circleCentre = a.ws.circleCentre;
                }
                to.holes.Add(hd);
            }
        }

        // As in Copy, these lists are shared with from; floor and layer height are copied
        // unchanged.
        to.defaultLight = from.defaultLight;
        to.faceObjMat = from.faceObjMat;
        to.faceSubObjsMat = from.faceSubObjsMat;
        to.balconyfaceObjMat = from.balconyfaceObjMat;
        to.wallInnerObjsMat = from.wallInnerObjsMat;
        to.wallOutterObjsMat = from.wallOutterObjsMat;
        to.wallLineObjsMat = from.wallLineObjsMat;
        to.wallLineOutsideObjsMat = from.wallLineOutsideObjsMat;
        to.wallLineOtherObjsMat = from.wallLineOtherObjsMat;

        to.wallLineHeights = from.wallLineHeights;
        to.wallLineHeightsOutside = from.wallLineHeightsOutside;
        to.wallLineHeightsOther = from.wallLineHeightsOther;
        to.buildLayer = from.buildLayer;
        to.layerHeight = from.layerHeight;
        to.faceObjMatMid = from.faceObjMatMid;
        to.faceSubObjsMatMid = from.faceSubObjsMatMid;
        to.balconyfaceObjMatMid = from.balconyfaceObjMatMid;
        to.wallInnerObjsMatMid = from.wallInnerObjsMatMid;
        to.wallOutterObjsMatMid = from.wallOutterObjsMatMid;
        to.wallLineObjsMatMid = from.wallLineObjsMatMid;
        to.wallLineOutsideObjsMatMid = from.wallLineOutsideObjsMatMid;
        to.wallLineOtherObjsMatMid = from.wallLineOtherObjsMatMid;

        to.isStaggered = from.isStaggered;
        to.staggeredHeight = from.staggeredHeight;
        to.isSubStaggered = from.isSubStaggered;
        to.subStaggeredHeight = from.subStaggeredHeight;
        to.divideWallsVs = from.divideWallsVs;
        to.rootmat = from.rootmat;

    }

    /// <summary>
    /// 更改多边行删除门窗，平台，柱子
    /// </summary>
    /// <param name="newvs"></param>
    public void DeleteHolesWhenChange(List<Vector3> newvs)
    {
        // A hole survives only when both stored ends are found in newvs, they are neighbours on
        // the closed loop, and the opening fits; a 1.2-wide opening on a 1.0 segment is removed.
        LoopData ld = new LoopData(newvs.Count);
        ld.isLoop = true;
        List<HoleData> rmh = new List<HoleData>();
        /*---------------门窗------------------*/
        foreach (var hd in holes)
        {
            int id0 = Utility.AboutIndexOf(newvs, hd.v0);
            int id1 = Utility.AboutIndexOf(newvs, hd.v1);
            if (id0 >= 0 && id1 >= 0)
            {
                int preid = ld.PreNode(id0);
                int nextid = ld.NextNode(id0);
                if (id1 == preid || id1 == nextid)
                {
                    float seglen = Vector3.Magnitude(newvs[id0] - newvs[id1]);
                    float holelen = Vector3.Magnitude(hd.holeP0 - hd.holeP1);
                    if (holelen > (seglen))
                    {
                        rmh.Add(hd);
                    }
                }
                else
                {
                    rmh.Add(hd);
                }
            }
            else
            {
                rmh.Add(hd);
            }
        }
        foreach (var hd in rmh)
        {
            holes.Remove(hd);
        }
    }

    /// <summary>
    /// 二分
    /// </summary>
    public void AnalyseVS(List<Polygon> polys)
    {
        // Maps each outline point to the sub-regions isInSub reports it in; subvs must not be
        // null.
        Dictionary<Vector3, List<int>> dic = new Dictionary<Vector3, List<int>>();
        for (int i = 0; i < vs.Count; i++)
        {
            for (int j = 0; j < subvs.Count; j++)
            {
                bool isIn = Utility.isInSub(vs[i], subvs[j]);
                if (isIn)
                {
                    if (dic.ContainsKey(vs[i]))
                    {
                        dic[vs[i]].Add(j);
                    }
                    else
                    {
                        List<int> index = new List<int>();
                        index.Add(j);
                        dic.Add(vs[i], index);
                    }
                }
            }
        }
        List<Vector3> kvs = new List<Vector3>();
        foreach (var keypair in dic)
        {
            kvs.Add(keypair.Key);
        }
        List<Vector3> vsToDivide = new List<Vector3>();
        LoopData ld = new LoopData(kvs.Count);
        ld.isLoop = true;
        // A point in exactly two sub-regions is emitted twice, first with the z of the previous
        // key's first region, then with the z of the next key's first region, for example z 0 then
        // z 0.3. Other points are emitted once with the z of their own first region.
        for (int i = 0; i < kvs.Count; i++)
        {
            int preid = ld.PreNode(i);
            int nextid = ld.NextNode(i);
            if (dic[kvs[i]].Count == 2)
            {
                float loz = subvs[dic[kvs[preid]][0]][0].z;
                float roz = subvs[dic[kvs[nextid]][0]][0].z;
                Vector3 v0l = kvs[i];
                Vector3 v0r = kvs[i];
                v0l.z = loz;
                v0r.z = roz;
                vsToDivide.Add(v0l);
                vsToDivide.Add(v0r);
            }
            else
            {
                Vector3 v0 = kvs[i];//图纸其他点z高度
                v0.z = subvs[dic[kvs[i]][0]][0].z;
                vsToDivide.Add(v0);
            }
        }
        // The outline is replaced by the divided points, and the divide-wall polygons then get
        // their wall info.
        vs = Utility.CopyVectorList(vsToDivide);
        SetSingleWallDifference(polys);
    }
    /// <summary>
    /// 设置薄边相关数据
    /// </summary>
    void SetSingleWallDifference(List<Polygon> polys)
    {
        foreach (int id in this.divideWallIds)
        {
            Polygon p = Utility.FindPolygonById(polys, id);
            // Only open divide-wall polygons get the info; closed ones are skipped.
            if (p != null && !p.isLoop)
            {
                p.swi = new SingleWallInfo();
                p.swi.leftLandline = 0f;
                p.swi.rightLandline = 0.6f;//临时右线条大小是0.6m
            }
        }
    }
}
