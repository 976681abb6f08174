/*
 * Fills the material panel for the selected object in a chain of server requests: the part list
 * for the object's model, then the materials of the part named by its first sub-object, then one
 * product item per material. Each step posts a WWWForm through JSonManager.SendRequest and names
 * the next callback as a string, and jsonManager.jsonData holds the reply that callback reads.
 * noData is raised when a reply fails, no part matches, or the material list is empty. Page
 * buttons send a new material request for the same part.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class NGUIMaterialsListController : MonoBehaviour
{
    public GameObject listContainer;
    public GameObject pageContainer;
	
	public bool noData;

    private string prefeb = "UI_Product";
    private JSonManager jsonManager;
    private NGUIClassShowController csController;
    private NGUIPageCodeMaker pageController;
    private NGUI3DLeftPanelController leftController;

    private string returnClassId;
    private int returnPage;

    private string curModelId;
    private string curPartName;
    private string curPartId;

    List<PartData> pds;
    SelectedObject curSel;
    List<ImageData> ids;

    string curSubName;

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        csController = transform.parent.GetComponent<NGUIClassShowController>();
        // The number passed to the page maker depends on Database.isTouch: 2 for "T", 1 for "W", 3
        // otherwise.
        if (Database.isTouch == "T")
        {
            pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 2);
        }
        else if (Database.isTouch == "W")
        {
            pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 1);
        }
        else
            pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3);
        leftController = transform.parent.GetComponent<NGUI3DLeftPanelController>();
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            // Touch modes use prefixed prefabs, e.g. "T_UI_Product".
            prefeb = Database.isTouch + "_" + prefeb;
        }
    }

    void OnEnable()
    {
        pageController.ClearPageCodeObj();
        ClearList();
		
        // A request is sent only while the left panel is in "Material" mode and something is
        // selected; otherwise the lists stay empty.
        if (leftController.paneType == "Material" && Database.selectedObjects.Count > 0)
        {
            GetPartList(Database.selectedObjects[0]);
        }
    }
    void ClearList()
    {
        int childCount = listContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }
    }

    void OnDisable()
    {
        // Pending requests are stopped so no callback fills the list after the panel is hidden,
        // and OnEnable is reused to clear the list and page buttons.
        this.StopAllCoroutines();
        OnEnable();
    }

    public void GetPartList(SelectedObject sel)
    {//当当前物体发生改变时会触发这个操作来刷新底部的物体列表
        // Requests are skipped for a null selection or while the panel's object is inactive.
        if (sel != null && gameObject && gameObject.activeSelf)
        {
            curSel = sel;
            // The model id comes from the ObjectData on the selection's container; the part name
            // comes from its first sub-object.
            curModelId = sel.container.GetComponent<ObjectData>().lp.mid;
            curPartName = sel.subList[0].name;

            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_queryPartList);
            form.AddField("modelId", curModelId);

            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PartList"));
        }
    }

    void OnCallback_PartList()
    {
        ClearList();

        // A missing reply or a return code other than success both count as no data.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            pds = JSonManager.ParseParts(jsonManager.jsonData);

            if (pds != null)
            {
                // The first sub-object's name picks the part, and the list starts at page 1.
                curSubName = curSel.subList[0].name;
                ChangeMaterialList(curSubName, 1);
            }
            else
            {//没找到
				noData = true;
            }
        }
        else
        {//没找到
			noData = true;
        }
    }

    public void ChangeMaterialList(string subName, int page)
    {
        ClearList();
        pageController.ClearPageCodeObj();

        if (pds != null)
        {
            curPartId = PartData.FindPartIdByName(subName, pds);

            // No part with that name means no request is sent.
            if (curPartId == string.Empty)
            {
				noData = true;

                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_queryMaterialList);
            form.AddField("modelId", curModelId);
            form.AddField("partId", curPartId);

            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_MaterialList"));
        }
    }

    void OnCallback_MaterialList()
    {
		// noData starts true, so a failed reply leaves it set.
		noData = true;
        ClearList();

        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Debug.Log(jsonManager.rawString);
            ids = JSonManager.ParseMaterialList(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);

            // The reply's paging values are written into pageController before the buttons are
            // drawn in CreateList.
            noData = ids.Count == 0;

            CreateList();
        }
    }

    void CreateList()
    {
        if (ids == null)
        {
            return;
        }

        ClearList();

        foreach (ImageData i in ids)
        {
            // Each material gets a product item with an NGUIProductUIController that receives its
            // ImageData.
            GameObject obj = NGUITools.AddChild(listContainer, Resources.Load(prefeb) as GameObject);
            NGUIProductUIController pic = obj.AddComponent<NGUIProductUIController>();
            pic.ida = i;
        }

        listContainer.GetComponent<UIGrid>().Reposition();
        pageController.SetPageCodes(pageController.totalPage, pageController.curPage);
    }

    public void OnPageClick(GameObject obj)
    {
        // Page buttons are named by their page number, e.g. "2".
        int page = int.Parse(obj.name);

        ChangeMaterialList(curSubName, page);
    }
}
