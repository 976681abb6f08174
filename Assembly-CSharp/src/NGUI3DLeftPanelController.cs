/*
 * Drives the left side panel of the 3D view. A tag toggle picks a product category, which is
 * forwarded to NGUIClassShowController, and SwitchClassAndMaterial shows either the product panel
 * or the material panel. Requests for material lists go straight to the
 * NGUIMaterialsListController under this object when one is active. Otherwise the TitleButton
 * toggle is switched on, and a coroutine waits for the controller to appear before replaying the
 * request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;


/// <summary>
/// 3d左边面板的控制脚本
/// </summary>
public class NGUI3DLeftPanelController : MonoBehaviour
{

    /// <summary>
    /// 切换面板的按钮
    /// </summary>
    public UIToggle switchTitle;
    /// <summary>
    /// 产品面板
    /// </summary>
    public GameObject productPanel;
    /// <summary>
    /// 材质面板
    /// </summary>
    public GameObject materialPanel;
    public NGUILoadingController commLoadingProduct;


    /// <summary>
    /// 面板的类型 分为产品（class）和材质（material）
    /// </summary>
    public string paneType = "Class";

    private JSonManager jsonManager;
    private NGUIClassShowController csController;
    private TagType lastTag;
    private TagType _currentTag;
    private string returnClassId;
    private int returnPage;
    private static Dictionary<string, int> hl;

    private TagType defaultTag = TagType.Furnishing;
    /// <summary>
    /// 当前选择的菜单（标签）
    /// </summary>
    private TagType CurrentTag
    {
        get
        {
            return _currentTag;
        }
        set
        {
            if (lastTag != value)
            {
                lastTag = _currentTag = value;
                SetPopupList();
            }
        }
    }

    private void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        csController = GetComponent<NGUIClassShowController>();
        // Starting from Empty means the first real tag set through CurrentTag always differs from
        // it and always triggers a refresh.
        lastTag = TagType.Empty;
        // The loading indicator is published through Database so code with no reference to this
        // panel can reach it.
        Database.commLoadingProduct = commLoadingProduct;
        Database.commLoadingProduct.OnChange(1, string.Empty);
    }

    private void SetPopupList()
    {
        csController.ChangeBigClass((int)_currentTag);
    }


    public void OnTagChange(GameObject obj)
    {
        UIToggle t = obj.GetComponent<UIToggle>();
        // Calls for a toggle that is off are ignored, so only the newly checked tag takes effect.
        if (t.value)
        {
            // The tag number is the last character of the object's name, so names must end in a
            // single digit. A name ending in 3 gives (TagType)3.
            int index = int.Parse(obj.name.Substring(obj.name.Length - 1, 1));
            CurrentTag = (TagType)index;
        }
    }

    public void OnOpenPanel(GameObject obj)
    {
        UIToggle t = obj.GetComponent<UIToggle>();
    }

    /// <summary>
    /// 切换产品和材质
    /// </summary>
    /// <param name="type"></param>
    public void SwitchClassAndMaterial(string type)
    {
        paneType = type;
        switch (type)
        {
            case "Class":
                NGUITools.SetActive(productPanel, true);
                NGUITools.SetActive(materialPanel, false);
                // The product list is refreshed every time the product side is shown again.
                productPanel.transform.parent.GetComponent<NGUIProductsListController>().Refresh();
                break;
            case "Material":
                NGUITools.SetActive(productPanel, false);
                NGUITools.SetActive(materialPanel, true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 获取构件包含的hardWare
    /// </summary>
    /// <param name="sel"></param>
    public void GetPartList(SelectedObject sel)
    {
        // GetComponentInChildren returns only active components, so null here means no material
        // list is active yet.
        NGUIMaterialsListController nl = GetComponentInChildren<NGUIMaterialsListController>();
        if (nl != null)
        {
            GetComponentInChildren<NGUIMaterialsListController>().GetPartList(sel);
        }
        else
        {
            ForceOpenPanel(sel, string.Empty, "GetPartList");
        }
    }

    /// <summary>
    /// 根据材质分类更改材质列表内容
    /// </summary>
    /// <param name="subName"></param>
    public void ChangeMaterialList(string subName)
    {
        NGUIMaterialsListController nl = GetComponentInChildren<NGUIMaterialsListController>();
        if (nl != null)
        {
            GetComponentInChildren<NGUIMaterialsListController>().ChangeMaterialList(subName, 1);
        }
        else
        {
            ForceOpenPanel(null, subName, "ChangeMaterialList");
        }
    }

    /// <summary>
    /// 强制打开面板
    /// </summary>
    /// <param name="sel"></param>
    /// <param name="subName"></param>
    /// <param name="type"></param>
    private void ForceOpenPanel(SelectedObject sel, string subName, string type)
    {
        UIToggle t = transform.FindChild("TitleButton").GetComponent<UIToggle>();
        // After the toggle is switched on, the request is replayed by the coroutine once a list
        // controller can be found.
        t.value = true;
        StartCoroutine(DelayGetPartList(sel, subName, type));
    }

    private IEnumerator DelayGetPartList(SelectedObject sel, string subName, string type)
    {
        NGUIMaterialsListController mc = null;
        // Polls once per frame, with no time limit, until a list controller becomes active.
        while (mc == null)
        {
            mc = GetComponentInChildren<NGUIMaterialsListController>();
            yield return mc;
        }
        // The type string picks which request to replay. Any other value finds the controller and
        // then does nothing.
        if (type == "GetPartList")
        {
            mc.GetPartList(sel);
        }
        else if (type == "ChangeMaterialList")
        {
            mc.ChangeMaterialList(subName, 1);
        }
    }
}
