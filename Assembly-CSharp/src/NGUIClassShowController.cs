/*
 * Drives a two-level category picker. ChangeBigClass loads a main group's mid-level names into the
 * first popup, clears any choice and refreshes the product list with the group ID. Clicking a
 * mid-level item moves the second popup to the pointer's height, binds that item's sub-categories
 * and opens it a frame later. Hovering onto another item or closing the first popup unbinds and
 * closes the second. Clicking a sub-category stores its ID in selectID, shows its name and
 * refreshes the product list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 產品編輯頁面或訂單／型錄上的大中類選單
/// </summary>
public class NGUIClassShowController : MonoBehaviour
{
    public UIPopupList popList_1;
    public UIPopupList popList_2;
    /// <summary>
    /// 中類資料
    /// </summary>
    public List<string> bindingData_1;
    /// <summary>
    /// 小類資料
    /// </summary>
    public List<string> bindingData_2;
    public bool show;
    /// <summary>
    /// 中類名
    /// </summary>
    string lastItem_1;
    /// <summary>
    /// 中類挑選的選項
    /// </summary>
    string selectItem;
    /// <summary>
    /// 設定字串
    /// </summary>
    string SelectItem
    {
        set
        {
            selectItem = value;
            // Writing the field alone would not change the display, so the first popup's label is
            // overwritten here.
            popList_1.GetComponentInChildren<UILabel>().text = selectItem;
        }
    }
    /// <summary>
    /// 小類挑選的類別
    /// </summary>
    public string selectID;
    /// <summary>
    /// 設定小類的binding
    /// </summary>
    public List<string> BindingData_2
    {
        set
        {
            bindingData_2 = value;

            // show mirrors whether sub-category data is bound: true for any list, even an empty
            // one, and false for null.
            if (value == null)
            {
                show = false;
            }
            else
            {
                show = true;
            }
        }
    }
    List<ClassListData> original_1;
    List<ClassListData> original_2;
    JSonManager jsonManager;
    NGUIProductsListController plc;

    // Update is called once per frame
    void Update()
    {
        // On the "T" and "W" modes the label is rewritten every frame, so any text the popup
        // writes into it is replaced by selectItem.
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            if (popList_1.GetComponentInChildren<UILabel>())
            {
                popList_1.GetComponentInChildren<UILabel>().text = selectItem;
            }
        }
    }

    void Awake()
    {
        // plc must be found on a child of this object, because ChangeBigClass and
        // OnPopListClickItem_2 call it without a null check.
        jsonManager = transform.root.GetComponent<JSonManager>();
        plc = this.GetComponentInChildren<NGUIProductsListController>();

        SetList_1();
        SetList_2();
    }

    /// <summary>
    /// 設定中類的popList
    /// </summary>
    void SetList_1()
    {
        popList_1.NoAutoClose = true;

        // EventDelegate binds by method name, so renaming these public handlers breaks the wiring
        // without any compile error.
        EventDelegate ed0 = new EventDelegate(this, "OnPopListClickItem_1");
        popList_1.onClickItem.Add(ed0);

        EventDelegate ed1 = new EventDelegate(this, "OnPopListHover_1");
        popList_1.onHover.Add(ed1);

        EventDelegate ed2 = new EventDelegate(this, "OnPopListClose_1");
        popList_1.onCloseList.Add(ed2);

        popList_1.isAddCloseListMono = true;
    }

    /// <summary>
    /// 設定小類的popList
    /// </summary>
    void SetList_2()
    {
        popList_2.NoAutoClose = true;

        EventDelegate ed0 = new EventDelegate(this, "OnPopListClickItem_2");
        popList_2.onClickItem.Add(ed0);
    }

    public void ChangeBigClass(int index)
    {
        Init();

        // original_1 keeps the full records so that a displayed name can later be mapped back to
        // its ID by position.
        original_1 = ClassListData.Find(Database.classListData, string.Empty, Database.bigClassIDs[index]);
        original_2 = null;
        bindingData_1 = SetBindingData(original_1);

        if (bindingData_1 != null)
        {
            // Only the first entry is preselected, and bindingData_1 keeps the same order as
            // original_1.
            popList_1.value = bindingData_1[0];
        }
        BindingData_2 = null;

        // selectID holds the main group ID until a sub-category is clicked.
        selectID = Database.bigClassIDs[index];

        plc.Refresh();

        SelectItem = string.Empty;
    }

    /// <summary>
    /// 彈出式的產品分類初始化
    /// </summary>
    void Init()
    {
        SelectItem = string.Empty;
        popList_1.Close();
        popList_2.Close();
    }

    /// <summary>
    /// 設定串列資料源
    /// </summary>
    /// <param name="original"></param>
    /// <returns></returns>
    List<string> SetBindingData(List<ClassListData> original)
    {
        List<string> result = null;

        if (original != null)
        {
            result = new List<string>();

            foreach (ClassListData data in original)
            {
                result.Add(data.name);
            }
        }

        return result;
    }

    /// <summary>
    /// 中類的popList點擊後
    /// </summary>
    public void OnPopListClickItem_1()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            popList_1.NoClose = true;
            popList_2.NoClose = true;
            popList_2.NoAutoClose = true;
        }

        // 判斷滑鼠位置
        Vector2 pos = UICamera.lastTouchPosition;
        // Unity screen y grows upward, so this uses a point 20 pixels above the pointer. Only y is
        // copied, so the second popup keeps its x.
        pos.y += 20;

        Camera cam = UICamera.current.GetComponent<Camera>();

        Vector3 worldPoint = cam.ScreenToWorldPoint(pos);
        Vector3 position = popList_2.transform.position;
        position.y = worldPoint.y;
        popList_2.transform.position = position;

        // Recording the clicked item lets OnPopListHover_1 detect when the pointer moves on to a
        // different one.
        lastItem_1 = popList_1.value;
        int current_1 = bindingData_1.IndexOf(lastItem_1);
        // Names map to IDs by position: clicking the third name gives index 2, and its ID comes
        // from original_1[2].
        string selectID_1 = original_1[current_1].id;

        original_2 = ClassListData.Find(Database.classListData, string.Empty, selectID_1);

        BindingData_2 = SetBindingData(original_2);

        if (bindingData_2 != null)
        {
            popList_2.value = bindingData_2[0];
        }

        // The open waits until the end of the current frame instead of running inside the click
        // handler.
        StartCoroutine(OpenDelay());
    }

    /// <summary>
    /// 控制打開Popular
    /// </summary>
    /// <returns></returns>
    IEnumerator OpenDelay()
    {
        yield return new WaitForEndOfFrame();
        popList_2.Open();
    }

    /// <summary>
    /// 中類的popList裡的hover事件
    /// </summary>
    public void OnPopListHover_1()
    {
        // A mismatch unbinds and closes the second popup. Resetting lastItem_1 to empty makes
        // later hovers on the same item take this branch too.
        if (lastItem_1 != popList_1.value)
        {
            popList_1.press = false;
            lastItem_1 = string.Empty;
            popList_2.Close();
            BindingData_2 = null;
        }
    }

    /// <summary>
    /// 會加回original_2中有值、因此要清空、中類戳到back時觸發
    /// </summary>
    public void OnPopListClose_1()
    {
        BindingData_2 = null;
        popList_2.Close();
    }

    /// <summary>
    /// 小類的popList點擊後
    /// </summary>
    public void OnPopListClickItem_2()
    {
        if (bindingData_2 != null)
        {
            SelectItem = popList_2.value;
            int index = bindingData_2.IndexOf(selectItem);
            // Uses the same positional mapping: the label text's index in bindingData_2 picks the
            // record in original_2.
            selectID = original_2[index].id;

            plc.Refresh();

            // Clearing the binding after the refresh also sets show to false.
            BindingData_2 = null;

            popList_1.Close();
            popList_2.Close();
        }
    }
}
