/*
 * 当前户型数据 (Database.pd): the plan polygons, the saved XML document, the furniture and
 * material load string (content=(...);content=(...)...) and the saved design and view cameras.
 * HandleHomeTypeData packs the plan's polygons and tells whether it holds a closed room.
 * DeleteContent drops from a load string the entries whose adhere names a room that is gone.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ProductData
{
    public List<Polygon> polygons = new List<Polygon>();

    public XmlDocument contentDoc;

    /// <summary>
    /// 旧id到新id的对应，如 HomeRoot_12 -> HomeRoot_37
    /// </summary>
    public Dictionary<string, string> idKeys = new Dictionary<string, string>();

    /// <summary>
    /// 家具与材质的加载参数
    /// </summary>
    public string modelAndMatsLoadParam = string.Empty;

    /// <summary>
    /// 设计视图相机, restored by CameraDesignController.Start: a new plan opens centred on the origin,
    /// 10 units high.
    /// </summary>
    public Vector3 DesignCameraPos = new Vector3(0f, 0f, -10f);
    public float DesignCameraSize = 5f;
    public Vector3 viewCameraPos;

    /// <summary>
    /// 打包户型数据. The polygons are kept (the same objects, in order, nulls left out).
    /// An empty or null list gives IsNull; a plan without a closed room (a loop of at least three
    /// points that is neither a post nor a balcony) gives NoRoom; otherwise Success.
    /// </summary>
    public HomeTypeDataState HandleHomeTypeData(List<Polygon> ps)
    {
        polygons = new List<Polygon>();
        if (ps == null || ps.Count == 0)
        {
            return HomeTypeDataState.IsNull;
        }
        bool hasRoom = false;
        foreach (Polygon p in ps)
        {
            if (p == null)
            {
                continue;
            }
            polygons.Add(p);
            if (IsRoom(p))
            {
                hasRoom = true;
            }
        }
        if (!hasRoom)
        {
            return HomeTypeDataState.NoRoom;
        }
        return HomeTypeDataState.Success;
    }

    static bool IsRoom(Polygon p)
    {
        return p.isLoop && !p.isPost && !p.isBalcony && p.vs != null && p.vs.Count >= 3;
    }

    /// <summary>
    /// 删除已不存在房间上的家具. param is split into its top-level ';' entries (text inside
    /// parentheses stays whole). A content=(...) entry whose adhere is HomeRoot_&lt;id&gt;@face, or
    /// &lt;id&gt;@face, with a numeric id that is in neither ids nor rootIds is dropped; entries
    /// without an adhere, terrain adheres and every other entry (center=...) are kept in order.
    /// </summary>
    public static string DeleteContent(string param, List<int> ids, List<int> rootIds)
    {
        if (string.IsNullOrEmpty(param))
        {
            return param;
        }
        List<string> kept = new List<string>();
        foreach (string entry in HomeTypeCore.Utility.SplitTopLevel(param, ';'))
        {
            int id;
            if (TryGetAdhereId(entry, out id))
            {
                bool exist = (ids != null && ids.Contains(id)) || (rootIds != null && rootIds.Contains(id));
                if (!exist)
                {
                    continue;
                }
            }
            kept.Add(entry);
        }
        return string.Join(";", kept.ToArray());
    }

    /// <summary>
    /// 取 content 中 adhere 的房间id；没有 adhere、地形或不是数字时返回 false
    /// </summary>
    static bool TryGetAdhereId(string entry, out int id)
    {
        id = 0;
        int eq = entry.IndexOf('=');
        if (eq < 0 || entry.Substring(0, eq).Trim() != "content")
        {
            return false;
        }
        string body = entry.Substring(eq + 1).Trim();
        if (body.StartsWith("(") && body.EndsWith(")"))
        {
            body = body.Substring(1, body.Length - 2);
        }
        foreach (string kv in HomeTypeCore.Utility.SplitTopLevel(body, ';'))
        {
            int e = kv.IndexOf('=');
            if (e < 0 || kv.Substring(0, e).Trim() != "adhere")
            {
                continue;
            }
            string adhere = kv.Substring(e + 1).Trim();
            if (adhere.IndexOf("terrain") >= 0)
            {
                return false;
            }
            int at = adhere.IndexOf('@');
            if (at < 0)
            {
                return false;
            }
            string idText = adhere.Substring(0, at).Replace("HomeRoot_", string.Empty).Trim();
            return int.TryParse(idText, out id);
        }
        return false;
    }
}
