/*
 * Drives the floor-plan picker: it builds a search form from the region, type, style, size,
 * address and keyword controls, posts it through JSonManager, and fills a grid with one item per
 * returned row. The first search waits until the province/city/area controller reports that its
 * lists are loaded; after that, enabling the window or switching between own and shared plans
 * resets the filters and searches again. Paging, selection, double-click opening and deletion all
 * reuse the shared condition `sc` and the request id chosen in SetType. Server replies arrive in
 * GetComplete and OnCallback_DeleteFile, which are called by name.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using HomeTypeCore;
using System;

/// <summary>
/// NGUI户型选择窗口逻辑控制器
/// </summary>
public class NGUISelectHomeTypeWindow : MonoBehaviour
{
	/// <summary>
	/// 户型列表选择控件
	/// </summary>
	public UIPopupList typeList;

	/// <summary>
	/// 户型风格控件
	/// </summary>
	public UIPopupList styleList;

	/// <summary>
	/// 户型面积控件
	/// </summary>
	public UIPopupList spaceList;

	/// <summary>
	/// 删除按钮
	/// </summary>
	public GameObject deleteFileButton;

	/// <summary>
	/// 上传列表
	/// </summary>
	public UIToggle my;

	/// <summary>
	/// 公开列表
	/// </summary>
	public UIToggle all;

	/// <summary>
	/// Parent that holds the instantiated result items; it must carry a UIGrid, because SetImage
	/// repositions it.
	/// </summary>
	public GameObject listContainer;

	/// <summary>
	/// 户型列表选择列表
	/// </summary>
	public List<string> tList;

	/// <summary>
	/// 户型风格列表
	/// </summary>
	public List<string> cList;

	/// <summary>
	/// 户型面积列表
	/// </summary>
	public List<string> sList;

	/// <summary>
	/// 户型地址
	/// </summary>
	public UIInput addressInput;

	/// <summary>
	/// 户型关键字
	/// </summary>
	public UIInput keyInput;

	public GameObject pageCode;

	public GameObject pageCodeSelect;

	/// <summary>
	/// Container that NGUIPageCodeMaker fills with page buttons.
	/// </summary>
	public GameObject pageContainer;

	public GameObject panelNormal;

	public GameObject panelDelete;

	/// <summary>
	/// Resources name of the item prefab; Awake prefixes it with isTouch, e.g. "T" gives
	/// "T_UI_RoomType".
	/// </summary>
	string homeTypePrefab = "UI_RoomType";

	string pPrefab = "UI_PageCode";

	string psPrefab = "UI_PageCodeSelect";

	JSonManager jsonManager;

	/// <summary>
	/// 当前请求的Trade Id
	/// </summary>
	string curTradeId;

	/// <summary>
	/// 查找条件
	/// </summary>
	SearchCondition sc;
	
	/// <summary>
	/// 户型列表数据
	/// </summary>
	List<RoomListData> roomListData;

	/// <summary>
	/// 页例程列表
	/// </summary>
	List<GameObject> pageObjs;

	/// <summary>
	/// 当前选择的项
	/// </summary>
	NGUIAutoLoad selectItem;

	/// <summary>
	/// 正在删除
	/// </summary>
	bool isDeleting = false;

	/// <summary>
	/// 页面控制器
	/// </summary>
	NGUIPageCodeMaker pageController;

	/// <summary>
	/// Region selector; its current keys feed every SearchCondition, and its useDefault flag holds
	/// off searching until its lists are ready.
	/// </summary>
	NGUIProvinceCityAreaController pca;

	/// <summary>
	/// 无搜索结果
	/// </summary>
	public bool noRresult = false;

	/// <summary>
	/// 存储点击的项
	/// </summary>
	List<int> clickItemId;

	/// <summary>
	/// Touch builds (isTouch "T" or "W") get a page maker that also has previous and next buttons
	/// routed to OnPreNext. Both variants route page clicks to OnPageClick and the goto box to
	/// OnGoto.
	/// </summary>
	void Awake()
	{
		jsonManager = transform.root.GetComponent<JSonManager>();

		if (Database.isTouch == "T" || Database.isTouch == "W")  
		{
            pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", "OnPreNext", 3);
		}
		else
			pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3);

		pageController.useGoto = true;
		pageController.onGoto = "OnGoto";

		pca = GetComponentInChildren<NGUIProvinceCityAreaController>();
		// The first search runs from DefaultSearch, once the region lists have finished loading.
		pca.ListCompleteEvent += DefaultSearch;

		clickItemId = new List<int>();

		if (Database.isTouch == "T"||Database.isTouch == "W")
		{
			homeTypePrefab = Database.isTouch + "_UI_RoomType";
		}
	}

	void Start()
	{
		CreateItemsList(Database.roomTypeArray, typeList, out tList);
		CreateItemsList(Database.roomStyleArray, styleList, out cList);
		CreateItemsList(Database.roomSpaceArray, spaceList, out sList);

		my.optionCanBeNone = true;
		all.optionCanBeNone = true;

		pageObjs = new List<GameObject>();
		sc = new SearchCondition();
	}

	/// <summary>
	/// Copies the options and prepends "不限" at index 0, so that index 0 means no filter. OnSearch
	/// turns the selection into its index, and ConditionSearch omits zero.
	/// </summary>
	void CreateItemsList(string[] content, UIPopupList list, out List<string> dataList)
	{
		dataList = new List<string>();
		
		foreach (string str in content)
		{
			dataList.Add(str);
		}

		dataList.Insert(0, "不限");
		list.value = dataList[0];
		list.Close();
	}

	void OnEnable()
	{
		// Brings the two source toggles in line with the mode chosen elsewhere before searching.
		if (Database.curOpenFileType == OpenFileType.Myself)
		{
			my.value = true;
			all.value = false;
		}
		else if (Database.curOpenFileType == OpenFileType.Exist)
		{
			all.value = true;
			my.value = false;
		}

		// While useDefault is still true, DefaultSearch is expected to run the first search, so
		// none is started here.
		if (!pca.useDefault)
		{
			ReSetCondition();
			SetType();
		}
	}

	void DefaultSearch(object sender)
	{
		// Clearing useDefault lets later OnEnable and OnTypeChange calls search directly.
		pca.useDefault = false;
		SetSearchCondition();
		SetType();
	}

	/// <summary>
	/// 外部调用设置效果图文件类型
	/// </summary>
	public void SetType()
	{
		// With no mode chosen, nothing is requested.
		if (Database.curOpenFileType == OpenFileType.None)
			return;

		if (Database.curOpenFileType == OpenFileType.Myself)
		{
			curTradeId = Database.tradeId_queryMyRoomList;
			NGUITools.SetActive(deleteFileButton, true);
			deleteFileButton.SetActive(true);
		}
		else
		{
			curTradeId = Database.tradeId_queryRoomList;
			NGUITools.SetActive(deleteFileButton, false);
		}

		// Requests the current page with the existing condition, so the filters must already be
		// set by SetSearchCondition, ReSetCondition or OnSearch.
		ConditionSearch(pageController.curPage, sc);
	}

	void ReSetCondition()
	{
		try
		{
			pca.OnReSetAllList();
			
			addressInput.value = string.Empty;
			keyInput.value = string.Empty;
			typeList.value = tList[0];
			styleList.value = cList[0];
			spaceList.value = sList[0];

			// Back to page 1. Any exception while resetting the controls is swallowed, and the
			// condition is still rebuilt below.
			pageController.curPage = 1;
		}
		catch
		{}

		SetSearchCondition();
	}

	/// <summary>
	/// 搜索
	/// </summary>
	/// <param name="address"></param>
	/// <param name="keyword"></param>
	public void OnSearch(string address, string keyword)
	{
		sc = new SearchCondition();

		if (pca != null)
		{
			sc.province = pca.curProvinceKey;
			sc.city = pca.curCityKey;
			sc.area = pca.curAreaKey;
		}

		sc.address = address.Trim();
		sc.keyword = keyword.Trim();
		// IndexOf maps the shown text back to its position. For example, the third entry gives 2,
		// which is sent as roomType=2, while "不限" gives 0 and is left out of the form.
		sc.roomType = tList.IndexOf(typeList.value);
		sc.roomStyle = cList.IndexOf(styleList.value);
		sc.roomSpace = sList.IndexOf(spaceList.value);
		ConditionSearch(1, sc);
	}

	/// <summary>
	/// 设置查找条件(除地区外)
	/// </summary>
	public void SetSearchCondition()
	{
		// Keeps only the region keys; every other filter returns to 0 or empty.
		sc = new SearchCondition();

		if (pca != null)
		{
			sc.province = pca.curProvinceKey;
			sc.city = pca.curCityKey;
			sc.area = pca.curAreaKey;
		}
	}

	/// <summary>
	/// 户型来源改变
	/// </summary>
	/// <param name="obj"></param>
	public void OnTypeChange(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();

		// Toggles fire on both on and off; only the one turning on changes the mode. Its object
		// name decides the mode: a name containing "Myself" selects Myself, and anything else
		// selects Exist.
		if (toggle != null && toggle.value)
		{
			if (obj.name.IndexOf("Myself") >= 0)
				Database.curOpenFileType = OpenFileType.Myself;
			else
				Database.curOpenFileType = OpenFileType.Exist;

			if (!pca.useDefault)
			{
				ReSetCondition();
				SetType();
			}
		}
	}

	/// <summary>
	/// 条件搜索
	/// </summary>
	/// <param name="page"></param>
	/// <param name="sc"></param>
	private void ConditionSearch(int page, SearchCondition sc)
	{
		// Old items and page codes are removed before the reply arrives, so a failed request
		// leaves an empty list.
		ClearContainer();
		pageController.ClearPageCodeObj();

		noRresult = false;

		// A single space here, and string.Empty in GetComplete and OnDisable, bracket the request
		// on the shared loading indicator.
		Database.commLoading.OnChange(1, " ");

		WWWForm form = new WWWForm();
		form.AddField("tradeId", curTradeId);
		
		// Page 0 and zero or empty filters are not sent at all, rather than sent as empty values.
		if (page != 0)
			form.AddField("currPage", page);
		
		if (sc.roomType != 0)
			form.AddField("roomType", sc.roomType);
		
		if (!string.IsNullOrEmpty(sc.roomDesign))
			form.AddField("roomDesign", sc.roomDesign);
		
		if (!string.IsNullOrEmpty(sc.furniture))
			form.AddField("furniture", sc.furniture);
		
		if (sc.roomStyle != 0)
			form.AddField("roomStyle", sc.roomStyle);
		
		if (sc.roomSpace != 0)
			form.AddField("roomSpace", sc.roomSpace);
		
		if (!string.IsNullOrEmpty(sc.keyword))
			form.AddField("keyword", sc.keyword);
		
		if (!string.IsNullOrEmpty(sc.address))
			form.AddField("address", sc.address);
		
		if (!string.IsNullOrEmpty(sc.province))
			form.AddField("province", sc.province);
		
		if (!string.IsNullOrEmpty(sc.city))
			form.AddField("city", sc.city);
		
		if (!string.IsNullOrEmpty(sc.area))
			form.AddField("area", sc.area);

		// The reply is handled by GetComplete, which is called by name. Without a jsonManager no
		// request is made and the loading state stays set.
		if (jsonManager != null)
			StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
	}

	/// <summary>
	/// 获得户型列表数据
	/// </summary>
	void GetComplete()
	{
		Database.commLoading.OnChange(1, string.Empty);

		if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			// ParseRoomList writes the server's total and current page straight into
			// pageController, so the page codes follow the reply rather than the page that was
			// asked for.
			roomListData = JSonManager.ParseRoomList(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);

			SetImage();

			pageController.SetPageCodes(pageController.totalPage, pageController.curPage);

			// noRresult is true on a failed reply or an empty list.
			noRresult = roomListData.Count == 0;
		}
		else
		{
			noRresult = true;
		}
	}

	/// <summary>
	/// 设置户型图
	/// </summary>
	public void SetImage()
	{
		ClearContainer();

		foreach (RoomListData rld in roomListData)
		{
			// Each row becomes a prefab instance whose NGUIAutoLoad gets the row data.
			GameObject item = NGUITools.AddChild(listContainer, Resources.Load(homeTypePrefab) as GameObject);

			// 更新数据
			NGUIAutoLoad NGUIAL = item.GetComponent<NGUIAutoLoad>();

			if (NGUIAL != null)
			{
				NGUIAL.data = rld;
			}

			// 选择事件
			UIToggle t = item.GetComponent<UIToggle>();

			if (t != null)
			{
				EventDelegate ed = new EventDelegate(this, "OnSelectItem");
				EventDelegate.Parameter parameter = new EventDelegate.Parameter();
				parameter.obj = item;

				ed.parameters = new EventDelegate.Parameter[] { parameter };
				// The toggle passes its own item to OnSelectItem, so the selection follows
				// whichever item turned on.
				t.onChange.Add(ed);
			}

			// 点击事件
			UIEventTrigger et = item.GetComponent<UIEventTrigger>();

			if (et != null)
			{
				// 双击事件
				et.onDoubleClick = new List<EventDelegate>();
				EventDelegate ed = new EventDelegate(this, "OnDoubleClickItem");
				et.onDoubleClick.Add(ed);

				// 单击
				et.onClick = new List<EventDelegate>();
				EventDelegate ed2 = new EventDelegate(this, "OnClickItem");
				EventDelegate.Parameter parameter = new EventDelegate.Parameter();
				parameter.obj = item;
				ed2.parameters = new EventDelegate.Parameter[] { parameter };
				et.onClick.Add(ed2);


			}
		}

		listContainer.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// 清除listContainer数据
	/// </summary>
	void ClearContainer()
	{
		int childCount = listContainer.transform.childCount;

		// DestroyImmediate removes the child at once and the remaining children move down, so
		// index 0 is taken each time, for the count captured before the loop.
		for (int i = 0; i < childCount; i++)
		{
			DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
		}

		// Freeing unused assets after destroying the items releases what the old items loaded.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// 根据roomListData 生成imageData
	/// </summary>
	/// <returns></returns>
	List<ImageData> CreateImageDatas()
	{
		// Returns null, not an empty list, when there are no rows.
		if (roomListData == null || roomListData.Count == 0)
			return null;

		List<ImageData> results = new List<ImageData>();
		
		foreach (RoomListData uh in roomListData)
		{
			ImageData id = new ImageData();
			id.icon = uh.imageUrl;
			id.homeFile = uh.xmlUrl;
			// title and roomName both come from the row's roomName.
			id.title = uh.roomName;
			id.roomId = uh.roomId;
			id.roomName = uh.roomName;
			
			results.Add(id);
		}

		return results;
	}

	void OnDisable()
	{
		// Stopping coroutines keeps a pending reply from filling a hidden window; the selection is
		// dropped with the items.
		StopAllCoroutines();
		ClearContainer();
		pageController.ClearPageCodeObj();
		selectItem = null;
		isDeleting = false;
		Database.commLoading.OnChange(1, string.Empty);
	}

	/// <summary>
	/// 页码被点击
	/// </summary>
	/// <param name="obj"></param>
	public void OnPageClick(GameObject obj)
	{
		// Page buttons are named by their number, e.g. "4".
		int page = int.Parse(obj.name);
		ConditionSearch(page, sc);
	}

	/// <summary>
	/// 跳转页
	/// </summary>
	/// <param name="obj"></param>
	public void OnGoto(GameObject obj)
	{
		// Reads the "Page" child input; text that is not a number, or a number outside 1 to
		// totalPage, is ignored.
		UIInput input = obj.transform.FindChild("Page").GetComponent<UIInput>();

		if (!string.IsNullOrEmpty(input.value))
		{
			int page;

			if (int.TryParse(input.value, out page) && page > 0 && page <= pageController.totalPage)
				ConditionSearch(page, sc);
		}
	}

	/// <summary>
	/// 上一页、下一页被点击
	/// </summary>
	/// <param name="obj"></param>
	public void OnPreNext(GameObject obj)
	{
		// The button name is a signed offset. For example, curPage 3 and name "-1" request page 2.
		int page = pageController.curPage + int.Parse(obj.name);
		ConditionSearch(page, sc);
	}

	/// <summary>
	/// 选择
	/// </summary>
	/// <param name="obj"></param>
	public void OnSelectItem(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();

		// Turning off does not clear selectItem; it changes only when another item turns on.
		if (toggle.value)
			selectItem = obj.GetComponent<NGUIAutoLoad>();
	}

	/// <summary>
	/// 选择户型
	/// </summary>
	public void OnSelectHome()
	{
		if (selectItem != null && selectItem.data.isEnable)
		{
			Debug.Log(selectItem.data.imageUrl);
			Database.userInfo.roomName = selectItem.data.roomName;
			Database.userInfo.curSaveRoomId = selectItem.data.roomId;
			Database.userInfo.xmlUrl = selectItem.data.xmlUrl;

			// Only own plans keep their room id; opening a shared plan clears it.
			if (Database.curOpenFileType != OpenFileType.Myself)
				Database.userInfo.curSaveRoomId = string.Empty;

			CameraDesignController ssdController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
			View3dUIController vUIController = (View3dUIController)FindObjectOfType(typeof(View3dUIController));

			// CameraDesignController is preferred when both controllers exist.
			if (ssdController != null)
				ssdController.HandleOnOpen(selectItem.data.xmlUrl);
			else if (vUIController != null)
				vUIController.OnOpen(selectItem.data.xmlUrl);

			transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
		}
	}

	/// <summary>
	/// 单击
	/// </summary>
	/// <param name="obj"></param>
	public void OnClickItem(GameObject obj)
	{
		int id = obj.GetInstanceID();

		// The two most recent click ids are kept, newest first. Clicking A and then A gives [A,
		// A], so OnDoubleClickItem opens it; clicking B and then A gives [A, B] and nothing opens.
		clickItemId.Insert(0, id);

		if (clickItemId.Count > 2)
			clickItemId.RemoveRange(2, clickItemId.Count - 2);
	}

	/// <summary>
	/// 双击
	/// </summary>
	public void OnDoubleClickItem()
	{
		if (clickItemId.Count == 2 && clickItemId[0] == clickItemId[1])
			OnSelectHome();
	}

	/// <summary>
	/// 期望删除
	/// </summary>
	public void OnExpectDelete()
	{
		if (selectItem != null && selectItem.data.isEnable)
		{
			// When open files may not be saved over, a warning replaces the delete confirmation.
			// The state goes to Normal first and then to VersatileMessage.
			if (!Database.notSaveOpenFile)
			{
				transform.parent.GetComponent<NGUICommUIController>().SetPopLayer(panelDelete);
			}
			else
			{
				NGUICommUIController nguiUIController = transform.parent.GetComponent<NGUICommUIController>();
				nguiUIController.v_joy = false;
				nguiUIController.v_angry = false;
				nguiUIController.v_warn = true;
				nguiUIController.v_message = "不能删除原文件！";
				nguiUIController.v_cancelbutton = false;
				nguiUIController.SetState(NGUICommUIController.UIState.Normal);
				nguiUIController.SetState(NGUICommUIController.UIState.VersatileMessage);
			}
		}
	}

	/// <summary>
	/// 取消删除
	/// </summary>
	public void OnCancelDelete()
	{
		transform.parent.GetComponent<NGUICommUIController>().CancelPopLayer(panelDelete);
	}

	/// <summary>
	/// 删除文件
	/// </summary>
	public void OnDelete()
	{
		// isDeleting blocks repeat requests until OnCallback_DeleteFile runs.
		if (selectItem != null && selectItem.data.isEnable && !isDeleting)
		{
			isDeleting = true;

			WWWForm form = new WWWForm();
			form.AddField("tradeId", Database.tradeId_deleteRoom);
			form.AddField("roomId", selectItem.data.roomId);

			StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_DeleteFile"));
		}
	}

	/// <summary>
	/// 删除文件的回调
	/// </summary>
	void OnCallback_DeleteFile()
	{
		if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			Database.userInfo.saveFileName = string.Empty;
			Database.userInfo.curSaveRoomId = string.Empty;

			// On success the confirmation closes and the same page is fetched again.
			OnCancelDelete();

			ConditionSearch(pageController.curPage, sc);
		}

		// Cleared whatever the result, so a failed delete can be retried.
		isDeleting = false;
	}
}
