/*
 * Runs the client's startup as a chain of named coroutine steps, held in initOrder and started one
 * at a time by StartInit through Unity's string-based StartCoroutine. Each step loads files or
 * sends a form to the JSON service, and its success path increments current and calls StartInit
 * again, so a step that fails or never answers halts the chain. Failures in most steps call
 * ShowTimeout instead of advancing. The results go into static Database fields, and the final step
 * loads the main scene. Update mirrors the active WWW download's progress into
 * Database.loadProgress between the per-step progress values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using HomeTypeCore;
using System.Linq;

/// <summary>
/// Must sit on a GameObject that also has a JSonManager, because Awake fetches it and every request
/// callback reads its jsonData and rawString.
/// </summary>
public class Config : MonoBehaviour
{
	public NGUILoadingController nguilpc;
	/// <summary>
	/// Panel that ShowTimeout activates when a step fails.
	/// </summary>
	public GameObject timeout;
	//是否展示简易版本。
	//true: 渲染从桌面客户端调用web.官网调用不能设置成true.
	bool isSimpleShow = false;
    public GameObject timeoutBg;
    public GameObject exitButtonBg;
	
	/// <summary>
	/// Awake has already run by now, so initOrder already points at the simple list when
	/// isSimpleShow is set.
	/// </summary>
	void Start()
    {
	    // In offline mode the database is reset and the main scene is requested at once. There is
	    // no return, so the loading setup below still runs.
	    if (!Database.isUseNet)
        {
            InitDatabase();
            Application.LoadLevel(Database.isTouch + "UI_Comm");
        }
        NGUISeparationCustomer.ChangeTimeoutBg(timeoutBg);
        NGUISeparationCustomer.ChangeExitButtonBg(exitButtonBg);

		int width = Screen.width;
		int height = Screen.height;
		//createLoading
		int loadingWidth = 350;  //rectLoading
		int loadingHeight = 30;
		loadingRect = new Rect((width - loadingWidth)*0.5f,(height - loadingHeight)*0.5f,loadingWidth,loadingHeight);     
		// Marks the shared state busy and sets current to zero, so the first step in initOrder
		// starts first.
		Database.state = new State();
		Database.state.busy = true;
		current = 0;
		StartInit();
	}
	
	
	private string sharedCubemapPath = "";
	/// <summary>
	/// Starts the step at index current. Progress is (current + 1) / count, so with the eight
	/// default steps the first shows 0.125 and CompleteInit shows 1.0. Nothing runs once current
	/// passes the end of the list.
	/// </summary>
	private void StartInit()
	{
		if (current < initOrder.Count)
		{
			string fun = initOrder[current];
			curFun = fun;
			Database.loadProgress = (current + 1)/(float)initOrder.Count;
			Debug.Log (fun);
			nguilpc.OnChange(Database.loadProgress,"Is initializing. " + fun + " ……");
			StartCoroutine(fun);			
		}
		
	}
	
	IEnumerator CheckRun()
	{
		yield return new WaitForEndOfFrame();
		
		current++;
		StartInit();
	}
	/// <summary>
	/// URL of the asset bundle that LoadSharedCubemap downloads.
	/// </summary>
	public static string cubemapPath = string.Empty;
    public void Exit() {
        Application.Quit();
    }
    /// <summary>
    /// Fills the bar to 1 with no text and shows the timeout panel. current is not advanced, so no
    /// further step starts.
    /// </summary>
    void ShowTimeout() {
        nguilpc.OnChange(1, string.Empty);
        NGUITools.SetActive(timeout, true);
    }
	/// <summary>
	/// Downloads the configuration from configPath and parses it into a new XMLManager, which every
	/// later step reads. Only a successful download with a true parse result moves on.
	/// </summary>
	IEnumerator LoadConfig()
	{
		www = new WWW( configPath );
		yield return www;
        UnityEngine.Debug.LogError(configPath);
        if (www.error == null) {
            Database.xmlManager = new XMLManager();
            bool isOk = Database.xmlManager.ParseConfig(www.text);
            if (isOk) {
                current++;
                StartInit();
            } else {
                ShowTimeout();
            }
        } else {
            Debug.Log(www.error);
            ShowTimeout();
        }
        // Clearing www stops Update from copying this download's progress.
        www = null;
    }
    /// <summary>
    /// Resets the global editing state to one floor: layerHeights starts with the single default
    /// height that matches totalBuilder = 1 and curBuildLayer = 0. An existing userInfo is kept but
    /// marked as saved. The four boolean settings are re-read from PlayerPrefs on each call.
    /// </summary>
    private void InitDatabase()
    {
        Database.info = string.Empty;
        Database.pd = new ProductData();
        if (Database.userInfo == null) {
            Database.userInfo = new UserInfo();
        }
        Database.provinceList = new Dictionary<string, string>();
        Database.cityList = new Dictionary<string, Dictionary<string, string>>();
        Database.areaList = new Dictionary<string, Dictionary<string, string>>();
        Database.userRenderCameras = new List<CameraInfo>();
        Database.curSelectCameraInfos = new List<int>();
        Database.userInfo.isSaved = true;
        Database.lfc = new LocalFilesController();
        Database.layerHeights = new List<float>();
        Database.layerHeights.Add(Database.defaultLayerHeight);
        Database.totalBuilder = 1;  //默认一层建筑
        Database.curBuildLayer = 0;
        Database.roleInitStates = new List<RoleInitState>();
        Database.notSaveOpenFile = GetSystemSetValue("notSaveOpenFile");
        Database.closeUsePassword = GetSystemSetValue("closeUsePassword");
        Database.hideRenderCameraIcon = GetSystemSetValue("hideRenderCameraIcon");
        Database.notEditRenderCamera = GetSystemSetValue("notEditRenderCamera");
        Database.drs = new DynamicRelationship();
    }
    /// <summary>
    /// 获取一个布尔型值
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private bool GetSystemSetValue(string key) {
        return string.IsNullOrEmpty(PlayerPrefs.GetString(key)) ? false : bool.Parse(PlayerPrefs.GetString(key));
    }
	/// <summary>
	/// Copies the parsed configuration into Database. It must run right after LoadConfig and before
	/// any network step, because it sets the server base URL and resets the province, city and area
	/// collections through InitDatabase at its end.
	/// </summary>
	IEnumerator SystemDataInit()
	{
	    yield return new WaitForEndOfFrame();
	    Database.matAttributeNames = new List<string[]>();

	    // The order matters: the lists are stored by position as color, float, textureScale and
	    // texture2d, at indexes 0 to 3.
	    Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("color", typeof(string[])));
	    Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("float", typeof(string[])));
	    Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("textureScale", typeof(string[])));
	    Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("texture2d", typeof(string[])));

		Database.server = (string)Database.xmlManager.ParseConfigValue("server", typeof(string));
		// The value read from the config just above is replaced at once, so the server base is
		// always ClientInit.host with a trailing slash. defaultLightUrl below is built from this
		// value.
		Database.server = ClientInit.host + "/";

	    Database.shaderList = Database.xmlManager.ParseShaderList();
	    //输出配置
	    Database.floatPrecision = (string)Database.xmlManager.ParseConfigValue("outputPrecision", typeof(string));
	    //最大渲染数
	    Database.limitRender = (int)Database.xmlManager.ParseConfigValue("limitRender", typeof(int));
	    Database.exportPath = (string)Database.xmlManager.ParseConfigValue("exportPath", typeof(string));

	    //判断是烘焙模式
	    string lightmapsMode = (string)Database.xmlManager.ParseConfigValue("lightmapsMode", typeof(string));
	    // Enum.Parse takes the configured text as a LightmapsMode member name and throws if it
	    // names none. The mode then decides whether the lightmap names use the Far/Near pair or
	    // the Color/Scale pair, as full "-0" names and as bare prefixes.
	    Database.lightmapsMode = (LightmapsMode)((int)System.Enum.Parse(typeof(LightmapsMode), lightmapsMode));
	    if (Database.lightmapsMode == LightmapsMode.Dual) {
	        Database.lightmap1 = "LightmapFar-0";
	        Database.lightmap2 = "LightmapNear-0";
	        Database.lightmapA = "LightmapFar-";
	        Database.lightmapB = "LightmapNear-";
	    } else {
	        Database.lightmap1 = "LightmapColor-0";
	        Database.lightmap2 = "LightmapScale-0";
	        Database.lightmapA = "LightmapColor-";
	        Database.lightmapB = "LightmapScale-";
	    }
	    LightmapSettings.lightmapsMode = Database.lightmapsMode;

	    //全局天空球
	    string path = (string)Database.xmlManager.ParseConfigValue("sharedCubemap", typeof(string));
	    // An empty path skips the step. Otherwise LoadSharedCubemap is inserted directly after the
	    // current step so it runs next. This lengthens the list, so later progress fractions are
	    // computed over one more step.
	    if (path != string.Empty) {
	        sharedCubemapPath = path;
	        initOrder.Insert(current + 1, "LoadSharedCubemap");
	    }

        //默认参数配置.
        Database.defaultLightUrl = Database.xmlManager.ParseMultiConfigValue(Database.server, (string)Database.xmlManager.ParseConfigValue("lightDefine", typeof(string)));
        Debug.Log("@@@"+Database.defaultLightUrl);
	    Database.defaultDoors = Database.xmlManager.ParseDefaultDoorWindow("doorDefine");
	    Database.defaultWindows = Database.xmlManager.ParseDefaultDoorWindow("windowDefine");
        Database.defaultStairs = Database.xmlManager.ParseDefaultStairs("stairsDefine");
        Database.defaultPost = Database.xmlManager.ParseDefaultPost("postDefine");
	    Database.xmlManager.ParseTradeId();

	    //使用说明
	    Database.xmlManager.ParseInstruct();
	    //户型空间配置
	    Database.xmlManager.ParseTypeStyleSpace();
	    //房间默认数据
        Database.xmlManager.ParseRoomData();

	    InitDatabase();
	    current++;
	    StartInit();
	}

	/// <summary>
	/// The last step. It flags initialisation as done, turns off running in the background, and
	/// loads either the simple-show scene or the main scene named from Database.isTouch plus
	/// "UI_Comm".
	/// </summary>
	IEnumerator CompleteInit()
	{
	    yield return new WaitForEndOfFrame();
		Database.isInitialise = true;
		Application.runInBackground = false;
        if (isSimpleShow) {
            Application.LoadLevel("SimpleShow");
        } else {
            Application.LoadLevel(Database.isTouch + "UI_Comm");
        }
	}
	
	/// <summary>
	/// Takes the bundle's main asset as a Cubemap and renames it. Unload(false) then releases the
	/// bundle while keeping the loaded cubemap alive in Database.shareCubemap.
	/// </summary>
	IEnumerator LoadSharedCubemap() 
	{
        UnityEngine.Debug.LogError(cubemapPath);
		www = new WWW(cubemapPath);
		yield return www;
		if (www.error == null) {
            Database.shareCubemap = www.assetBundle.mainAsset as Cubemap;
            Database.shareCubemap.name = "SharedCubeMap";
			www.assetBundle.Unload(false);
			current++;
			StartInit();
		} else {
            Debug.LogError(cubemapPath);
            ShowTimeout();
		}
        Debug.LogError("###");
		www = null;
	}


	//Province
	IEnumerator PreLoadData_Province() {
		yield return new WaitForEndOfFrame();

		// Asks the service for the top-level area list, meaning the provinces.
		WWWForm form = new WWWForm();
		form.AddField("tradeId", Database.tradeId_queryAreaList);

		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_Province"));
    }

	/// <summary>
	/// Stores the province map and copies its keys, in dictionary enumeration order, into
	/// Database.provinceKeyList. CityWeather later looks up the default province's index in that
	/// list. A null parse result neither advances nor shows the timeout panel.
	/// </summary>
	void OnCallback_Province() {
		if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			Database.provinceList = JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]);
			if (Database.provinceList != null) {
				curIndex = Database.provinceList.Count - 1;
				provinceKeyList = new string[Database.provinceList.Count];
				Database.provinceList.Keys.CopyTo(provinceKeyList, 0);
				Database.provinceKeyList = new List<string>();
				Database.provinceKeyList.AddRange(provinceKeyList);	
				current++;
				StartInit();
			}
        }
        else
        {
            ShowTimeout();
        }
	}

	private string[] provinceKeyList;
	private int curIndex;

	//Cities
	IEnumerator PreLoadData_City() {
		yield return new WaitForEndOfFrame();
		
		WWWForm form = new WWWForm();
		form.AddField("tradeId", Database.tradeId_queryAreaList);
		form.AddField("areaId", provinceKeyList[curIndex]);

		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_City"));
	}

	void OnCallback_City() {
		if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			Database.cityList.Add(provinceKeyList[curIndex], JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));
			if (curIndex > 0) {
				curIndex--;
				StartCoroutine(PreLoadData_City());
			} else {
				current++;
				StartInit();
			}
		}
	}

	IEnumerator QueryAllClass() {
		yield return new WaitForEndOfFrame();
		WWWForm form = new WWWForm();
		form.AddField("tradeId", Database.tradeId_queryAllClass);

		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_QueryAllClass"));
	}

	/// <summary>
	/// Asks JSonManager to parse the product categories from the response. A missing or failed
	/// response shows the timeout panel.
	/// </summary>
	void OnCallback_QueryAllClass() {
        Debug.Log(jsonManager.rawString);
		if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			JSonManager.ParseClassList(jsonManager.jsonData);
			current++;
			StartInit();
		}
        else
        {
            ShowTimeout();
        }
	}

	IEnumerator CheckLogin() {
		yield return new WaitForEndOfFrame();
		
		WWWForm form = new WWWForm();
		form.AddField("tradeId", Database.tradeId_checkLogin);
		
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_CheckLogin"));
	}

	void OnCallback_CheckLogin() {
		if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			JSonManager.ParseIsLogin(jsonManager.jsonData, ref Database.userInfo);
		}
		current++;
		StartInit();
	}

	IEnumerator LoadFbxTemplet() {
		yield return new WaitForEndOfFrame();
		www = new WWW(Utility.GetSameFolderPath("fbx.xml"));
		yield return www;
		if (www.error == null) {
			FbxExporter.XmlToFbx(www.text.ToString());
			current++;
			StartInit();
		} 
	}
    IEnumerator LoadVrayMaterialList() {
        yield return new WaitForEndOfFrame();
        www = new WWW(Utility.GetSameFolderPath(matPath));
        yield return www;
        if (www.error == null && Database.xmlManager.ParseVrayMaterialList(www.text)) {
            current++;
            StartInit();
        }
    }
	string matPath = "vrayMaterialList.xml";

    /// <summary>
    /// Fetches the client notice list. Its callback only decides whether the notice popup should
    /// appear.
    /// </summary>
    IEnumerator PreProclamation() {
        yield return new WaitForEndOfFrame();
		WWWForm form = new WWWForm();
		form.AddField("tradeId", Database.tradeId_queryClientMessageList);
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PreProclamation"));
	}

    /// <summary>
    /// Advances whatever the response is. The popup flag is changed only on a successful reply.
    /// </summary>
    void OnCallback_PreProclamation() {
        string imageUrl = string.Empty;
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            int a, b;
            List<ImageData> imageDataList = JSonManager.ParseProclamationList(jsonManager.jsonData, out a, out b);
            DateTime lastCreateTime = new DateTime();
            if (imageDataList.Count > 0) {
                lastCreateTime = GetMaxTime(imageDataList);
            }
            //处理判断
            Database.isPopProclamation = false;  //不弹出公告

            try {
                string readTime = PlayerPrefs.GetString("readProclamationTime");
                // A stored read time that is missing counts as DateTime.MinValue. With at least
                // one dated notice the popup then shows, and with no notices lastCreateTime is
                // also MinValue and it does not.
                DateTime readDateTime = !string.IsNullOrEmpty(readTime) ? Convert.ToDateTime(readTime) : new DateTime();
                // For example, a stored read time one day older than the newest notice's
                // createTime sets the flag. A stored time that Convert.ToDateTime cannot parse
                // also sets it, through the catch.
                if (readDateTime < lastCreateTime) {
                    Database.isPopProclamation = true;
                }
            } catch {
                Database.isPopProclamation = true;
            }
        }
        current++;
        StartInit();
    }

    /// <summary>
    /// Returns the latest createTime in the list. Entries with an empty createTime count as
    /// DateTime.MinValue, and an empty list returns MinValue.
    /// </summary>
    DateTime GetMaxTime(List<ImageData> list) {
        DateTime maxTime = new DateTime();
        foreach(ImageData imgDta in list) {
            DateTime tmpTime = new DateTime();
            if (!string.IsNullOrEmpty(imgDta.createTime)) {
                tmpTime = Convert.ToDateTime(imgDta.createTime);
            }
            if (tmpTime > maxTime) {
                maxTime = tmpTime;
            }
        }
        return maxTime;
    }

    /// <summary>
    /// Asks the weather service for the user's city. This must come after the province step,
    /// because the reply is matched against Database.provinceKeyList.
    /// </summary>
    IEnumerator CityWeather() {
        yield return new WaitForEndOfFrame();

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_diy3d_queryCityWeather);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_CityWeather"));
    }
    void OnCallback_CityWeather() {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Database.cityWeather = JSonManager.ParseCityWeather(jsonManager.jsonData); 
            //切换默认省市区.
            string pid = Database.cityWeather.city[0].ToString() + Database.cityWeather.city[1].ToString();
            for(int i = 2;i<Database.cityWeather.city.Length;i++)
            {
                pid = pid + "0";
            }
            int pIndex = Database.provinceKeyList.IndexOf(pid);
            if (pIndex >= 0)
            {
                Database.nguiDefaultProvinceIndex = pIndex;
                Database.nguiDefaultProvinceId = pid;
                Database.nguiDefaultCityId = Database.cityWeather.city;
                // The parameterised overload fetches only this province's cities, and its
                // callback, not this one, advances the sequence.
                StartCoroutine(PreLoadData_City(pid));
            }
            else
            {
                ShowTimeout();
            }
        }
        else
        {
            ShowTimeout();
        }
    }

    IEnumerator PreLoadData_City(string pid) {
        yield return new WaitForEndOfFrame();

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryAreaList);
        form.AddField("areaId", pid);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PreCity"));
    }

    /// <summary>
    /// Finds the default city's position among the province's city keys. useDefault is set only
    /// when the stored default city index is above zero, and the sequence advances either way. Any
    /// exception is caught and shows the timeout panel instead.
    /// </summary>
    void OnCallback_PreCity() {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            try {
                Dictionary<string, string> cities = JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]);
                string[] cityKeys = new string[cities.Count];
                cities.Keys.CopyTo(cityKeys, 0);
                List<string> cityKeyList = new List<string>();
                cityKeyList.AddRange(cityKeys);
                int cityIndex = cityKeyList.IndexOf(Database.nguiDefaultCityId);
                if (cityIndex >= 0) {
                    Database.nguiDefaultCityIndex = cityIndex;
                }
                int offsetStart = 0;
                int offsetEnd = 0;
                Utility.GetListOffset(17, 4, 20, out offsetStart, out offsetEnd);
                if (Database.nguiDefaultCityIndex > 0) {
                    Database.useDefault = true;
                }
                current++;
                StartInit();
            } catch {
                ShowTimeout();
            }
        }
    }

    /// <summary>
    /// Runs before Start, so the JSonManager reference and the choice of step list are in place
    /// before the first step starts.
    /// </summary>
    void Awake()
    {
        rect = new Rect(10, Screen.height - 50, Screen.width - 20, 40);
        jsonManager = GetComponent<JSonManager>();
        if(isSimpleShow)
        {
            initOrder = initOrderSimple;
        }
    }

    private Rect rect;
    private JSonManager jsonManager;
    
    /// <summary>
    /// While a WWW download is in flight, its fraction replaces the per-step progress value set by
    /// StartInit.
    /// </summary>
    void Update()
    {
        if (www != null)
        {
            Database.loadProgress = www.progress;
        }
    }

    /// <summary>
    /// URL of the configuration file that LoadConfig downloads.
    /// </summary>
    public static string configPath;
    string curFun;
    UnityEngine.Resolution[] res;
    /// <summary>
    /// The step names must match coroutine method names exactly, because StartInit starts them by
    /// string. Steps that read another step's results must come after it: config before data,
    /// provinces before CityWeather.
    /// </summary>
    List<string> initOrder = new List<string>() { "LoadConfig", "SystemDataInit", "PreLoadData_Province", "QueryAllClass",
                                    "PreProclamation", "CityWeather",  "PreRenderInfo", "CompleteInit" };
    List<string> initOrderSimple = new List<string>() { "LoadConfig", "SystemDataInit", "CompleteInit" };
    int current;
    WWW www;
    Rect loadingRect;

    /// <summary>
    /// Counts the render-list pages still awaited. Each successful page reply decrements it, and
    /// Report advances when it reaches zero.
    /// </summary>
    int preRenderTotalPage;
    IEnumerator PreRenderInfo()
    {
        // Clears the pending render ids before any page reply appends to them.
        Database.userInfo.curRenderIDs = new List<string>();
        yield return new WaitForEndOfFrame();
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingList);
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PreRenderInfo"));
    }

    /// <summary>
    /// ParseRenderLists supplies the page count and, in a, a record count. With no records the step
    /// is finished at once. Otherwise one request per page, numbered from 0, is sent in the same
    /// frame, and the step finishes in Report.
    /// </summary>
    void OnCallback_PreRenderInfo()
    {
        Debug.Log(jsonManager.rawString);
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            int a;
            JSonManager.ParseRenderLists(jsonManager.jsonData, out preRenderTotalPage, out a);
            if (a > 0)
            {
                for (int i = 0; i < preRenderTotalPage; i++)
                {
                    LoadRenderInfo(i);
                }
            }
            else
            {
                current++;
                StartInit();
            }
        }
        else
        {
            ShowTimeout();
        }
    }

    void LoadRenderInfo(int i)
    {
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingList);
        form.AddField("currPage", i.ToString());
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_LoadRenderInfo"));
    }

    /// <summary>
    /// Appends this page's pending render ids to userInfo.curRenderIDs and counts the page as done.
    /// A reply that is not a success is not counted.
    /// </summary>
    void OnCallback_LoadRenderInfo()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            JSonManager.ParseNoRenderId(jsonManager.jsonData, ref Database.userInfo.curRenderIDs);
            preRenderTotalPage--;
            Report();
        }
    }

    /// <summary>
    /// Moves to the next step only after every page has come back. For three pages, the counter
    /// goes 3, 2, 1, 0, and the sequence advances on the third success.
    /// </summary>
    void Report()
    {
        if(preRenderTotalPage == 0)
        {
            current++;
            StartInit();
        }
    }
}
