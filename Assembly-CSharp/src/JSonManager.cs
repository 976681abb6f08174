/*
 * Sends form requests to the design service one at a time and turns its JSON replies into the
 * client's data objects. SendRequest with a param adds the request to a queue. Update starts the
 * head of the queue only when no request is running. StartSendRequest posts the form, attaching
 * the session cookie once Database.userInfo has a jsessionid. It then stores the reply in the
 * public fields and calls the sender's callback by name. The static Parse methods take the parsed
 * JsonData and build lists or dictionaries, and ParseClassList writes its results straight into
 * Database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;
using LitJson;
using UnityEngine;

public class JSonManager : MonoBehaviour
{
	/// <summary>
	/// Body text of the last finished request, reset to empty when the next request starts and left
	/// empty when the request fails.
	/// </summary>
	public string rawString;
	/// <summary>
	/// Parsed reply of the last request; null when the request failed or when the body is not valid
	/// JSON, so callbacks can test it before reading.
	/// </summary>
	public JsonData jsonData;
	public string errorMessage;
	/// <summary>
	/// The param given with the request whose callback is now being called; the next request
	/// overwrites it.
	/// </summary>
	public object param;
	/// <summary>
	/// Copy of the queue length, refreshed at the start of every Update so it can be watched in the
	/// inspector.
	/// </summary>
	public int queueNumber;
	/// <summary>
	/// True from the start of StartSendRequest until its callback has been called; while it is set,
	/// Update starts nothing new, which keeps requests in order.
	/// </summary>
	bool oping = false;
	
	/// <summary>
	/// One pending request, held in rqs until Update starts it.
	/// </summary>
	class RequestQueue
	{
		public string url;
		public WWWForm form;
		public MonoBehaviour sender;
		public string callback;
		public object param;
	}
	
	List<RequestQueue> rqs;

	// Use this for initialization
	void Start ()
	{
		jsonData = null;
		rqs = new List<RequestQueue>();
	}
	
	IEnumerator SendRequest(string url)
	{
		WWW www = new WWW (url);
		yield return www;
	}
	
	/// <summary>
	/// This overload never touches the queue: after the end of the frame it starts the request at
	/// once, even if another request is still running, and both then share rawString, jsonData and
	/// oping.
	/// </summary>
	public IEnumerator SendRequest(string url, WWWForm form, MonoBehaviour sender, string callback)
	{
		yield return new WaitForEndOfFrame();
		
		StartCoroutine(StartSendRequest(url, form, sender, callback, null));
	}
	
	/// <summary>
	/// Queued overload: waits for the end of the frame and then appends the request, so requests
	/// run in the order these coroutines reach this point.
	/// </summary>
	public IEnumerator SendRequest(string url, WWWForm form, MonoBehaviour sender, string callback, object param)
	{
		yield return new WaitForEndOfFrame();
		
		RequestQueue rq = new RequestQueue();
		
		rq.url = url;
		rq.form = form;
		rq.sender = sender;
		rq.callback = callback;
		rq.param = param;
		rqs.Add(rq);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Queue length is recorded before the early returns, so it is current even when nothing is
		// started.
		queueNumber = rqs.Count; 
		
		if(rqs.Count == 0)
			return;
		
		if(oping)
			return;
		
		// StartCoroutine runs StartSendRequest up to its first yield before it returns, so oping
		// is already true when this Update ends and the next frame's Update waits.
		RequestQueue rq = rqs[0];
		
		StartCoroutine(StartSendRequest(rq.url, rq.form, rq.sender, rq.callback, rq.param));
		rqs.RemoveAt(0);
	}
	
	public void ClearList()
	{
		// Stops the running request as well, so its callback is never called; oping is reset by
		// hand because the stopped coroutine will not reach its own reset.
		StopAllCoroutines();
		oping = false;
		// rqs is created in Start, so ClearList can be called before Start without failing.
		if(rqs != null)
		{
			rqs.Clear();
		}
	}
	
	static int num = 0;

	/// <summary>
	/// Runs one request from start to callback; the callback has no arguments and reads this
	/// manager's rawString, jsonData and param.
	/// </summary>
	public IEnumerator StartSendRequest(string url, WWWForm form, MonoBehaviour sender, string callback, object param)
	{
		
		oping = true;
		
		Utility.PrintForm(url, form);
		errorMessage = string.Empty;
		rawString = string.Empty;
		jsonData = null;
		
		WWW www;
		// jsessionid is filled by ParseIsLogin; once it is set, the cookie header carries the
		// server session with every later request.
		if(Database.userInfo != null && Database.userInfo.jsessionid != null)
		{
			Hashtable session_ident = new Hashtable();
			session_ident["Cookie"] = "JSESSIONID=" + Database.userInfo.jsessionid;
			// Headers can only be passed with the raw form bytes, so form.data is sent here
			// instead of the WWWForm itself.
			www = new WWW(url, form.data, session_ident);
			Debug.Log("JSESSIONID cookie attached");
		}
		else
		{
			www = new WWW(url, form);
		}
		
		yield return www;
		
		if (www.error == null)
#region Success
		{
			rawString = www.text;
			
			try
			{
				// A body that is not JSON leaves jsonData null but keeps rawString, so the
				// callback can still read the text.
				jsonData = JsonMapper.ToObject(rawString);
			}
			catch
			{
				jsonData = null;
			}
		}
#endregion
		else
#region Error
		{
			// On a network or HTTP error, rawString stays empty and jsonData stays null; the
			// callback is still called.
			Debug.Log(www.url + "," + www.error.ToString());
		}
#endregion
		
		this.param = param;
		
		// The callback is found by name on sender, so renaming that method breaks the call without
		// any compile error.
		if(sender != null)
		{
			sender.Invoke(callback, 0);
		}
		
		// Cleared only after the callback has been called, so a request the callback queues starts
		// no sooner than the next Update.
		oping = false;
	}
	
	public static Dictionary<string, string> ParsePlaceName(JsonData jds)
	{
		// Returns null when the reply is not an array or when any entry fails, for example a
		// missing key or a repeated areaId, because Dictionary.Add throws on duplicates.
		Dictionary<string, string> retData = null;
		if(jds.IsArray)
		{
			try
			{
				retData = new Dictionary<string, string>();
				// The "-1" entry is added first, so it comes ahead of the listed areas; a reply
				// that also contains areaId -1 fails with a duplicate key and returns null.
				retData.Add("-1", "不限");
				
				for(int i = 0; i < jds.Count; i++)
				{
					JsonData areaID = jds[i]["areaId"];
					JsonData areaname = jds[i]["areaName"];
					retData.Add(areaID.ToString(), areaname.ToString());
				}
			}
			catch(Exception ee)
			{
				Debug.Log(ee);
				retData = null;
			}
		}
		return retData;
	}
	
	public static List<RoomListData> ParseRoomList(JsonData jds, out int totalPage, out int currPage)
	{
		try
		{
			// Any missing key or failed read in this block jumps to the catch, and the method then
			// returns null with both page numbers 0.
			totalPage = (int)(HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString()));
			currPage = (int)(HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString()));

			List<RoomListData> ret = new List<RoomListData>();
			for(int i = 0; i < jds["roomList"].Count; i++)
			{
				RoomListData roomInfo = new RoomListData();
				roomInfo.roomId = jds["roomList"][i]["roomId"].ToString(); //房间编号
				roomInfo.roomName = jds["roomList"][i]["roomName"].ToString(); //房间名称
				roomInfo.roomType = (int)HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomType"].ToString()); //空间类型 1：住宅空间 2：创造空间
				roomInfo.roomDesign = (int)HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomDesign"].ToString()); //创造空间装修类型 1：空房 2：毛坯
				roomInfo.furniture = (int)HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["furniture"].ToString()); //家具
				roomInfo.roomStyle = (int)HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomStyle"].ToString()); //装修风格 1：现代 2：经典 3：田园 4：混搭
				roomInfo.roomSpace = (int)HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomSpace"].ToString()); //空间种类
				roomInfo.roomArea = HomeTypeCore.Utility.ParseFloat(jds["roomList"][i]["roomArea"].ToString()); //房间面积（单位平方米）
				roomInfo.province = jds["roomList"][i]["province"].ToString(); //房间所在省
				roomInfo.city = jds["roomList"][i]["city"].ToString(); //房间所在市
				roomInfo.area = jds["roomList"][i]["area"].ToString(); //房间所在区域
				roomInfo.address = jds["roomList"][i]["address"].ToString(); //房间地址
				roomInfo.imageUrl = jds["roomList"][i]["imageUrl"].ToString(); //房间图片URL
				roomInfo.xmlUrl = jds["roomList"][i]["xmlUrl"].ToString(); //房间数据XML包URL
				
				ret.Add(roomInfo);
			}

			return ret;
		}
		catch
		{
			
		}

		// The out parameters are set here because the catch path skips the assignments made in the
		// try.
		totalPage = 0;
		currPage = 0;
		return null;
	}
	
	public static void ParseClassList(JsonData jds)
	{
		// The list is replaced before SerchJson fills it, so each call rebuilds the category table
		// from scratch.
		Database.classListData = new List<ClassListData>();

		JSonManager.SerchJson(jds["subClass"]);

		// Levels "0", "1" and "2" become the three category tiers; string.Empty means these
		// results are not filtered by parent.
		Database.class_1 = ClassListData.Find(Database.classListData, "0", string.Empty);
		Database.class_2 = ClassListData.Find(Database.classListData, "1", string.Empty);
		Database.class_3 = ClassListData.Find(Database.classListData, "2", string.Empty);
		
		// For ZTL, every level-1 entry under parent "1001" except id "5745" is removed from
		// classListData; class_2 was built before this step and still holds those entries.
		if(Database.companyName == CompanyName.ZTL)
		{
			List<ClassListData> removes = new List<ClassListData>();
			foreach(ClassListData cld in Database.class_2)
			{
				if(cld.parentId == "1001" && cld.id != "5745")
				{
					removes.Add(cld);
				}
			}
			
			foreach(ClassListData remove in removes)
			{
				Database.classListData.Remove(remove);         
			}
		}
	}
	
	public static void SerchJson(JsonData jds)
	{
		// Walks the category tree depth first and adds each object entry before its children, so
		// parents always come before their subclasses in classListData.
		for(int i = 0 ; i < jds.Count ; i ++)
		{
			// Array entries are not added, and their children are not visited.
			if(jds[i].IsObject)
			{
				num ++;
				ClassListData data = new ClassListData();
				data.name = jds[i]["name"].ToString();
				data.level = jds[i]["level"].ToString();
				data.parentId = jds[i]["parentId"].ToString();
				data.id = jds[i]["id"].ToString();
				Database.classListData.Add(data);
			}
			
			if(!jds[i].IsArray)
			{
				// An entry with no subClass key throws here; the empty catch treats it as a leaf
				// and moves on to its siblings.
				try
				{
					SerchJson(jds[i]["subClass"]);
				}
				catch
				{}
			}
		}
	}
	
	public static List<ImageData> ParseModelList(JsonData jds, out int totalPage, out int curPage)
	{
		// The loop has no try, so one bad entry (for example a rise that is not a number) stops
		// the whole parse with an exception.
		List<ImageData> retList = new List<ImageData>();
		
		totalPage = 0;
		curPage = -1;
		
		for(int i = 0; i < jds["modelList"].Count; i++)
		{
			ImageData newIcon = new ImageData();
			
			newIcon.icon = jds["modelList"][i]["imageUrl"].ToString();     //缩略图，该路径可用
			// The download URL comes from Utility.MergeURLs, which is given the whole reply and
			// the item index rather than a single field.
			newIcon.modelURL = Utility.MergeURLs(jds, i); //模型压缩包,该路径可用
			newIcon.dragIcon = jds["modelList"][i]["imageUrl"].ToString(); //拖拽图片
			newIcon.title = jds["modelList"][i]["modelName"].ToString();
			newIcon.describe_title = jds["modelList"][i]["modelName"].ToString();
			// Price is shown with two decimals, e.g. "1299" becomes "￥1299.00".
			newIcon.describe_price = "￥" + HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["price"].ToString()).ToString("f2");
			// The size text keeps the raw length x width x height values with " cm" added; the
			// numeric sizes below divide the same values by 100.
			newIcon.describe_spec = jds["modelList"][i]["length"].ToString() + "x" + jds["modelList"][i]["width"].ToString() + "x" + jds["modelList"][i]["height"].ToString() + " cm";
			newIcon.describe = jds["modelList"][i]["modelDesc"].ToString();
			newIcon.classId = jds["modelList"][i]["classId1"].ToString(); //类别id
			newIcon.productId = jds["modelList"][i]["productId"].ToString(); //产品id
			newIcon.meterialFlag = jds["modelList"][i]["meterialFlag"].ToString(); //模型材质分类 1 木纹 2 石纹 3 金属 4 玻璃 5 玻璃钢 6 皮纹 7 烤漆 8 布纹 9 砖纹 10 墙砖 11 地砖 12 瓷砖

			newIcon.modelId = jds["modelList"][i]["modelId"].ToString(); //模型id
			newIcon.posFlag = jds["modelList"][i]["posFlag"].ToString();
			// Divided by 100 like the sizes, e.g. 45 becomes 0.45.
			newIcon.centerPosition = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["centerPosition"].ToString()) / 100f;
			newIcon.createTime = jds["modelList"][i]["lastUpdateTime"].ToString();
			newIcon.popDescribe = true;
			
			try
			{
				newIcon.gotoURL = jds["modelList"][i]["url"].ToString();
			}
			catch
			{
				newIcon.gotoURL = string.Empty;
			}
			
			string rise = jds["modelList"][i]["rise"].ToString();
			// An empty rise gives 1.0; otherwise rise/100, kept at no less than 0.01, e.g. "90"
			// gives 0.9 and "0" gives 0.01. Windows and curtains use this value, while doors use
			// 0.
			float dorHeight = rise == string.Empty ? 1.0f : Mathf.Max(0.01f, float.Parse(rise) / 100f);
			
			newIcon.modelFlag = jds["modelList"][i]["modelFlag"].ToString(); //模型分类开关：11 整体橱柜 12 门 13 移门 14 折叠门 15 1开大扳手窗 16 2开 17 3开 18 4开窗 19 推拉窗 21 组合 31 墙纸/墙漆 32 瓷砖 34 台面 35 踢脚线 33 地板 38 窗帘
			// The flag chooses the item type and, for doors and windows, the opening type,
			// direction and icon material; flags 13 and 14 are both sliding, and 19 is a
			// default-direction door with its own material.
			if(newIcon.modelFlag == "11") 
			{
				newIcon.type = ImageDataType.CabinetModel;
			}
			else if(newIcon.modelFlag == "12")
			{
				newIcon.type = ImageDataType.DoorModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				// Doors start at rise 0, unlike the window branches below, which use dorHeight.
				newIcon.modelRise = 0;
				newIcon.dirction = DoorDirction.Default;
				newIcon.holeType = HoleType.Door;
				newIcon.iconMatResource = "Materials/DoorMaterial";
			}
			else if(newIcon.modelFlag == "13")
			{
				newIcon.type = ImageDataType.DoorModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = 0;
				newIcon.dirction = DoorDirction.Slide;
				newIcon.holeType = HoleType.Door;
				newIcon.iconMatResource = "Materials/DoorMaterial";
			}
			else if(newIcon.modelFlag == "14")
			{
				newIcon.type = ImageDataType.DoorModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = 0;
				newIcon.dirction = DoorDirction.Slide;
				newIcon.holeType = HoleType.Door;
				newIcon.iconMatResource = "Materials/DoorMaterial3";
			}
			else if(newIcon.modelFlag == "19")
			{
				newIcon.type = ImageDataType.DoorModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = 0;
				newIcon.dirction = DoorDirction.Default;
				newIcon.holeType = HoleType.Door;
				newIcon.iconMatResource = "Materials/DoorMaterial_PushDrag";
			}
			else if(newIcon.modelFlag == "15")
			{
				newIcon.type = ImageDataType.WindowModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = dorHeight;
				newIcon.dirction = DoorDirction.Default;
				newIcon.holeType = HoleType.Window;
				newIcon.iconMatResource = "Materials/WindowMaterial_1open";
			}
			else if(newIcon.modelFlag == "16")
			{
				newIcon.type = ImageDataType.WindowModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = dorHeight;
				newIcon.dirction = DoorDirction.Default;
				newIcon.holeType = HoleType.Window;
				newIcon.iconMatResource = "Materials/WindowMaterial_2open";
			}
			else if(newIcon.modelFlag == "17")
			{
				newIcon.type = ImageDataType.WindowModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = dorHeight;
				newIcon.dirction = DoorDirction.Default;
				newIcon.holeType = HoleType.Window;
				newIcon.iconMatResource = "Materials/WindowMaterial_3open";
			}
			else if(newIcon.modelFlag == "18")
			{
				newIcon.type = ImageDataType.WindowModel;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = dorHeight;
				newIcon.dirction = DoorDirction.Default;
				newIcon.holeType = HoleType.Window;
				newIcon.iconMatResource = "Materials/WindowMaterial_4open";
			}
			else if(newIcon.modelFlag == "21")
			{
				newIcon.type = ImageDataType.GroupModel;
				// Group and material items reuse the same download URL under groupUrl or matURL.
				newIcon.groupUrl = newIcon.modelURL;
			}
			else if(newIcon.modelFlag == "31")
			{
				newIcon.type = ImageDataType.Material;
				newIcon.matURL = newIcon.modelURL;
			}
			else if(newIcon.modelFlag == "32")
			{
				newIcon.type = ImageDataType.Material;
				newIcon.matURL = newIcon.modelURL;
			}
			else if(newIcon.modelFlag == "33")
			{
			}
			else if(newIcon.modelFlag == "34")
			{
				newIcon.type = ImageDataType.CabinetModel;
			}
			else if(newIcon.modelFlag == "35")
			{
				newIcon.type = ImageDataType.CabinetModel;
			}
			else if(newIcon.modelFlag == "38")
			{
				newIcon.type = ImageDataType.Curtain;
				newIcon.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString()) / 100f;
				newIcon.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString()) / 100f;
				newIcon.modelRise = dorHeight;
				newIcon.holeType = HoleType.siggle;
			}
			
			// Flag 33 and any flag not listed keep the type that ImageData starts with.
			retList.Add(newIcon);
		}
		
		// Page numbers are read only after every entry has been parsed.
		totalPage = (int)HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		curPage = (int)HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		
		return retList;
	}
	
	//大小板块解析
	public static List<PartData> ParseParts(JsonData jds)
	{
		List<PartData> retList = new List<PartData>();
		
		// Each partList entry becomes a PartData with its id and name, in reply order;
		// PartData.FindPartIdByName later searches this list.
		for(int i = 0; i < jds["partList"].Count; i++)
		{
			PartData pd = new PartData();
			pd.partId = jds["partList"][i]["partId"].ToString(); //板块ID
			pd.partName = jds["partList"][i]["partName"].ToString(); //板块名称
			retList.Add(pd);
		}
		
		return retList;
	}
	
	//初始材质解析
	public static List<ImageData> ParseMaterialList(JsonData jds, out int totalPage, out int curPage)
	{
		List<ImageData> retList = new List<ImageData>();
		
		// The material reply has no page fields, so callers always get totalPage 0 and curPage -1.
		totalPage = 0;
		curPage = -1;
		
		for(int i = 0; i < jds["materialList"].Count; i++)
		{
			ImageData newIcon = new ImageData();
			
			newIcon.icon = jds["materialList"][i]["imageUrl"].ToString();     //缩略图，该路径可用
			
			jds["materialList"][i]["materialUrl"].ToString();
			newIcon.modelURL = jds["materialList"][i]["materialUrl"].ToString(); //模型压缩包,该路径可用
			newIcon.dragIcon = newIcon.icon; //拖拽图片
			newIcon.title = jds["materialList"][i]["materialDesc"].ToString();
			// The describe fields hold the entry's index as text, e.g. "2" for the third material.
			newIcon.describe_title = "" + i;
			newIcon.describe_price = "" + i;
			newIcon.describe_spec = "" + i;
			newIcon.describe = "没有说明";
			newIcon.type = ImageDataType.Material;
			
			retList.Add(newIcon);
		}
		
		return retList;
	}
	
	//是否已经登陆,如果可以登陆则userInfo包含账户值
	public static void ParseIsLogin(JsonData jds, ref UserInfo userInfo)
	{
		// isLogin is set only after both fields have been read, so a reply without userName or
		// jsessionid throws and leaves isLogin unchanged.
		userInfo.userName = jds["userName"].ToString();
		userInfo.jsessionid = jds["jsessionid"].ToString();
		userInfo.isLogin = true;
	}
	
	//版渲染数据解析
	public static List<RenderListInfo> ParseRenderLists(JsonData jds, out int totalPage, out int currPage)
	{
		// Page numbers are read first, so a reply without them fails before any entry is parsed.
		totalPage = (int)HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		currPage = (int)HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		
		List<RenderListInfo> renderList = new List<RenderListInfo>();
		for(int i = 0; i < jds["renderingList"].Count; i++)
		{
			RenderListInfo tempRenderList = new RenderListInfo();
			tempRenderList.renderingId = jds["renderingList"][i]["renderingId"].ToString();
			tempRenderList.renderingName = jds["renderingList"][i]["renderingName"].ToString();
			tempRenderList.renderingXmlFile = jds["renderingList"][i]["renderingXmlFile"].ToString();
			tempRenderList.roomId = jds["renderingList"][i]["roomId"].ToString();
			tempRenderList.roomName = jds["renderingList"][i]["roomName"].ToString();
			tempRenderList.addTime = jds["renderingList"][i]["addTime"].ToString();
			tempRenderList.status = jds["renderingList"][i]["status"].ToString();
			tempRenderList.refuseDesc = jds["renderingList"][i]["refuseDesc"].ToString();
			tempRenderList.startTime = jds["renderingList"][i]["startTime"].ToString();
			tempRenderList.finishTime = jds["renderingList"][i]["finishTime"].ToString();
			tempRenderList.videoOggUrl = jds["renderingList"][i]["videoOggUrl"].ToString();
			tempRenderList.imageCount = (int)HomeTypeCore.Utility.ParseInt(jds["renderingList"][i]["imageCount"].ToString());
			tempRenderList.solidImageCount = (int)HomeTypeCore.Utility.ParseInt(jds["renderingList"][i]["solidImageCount"].ToString());
			try
			{
				// The length is read as a time of day and turned into seconds, e.g. "00:01:30"
				// gives 90; a missing or unparsable value gives 0.
				string tempVideoOggLenght = jds["renderingList"][i]["videoOggLength"].ToString();
				DateTime time = DateTime.Parse(tempVideoOggLenght);
				tempRenderList.videoOggLenght = time.Hour * 60 * 60 + time.Minute * 60 + time.Second;
			}
			catch
			{
				tempRenderList.videoOggLenght = 0;
			}

			renderList.Add(tempRenderList);
		}
		return renderList;
	}
	
	//静态静物效果图解析
	public static List<RenderStaticListInfo> ParseRenderStaticLists(JsonData jds, out int totalPage, out int currPage)
	{
		totalPage = (int)HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		currPage = (int)HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		
		List<RenderStaticListInfo> renderList = new List<RenderStaticListInfo>();
		for(int i = 0; i < jds["imageList"].Count; i++)
		{
			RenderStaticListInfo tempRenderList = new RenderStaticListInfo();
			tempRenderList.imageId = jds["imageList"][i]["imageId"].ToString();
			tempRenderList.imageUrl = jds["imageList"][i]["imageUrl"].ToString();
			// The smaller image becomes the icon, and the full image stays in imageUrl.
			tempRenderList.iconUrl = jds["imageList"][i]["smallImageUrl"].ToString();
			tempRenderList.addTime = jds["imageList"][i]["addTime"].ToString();
			renderList.Add(tempRenderList);
		}
		return renderList;
	}
	
	//静态全景图解析
	public static List<RenderStaticListInfo> ParseRenderPanoLists(JsonData jds, out int totalPage, out int currPage)
	{
		totalPage = (int)HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		currPage = (int)HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		
		List<RenderStaticListInfo> renderList = new List<RenderStaticListInfo>();
		
		// The list is skipped when its value reads as empty text, and the method then returns an
		// empty list.
		if(string.IsNullOrEmpty(jds["solidImageList"].ToString()) == false)
		{
			for(int i = 0; i < jds["solidImageList"].Count; i++)
			{
				RenderStaticListInfo tempRenderList = new RenderStaticListInfo();
				tempRenderList.solidId = jds["solidImageList"][i]["solidId"].ToString();
				
				List<RenderPanoListInfo> tempPanoLists = new List<RenderPanoListInfo>();

				// Defaults to the first image, so a set with no position-1 image takes its icon
				// from the first image.
				int centerIndex = 0;
				for(int y = 0; y < jds["solidImageList"][i]["imageList"].Count; y++)
				{
					RenderPanoListInfo tempPanoList = new RenderPanoListInfo();
					tempPanoList.imageId = jds["solidImageList"][i]["imageList"][y]["imageId"].ToString();
					tempPanoList.imageUrl = jds["solidImageList"][i]["imageList"][y]["imageUrl"].ToString();
					tempPanoList.position = (int)HomeTypeCore.Utility.ParseInt(jds["solidImageList"][i]["imageList"][y]["position"].ToString());
					tempPanoLists.Add(tempPanoList);
					// If several images have position 1, the last one wins; e.g. positions 3,1,2
					// give centerIndex 1.
					if(tempPanoList.position == 1)
					{
						centerIndex = y;
					}
				}

				tempRenderList.pano = tempPanoLists.ToArray();
				// An empty imageList makes index 0 fail here and stops the parse.
				tempRenderList.iconUrl = jds["solidImageList"][i]["imageList"][centerIndex]["smallImageUrl"].ToString();
				renderList.Add(tempRenderList);
			}
		}
		return renderList;
	}
	
	
	//更新解析
	public static AutoUpdate.VersionInfo ParseUpgradeInfo(JsonData jds)
	{
		AutoUpdate.VersionInfo retData = new AutoUpdate.VersionInfo();
		// Any failure ends the try early and returns the object with only the fields set so far,
		// so callers can get a partly filled VersionInfo.
		try
		{
			//清除空格
			retData.version = jds["version"].ToString().Replace(" ", string.Empty); //检测版本
			retData.verDesc = jds["verDesc"].ToString().Replace(" ", string.Empty); //版本更新
			retData.updFlag = jds["updFlag"].ToString().Replace(" ", string.Empty); //是否强制升级 1是，0否
			retData.updDesc = jds["updDesc"].ToString().Replace(" ", string.Empty); //升级提示
			retData.url = jds["url"].ToString().Replace(" ", string.Empty); //升级包地址
			retData.md5 = jds["md5"].ToString().Replace(" ", string.Empty); //升级包md5值
			
			//清除所有“-”
			retData.version = retData.version.Replace("-", string.Empty); //检测版本
			retData.verDesc = retData.verDesc.Replace("-", string.Empty); //版本更新
			retData.updFlag = retData.updFlag.Replace("-", string.Empty); //是否强制升级 1是，0否
			retData.updDesc = retData.updDesc.Replace("-", string.Empty); //升级提示
			retData.url = retData.url.Replace("-", string.Empty); //升级包地址
			retData.md5 = retData.md5.Replace("-", string.Empty); //升级包md5值
			
			retData.time = Convert.ToDateTime(jds["updTime"].ToString());
			// updTime is the parsed updTime formatted as two-digit year, month, day, 12-hour hour,
			// minute and second.
			retData.updTime = retData.time.ToString("yyMMddhhmmss");
		}
		catch
		{

		}
		return retData;
	}

	//皮肤数据解析
	public static List<ImageData> ParseSkinList(JsonData jds, out int totalPage, out int curPage)
	{
		totalPage = (int)HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		curPage = (int)HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		
		List<ImageData> skinList = new List<ImageData>();
		
		for(int i = 0; i < jds["clientSkinList"].Count; i++)
		{
			ImageData imageData = new ImageData();
			// A skin reuses the ImageData fields: the skin package goes in modelURL and its id in
			// productId.
			imageData.modelURL = jds["clientSkinList"][i]["skinUrl"].ToString();
			imageData.title = jds["clientSkinList"][i]["skinDesc"].ToString();
			imageData.productId = jds["clientSkinList"][i]["skinId"].ToString();
			imageData.icon = jds["clientSkinList"][i]["imageUrl"].ToString();
			imageData.dragIcon = jds["clientSkinList"][i]["imageUrl"].ToString();
			imageData.type = ImageDataType.Skin;
			
			skinList.Add(imageData);
		}
		
		return skinList;
	}
	
	//消息通知解析
	public static List<ImageData> ParseProclamationList(JsonData jds, out int totalPage, out int curPage)
	{
		totalPage = (int)HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		curPage = (int)HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		
		List<ImageData> clientMessageList = new List<ImageData>();
		
		for(int i = 0; i < jds["clientMessageList"].Count; i++)
		{
			ImageData imageData = new ImageData();
			// Notices reuse ImageData: the message id goes in productId and its link in gotoURL.
			imageData.productId = jds["clientMessageList"][i]["msgId"].ToString();
			imageData.title = jds["clientMessageList"][i]["msgTitle"].ToString();
			imageData.gotoURL = jds["clientMessageList"][i]["msgUrl"].ToString();
			imageData.createTime = jds["clientMessageList"][i]["addTime"].ToString();
			
			clientMessageList.Add(imageData);
		}
		
		return clientMessageList;
	}
	
	//天气预报解析
	public static CityWeather ParseCityWeather(JsonData jds)
	{
		// Each field is copied as text; a missing key throws, and no CityWeather is returned.
		CityWeather rData = new CityWeather()
		{
			city = jds["city"].ToString(),
			cityName = jds["cityName"].ToString(),
			sysTime = jds["sysTime"].ToString(),
			temp1 = jds["temp1"].ToString(),
			weather1 = jds["weather1"].ToString(),
			wind1 = jds["wind1"].ToString(),
			temp2 = jds["temp2"].ToString(),
			weather2 = jds["weather2"].ToString(),
			wind2 = jds["wind2"].ToString(),
			temp3 = jds["temp3"].ToString(),
			weather3 = jds["weather3"].ToString(),
			wind3 = jds["wind3"].ToString(),
		};
		
		return rData;
	}
	
	//渲染ID作品解析
	public static void ParseNoRenderId(JsonData jds, ref List<string> result)
	{
		// Appends to the caller's list without clearing it, so the list must be non-null and may
		// already hold ids from earlier calls.
		for(int i = 0; i < jds["renderingList"].Count; i++)
		{
			// Only renders with an image count of 0 are added; an unreadable count is passed to
			// ParseInt as it stands.
			int imageCount = (int)HomeTypeCore.Utility.ParseInt(jds["renderingList"][i]["imageCount"].ToString());
			if(imageCount == 0)
			{
				string renderId = jds["renderingList"][i]["renderingId"].ToString();
				result.Add(renderId);
			}
		}
	}
	
	//商城快速购买数据解析
	public static Dictionary<string, BuyData> ParseBuyData(JsonData jds)
	{
		Dictionary<string, BuyData> rData = new Dictionary<string, BuyData>();

		for(int i = 0; i < jds["productList"].Count; i++)
		{
			BuyData buyData = new BuyData();
			buyData.price = HomeTypeCore.Utility.ParseFloat(jds["productList"][i]["price"].ToString());
			buyData.caizhi = jds["productList"][i]["caizhi"].ToString();
			buyData.brand = jds["productList"][i]["brand"].ToString(); //品牌名称
			buyData.image = jds["productList"][i]["image"].ToString(); //产品图片
			buyData.productName = jds["productList"][i]["productName"].ToString(); //产品名称
			buyData.productId = jds["productList"][i]["productId"].ToString(); //产品id
			buyData.mid = jds["productList"][i]["modelId"].ToString();
			
			// Entries are keyed by model id, and the first product for a model wins; later
			// products with the same modelId are dropped.
			if(rData.ContainsKey(buyData.mid) == false)
			{
				rData.Add(buyData.mid, buyData);
			}
		}

		return rData;
	}
}
