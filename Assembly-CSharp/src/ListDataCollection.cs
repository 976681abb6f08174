/*
 * 下拉列表的数据集合. Built from the shown texts, optionally with a parallel array of keys (key i
 * belongs to value i). GetByPos takes a run of items by position and Filter takes one page of a
 * list: count items from start, cut at the list's end.
 */
using System.Collections.Generic;

public class ListDataCollection
{
    List<ListData> datas = new List<ListData>();

    public ListDataCollection(string[] values)
        : this(values, null)
    {
    }

    public ListDataCollection(string[] values, string[] keys)
    {
        if (values == null)
        {
            return;
        }
        for (int i = 0; i < values.Length; i++)
        {
            ListData d = new ListData();
            d.index = i;
            d.content = values[i];
            d.pkey = (keys != null && i < keys.Length) ? keys[i] : null;
            datas.Add(d);
        }
    }

    public int Length
    {
        get { return datas.Count; }
    }

    /// <summary>
    /// 重建索引：each item's index becomes its position.
    /// </summary>
    public void ReBuildIndex()
    {
        for (int i = 0; i < datas.Count; i++)
        {
            datas[i].index = i;
        }
    }

    /// <summary>
    /// 取位置 start 到 end（含）的项；end 为 -1 时取到末尾. Positions outside the list are cut off.
    /// </summary>
    public List<ListData> GetByPos(int start, int end)
    {
        List<ListData> result = new List<ListData>();
        if (start < 0)
        {
            start = 0;
        }
        if (end < 0 || end >= datas.Count)
        {
            end = datas.Count - 1;
        }
        for (int i = start; i <= end; i++)
        {
            result.Add(datas[i]);
        }
        return result;
    }

    /// <summary>
    /// 分页：从 start 起最多 count 项. A start below 0 counts from 0; a start past the end gives an
    /// empty list.
    /// </summary>
    public List<ListData> Filter(int start, int count, List<ListData> source)
    {
        List<ListData> result = new List<ListData>();
        if (source == null)
        {
            return result;
        }
        if (start < 0)
        {
            start = 0;
        }
        for (int i = start; i < source.Count && i < start + count; i++)
        {
            result.Add(source[i]);
        }
        return result;
    }
}
