/*
 * Holds the app's shared settings and state as static fields: request codes and reply keys for the
 * server, drawing colours, snapping, grid, camera, render and export options, floor and room
 * defaults, and lists filled at run time. Every field lives for the whole process, and any script
 * can read or overwrite it, so a value set on one screen is seen by all others. Reference-type
 * fields without an initializer stay null until other code assigns them. Two helpers turn
 * RenderTypes flags into a joined name string and back, and two small data holders follow the
 * class.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;
using LitJson;

/// <summary>
/// All members are static, so callers use Database.name rather than an instance.
/// </summary>
public class Database
{
    #region 动态关系
    /// <summary>
    /// 动态关系集合
    /// </summary>
    public static DynamicRelationship drs;
    /// <summary>
    /// 当前生效的动态关系
    /// </summary>
    public static List<DynamicRelationshipData> curFollows;
    #endregion

    #region 水平垂直吸附
    /// <summary>
    /// 吸住的点
    /// </summary>
    public static Vector3 snap;
    /// <summary>
    /// 是否被吸住
    /// </summary>
    public static bool isSnaping = false;
    /// <summary>
    /// 水平垂直吸附是否开启
    /// </summary>
    public static bool isSnapingEnabled = false;
    #endregion

    #region 密码保护器
    /// <summary>
    /// 公司名称
    /// </summary>
    public static CompanyName companyName;
    /// <summary>
    /// 打开本地文件不自动保存
    /// </summary>
    public static bool notSaveOpenFile = false;
    /// <summary>
    /// These three flags start false, so each behaviour stays off until code sets it.
    /// </summary>
    public static bool closeUsePassword = false;
    public static bool hideRenderCameraIcon = false;
    public static bool notEditRenderCamera = false;
    /// <summary>
    /// 用户本地文件状态
    /// </summary>
    public static UserFileState userFileState;
    #endregion

    #region 加载
    #region 名称记录
    /// <summary>
    /// 应用程序名称
    /// </summary>
    public static string appName = "nordezoDIY";
    #endregion

    #region 进度记录
    /// <summary>
    /// 开始加载文件的时间
    /// </summary>
    public static float startLoadTime = 0f;
    /// <summary>
    /// 完成文件加载的时间
    /// </summary>
    public static float completLoadTime = 0f;
    #endregion
    #endregion

    #region 窗口记录
    /// <summary>
    /// Left at the enum's zero value until assigned, like the other enum-typed statics here.
    /// </summary>
    public static PlatformType platformType;
    /// <summary>
    /// Kept as text, not a bool: code must compare it to the strings "0" and "1", and it is null
    /// until set.
    /// </summary>
    public static string isTouch;//是否支持触摸监测状态(0支持触摸，1不支持)
    #endregion

    #region 方向指示线
    /// <summary>
    /// The three-argument Color constructor sets alpha to 1, so both guide-line colours are fully
    /// opaque.
    /// </summary>
    public static Color ruleLineC1 = new Color(0.18039216f, 0.42352942f, 0.47058824f);
    public static Color ruleLineC2 = new Color(0.39215687f, 0.63529414f, 0.68235296f);
    #endregion

    #region 问题墙
    /// <summary>
    /// 弹出
    /// </summary>
    public static bool showPop = false;
    #endregion

    #region 门/窗
    /// <summary>
    /// 所有的门的设置对象,只需要创建一个,所以由静态变量控制
    /// </summary>
    public static Vector3 doorWindowMousePos;
    /// <summary>
    /// One shared settings object each for doors and windows; null until assigned, so readers must
    /// check before use.
    /// </summary>
    public static DoorWindowProperty doorDwp;
    public static DoorWindowProperty windowDwp;
    #endregion

    #region Touch Screen
    /// <summary>
    /// 屏幕被拉伸
    /// </summary>
    public static bool stopScreenTouch;
    #endregion

    #region ScreenWindow
    /// <summary>
    /// 显示的矩形区域
    /// </summary>
    public static Rect[] showRects;
    #endregion

    #region 可动物体
    /// <summary>
    /// 是否允许触发可动物体的动作
    /// </summary>
    public static bool selectAnimable = true;
    #endregion

    #region 楼梯
    /// <summary>
    /// Integer count set to 30; postSubdivision further down also uses 30, but the two are separate
    /// fields and change independently.
    /// </summary>
    public static int stairsHoledivision = 30;
    #endregion

    #region 手指数量
    /// <summary>
    /// 当前触屏的数量
    /// </summary>
    public static int curTouchCount;
    #endregion

    #region 屋顶相关
    public static bool isNoHideOutWall = false;
    /// <summary>
    /// At 0.001 it is 150 times smaller than the 0.15 balcony and roof sizes that follow.
    /// </summary>
    public static float storeyGap = 0.001f;
    public static float balconyConvex = 0.15f;
    public static float realityRoofThick = 0.15f;
    /// <summary>
    /// minRealityAngle and maxRealityAngle form a 5 to 85 range; keep the minimum below the maximum
    /// when changing either.
    /// </summary>
    public static float minRealityAngle = 5f;
    public static float maxRealityAngle = 85f;
    #endregion

    #region 网络漫游
    /// <summary>
    /// 人物模型
    /// </summary>
    public static GameObject playerRole;
    /// <summary>
    /// 是否进入房间
    /// </summary>
    public static bool enterNetRoom;
    /// <summary>
    /// 客户端类型
    /// </summary>
    public static ClientType clientType;
    /// <summary>
    /// 房间名
    /// </summary>
    public static string netRoomName;
    /// <summary>
    /// 活动信息
    /// </summary>
    public static ActivDatas activDatas;

    /// <summary>
    /// 屏幕宽
    /// </summary>
    public static int maxW;
    /// <summary>
    /// 屏幕高
    /// </summary>
    public static int maxH;

    /// <summary>
    /// 角色初始化状态集
    /// </summary>
    public static List<RoleInitState> roleInitStates;
    /// <summary>
    /// 当前角色初始化状态
    /// </summary>
    public static RoleInitState currentRs;

    /// <summary>
    /// Both loading controllers are null until some scene object assigns them.
    /// </summary>
    public static NGUILoadingController commLoading;
    public static NGUILoadingController commLoadingProduct;
    #endregion

    #region 提示
    /// <summary>
    /// 进入软件弹出余杭提示
    /// </summary>
    public static bool isPopProclamation;
    #endregion

    #region 数据库
    #region 服务器地址
    /// <summary>
    /// 发布
    /// </summary>
    public static string server = "http://www.homeplanner.example/";
    #endregion
    #region 用户信息
    /// <summary>
    /// 用户信息
    /// </summary>
    public static UserInfo userInfo;
    #endregion

    #region 升级数据
    /// <summary>
    /// Both stay null until filled in at run time.
    /// </summary>
    public static string version_main;
    public static string version_help;
    #endregion

    #region 事务ID
    /// <summary>
    /// 登陆
    /// </summary>
    public static string tradeId_userLogin = "diy3d_userLogin";
    /// <summary>
    /// 退出登陆
    /// </summary>
    public static string tradeId_userLogout = "diy3d_userLogout";
    /// <summary>
    /// 保存意见反馈
    /// </summary>
    public static string tradeId_saveFeedback = "diy3d_saveFeedback";
    /// <summary>
    /// 查询登录用户自己的方案列表
    /// </summary>
    public static string tradeId_queryMyRoomList = "diy3d_queryMyRoomList";
    /// <summary>
    /// 查询系统方案
    /// </summary>
    public static string tradeId_queryRoomList = "diy3d_queryRoomList";
    /// <summary>
    /// 查询方案基本信息
    /// </summary>
    public static string tradeId_queryRoom = "diy3d_queryRoom";
    /// <summary>
    /// 查询模型列表
    /// </summary>
    public static string tradeId_checkModelList = "diy3d_checkModelList";
    /// <summary>
    /// 新建方案
    /// </summary>
    public static string tradeId_addRoom = "diy3d_addRoom";
    /// <summary>
    /// 更新方案
    /// </summary>
    public static string tradeId_updateRoom = "diy3d_updateRoom";
    /// <summary>
    /// 查询模型列表
    /// </summary>
    public static string tradeId_queryModelList = "diy3d_queryModelList";
    /// <summary>
    /// 查询材质列表
    /// </summary>
    public static string tradeId_queryMaterialList = "diy3d_queryMaterialList";
    /// <summary>
    /// 查询面积列表
    /// </summary>
    public static string tradeId_queryAreaList = "diy3d_queryAreaList";
    /// <summary>
    /// 查询面积详细信息
    /// </summary>
    public static string tradeId_queryArea = "diy3d_queryArea";
    /// <summary>
    /// 查询分块信息
    /// </summary>
    public static string tradeId_queryPartList = "diy3d_queryPartList";
    /// <summary>
    /// 查询所有类别列表
    /// </summary>
    public static string tradeId_queryAllClass = "diy3d_queryAllClass";
    /// <summary>
    /// 验证是否登陆
    /// </summary>
    public static string tradeId_checkLogin = "diy3d_checkLogin";
    /// <summary>
    /// 删除方案
    /// </summary>
    public static string tradeId_deleteRoom = "diy3d_deleteRoom";
    /// <summary>
    /// 添加渲染结果
    /// </summary>
    public static string tradeId_addRendering = "diy3d_addRendering";
    /// <summary>
    /// 获取最新待渲染的方案
    /// </summary>
    public static string tradeId_queryPendingRendering = "diy3d_queryPendingRendering";
    /// <summary>
    /// 更改方案渲染状态
    /// </summary>
    public static string tradeId_updateRenderingStatus = "diy3d_updateRenderingStatus";
    /// <summary>
    /// 查询待渲染的方案列表
    /// </summary>
    public static string tradeId_queryPendingRenderingList = "diy3d_queryPendingRenderingList";
    /// <summary>
    /// 查询待渲染的方案列表
    /// </summary>
    public static string tradeId_queryPendingRenderingImage = "diy3d_queryPendingRenderingImage";
    /// <summary>
    /// 查询渲染图像
    /// </summary>
    public static string tradeId_queryPendingRenderingSolidImage = "diy3d_queryPendingRenderingSolidImage";

    /// <summary>
    /// 客户端皮肤列表
    /// </summary>
    public static string tradeId_queryClientSkinList = "diy3d_queryClientSkinList";
    /// <summary>
    /// 客户端登录
    /// </summary>
    public static string tradeId_clientLogin = "diy3d_clientLogin";
    /// <summary>
    /// 客户端注册
    /// </summary>
    public static string tradeId_clientRegister = "diy3d_clientRegister";
    /// <summary>
    /// 客户端消息列表
    /// </summary>
    public static string tradeId_queryClientMessageList = "diy3d_queryClientMessageList";
    /// <summary>
    /// As with the codes above, each request code is the prefix diy3d_ followed by an action name;
    /// the exact text is the code itself, so changing one character changes which request is made.
    /// </summary>
    public static string tradeId_diy3d_queryCityWeather = "diy3d_queryCityWeather";

    public static string tradeId_diy3d_queryProductList = "diy3d_queryProductList";
    public static string tradeId_diy3d_addToShopCart = "diy3d_addToShopCart";

    public static string tradeId_newClientRegister = "diy3d_newClientRegister";
    #endregion

    #region 数据请求
    /// <summary>
    /// 大类
    /// </summary>
    public static string[] bigClassIDs = new string[] { string.Empty, "1001", "1429", "1985", "5703" };//none,headbody,limbaccessory
    #endregion

    #region 返回
    /// <summary>
    /// 返回状态
    /// </summary>
    public static string retCode = "retCode";
    /// <summary>
    /// 返回状态消息
    /// </summary>
    public static string retMsg = "retMsg";
    /// <summary>
    /// 返回的Sessiond
    /// </summary>
    public static string jsessionid = "jsessionid";

    /// <summary>
    /// 成功
    /// </summary>
    public static string respond_success = "0000";
    /// <summary>
    /// 无升级数据
    /// </summary>
    public static string respond_noUpgradeData = "4002";
    #endregion

    /// <summary>
    /// This and the two page addresses below are complete addresses, not paths relative to server.
    /// </summary>
    public static string jsonURL = "http://www.studio3d.example/diy3d/json.html";

    public static string newUserLogin = "http://www.homeplanner-web.example/user/register.html";
    public static string forgetPassworld = "http://www.homeplanner-web.example/user/findPwd.html";
    #endregion

    #region 网页地点
    /// <summary>
    /// 省份列表
    /// </summary>
    public static Dictionary<string, string> provinceList;
    /// <summary>
    /// 城市列表
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> cityList;
    /// <summary>
    /// 区域(未联网)
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> areaList;
    /// <summary>
    /// 省份键列表
    /// </summary>
    public static List<string> provinceKeyList;
    /// <summary>
    /// 默认省份
    /// </summary>
    public static int defaultProvinceIndex = -1;
    /// <summary>
    /// -1 lies outside every list index and marks that no index has been set yet, so check it
    /// before indexing; the matching Id fields start as empty strings instead.
    /// </summary>
    public static int defaultCityIndex = -1;
    /// <summary>
    /// 默认省Id
    /// </summary>
    public static string defaultProvinceId = string.Empty;
    /// <summary>
    /// 默认市Id
    /// </summary>
    public static string defaultCityId = string.Empty;
    /// <summary>
    /// 使用默认地区
    /// </summary>
    public static bool useDefault = false;
    #endregion

    #region 发布屏幕
    /// <summary>
    /// A second, separate set of the same -1 and empty-string starting values; writing the fields
    /// above does not change these.
    /// </summary>
    public static int nguiDefaultProvinceIndex = -1;
    public static int nguiDefaultCityIndex = -1;
    public static string nguiDefaultProvinceId = string.Empty;
    public static string nguiDefaultCityId = string.Empty;
    #endregion

    #region 下拉菜单
    /// <summary>
    /// 房屋类型列表(userinfoScreen)
    /// </summary>
    public static string[] roomTypeArray = { "一居室", "两居室", "三居室", "四居室", "五居以上", "公寓", "复式", "别墅", "其他" };
    /// <summary>
    /// 格局类型列表(userfilepanelScreen)
    /// </summary>
    public static string[] roomStyleArray = { "现代", "简约", "地中海", "美式", "欧式", "日式", "韩式", "新古典", "其他" };
    /// <summary>
    /// 房屋空间类型列表(userfilepanelScreen)
    /// </summary>
    public static string[] roomSpaceArray = { "客厅", "卧室", "厨房", "卫生间", "书房", "阳台", "走廊", "其他" };
    /// <summary>
    /// 分享权限列表(userfilepanelScreen)
    /// </summary>
    public static string[] authorityArray = { "仅对自己可见", "对所有用户可见" };
    #endregion

    #region 文件中的信息
    /// <summary>
    /// 保存方案的预览图
    /// </summary>
    public static byte[] sceneSnapshot;
    #endregion

    #region 类别
    /// <summary>
    /// All four category lists stay null until loaded; the three numbered ones share one
    /// declaration.
    /// </summary>
    public static List<ClassListData> classListData;
    public static List<ClassListData> class_1, class_2, class_3;
    #endregion

    #region 格网
    /// <summary>
    /// Starts false. For the grid values that follow, gridNumber 250 times gridStep 0.2 gives 50,
    /// the length covered if the steps are laid end to end.
    /// </summary>
    public static bool isInitialise = false;
    /// <summary>
    /// 格网密度
    /// </summary>
    public static float gridStep = 0.2f;

    /// <summary>
    /// 格网数量
    /// </summary>
    public static int gridNumber = 250;
    #endregion

    #region 虚拟人体
    public static int extendLineDir = 1;
    public static GameObject fixedObjectSelect;
    #endregion

    #region 渲染
    /// <summary>
    /// Starts false; the vector below starts as Vector3.zero until a camera rotation is stored.
    /// </summary>
    public static bool overInPanel;
    public static Vector3 defaultNormalCameraRotation;
    #endregion

    #region 调试
    /// <summary>
    /// 窗口调试
    /// </summary>
    public static bool popMessageWindow = false;
    /// <summary>
    /// 开启调试窗口
    /// </summary>
    public static string debugInfo = "DebugInfo";
    #endregion

    #region ScreenWindow
    /// <summary>
    /// 整体屏幕窗口已经弹出
    /// </summary>
    public static bool isScreenWindowPop = false;
    #endregion

    #region 参数
    /// <summary>
    /// 当前状态
    /// </summary>
    public static State state;
    /// <summary>
    /// 命令标记
    /// </summary>
    public static string commandSign = "command";
    /// <summary>
    /// Lower bound paired with DesginCameraScaleMax, giving a 1 to 15 range; keep the minimum no
    /// greater than the maximum.
    /// </summary>
    public static float DesginCameraScaleMin = 1f;

    public static float DesginCameraScaleMax = 15f;

    /// <summary>
    /// 墙的厚度(固定值).
    /// </summary>
    public static float homeWallThick = 0.24f;
    /// <summary>
    /// 阳台高度,指的是Y轴的最低点的高度,就是女儿墙最低端的高度
    /// </summary>
    public static float homeBalconyHeight = 0.7f;
    /// <summary>
    /// 阳台上的护栏到阳台的距离
    /// </summary>
    public static float BalconyHandrailGap = 0.20f;
    /// <summary>
    /// 保留的孔到物体表面的距离
    /// </summary>
    public static float BalconyHandrailHeight = 0.1f;
    /// <summary>
    /// holeGap, wallGap and doorWindowGap are separate clearances of 0.1, 0.2 and 0.05, and none is
    /// derived from another or from homeWallThick.
    /// </summary>
    public static float holeGap = 0.1f;
    /// <summary>
    /// 单纯圆弧平滑处理程度,分割后的段数
    /// </summary>
    public static int arcNum = 21;

    public static float wallGap = 0.20f;
    /// <summary>
    /// 门窗到物体表面的距离
    /// </summary>
    public static float doorWindowGap = 0.05f;
    /// <summary>
    /// 空值
    /// </summary>
    public static Vector3 emptyVector3 = Vector3.one * 10000;
    /// <summary>
    /// 当前小区数据
    /// </summary>
    public static ProductData pd;
    /// <summary>
    /// 吸附半径
    /// </summary>
    public static float snapRadius = 0.1F;

    /// <summary>
    /// 预订义的户型,假设我们有了在墙一,墙二...墙一宽,墙二宽,大厅一...大厅一宽
    /// </summary>
    public static List<float[]> prefabHomeData = new List<float[]>
    {
        new float[] { 0, 0, 0, 4, 3.4f, 4, 3.4f, 3, 4, 3, 4, 1, 3.4f, 1, 3.4f, 0 },//默认户型
    };
    #endregion

    #region 起始场景
    /// <summary>
    /// Networked counterpart of eventDistance, 0.5 larger at 2.5.
    /// </summary>
    public static float netEventDistance = 2.5f;
    /// <summary>
    /// 进出屋阈值(米)
    /// </summary>
    public static float eventDistance = 2f;
    /// <summary>
    /// 进出屋阈值(夹角)
    /// </summary>
    public static float eventAngle = 70f;
    #endregion

    #region 动画
    /// <summary>
    /// animFullTime is 1.5 and animReturnWait is 5, so the wait is over three times the full play
    /// time; the two values are independent.
    /// </summary>
    public static float animFullTime = 1.5f;
    public static float animReturnWait = 5f;
    public static string[] animDefineNames = { "R_Y_P", "R_Y_N", "T_X_P", "T_X_N", "men_DH" };
    #endregion

    #region 模式
    /// <summary>
    /// 系统管理器
    /// </summary>
    public static List<string> systemManager = new List<string> { "system", string.Empty };
    /// <summary>
    /// 上次视图模式
    /// </summary>
    public static ViewModeName lastViewModeName;
    #endregion

    #region 一些参数
    /// <summary>
    /// Declared as float so that dividing by them keeps fractions: 256 / uvW gives 0.5, where
    /// integer division would give 0.
    /// </summary>
    public static float uvW = 512f;
    public static float uvH = 512f;
    /// <summary>
    /// Border width of 0.015, separate from ceilingHolesThickness (0.02) further down.
    /// </summary>
    public static float ceilingBorder = 0.015f;
    public static bool showMeasure = false;
    /// <summary>
    /// 墙线偏移量
    /// </summary>
    public static float wallLineOffset = 0.005f;
    /// <summary>
    /// 正常状态下拆分墙的颜色
    /// 阳台平顶、阳台半圆顶、地面、天面、背墙、左右墙、左右阳台(侧)、左右阳台(顶面)
    /// </summary>
    public static Color[] polyNormalColors = 
    {
        new Color(0f, 0.40784314f, 0.7882353f),
        new Color(0f, 0.69411767f, 0.9137255f),
        new Color(0.8117647f, 0.85882354f, 0.8745098f),
        Color.white,
        Color.yellow,
        new Color(0.23529412f, 0.54509807f, 0.11372549f),
        new Color(0.46666667f, 0.7764706f, 0.34509805f),
        new Color(0.7019608f, 1f, 0.58431375f),
        new Color(0.654902f, 0.88235295f, 0.95686275f)
    };
    /// <summary>
    /// 选中状态下拆分墙的颜色
    /// 阳台平顶、阳台半圆顶、地面、天面、背墙、左右墙、左右阳台(侧)、左右阳台(顶面)
    /// </summary>
    public static Color[] polySelectColors =
    {
        new Color( 0.7372549f, 0.14901961f, 0.14901961f),
        new Color( 0.92156863f, 0.33333334f, 0.33333334f),
        new Color( 1f, 0.78431374f, 0.78431374f),
        Color.red,
        Color.gray,
        new Color(0.08235294f, 0.5686275f, 0.011764706f),
        new Color(0.16470589f, 0.7882353f, 0.03529412f),
        new Color(0.49019608f, 1f, 0.18039216f),
        new Color(0.99607843f, 0.92941177f, 0.015686275f)
    }; 
    /// <summary>
    /// 正常状态下拆分墙的颜色 触摸平台
    /// 阳台平顶、阳台半圆顶、地面、天面、背墙、左右墙、左右阳台(侧)、左右阳台(顶面)
    /// </summary>
    public static Color[] touchPolyNormalColors = 
    {
        new Color(0.078431375f, 0.3882353f, 0.5176471f),
        new Color(0.078431375f, 0.3882353f, 0.5176471f),
        new Color(0.13333334f, 0.5019608f, 0.654902f),
        Color.white,
        Color.yellow,
        new Color(0.011764706f, 0.68235296f, 0.9019608f),
        new Color(0.011764706f, 0.68235296f, 0.9019608f),
        new Color(0.53333336f, 0.8156863f, 0.9098039f),
        new Color(0.654902f, 0.88235295f, 0.95686275f)
    };
    /// <summary>
    /// 选中状态下拆分墙的颜色 触摸平台
    /// 阳台平顶、阳台半圆顶、地面、天面、背墙、左右墙、左右阳台(侧)、左右阳台(顶面)
    /// </summary>
    public static Color[] touchPolySelectColors =
    {
        new Color(0.87058824f, 0.3647059f , 0.2784314f ),
        new Color(0.87058824f, 0.3647059f , 0.2784314f ),
        new Color(0.87058824f, 0.3647059f , 0.2784314f ),
        Color.red,
        Color.gray,
        new Color(0.08235294f, 0.5686275f, 0.011764706f),
        new Color(0.16470589f, 0.7882353f, 0.03529412f),
        new Color(0.49019608f, 1f, 0.18039216f),
        new Color(0.99607843f, 0.92941177f, 0.015686275f),
        new Color(0.10980392f, 1f , 0.37254903f )
    };

    /// <summary>
    /// 测量线的颜色
    /// </summary>
    public static Color measureLineColor = new Color(0.8f, 0.8f, 0.8f, 1f);
    /// <summary>
    /// Opaque black, the darker partner of measureLineColor's light grey.
    /// </summary>
    public static Color measureLineColorInner = new Color(0, 0, 0, 1);
    /// <summary>
    /// Points at a .unity3d asset bundle file on a web server rather than at a local asset.
    /// </summary>
    public static string defaultLightUrl = "http://3d.homeplanner.example/upload/unity3d/Browser/Contents/light_1.unity3d";
    /// <summary>
    /// The four default lists are null until filled; check them before iterating.
    /// </summary>
    public static List<DefaultDoorAndWindowData> defaultDoors;
    public static List<DefaultDoorAndWindowData> defaultWindows;
    public static List<DefaultDoorAndWindowData> defaultStairs;
    public static List<DefaultDoorAndWindowData> defaultPost;
    /// <summary>
    /// 地梁细分数量
    /// </summary>
    public static int postSubdivision = 30;
    /// <summary>
    /// 是否改变方向检测范围
    /// </summary>
    public static float loopThreshold = 0.2f;
    /// <summary>
    /// 按阈值判断 是否改变方向
    /// </summary>
    public static float doorChangeDirThreshold = 0.8f;
    /// <summary>
    /// 墙线高度
    /// </summary>
    public static float wallLineHeight = 0.15f;
    /// <summary>
    /// Indexed 0 to 4; entries 0 and 1 are both -0.05, so those two indices share one offset, and
    /// selectZoffset below is a separate -0.01 nudge.
    /// </summary>
    public static float[] elementZorder = new float[] { -0.05f, -0.05f, 0.0f, 0.05f, 0.1f };
    /// <summary>
    /// 选中状态的高度补偿
    /// </summary>
    public static float selectZoffset = -0.01f;
    /// <summary>
    /// 相机角度
    /// </summary>
    public static float rotationAngle = 45;
    /// <summary>
    /// 求墙线时容差
    /// </summary>
    public static float deviation = 5000;
    /// <summary>
    /// Unlike deviation above, which is 5000, this tolerance is 0.01; the two are on very different
    /// scales and cannot stand in for each other.
    /// </summary>
    public static float lenDeviation = 0.01f;
    #endregion

    #region 方案类型
    /// <summary>
    /// Holds the enum's zero value until assigned.
    /// </summary>
    public static OpenFileType curOpenFileType;
    #endregion

    #region 保存并新建
    public static bool savedAndNew = false;
    #endregion

    #region 相机参数
    /// <summary>
    /// Matrix4x4 statics start as the all-zero matrix, not the identity, so transforming points
    /// with them before assignment does not leave those points where they were.
    /// </summary>
    public static Matrix4x4 suitMatToLocal;
    public static Matrix4x4 suitMatToWorld;
    public static GameObject groupPivot;
    public static Quaternion groupRotation;
    /// <summary>
    /// Two separate camera records: the max_ fields hold position, target and field of view, and
    /// the u_ fields hold position, two rotations and target; all start zeroed.
    /// </summary>
    public static Vector3 max_cameraPosition;
    public static Vector3 max_cameraTargetPosition;
    public static float max_cameraFOV;
    public static Vector3 u_cameraPosition;
    /// <summary>
    /// Both rotations start as (0,0,0,0), not Quaternion.identity, so they must be set before being
    /// applied to a Transform.
    /// </summary>
    public static Quaternion u_cameraRotaion;
    public static Quaternion u_cameraBodyRotaion;
    public static Vector3 u_cameraTargetPosition;
    #endregion

    #region User渲染信息
    /// <summary>
    /// 渲染相机信息集合
    /// </summary>
    public static List<CameraInfo> userRenderCameras;
    /// <summary>
    /// 可以设置相机的数量
    /// </summary>
    public static int limitRender = 5;
    /// <summary>
    /// 选中的相机集合
    /// </summary>
    public static List<int> curSelectCameraInfos;
    /// <summary>
    /// -1 is outside any list index, so test for it before indexing userRenderCameras.
    /// </summary>
    public static int curSelectCameraIndex = -1;
    /// <summary>
    /// Three flags for camera-icon dragging and display, all starting false.
    /// </summary>
    public static bool incnDraging = false;
    public static bool iconHasChange = false;
    public static bool hideCameraIcons = false;
    /// <summary>
    /// 摄像头曲线(位置)
    /// </summary>
    public static List<AnimationCurve> cameraCurves;
    /// <summary>
    /// 摄像头曲线(朝向)
    /// </summary>
    public static List<AnimationCurve> cameraRotationCurves;
    #endregion

    #region 渲染参数
    /// <summary>
    /// Starts with no flag set; for that value GetRenderTypes returns an empty string.
    /// </summary>
    public static RenderTypes renderTypes;
    /// <summary>
    /// Export state: curExportIndex and successNum start at 0, allowExport starts false and
    /// exportMessage starts empty until export code sets them.
    /// </summary>
    public static int curExportIndex;
    public static bool allowExport;
    public static string exportMessage = string.Empty;
    /// <summary>
    /// Fixed drive path ending in a slash, so a file name can be appended directly.
    /// </summary>
    public static string exportPath = "E:/";
    public static string exportSuccess = "2";
    public static int successNum;
    public static bool rotating = false;
    public static string stencilFileName;
    /// <summary>
    /// Both start at Vector3.zero, and stencilFileName above starts null; a zero scale collapses
    /// anything it is applied to, so set stencilScale before use.
    /// </summary>
    public static Vector3 stencilScale = Vector3.zero;
    public static Vector3 stencilPosition = Vector3.zero;
    /// <summary>
    /// 背景
    /// </summary>
    public static string userCubmeap;
    /// <summary>
    /// 当前小区天气
    /// </summary>
    public static CityWeather cityWeather;
    public static bool isNewRenderResult = false;
    #endregion

    #region 加载提示
    /// <summary>
    /// NGUI事件拦截控制
    /// </summary>
    public static bool nguiEventIntercept = false;
    /// <summary>
    /// The load counter and loadProgress both start at 0; loadHint starts as an empty string rather
    /// than null, so it can be shown without a null check.
    /// </summary>
    public static int matURLLoadCount = 0;
    /// <summary>
    /// 加载提示
    /// </summary>
    public static string loadHint = string.Empty;
    public static float loadProgress = 0;
    /// <summary>
    /// 是否开始了批量加载
    /// </summary>
    public static bool isBatching = false;
    #endregion

    #region 鼠标操作
    /// <summary>
    /// 当前选中的物体,PolygonCube中包含(Item, MiddleLine, InnerLine, IconPoint, maritLine, TouchLine)
    /// </summary>
    public static List<SelectedObject> selectedObjects;
    /// <summary>
    /// 当前坐标是否在其他物体上
    /// </summary>
    public static int isOverSelected;
    public static float deleteDelay = 0.15f;
    /// <summary>
    /// 选择物体的中心点
    /// </summary>
    public static Vector3 aloneHoverCenter;
    /// <summary>
    /// MD5List and HomeMD5List further down are two separate lists; MD5List is null until created.
    /// </summary>
    public static List<string> MD5List;
    /// <summary>
    /// GUI窗口最小化
    /// </summary>
    public static Rect minRect = new Rect(0.75f, 0.75f, 0.25f, 0.25f);
    /// <summary>
    /// GUI窗口
    /// </summary>
    public static Rect maxRect = new Rect(0, 0, 1, 1);
    /// <summary>
    /// Movement speeds are plain multipliers of 15, 1.0 and 0.05; changing one does not affect the
    /// others.
    /// </summary>
    public static float moveSpeed = 15;
    public static float rotateSpeed = 1.0F;
    public static float stepSpeed = 0.05F;

    public static string scene_version = "v1.4";
    /// <summary>
    /// scrollSpeed is 5; the field-of-view bounds that follow are 10 and 140, with the minimum
    /// below the maximum.
    /// </summary>
    public static float scrollSpeed = 5;
    /// <summary>
    /// 视野角度
    /// </summary>
    public static float fieldOfViewMin = 10;
    /// <summary>
    /// 视野角度
    /// </summary>
    public static float fieldOfViewMax = 140;
    #endregion
    #region
    /// <summary>
    /// 载入下载html的md5列表
    /// </summary>
    public static List<string> HomeMD5List = new List<string>();
    /// <summary>
    /// 输出可移动位置信息
    /// </summary>
    public static string info = string.Empty;
    /// <summary>
    /// 方案配置文件
    /// </summary>
    public static XMLManager xmlManager;
    #endregion

    #region 格式化数据精度
    /// <summary>
    /// Parallel to asixIndex: element i of one pairs with element i of the other, so both must keep
    /// three entries in the same order.
    /// </summary>
    public static Vector3[] asix = { Vector3.right, Vector3.up, Vector3.forward };
    public static int[] asixIndex = { 9, 10, 11 };
    /// <summary>
    /// A standard .NET numeric format: ToString("f6") writes six decimal places, so 1.5f becomes
    /// "1.500000".
    /// </summary>
    public static string floatPrecision = "f6";
    #endregion

    #region 材质光效
    /// <summary>
    /// Null until loaded, like the shader list and lightmap names that follow.
    /// </summary>
    public static List<string[]> matAttributeNames;

    /// <summary>
    /// Maps a text key to a text value; it is null until built, so lookups must check it first.
    /// </summary>
    public static Dictionary<string, string> shaderList;
    public static string lightmap1;
    public static string lightmap2;
    public static string lightmapA;
    public static string lightmapB;
    /// <summary>
    /// Unity's LightmapsMode enum; it starts at its zero value until assigned.
    /// </summary>
    public static LightmapsMode lightmapsMode;
    public static string cubemapChannel = "_Cube";
    /// <summary>
    /// 环境光
    /// </summary>
    public static Cubemap shareCubemap;
    /// <summary>
    /// 位置的速度
    /// </summary>
    public static float object_TranslateSpeed = 0.2f;
    /// <summary>
    /// 旋转物体的速度
    /// </summary>
    public static float object_RotateSpeed = 10.0f;
    /// <summary>
    /// Defaults to 0, while the translate and rotate speeds above are preset to 0.2 and 10.
    /// </summary>
    public static float object_speed;
    #endregion

    #region lightmap
    /// <summary>
    /// Null until the lights are collected by another script.
    /// </summary>
    public static List<Light> environmentLights;
    #endregion

    #region 
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public static string batchReturnInfo = string.Empty;
    /// <summary>
    /// 图片宽度
    /// </summary>
    public static int snapshotWidth = Screen.width;
    /// <summary>
    /// 当前事件
    /// </summary>
    public static Event guiEvent;
    /// <summary>
    /// 材质类型对应列表
    /// </summary>
    public static Dictionary<string, List<string>> vrayMaterials;
    #endregion
    /// <summary>
    /// 室内建筑面积
    /// </summary>
    public static float homeArea;

    /// <summary>
    /// Each list holds four width-x-height strings from smallest to largest; the pano list is
    /// taller than wide, for example 300x400, while the others are wider than tall.
    /// </summary>
    public static string[] quality_static = { "320x240", "640x480", "800x600", "1024x768" };
    public static string[] quality_pano = { "150x200", "300x400", "900x1200", "3000x4000" };
    public static string[] quality_vidio = { "160x120", "320x240", "640x480", "800x600" };

    /// <summary>
    /// The three selections are null until chosen; nothing here checks that they match an entry in
    /// the lists above.
    /// </summary>
    public static string selStaticQuality;
    public static string selPanoQuality;
    public static string selVidioQuality;
    /// <summary>
    /// Null until assigned, like sqlite and commHMModifer below.
    /// </summary>
    public static LocalFilesController lfc;
    public static SQLiteManager sqlite;
    /// <summary>
    /// File name only, without a folder; the tables array that follows lists three names.
    /// </summary>
    public static string sqlDatabase = "ClientDatabase.db3";
    public static string[] sqlTables = { "T_MainUpgrade", "T_HelpUpgrade", "T_UserInfo" };
    public static string sqlPassword = "<SQLITE_PASSWORD>";
    public static HomeMaterialModifer commHMModifer;
    /// <summary>
    /// 当前建筑层数
    /// </summary>
    public static int curBuildLayer;
    /// <summary>
    /// 支持创建的层数 NGUI
    /// </summary>
    public static string[] layerNumers = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };
    /// <summary>
    /// 总层数上限
    /// </summary>
    public static int layerLimit = 10;
    /// <summary>
    /// 层高列表
    /// </summary>
    public static List<float> layerHeights;
    /// <summary>
    /// 层高下限
    /// </summary>
    public static float minLayerHeight = 2.2f;
    /// <summary>
    /// 层高上限
    /// </summary>
    public static float maxLayerHeight = 5.5f;
    /// <summary>
    /// 默认层高
    /// </summary>
    public static float defaultLayerHeight = 2.8f;
    /// <summary>
    /// 总楼层数
    /// </summary>
    public static int totalBuilder;
    /// <summary>
    /// 天花板孔洞厚度
    /// </summary>
    public static float ceilingHolesThickness = 0.02f;
    /// <summary>
    /// 错缝
    /// </summary>
    public static float[] staggeredRange = new float[] { 0f, 150f };

    #region 标签字段文字
    /// <summary>
    /// Twelve room labels in display order.
    /// </summary>
    public static string[] labelTexts = new string[] { "客厅", "主卧室", "餐厅", "厨房", "客房", "儿童房", "保姆房", "书房", "玻璃房", "洗手间", "浴室", "阳台" };
    /// <summary>
    /// 是否显示标签
    /// </summary>
    public static bool showLabel = true;
    #endregion

    /// <summary>
    /// 买材质
    /// </summary>
    public static Dictionary<string, BuyData> realBuy;

    /// <summary>
    /// 请求升级
    /// </summary>
    public static bool isCheckUpgrade = true;

    /// <summary>
    /// 网络
    /// </summary>
    public static bool isUseNet = true;
    /// <summary>
    /// Starts true, like isUseNet and isCheckUpgrade above.
    /// </summary>
    public static bool isFullScrreen = true;

    /// <summary>
    /// These image names stay null until assigned, as do timeout and exitButton below.
    /// </summary>
    public static string logo;
    public static string aboutLogo;
    public static string loginBg;
    public static string registerBg;
    public static string quitAppBg;
    /// <summary>
    /// 超时重试图标
    /// </summary>
    public static string timeout;
    /// <summary>
    /// 退出游戏按钮
    /// </summary>
    public static string exitButton;

    /// <summary>
    /// Builds the text by appending each set flag's name with no separator, always in the order
    /// StaticFrame, Animation, Panorama, Stereo. For example, StaticFrame | Panorama gives
    /// "StaticFramePanorama", and no flags give an empty string.
    /// </summary>
    public static string GetRenderTypes(RenderTypes rts)
    {
        string strRenderType = string.Empty;
        // Each line tests one flag with a bitwise AND; a nonzero result means the flag is set, and
        // its enum name is appended.
        strRenderType += (rts & RenderTypes.StaticFrame) == 0 ? "" : RenderTypes.StaticFrame.ToString();
        strRenderType += (rts & RenderTypes.Animation) == 0 ? "" : RenderTypes.Animation.ToString();
        strRenderType += (rts & RenderTypes.Panorama) == 0 ? "" : RenderTypes.Panorama.ToString();
        strRenderType += (rts & RenderTypes.Stereo) == 0 ? "" : RenderTypes.Stereo.ToString();
        return strRenderType;
    }

    /// <summary>
    /// Reverses GetRenderTypes by substring search, so the joined text round-trips:
    /// "StaticFramePanorama" yields StaticFrame | Panorama. Order and separators do not matter,
    /// unknown words are ignored, matching is case-sensitive, an empty string gives 0, and a null
    /// argument throws when IndexOf is called on it.
    /// </summary>
    public static RenderTypes ParseRenderTypes(string s)
    {
        // Starts with no flag set; each word found ORs its flag in, so several words combine.
        RenderTypes renderType = 0;
        // IndexOf returns -1 when the word is absent, so >= 0 means it appears anywhere, including
        // inside a longer string.
        if (s.IndexOf("StaticFrame") >= 0)
        {
            renderType |= RenderTypes.StaticFrame;
        }
        if (s.IndexOf("Animation") >= 0)
        {
            renderType |= RenderTypes.Animation;
        }
        if (s.IndexOf("Panorama") >= 0)
        {
            renderType |= RenderTypes.Panorama;
        }
        if (s.IndexOf("Stereo") >= 0)
        {
            renderType |= RenderTypes.Stereo;
        }
        return renderType;
    }
}
/// <summary>
/// Plain holder for one movement update: a move vector, crouch and jump flags, and a look position;
/// the constructor only copies the four values.
/// </summary>
public class ActivDatas
{
    public Vector3 move;
    public bool crouch;
    public bool jump;
    public Vector3 lookPos;

    public ActivDatas(Vector3 move, bool crouch, bool jump, Vector3 lookPos)
    {
        this.move = move;
        this.crouch = crouch;
        this.jump = jump;
        this.lookPos = lookPos;
    }
}
/// <summary>
/// Holds a point list and left and right floor and room heights; vs stays null until assigned.
/// </summary>
public class DivideWalls
{
    public List<Vector3> vs;
    public float leftFloorHeight;
    public float rightFloorHeight;
    public float leftRoomHeight;
    public float rightRoomHeight;

    public static void SetData(List<DivideWalls> dws)
    {
        // A null list returns at once without error.
        if (dws == null)
        {
            return;
        }
        foreach (DivideWalls dw in dws)
        {

        }
    }
}
