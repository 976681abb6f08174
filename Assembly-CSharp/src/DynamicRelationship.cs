/*
 * Keeps a flat list of parent–child records keyed by integer object ids, and uses it to make whole
 * families of scene objects follow a parent. Add and CreateFromXML fill the list, Remove and
 * RemoveNonexistent prune it, and ModifyAllId renames ids. FindRelationshipData walks the list
 * breadth-first to collect every live descendant of a parent. SetRelationshipInit stores each
 * descendant's current transform on its record. The Follow methods rebuild followers from those
 * stored values, so they only make sense after SetRelationshipInit.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;
using System.Xml;
public class DynamicRelationship
{
    /// <summary>
    /// Records are shared objects: lists returned by the Find and Set methods hold these same
    /// instances, so changes made through them update this list.
    /// </summary>
    private  List<DynamicRelationshipData> data;
    public DynamicRelationship()
    {
        data = new List<DynamicRelationshipData>();
    }
    public List<DynamicRelationshipData> Data
    {
        get { return data; }
    }
    public int Length
    {
        get { return data.Count; }
    }
    /// <summary>
    /// Multiplies each follower's recorded scale component-wise, so recorded (1,2,1) with scale
    /// (2,2,2) gives (2,4,2), and moves the follower to keep its place relative to the rotator.
    /// </summary>
    public void FollowScale(Vector3 scale, List<DynamicRelationshipData> follow, Transform rotator, Matrix4x4 initWorldToLocal)
    {
            foreach (DynamicRelationshipData d in follow)
            {
                GameObject go = Utility.FindWithID(d.id);
                if (go != null)
                {
                    ModelData md = go.GetComponent<ModelData>();
                    go.transform.localScale = Vector3.Scale(scale, d.initScale);

                    // The recorded world position goes into the frame given by initWorldToLocal
                    // and back out through the rotator's current local-to-world matrix; if the
                    // rotator is unchanged since that matrix was taken, the follower stays put.
                    Vector3 localPoint = initWorldToLocal.MultiplyPoint3x4(d.initPosition);
                    Vector3 worldPoint = rotator.transform.localToWorldMatrix.MultiplyPoint3x4(localPoint);
                    go.transform.position = worldPoint;
                }
            }        
    }
    public void FollowRotation(Quaternion q,List<DynamicRelationshipData> follow, Transform rotator, Matrix4x4 initWorldToLocal)
    {
            foreach (DynamicRelationshipData d in follow)
            {
                GameObject go = Utility.FindWithID(d.id);
                if (go != null)
                {
                    // md is used without a null check, so every follower needs a ModelData
                    // component.
                    ModelData md = go.GetComponent<ModelData>();

                    go.transform.localRotation = md.initRotation * q * d.initRotation;
                    // Yaw relative to the ModelData start rotation; WrapAngle brings it into the
                    // -180..180 range, so 270 is stored as -90.
                    float deltaAngle_y = (go.transform.localRotation * Quaternion.Inverse(md.initRotation)).eulerAngles.y;
                    md.curRotationAngle = NGUIMath.WrapAngle(deltaAngle_y);
                    Vector3 localPoint = initWorldToLocal.MultiplyPoint3x4(d.initPosition);
                    Vector3 worldPoint = rotator.transform.localToWorldMatrix.MultiplyPoint3x4(localPoint);
                    go.transform.position = worldPoint;
                }
            }        
    }

    /// <summary>
    /// Each follower goes to its recorded position plus posOffset, so repeated calls with the same
    /// offset land in the same place instead of adding up.
    /// </summary>
    public void Follow(Vector3 posOffset, List<DynamicRelationshipData> follow)
    {
        
        foreach (DynamicRelationshipData d in follow)
        {
            GameObject go = Utility.FindWithID(d.id);
            if (go != null)
            {
                go.transform.position = d.initPosition + posOffset;
            }
        }
    }

    /// <summary>
    /// Stores the world position, world rotation and local scale of every live descendant; these
    /// are the starting values all Follow methods work from.
    /// </summary>
    public List<DynamicRelationshipData> SetRelationshipInit(int parentId)
    {
        List<DynamicRelationshipData> list = FindRelationshipData(parentId);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Utility.FindWithID(list[i].id);
            if (go != null)
            {
                list[i].initPosition = go.transform.position;
                list[i].initRotation = go.transform.rotation;
                list[i].initScale = go.transform.localScale;
            }
        }
        return list;
    }

    /// <summary>
    /// Breadth-first search in which ids_a is the queue, starting with parentId. Each record whose
    /// parentId matches the dequeued id is collected, and its own id is queued. Children whose
    /// GameObject is missing are skipped together with their subtree. Parents come before their
    /// children, and parentId itself is never included.
    /// </summary>
    public List<DynamicRelationshipData> FindRelationshipData(int parentId)
    {
        //先广度遍历求出整个家族id
        List<int> ids = new List<int> { parentId };
        List<int> ids_a = ids;
        List<DynamicRelationshipData> ret = new List<DynamicRelationshipData>();
        while (ids_a.Count > 0)
        {
            int id_p = ids_a[0]; ids_a.RemoveAt(0);
            foreach (DynamicRelationshipData d in data)
            {
                if (d.parentId == id_p)
                {
                    GameObject go = Utility.FindWithID(d.id);
                    if (go != null)
                    {
                        ret.Add(d);
                        ids_a.Add(d.id);
                    }
                }
            }
        }
        return ret;
    }

    public List<GameObject> FindRelationshipObjects(int parentId)
    {
        List<GameObject> objects = new List<GameObject>();
        List<DynamicRelationshipData> ret = FindRelationshipData(parentId);
        foreach (DynamicRelationshipData drd in ret)
        {
            GameObject go = Utility.FindWithID(drd.id);
            if (go != null)
            {
                objects.Add(go);
            }
        }
        return objects;
    }

    /// <summary>
    /// Does nothing if the id is already recorded. The level is one more than the parent's, or 0
    /// when the parent is not recorded.
    /// </summary>
    public void Add(int id, int parentId, string containerName)
    {
        if (Find(id) == null)
        {
            DynamicRelationshipData drd = new DynamicRelationshipData();
            drd.id = id;
            drd.parentId = parentId;
            drd.containerName = containerName;
            drd.level = GetLevel(parentId);
            data.Add(drd);
        }
    }

    public void Remove(int id)
    {
        DynamicRelationshipData drd = Find(id);
        if (drd != null)
        {
            data.Remove(drd);
            //所有子级取消父关系
            List<DynamicRelationshipData> childs = FindRelationshipData(id);
            foreach (DynamicRelationshipData drd_c in childs)
            {
                // With the removed record at level 1, its child at level 2 becomes 0 and a
                // grandchild at 3 becomes 1. Only direct children lose their parent link.
                drd_c.level -= drd.level + 1;
                if (drd_c.parentId == id) drd_c.parentId = 0;
            }
        }
    }

    public void RemoveNonexistent()
    {
        // Ids are gathered first because Remove changes the list, which cannot happen while
        // foreach is iterating it.
        List<int> remove = new List<int>();
        foreach (DynamicRelationshipData drd in data)
        {
            GameObject go = Utility.FindWithID(drd.id);
            if (go == null)
            {
                remove.Add(drd.id);
            }
        }
        foreach (int id in remove)
        {
            Remove(id);
        }
    }

    private int GetLevel(int parentId)
    {
        foreach (DynamicRelationshipData d in data)
        {
            if (d.id == parentId)
            {
                return d.level + 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// An id of 0 never matches, so 0 is never reported as present.
    /// </summary>
    private DynamicRelationshipData Find(int id)
    {
        foreach (DynamicRelationshipData d in data)
        {
            if (d.id == id && id != 0)
            {
                return d;
            }
        }
        return null;
    }

    /// <summary>
    /// Renames both the record's own id and every parentId pointing at it, so children stay
    /// attached; 0 is never renamed.
    /// </summary>
    public void ModifyAllId(int oldId, int newId)
    {
        ModifyId(oldId, newId);
        ModifyParentId(oldId, newId);
    }
    private void ModifyId(int oldId, int newId)
    {
        foreach (DynamicRelationshipData d in data)
        {
            if (d.id == oldId && d.id != 0)
            {
                d.id = newId;
            }
        }
    }
    private void ModifyParentId(int oldId, int newId)
    {
        foreach (DynamicRelationshipData d in data)
        {
            if (d.parentId == oldId && d.parentId != 0)
            {
                d.parentId = newId;
            }
        }
    }
    public void Print()
    {
        string str = "Count=" + Length + System.Environment.NewLine;
        foreach (DynamicRelationshipData d in data)
        {
            str = str + "id=" + d.id + ";parentId=" + d.parentId + ";level=" + d.level + ";container=" + d.containerName + "initPosition="+d.initPosition + System.Environment.NewLine;
        }
        Debug.Log(str);
    }
    /// <summary>
    /// Prunes dead records, then appends one record per drData element. Unlike Add, there is no
    /// duplicate check, and the level is read rather than computed. An element whose id, parentId
    /// or level is missing or not numeric makes int.Parse throw and is skipped. Start transforms
    /// stay unset.
    /// </summary>
    public void CreateFromXML(XmlDocument doc)
    {
        RemoveNonexistent();
        // XmlNodeList's indexer yields null when no such element exists, so the document then adds
        // nothing.
        XmlElement xe_root = doc.GetElementsByTagName("dynamicRelationships")[0] as XmlElement;
        if (xe_root != null)
        {
            XmlNodeList xnl = xe_root.GetElementsByTagName("drData");
            foreach (XmlElement xe in xnl)
            {
                try
                {
                    int id = int.Parse(xe.GetAttribute("id"));
                    int parentId = int.Parse(xe.GetAttribute("parentId"));
                    int level = int.Parse(xe.GetAttribute("level"));
                    string containerName = xe.GetAttribute("containerName");
                    DynamicRelationshipData drd = new DynamicRelationshipData();
                    drd.id = id;
                    drd.parentId = parentId;
                    drd.level = level;
                    drd.containerName = containerName;
                    data.Add(drd);
                }
                catch { }
            }
        }
        Debug.Log(xe_root);
    }
}
/// <summary>
/// 父子孙关系
/// </summary>
public class DynamicRelationshipData
{
    public int id;
    public int parentId;
    public string containerName;
    /// <summary>
    /// Depth below the topmost recorded ancestor; 0 when the parent is not recorded.
    /// </summary>
    public int level;
    public Vector3 initPosition;
    public Quaternion initRotation;
    public Vector3 initScale;
}
