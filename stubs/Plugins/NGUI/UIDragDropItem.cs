// Stand-in for NGUI's UIDragDropItem: an object the user can drag and drop.
using UnityEngine;

/// <summary>
/// Driven by UICamera.Notify: "OnDragStart" calls OnDragDropStart, each "OnDrag" (Vector2 delta)
/// calls OnDragDropMove with the delta, and "OnDragEnd" calls OnDragDropRelease with
/// UICamera.hoveredObject as the surface. The base versions move the object by the delta and,
/// on release, put it back under the parent it had when the drag started and let a UIGrid or
/// UITable there lay it out again. With cloneOnDrag, "OnDragStart" makes a copy of the object beside it
/// (its Start runs at once) and the drag's events move and release the copy, as NGUI drags the clone.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    protected Transform mTrans;
    protected Transform mParent;
    protected bool mDragging = false;
    public bool cloneOnDrag = false;
    UIDragDropItem mClone;

    protected virtual void Start()
    {
        mTrans = transform;
    }

    internal void HandleEvent(string funcName, object obj)
    {
        if (!enabled)
        {
            return;
        }
        if (cloneOnDrag && funcName == "OnDragStart" && mClone == null)
        {
            GameObject copy = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            copy.transform.localPosition = transform.localPosition;
            mClone = copy.GetComponent<UIDragDropItem>();
            mClone.cloneOnDrag = false;
            mClone.Start();
        }
        if (mClone != null)
        {
            UIDragDropItem clone = mClone;
            if (funcName == "OnDragEnd") mClone = null;
            clone.HandleEvent(funcName, obj);
            return;
        }
        switch (funcName)
        {
            case "OnDragStart":
                if (!mDragging)
                {
                    if (mTrans == null) mTrans = transform;
                    mDragging = true;
                    OnDragDropStart();
                }
                break;
            case "OnDrag":
                if (mDragging)
                {
                    Vector2 delta = obj is Vector2 ? (Vector2)obj : Vector2.zero;
                    OnDragDropMove(new Vector3(delta.x, delta.y, 0f));
                }
                break;
            case "OnDragEnd":
                if (mDragging)
                {
                    mDragging = false;
                    OnDragDropRelease(UICamera.hoveredObject);
                }
                break;
        }
    }

    protected virtual void OnDragDropStart()
    {
        if (mTrans == null) mTrans = transform;
        mParent = mTrans.parent;
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        if (mTrans == null) mTrans = transform;
        mTrans.localPosition += delta;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (mTrans == null) mTrans = transform;
        if (mParent != null && mTrans.parent != mParent)
        {
            mTrans.parent = mParent;
        }

        Transform p = mTrans.parent;
        if (p != null)
        {
            UIGrid grid = p.GetComponent<UIGrid>();
            if (grid != null) grid.repositionNow = true;
            UITable table = p.GetComponent<UITable>();
            if (table != null) table.repositionNow = true;
        }
    }
}
