/*
 * Lists system notices from the server one page at a time and tracks which ones the user has
 * opened. Enabling runs a search for the current page through the NGUIListMaker form request, and
 * GetComplete parses the response into list and page counts and builds one row per notice. Rows
 * whose id is not in the local T_Proclamation table get the new notice icon. Clicking the link in
 * a row records the notice as read in that table, updates the latest read time in PlayerPrefs,
 * swaps the icon and opens the link.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;
using Mono.Data.Sqlite;

public class NGUISystemNoticeController : NGUIListMaker {

    public bool noResult;

    private List<ImageData> list;
    private string contentPrefeb = "UI_ProclamationItem";
    private string newNotice = "公告_";
    private string oldNotice = "公告";

    void OnEnable() {
        ConditionSearch(pageController.curPage, null);
    }

    // 页码按钮回调：按钮名即页码
    public void OnPageClick(GameObject obj) {
        ConditionSearch(int.Parse(obj.name), null);
    }

    void ConditionSearch(int page, params string[] list) {
        // Old rows and page buttons are cleared and the loading indicator shown before sending, so
        // rows from the previous page never mix with new ones.
        ClearContainer();
        pageController.ClearPageCodeObj();
        Database.commLoading.OnChange(1f, " ");

        WWWForm fm = new WWWForm();
        fm.AddField("tradeId", Database.tradeId_queryClientMessageList);
        fm.AddField("currPage", page);
        ConditionSearchForm(fm);
    }

    public override void GetComplete() {
        Database.commLoading.OnChange(1f, string.Empty);
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success) {
            list = JSonManager.ParseProclamationList(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            CreateList();
        } else {
            list = null;
        }
        // noResult is true when no list has been parsed or the parsed page is empty.
        noResult = (list == null || list.Count == 0) ? true : false;
    }

    void CreateList() {
        if (list == null) return;
        // Ids of notices already read come from the first column of T_Proclamation, read once per
        // list build.
        SqliteDataReader reader = Database.sqlite.db.ReadFullTable("T_Proclamation");
        List<string> ids = new List<string>();
        while (reader.Read()) {
            ids.Add(reader.GetString(0));
        }
        reader.Close();
        foreach(ImageData data in list) {
            
            GameObject go = NGUITools.AddChild(listContainer, Resources.Load(contentPrefeb) as GameObject);
            UILabel title = go.transform.FindChild("Title").GetComponent<UILabel>();
            UILabel time = go.transform.FindChild("Time").GetComponent<UILabel>();
            UILabel id = go.transform.FindChild("Id").GetComponent<UILabel>();
            UIButton cell = go.GetComponent<UIButton>();
            UISprite icon = go.transform.FindChild("Icon").GetComponent<UISprite>();

            if (!ids.Contains(data.productId)) {
                icon.spriteName = newNotice;
            }

            // Wrapping the title in NGUI url markup lets OnOpenURL resolve a click position back
            // to the link.
            title.text = "[url=" + data.gotoURL + "]"
                + data.title + "[/url]";
            time.text = data.createTime;
            id.text = data.productId;
            EventDelegate ed = new EventDelegate(this, "OnOpenURL");
            var param = new EventDelegate.Parameter();
            param.obj = go;
            ed.parameters = new EventDelegate.Parameter[] { param };
            cell.onClick.Add(ed);
        }
        listContainer.GetComponent<UIGrid>().Reposition();
    }

    public void OnOpenURL(object obj) {
        UILabel url = (obj as GameObject).transform.FindChild("Title").GetComponent<UILabel>();
        // The link is read at the last UI hit point; a click on the row outside the linked text
        // gives an empty string and nothing is recorded.
        string tUrl = url.GetUrlAtPosition(UICamera.lastHit.point);
        UILabel time = (obj as GameObject).transform.FindChild("Time").GetComponent<UILabel>();
        UILabel id = (obj as GameObject).transform.FindChild("Id").GetComponent<UILabel>();
        if (!string.IsNullOrEmpty(tUrl)) {

            string tTest = PlayerPrefs.GetString("readProclamationTime");
            bool isChange = false;
            // The stored time only moves forward: it is replaced when absent or older than this
            // notice's time, so opening an older notice leaves it as it is.
            if (string.IsNullOrEmpty(tTest)) {
                isChange = true;
            } else if (System.Convert.ToDateTime(tTest) < System.Convert.ToDateTime(time.text)) {
                isChange = true;
            }
            if (isChange) {
                PlayerPrefs.SetString("readProclamationTime", time.text);
            }

            // Marking the notice in T_Proclamation makes the next list build show it with the read
            // icon.
            Database.sqlite.db.ReplacetInto("T_Proclamation", 
                new string[]{ id.text,
                    url.GetWordAtPosition(UICamera.lastHit.point),
                            "1", time.text});
            UISprite icon = (obj as GameObject).transform.FindChild("Icon").GetComponent<UISprite>();
            icon.spriteName = oldNotice;
            Application.OpenURL(tUrl);
        }
    }

    void OnDestroy() {
    }

    void OnDisable() {
        // Clears rows, page buttons and the loading indicator, so a later enable starts from an
        // empty list.
        StopAllCoroutines();
        ClearContainer();
        pageController.ClearPageCodeObj();
        Database.commLoading.OnChange(1f, string.Empty);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
