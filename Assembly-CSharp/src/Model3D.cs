/*
 * Turns one floor-plan outline (vs, optionally split into subvs) into meshes under a root
 * GameObject, and rebuilds parts of them when holes or skirting heights change. CreateDatas is the
 * entry point: it sets layerOffset and the wall height and builds a ProfileLine. It then either
 * hands off to CreatePost or creates floors, walls, hole gaps, wall tops, ceilings, skirting, end
 * caps and roofs in that order, mostly through PL_ModelDraw, which is given this instance.
 * Skirting paths keyed by segment index are stored while walls are built, so walls must come
 * before skirting. Edits move root to the origin, delete only the affected named objects, rebuild
 * them and restore layerOffset.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using HomeTypeCore;
using System;
using PolygonClassLibrary;


/// <summary>
/// 户型模型3D类
/// 输入顶点集合 vertexs
/// </summary>
public class Model3D
{
    #region field
    /// <summary>
    /// 绘制处理器，为了更加解耦合，将绘制 墙+面 的工作交给此对象处理
    /// 数据类+绘制处理类 = Model3D模型3D类
    /// </summary>
    private PL_ModelDraw draw;

    /// <summary>
    /// Outline points in the drawing plane. x and y are the floor plan and negative z is height,
    /// which the quarter turn in CreateGameObject maps to world up. Hole data indexes this list by
    /// segment pair (index0, index1).
    /// </summary>
    public List<Vector3> vs;
    /// <summary>
    /// Sub-region outlines. When null, CreateDatas, CreateCeiling and CreateFaceObj treat vs as the
    /// only region.
    /// </summary>
    public List<List<Vector3>> subvs;
    public List<Color> subvsColor;


    /// <summary>
    /// Ordered [from, to] index pairs. CheckSegmentIsHide matches them exactly, and a post outer
    /// wall on a matching segment gets "hide_" in its name and is deactivated.
    /// </summary>
    public List<int[]> balconyVsIndex;
    public List<Vector3> balconyFaceVS;

    /// <summary>
    /// Whether the outline is closed. It is passed to LoopData and ProfileLine, and its text form
    /// ("True" or "False") prefixes every object name; MoveSkyWindow relies on that when it looks
    /// up "True_ceilingSub_".
    /// </summary>
    public bool isLoop;
    public bool isBalcony;
    public bool isPost;

    /// <summary>
    /// Point the camera looks at when CreateDatas finishes; it is moved from the plan plane to XZ
    /// first.
    /// </summary>
    public Vector3 gc;
    public List<Segment> commBorders;

    //点集合转化到平面上之后的集合，不可更改
    public List<Vector3> xzvs;

    /// <summary>
    /// Offset outlines and corner arrays derived from vs. CreateDatas creates it and every later
    /// rebuild reuses it, so no edit method can run before CreateDatas.
    /// </summary>
    public ProfileLine baseLine;
    public GLDrawLine glDrawLine;

    /// <summary>
    /// Every door, window, ceiling hole and sky window of this model. Edits find entries by lpmd5,
    /// and wall builders find them by segment index pair.
    /// </summary>
    public List<HoleData> holes;

    /// <summary>
    /// For posts, the union of all outer wall bounds, computed at the end of CreateWall_Outer_Post.
    /// </summary>
    public Bounds renderBounds;
    /// <summary>
    /// Recreated by CreateFaceObj on every floor build and passed to DrawFloors, together with
    /// floorAreas, to be filled.
    /// </summary>
    public List<Bounds> floorBounds;
    //房子的所有地板的面积
    public List<float> floorAreas;

    //多房间时顶端的摄像机
    private Camera camera;


    //根物体将自身这个物体作为父物体
    public GameObject root;

    public List<GameObject> faceObjSubs;

    /// <summary>
    /// Ceiling objects that CeilingDeleteAndRebuid destroys before it draws the ceilings again.
    /// </summary>
    public List<GameObject> ceilingObjSubs;

    public List<GameObject> innerWallObjs;
    public List<GameObject> outerWallObjs;
    public List<GameObject> lineWallObjs;

    public List<Vector3[]> holeVrayLights;

    public List<Bounds> outWallBounds;
    /// <summary>
    /// Maps each outer wall object of a closed outline to the first normal of its mesh, transformed
    /// by the object's matrix. The entry must be removed while the object still exists, because the
    /// object is the key.
    /// </summary>
    public Dictionary<GameObject, Vector3> outWallNormals;

    public List<Vector3> lightPos;



    #region 材质相关
    /// <summary>
    /// Set by SetMaterials and used by CreateGameObject, so SetMaterials has to run before
    /// CreateDatas or the created objects get null materials.
    /// </summary>
    private Material floorMat;
    private Material innerWallMat;
    private Material outerWallMat;
    private Material ceilingMat;
    public int id;
    public int rootId;

    public string faceObjMat;
    public string balconyfaceObjMat;
    public List<string> faceSubObjsMat;
    public List<string> wallInnerObjsMat;
    /// <summary>
    /// Per-segment material names for outer walls, parallel to wallOutterObjsMatMid. A non-circle
    /// post registers a pair only when both lists hold a non-null entry at that segment index.
    /// </summary>
    public List<string> wallOutterObjsMat;
    public List<string> wallLineObjsMat;
    public List<string> wallLineOutsideObjsMat;
    public List<string> wallLineOtherObjsMat;

    public string faceObjMatMid;
    public string balconyfaceObjMatMid;
    public List<string> faceSubObjsMatMid;
    public List<string> wallInnerObjsMatMid;
    public List<string> wallOutterObjsMatMid;
    public List<string> wallLineObjsMatMid;
    public List<string> wallLineOutsideObjsMatMid;
    public List<string> wallLineOtherObjsMatMid; 
    #endregion

    //面边柜设置
    public List<float> wallLineHeights;
    /// <summary>
    /// Outer-side skirting heights. SetHeightData creates this list on first use with one default
    /// entry per lineWallObjs item.
    /// </summary>
    public List<float> wallLineHeightsOutside;
    /// <summary>
    /// Heights for the head and end lines of an open outline. SetHeightData creates exactly two
    /// entries.
    /// </summary>
    public List<float> wallLineHeightsOther;

    /// <summary>
    /// Skirting base paths keyed by segment index. The first and last points are the segment's
    /// corners, and the points between them are the floor-level points of door openings, in wall
    /// order. Dictionary.Add throws on a repeated key, so a segment's entry is removed before that
    /// segment is rebuilt.
    /// </summary>
    private Dictionary<int, List<Vector3>> flooringAngularLine;
    /// <summary>
    /// The same paths projected onto the more-shrunk offset line; the next field holds them on the
    /// shrunk line. The two are always passed together to CreateWallLine.
    /// </summary>
    private Dictionary<int, List<Vector3>> offsetFlooringAngularLine;
    private Dictionary<int, List<Vector3>> noOffsetFlooringAngularLine;

    private Dictionary<int, List<Vector3>> offsetFlooringAngularLine_outer;
    private Dictionary<int, List<Vector3>> noOffsetFlooringAngularLine_outer;
    /// <summary>
    /// Outer-side paths. The constructor always allocates this dictionary; CreateWall_Outer_Post
    /// fills it only for open outlines or posts.
    /// </summary>
    private Dictionary<int, List<Vector3>> flooringAngularLine_outer;
    /// <summary>
    /// Points for the head and end lines of an open outline, passed to CreateHeadEndWallLine.
    /// </summary>
    public List<Vector3> otherWalllineVs;
    public List<Vector3> otherWalllineVsSealRoof;

    /// <summary>
    /// 这个面是几层的面，0层依次向上
    /// 层偏移高度计算 sum ＝ Σ（m= 0） （n＜buildLayer） layerHeights［m］
    /// </summary>
    public int buildLayer;
    /// <summary>
    /// 设置层高
    /// </summary>
    public float layerHeight;
    /// <summary>
    /// 层相对偏移量
    /// </summary>
    public Vector3 layerOffset;

    /// <summary>
    /// 是否有错层
    /// </summary>
    public bool isStaggered;
    /// <summary>
    /// 错层高度
    /// </summary>
    public float staggeredHeight;
    /// <summary>
    /// 标记子区域是否有错层
    /// </summary>
    public List<bool> isSubStaggered;
    /// <summary>
    /// 错层子区域部分对应的层高
    /// </summary>
    public List<float> subStaggeredHeight;

    public List<List<Vector3>> divideWallsVs;

    /// <summary>
    /// Wall height used by this model. A value of 0 means unset, and CreateDatas then takes
    /// Database.layerHeights[buildLayer].
    /// </summary>
    public float forceLayerHeight;

    /// <summary>
    /// When set, CreateDatas adds the vertical strips built by CreateSttaggeredPlanes.
    /// </summary>
    public bool isCeilingSweep;
    public float hangInTheAirHeight;

    public SingleWallInfo swi;

    /// <summary>
    /// Computed in CreateDatas from vs, the regions, and the per-region staggered flags and
    /// heights.
    /// </summary>
    public Dictionary<string, float> staggeredLines;

    #region 天花板洞洞
    //洞洞的地板跟天花板模型
    public List<Vector3[]> floorHoles;
    /// <summary>
    /// When non-null, CreateDatas draws hole thickness and runs CreateFence. A non-empty list also
    /// sets ceilingHolesThickness from Database; otherwise the thickness is 0.
    /// </summary>
    public List<Vector3[]> ceilingHoles;

    //楼梯信息 ok
    public List<StairsData> stairsData;

    //标签信息 ok
    public List<LabelData> labelData;

    public List<PostData> postData;

    /// <summary>
    /// CreateDatas takes the post path only when isPost is set and this is non-null. CreatePost
    /// reads postType and radius from it.
    /// </summary>
    public PostData pd;
    #endregion

    //顶端闭合面是否为洞洞，就是入户门，第二个入口
    public bool isCeilingBorder = true;


    /// <summary>
    /// 入户门的贴图信息
    /// </summary>
    public List<Vector3[]> entryDoors = new List<Vector3[]>();
    #endregion


    /// <summary>
    /// 天花板封的洞洞的厚度
    /// </summary>
    public float ceilingHolesThickness;

    /// <summary>
    /// 圆柱每段的周长
    /// </summary>
    private float circularSLen;

    /// <summary>
    /// 测试用
    /// </summary>
    /// <param name="vs"></param>
    public Model3D(List<Vector3> vs)
    {
        // Sets only vs and xzvs. draw, root, camera and all lists stay null, so the build and edit
        // methods cannot run on an instance made this way.
        this.vs = vs;
        xzvs = ConvertPlaneToXZ(vs);
    }

    /// <summary>
    /// isLoop, isPost, isBalcony, subvs and pd are not parameters, so they keep their defaults
    /// until they are assigned, which must happen before CreateDatas.
    /// </summary>
    public Model3D(Camera camera, List<Vector3> vs, int id)
    {
        // The drawer receives this instance; the Create* helpers below delegate their mesh work to
        // it.
        draw = new PL_ModelDraw(this, id);
        this.camera = camera;
        this.id = id;

        // Every generated object is parented to this root, and the root's position carries the
        // layer offset.
        root = new GameObject("HomeRoot_" + id);

        glDrawLine = new GLDrawLine();

        this.vs = vs;
        // Computed once here; assigning vs later does not refresh it.
        xzvs = ConvertPlaneToXZ(vs);
        renderBounds = new Bounds();

        innerWallObjs = new List<GameObject>();
        outerWallObjs = new List<GameObject>();
        lineWallObjs = new List<GameObject>();
        outWallNormals = new Dictionary<GameObject, Vector3>();
        commBorders = new List<Segment>();
        holes = new List<HoleData>();



        flooringAngularLine = new Dictionary<int, List<Vector3>>();
        offsetFlooringAngularLine = new Dictionary<int, List<Vector3>>();
        noOffsetFlooringAngularLine = new Dictionary<int, List<Vector3>>();
        lightPos = new List<Vector3>();

        otherWalllineVs = new List<Vector3>();
        otherWalllineVsSealRoof = new List<Vector3>();

        faceObjSubs = new List<GameObject>();
        ceilingObjSubs = new List<GameObject>();

        holeVrayLights = new List<Vector3[]>();


        // Nothing has assigned isLoop yet, so it still holds false and this dictionary is always
        // allocated.
        if (!isLoop)
        {
            flooringAngularLine_outer = new Dictionary<int, List<Vector3>>();
        }


    }

    /// <summary>
    /// 为户型设置所有材质
    /// </summary>
    /// <param name="fm">地板材质</param>
    /// <param name="iw">内墙材质</param>
    /// <param name="ow">外墙材质</param>
    /// <param name="cm">顶面材质</param>
    public void SetMaterials(Material fm, Material iw, Material ow, Material cm)
    {
        floorMat = fm;
        innerWallMat = iw;
        outerWallMat = ow;
        ceilingMat = cm;
    }
    /// <summary>
    /// 根据构造方法中传入所构造的顶点集合，创建对应户型模型
    /// </summary>
    public void CreatePost()
    {
        // Both branches build the same parts. CreateWall_Inner_Post fills flooringAngularLine,
        // which the skirting step reads. The circle branch also sets circularSLen, which
        // GetUV(vertices, index) uses to shift U on each outer segment. For example, radius 0.5
        // with 16 subdivisions gives 2π·0.5/16 ≈ 0.196 per segment.
        if (pd.postType == PostType.Circle)
        {
            circularSLen = pd.radius * Mathf.PI * 2 / Database.postSubdivision;

            //1.创建内墙几何
            var innerPoints2 = CreateWall_Inner_Post(vs, baseLine, null);

            //2.创建外墙几何
            var outerPoints = CreateWall_Outer_Post(vs, baseLine, null);
            CreateCeiling_Post(vs);



            //3.用4个面创建踢脚线
            offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.moreOffsetPoints);
            // Posts get their skirting on the outside. Paths from flooringAngularLine are
            // projected onto the outward offset lines (moreOffsetPoints and offsetPoints) and
            // drawn with reverse set.
            noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.offsetPoints);
            CreateWallLine(0f, -Database.wallLineHeight, offsetFlooringAngularLine_outer, noOffsetFlooringAngularLine_outer, true, null);

        }
        else
        {
            //1.创建内墙几何
            var innerPoints = CreateWall_Inner_Post(vs, baseLine, null);

            //2.创建外墙几何
            var outerPoints = CreateWall_Outer_Post(vs, baseLine, null);

            CreateCeiling_Post(vs);

            offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.moreOffsetPoints);
            noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.offsetPoints);
            CreateWallLine(0f, -Database.wallLineHeight, offsetFlooringAngularLine_outer, noOffsetFlooringAngularLine_outer, true, null);
        }

        // Meshes are built around the origin; moving root afterwards lifts the whole post to its
        // layer.
        root.transform.position = layerOffset;
    }

    /// <summary>
    /// 为户型构造之传入的数据创建对应的3D网格数据
    /// </summary>
    public void CreateDatas()
    {
        // With no sub-regions, vs is the single region and the model's own staggered flag and
        // height are its values, so the three lists always have matching counts.
        List<List<Vector3>> vsubvs = subvs == null ? new List<List<Vector3>>() { vs } : subvs;
        List<bool> vsubsSaggared = subvs == null ? new List<bool>() { isStaggered } : isSubStaggered;
        List<float> vsubsSaggaredHeight = subvs == null ? new List<float>() { staggeredHeight } : subStaggeredHeight;

        staggeredLines = Utility.GetStaggeredLines(vs, vsubvs, vsubsSaggared, vsubsSaggaredHeight);


        if (ceilingHoles != null && ceilingHoles.Count > 0)
        {
            ceilingHolesThickness = Database.ceilingHolesThickness;
        }
        else
        {
            ceilingHolesThickness = 0;
        }

        // Vertical offset of this layer; it is applied to root at the very end.
        layerOffset = Utility.GetBuilderUpOffset(buildLayer, Database.layerHeights);

        if (forceLayerHeight == 0)
        {
            forceLayerHeight = Database.layerHeights[buildLayer];
        }


        if (isPost && pd != null)
        {
            // Posts get a ProfileLine with zero wall thickness and skip every step below.
            baseLine = new ProfileLine(vs, 0, Database.wallLineOffset, Database.ceilingBorder, forceLayerHeight, Database.homeBalconyHeight,isLoop);
            CreatePost();
            return;
        }
        else
        {
            baseLine = new ProfileLine(vs, Database.homeWallThick, Database.wallLineOffset, Database.ceilingBorder, forceLayerHeight, Database.homeBalconyHeight, isLoop);
        }

        //1.用CSG线段集合类生成地板
        if (vs.Count > 2 && !isBalcony && isLoop)
        {
            // A floor needs a closed, non-balcony outline with at least three points. Balconies
            // get their floor from balconyFaceVS with seal set.
            CreateFaceObj(vs, subvs, false);
        }

        if (isBalcony)
        {
            if (balconyFaceVS != null && balconyFaceVS.Count > 2)
                CreateFaceObj(balconyFaceVS, null, true);
        }

        // For each segment, the hole rectangles cut into that wall, with null for segments that
        // were filtered out. Both lists feed CreateWall_HolesLinkGaps, which builds the wall
        // pieces joining the inner and outer faces at each opening.
        List<List<Vector3[]>> innerPoints;
        List<List<Vector3[]>> outerPoints;


        if (isBalcony)
        {
            innerPoints = CreateWall_Inner_Balcony(vs, baseLine);
            outerPoints = CreateWall_Outer_Balcony(vs, baseLine);
        }
        else
        {
            innerPoints = CreateWall_Inner(vs, baseLine, null);
            outerPoints = CreateWall_Outer(vs, baseLine, null);
        }


        if (isBalcony)
        {
            CreateBalconyHandrail(vs, baseLine);
        }
        //4创建洞链接处墙体,内墙和外墙
        CreateWall_HolesLinkGaps(innerPoints, outerPoints);

        //2.创建外墙与墙顶端的封闭面
        if (isBalcony)
        {
            CreateWall_Border_Balcony(vs, baseLine);
        }
        else
        {
            CreateWall_Border(vs, baseLine);
        }

        //3.生成顶面
        if (vs.Count > 2 && isLoop)
        {
            // CreateCeiling draws subvs whenever it is set, whatever outline is passed.
            CreateCeiling(vs, null);
        }

        // Balconies also get a ceiling over balconyFaceVS.
        if (vs.Count > 2 && isBalcony)
        {
            CreateCeiling(balconyFaceVS, null);
        }

        if (ceilingHoles != null)
            CreateCeilingHolesThickness();


        if (ceilingHoles != null)
        {
            CreateFence();
        }

        #region 踢脚线
        // Inner skirting. Each stored path is projected onto the more-shrunk and the shrunk offset
        // lines, then drawn from floor level (z 0) up to the skirting height (negative z).
        offsetFlooringAngularLine = GetOffsetFlooringAngularLine(baseLine.moreShrinkOffsetPoints);
        noOffsetFlooringAngularLine = GetOffsetFlooringAngularLine(baseLine.shrinkOffsetPoints);
        CreateWallLine(0f, -Database.wallLineHeight, offsetFlooringAngularLine, noOffsetFlooringAngularLine, false, null);

        //墙装饰线创建，比如窗帘盒，隔墙扶手，暖气洞穴，过门石，不需要受踢脚线影响
        if (!isLoop)
        {
            // An open outline also gets outer skirting and the head and end lines.
            offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.moreOffsetPoints);
            noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.offsetPoints);
            CreateWallLine(0f, -Database.wallLineHeight, offsetFlooringAngularLine_outer, noOffsetFlooringAngularLine_outer, true, null);
            CreateHeadEndWallLine(otherWalllineVs, otherWalllineVsSealRoof);
        }
        #endregion


        // The ceiling border is skipped for balconies and when isCeilingBorder is cleared.
        if (isCeilingBorder && !isBalcony)
        {
            CreateCeilingBorder(baseLine.ceilingOffsetPoints, baseLine.shrinkOffsetPoints);
        }

        // Balconies and open outlines have two free ends, which CreateBreakWall_Balcony or
        // CreateBreakWall closes.
        if (isBalcony)
        {
            CreateBreakWall_Balcony(vs, baseLine);
        }
        else if (!isLoop)
        {
            CreateBreakWall(vs, baseLine);
        }

        if (isCeilingSweep)
        {
            CreateSttaggeredPlanes();
        }

        //5.生成户型上的房顶
        if (isLoop && Utility.IsCreateRoof(baseLine.roofPointOuter, buildLayer, id))
        {
            // A roof is drawn only for closed outlines, and only where Utility.IsCreateRoof agrees
            // for this layer and id.
            CreateRoof(baseLine.roofPointOuter);
        }

        if (isBalcony && Utility.IsCreateRoof(balconyFaceVS, buildLayer, id))
        {
            CreateRoof(balconyFaceVS);
        }

        // Each region may also get the underside for the layer above.
        foreach (var subPoints in vsubvs)
        {
            //6.生成下面的户型上面那层的户型的地板
            if (isLoop && Utility.IsCreateUnderRoof(subPoints, buildLayer, id))
            {
                CreateUnderRoof(subPoints);
            }
        }
        // camera must be non-null by this point; it is only assigned by the full constructor.
        camera.transform.LookAt(ConvertPlaneToXZ(gc));
        root.transform.position = layerOffset;
    }







    /// <summary>
    /// 根据错层高度创建错层中均分的区域
    /// </summary>
    void CreateSttaggeredPlanes()
    {
        // Strips span from Database.layerHeights[buildLayer] upward by forceLayerHeight. For
        // example, a start of 2.8 and a forceLayerHeight of 2.8 give strips from 2.8 to 5.6.
        float startHeight = Database.layerHeights[buildLayer];
        float endHeight = Database.layerHeights[buildLayer] + forceLayerHeight;

        // One quad per edge from point i to point i+1; no quad joins the last point back to the
        // first.
        for (int i = 0; i < vs.Count - 1; i++)
        {
            List<Vector3> quad = new List<Vector3>();
            quad.Add(vs[i] + new Vector3(0, 0, -startHeight));
            quad.Add(vs[i + 1] + new Vector3(0, 0, -startHeight));
            quad.Add(vs[i + 1] + new Vector3(0, 0, -endHeight));
            quad.Add(vs[i] + new Vector3(0, 0, -endHeight));

            // Reversing the corner order flips the winding, so the quad faces the other side.
            quad.Reverse();

            // Flattened to 2D so the quad can be triangulated and given UVs. The order is kept, so
            // the triangle indices match quad.
            List<Vector3> uv = GeometryLib.ChangePlane_XX(quad);

            Mesh mesh = new Mesh();
            mesh.vertices = quad.ToArray();
            mesh.triangles = GeometryLib.AnalyzeTriangle(uv.ToArray(), Database.deviation);
            mesh.uv = GetUV(uv.ToArray());
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            // CreateGameObject parents the strip under root; the returned reference is not needed.
            GameObject child = CreateGameObject(isLoop + "_ceilingSweep_" + i, ElementType.OuterWall, mesh, innerWallMat, null, 0);
        }
    }



    /// <summary>
    /// Moves the plan's y into z and drops the height. For example, (3, 4, -2) becomes (3, 0, 4).
    /// </summary>
    private Vector3 ConvertPlaneToXZ(Vector3 v)
    {
        v.z = v.y;
        v.y = 0;
        return v;
    }

    private List<Vector3> ConvertPlaneToXZ(List<Vector3> vs)
    {
        List<Vector3> newVs = new List<Vector3>();
        for (int i = 0; i < vs.Count; i++)
        {
            newVs.Add(ConvertPlaneToXZ(vs[i]));
        }
        return newVs;
    }


    /// <summary>
    /// 获取生成踢脚线的路径
    /// </summary>
    /// <param name="inner">内墙项目</param>
    /// <param name="index">墙面序号</param>
    public void GetFlooringAngularLine(List<Vector3> inner, int index)
    {
        // Walls pass their profile: indices 0 to 3 are the wall rectangle, and later points come
        // from hole outlines. Only points at z 0, such as the floor points door openings add, are
        // kept. They are reversed into wall order and framed by corner 0 and corner 3, giving one
        // base path per segment.
        List<Vector3> temp = new List<Vector3>();
        for (int i = 4; i < inner.Count; i++)
        {
            //踢脚线的Z坐标为0f,其他为-baseFloorHeight
            if (inner[i].z == 0)
            {
                temp.Add(inner[i]);
            }
        }
        temp.Reverse();
        temp.Insert(0, inner[0]);
        temp.Add(inner[3]);

        // Add throws if the index is already present; WallDeleteAndRebuid removes the key before
        // it rebuilds a segment.
        flooringAngularLine.Add(index, temp);
    }


    /// <summary>
    /// 根据内墙顶点生成内墙
    /// </summary>
    /// <param name="vs"></param>
    private List<List<Vector3[]>> CreateWall_Inner(List<Vector3> vs, ProfileLine baseline, List<int[]> only)
    {
        return draw.DrawInnerWalls(vs, baseline, only);
    }



    /// <summary>
    /// Builds one inner face per segment for posts and returns each segment's hole rectangles.
    /// Segments not listed in only get a null entry, so list positions still equal segment indices.
    /// </summary>
    private List<List<Vector3[]>> CreateWall_Inner_Post(List<Vector3> vs, ProfileLine baseline, List<int[]> only)
    {
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = isLoop;


        List<List<Vector3[]>> holeGaps = new List<List<Vector3[]>>();


        List<List<Vector3>> concaveCircles = new List<List<Vector3>>();

        for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
        {
            if (only != null)
            {
                bool contain = false;
                foreach (var pair in only)
                {
                    // A segment counts only when its ordered pair [i, next] appears in only.
                    if (pair[0] == i && pair[1] == ld.NextNode(i))
                    {
                        contain = true;
                        break;
                    }
                }

                if (!contain)
                {
                    holeGaps.Add(null);
                    continue;
                }
            }

            List<Vector3[]> holePoints = new List<Vector3[]>();
            List<Vector3> profile = new List<Vector3>();
            // The face outline starts from corners 3 and 2 of the segment in both
            // borderPolyVectors and borderPolyVectors_H. Hole contours are then appended to it.
            profile.Add(baseLine.borderPolyVectors[i][3]);
            profile.Add(baseLine.borderPolyVectors_H[i][3]);
            profile.Add(baseLine.borderPolyVectors_H[i][2]);
            profile.Add(baseLine.borderPolyVectors[i][2]);

            int next = ld.NextNode(i);

            List<HoleData> list = HoleData.FindByIndex(holes, i, next);
            if (list != null && list.Count > 0)
            {
                list.Reverse();

                foreach (var item in list)
                {
                    //窗户
                    if (item.type == HoleType.window || item.type == HoleType.level)
                    {
                        // Windows add their rectangle in reverse order (top-left first), so the
                        // opening winds opposite to the face around it.
                        Vector3[] points1 = HoleData.GetHolePoints(item, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2]);  //points1数据4点，依次左下，右下，右上，左上
                        profile.Add(points1[3]);
                        profile.Add(points1[2]);
                        profile.Add(points1[1]);
                        profile.Add(points1[0]);
                        holePoints.Add(points1);
                    }

                    //门,洞洞是4个点，内外两面的壁面，以及顶面
                    if (item.type == HoleType.door)
                    {
                        // A door is joined to the face outline through a floor point (z 0) below
                        // its top-left corner. The contour runs from that point up to the door,
                        // around its rectangle and back down, which turns the opening into a notch
                        // in one outline that a single triangulation handles.
                        Vector3[] points1 = HoleData.GetHolePoints(item, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2]);

                        Vector3 v3 = points1[3];
                        v3.z = 0;
                        profile.Add(v3);
                        profile.Add(points1[3]);
                        profile.Add(points1[2]);
                        profile.Add(points1[1]);
                        profile.Add(points1[0]);
                        profile.Add(points1[3]);
                        profile.Add(v3);
                        List<Vector3> vc = new List<Vector3>();
                        vc.AddRange(points1);
                        concaveCircles.Add(vc);
                        holePoints.Add(points1);
                    }
                    //挑空区域
                    if (item.type == HoleType.ceiling)
                    {
                        // Ceiling holes use the hole's own width and height when computing their
                        // rectangle.
                        Vector3[] points1 = HoleData.GetHolePoints(item, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2], item.width, item.height);
                        profile.Add(points1[3]);
                        profile.Add(points1[2]);
                        profile.Add(points1[1]);
                        profile.Add(points1[0]);
                        holePoints.Add(points1);
                    }
                }
            }

            holeGaps.Add(holePoints);
            // The order of profile is kept, so triangles computed on the flattened copy index the
            // 3D vertices directly.
            Vector3[] planarPoints1 = GeometryLib.ChangePlane_XX(profile).ToArray();
            for (int x = 0; x < concaveCircles.Count; x++)
            {
                concaveCircles[x] = GeometryLib.ChangePlane_XX(concaveCircles[x]);
            }
            Mesh m1 = new Mesh();

            m1.vertices = profile.ToArray();


            m1.triangles = GeometryLib.AnalyzeTriangle(planarPoints1, Database.deviation);

            m1.uv = GetUV(planarPoints1);
            m1.RecalculateBounds();
            m1.RecalculateNormals();

            string flag = string.Empty;
            if (CheckSegmentIsHide(i, next))
            {
                flag = "hide_";
            }

            //存储踢脚线最高的点
            List<Vector3> orderedProfile = new List<Vector3>();
            // Same skirting path as GetFlooringAngularLine builds, stored directly under the
            // segment index.
            for (int j = 4; j < profile.Count; j++)
            {
                //踢脚线的Z坐标为0f,其他为-baseFloorHeight
                if (profile[j].z == 0)
                {
                    orderedProfile.Add(profile[j]);
                }
            }
            orderedProfile.Reverse();
            orderedProfile.Insert(0, profile[0]);
            orderedProfile.Add(profile[3]);
            flooringAngularLine.Add(i, orderedProfile);
        }

        return holeGaps;
    }





    /// <summary>
    /// 创建阳台的扶栏
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="baseline"></param>
    void CreateBalconyHandrail(List<Vector3> vs, ProfileLine baseline)
    {
        draw.DrawBalconyHandrail(vs, baseline);
    }

    /// <summary>
    /// 创建阳台户型的内墙
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="baseline"></param>
    private List<List<Vector3[]>> CreateWall_Inner_Balcony(List<Vector3> vs, ProfileLine baseline)
    {
        return draw.DrawWallInnerBalcony(vs, baseline);
    }

    /// <summary>
    /// 返回带朝向的旋转
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="q"></param>
    /// <returns></returns>
    Quaternion AddRotationByDoorDirction(DoorDirction dir, Quaternion q)
    {
        // Tests the Back flag bit. When it is set, the rotation gets an extra half turn about Y;
        // other bits leave it unchanged.
        if ((dir & DoorDirction.Back) != 0)
        {
            q *= Quaternion.Euler(0, 180, 0);
        }
        return q;
    }







    /// <summary>
    /// 获取生成踢脚线的路径
    /// </summary>
    /// <param name="inner">内墙项目</param>
    /// <param name="index">墙面序号</param>
    public void GetFlooringAngularLineOuter(List<Vector3> inner, int index)
    {
        // Only open outlines and posts keep outer skirting paths; for closed non-post outlines the
        // call does nothing.
        if (!isLoop || isPost)
        {
            List<Vector3> temp = new List<Vector3>();
            for (int i = 4; i < inner.Count; i++)
            {
                //踢脚线的Z坐标为0f,其他为-baseFloorHeight
                if (inner[i].z == 0)
                {
                    temp.Add(inner[i]);
                }
            }
            temp.Reverse();
            temp.Insert(0, inner[0]);
            temp.Add(inner[3]);
            flooringAngularLine_outer.Add(index, temp);
        }
    }


    /// <summary>
    /// 根据内墙顶点生成外墙
    /// </summary>
    /// <param name="vs"></param>
    private List<List<Vector3[]>> CreateWall_Outer(List<Vector3> vs, ProfileLine baseline, List<int[]> only)
    {
        // outWallBounds is replaced with an empty list on every outer wall build, including
        // single-segment rebuilds.
        outWallBounds = new List<Bounds>();
        return draw.DrawOuterWalls(vs, baseline, only);
    }

    /// <summary>
    /// Same structure as the inner post builder, but on corners 1 and 0, the outside face. The hole
    /// list is not reversed here, and window and door points are added in forward order, opposite
    /// to the inner face.
    /// </summary>
    private List<List<Vector3[]>> CreateWall_Outer_Post(List<Vector3> vs, ProfileLine baseline, List<int[]> only)
    {
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = isLoop;
        List<List<Vector3[]>> holeGaps = new List<List<Vector3[]>>();
        outWallBounds = new List<Bounds>();
        for (int i = 0; i < vs.Count; i++)
        {
            #region 一面一面的创建外墙
            if (only != null)
            {
                bool contain = false;
                foreach (var pair in only)
                {
                    if (pair[0] == i && pair[1] == ld.NextNode(i))
                    {
                        contain = true;
                        break;
                    }
                }

                if (!contain)
                {
                    holeGaps.Add(null);
                    continue;
                }
            }

            List<Vector3[]> holePoints = new List<Vector3[]>();
            List<Vector3> profile = new List<Vector3>();
            profile.Add(baseLine.borderPolyVectors[i][1]);
            profile.Add(baseLine.borderPolyVectors_H[i][1]);
            profile.Add(baseLine.borderPolyVectors_H[i][0]);
            profile.Add(baseLine.borderPolyVectors[i][0]);

            int next = ld.NextNode(i);

            List<HoleData> list = HoleData.FindByIndex(holes, i, next);
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    //窗户
                    if (item.type == HoleType.window || item.type == HoleType.level)
                    {
                        Vector3[] points1 = HoleData.GetHolePoints(item, baseLine.borderPolyVectors[i][0], baseLine.borderPolyVectors[i][1]);
                        profile.Add(points1[0]);
                        profile.Add(points1[1]);
                        profile.Add(points1[2]);
                        profile.Add(points1[3]);
                        holePoints.Add(points1);
                    }

                    //门
                    if (item.type == HoleType.door)
                    {
                        Vector3[] points1 = HoleData.GetHolePoints(item, baseLine.borderPolyVectors[i][0], baseLine.borderPolyVectors[i][1]);

                        Vector3 v3 = points1[0];
                        v3.z = 0;

                        profile.Add(v3);
                        profile.Add(points1[0]);
                        profile.Add(points1[1]);
                        profile.Add(points1[2]);
                        profile.Add(points1[3]);
                        profile.Add(points1[0]);
                        profile.Add(v3);
                        holePoints.Add(points1);
                    }

                    //挑空区域
                    if (item.type == HoleType.ceiling)
                    {
                        // Ceiling holes are placed on the inner line and then pushed outward along
                        // the wall normal by Database.homeWallThick, so they land on this face.
                        Vector3[] points1 = HoleData.GetHolePoints(item, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2], item.width, item.height);

                        // The cross product of the segment direction with -forward lies in the
                        // plan plane, perpendicular to the segment.
                        Vector3 normal = Vector3.Cross((baseLine.borderPolyVectors[i][2] - baseLine.borderPolyVectors[i][3]), -UnityEngine.Vector3.forward);
                        points1[0] = points1[0].MovePointAlongDir(normal, Database.homeWallThick);
                        points1[1] = points1[1].MovePointAlongDir(normal, Database.homeWallThick);
                        points1[2] = points1[2].MovePointAlongDir(normal, Database.homeWallThick);
                        points1[3] = points1[3].MovePointAlongDir(normal, Database.homeWallThick);
                        profile.Add(points1[0]);
                        profile.Add(points1[1]);
                        profile.Add(points1[2]);
                        profile.Add(points1[3]);
                        holePoints.Add(points1);
                    }
                }
            }

            holeGaps.Add(holePoints);
            Mesh mesh = new Mesh();
            Vector3[] planarPoints1 = GeometryLib.ChangePlane_XX(profile).ToArray();

            mesh.vertices = profile.ToArray();
            mesh.triangles = GeometryLib.AnalyzeTriangle(planarPoints1, Database.deviation);
            // The index overload shifts U by i·circularSLen, so the texture continues around a
            // circular post. For other posts circularSLen stays 0 and the result matches the plain
            // overload.
            mesh.uv = GetUV(planarPoints1, i);
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();

            string flag = string.Empty;
            if (CheckSegmentIsHide(i, next))
            {
                flag = "hide_";
            }

            // Open outlines and posts use the inner wall material on this face as well.
            Material replace = outerWallMat;

            if (!isLoop || isPost)
            {
                replace = innerWallMat;
            }

            var go = CreateGameObject(isLoop + "_wall_outer_post_" + flag + i + "," + next, ElementType.OuterWall, mesh, replace, null, 0);

            if (CheckSegmentIsHide(i, next))
            {
                go.SetActive(false);
            }

            // Bounds are read from the renderer right after creation; hidden segments still count
            // toward them.
            outWallBounds.Add(go.renderer.bounds);
            if (CheckSegmentIsHide(i, next))
            {
                go.SetActive(false);
            }

            // A circle post registers one material name for every segment; other posts register
            // the per-segment name pair.
            if (pd.postType == PostType.Circle)
            {
                string commMid = Database.commHMModifer.GetMatString(wallOutterObjsMat);
                if (!string.IsNullOrEmpty(commMid))
                {
                    Database.commHMModifer.replaceMats.Add(go, commMid);
                }
            }
            else
            {
                if (wallOutterObjsMat != null && wallOutterObjsMat.Count > i && wallOutterObjsMat[i] != null
                    && wallOutterObjsMatMid != null && wallOutterObjsMatMid.Count > i && wallOutterObjsMatMid[i] != null)
                {
                    Database.commHMModifer.replaceMatsMid.Add(go, new List<string>() { wallOutterObjsMat[i], wallOutterObjsMatMid[i] });
                }
            }
            // Only closed outlines track outer wall objects and their normals.
            if (isLoop)
            {
                outerWallObjs.Add(go);

                #region [寻找 法线] 
                var go_matrix = go.transform.localToWorldMatrix;
                outWallNormals.Add(go, go_matrix.MultiplyPoint(mesh.normals[0]));
                #endregion
            }

            //存储 若为点集模式 或 尾部封闭模式
            if (!isLoop || isPost)
            {
                //存储踢脚线最高的点
                List<Vector3> orderedProfile = new List<Vector3>();
                for (int j = 4; j < profile.Count; j++)
                {
                    //踢脚线的Z坐标为0f,其他为-baseFloorHeight
                    if (profile[j].z == 0)
                    {
                        orderedProfile.Add(profile[j]);
                    }
                }
                orderedProfile.Reverse();
                orderedProfile.Insert(0, profile[0]);
                orderedProfile.Add(profile[3]);

                // Outer skirting path keyed by segment; Add throws if the key already exists. The
                // layer set next replaces the HoleLayer that CreateGameObject assigned.
                flooringAngularLine_outer.Add(i, orderedProfile);

                //外墙边静态标示
                go.layer = LayerMask.NameToLayer(LayerName.StaticLayer.ToString());

            }
            #endregion
        }

        //集合中只有一个墙面时直接设置为 renderBounds = outWallBounds[0];
        renderBounds = outWallBounds[0];
        // renderBounds starts as the first entry, so at least one segment must have been built.
        // Encapsulating that first entry again changes nothing.
        foreach (var item in outWallBounds)
        {
            renderBounds.Encapsulate(item);
        }

        return holeGaps;
    }


    private List<List<Vector3[]>> CreateWall_Outer_Balcony(List<Vector3> vs, ProfileLine baseline)
    {
        outWallBounds = new List<Bounds>();

        return draw.DrawWallOuterBalcony(vs, baseline);
    }

    /// <summary>
    /// 创建洞洞连接处墙体
    /// </summary>
    /// <param name="holeGaps_inner"></param>
    /// <param name="holeGaps_outer"></param>
    private void CreateWall_HolesLinkGaps(List<List<Vector3[]>> holeGaps_inner, List<List<Vector3[]>> holeGaps_outer)
    {
        draw.DrawHolesLinkGaps(holeGaps_inner, holeGaps_outer);
    }

    /// <summary>
    /// 根据内墙外墙的顶点生成墙顶
    /// </summary>
    /// <param name="vs"></param>
    private void CreateWall_Border(List<Vector3> vs, ProfileLine baseline)
    {
        draw.DrawWallBorder(vs, baseline);
    }

    private void CreateWall_Border_Balcony(List<Vector3> vs, ProfileLine baseline)
    {
        draw.DrawWallBorderBalcony(vs, baseline);
    }

    /// <summary>
    /// 基于点集生成顶面
    /// </summary>
    /// <param name="vs"></param>
    private void CreateCeiling_Post(List<Vector3> vs)
    {
        // Each point is lifted by forceLayerHeight (z minus the height) to form the ceiling of the
        // post.
        List<Vector3> pps = new List<Vector3>();

        foreach (var item in vs)
        {
            Vector3 v = item;
            v.z -= forceLayerHeight;
            pps.Add(v);
        }
        Vector3[] sps;
        int[] indexs;
        // The output vertices and indices become the mesh; a null index array leaves the mesh with
        // no triangles.
        PolygonOperation.ClipDifference(pps, null, out sps, out indexs);

        List<int> ints = new List<int>();
        if (indexs != null)
        {
            ints.AddRange(indexs);
        }


        Mesh mesh = new Mesh();
        mesh.vertices = sps;
        mesh.triangles = ints.ToArray();
        mesh.uv = GetUV(mesh.vertices);
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        var obj = CreateGameObject(isLoop + "_ceilingSub_", ElementType.Ceiling, mesh, ceilingMat, null, 0);
    }


    /// <summary>
    /// 基于点集生成顶面
    /// </summary>
    /// <param name="vs"></param>
    private void CreateCeiling(List<Vector3> vs, List<int> only)
    {
        // Ceiling regions are subvs when set; otherwise the passed outline alone.
        List<List<Vector3>> items = new List<List<Vector3>>();
        if (subvs != null)
        {
            items = subvs;
        }
        else
        {
            items.Add(vs);
        }


        draw.DrawCeiling(items, only);
    }

    private void CreateCeilingHolesThickness()
    {
        draw.DrawCeilingHolesThickness(ceilingHoles);
        draw.DrawCeilingHolesThicknessReality(ceilingHoles);
    }

    private void CreateFence()
    {
        // CreateDatas calls this whenever ceilingHoles is non-null, so stairsData must be non-null
        // in that case as well.
        foreach (var item in stairsData)
        {
            Rect vertexs = Utility.RectBulge(item.floorRect, 0.5f, 0.4f, 0);
        }
    }

    private void CreateBreakWall(List<Vector3> vs, ProfileLine baseline)
    {
        // Caps the two free ends of the run. The start of segment 0 is capped across corners 0 and
        // 3, and the end of the last segment across corners 2 and 1. Each cap spans from
        // borderPolyVectors to borderPolyVectors_H.
        int[] index = { 0, baseline.borderPolyVectors.Count - 1 };
        for (int i = 0; i < index.Length; i++)
        {
            List<Vector3> profile = new List<Vector3>();
            int index1 = index[i];
            if (i == 0)
            {
                profile.Add(baseline.borderPolyVectors[index1][0]);
                profile.Add(baseline.borderPolyVectors_H[index1][0]);
                profile.Add(baseline.borderPolyVectors_H[index1][3]);
                profile.Add(baseline.borderPolyVectors[index1][3]);
            }
            else
            {
                profile.Add(baseline.borderPolyVectors[index1][2]);
                profile.Add(baseline.borderPolyVectors_H[index1][2]);
                profile.Add(baseline.borderPolyVectors_H[index1][1]);
                profile.Add(baseline.borderPolyVectors[index1][1]);
            }

            Vector3[] sps = GeometryLib.ChangePlane_XX(profile).ToArray();
            Mesh mesh = new Mesh();
            mesh.vertices = profile.ToArray();
            // A four-point cap has no inner contours, so the triangulation gets a null hole list.
            mesh.triangles = PolyToTriangles.TriangulateIndex(sps, (List<Vector3[]>)null);
            mesh.uv = GetUV(sps);
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            CreateGameObject(isLoop + "_wall_break_" + i, ElementType.OuterWall, mesh, innerWallMat, null, 0);
        }
    }

    /// <summary>
    /// Same end caps as CreateBreakWall, but the upper edge comes from borderPolyVectors_Balcony.
    /// </summary>
    private void CreateBreakWall_Balcony(List<Vector3> vs, ProfileLine baseline)
    {
        int[] index = { 0, baseline.borderPolyVectors.Count - 1 };
        for (int i = 0; i < index.Length; i++)
        {
            List<Vector3> profile = new List<Vector3>();
            int index1 = index[i];
            if (i == 0)
            {
                profile.Add(baseline.borderPolyVectors[index1][0]);
                profile.Add(baseline.borderPolyVectors_Balcony[index1][0]);
                profile.Add(baseline.borderPolyVectors_Balcony[index1][3]);
                profile.Add(baseline.borderPolyVectors[index1][3]);
            }
            else
            {
                profile.Add(baseline.borderPolyVectors[index1][2]);
                profile.Add(baseline.borderPolyVectors_Balcony[index1][2]);
                profile.Add(baseline.borderPolyVectors_Balcony[index1][1]);
                profile.Add(baseline.borderPolyVectors[index1][1]);
            }

            Vector3[] sps = GeometryLib.ChangePlane_XX(profile).ToArray();
            Mesh mesh = new Mesh();
            mesh.vertices = profile.ToArray();
            mesh.triangles = PolyToTriangles.TriangulateIndex(sps, (List<Vector3[]>)null);
            mesh.uv = GetUV(sps);
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            CreateGameObject(isLoop + "_wall_break_" + i, ElementType.OuterWall, mesh, innerWallMat, null, 0);
        }
    }


    /// <summary>
    /// Writes straight into offsetFlooringAngularLine, using the more-shrunk offset points. The
    /// list overload below returns a new dictionary instead.
    /// </summary>
    private void GetOffsetFlooringAngularLine(ProfileLine baseline)
    {
        LoopData ld = new LoopData(baseline.moreShrinkOffsetPoints.Count);
        ld.isLoop = isLoop;


        foreach (var item in flooringAngularLine)
        {
            int curr = item.Key;
            int next = ld.NextNode(curr);
            if (next != -1)
            {
                Vector3 res1 = baseline.moreShrinkOffsetPoints[curr];
                Vector3 res2 = baseline.moreShrinkOffsetPoints[next];

                List<Vector3> gets = new List<Vector3>();
                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (i == 0)
                    {
                        gets.Add(res1);
                    }
                    else if (i == item.Value.Count - 1)
                    {
                        gets.Add(res2);
                    }
                    else
                    {
                        float rate;
                        gets.Add(GeometryLib.GetFootpoint(item.Value[i], res1, res2, out rate));
                    }
                }
                offsetFlooringAngularLine.Add(item.Key, gets);

            }
        }


    }

    /// <summary>
    /// Moves each stored skirting path onto an offset line. The ends become the segment's offset
    /// corners, and every middle point is replaced by its foot on the line between them. For
    /// example, [A, d1, d2, B] with offset points P and Q becomes [P, foot(d1), foot(d2), Q].
    /// Segments where NextNode returns -1 are skipped.
    /// </summary>
    private Dictionary<int, List<Vector3>> GetOffsetFlooringAngularLine(List<Vector3> offset)
    {
        LoopData ld = new LoopData(offset.Count);
        ld.isLoop = isLoop;


        Dictionary<int, List<Vector3>> output = new Dictionary<int, List<Vector3>>();
        foreach (var item in flooringAngularLine)
        {
            int curr = item.Key;
            int next = ld.NextNode(curr);
            if (next != -1)
            {
                Vector3 res1 = offset[curr];
                Vector3 res2 = offset[next];

                List<Vector3> gets = new List<Vector3>();
                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (i == 0)
                    {
                        gets.Add(res1);
                    }
                    else if (i == item.Value.Count - 1)
                    {
                        gets.Add(res2);
                    }
                    else
                    {
                        float rate;
                        gets.Add(GeometryLib.GetFootpoint(item.Value[i], res1, res2, out rate));
                    }
                }
                output.Add(item.Key, gets);
            }
        }
        return output;
    }


    /// <summary>
    /// zFrom 0 is floor level and zTo is minus the skirting height. reverse is set for outer-side
    /// lines, and only limits drawing to the listed segments.
    /// </summary>
    private void CreateWallLine(float zFrom, float zTo, Dictionary<int, List<Vector3>> offset, Dictionary<int, List<Vector3>> NoOffset, bool reverse, List<int[]> only)
    {
        draw.DrawWallLine(zFrom, zTo, offset, NoOffset, reverse, only);
    }

    private void CreateHeadEndWallLine(List<Vector3> wvs, List<Vector3> wvsSealRoof)
    {
        draw.DrawHeadEndWallLine(wvs, wvsSealRoof);
    }

    private void CreateCeilingBorder(List<Vector3> ceilingOffset, List<Vector3> shrinkOffset)
    {
        draw.DrawCeilingBorder(ceilingOffset, shrinkOffset);
    }

    private void CreateRoof(List<Vector3> outer)
    {
        draw.DrawRoof(outer);
    }

    private void CreateUnderRoof(List<Vector3> outer)
    {
        draw.DrawUnderRoof(outer);
    }

    private void CreateFaceObj(List<Vector3> vs, List<List<Vector3>> subvs, bool seal)
    {
        // Copies are made so that AddStaggeredHeight cannot alter vs or subvs.
        List<List<Vector3>> items = new List<List<Vector3>>();
        if (subvs != null)
        {
            //传递的事指针地址看，如果生成地板视图有被删除的点这里还是会保留
            items.AddRange(Utility.CopyVectorList(subvs));
        }
        else
        {
            items.Add(Utility.CopyVectorList(vs));
        }


        //子区域的错层部分处理
        for (int i = 0; i < items.Count; i++)
        {
            // Region i takes its staggered flag and height from index i of isSubStaggered and
            // subStaggeredHeight.
            items[i] = Utility.AddStaggeredHeight(items[i], isSubStaggered, subStaggeredHeight, i);
        }

        // Both lists are recreated and passed to DrawFloors to collect the floors' bounds and
        // areas.
        floorBounds = new List<Bounds>();
        floorAreas = new List<float>();
        draw.DrawFloors(items, floorHoles, floorBounds, floorAreas,seal);

    }

    private Mesh CreateMesh(Vector3[] nvs, int[] ts)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = nvs;
        mesh.triangles = ts;
        // The normals set here are replaced by RecalculateNormals below.
        mesh.normals = nvs;
        mesh.tangents = null;
        mesh.uv = GetUV(mesh.vertices);
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        return mesh;
    }

    /// <summary>
    /// 创建场景对象
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="type">类型</param>
    /// <param name="mesh">网格</param>
    /// <param name="mat">材质</param>
    /// <param name="vis">顶点数组</param>
    /// <param name="zOffset">Z偏移</param>
    /// <returns>创建好的对象</returns>
    private GameObject CreateGameObject(string name, ElementType type, Mesh mesh, Material mat, VectorIndex[] vis, float zOffset)
    {
        // The mesh filter and the collider share one mesh, so picking hits exactly what is drawn.
        GameObject child = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(Model3DController));
        child.GetComponent<MeshFilter>().sharedMesh = child.GetComponent<MeshCollider>().sharedMesh = mesh;
        child.renderer.sharedMaterial = mat;
        // Default layer for every created object; some callers change it afterwards.
        child.layer = LayerMask.NameToLayer(LayerName.HoleLayer.ToString());
        // A quarter turn about X maps the drawing plane (x, y plan, negative z up) to Unity's
        // world, where y is up, matching ConvertPlaneToXZ.
        child.transform.RotateAround(Vector3.right, (float)(Math.PI / 2));
        child.transform.parent = root.transform;
        Model3DController controller = child.GetComponent<Model3DController>();
        controller.fma = new FixMaterialAttribute();
        // The controller keeps the material it was created with, next to a fresh
        // FixMaterialAttribute.
        controller.defaultMaterial = mat;
        return child;
    }

    /// <summary>
    /// 计算纹理坐标
    /// </summary>
    /// <param name="vertices">顶点</param>
    /// <returns>每个顶点对应的纹理坐标</returns>
    public Vector2[] GetUV(Vector3[] vertices)
    {
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            // Planar mapping with one texture tile every uvW along x and every uvH along y. For
            // example, with uvW 1.2, x 2.4 gives U 2.
            uv[i] = new Vector2(vertices[i].x / Database.uvW, vertices[i].y / Database.uvH);
        }
        return uv;
    }

    /// <summary>
    /// 计算纹理坐标
    /// </summary>
    /// <param name="vertices">顶点</param>
    /// <returns>每个顶点对应的纹理坐标</returns>
    public Vector2[] GetUV(Vector3[] vertices, int index)
    {
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            // U is shifted back by index·circularSLen, so each segment of a circular post
            // continues the texture of the one before.
            uv[i] = new Vector2((vertices[i].x - index * circularSLen) / Database.uvW, vertices[i].y / Database.uvH);
        }
        return uv;
    }

    /// <summary>
    /// 判断给定索引下的线段是否隐藏
    /// </summary>
    /// <param name="index0"></param>
    /// <param name="index1"></param>
    /// <returns></returns>
    bool CheckSegmentIsHide(int index0, int index1)
    {
        // Matches ordered pairs only, so [3, 2] does not hide segment (2, 3). A null list hides
        // nothing.
        if (balconyVsIndex != null)
        {
            foreach (var pair in balconyVsIndex)
            {
                if (index0 == pair[0] && index1 == pair[1])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 将三角网模型的墙面删除然后根据变动的数据重新创建方法
    /// </summary>
    /// <param name="lp"></param>
    /// <returns></returns>
    public HoleData ModifyDoor(LoadParams lp)
    {
        // Balconies and posts take no door edits and return null.
        if (isBalcony)
        {
            return null;
        }

        if (isPost)
        {
            return null;
        }

        // Root is moved to the origin while the hole is measured and walls are rebuilt, and back
        // to layerOffset at the end.
        root.transform.position = Vector3.zero;

        //1.替换材质-删除无孔的老的墙面 - 之后 只铺上新的数据
        //adhere="door@wall_outer_8"
        string[] aa = lp.adhere.Split('@');
        // adhere holds a type and a wall name separated by '@'. The outer wall name is turned into
        // the inner one, because the segment index and rebuild work from inner wall names.
        string wallNameInner = aa[1].Replace("wall_outer", "wall_inner");//根据墙面名称套出偏移数组

        Vector3 doorSizeInit = lp.size;

        Vector3 doorPosInit = lp.position;

        Transform wall = root.transform.FindChild(wallNameInner);

        int[] segment = Utility.GetSegmentIndexByWallName(wallNameInner);
        // The hole is added to holes only if IsAllowSetHole accepts the position.
        HoleData hole = wall != null ? ReCreateHoleData(wall, segment, lp) : null;
        List<int[]> only = new List<int[]>() { segment };

        // Nothing is rebuilt when the hole was rejected or no wall was found.
        if (hole != null && wall != null)
        {
            WallDeleteAndRebuid(wallNameInner);
        }
        // StartReplace runs on every call that gets this far, even without a rebuild.
        Database.commHMModifer.StartReplace();

        root.transform.position = layerOffset;
        return hole;
    }


    /// <summary>
    /// 记录面边柜的高度
    /// </summary>
    /// <param name="lp"></param>
    private void SetHeightData(LoadParams lp)
    {
        // Finds the polygon in Database.pd.polygons with this id; nothing changes if none matches.
        for (int i = 0; i < Database.pd.polygons.Count; i++)
        {
            Polygon item = Database.pd.polygons[i];
            if (item.id == id)
            {
                // The segment index is the first number in the wall name. For example, a name
                // whose first number is 3 with lp.value 0.12 sets entry 3 to 0.12.
                int[] curr = HomeTypeCore.Utility.GetNumberArray(lp.wallName);
                int index = curr[0];

                List<float> heights = null;
                // Names containing "outside" go to the outer list, names containing "other" to the
                // head/end list, and everything else to the inner list.
                if (lp.wallName.IndexOf("outside") >= 0)
                {
                    heights = wallLineHeightsOutside;
                    if (heights == null)
                    {
                        // A new list gets one default height per lineWallObjs entry, so any
                        // segment index can be written.
                        heights = new List<float>();
                        //索引与墙面序号一致，会存在null
                        for (int k = 0; k < lineWallObjs.Count; k++)
                        {
                            heights.Add(Database.wallLineHeight);
                        }
                    }
                    heights[index] = lp.value;
                }
                else if (lp.wallName.IndexOf("other") >= 0)
                {
                    if (wallLineHeightsOther == null)
                    {
                        // Two entries, one for each end of the run.
                        wallLineHeightsOther = new List<float>();

                        //索引与墙面序号一致，会存在null
                        for (int k = 0; k < 2; k++)
                        {
                            wallLineHeightsOther.Add(Database.wallLineHeight);
                        }
                    }
                    wallLineHeightsOther[index] = lp.value;
                }
                else
                {
                    heights = wallLineHeights;
                    if (heights == null)
                    {
                        heights = new List<float>();

                        //索引与墙面序号一致，会存在null
                        for (int k = 0; k < lineWallObjs.Count; k++)
                        {
                            heights.Add(Database.wallLineHeight);
                        }
                    }
                    heights[index] = lp.value;
                }


                // For the inner and outer lists, the same list instance is stored on the polygon
                // and on this model, so later writes reach both.
                if (lp.wallName.IndexOf("outside") >= 0)
                {
                    item.wallLineHeightsOutside = heights;

                    wallLineHeightsOutside = heights;
                }
                else if (lp.wallName.IndexOf("other") >= 0)
                {
                    item.wallLineHeightsOther = wallLineHeightsOther;
                }
                else
                {
                    item.wallLineHeights = heights;

                    wallLineHeights = heights;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds one wall segment after its holes changed. It destroys and redraws the inner wall,
    /// then the outer wall, then replaces that segment's skirting and hole gap pieces.
    /// </summary>
    void WallDeleteAndRebuid(string wallName)
    {
        root.transform.position = Vector3.zero;

        wallName = wallName.Replace("wall_outer", "wall_inner");//根据墙面名称套出偏移数组
        /////1.删除原来带门洞的墙面
        Transform wall = Utility.FindWallObject(root.transform, wallName);
        int[] segment = Utility.GetSegmentIndexByWallName(wallName);

        List<int[]> only = new List<int[]>() { segment };

        // DestroyImmediate removes objects at once, so the name lookups later in this call no
        // longer find them.
        if (wall != null)
        {
            //1.2对应的是内墙面，删除内墙面然后创建一个新的内墙面
            //清除掉所有指针有关联的垃圾
            UnityEngine.Object.DestroyImmediate(wall.gameObject);

            //2.获取洞洞创建墙面等数据
            flooringAngularLine.Remove(segment[0]);
            // The skirting key was removed first, so the rebuild can Add the new path. only limits
            // the redraw to this segment, and the returned list holds null for every other
            // segment.
            var innerPoints = CreateWall_Inner(vs, baseLine, only);
            string wallNameOuter = wallName.Replace("inner", "outer");

            //删除原来带门洞的外墙面
            Transform wallout = Utility.FindWallObject(root.transform, wallNameOuter);
            // The normal entry is removed while the object still exists, because the object is its
            // key.
            outWallNormals.Remove(wallout.gameObject);
            UnityEngine.Object.DestroyImmediate(wallout.gameObject);

            //3.创建一个新的外墙面和踢脚线
            flooringAngularLine_outer.Remove(segment[0]);
            // Same key removal as above for the outer path before the outer wall is redrawn.
            var outerPoints = CreateWall_Outer(vs, baseLine, only);


            //因为踢脚线和内墙是依赖关系，因此重绘内墙链接处的踢脚线
            //先删除然后重建
            string gaps = wallName.Replace("inner", "footLine");
            // The segment's skirting objects share its name with "inner" replaced by "footLine";
            // every matching object is removed.
            List<Transform> zips = Utility.GetSameSubObjects(root.transform, gaps);
            for (int k = 0; k < zips.Count; k++)
            {
                UnityEngine.Object.DestroyImmediate(zips[k].gameObject);
            }

            gaps = wallName.Replace("inner", "footLine_outside");
            zips = Utility.GetSameSubObjects(root.transform, gaps);
            for (int k = 0; k < zips.Count; k++)
            {
                UnityEngine.Object.DestroyImmediate(zips[k].gameObject);
            }
            // The offset dictionaries are recomputed for all segments, but the inner skirting is
            // drawn only for this one.
            offsetFlooringAngularLine = GetOffsetFlooringAngularLine(baseLine.moreShrinkOffsetPoints);
            noOffsetFlooringAngularLine = GetOffsetFlooringAngularLine(baseLine.shrinkOffsetPoints);
            CreateWallLine(0, -Database.wallLineHeight, offsetFlooringAngularLine, noOffsetFlooringAngularLine, false, only);

            if (!isLoop)
            {
                offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.moreOffsetPoints);
                noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.offsetPoints);
                // For open outlines, the outer skirting is redrawn for this segment only.
                CreateWallLine(0f, -Database.wallLineHeight, offsetFlooringAngularLine_outer, noOffsetFlooringAngularLine_outer, true, only);
            }

            //4.创建门洞链接连接间缺
            gaps = wallName.Replace("inner", "Gap");
            // Gap pieces, named with "Gap" in place of "inner", are removed and then redrawn from
            // the new hole rectangles.
            zips = Utility.GetSameSubObjects(root.transform, gaps);
            for (int k = 0; k < zips.Count; k++)
            {
                UnityEngine.Object.DestroyImmediate(zips[k].gameObject);
            }

            CreateWall_HolesLinkGaps(innerPoints, outerPoints);
        }

        root.transform.position = layerOffset;
    }

    /// <summary>
    /// 删除原来带门洞的墙面
    /// </summary>
    /// <param name="lpmd5"></param>
    /// <param name="wallName"></param>
    public void DeleteDoor(string lpmd5, string wallName)
    {
        // Removes the first hole with this lpmd5, and rebuilds the wall only if one was removed.
        bool isChanged = false;
        //在集合中查找与lpmd5吻合的对象
        foreach (HoleData hole in holes)
        {
            if (hole.lpmd5 == lpmd5)
            {
                // Breaking right after Remove keeps the enumerator from advancing over the changed
                // list, which would throw.
                holes.Remove(hole);
                isChanged = true;
                break;
            }
        }

        if (isChanged)
        {
            WallDeleteAndRebuid(wallName);
            Database.commHMModifer.StartReplace();
        }
    }


    /// <summary>
    /// Moves an existing hole along its wall if the new position passes IsAllowSetHole. Otherwise
    /// the hole keeps its old data and null is returned.
    /// </summary>
    public HoleData IsOverOutWallRange(string lpmd5, string adhere, Vector3 pos)
    {
        HoleData hole = Utility.FindHoleWithLpmd5(lpmd5, holes);
        Transform wallout = Utility.FindWallObjectWithAdhere(root.transform, adhere);
        if (hole != null && wallout != null)
        {
            string wallName = wallout.name.Replace("wall_outer", "wall_inner");//根据墙面名称套出偏移数组

            Vector3 doorSizeInit = new Vector3(hole.width, hole.height, 0);

            Vector3 doorPosInit = pos;
            Transform wall = root.transform.FindChild(wallName);
            if (wall == null)
            {
                return null;
            }
            // The position goes through a matrix built from the wall and root transforms before it
            // is measured against the segment, as in ReCreateHoleData.
            Matrix4x4 matWall = wall.localToWorldMatrix.transpose * root.transform.worldToLocalMatrix.transpose;
            doorPosInit = matWall.MultiplyPoint(doorPosInit);

            int[] segment = Utility.GetSegmentIndexByWallName(wallName);
            // The hole is passed as self, so it is not compared with its own old position.
            float rate = IsAllowSetHole(wall, segment, doorSizeInit, doorPosInit, hole);
            if (rate != 0)
            {

                hole.rate = hole.index0 == segment[0] ? rate : 1 - rate;
                // For example, v0 (0, 0), v1 (4, 0), rate 0.25 and width 1 give center (1, 0),
                // holeP0 (0.5, 0) and holeP1 (1.5, 0).
                hole.center = Vector3.Lerp(hole.v0, hole.v1, hole.rate);
                hole.holeP0 = hole.center.MovePointAlongDir(hole.v0 - hole.v1, hole.width * 0.5f);
                hole.holeP1 = hole.center.MovePointAlongDir(hole.v1 - hole.v0, hole.width * 0.5f);

                WallDeleteAndRebuid(wallName);

                Database.commHMModifer.StartReplace();
                return hole;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// 移动门窗
    /// </summary>
    /// <param name="oldmd5"></param>
    /// <param name="newPos"></param>
    public HoleData ModifyMoveDoorWindow(string oldmd5, Vector3 newPos)
    {
        //在集合中查找与oldmd5吻合的对象
        HoleData hole = null;
        foreach (var item in holes)
        {
            if (item.lpmd5 == oldmd5)
            {
                hole = item;
                break;
            }
        }

        return null;
    }

    /// <summary>
    /// 天花板封洞
    /// </summary>
    /// <param name="lpmd5"></param>
    /// <param name="wallName"></param>
    public void DeleteSkyWindow(string lpmd5, string wallName)
    {
        // Same lookup as DeleteDoor; a removal triggers a full ceiling rebuild.
        bool isChanged = false;
        //在集合中查找与lpmd5吻合的对象
        foreach (HoleData hole in holes)
        {
            if (hole.lpmd5 == lpmd5)
            {
                holes.Remove(hole);
                isChanged = true;
                break;
            }
        }

        if (isChanged)
        {
            CeilingDeleteAndRebuid();
        }
    }
    /// <summary>
    /// Recomputes a sky window's footprint at pos and rebuilds the ceilings. Returns false when no
    /// hole has this lpmd5.
    /// </summary>
    public bool MoveSkyWindow(string lpmd5, string adhere, Vector3 pos)
    {
        HoleData hole = null;
        foreach (HoleData item in holes)
        {
            if (item.lpmd5 == lpmd5)
            {
                hole = item;
                break;
            }
        }

        if (hole != null)
        {
            // y is 0, so the footprint is flat in the horizontal plane.
            Vector3 size = new Vector3(hole.width, 0, hole.height);

            Bounds bounds = new Bounds();
            bounds.center = pos;
            // Expanding a zero-size Bounds by size makes it exactly width by height, centred on
            // pos.
            bounds.Expand(size);

            Vector3[] allVertices = bounds.GetBoundsVerticesHalf();

            // The name expects the ceiling of a closed outline ("True" prefix) with the hole's
            // ceiling index. The corners are stored in that ceiling's local space.
            Transform ceiling = root.transform.FindChild("True_ceilingSub_" + hole.ceilingIndex);

            // Holds four corners, so GetBoundsVerticesHalf must return at most four points.
            Vector3[] nearVertices = new Vector3[4];
            for (int i = 0; i < allVertices.Length; i++)
            {
                nearVertices[i] = ceiling.InverseTransformPoint(allVertices[i]);
            }

            hole.worldCenter = pos;
            hole.ceilingSkyWindowHoles = Utility.CopyVectorList(nearVertices);

            CeilingDeleteAndRebuid();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取面边柜高度
    /// </summary>
    /// <param name="wallName"></param>
    /// <returns></returns>
    public float GetFootHeight(string wallName)
    {
        // Returns 0 when no polygon has this id, and the shared default when wallLineHeights is
        // null. Otherwise it returns the inner height at the first number in the name. Outer and
        // head/end heights are not read here.
        float targetHeight = 0;
        for (int i = 0; i < Database.pd.polygons.Count; i++)
        {
            Polygon item = Database.pd.polygons[i];
            if (item.id == id)
            {
                //取出墙面字符串中的第一个数字
                int[] curr = HomeTypeCore.Utility.GetNumberArray(wallName);
                int index = curr[0];

                targetHeight = wallLineHeights == null ? Database.wallLineHeight : wallLineHeights[index];
            }
        }
        return targetHeight;
    }

    public void ModifyFootHeight(LoadParams lp)
    {
        // The new height is stored on the model and the polygon before the lines are redrawn.
        SetHeightData(lp);
        root.transform.position = Vector3.zero;
        string wallName = lp.wallName;

        if (lp.wallName.IndexOf("outside") >= 0)
        {
            //清除原有踢脚线
            string wallNameInner = lp.wallName.Replace("_wall_footLine", ("wall_inner"));
            // The footLine name maps back to the inner wall name to get the segment index.
            int[] segment = Utility.GetSegmentIndexByWallName(wallNameInner);

            List<int[]> only = new List<int[]>() { segment };

            // Only objects whose name equals wallName exactly are destroyed.
            var eql = Utility.GetEqualSubObjects(root.transform, wallName);
            for (int j = 0; j < eql.Count; j++)
            {
                UnityEngine.Object.DestroyImmediate(eql[j].gameObject);
            }

            offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.moreOffsetPoints);
            noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine(baseLine.offsetPoints);
            // Outer lines are redrawn for this segment only, at the new height.
            CreateWallLine(0, -lp.value, offsetFlooringAngularLine_outer, noOffsetFlooringAngularLine_outer, true, only);
        }
        else if (lp.wallName.IndexOf("other") >= 0)
        {
            // Every object whose name contains "other" is removed before the head and end lines
            // are redrawn.
            var eql = Utility.GetSameSubObjects(root.transform, "other");
            for (int j = 0; j < eql.Count; j++)
            {
                UnityEngine.Object.DestroyImmediate(eql[j].gameObject);
            }

            CreateHeadEndWallLine(otherWalllineVs, otherWalllineVsSealRoof);
        }
        else
        {

            //清除原有踢脚线
            string wallNameInner = lp.wallName.Replace("_wall_footLine", ("wall_inner"));
            int[] segment = Utility.GetSegmentIndexByWallName(wallNameInner);

            List<int[]> only = new List<int[]>() { segment };

            var eql = Utility.GetEqualSubObjects(root.transform, wallName);
            for (int j = 0; j < eql.Count; j++)
            {
                UnityEngine.Object.DestroyImmediate(eql[j].gameObject);
            }

            //创建未加工前数据
            offsetFlooringAngularLine = GetOffsetFlooringAngularLine(baseLine.moreShrinkOffsetPoints);
            // Both paths are recomputed for all segments, but the draw below passes only, so just
            // this segment's inner lines come back, from floor level to -lp.value.
            noOffsetFlooringAngularLine = GetOffsetFlooringAngularLine(baseLine.shrinkOffsetPoints);
            //踢脚线创建
            CreateWallLine(0, -lp.value, offsetFlooringAngularLine, noOffsetFlooringAngularLine, false, only);
        }

        root.transform.position = layerOffset;
        Database.commHMModifer.StartReplace();
    }







    /// <summary>
    /// 天花板重建
    /// </summary>
    void CeilingDeleteAndRebuid()
    {
        // Destroys every ceiling object, frees assets no longer referenced, then redraws the
        // ceilings, and the roof where the build draws one.
        foreach (var item in ceilingObjSubs)
        {
            UnityEngine.Object.DestroyImmediate(item);
        }

        // UnloadUnusedAssets frees meshes that the destroyed objects no longer reference.
        Resources.UnloadUnusedAssets();
        CreateCeiling(vs, null);
        if (isLoop && Utility.IsCreateRoof(baseLine.roofPointOuter, buildLayer, id))
        {
            CreateRoof(baseLine.roofPointOuter);
        }
    }

    /// <summary>
    /// 天花板开窗
    /// </summary>
    /// <param name="lp"></param>
    /// <returns></returns>
    public HoleData ModifySkyWindow(LoadParams lp)
    {
        // Adds a sky window to a named ceiling. It checks the guards, computes the footprint,
        // stores it in holes and rebuilds the ceilings.
        if (isBalcony)
        {
            return null;
        }
        if (isPost)
        {
            return null;
        }



        root.transform.position = Vector3.zero;

        Transform ceilingTransform = root.transform.FindChild(lp.ceilingName);

        if (ceilingTransform == null)
        {
            return null;
        }

        // adhere must resolve to exactly one index, which is stored as the hole's ceilingIndex.
        int[] index = Utility.ResolveAdhereIndex(lp.adhere);
        if (index.Length != 1)
        {
            return null;
        }

        List<Vector3> all = Utility.GetMeshVertices(ceilingTransform);

        // Zeroing y flattens the footprint box. The width comes from size x and the depth from
        // size z.
        lp.size.y = 0;

        Bounds bounds = new Bounds();
        bounds.center = lp.position;
        bounds.Expand(lp.size);

        Vector3[] allVertices = bounds.GetBoundsVerticesHalf();

        Vector3 holesize = lp.size;
        Vector3 worldPos = lp.position;

        Vector3[] nearVertices = new Vector3[4];
        for (int i = 0; i < allVertices.Length; i++)
        {
            // Corners are stored in the ceiling's local space, so they do not depend on where root
            // sits.
            nearVertices[i] = ceilingTransform.InverseTransformPoint(allVertices[i]);
        }

        if (holes == null)
        {
            holes = new List<HoleData>();
        }
        HoleData hole = new HoleData();
        hole.type = HoleType.skyWindow;
        hole.modelurl = lp.url;
        hole.worldCenter = lp.position;
        hole.worldRotation = lp.rotation;
        hole.animType = lp.animType;
        hole.setLayer = lp.objLayer;
        hole.mid = lp.mid;

        hole.ceilingIndex = index[0];
        hole.ceilingSkyWindowHoles = Utility.CopyVectorList(nearVertices);

        hole.width = lp.size.x;
        // height holds the z extent of the footprint, not a vertical size.
        hole.height = lp.size.z;
        holes.Add(hole);

        CeilingDeleteAndRebuid();

        return hole;
    }





    /// <summary>
    /// 根据传递的 墙洞热点数据， 重建墙数据
    /// 重建和创建墙数据
    /// </summary>
    /// <param name="wall"></param>
    /// <param name="seg"></param>
    /// <param name="lp"></param>
    /// <returns></returns>
    HoleData ReCreateHoleData(Transform wall, int[] seg, LoadParams lp)
    {
        //这里校正点到墙面的距离
        Vector3 doorSizeInit = lp.size;

        // Creates a hole on segment seg when IsAllowSetHole returns a nonzero rate. Otherwise it
        // returns null and holes is unchanged.
        Vector3 doorPosInit = lp.position;


        Matrix4x4 matWall = wall.localToWorldMatrix.transpose * root.transform.worldToLocalMatrix.transpose;
        // The position goes through a matrix built from the wall and root transforms before it is
        // measured against the segment.
        doorPosInit = matWall.MultiplyPoint(doorPosInit);

        float rate = IsAllowSetHole(wall, seg, doorSizeInit, doorPosInit, null);
        if (rate != 0)
        {
            //添加洞数据
            HoleData hole = new HoleData();
            hole.type = lp.holeType;
            hole.doorDirction = lp.direction;
            hole.index0 = seg[0];
            hole.index1 = seg[1];
            hole.v0 = vs[seg[0]];
            hole.v1 = vs[seg[1]];
            hole.rate = rate;
            // rate is the fraction along v0 to v1; for example, 0.5 puts the centre mid-segment.
            hole.center = Vector3.Lerp(hole.v0, hole.v1, rate);
            // size x becomes width, size y becomes height and size z becomes rise.
            hole.width = lp.size.x;
            hole.height = lp.size.y;
            hole.rise = lp.size.z;
            hole.holeP0 = hole.center.MovePointAlongDir(hole.v0 - hole.v1, hole.width * 0.5f);
            hole.holeP1 = hole.center.MovePointAlongDir(hole.v1 - hole.v0, hole.width * 0.5f);

            hole.modelurl = lp.url;
            hole.animType = lp.animType;
            hole.setLayer = lp.objLayer;
            hole.mid = lp.mid;

            hole.iconMatResource = lp.iconMatResource;

            // A nonzero centerPosition gives the hole a WindowShape with that value as the y of
            // circleCentre.
            if (lp.centerPosition != 0)
            {
                hole.ws = new WindowShape();
                hole.ws.circleCentre = new Vector2(0, lp.centerPosition);
            }

            holes.Add(hole);

            return hole;
        }

        return null;
    }


    /// <summary>
    /// 是否允许 开洞 开洞包括门窗新开口
    /// </summary>
    /// <returns>洞中心在墙线上的比率，不允许开洞时为0</returns>
    private float IsAllowSetHole(Transform wall, int[] seg, Vector3 size, Vector3 position, HoleData self)
    {
        // Returns the centre's fraction along the segment, or 0 when the checks fail. Because 0
        // doubles as rejection, a hole centred exactly on v0 is rejected.
        Vector3 vs0 = vs[seg[0]];
        Vector3 vs1 = vs[seg[1]];
        // vnr comes from projecting this centre onto the segment. vnr[0] is returned as the rate,
        // while vnr[1] and vnr[2] go into the wall gap and overlap checks.
        Vector3 holec = position;

        //获取点洞投影到线的比率 和 投影点单位法线 长度/2f / 原始数据线长度
        //以50的门洞来说 门被投影后的长度我们拿到 rate
        float[] vnr = Utility.GetSizeProjectNormalize(vs0, vs1, holec, size.x / 2f);

        //获取墙面和洞之间的百分比
        float wallgap = Database.wallGap / Vector3.Distance(vs0, vs1);
        float windowgap = Database.doorWindowGap / Vector3.Distance(vs0, vs1);

        //超出比率范围
        if (Utility.CheckNormalizeValue(vnr[1], wallgap) && Utility.CheckNormalizeValue(vnr[2], wallgap))
        {
            //判断和已添加进去的洞投影线长度是否有重复影响比率
            foreach (HoleData h in holes)
            {
                // self is skipped, so a moved hole is not compared with itself.
                if (self != null && (self.lpmd5 == h.lpmd5))
                {
                    continue;
                }
                // Only holes on the same ordered segment pair are compared.
                if (h.index0 == seg[0] && h.index1 == seg[1])
                {

                    // The checks run both ways, each hole against the other's vnr[1] and vnr[2],
                    // with the window gap negated.
                    float[] hvnr = Utility.GetSizeProjectNormalize(vs0, vs1, h.center, h.width / 2f);

                    //判断自身与线对比是否符合规定，不符合规定则放弃开洞
                    if (Utility.CheckNormalizeValues(vnr, hvnr[1], hvnr[2], -windowgap)
                       || Utility.CheckNormalizeValues(hvnr, vnr[1], vnr[2], -windowgap))
                    {
                        return 0;
                    }
                }
            }
        }
        else
        {
            return 0;
        }
        return vnr[0];
    }



    /// <summary>
    /// 是否允许在墙线的给定位置开洞
    /// </summary>
    /// <returns>是否允许开洞</returns>
    private bool AllowSetHole(Vector3 foot, float rate, Vector3 size, int index0, int index1, HoleData self)
    {
        // Tests a placement on segment index0 to index1. It rejects holes at least as wide as the
        // segment and rates outside 0 to 1. It then finds the free span containing foot and
        // requires foot to sit at least half the width from both ends of that span.
        Vector3 v1 = vs[index0];
        Vector3 v2 = vs[index1];

        if ((v1 - v2).magnitude <= size.x)
        {
            return false;
        }

        if (rate < 0 || rate > 1)
        {
            return false;
        }

        List<HoleData> list = HoleData.FindByIndex(holes, index0, index1);

        List<Vector3[]> scope = new List<Vector3[]>();

        foreach (HoleData item in list)
        {
            if (self != null && (self.lpmd5 == item.lpmd5))
            {
                continue;
            }
            scope.Add(new Vector3[] { item.holeP0, item.holeP1 });
        }

        List<Vector3[]> scopes = new List<Vector3[]>();

        // Spans run from v1 to the first hole's holeP0, between consecutive holes, and from the
        // last hole's holeP1 to v2. With no holes there are no spans and the whole segment is
        // used.
        for (int i = 0; i < scope.Count; i++)
        {
            if (i == 0)
            {
                scopes.Add(new Vector3[] { v1, scope[i][0] });
            }
            if (i == scope.Count - 1)
            {
                scopes.Add(new Vector3[] { scope[i][1], v2 });
            }
            else
            {
                scopes.Add(new Vector3[] { scope[i][1], scope[i + 1][1] });
            }
        }

        Vector3[] sss = null;
        foreach (var item in scopes)
        {
            float rateGet;
            GeometryLib.GetFootpoint(foot, item[0], item[1], out rateGet);
            // When foot projects inside several spans, the last one wins.
            if (rateGet >= 0 && rateGet <= 1)
            {
                sss = new Vector3[] { item[0], item[1] };
            }
        }

        if (sss != null)
        {
            // A span shorter than the hole width cannot take it.
            if ((sss[0] - sss[1]).magnitude < size.x)
            {
                return false;
            }

            v1 = sss[0];
            v2 = sss[1];
        }

        // Shrinking both ends by half the width leaves the range of allowed centres. For example,
        // a span from 0 to 3 with width 1 allows centres from 0.5 to 2.5.
        v1 = v1.MovePointAlongDir(v2 - v1, size.x * 0.5f);
        v2 = v2.MovePointAlongDir(v1 - v2, size.x * 0.5f);

        float rate1;
        GeometryLib.GetFootpoint(foot, v1, v2, out rate1);

        if (rate1 < 0 || rate1 > 1)
        {
            return false;
        }

        return true;
    }

}
