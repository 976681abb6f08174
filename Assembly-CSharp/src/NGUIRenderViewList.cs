/*
 * Pages through the results of one rendering job, either still images or panoramas, using the list
 * and paging members of NGUIListMaker. The job and query arrive through the static fields
 * tradeId_query, renderingId and type, which NGUIRenderListController sets before this list is
 * enabled or refreshed. ConditionSearch builds the request form, GetComplete parses the reply
 * according to type, and SetImage then adds one NGUIStaticObjectImageController item per entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIRenderViewList : NGUIListMaker
{
    public static string tradeId_query;
    public static string renderingId;
    public static RenderButtonType type;
    public GameObject sample;
    public Texture2D uv;
    private string prefab = "UI_RenderStatic";

    private NGUIRenderListController nguiRenderListController;
    private void Start()
    {
        nguiRenderListController = (NGUIRenderListController)FindObjectOfType(typeof(NGUIRenderListController));
    }
    /// <summary>
    /// Public so that NGUIRenderListController can clear this list without disabling it.
    /// </summary>
    public void OnDisable()
    {
        StopAllCoroutines();
        Database.commLoading.OnChange(1, string.Empty);
        ClearContainer();
        pageController.ClearPageCodeObj();
    }
    private void OnEnable()
    {
        // Touch layouts load only through TouchRefresh.
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        ConditionSearch(pageController.curPage);
    }
    // 页码按钮回调：按钮名即页码
    public void OnPageClick(GameObject obj)
    {
        ConditionSearch(int.Parse(obj.name));
    }
    private void ConditionSearch(int page, params string[] list)
    {
        ClearContainer();
        pageController.ClearPageCodeObj();
        Database.commLoading.OnChange(1, " ");
        WWWForm form = new WWWForm();
        form.AddField("tradeId", tradeId_query);
        form.AddField("currPage", page.ToString());
        form.AddField("renderingId", renderingId);
        ConditionSearchForm(form);
    }
    private List<RenderStaticListInfo> list;
    public override void GetComplete()
    {
        Database.commLoading.OnChange(1, string.Empty);
        // Cleared first, so a failed reply or an Ogg type leaves no stale entries.
        list = null;
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            if (type == RenderButtonType.Static)
            {
                list = JSonManager.ParseRenderStaticLists(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            }
            else if (type == RenderButtonType.Pano)
            {
                // Panorama results parse into the same RenderStaticListInfo type as still images.
                list = JSonManager.ParseRenderPanoLists(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            }
        }
        if (list != null && list.Count > 0)
        {
            SetImage();
        }
        else
        {
            // Only touch layouts report an empty or failed result back to the list controller.
            if (Database.isTouch == "T" || Database.isTouch == "W")
            {
                if (nguiRenderListController != null)
                {
                    nguiRenderListController.noResult = true;
                }
            }
        }
    }

    public void SetImage()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            // Touch prefabs are prefixed with the isTouch value.
            prefab = Database.isTouch + "_UI_RenderStatic";
        }
        foreach (RenderStaticListInfo c in list)
        {
            GameObject g = NGUITools.AddChild(listContainer, Resources.Load(prefab) as GameObject);
            NGUIStaticObjectImageController sic = g.AddComponent<NGUIStaticObjectImageController>();
            sic.ida = c;
            sic.type = type;
            sic.sample = sample;
            sic.uv = uv;
        }
        listContainer.GetComponent<UIGrid>().Reposition();
    }
    public void ReturnToList()
    {
        transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
        transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.RenderBrowse);
    }
    public void TouchRefresh()
    {
        if (nguiRenderListController != null)
        {
            // The no-result flag is cleared before each touch reload and set again by GetComplete
            // if nothing comes back.
            nguiRenderListController.noResult = false;
        }
        ConditionSearch(pageController.curPage);
    }
}
