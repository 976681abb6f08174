/*
 * Turns keyboard input and product drops in the 3D view into semicolon-separated key=value command
 * strings sent through SignalSends. Ctrl+Delete deletes everything, Delete removes the selection
 * and V copies the selection as a BatchLoad. OnDragDrop raycasts from the mouse and appends the
 * attachment target, layer, position, rotation and ids to the dropped command. It then adjusts
 * some commands: BatchLoad gets offsets from its saved center, ChangeCubemap is remembered,
 * fixed-material changes on circular posts expand into a batch, and other material changes are
 * recorded for undo. Database.groupPivot is reset on every drop and positioned only for BatchLoad.
 */
using UnityEngine;
using HomeTypeCore;
using System.Collections.Generic;
public class ViewEventManager : MonoBehaviour
{
    public Camera camera;
    public SignalSends sendComm;

    void Update()
    {
        // The Ctrl check comes first so Ctrl+Delete doesn't also send the selected-only delete;
        // only LeftControl counts here, while OnDelete accepts either Ctrl key.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.Delete))
        {
            string cmd = "command=Delete;type=all;";
            Debug.Log(cmd);
            sendComm.SendSigna(this, cmd);
        }
        else if (Input.GetKeyUp(KeyCode.Delete)) //delete
        {
            string cmd = "command=Delete;type=selected;";
            sendComm.SendSigna(this, cmd);
        }

        if (Input.GetKeyUp(KeyCode.V)) //copy
        {
            OnCopies();
        }
    }

    /// <summary>
    /// obj must be a command string; when the ray hits nothing, it is sent unchanged.
    /// </summary>
    void OnDragDrop(object obj)
    {

        string str = (string)obj;

        Ray ray = camera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        // The camera's culling mask serves as the layer mask, so only layers this camera renders
        // can be hit.
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, camera.cullingMask))
        {
            // First tries the hit root's name as a Model3D; failing that, the hit object's
            // ModelData supplies its layer and attachment instead.
            Model3D parentM3d = Utility.FindModel3DWithName(hit.collider.transform.root.name);

            string parentName = string.Empty;


            

            if (null != parentM3d)
            {
                str = str + ";atBuildLayer=" + parentM3d.buildLayer;//同一家庭空间，放置的物品在同个空间层
                // adhere has the form rootName@colliderName.
                str = str + ";adhere=" + hit.collider.transform.root.name + "@" + hit.collider.name;//空间名称 父路径
                parentName = hit.collider.transform.root.name + "@" + hit.collider.name;
            }
            else
            {

                ModelData md = Utility.GetObjectModelData(hit.collider.gameObject);
                if (null != md)
                {
                    str = str + ";atBuildLayer=" + md.atBuildLayer;
                    str = str + ";adhere=" + md.adhere;//暂时只这么考虑
                    parentName = md.adhere;
                    Debug.Log("@@@@@@@@@@" + md.gameObject.GetInstanceID());
                    str = str + ";parentId=" + md.gameObject.GetInstanceID();// ID防止同时存在的同名物体
                }

            }
            // Neither lookup matched, so the drop attaches to terrain with an empty collider part.
            if (parentName == string.Empty)
            {
                Debug.LogError("放在地形上");
                str += ";adhere=terrain@";
            }
            


            //平行顶面;

            Vector3[] planeVertices = null;

            // Only LoadObject drops on a ceilingSub are checked; IsRectangle returns the vertices
            // or null, and on success the position becomes their center instead of the hit point.
            if (str.IndexOf("LoadObject") >= 0 && hit.collider.name.IndexOf("ceilingSub") >= 0)
            {
                planeVertices = PolygonOperation.IsRectangle(hit.collider.gameObject);
                if (null != planeVertices)
                {
                    str = str + ";planeVertices=" + Utility.Vector3ListToString(planeVertices, "|");
                }
            }




            Quaternion q = Quaternion.identity;
            if (null != planeVertices)
            {
                Vector3 p = GeometryLib.GetSpacePolyCenterOfGravity(planeVertices);
                str = str + ";position=" + Utility.Vector3ToString(p, Database.floatPrecision);
            }
            else
            {
                str = str + ";position=" + Utility.Vector3ToString(hit.point, Database.floatPrecision);
            }

            q = Quaternion.FromToRotation(Vector3.up, hit.normal);
            // The net rotation points the object's local up axis along the hit normal:
            // LookRotation sets forward to the normal, and the 90° turn about local right maps up
            // onto that forward. For example, a wall facing +x gives up = +x.
            q = Quaternion.LookRotation(hit.normal, Vector3.up);
            q *= Quaternion.AngleAxis(90, Vector3.right);
            str = str + ";rotation=" + q.ToString(Database.floatPrecision);
            // objectId is the hit collider's instance id; HandleCircularPost later finds the
            // object again with it.
            str = str + ";objectId=" + hit.collider.gameObject.GetInstanceID().ToString();
            //窗的安装
            if (str.IndexOf("PutDoor") >= 0 || str.IndexOf("PutSkyWindow") >= 0)
            {
                // homeId is the name of the hit collider's parent.
                if (hit.collider.name.IndexOf("wall_inner") >= 0 || hit.collider.name.IndexOf("wall_outer") >= 0)//安装开关窗户的时候保存homeId
                {
                    str = str + ";homeId=" + hit.collider.transform.parent.name;
                    str = str + ";wallName=" + hit.collider.name;
                }

            }
            if (str.IndexOf("PutSkyWindow") >= 0)
            {
                if (hit.collider.name.IndexOf("ceilingSub") >= 0)
                {
                    str = str + ";homeId=" + hit.collider.transform.parent.name;
                    str = str + ";ceilingName=" + hit.collider.name;
                }
            }
            // Reset on every drop; only the BatchLoad branch moves it again.
            Database.groupPivot.transform.position = Vector3.zero;
            Database.groupPivot.transform.rotation = Quaternion.identity;

            if (str.IndexOf("BatchLoad") >= 0)
            {

                str = ModifyCenterPosition(str, hit.point, q);//现在采用造模时保存好的 center 和用户鼠标位置偏移量

            }
            if (str.IndexOf("command=ChangeCubemap") >= 0)
            { //打上天空盒

                Database.userCubmeap = str;
            }

            if (str.IndexOf("command=ReplaceFixedMaterial") >= 0 && null != parentM3d
                && parentM3d.isPost
                && parentM3d.pd.postType == PostType.Circular)
            {

                // The original command is replaced, so the batch string is what gets sent.
                str = HandleCircularPost(str, parentM3d, hit.collider.gameObject.GetInstanceID());
            }

            if (str.IndexOf("command=ReplaceFixedMaterial") >= 0 && null != parentM3d && !parentM3d.isPost)
            {
                // Non-post fixed-material changes are recorded for undo and the command is still
                // sent below.
                SystemUndoModel.ChangeFixMaterial(str);

            }
            if (str.IndexOf("command=ReplaceMaterial") >= 0)
            {
                SystemUndoMaterial.ChangeMaterial(str);
        
            }

        }

        Debug.Log(str);
        sendComm.SendSigna(this, str);
    }

    private string ModifyCenterPosition(string str, Vector3 userCenter, Quaternion q)
    {
        // center must appear exactly once, or it counts as zero. Offset = mouse hit − stored
        // center: a center of (1,0,1) and a hit at (3,0,2) give (2,0,1). With a zero center no
        // offsets are added, but Database.groupPivot still moves to the hit.
        Dictionary<string, List<string>> dict = Utility.ParseKeyValueRegex(str);

        Vector3 objCenter = dict.ContainsKey("center") && dict["center"].Count == 1 ? Utility.ParseVector<Vector3>(dict["center"][0]) : Vector3.zero;
        if (objCenter != Vector3.zero)
        {

            Vector3 offset = userCenter - objCenter;

            str = str + ";offsetPosition=" + Utility.GetToString(offset, Database.floatPrecision);
            str = str + ";offsetRotation=" + q.ToString(Database.floatPrecision);
        }
        Database.groupPivot.transform.position = userCenter;
        Database.groupPivot.transform.rotation = q;
        Database.groupRotation = q;
        return str;

    }

    /// <summary>
    /// 更改水柱的位置，匹配模型载入列表
    /// </summary>
    private string HandleCircularPost(string str, Model3D m3d, int curid)
    {

        // maturl, adhere, objectId and mid must all be present, or the dictionary lookup throws.
        // The result holds one content=(objectId=…) entry per outer wall object of the post, built
        // only when the originally hit object's name contains "_post_".
        Dictionary<string, List<string>> dict = Utility.ParseKeyValueRegex(str);
        string param = string.Empty;
        string maturl = dict["maturl"][0];
        string adhere = dict["adhere"][0];
        string oriObjId = dict["objectId"][0];
        string mid = dict["mid"][0];

        param += "command=ReplaceFixedMaterial_Batch";
        param = param + ";maturl=" + maturl;
        param = param + ";mid=" + mid;
        GameObject go = Utility.FindWithID(oriObjId);
        int index = -1;
        int i = 0;
        List<string> rs = new List<string>();
        if (go.name.IndexOf("_post_") >= 0)
        {
            foreach (GameObject g in m3d.outerWallObjs)
            {

                if (g.GetInstanceID() == curid)
                {
                    index = i;
                }
                rs.Add(";content=(objectId=" + g.GetInstanceID() + ")");
                i++;


            }
        }

        // Rotates the list so it starts at the hit segment: with 4 objects and index 2, [0,1,2,3]
        // becomes [0,1,2,3,0,1] and then [2,3,0,1]. An index of 0 or -1 keeps the order.
        if (index > 0)
        {
            rs.AddRange(rs.GetRange(0, index));
            rs.RemoveRange(0, index);
        }
        return param + ";" + string.Join(";", rs.ToArray());
    }

    /// <summary>
    /// Sends the same delete commands as the Delete key, but either Ctrl key selects delete-all.
    /// </summary>
    void OnDelete()
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            string cmd = "command=Delete;type=all;";
            sendComm.SendSigna(this, cmd);
        }
        else //delete 
        {
            string cmd = "command=Delete;type=selected;";
            sendComm.SendSigna(this, cmd);
        }

    }



    private void OnCopies()
    {
        // Copies are skipped while busy; the selection list is dereferenced without a null check.
        if (Database.selectedObjects.Count > 0 && !Database.state.busy)
        {
            // Each copy lands 0.2 units along x and z from its original, at the same height, as a
            // manual copy (createType 1), which the load records for undo.
            Vector3 offset = new Vector3(0.2f, 0, 0.2f);

            List<string> productlist = new List<string>();
            foreach (SelectedObject so in Database.selectedObjects)
            {
                ObjectData od = so.container.GetComponent<ObjectData>();

                string productId = "productId=" + od.lp.productId;
                string mid = "mid=" + od.lp.mid;

                string url = "url=" + od.lp.url;

                string position = "position=" + Utility.Vector3ToString(so.model.transform.position + offset, Database.floatPrecision);
                // Rotation is formatted with four decimals, not Database.floatPrecision.
                string rotation = "rotation=" + so.model.transform.rotation.ToString("f4");

                productlist.Add("content=(" + mid + ";" + productId + ";" + url + ";" + position + ";" + rotation + ";createType=1)");
               


            }

            string cmd = "command=BatchLoad;" + string.Join(";", productlist.ToArray());
            // The copy tag is stored in Database before the batch is sent.
            Database.batchReturnInfo = "LoadObjects_Success_Copy";
            sendComm.SendSigna(this, cmd);
        }
    }
}
