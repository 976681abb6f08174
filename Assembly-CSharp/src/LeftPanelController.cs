/*
 * Drives the sliding thumbnail panel. It moves itself in and out through AnimManager, fills an
 * image canvas with tiles and a page bar, and draws each tile's title with OnGUI. Tile data comes
 * either from CreateImageDatas, which builds it locally, or from server requests. Replies to those
 * requests land in the OnCallback_ methods, which read the shared jsonManager.jsonData and rebuild
 * tiles and page codes. Materials are browsed in two steps: GetPartList fetches the selected
 * model's parts into pds, then ChangeMaterialList asks for one part's materials. GetPartList also
 * saves the current class and page so ReturnToClassList can reload them.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class LeftPanelController : MonoBehaviour
{
    public GameObject topMenu;
    public GameObject dropListContainer;
    public GameObject dropList_class;
    public GameObject topClassMenu;
    public GameObject topMaterialMenu;
    public GameObject openButton;
    public GameObject objectImage;
    public Transform imageCanvas;
    public GameObject pageCode;
    public GameObject pageCodeSelect;
    public Transform pageCanvas;
    public GameObject[] titles;
    public GameObject[] buttons;

    private AnimManager anim;
    /// <summary>
    /// Index of the tile under the pointer. ObjectImageController writes it on hover and resets it
    /// to -1 on exit, and OnGUI reads it to hide a neighbouring label.
    /// </summary>
    public int curSelectedIndex = -1;

    #region 圖片列表
    private List<HomeTypeCore.ImageData> ids;
    private List<GameObject> iconObjs;
    private int totalPage = 0;
    private int curPage = -1;
    #endregion

    #region 頁碼
    private List<GameObject> pageObjs;
    #endregion

    /// <summary>
    /// Holds one label per tile, in the same order as iconObjs, so entry i is the title of the tile
    /// named i.
    /// </summary>
    private List<LabelObjectData> lods;

    /// <summary>
    /// Added to every tile's grid position. The x is panel-relative, and OnGUI adds the panel's
    /// world x when drawing labels.
    /// </summary>
    private Vector2 iconListOffset = new Vector2(16f, 490f);
    private Vector2 pageListOffset = new Vector2(19f, 24f);

    private JSonManager jsonManager;
    private string returnClassId;
    private int returnPage;
    private string curModelId;
    private string curPartName;
    private string curPartId;
    /// <summary>
    /// Class used for page clicks. Every GetJsonData call overwrites it, and GetPartList saves it
    /// as the class to return to.
    /// </summary>
    private string curClassId = "1222";
    private List<PartData> pds;

    private SelectedObject curSel;

    void OnGUI()
    {
        // No labels are drawn while a screen window is popped up, the drop list is open, or the
        // camera is in TripView.
        if (Database.isScreenWindowPop || dropListContainer.activeSelf || Database.state.curViewMode == ViewModeName.TripView)
            return;
        for (int i=0; i<lods.Count; i++)
        {
            // Hovering an even index hides the label right after it. For example, hovering tile 4
            // skips label 5, while hovering tile 5 skips nothing.
            if (curSelectedIndex != -1 && curSelectedIndex % 2 == 0 && i == curSelectedIndex +1)
                continue;
            Rect r = lods[i].rect;
            // Labels store panel-relative x, so adding the panel's current x keeps them moving
            // with the slide animation.
            r.x = lods[i].rect.x + transform.position.x;
            GUI.Label(r, lods[i].text);
        }
    }

    void Start()
    {
        anim = GetComponent<AnimManager>();
        anim.completed += OnCompleted;
        iconObjs = new List<GameObject>();
        lods = new List<LabelObjectData>();
        pageObjs = new List<GameObject>();

        // The panel starts closed, and the open button appears only after the close animation
        // reports back through OnCompleted.
        OnSwitchClose();
    }

	void Update()
	{
	}

	public void OnSwitchClose()
	{
		// The closed position is x = -240 and the open position is x = 0.
		OpenCloseAnim (new Vector3 (-240f, 0f, 0f), "close");
        GetComponentInChildren<DorpListController>().Close();
		topMenu.SetActive(false);
	}

	void OnSwitchOpen()
	{
		openButton.SetActive (false);
		OpenCloseAnim (new Vector3 (0f, 0f, 0f), "open");
		// The top menu stays hidden in AloneView.
		if (Database.state.curViewMode != ViewModeName.AloneView)
					topMenu.SetActive (true);
	}

	/// <summary>
	/// Queues a move from the current position to p, with start and end rotation equal so nothing
	/// turns. OnCompleted later compares the finished animation's type with "close".
	/// </summary>
	void OpenCloseAnim(Vector3 p, string type)
	{
		AnimData ad = new AnimData ();
		ad.targetTransform = transform;
		ad.startPositions = transform.position;
		ad.endPositions = p;
		ad.startRotation = transform.rotation;
		ad.endRotation = transform.rotation;
		ad.name = name;
		ad.type = type;
		anim.AddAnim (ad);
	}

	void OnCompleted(string type)
	{
		if (type == "close") {
			openButton.SetActive(true);
		}
	}

    public void SetImage(List<ImageData> ids)
    {
        // Old tiles and labels are removed first, so a null list leaves the panel empty.
        ClearImage();
        if (ids == null)
            return;

        for (int i = 0; i < ids.Count; i++)
        {
            Vector2 rank = HomeTypeCore.Utility.GetRank(i, new Vector2(96, 96), 2, 2, 40f, 10f);//调用優化方法得到坐标
			Vector2 pos = rank + iconListOffset;
            GameObject go = Instantiate(objectImage) as GameObject;
            // The name is the tile's index. ObjectImageController parses it back into
            // curSelectedIndex, which must line up with the lods index.
            go.name = i.ToString();
            go.transform.parent = imageCanvas;
            go.transform.localPosition = pos;
            go.GetComponent<ObjectImageController>().ida = ids[i];
            iconObjs.Add(go);

            LabelObjectData lod = new LabelObjectData();
			// GUI rects count y from the top of the screen, so pos.y is mirrored. For example,
			// pos.y 500 on a 768-pixel-high screen puts the label top at 268.
			lod.rect = new Rect(pos.x, Screen.height - pos.y, 170, 30);
            lod.text = ids[i].title;
            lods.Add(lod);

        }
    }

    void ClearImage()
    {
        if (iconObjs == null)
            return;
        foreach (GameObject go in iconObjs)
        {
            // DestroyImmediate removes the tiles now rather than at frame end, so they are gone
            // before SetImage creates replacements with the same names.
            DestroyImmediate(go);
        }
        iconObjs.Clear();
        // Clearing lods together with the tiles keeps label indices matched to tile names.
        lods.Clear();
    }

    public void ClearPage()
    {
        if (pageObjs == null)
            return;

        foreach (GameObject go in pageObjs)
        {
            DestroyImmediate(go);
        }
        pageObjs.Clear();
    }

    public void SetPageCodes(int num)
    {

        ClearPage();
		
        int pageTotal = 1;
		// Utility.SetPageCodes returns pageTotal, and the loop below uses it as the first number
		// to print.
		pageObjs.AddRange(HomeTypeCore.Utility.SetPageCodes(curPage, num, 2, pageCode, pageCodeSelect, out pageTotal));

        int i = 0;
        foreach (GameObject go in pageObjs)
        {
            Vector2 rank = HomeTypeCore.Utility.GetRank(i, new Vector2(10f, 15f), 2, 10, 15f, 15f);//调用優化方法得到坐标
            go.transform.parent = pageCanvas;
            go.transform.localPosition = rank + pageListOffset;
            if (go.GetComponent<tk2dTextMesh>() != null)
            {
                // Consecutive objects get consecutive numbers starting from the returned
                // pageTotal. Objects without a text mesh still use up a number, because the
                // counter advances for every object.
                go.GetComponent<tk2dTextMesh>().text = (pageTotal).ToString();
                go.GetComponent<tk2dTextMesh>().ForceBuild();
            }
            if (go.GetComponent<tk2dButton>() != null)
                go.GetComponent<tk2dButton>().ButtonUpEvent += OnPageClick;
            i++;
            pageTotal++;
        }
    }

    private void OnPageClick(tk2dButton source)
    {
        // Button names are read as zero-based, so a button named 2 requests page 3. Clicking the
        // page already shown sends no request.
        int page = (int)HomeTypeCore.Utility.ParseInt(source.name) + 1;
        if (curPage != page)
        {
            GetJsonData(curClassId, page);
        }
    }

    /// <summary>
    /// Builds test tiles locally, one per modelURLs entry, with no server call. Pages above 0 add
    /// an x to names and Material mode adds an m, so Material page 1 gives icon m0x.jpg and a title
    /// ending in 0mx.
    /// </summary>
    List<ImageData> CreateImageDatas(int p)
    {
        List<ImageData> cont = new List<ImageData>();
        string ext = string.Empty;

        if (p > 0)
            ext = "x";
        curPage = p;

		string materialSymbol = string.Empty;
		
		if(type == SelectElementType.Material)
			materialSymbol = "m";

		for (int i = 0; i < modelURLs.Length; i++)
		{
			ImageData id = new ImageData();
            id.icon = "http://3d.calvavel.cc/upload/unity3d/Browser/Contents/TestContent/" + materialSymbol + i + ext + ".jpg";
            id.modelURL = modelURLs[i];
			id.dragIcon = id.icon;

            #region 各圖片顯示時對應的文字的信息（目前用固定值測試）
            id.title = "aaaa家具" + i + materialSymbol + ext;//直接使用i+number做單元標題
            id.describe_title = "AAA 新款沙发" + i;
            id.describe_price = "88.88";
            id.describe_spec = "20x30x40 cm";
            id.describe = "fjdkfjl 4833";
            // Every generated tile is FixMaterial, so outside AloneView dropping it sends
            // ReplaceFixedMaterial.
            id.type = ImageDataType.FixMaterial;
            #endregion

            cont.Add(id);
        }
        return cont;
    }

    private SelectElementType type = SelectElementType.ModelObject;
	string[] modelURLs = new string[] {
		"http://3d.calvavel.cc/upload/unity3d/Browser/Contents/floorMaterial_1.unity3d",
		"http://3d.calvavel.cc/upload/unity3d/Browser/Contents/floorMaterial_2.unity3d",
	};
	
    private void OnClickMat()
    {
        // Material mode shows titles[1] and buttons[0], and OnClickObj shows the opposite pair, so
        // one title and one switch button are visible at a time.
        titles[0].SetActive(false);
        buttons[1].SetActive(false);

        titles[1].SetActive(true);
        buttons[0].SetActive(true);

        type = SelectElementType.Material;
        // Reloads the locally built list from page 0, not from the server.
        ReLoad(0);
    }

    private void OnClickObj()
    {
        titles[1].SetActive(false);
        buttons[0].SetActive(false);

        titles[0].SetActive(true);
        buttons[1].SetActive(true);

        type = SelectElementType.ModelObject;
        ReLoad(0);
    }

    void ReLoad(int page)
    {
        ids = CreateImageDatas(page);
        SetImage(ids);
        curPage = page;
        // The page count is fixed at 5 for locally built lists.
        SetPageCodes(5);
    }

    /// <summary>
    /// Handles a drop-list selection. A ListData item switches the class, loads page 1 and hides
    /// the list; any other object is ignored.
    /// </summary>
    private void OnSelected(object obj)
    {
        ListData l = obj as ListData;
        if (l != null)
        {
            curClassId = l.cdata.id;
            GetJsonData(l.cdata.id, 1);
			
			GetComponentInChildren<DorpListController>().container.SetActive(false);
        }
    }

    /// <summary>
    /// Posts a model-list query for one class and page. The reply goes to OnCallback_ModelList,
    /// which is named by a string that must keep matching the method name.
    /// </summary>
    public void GetJsonData(string classid, int page)
    {
        curClassId = classid;
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryModelList);
        form.AddField("classId", classid);
        form.AddField("currPage", page);
        // JSonManager is looked up on every request, and all three callbacks read its jsonData.
        jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_ModelList"));
    }

    void OnCallback_ModelList()
    {
        // Only a reply whose retCode equals the success code is used; otherwise the current tiles
        // stay as they are.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // The parser also sets totalPage and curPage from the reply, so SetPageCodes builds
            // the bar from the server's page count and current page.
            List<ImageData> ids = JSonManager.ParseModelList(jsonManager.jsonData, out totalPage, out curPage);
            SetImage(ids);
            SetPageCodes(totalPage);
        }
    }

    /// <summary>
    /// Starts material browsing for a selection. It clears the lists, remembers the class-list
    /// position for ReturnToClassList, and asks for the parts of the selected model. sel.subList
    /// must hold at least one item, because its first name picks the part.
    /// </summary>
    public void GetPartList(SelectedObject sel)
    {
        ClearImage();
        ClearPage();
        if (sel == null)
            return;
        //从子搜索、集合元素还原时
        returnClassId = curClassId;
        returnPage = curPage;
        curSel = sel;

        curModelId = sel.container.GetComponent<ObjectData>().lp.mid;
        curPartName = sel.subList[0].name;
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPartList);
        form.AddField("modelId", curModelId);
        jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PartList"));
    }

    private void OnCallback_PartList()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            pds = JSonManager.ParseParts(jsonManager.jsonData);
            if (pds != null)
            {
                // The first sub-object of the stored selection picks which part's materials are
                // listed.
                ChangeMaterialList(curSel.subList[0].name);
            }
        }
    }

    /// <summary>
    /// Needs pds from a part-list reply and curModelId from GetPartList. A name with no matching
    /// part returns empty, which leaves the panel blank.
    /// </summary>
    public void ChangeMaterialList(string subName)
    {
        ClearImage();
        ClearPage();
        if (pds == null)
            return;
        curPartId = PartData.FindPartIdByName(subName, pds);
        if (curPartId == string.Empty)
            return;
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryMaterialList);
        form.AddField("modelId", curModelId);
        form.AddField("partId", curPartId);
        jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_MaterialList"));
    }

    private void OnCallback_MaterialList()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            List<ImageData> ids = JSonManager.ParseMaterialList(jsonManager.jsonData, out totalPage, out curPage);
            SetImage(ids);
            SetPageCodes(totalPage);
        }
    }

    /// <summary>
    /// Any value other than Class or Material changes nothing.
    /// </summary>
    public void SwitchClassAndMaterial(string type)
    {
        switch (type)
        {
            case "Class":
                dropList_class.SetActive(true);
                topClassMenu.SetActive(true);
                topMaterialMenu.SetActive(false);
                break;
            case "Material":
                dropList_class.SetActive(false);
                topClassMenu.SetActive(false);
                topMaterialMenu.SetActive(true);
                break;
        }
    }

    public void ReturnToClassList()
    {
        // Reloads the class and page saved by the last GetPartList call.
        GetJsonData(returnClassId, returnPage);
    }
}
