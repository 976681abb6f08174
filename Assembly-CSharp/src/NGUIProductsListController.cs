/*
 * Requests one page of product models, or skins for one particular class id, for the class
 * selected in the panel controller, and fills listContainer with product tiles and the page bar.
 * GetJsonData clears the list and page buttons, shows loading, and sends a form through
 * JSonManager. The callback named in that call parses the response into ids and writes totalPage
 * and curPage straight into the shared NGUIPageCodeMaker. Page, goto and previous/next clicks send
 * a new request for lastSelectID. Refresh requests again only when the selected class has changed;
 * otherwise it lays out the existing tiles again.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

using Object = UnityEngine.Object;

public class NGUIProductsListController : MonoBehaviour
{
    public	GameObject  listContainer;
    public  GameObject  pageContainer;
    // 检测回调数据是否为空
    public  bool        noData;
	private	JSonManager	jsonManager;
    // 收藏 和 类型详细 面板控制器
    private NGUIClassShowController		csController;
    // 左侧面板控制器
    private NGUI3DLeftPanelController   leftController;
    // 所有的图片信息集合
    private List<ImageData>             ids;
    // 上一次选中的分类目录标识
    private string      lastSelectID;
    // 翻页控制器
	public	NGUIPageCodeMaker	pageController;

    private	string		prefeb		    = "UI_Product";
    private string      pPrefab         = "UI_PageCode";    // 翻页按钮
    private string      psPrefab        = "UI_PageCodeSelect";  // 被选中时的翻页按钮

	void Awake () {
	    jsonManager = transform.root.GetComponent<JSonManager>();

        // 收藏 和 类型详细 面板控制器
        csController = transform.parent.GetComponent<NGUIClassShowController>();

        if (Database.isTouch == "T")
        {
            // Window sizes are 2 for "T", 1 for "W" and 3 for the desktop. Only the touch modes
            // get previous/next buttons; the desktop uses the "_Fix" prefabs without them.
            pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", "OnPreNext", 2);
        }
        else if (Database.isTouch == "W")
        {
            pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", "OnPreNext", 1);
        }
        else
        {
            pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3, "UI_PageCode_Fix", "UI_PageCodeSelect_Fix");
        }

        leftController = transform.parent.GetComponent<NGUI3DLeftPanelController>();

        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            prefeb = Database.isTouch + "_UI_Product";
        }
	}

    void OnEnable()
    {
        noData = false;

        // 查询图片信息列表
        if (csController != null && !string.IsNullOrEmpty(csController.selectID) && leftController.paneType == "Class")
        {
            // 根据分类目录获取图片信息列表
            GetJsonData(csController.selectID, pageController.curPage);
        }
    }

    public void Refresh()
    {
        // 为查看图片时的返回（即当前目录与上一次的目录相同），重新设置
        if (lastSelectID != csController.selectID && !string.IsNullOrEmpty(csController.selectID))
        {
            // 根据分类目录获取图片信息列表
            GetJsonData(csController.selectID, -1);
        }
        else
	    {
            listContainer.GetComponent<UIGrid>().Reposition();
            pageController.SetPageCodes(pageController.totalPage, pageController.curPage);
	    }
    }

    public void GetJsonData(string classid, int page)
    {
        ClearList();
        pageController.ClearPageCodeObj();

        Database.commLoadingProduct.OnChange(1, " ");

        noData = false;
        // Stopping the running request coroutine keeps a late response for an earlier page or
        // class from reaching its callback.
        StopAllCoroutines();
        WWWForm form = new WWWForm();

        // This class id is sent as a skin-list query without a classId field; all other ids query
        // models.
        if (classid == Database.bigClassIDs[4])
        {
            form.AddField("tradeId", Database.tradeId_queryClientSkinList);
            form.AddField("currPage", page);

            if (jsonManager != null)
            {
                // lastSelectID changes only when a request is actually sent; paging clicks reuse
                // it.
                lastSelectID = classid;
                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_SkinList"));
            }
        }
        else
        {
            form.AddField("tradeId", Database.tradeId_queryModelList);
            form.AddField("classId", classid);
            form.AddField("currPage", page);

            if (jsonManager != null)
            {
                lastSelectID = classid;
                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_ModelList"));
            }
        }
    }

    void OnCallback_ModelList()
    {
        Database.commLoadingProduct.OnChange(1, string.Empty);
        noData = true;
        ids = null;

		ClearList ();

        // On a failed or empty response the list stays cleared, ids stays null and noData stays
        // true.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			// The out parameters write the page totals directly into the page controller used by
			// CreateList.
			ids = JSonManager.ParseModelList (jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);

            noData = (ids.Count == 0);

            CreateList();
		}
	}

    void OnCallback_SkinList()
    {
        Database.commLoadingProduct.OnChange(1, string.Empty);
        noData = true;
        ids = null;

        ClearList();

        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            ids = JSonManager.ParseSkinList(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);

            noData = (ids.Count == 0);

            CreateList();
        }
    }

    void CreateList()
    {
        if (ids == null)
            return;

        // Each tile gets its controller and ida before the tile's Start runs, plus an
        // NGUIEventMask on its DragIcon child.
        foreach (ImageData ida in ids)
        {
            GameObject g = NGUITools.AddChild(listContainer, Resources.Load(prefeb) as GameObject);
            NGUIProductUIController puc = g.AddComponent<NGUIProductUIController>();
            puc.ida = ida;
            g.transform.FindChild("DragIcon").gameObject.AddComponent<NGUIEventMask>();
        }

        listContainer.GetComponent<UIGrid>().Reposition();
        pageController.SetPageCodes(pageController.totalPage, pageController.curPage);
    }

    public void ClearList()
    {
        // The count is taken first, and index 0 is destroyed each time because DestroyImmediate
        // shifts the remaining children.
        int num = listContainer.transform.childCount;
        for (int i = 0; i < num; i++)
        {
            GameObject.DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }
    }

    // 脱离远祖，清理所有
    void OnDisable()
    {
        StopAllCoroutines();
        pageController.ClearPageCodeObj();
        ClearList();

        Database.commLoadingProduct.OnChange(1, string.Empty);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

// ************************** 翻页 ************************:
    // 当前翻页
    public void OnPageClick(GameObject obj)
    {
        // Page button names are page numbers set by NGUIPageCodeMaker.
        int page = int.Parse(obj.name);

        GetJsonData(lastSelectID, page);
    }

    // 指定翻页
    public void OnGoto(GameObject obj)
    {
        UIInput input = obj.transform.FindChild("Page").GetComponent<UIInput>();

        if (!string.IsNullOrEmpty(input.value))
        {
            // Text that is not a number, or a number outside 1..totalPage, is ignored.
            int page;

            if (int.TryParse(input.value, out page) && page > 0 && page <= pageController.totalPage)
            {
                GetJsonData(lastSelectID, page);
            }
        }
    }

    // 翻页
    public void OnPreNext(GameObject obj)
    {
        // Example: curPage 5 with a button named "-1" requests page 4.
        int page = pageController.curPage + int.Parse(obj.name);

        GetJsonData(lastSelectID, page);
    }
}
