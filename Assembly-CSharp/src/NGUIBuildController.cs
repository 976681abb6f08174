/*
 * Manages the building's floors. lData holds one entry per floor and Database.layerHeights holds
 * the matching heights; both are indexed by Database.curBuildLayer. Adding a floor inserts it
 * above the current one, moves higher floors up and copies the current floor's polygons. Deleting
 * removes the current floor's polygons and moves higher floors down. After each change the popup
 * list, height input and total label are rebuilt, and CameraDesignController is asked to refresh
 * areas, stairs and lights.
 */
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;
using IdeaCCTPK;


/// <summary>
/// 建筑物分层控制
/// </summary>
public class NGUIBuildController : MonoBehaviour 
{
    public UIPopupList list;
    public GameObject uiAdd;
    public GameObject uiDelete;
    public UIInput input;
    public UILabel label;

    /// <summary>
    /// popuplist的数据数组
    /// </summary>
    public List<string> contentList;

    private CameraDesignController cameraDesignController;
    private NGUICommUIController commController;

    /// <summary>
    /// 楼层高度
    /// </summary>
    private List<int> lData;
    
    
    private void Awake()
    {
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        commController = FindObjectOfType<NGUICommUIController>();
        lData = new List<int>();
    }
    
    /// <summary>
    /// 第一次执行刷新
    /// </summary>
    public void Init(int total)
    {
        // Appends rather than replaces, so calling it twice would double the floor list.
        for (int i = 0; i < total; i++)
        {
            lData.Add(i);
        }
        Refresh();
        RefreshInput();
        SetLabel();
    }

    /// <summary>
    /// 刷新list的值
    /// </summary>
    private void Refresh()
    {
        // Any exception here, such as the current floor lying past the list, is caught and also
        // skips GetAllArea.
        try
        {
            contentList = ModifyData(lData);
            Debug.Log(Database.curBuildLayer);
            list.value = contentList[Database.curBuildLayer];
            cameraDesignController.GetAllArea();
        }
        catch
        { }
    }

    private void RefreshInput()
    {
        // Shows the stored height of the current floor with two decimals, so a clamped value
        // replaces whatever was typed.
        input.value = Database.layerHeights[Database.curBuildLayer].ToString("f2");
        cameraDesignController.RefreshStairsLength();
        cameraDesignController.RefreshDefaultLightHeight();
    }

    /// <summary>
    /// 修改高度节点 NGUI-UIinput OnSubmit中实现
    /// </summary>
    public void OnInputSubmit()
    {
        Debug.LogError("XXXX");
        Database.userInfo.isSaved = false;

        RefreshInput();
    }

    /// <summary>
    /// 修改高度实时监控 NGUI-UIintput OnChange中实现
    /// </summary>
    public void OnInputChange()
    {
        try
        {
            // Text that does not parse throws and leaves the stored height as it was. A parsed
            // value is clamped: with limits of 2.8 and 6, typing 8 stores 6, while the field keeps
            // showing 8 until submit rewrites it.
            float height = float.Parse(input.value);
            height = Mathf.Clamp(height, Database.minLayerHeight, Database.maxLayerHeight);
            Database.layerHeights[Database.curBuildLayer] = height;
        }
        catch
        { }
    }

    /// <summary>
    /// 切换建筑层数
    /// </summary>
    public void ListChange()
    {
        // The index of the shown text is the floor number. Text not found in contentList gives -1
        // and changes nothing.
        int layer = contentList.IndexOf(list.value);
        if (layer != -1)
        {
            Database.curBuildLayer = layer;
            cameraDesignController.ShowHidePolygonsByLayer();
            cameraDesignController.GetAllArea();
            RefreshInput();
        }
    }

    /// <summary>
    /// 添加建筑层
    /// </summary>
    public void Add()
    {
        cameraDesignController.CancelSelectElement();
        AddPolyonsLayer();
        Database.totalBuilder = lData.Count;
        Debug.LogError("XXXX");
        Database.userInfo.isSaved = false;
    }

    /// <summary>
    /// 删除建筑层
    /// </summary>
    public void Delete()
    {
        cameraDesignController.CancelSelectElement();
        DeletePolyonsLayer();
        Database.totalBuilder = lData.Count;
        Debug.LogError("XXXX");
        Database.userInfo.isSaved = false;
    }

    /// <summary>
    /// 添加的功能实现
    /// </summary>
    private void AddPolyonsLayer()
    {
        // Example: with a limit of 3 and three floors, 3 + 1 > 3, so the warning dialog is shown
        // and nothing is added.
        if (lData.Count + 1 > Database.layerLimit)
        {
            commController.v_joy = false;
            commController.v_angry = false;
            commController.v_warn = true;
            commController.v_message = "本系统只支持" + Database.layerLimit + "层！";
            commController.v_cancelbutton = false;
            commController.SetState(NGUICommUIController.UIState.Normal);
            commController.SetState(NGUICommUIController.UIState.VersatileMessage);
            return;
        }

        // Floors above the current one move up by one first, which frees the index for the new
        // floor.
        List<Polygon> p = Utility.GetPolygonsFromLayerGreater(cameraDesignController.polygons, Database.curBuildLayer);
        if (p.Count > 0)
        {
            foreach (Polygon k in p)
            {
                k.buildLayer++;
            }
        }
        
        // Example: with four floors and current floor 1, the new entry goes in at index 2 with the
        // default height. The list is renumbered 0 to 4, and below the current floor becomes 2.
        lData.Insert(Database.curBuildLayer + 1, 0);
        Database.layerHeights.Insert(Database.curBuildLayer + 1, Database.defaultLayerHeight);
        for (int i = 0; i < lData.Count; i++)
        {
            lData[i] = i;
        }
        // Each polygon of the current floor is duplicated with Polygon.Copy and appended to the
        // polygon list.
        List<Polygon> l = Utility.GetPolygonsFromLayer(cameraDesignController.polygons, Database.curBuildLayer);
        if (l.Count > 0)
        {
             foreach (Polygon k in l)
             {
                 cameraDesignController.polygons.Add(Polygon.Copy(k));
             }
        }
        // The new floor becomes the current one before the list and the message are refreshed.
        Database.curBuildLayer++;
        Refresh();
        commController.SetSweepInfo("创建第" + Database.layerNumers[Database.curBuildLayer] + "层");
        SetLabel();
    }

    /// <summary>
    /// 删除的功能实现
    /// </summary>
    private void DeletePolyonsLayer()
    {
        // The only floor can never be removed; a warning is shown instead.
        if (lData.Count == 1)
        {
            commController.v_joy = false;
            commController.v_angry = false;
            commController.v_warn = true;
            commController.v_message = "不能删除基本层！";
            commController.v_cancelbutton = false;
            commController.SetState(NGUICommUIController.UIState.Normal);
            commController.SetState(NGUICommUIController.UIState.VersatileMessage);
            return;
        }
        // Both lists lose the same index, so heights stay aligned with floors.
        lData.RemoveAt(Database.curBuildLayer);
        Database.layerHeights.RemoveAt(Database.curBuildLayer);
        List<Polygon> p = Utility.GetPolygonsFromLayer(cameraDesignController.polygons, Database.curBuildLayer);
        if (p.Count > 0)
        {
            foreach (Polygon k in p)
            {
                // OnDelete acts on the static selection, so each polygon is made the selected
                // element before it is deleted.
                CameraDesignController.selected = new SelectedElement(null, null, k, ElementType.Polygon, 0, 0);
                cameraDesignController.OnDelete();
            }
        }

        // Runs after the deletion, so only floors above the removed one shift down. Removing floor
        // 1 of three turns floor 2 into floor 1.
        List<Polygon> p1 = Utility.GetPolygonsFromLayerGreater(cameraDesignController.polygons, Database.curBuildLayer);
        if (p1.Count > 0)
        {
            foreach (Polygon k in p1)
            {
                k.buildLayer--;
            }
        }
        // The floor below becomes current. When floor 0 was removed, index 0 (the old floor 1)
        // stays current.
        if (Database.curBuildLayer != 0)
        {
            Database.curBuildLayer--;
        }
        Refresh();
        RefreshInput();
        commController.SetSweepInfo("删除第" + Database.layerNumers[Database.curBuildLayer + 1] + "层");
        SetLabel();
    }


    /// <summary>
    /// 获取数据 
    /// </summary>
    /// <param name="ls"></param>
    /// <returns></returns>
    private List<string> ModifyData(List<int> ls)
    {
        // Entry values are ignored; label i comes from Database.layerNumers[i]. So layerNumers
        // must have at least as many entries as there are floors.
        List<string> ret = new List<string>();
        for (int i = 0; i < ls.Count; i++)
        {
            ret.Add("第" + Database.layerNumers[i] + "层");
        }
        return ret;
    }

    /// <summary>
    /// 修改label的值
    /// </summary>
    public void SetLabel()
    {
        // The total uses the last index of layerHeights, so it shows the number of the top floor.
        label.text = "共" + Database.layerNumers[Database.layerHeights.Count - 1] + "层";
        
    }
}
