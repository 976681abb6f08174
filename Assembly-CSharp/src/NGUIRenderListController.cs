/*
 * Lists the user's pending rendering jobs one page at a time and routes a chosen job to its still
 * image, panorama or video view. ConditionSearch posts the page request through JSonManager as a
 * coroutine. GetComplete parses the reply into RenderListInfo entries, builds one item per entry
 * and refreshes the page codes. On non-touch layouts each item carries Ogg, Static and Pano
 * buttons whose clicks fill static fields on NGUIRenderViewList or NGUIOggController and switch
 * the panel state. On "T" and "W" layouts the items are toggles: the selected item (curIndex) and
 * the selected tab (btype) together decide which sub-container TouchRefresh loads.
 */
using UnityEngine;
using System.Collections.Generic;


public class NGUIRenderListController : MonoBehaviour
{
    public GameObject listContainer;
    public GameObject pageContainer;
    private JSonManager jsonManager;

    private List<RenderListInfo> list;
    private NGUIPageCodeMaker pageController;
    public static RenderButtonType btype;
    /// <summary>
    /// Each name must match a RenderButtonType member and a child object in the item prefab,
    /// because SetButton finds the child by it and parses it to the enum.
    /// </summary>
    private string[] buttons = new string[] { "Ogg", "Static", "Pano" };
    private string prefab = "UI_RenderItem";
    public bool noResult;

    /// <summary>
    /// Index of the item selected on touch layouts, -1 when none; it is static and reset by every
    /// SetImage.
    /// </summary>
    public static int curIndex = -1;
    private void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        // Page code clicks call OnPageClick and the goto box calls OnGoto, both by method name on
        // this component.
        pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3);
        pageController.useGoto = true;
        pageController.onGoto = "OnGoto";
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            // For "T" the prefab becomes "T_UI_RenderItem".
            prefab = Database.isTouch + "_" + prefab;
        }
    }
    private void OnDisable()
    {
        ClearSub();
        // StopAllCoroutines ends any request still in flight, since the request runs as a
        // coroutine on this component.
        StopAllCoroutines();
        ClearContainer();
        pageController.ClearPageCodeObj();
        list = null;
        curIndex = -1;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    private void OnEnable()
    {
        // Reopening reloads the page last shown, because pageController keeps curPage between
        // enables.
        ConditionSearch(pageController.curPage);
    }
    private void ConditionSearch(int page, params string[] list)
    {
        ClearContainer();
        pageController.ClearPageCodeObj();
        noResult = false;
        Database.commLoading.OnChange(1, " ");
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingList);
        form.AddField("currPage", page.ToString());
        // This component and the name "GetComplete" are handed over as the receiver and callback
        // for the reply held in jsonManager.jsonData.
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
    }
    private void GetComplete()
    {
        Database.commLoading.OnChange(1, string.Empty);
        // Success means a reply exists and its retCode field equals Database.respond_success;
        // anything else counts as no result.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // Parsing writes totalPage and curPage straight into pageController, which
            // SetPageCodes then uses.
            list = JSonManager.ParseRenderLists(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            ClearContainer();
            SetImage(list);
            pageController.SetPageCodes(pageController.totalPage, pageController.curPage);
            noResult = list.Count == 0;
        }
        else
        {
            noResult = true;
        }
    }
    private void ClearContainer()
    {
        int count = listContainer.transform.childCount;
        // Child 0 is destroyed count times; DestroyImmediate removes it at once, so the next child
        // shifts into index 0.
        for (int i = 0; i < count; i++)
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
    }

    public void SetImage(List<RenderListInfo> list)
    {
        // A new page invalidates the old touch selection.
        curIndex = -1;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject g = NGUITools.AddChild(listContainer, Resources.Load(prefab) as GameObject);
            if (Database.isTouch != "T" && Database.isTouch != "W")
            { 
                SetButton(list[i], g);
            }
            else
            {
                // On touch layouts the name holds the item's index in list, which
                // TouchOnButtonClick reads back.
                g.name = i.ToString();
            }
            Transform title = g.transform.FindChild("Title");
            title.GetComponent<UILabel>().text = list[i].roomName;

            Transform time = g.transform.FindChild("Time");
            time.GetComponent<UILabel>().text = list[i].addTime;
            if (Database.isTouch == "T" || Database.isTouch == "W")
            {
                // The last item hides its Link sprite.
                if (i == list.Count - 1)
                {
                    UISprite sprite = g.transform.FindChild("Link").GetComponent<UISprite>();
                    sprite.enabled = false;
                }
            }
            if (Database.isTouch == "T" || Database.isTouch == "W")
            {
                UIToggle toggle = g.GetComponent<UIToggle>();
                EventDelegate ed = new EventDelegate(this, "TouchOnButtonClick");
                EventDelegate.Parameter para = new EventDelegate.Parameter();
                para.obj = g;
                ed.parameters = new EventDelegate.Parameter[] { para };
                toggle.onChange.Add(ed);
                // The first item starts checked, so on touch layouts the first job is selected by
                // default.
                if (i == 0)
                    toggle.startsActive = true;
                // Icon colours flag which results exist: red Static when imageCount > 0, green
                // Pano when solidImageCount > 0, and blue Ogg when a video URL is set.
                if (list[i].imageCount > 0)
                {
                    Transform t = g.transform.FindChild("StaticIcon");
                    UISprite sprite = t.GetComponent<UISprite>();
                    sprite.color = Color.red;
                }
                if (list[i].solidImageCount > 0)
                {
                    Transform t = g.transform.FindChild("PanoIcon");
                    UISprite sprite = t.GetComponent<UISprite>();
                    sprite.color = Color.green;
                }
                if (!string.IsNullOrEmpty(list[i].videoOggUrl))
                {
                    Transform t = g.transform.FindChild("OggIcon");
                    UISprite sprite = t.GetComponent<UISprite>();
                    sprite.color = Color.blue;
                }
            }
        }
        // The grid is laid out once, after all items are added.
        listContainer.GetComponent<UIGrid>().Reposition();
    }

    private void SetButton(RenderListInfo info, GameObject obj)
    {
        foreach (string c in buttons)
        {

            Transform t = obj.transform.FindChild(c);
            // Each button gets an info component that holds the job, its result type and a
            // callback by name back to OnButtonClick.
            NGUIRenderButtonInfo bi = t.gameObject.AddComponent<NGUIRenderButtonInfo>();
            bi.info = info;
            bi.type = (RenderButtonType)System.Enum.Parse(typeof(RenderButtonType), c);
            bi.receiver = this;
            bi.callback = "OnButtonClick";
        }
    }
    public void OnButtonClick(GameObject obj)
    {
        NGUIRenderButtonInfo info = obj.GetComponent<NGUIRenderButtonInfo>();
        if (info != null)
        {
            Debug.Log(info.type);
            // Ogg is the default state; Static and Pano also set the query and rendering id that
            // NGUIRenderViewList sends.
            NGUICommUIController.UIState state = NGUICommUIController.UIState.RenderOgg;
            if (info.type == RenderButtonType.Static)
            {
                state = NGUICommUIController.UIState.RenderStatic;
                NGUIRenderViewList.tradeId_query = Database.tradeId_queryPendingRenderingImage;
                NGUIRenderViewList.renderingId = info.info.renderingId;
            }
            else if (info.type == RenderButtonType.Pano)
            {
                state = NGUICommUIController.UIState.RenderPano;
                NGUIRenderViewList.tradeId_query = Database.tradeId_queryPendingRenderingSolidImage;
                NGUIRenderViewList.renderingId = info.info.renderingId;
            }
            else
            {
                // Video buttons pass the URL and length to NGUIOggController through static
                // fields.
                NGUIOggController.oggPath = info.info.videoOggUrl;
                NGUIOggController.oggLength = info.info.videoOggLenght;

            }
            NGUIRenderViewList.type = info.type;
            transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
            transform.parent.GetComponent<NGUICommUIController>().SetState(state);
        }
    }
    #region 分页
    public void OnPageClick(GameObject obj)
    {
        // Page buttons are named by their page number.
        int count = int.Parse(obj.name);
        ConditionSearch(count);
    }
    public void OnGoto(GameObject obj)
    {
        UIInput input = obj.transform.FindChild("Page").GetComponent<UIInput>();
        if (!string.IsNullOrEmpty(input.value))
        {
            // Text that is not a valid int is ignored. A number outside 1..totalPage is ignored, so
            // with 5 pages, entering 7 does nothing.
            int count;
            if (int.TryParse(input.value, out count) && count > 0 && count <= pageController.totalPage)
            {
                ConditionSearch(count);
            }
        }
    }
    #endregion
    #region 触屏菜单
    public void TouchOnButtonClick(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        if (toggle.value)
        {
            // onChange fires on both check and uncheck; only the check updates curIndex.
            curIndex = System.Convert.ToInt32(obj.name);
            TouchRefresh();
        }
    }
    public void TouchTabChange(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        if (toggle.value)
        {
            // Tab objects are named after a RenderButtonType member.
            btype = (RenderButtonType)System.Enum.Parse(typeof(RenderButtonType), obj.name);
            TouchRefresh();
        }
    }

    private void ClearSub()
    {
        // Each sub-container that exists has its OnDisable called, which stops its loading and
        // clears its items.
        if (transform.FindChild("Container_Static") != null)
        {
            NGUIRenderViewList static_list = transform.FindChild("Container_Static").GetComponent<NGUIRenderViewList>();
            static_list.OnDisable();
        }
        if (transform.FindChild("Container_Pano") != null)
        {
            NGUIRenderViewList pano_list = transform.FindChild("Container_Pano").GetComponent<NGUIRenderViewList>();
            pano_list.OnDisable();
        }
        if (transform.FindChild("Container_Ogg") != null)
        {
            NGUIOggController ogg_list = transform.FindChild("Container_Ogg").GetComponent<NGUIOggController>();
            ogg_list.OnDisable();
        }
    }

    private void TouchRefresh()
    {
        // Nothing loads until both an item and a tab are chosen, and list must still hold the
        // entry at curIndex.
        if (curIndex != -1 && btype != RenderButtonType.none)
        {
            Debug.LogError("refresh");
            // The static fields are set before the sub-container refresh, because
            // NGUIRenderViewList reads them when it builds its request.
            NGUIRenderViewList.type = btype;
            ClearSub();
            switch (btype)
            {
                case RenderButtonType.Static:
                    NGUIRenderViewList.tradeId_query = Database.tradeId_queryPendingRenderingImage;
                    NGUIRenderViewList.renderingId = list[curIndex].renderingId;
                    Transform t = transform.FindChild("Container_Static");
                    NGUIRenderViewList static_list = t.GetComponent<NGUIRenderViewList>();
                    static_list.TouchRefresh();
                    break;
                case RenderButtonType.Pano:
                    NGUIRenderViewList.tradeId_query = Database.tradeId_queryPendingRenderingSolidImage;
                    NGUIRenderViewList.renderingId = list[curIndex].renderingId;
                    t = transform.FindChild("Container_Pano");
                    NGUIRenderViewList pano_list = t.GetComponent<NGUIRenderViewList>();
                    pano_list.TouchRefresh();
                    break;
                case RenderButtonType.Ogg:
                    NGUIOggController.oggPath = list[curIndex].videoOggUrl;
                    NGUIOggController.oggLength = list[curIndex].videoOggLenght;
                    t = transform.FindChild("Container_Ogg");
                    NGUIOggController ogg_list = t.GetComponent<NGUIOggController>();
                    ogg_list.TouchPlayer();
                    break;
            }
        }
    }
    #endregion
}
/// <summary>
/// One pending rendering job from the list reply.
/// </summary>
public class RenderListInfo
{
    public string renderingId;
    public string renderingName;
    public string renderingXmlFile;
    public string roomId;
    public string roomName;
    public string addTime;
    public string status;
    public string refuseDesc;
    public string startTime;
    public string finishTime;
    public string videoOggUrl;
    public int videoOggLenght;
    public int imageCount;
    public int solidImageCount;
}
/// <summary>
/// One still image entry, with an optional array of panorama entries.
/// </summary>
public class RenderStaticListInfo
{
    public string imageId;
    public string imageUrl;
    public string iconUrl;
    public string addTime;
    public string solidId;
    public RenderPanoListInfo[] pano;
    public bool isEnable;
}
public class RenderPanoListInfo
{
    public string imageId;
    public string imageUrl;
    public string addTime;
    public int position;
}
