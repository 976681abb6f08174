// Stand-in for NGUI's UIPopupList, as the program's modified copy (Open, press, NoAutoClose, NoClose, item events, scrolling).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drop-down list of strings.
///
/// Open() builds the open list as a GameObject "Drop-down List" beside the popup (under
/// its parent), with one child per item, named after the item and holding a UILabel with its text.
/// The host clicks items like any widget: UICamera.Notify(item, "OnClick", null). On an item:
/// - "OnHover" true: value becomes the item (onChange runs if it changed), then onHover runs;
/// - "OnPress" true: press becomes true;
/// - "OnClick": value becomes the item, onClickItem runs, and the list closes unless NoAutoClose;
/// - "OnScroll" (float), on an item or the popup: with isScroll, ScrollDelta takes the delta and onScroll runs.
/// On the popup itself, "OnClick" opens the list or closes it when open, and "OnSelect" false (losing the
/// selection) closes it unless NoAutoClose, NoClose or press is set.
/// Open() also makes the popup UICamera.selectedObject (the previous one receives OnSelect false).
/// Close() removes the open list, clears press and runs onCloseList. With isAddCloseListMono, Open()
/// also puts the program's ClosePopupList on the popup, with this list as its parent.
/// Every callback runs with UIPopupList.current set.
/// </summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    static List<UIPopupList> mOpenLists = new List<UIPopupList>();

    public List<string> items = new List<string>();

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onClickItem = new List<EventDelegate>();
    public List<EventDelegate> onHover = new List<EventDelegate>();
    public List<EventDelegate> onCloseList = new List<EventDelegate>();
    public List<EventDelegate> onScroll = new List<EventDelegate>();

    /// <summary>
    /// Set while an item is being pressed; keeps a lost selection from closing the list.
    /// </summary>
    public bool press = false;

    /// <summary>
    /// Clicking an item or losing the selection leaves the list open.
    /// </summary>
    public bool NoAutoClose = false;

    /// <summary>
    /// Losing the selection leaves the list open.
    /// </summary>
    public bool NoClose = false;

    /// <summary>
    /// Open() adds the program's ClosePopupList to the popup.
    /// </summary>
    public bool isAddCloseListMono = false;

    /// <summary>
    /// The list reports wheel scrolling through onScroll.
    /// </summary>
    public bool isScroll = false;

    /// <summary>
    /// The last scroll delta, read by onScroll handlers.
    /// </summary>
    public float ScrollDelta = 0f;

    [SerializeField] string mSelectedItem;
    GameObject mChild;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem != value)
            {
                mSelectedItem = value;
                Execute(onChange);
            }
        }
    }

    /// <summary>
    /// Opens the list when enabled, active and holding items.
    /// </summary>
    public void Open()
    {
        if (mChild != null || !enabled || !gameObject.activeInHierarchy || items == null || items.Count == 0)
        {
            return;
        }

        if (isAddCloseListMono)
        {
            AddCloseListMono();
        }

        Transform parent = transform.parent != null ? transform.parent : transform;
        mChild = new GameObject("Drop-down List");
        mChild.layer = gameObject.layer;
        Transform t = mChild.transform;
        t.parent = parent;
        t.localPosition = transform.localPosition;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;

        BuildItems();
        if (!mOpenLists.Contains(this))
        {
            mOpenLists.Add(this);
        }

        // The open list holds the selection, so that losing it can close the list.
        if (UICamera.selectedObject != gameObject)
        {
            UICamera.selectedObject = gameObject;
        }
    }

    /// <summary>
    /// Closes the list if it is open and runs onCloseList.
    /// </summary>
    public void Close()
    {
        press = false;
        if (mChild == null)
        {
            return;
        }

        GameObject child = mChild;
        mChild = null;
        mOpenLists.Remove(this);
        NGUITools.Destroy(child);
        Execute(onCloseList);
    }

    /// <summary>
    /// Replaces the items; an open list shows the new ones. The value is kept.
    /// </summary>
    public void RefreshContent(List<string> content)
    {
        items = content == null ? new List<string>() : new List<string>(content);
        if (mChild != null)
        {
            List<Transform> old = new List<Transform>();
            foreach (Transform c in mChild.transform)
            {
                old.Add(c);
            }
            foreach (Transform c in old)
            {
                NGUITools.Destroy(c.gameObject);
            }
            BuildItems();
        }
    }

    void BuildItems()
    {
        int fontSize = 16;
        UILabel own = GetComponentInChildren<UILabel>();
        if (own != null)
        {
            fontSize = own.fontSize;
        }

        for (int i = 0; i < items.Count; i++)
        {
            GameObject go = NGUITools.AddChild(mChild);
            go.name = items[i];
            go.transform.localPosition = new Vector3(0f, -i * fontSize, 0f);
            UILabel lbl = go.AddComponent<UILabel>();
            lbl.pivot = UIWidget.Pivot.TopLeft;
            lbl.fontSize = fontSize;
            lbl.text = items[i];
            lbl.SetDimensions(Mathf.Max(2, items[i].Length * fontSize), fontSize);

            UIEventListener listener = UIEventListener.Get(go);
            listener.parameter = items[i];
            listener.onHover = OnItemHover;
            listener.onPress = OnItemPress;
            listener.onClick = OnItemClick;
            listener.onScroll = OnItemScroll;
        }
    }

    void OnItemHover(GameObject go, bool isOver)
    {
        if (!isOver)
        {
            return;
        }
        value = ItemOf(go);
        Execute(onHover);
    }

    void OnItemPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            press = true;
        }
    }

    void OnItemClick(GameObject go)
    {
        value = ItemOf(go);
        Execute(onClickItem);
        if (!NoAutoClose)
        {
            Close();
        }
    }

    void OnItemScroll(GameObject go, float delta)
    {
        Scroll(delta);
    }

    void Scroll(float delta)
    {
        if (!isScroll)
        {
            return;
        }
        ScrollDelta = delta;
        Execute(onScroll);
    }

    string ItemOf(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null && listener.parameter is string ? (string)listener.parameter : go.name;
    }

    void AddCloseListMono()
    {
        Type type = null;
        foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            type = asm.GetType("ClosePopupList", false);
            if (type != null)
            {
                break;
            }
        }
        if (type == null || !typeof(Component).IsAssignableFrom(type))
        {
            return;
        }

        Component mono = gameObject.GetComponent(type);
        if (mono == null)
        {
            mono = gameObject.AddComponent(type);
        }
        System.Reflection.FieldInfo field = type.GetField("parent");
        if (field != null && field.FieldType == typeof(UIPopupList))
        {
            field.SetValue(mono, this);
        }
    }

    void Execute(List<EventDelegate> list)
    {
        UIPopupList prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = prev;
        }
    }

    protected virtual void OnDisable()
    {
        Close();
    }

    internal void HandleEvent(string funcName, object obj)
    {
        if (!enabled)
        {
            return;
        }
        switch (funcName)
        {
            case "OnClick":
                if (mChild != null) Close();
                else Open();
                break;
            case "OnSelect":
                if (!(obj is bool && (bool)obj) && !NoAutoClose && !NoClose && !press)
                {
                    Close();
                }
                break;
            case "OnScroll":
                Scroll(obj is float ? (float)obj : 0f);
                break;
        }
    }
}
