// Stand-in for NGUI's UIGrid: lays its children out in fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reposition() places the children (only the active ones while hideInactive) in cells of
/// cellWidth x cellHeight, starting at the local origin and going right (Horizontal) or down
/// (Vertical), starting a new row or column after maxPerLine cells (0 = never). The z of each child
/// is kept. Setting repositionNow lays out at the next Update; Start lays out once.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow = false;

    public System.Comparison<Transform> onCustomSort;

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    /// <summary>
    /// The children that take part, in layout order.
    /// </summary>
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

        switch (sorting)
        {
            case Sorting.Alphabetic:
                StableSort(result, delegate (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
                break;
            case Sorting.Horizontal:
                StableSort(result, delegate (Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); });
                break;
            case Sorting.Vertical:
                StableSort(result, delegate (Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); });
                break;
            case Sorting.Custom:
                if (onCustomSort != null) StableSort(result, onCustomSort);
                break;
        }
        return result;
    }

    public virtual void Reposition()
    {
        repositionNow = false;

        List<Transform> children = GetChildList();
        int x = 0;
        int y = 0;
        for (int i = 0; i < children.Count; i++)
        {
            Transform t = children[i];
            float z = t.localPosition.z;
            Vector3 pos = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            t.localPosition = pos;

            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    static void StableSort(List<Transform> list, System.Comparison<Transform> comparison)
    {
        List<KeyValuePair<int, Transform>> keyed = new List<KeyValuePair<int, Transform>>();
        for (int i = 0; i < list.Count; i++)
        {
            keyed.Add(new KeyValuePair<int, Transform>(i, list[i]));
        }
        keyed.Sort(delegate (KeyValuePair<int, Transform> a, KeyValuePair<int, Transform> b)
        {
            int c = comparison(a.Value, b.Value);
            return c != 0 ? c : a.Key.CompareTo(b.Key);
        });
        for (int i = 0; i < list.Count; i++)
        {
            list[i] = keyed[i].Value;
        }
    }
}
