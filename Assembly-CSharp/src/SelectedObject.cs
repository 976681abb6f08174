/*
 * 三维场景中的一个被选物体 (Database.selectedObjects). container carries ObjectData, model carries
 * ModelData; in the alone view subList, subIndexList, subNameList and matList hold the picked
 * sub-meshes, index-aligned. Two entries stand for the same object when their container and model
 * are the same. IsSelected maps a raycast hit back to the entry whose container or model the hit
 * collider belongs to.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class SelectedObject
{
    public GameObject model;
    public GameObject container;
    public GameObject group;

    public List<GameObject> subList;
    public List<int> subIndexList;
    public List<string> subNameList;
    public List<Material> matList;

    /// <summary>
    /// 模型包围盒顶点，可为空
    /// </summary>
    public Vector3[] modeBounds;

    /// <summary>
    /// 拖动时的移动平面与移动轴
    /// </summary>
    public Vector3 movePlane;
    public Vector3 moveAxis;

    public string title;
    public string adhere;
    public string lpmd5;
    public HoleType holdType;

    public void Print()
    {
        Debug.Log("SelectedObject: container=" + (container != null ? container.name : "null")
            + " model=" + (model != null ? model.name : "null")
            + " group=" + (group != null ? group.name : "null")
            + " subs=" + (subNameList != null ? string.Join(",", subNameList.ToArray()) : string.Empty)
            + " holdType=" + holdType + " adhere=" + adhere + " lpmd5=" + lpmd5);
    }

    /// <summary>
    /// 是否为同一个物体: same container and same model.
    /// </summary>
    static bool IsSame(SelectedObject a, SelectedObject b)
    {
        if (a == null || b == null)
        {
            return false;
        }
        return a.container == b.container && a.model == b.model;
    }

    /// <summary>
    /// 返回被击中物体在选择列表中的位置，没有则返回-1. The hit collider's transform is walked up
    /// to the root; the first entry whose model or container lies on that path wins.
    /// </summary>
    public static int IsSelected(RaycastHit hit, List<SelectedObject> list)
    {
        if (list == null || hit.collider == null)
        {
            return -1;
        }
        for (Transform t = hit.collider.transform; t != null; t = t.parent)
        {
            for (int i = 0; i < list.Count; i++)
            {
                SelectedObject so = list[i];
                if (so == null)
                {
                    continue;
                }
                if ((so.model != null && so.model.transform == t) || (so.container != null && so.container.transform == t))
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public static bool isExist(SelectedObject so, List<SelectedObject> list)
    {
        return IndexOf(so, list) >= 0;
    }

    /// <summary>
    /// 添加到选择列表；已存在的物体不再重复添加
    /// </summary>
    public static void Add(SelectedObject so, List<SelectedObject> list)
    {
        Add_(so, list);
    }

    /// <summary>
    /// 添加到选择列表，返回是否新加入
    /// </summary>
    public static bool Add_(SelectedObject so, List<SelectedObject> list)
    {
        if (so == null || list == null || isExist(so, list))
        {
            return false;
        }
        list.Add(so);
        return true;
    }

    /// <summary>
    /// 从选择列表中移除同一物体的条目
    /// </summary>
    public static void Remove(SelectedObject so, List<SelectedObject> list)
    {
        int index = IndexOf(so, list);
        if (index >= 0)
        {
            list.RemoveAt(index);
        }
    }

    static int IndexOf(SelectedObject so, List<SelectedObject> list)
    {
        if (so == null || list == null)
        {
            return -1;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (IsSame(list[i], so))
            {
                return i;
            }
        }
        return -1;
    }
}
