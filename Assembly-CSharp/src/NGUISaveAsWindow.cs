/*
 * Save-as dialog that posts the layout XML, a base64 snapshot and the chosen room details to
 * Database.jsonURL, then shows the outcome. Four child panels (PanelNormal, PanelWait,
 * PanelSucceed, PanelFail) are switched by name. OnSaveAs starts the request and a 15-second wait
 * timer. Either AddRoomCallback or the timeout in Update ends the wait, shows the result and
 * starts a 10-second countdown back to the normal panel. isSaving blocks a second request until
 * OnIKnow resets it.
 */
using UnityEngine;
using System.Xml;
using HomeTypeCore;

public class NGUISaveAsWindow : MonoBehaviour {
	
	public UIPanel roomType;
	public UIPanel roomStyle;
	public UIPanel roomSpace;
 	public UIPanel authority;
	
	public UIInput roomInput;
	public UIInput estateInput;
	
	public GameObject radioButton;

	public int selType;
	public int selStyle;
	public int selSpace;
	public int selAuthority;
	
	/// <summary>
	/// saveDelay is how long a request may run and returnDelay is how long the result stays up,
	/// both in seconds of Time.time.
	/// </summary>
	private float saveDelay = 15;
	private string roomName;
	
	private JSonManager jsonManager;
	private CameraDesignController cameraDesigncontroller;
	private NGUICommUIController commController;
	private bool isSaving = false;
	private bool waitTimer = false;
	private float waitStartTime;
	
	private  float returnDelay = 10;
	private bool returnTimer;
	private float returnStartTime;
	public string timeSecond;
	
	public string msg = string.Empty;
	public string saveHint;
	
	void Awake()
	{
		commController = GameObject.FindObjectOfType(typeof(NGUICommUIController)) as NGUICommUIController;
		jsonManager = transform.root.GetComponent<JSonManager >();
		CloseAllPanel();
		NGUITools.SetActive(transform.FindChild("PanelNormal").gameObject,true);
		pca = this.GetComponentInChildren<NGUIProvinceCityAreaController>();
		// The first list-complete event switches pca off its default selection.
		pca.ListCompleteEvent += new NGUIProvinceCityAreaController.ListCompleteEventHandler(DefaultSearch);
	}
	
	void DefaultSearch(object sender)
	{
		pca.useDefault = false;
	}
	
	void Update()
	{
		if(waitTimer)
		{
			float t = Time.time - waitStartTime;
			// If no callback arrives within saveDelay seconds, the failure panel is shown and the
			// result countdown starts.
			if(t > saveDelay)
			{
				waitTimer = false;
				returnTimer = true;
				returnStartTime = Time.time;
				OnResult("保存失败。远程服务器响应超时！" , "PanelFail");
				Database.commLoading.OnChange(1.0f,string.Empty);
			}
		}
		
		if(returnTimer)
		{
			// timeSecond holds the whole seconds left, e.g. 3.6 shows "4"; both methods called at
			// zero clear returnTimer, so this runs once.
			float t = returnDelay - (Time.time - returnStartTime);
			timeSecond = t.ToString("f0");
			if(t <= 0)
			{
				if(Database.userInfo.isSaved)
				{
					OnIKnowSucceed();
				}
				else
				{
					OnIKnow();
				}
			}
		}
	}
	
	void Start()
	{
		// Each panel gets its own toggle group number, so its radio buttons exclude only one
		// another.
		SetRadioButton(Database.roomTypeArray,roomType,101);
		SetRadioButton(Database.roomStyleArray,roomStyle,102);
		SetRadioButton(Database.roomSpaceArray,roomSpace,103);
		SetRadioButton(Database.authorityArray,authority,104);
	}
	
	void OnEnable ()
	{
		// On the T and W platforms the name and address inputs are filled with MD5 hashes of a
		// random value and the current time.
		if(Database.isTouch == HomeTypeCore.PlatformType.T.ToString() || Database.isTouch == HomeTypeCore.PlatformType.W.ToString())
		{
			roomInput.value = HomeTypeCore.Utility.MD5Encrypt(Random.value.ToString()
			                                                  + System.DateTime.Now.ToLocalTime().ToString());
							
			estateInput.value = HomeTypeCore.Utility.MD5Encrypt(Random.value.ToString()
			                                                    + System.DateTime.Now.ToLocalTime().ToString());
		}
	}
	
	private void SetRadioButton(string[] texts , UIPanel panel ,int group)
	{
		for(int i =0 ; i < texts.Length ;i ++)
		{
			GameObject go = NGUITools.AddChild(panel.gameObject , radioButton);
			UIToggle toggle = go.GetComponent<UIToggle>();
			
			toggle.group = group;
			
			// The toggle's onChange calls OnToggleChange with the button itself as the argument;
			// the first button starts selected.
			EventDelegate ed = new EventDelegate(this , "OnToggleChange");
			EventDelegate.Parameter etr = new EventDelegate.Parameter();
			etr.obj = go;
			ed.parameters = new EventDelegate.Parameter[] { etr };
			
			toggle.onChange.Add(ed);
				
			if(i == 0)
				toggle.value = true;
			
			UILabel label = go.GetComponentInChildren<UILabel>();
			label.text = texts[i];
			
			if(Database.isTouch != HomeTypeCore.PlatformType.T.ToString() 
			&& Database.isTouch != HomeTypeCore.PlatformType.W.ToString())
			{
				// Label width grows with text length, e.g. 4 characters give 4*13+20 = 72 by 14,
				// and the collider is resized to match.
				label.SetDimensions(texts[i].Length*13+20,14);
				label.ResizeCollider();
			}
		}
		panel.GetComponent<UITable>().repositionNow = true;
	}
	
	public void OnToggleChange(GameObject obj)
	{
		bool value = obj.GetComponent<UIToggle>().value;
		// Only a toggle turning on counts; the parent panel's name picks the field, and the value
		// is the 1-based index of the label text, e.g. the third entry gives 3, while text not in
		// the array gives 0.
		if(value)
		{
			string text = obj.GetComponentInChildren<UILabel>().text;
			switch (obj.transform.parent.name)
	        {
		        case "PanelRoomType":
					selType = System.Array.IndexOf<string>(Database.roomTypeArray,text)+1;
		            break;
		        case "PanelRoomStyle":
					selStyle = System.Array.IndexOf<string>(Database.roomStyleArray,text)+1;
		            break;
		        case "PanelRoomSpace":
					selSpace = System.Array.IndexOf<string>(Database.roomSpaceArray,text)+1;	
		            break;
				case "PanelRoomAuthority":
					selAuthority = System.Array.IndexOf<string>(Database.authorityArray,text)+1;
		            break;
			}
		}
	}
	
	private NGUIProvinceCityAreaController pca;
	public void OnSaveAs(string roomName, string estate,string curProvinceKey,string curCityKey , string curAreaKey,string describe,bool useAndroid)
	{
		
		roomName = roomName.Trim();
		estate = estate.Trim();
		describe = describe.Trim();
		
		// These silent returns leave isSaving unchanged; an empty name returns with a hint before
		// isSaving is set, so the user can retry.
		if(Database.sceneSnapshot == null)
			return;
		if(jsonManager == null)
			return;
		if(isSaving)
			return;
		
		if(string.IsNullOrEmpty(roomName))
		{
			saveHint = "必须填写户型名称！";
			return ;
		}
		
		isSaving = true;
		this.roomName = roomName;
		
		WWWForm form = new WWWForm();
		form.AddField("tradeId",Database.tradeId_addRoom);
		form.AddField("roomName",roomName);
		
		form.AddField("province",curProvinceKey);
		form.AddField("city",curCityKey);
		form.AddField("area",curAreaKey);
		form.AddField("address",estate);
		form.AddField("furniture",Utility.IsFurniture());
		
		form.AddField("roomType",selType);
		form.AddField("roomStyle",selStyle);
		form.AddField("roomSpace",selSpace);
		form.AddField("roomArea",Database.homeArea.ToString("f2"));
		
		form.AddField("shareFlag",selAuthority);
		
		int platformType = 1;
		if(useAndroid)
		{
			platformType = 2;
		}
		form.AddField("platform_type", platformType);
		
		// Layout XML comes from CameraDesignController when one exists, otherwise from
		// Database.xmlManager over the current polygons; either way it is sent as base64.
		cameraDesigncontroller = GameObject.FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController;
		if(cameraDesigncontroller != null)
		{
			XmlDocument xml = cameraDesigncontroller.GetXmlDocument();
			form.AddField("xmlFile",System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(xml)));
		}
		else
		{
			XmlDocument xml = Database.xmlManager.SaveContent(Database.pd.polygons,Database.pd,XMLManager.SceneType.D3,false);
			form.AddField("xmlFile",System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(xml)));
		}
		
		form.AddField("smallPicture",System.Convert.ToBase64String(Database.sceneSnapshot));
		// saveFileInfo mirrors the submitted fields before any response arrives.
		Database.userInfo.saveFileInfo = new SaveFileInfo();
		Database.userInfo.saveFileInfo.roomName = roomName;
		Database.userInfo.saveFileInfo.province = curProvinceKey;
		Database.userInfo.saveFileInfo.city = curCityKey;
		Database.userInfo.saveFileInfo.area = curAreaKey;
		Database.userInfo.saveFileInfo.address = estate;
		Database.userInfo.saveFileInfo.furniture = Utility.IsFurniture();
		Database.userInfo.saveFileInfo.roomType = selType;
		Database.userInfo.saveFileInfo.roomStyle = selStyle;
		Database.userInfo.saveFileInfo.roomSpace = selSpace;
		Database.userInfo.saveFileInfo.roomArea = Database.homeArea;
		Database.userInfo.saveFileInfo.shareFlag = selAuthority;
		
		//显示等待层面
		waitTimer = true;
		waitStartTime = Time.time;
		
		msg = string.Empty;
		
		Database.commLoading.OnChange(1.0f," ");
		
		CloseAllPanel();
		NGUITools.SetActive(transform.FindChild("PanelWait").gameObject,true);
		// The callback is named by string, so renaming AddRoomCallback requires changing this
		// argument too.
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL,form,this,"AddRoomCallback"));
		
	}
	
	private void AddRoomCallback()
	{
		// Stops the timeout and starts the result countdown. Success needs the response's retCode
		// field to equal respond_success; it then stores the new roomId and marks the user's room
		// as saved.
		waitTimer = false;
		returnTimer = true;
		returnStartTime = Time.time;
		
		Database.commLoading.OnChange(1.0f,string.Empty);
		
		if(jsonManager.jsonData != null)
		{
			string sign = jsonManager.jsonData[Database.retCode].ToString();
			if(sign == Database.respond_success)
			{
				Database.userInfo.saveFileName = roomName;
				Database.userInfo.isSaved = true;
				Database.userInfo.curSaveRoomId = jsonManager.jsonData["roomId"].ToString();
				Database.userInfo.roomName = roomName;
				OnResult("保存成功！" , "PanelSucceed");
			}
			else
			{
				OnResult("保存失败。" + jsonManager.jsonData[Database.retMsg].ToString() , "PanelFail");
			}
		}
		else
		{
			OnResult("保存失败。未知网络异常！", "PanelFail");
		}
	}
	
	private void OnResult(string m , string p)
	{
		// Outside the T and W platforms, the panel named p is shown with msg. On them, all panels
		// close and the shared message UI shows m, with joy when p contains "Succeed" and angry
		// otherwise.
		if(Database.isTouch != HomeTypeCore.PlatformType.T.ToString() 
		&& Database.isTouch != HomeTypeCore.PlatformType.W.ToString())
		{
			msg = m;
			CloseAllPanel();
			NGUITools.SetActive(transform.FindChild(p).gameObject,true);
		}
		else
		{
			CloseAllPanel();
			if(p.IndexOf("Succeed")>=0)
			{
				commController.v_joy = true;
				commController.v_angry = false;
				commController.v_warn = false;
				commController.v_message = m;
				commController.v_cancelbutton = true;
				commController.SetState(NGUICommUIController.UIState.Normal);
				commController.SetState(NGUICommUIController.UIState.VersatileMessage);
			}
			else
			{
				commController.v_joy = false;
				commController.v_angry = true;
				commController.v_warn = false;
				commController.v_message = m;
				commController.v_cancelbutton = true;
				commController.SetState(NGUICommUIController.UIState.Normal);
				commController.SetState(NGUICommUIController.UIState.VersatileMessage);
			}
		}
	}
	
	void CloseAllPanel()
	{
		NGUITools.SetActive(transform.FindChild("PanelNormal").gameObject,false);
		NGUITools.SetActive(transform.FindChild("PanelWait").gameObject,false);
		NGUITools.SetActive(transform.FindChild("PanelSucceed").gameObject,false);
		NGUITools.SetActive(transform.FindChild("PanelFail").gameObject,false);
	}
	
	public void OnCancel()
	{
		transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
	}
	
	public void OnIKnow()
	{
		// Clearing isSaving here, which OnIKnowSucceed also reaches, is what allows another save.
		returnTimer = false;
		isSaving = false;
		msg = string.Empty;
		CloseAllPanel();
		NGUITools.SetActive(transform.FindChild("PanelNormal").gameObject,true);
	}
	
	public void OnIKnowSucceed()
	{
		OnIKnow();
		transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
		if(Database.savedAndNew)
		{
			transform.parent.GetComponent<NGUICommUIController>().OnNewCancelSave();
		}
	}
}
