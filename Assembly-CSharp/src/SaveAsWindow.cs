/*
 * Save-as window. Text fields collect a name and address, and three rows of category buttons are
 * built from the Database arrays and handed to panel controllers. OnSave checks the inputs, then
 * StartSave posts a WWWForm through jsonManager. The form holds the layout XML and the scene
 * snapshot, both base64, plus the region keys, the 1-based category codes and the share flag.
 * Update turns a reply that has not arrived within saveDelay seconds into a failure.
 * AddRoomCallback stops that timer and records the result in Database.userInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Text;
using UnityEngine;

using HomeTypeCore;



public class SaveAsWindow : MonoBehaviour 
{
	public GameObject selectButton;	
	public GameObject selectButton_;	
	public GameObject roomContainer;

	public DorpListController DropList_RoomType;
	public DorpListController DropList_RoomStyle;
	public DorpListController DropList_RoomSpace;

	public GUISkin skin;
	public GameObject nameFrame;

	private Rect roomNameRect;
	private Rect addressRect;
	private Rect describeRect;

	private JSonManager jsonManager;
	private RoomTypeSelectController rtsc;
	private RoomStyleSelectController rssc;
	private RoomSpaceSelectController rc;
	private ScopeController sc;
	
	
	
	/// <summary>
	/// -1 means nothing chosen yet; the Set...List methods then select entry 0.
	/// </summary>
	private int roomTypeIndex = -1;
	private int roomStyleIndex = -1;
	private int roomSpaceIndex = -1;

	private int loadedLevel;

	private string roomName = string.Empty;
	private string address = string.Empty;
	private string describe = string.Empty;
	
	private CameraDesignController cameraDesigncontroller;

	private bool startSaveTimer;
	private float saveTime;
	/// <summary>
	/// Seconds after the request before Update reports failure.
	/// </summary>
	private float saveDelay = 15;

	private string info = "xxx";
	
	void Awake()
	{
		 jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
		sc = GetComponent<ScopeController>();
	}
	
	void Update()
	{
		// Null when the scene has no CameraDesignController; StartSave then builds the XML from
		// Database.pd instead.
		if(loadedLevel != Application.loadedLevel)
		{
			cameraDesigncontroller = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
			loadedLevel = Application.loadedLevel;
		}
		
		cameraDesigncontroller = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));

		// AddRoomCallback clears startSaveTimer, so the timeout fires only when no reply arrives.
		if(startSaveTimer && Time.time - saveTime > saveDelay)
		{
			startSaveTimer = false;
			transform.parent.GetComponent<NGUICommUIController>().OnCloseWindowButOpen_SaveAsFail("未知异常。");
		}
	}
	
	
	void Start()
	{
		roomNameRect = new Rect(208,175,250,30);
		addressRect = new Rect(208,458,250,30);
		describeRect = new Rect(208,358,600,80);
		
		
		SetRoomTypeSelect();
		SetRoomStyleSelect();
		SetRoomSpaceSelect();
	}
	
	void OnGUI()
	{
		// The fields are not drawn while a message window is up.
		if (Database.popMessageWindow)
			return;
		
		
		roomName = GUI.TextField(roomNameRect,roomName,skin.GetStyle("TextField"));
		address = GUI.TextField(addressRect,address,skin.GetStyle("TextField"));
		describe = GUI.TextArea(describeRect,describe,skin.GetStyle("TextField"));
		
	}
	
	private void SetRoomTypeSelect()
	{
		
		Vector3 nextPos = DropList_RoomType.transform.position;
		
		List<tk2dButton> tbs = new List<tk2dButton>();
		List<tk2dButton> tbs_ = new List<tk2dButton>();
		
		int preWorldLength = 0;
		
		for(int i = 0 ; i < Database.roomTypeArray.Length; i++)
		{
			
			// Each pair is spaced by the label length of the previous entry.
			if(i > 0)
			{
				preWorldLength = Database.roomTypeArray[i-1].Length;
			}
			
			Vector3 curPos;
			// Two buttons per entry: one named "<i>type" and a second, 0.1 nearer in z, named
			// "<i>type_". StartSave parses the index from these names.
			tbs.Add(CreateSelectObject(selectButton,"type",i,nextPos, preWorldLength,out curPos,0).GetComponent<tk2dButton>());
			tbs_.Add( CreateSelectObject(selectButton_,"type_",i,nextPos, preWorldLength,out curPos,-0.1f).GetComponent<tk2dButton>());
			nextPos = curPos;
		}
		
		
		rtsc = GetComponent<RoomTypeSelectController>();
		if(rtsc!=null)
		{
			rtsc.UpEvent = true;
			rtsc.buttons = tbs.ToArray();
			rtsc.buttons_ = tbs_.ToArray();
			rtsc.ForceBuild();
		}
		
	}
	
	private void SetRoomStyleSelect()
	{
		
		Vector3 nextPos = DropList_RoomStyle.transform.position;
		
		List<tk2dButton> tbs = new List<tk2dButton>();
		List<tk2dButton> tbs_ = new List<tk2dButton>();
		
		int preWorldLength = 0;
		
		for(int i = 0 ; i < Database.roomStyleArray.Length; i++)
		{
			
			if(i > 0)
			{
				preWorldLength = Database.roomStyleArray[i-1].Length;
			}
			
			Vector3 curPos;
			tbs.Add(CreateSelectObject(selectButton,"style",i,nextPos, preWorldLength,out curPos,0).GetComponent<tk2dButton>());
			tbs_.Add( CreateSelectObject(selectButton_,"style_",i,nextPos, preWorldLength,out curPos,-0.1f).GetComponent<tk2dButton>());
			nextPos = curPos;
		}
		
		
		rssc = GetComponent<RoomStyleSelectController>();
		if(rssc!=null)
		{
			rssc.UpEvent = true;
			rssc.buttons = tbs.ToArray();
			rssc.buttons_ = tbs_.ToArray();
			rssc.ForceBuild();
		}
	}
	
	private void SetRoomSpaceSelect()
	{
		
		Vector3 nextPos = DropList_RoomSpace.transform.position;
		
		List<tk2dButton> tbs = new List<tk2dButton>();
		List<tk2dButton> tbs_ = new List<tk2dButton>();
		
		int preWorldLength = 0;
		
		for(int i = 0 ; i < Database.roomSpaceArray.Length; i++)
		{
			
			if(i > 0)
			{
				preWorldLength = Database.roomSpaceArray[i-1].Length;
			}
			
			Vector3 curPos;
			tbs.Add(CreateSelectObject(selectButton,"space",i,nextPos, preWorldLength,out curPos,0).GetComponent<tk2dButton>());
			tbs_.Add( CreateSelectObject(selectButton_,"space_",i,nextPos, preWorldLength,out curPos,-0.1f).GetComponent<tk2dButton>());
			nextPos = curPos;
		}
		
		
		rc = GetComponent<RoomSpaceSelectController>();
		if(rc!=null)
		{
			rc.UpEvent = true;
			rc.buttons = tbs.ToArray();
			rc.buttons_ = tbs_.ToArray();
			rc.ForceBuild();
		}
	}

	private GameObject CreateSelectObject(GameObject bt,string name,int index,Vector3 pos, int preWorldLength,out Vector3 curPos,float z)
	{
		GameObject newBT = (GameObject)Instantiate(bt);	
		newBT.name = index + name;
		newBT.transform.parent = roomContainer.transform;
		
		// 14 units per character of the previous label plus 40. A 2-character label gives 68.
		Vector3 offset = Vector3.right*(preWorldLength*14+40);
		offset.z=z;
		newBT.transform.position = pos + offset;
		
		curPos = newBT.transform.position;
		
		return newBT;
	}
	
	private void SetRoomTypeList()
	{
		ListDataCollection source = new ListDataCollection(Database.roomTypeArray);
		source.ReBuildIndex();
		DropList_RoomType.CreateList(source);
		
		if (roomTypeIndex == -1)
		{
			DropList_RoomType.GetComponent<DorpListController>().SelectChangeEvent(0);
		}
	}
	
	private void SetRoomStyleList()
	{
		
		ListDataCollection source = new ListDataCollection(Database.roomStyleArray);
		source.ReBuildIndex();
		DropList_RoomStyle.CreateList(source);
		
		if (roomStyleIndex == -1)
		{
			DropList_RoomStyle.GetComponent<DorpListController>().SelectChangeEvent(0);
		}
	}
	
	private void SetRoomSpaceList()
	{
		ListDataCollection source = new ListDataCollection(Database.roomSpaceArray);
		source.ReBuildIndex();
		DropList_RoomSpace.CreateList(source);
		if (roomSpaceIndex == -1)
		{
			DropList_RoomSpace.GetComponent<DorpListController>().SelectChangeEvent(0);
		}
	}

	#region responde

	void OnSave()
	{
		if(roomName.Trim() == string.Empty)
		{
			return;
		}

		// Saving needs a choice in every category and scope, a non-blank name and a snapshot;
		// otherwise it returns silently.
		if(rc.curClick == null || rssc.curClick == null || rtsc.curClick == null)
		{
			return;
		}

		if(sc.curClick == null)
		{
			return;
		}

		if(Database.sceneSnapshot == null)
		{
			return;
		}

		StartCoroutine(StartSave());
	}

	IEnumerator StartSave()
	{
		transform.parent.GetComponent<NGUICommUIController>().OnCloseWindowButOpen_SaveAsing();
		
		// Waits until the end of the frame so the saving window change is drawn before the form is
		// built.
		yield return new WaitForEndOfFrame();

		if(jsonManager!=null)
		{
			
		WWWForm form = new WWWForm();
			
			try
			{
				#region

				//小区Id
				form.AddField("tradeId",Database.tradeId_addRoom);

				form.AddField("roomName",roomName);
				
				NGUIProvinceCityAreaController pcac = GetComponent<NGUIProvinceCityAreaController>();
				form.AddField("province",pcac.curProvinceKey);
				form.AddField("city",pcac.curCityKey);
				form.AddField("area",pcac.curAreaKey);

				//房间地址
				form.AddField("address",address);
				
				//包含家具标记
				form.AddField("furniture",1);
				
				//xml file
				if(cameraDesigncontroller !=null )
				{
					XmlDocument doc = cameraDesigncontroller.GetXmlDocument();
					
					string bytes = Convert.ToBase64String(Utility.GetXMLByte(doc));
					form.AddField("xmlFile",bytes);

				}
				else
				{
					
					XmlDocument doc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);						
					
					string bytes = Convert.ToBase64String(Utility.GetXMLByte(doc));
					form.AddField("xmlFile",bytes);

				}
				
				//roombyte file
				form.AddField("smallPicture",Convert.ToBase64String(Database.sceneSnapshot));
				
				string tem = rtsc.curClick.name;
				//户型类型
				form.AddField("roomType",(int)Utility.ParseInt(tem.Replace("type",string.Empty))+1);
				
				tem = rssc.curClick.name;
				//装修风格
				form.AddField("roomStyle",(int)Utility.ParseInt(tem.Replace("style",string.Empty))+1);
				
				tem = rc.curClick.name;
				//户型空间
				form.AddField("roomSpace",(int)Utility.ParseInt(tem.Replace("space",string.Empty))+1);
				
                //ping duan house area
				form.AddField("roomArea",Database.homeArea.ToString("f2"));

				tem = sc.curClick.name;
				//户型公开许可字段
				form.AddField("shareFlag",(int)Utility.ParseInt(tem.Replace("scope",string.Empty)));

				#endregion

				Database.userInfo.saveFileInfo = new SaveFileInfo();
				
				Database.userInfo.saveFileInfo.roomName = roomName;
				Database.userInfo.saveFileInfo.province = pcac.curProvinceKey;
				Database.userInfo.saveFileInfo.city = pcac.curCityKey;
				Database.userInfo.saveFileInfo.area = pcac.curAreaKey;
				Database.userInfo.saveFileInfo.address = address;
				
				Database.userInfo.saveFileInfo.furniture = 1;
				
				Database.userInfo.saveFileInfo.roomType = (int)Utility.ParseInt(rtsc.curClick.name.Replace("type",string.Empty))+1;
				
				Database.userInfo.saveFileInfo.roomStyle = (int)Utility.ParseInt(rssc.curClick.name.Replace("style",string.Empty))+1;
				
				Database.userInfo.saveFileInfo.roomSpace = (int)Utility.ParseInt(rc.curClick.name.Replace("space",string.Empty))+1;
				
				Database.userInfo.saveFileInfo.roomArea = Database.homeArea;
				
				Database.userInfo.saveFileInfo.shareFlag =(int)Utility.ParseInt(tem.Replace("scope",string.Empty));
			}
			catch(Exception ex)
			{
				Debug.Log("Error = " + ex);
				info = ex.ToString();
			}

			// info ends up holding the encoded form body.
			this.info =  Encoding.Default.GetString(form.data);

			// Starts the timeout that Update watches. If jsonManager is null, nothing is sent and
			// the timer never starts.
			startSaveTimer = true;
			saveTime = Time.time;

			StartCoroutine(jsonManager.SendRequest(Database.jsonURL,form,this,"AddRoomCallback"));
		}
		
	}

	void AddRoomCallback()
	{
		startSaveTimer = false;

		info = jsonManager.rawString;
		
		// Success only when the reply parsed and its retCode field equals respond_success.
		if(jsonManager.jsonData!=null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			gameObject.SetActive(false);

			Database.userInfo.saveFileName = roomName;
			Database.userInfo.isSaved = true;
			Database.userInfo.curSaveRoomId = jsonManager.jsonData["roomId"].ToString();
			Database.userInfo.roomName = roomName;
			
			// savedAndNew picks the next step: open a new layout, or show the success window.
			if(Database.savedAndNew)
			{
				transform.parent.GetComponent<NGUICommUIController>().OnNewCancelSave();
			}
			else
			{
				transform.parent.GetComponent<NGUICommUIController>().OnCloseWindowButOpen_SaveAsSuccess();
			}

		}
		else
		{
			// The server's retMsg is shown, or a fixed message when no JSON was parsed.
			string msg = jsonManager.jsonData != null ? jsonManager.jsonData[Database.retMsg].ToString():"网络故障。";
			transform.parent.GetComponent<NGUICommUIController>().OnCloseWindowButOpen_SaveAsFail(msg);

		}
	}

	#endregion


}
