// Stand-in for NGUI's UITable: lays its children out in a table sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reposition() places the children (only the active ones while hideInactive) in rows of `columns`
/// cells (0 = one row). Each child's size is the bounds of its widgets (NGUIMath.CalculateRelativeWidgetBounds);
/// a column is as wide as its widest child and a row as high as its highest, plus padding on each side.
/// Rows go down (Direction.Down) or up. Setting repositionNow lays out at the next LateUpdate; Start
/// lays out once.
/// </summary>
public class UITable : MonoBehaviour
{
    public enum Direction
    {
        Down,
        Up,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow = false;

    public System.Comparison<Transform> onCustomSort;

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void LateUpdate()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    public List<Transform> GetChildList()
    {
        List<Transform> result = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                result.Add(child);
            }
        }

        System.Comparison<Transform> cmp = null;
        switch (sorting)
        {
            case Sorting.Alphabetic: cmp = delegate (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }; break;
            case Sorting.Horizontal: cmp = delegate (Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }; break;
            case Sorting.Vertical: cmp = delegate (Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }; break;
            case Sorting.Custom: cmp = onCustomSort; break;
        }
        if (cmp != null)
        {
            List<Transform> copy = new List<Transform>(result);
            result.Sort(delegate (Transform a, Transform b)
            {
                int c = cmp(a, b);
                return c != 0 ? c : copy.IndexOf(a).CompareTo(copy.IndexOf(b));
            });
        }
        return result;
    }

    public virtual void Reposition()
    {
        repositionNow = false;

        List<Transform> children = GetChildList();
        if (children.Count == 0)
        {
            return;
        }

        int cols = columns > 0 ? columns : children.Count;
        int rows = (children.Count + cols - 1) / cols;

        Bounds[] bounds = new Bounds[children.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < children.Count; i++)
        {
            // Bounds in the table's space, taken relative to the child's origin.
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, children[i]);
            b.center = b.size == Vector3.zero ? Vector3.zero : b.center - children[i].localPosition;
            bounds[i] = b;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
        }

        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols; c++)
            {
                int i = r * cols + c;
                if (i >= children.Count)
                {
                    break;
                }
                Bounds b = bounds[i];
                Transform t = children[i];
                Vector3 pos = t.localPosition;
                pos.x = x + padding.x - b.min.x;
                if (direction == Direction.Down)
                {
                    pos.y = -(y + padding.y) - b.max.y;
                }
                else
                {
                    pos.y = y + padding.y - b.min.y;
                }
                t.localPosition = pos;
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
    }
}
