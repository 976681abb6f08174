/*
 * Loads and removes 3D models in the scene. Lightmaps come from asset bundles and are bound to
 * sub-meshes by a per-model base index. A copy clones a container's first child, fits or tiles it
 * over a four-corner plane, and records undo and relationship data. Deletion runs either at once
 * or one object per step with progress, undo and signals. It shares Database state throughout:
 * busy flag, selection list, MD5 list, relationships and progress. Deletion clears the busy flag
 * to the admin value only when the whole batch ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using HomeTypeCore;
using Object = UnityEngine.Object;

public class LoadController : MonoBehaviour
{

    /// <summary>
    /// Receives the position of each copied or deleted object, and Vector3.zero once a delete-all
    /// run finishes.
    /// </summary>
    public SignalSends signalSend = null;
    /// <summary>
    /// Carries text notices such as the copy-success message built from the load URL.
    /// </summary>
    public SignalSends sendComm = null;
    public SignalSends sendCameraView = null;

    /// <summary>
    /// When set, its download progress is reported every frame by Update.
    /// </summary>
    protected WWW www = null;
    protected Dictionary<string, WWW> wwws = null;
    /// <summary>
    /// Size of the whole download batch; zero turns off batch progress in Update.
    /// </summary>
    protected int wwwsCount = 0;

    /// <summary>
    /// Counters for the step-by-step selected delete; DELETE resets them before the coroutine
    /// starts.
    /// </summary>
    int deleteCount = 0;
    int deleteCur = 0;

    /// <summary>
    /// Set by Copy(LoadParams) once the clone has been placed; false when nothing was copied.
    /// </summary>
    bool copySucceeded = false;

    public LoadController()
    {
    }

    void Update()
    {
        if (www != null)
            Database.commLoading.OnChange(www.progress, string.Empty);

        if (wwws != null && wwwsCount != 0)
        {
            // Batch progress is (total - left + 1) / total, so 4 total with 3 left gives 0.5; when
            // both this and the single download are set, this later value is the one reported that
            // frame.
            float comLoading = ((float)wwwsCount - wwws.Count + 1) / (float)wwwsCount;
            Database.commLoading.OnChange(comLoading, string.Empty);
        }
    }

    protected void Clear()
    {
    }


    protected void SetLayer(GameObject obj, ConchData conchData, int layer)
    {
        // Only sub-objects that carry a MeshCollider are moved to the layer; names that are not
        // found are skipped.
        for (int i = 0; i < conchData.subs.Count; i++)
        {
            Transform subObj = Utility.TransformFind(obj.transform, conchData.subs[i]);
            if (subObj != null && subObj.collider as MeshCollider)
            {
                subObj.gameObject.layer = layer;
            }
        }
    }

    protected Bounds[] CalculateMeshBounds(ConchData conchData)
    {
        // Stays null when either list is missing or their lengths differ; two empty lists give an
        // empty array.
        Bounds[] outBounds = null;

        if (conchData.boundsMin != null
         && conchData.boundsMax != null
         && conchData.boundsMax.Count == conchData.boundsMin.Count)
        {
            outBounds = new Bounds[conchData.boundsMin.Count];
            for (int i = 0; i < outBounds.Length; i++)
            {
                outBounds[i] = new Bounds();
                outBounds[i].SetMinMax(conchData.boundsMin[i], conchData.boundsMax[i]);
            }
        }
        return outBounds;
    }

    /// <summary>
    /// Uses world-space renderer bounds of direct children only; missing children or ones without a
    /// MeshRenderer are skipped, so the result can be shorter than subs and its indices need not
    /// match them.
    /// </summary>
    protected Bounds[] CalculateMeshBounds(GameObject obj, ConchData conchData)
    {
        List<Bounds> outBounds = new List<Bounds>();

        foreach (string name in conchData.subs)
        {
            Transform subTran = obj.transform.FindChild(name);
            if (subTran)
            {
                MeshRenderer mr = subTran.GetComponent<MeshRenderer>();
                if (mr)
                {
                    Bounds b = mr.bounds;
                    outBounds.Add(b);
                }
            }
        }

        return outBounds.ToArray();
    }

    public bool CreateLightmaps(AssetBundle bundle, int lightmapIndex, string lightmap1, string lightmap2)
    {
        // Any material whose name contains "Lightmap" marks a material-based bundle; otherwise
        // textures are read directly.
        object[] objs = bundle.LoadAll(typeof(Material));

        foreach (Material mat in objs)
        {
            if (mat.name.IndexOf("Lightmap") >= 0)
            {
                return CreateLightmapsFromMaterials(bundle, lightmapIndex, lightmap1, lightmap2);
            }
        }

        return CreateLightmapsFromTextures(bundle, lightmapIndex, lightmap1, lightmap2);

    }

    private bool CreateLightmapsFromTextures(AssetBundle bundle, int lightmapIndex, string lightmap1, string lightmap2)
    {
        Object[] objs = bundle.LoadAll(typeof(Texture2D));

        List<LightmapData> lightmapsDatas = new List<LightmapData>();

        // Starts from the scene's current lightmaps so that new pairs are appended rather than
        // replacing them.
        foreach (LightmapData d in LightmapSettings.lightmaps)
        {
            lightmapsDatas.Add(d);
        }

        bool isValied = false;

        Texture2D tex1 = null;
        Texture2D tex2 = null;

        int lightmapCount = 0;

        //编辑模式下load的情况
        if (lightmapIndex < LightmapSettings.lightmaps.Length)
        {

            // Only the first pair (suffix 0) is read here, and it overwrites the existing slot at
            // lightmapIndex, which must be a valid non-negative index.
            tex1 = (Texture2D)bundle.Load(Database.lightmapA + lightmapCount, typeof(Texture2D));
            tex2 = (Texture2D)bundle.Load(Database.lightmapB + lightmapCount, typeof(Texture2D));
            if (tex1 != null && tex2 != null)
            {
                lightmapsDatas[lightmapIndex].lightmapFar = tex1;
                lightmapsDatas[lightmapIndex].lightmapNear = tex2;
                isValied = true;
            }
        }
        else
        {
            // Reads pairs with suffix 0, 1, 2 … and appends each complete far/near pair, stopping
            // at the first pair with either texture missing.
            do
            {
                tex1 = (Texture2D)bundle.Load(Database.lightmapA + lightmapCount, typeof(Texture2D));
                tex2 = (Texture2D)bundle.Load(Database.lightmapB + lightmapCount, typeof(Texture2D));
                if (tex1 != null && tex2 != null)
                {
                    LightmapData data = new LightmapData();
                    data.lightmapFar = tex1;
                    data.lightmapNear = tex2;
                    isValied = true;
                    lightmapsDatas.Add(data);
                }
                lightmapCount++;
            }
            while (tex1 != null && tex2 != null);
        }


        // Fixed bug from add many lightmaps in explore and work.
        int count = lightmapsDatas.Count;
        // Drops empty slots from the end only, stopping at the first entry with a far map; gaps
        // before it stay so that earlier indices keep their meaning.
        for (int i = count - 1; i >= 0; i--)
        {
            if (lightmapsDatas[i].lightmapFar == null)
            {
                lightmapsDatas.RemoveAt(i);
            }
            else
            {
                break;
            }
        }

        // Reassigning the array is what applies the changes to the scene; isValied is true if at
        // least one pair was placed.
        LightmapSettings.lightmaps = lightmapsDatas.ToArray();
        return isValied;
    }

    private bool CreateLightmapsFromMaterials(AssetBundle bundle, int lightmapIndex, string lightmap1, string lightmap2)
    {
        List<LightmapData> lightmapsDatas = new List<LightmapData>();

        foreach (LightmapData d in LightmapSettings.lightmaps)
        {
            lightmapsDatas.Add(d);
        }

        bool isValied = false;

        Texture2D tex1 = null;
        Texture2D tex2 = null;

        int lightmapCount = 0;

        //编辑模式下load的情况
        if (lightmapIndex < LightmapSettings.lightmaps.Length)
        {
            // Same flow as the texture variant, except that each lightmap is the main texture of a
            // bundled material.
            Material mat1 = bundle.Load(Database.lightmapA + lightmapCount, typeof(Material)) as Material;
            Material mat2 = bundle.Load(Database.lightmapB + lightmapCount, typeof(Material)) as Material;
            if (mat1)
            {
                tex1 = (Texture2D)mat1.mainTexture;
            }
            if (mat2)
            {
                tex2 = (Texture2D)mat2.mainTexture;
            }
            if (tex1 != null && tex2 != null)
            {
                lightmapsDatas[lightmapIndex].lightmapFar = tex1;
                lightmapsDatas[lightmapIndex].lightmapNear = tex2;
                isValied = true;
            }
        }
        else
        {
            // Unlike the texture variant, this loop also stops after 10 attempts.
            do
            {
                Material mat1 = bundle.Load(Database.lightmapA + lightmapCount, typeof(Material)) as Material;
                Material mat2 = bundle.Load(Database.lightmapB + lightmapCount, typeof(Material)) as Material;

                if (mat1 != null)
                {
                    tex1 = (Texture2D)mat1.mainTexture;
                }
                else
                {
                    tex1 = null;
                }
                if (mat2 != null)
                {
                    tex2 = (Texture2D)mat2.mainTexture;
                }
                else
                {
                    tex2 = null;
                }

                if (tex1 != null && tex2 != null)
                {
                    LightmapData data = new LightmapData();
                    data.lightmapFar = tex1;
                    data.lightmapNear = tex2;
                    isValied = true;
                    lightmapsDatas.Add(data);
                }
                lightmapCount++;
            }
            while (tex1 != null && tex2 != null && lightmapCount < 10);
        }


        // Fixed bug from add many lightmaps in explore and work.
        int count = lightmapsDatas.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            if (lightmapsDatas[i].lightmapFar == null)
            {
                lightmapsDatas.RemoveAt(i);
            }
            else
            {
                break;
            }
        }

        LightmapSettings.lightmaps = lightmapsDatas.ToArray();
        return isValied;
    }

    /// <summary>
    /// Always returns two nulls and is not called by any code here.
    /// </summary>
    private void FindTexture2D(Object[] objs, int index, out Texture2D t1, out Texture2D t2)
    {
        t1 = null;
        t2 = null;
    }


    /// <summary>
    /// The per-sub arrays uv2 and tilingOffsets are indexed with the same i as subs, so they must
    /// be at least as long.
    /// </summary>
    protected void BindLightmaps(GameObject obj, ConchData conchData, int lightmapIndex)
    {
        for (int i = 0; i < conchData.subs.Count; i++)
        {
            Transform subObj = Utility.TransformFind(obj.transform, conchData.subs[i]);
            if (subObj != null && subObj.collider as MeshCollider)
            {
                (subObj.collider as MeshCollider).sharedMesh.uv2 = conchData.ParseUVs(conchData.uv2[i]);

                (subObj.renderer as MeshRenderer).lightmapTilingOffset = conchData.tilingOffsets[i];

                // The per-sub offset defaults to 0 when the list is absent or short; base 3 with
                // offset 1 gives lightmap index 4.
                int curIndex = 0;
                if (conchData.lightmapIndex != null && i < conchData.lightmapIndex.Count)
                {
                    curIndex = conchData.lightmapIndex[i];
                }
                (subObj.renderer as MeshRenderer).lightmapIndex = lightmapIndex + curIndex;
            }
        }

    }



    /// <summary>
    /// Waits one frame before copying; the success message and busy reset are sent only when no
    /// material URL loads are pending and no batch is running.
    /// </summary>
    protected IEnumerator Copy(LoadParams lp, bool admin)
    {
        yield return new WaitForEndOfFrame();
        Copy(lp);

        if (Database.matURLLoadCount == 0 && !Database.isBatching)
        {
            Database.state.busy = admin;
            if (copySucceeded)
                sendComm.SendSigna(this, "LoadObjects_Success_Copy=" + lp.url);
            else
                sendComm.SendSigna(this, "LoadObject_Fail_FileError=" + lp.url);
        }

        // Admin runs wait another frame and then call the BatchComplete hook.
        if (admin)
        {
            yield return new WaitForEndOfFrame();
            BatchComplete(admin);
        }

    }
    /// <summary>
    /// The container is the scene object named lp.md5, and its first child is the template that is
    /// cloned; any exception in the process is logged, and copySucceeded stays false.
    /// </summary>
    protected void Copy(LoadParams lp)
    {
        copySucceeded = false;
        try
        {
            GameObject parentObj = GameObject.Find(lp.md5);
            ObjectData od = parentObj.GetComponent(typeof(ObjectData)) as ObjectData;

            GameObject initObj = parentObj.transform.GetChild(0).gameObject;
            if (initObj != null && od != null)
            {
                GameObject newObj = UnityEngine.Object.Instantiate(initObj) as GameObject;
                newObj.transform.rotation = od.initRotation;
                // Staggering happens before the new object is parented, so it is compared only
                // with objects already in the container.
                newObj.transform.position = StaggerSamePosition(parentObj, lp.position) + lp.offsetPosition;
                newObj.SetActive(true);
                if (lp.rotation != Quaternion.identity)
                    newObj.transform.rotation = lp.rotation;

                newObj.transform.localScale = lp.scale;

                // Parenting under Database.groupPivot at identity and then restoring groupRotation
                // turns the clone by groupRotation around that object's pivot, because reparenting
                // keeps world transforms.
                if (Database.groupPivot.transform.rotation != Quaternion.identity)
                {
                    Database.groupPivot.transform.rotation = Quaternion.identity;
                    newObj.transform.parent = Database.groupPivot.transform;
                    Database.groupPivot.transform.rotation = Database.groupRotation;
                    newObj.transform.parent = parentObj.transform;
                }
                newObj.transform.parent = parentObj.transform;
                // The instance ID becomes the name and is also the ID used for undo and
                // relationship entries.
                newObj.name = newObj.GetInstanceID().ToString();
                ModelData md = newObj.GetComponent<ModelData>();
                md.initRotation = newObj.transform.localRotation;
                md.curRotationAngle = 0;
                md.adhere = lp.adhere;
                md.atBuildLayer = lp.atBuildLayer;
                md.lpmd5 = lp.lpmd5;
                md.initPosition = newObj.transform.position;
                md.initScale = newObj.transform.localScale;
                // The LoadParams copy is taken here, so a later fit of lp.scale for floor meshes
                // is not reflected in md.lp.
                md.lp = LoadParams.Copy(lp);
                md.netmd5 = Utility.GetNetMd5(newObj.transform.position, newObj.transform.rotation, lp.url);

                #region  fix rotation

                List<Vector3> temporaryVs = Utility.CopyVectorList(lp.planeVertices);
                Quaternion temRotation = Quaternion.identity;
                Vector3 center = Vector3.zero;
                if (lp.planeVertices != null && lp.planeVertices.Count == 4)
                {
                    // The angle is truncated, so 30.7 becomes 30. Any value other than 0 or 90
                    // rotates the vertex copy by -30 about its centroid to make it axis-aligned,
                    // and turns the object by +30 about Y.
                    float yRotateAngle = Utility.GetAngleInVertices(temporaryVs);
                    yRotateAngle = (int)(yRotateAngle);
                    if ((int)yRotateAngle != 90 && (int)yRotateAngle != 0)
                    {
                        center = GeometryLib.GetSpacePolyCenterOfGravity(temporaryVs.ToArray());
                        temporaryVs = Utility.RotateVSByY(temporaryVs.ToArray(), -yRotateAngle, center);
                        temRotation = Quaternion.AngleAxis(yRotateAngle, Vector3.up);
                        newObj.transform.rotation *= temRotation;
                    }
                }
                #endregion

                if (lp.modelFlag == "34" && temporaryVs != null && temporaryVs.Count == 4)//"34"-地网格 
                {
                    //floor size 
                    Vector3 min = Utility.MinVector(temporaryVs);
                    Vector3 max = Utility.MaxVector(temporaryVs);

                    // Fits the unit mesh to the room minus one wall thickness; a 4.2 by 3.2
                    // rectangle with thickness 0.2 and unit bounds of 1 by 1 gives scale (4, 1,
                    // 3).
                    float curWidth = max.x - min.x - Database.homeWallThick;
                    float curHeight = max.z - min.z - Database.homeWallThick;

                    float prevWidth = od.unitBounds.size.x;
                    float prevHeight = od.unitBounds.size.z;

                    float sclX = curWidth / prevWidth;
                    float sclY = curHeight / prevHeight;

                    lp.scale = new Vector3(sclX, 1.0f, sclY);
                    newObj.transform.localScale = lp.scale;
                }

                if (lp.modelFlag == "35" && temporaryVs != null && temporaryVs.Count == 4 ) //35-可能由小面片组成的全屋面片
                {
                    //tiling part
                    BatchTiling(newObj, od.unitBounds, temporaryVs, center, temRotation, lp);
                }



                // Remaps the stored package model ID from the old ID to this clone's instance ID.
                if (lp.oldId != 0)
                    SystemUndoModel.ModifyId(lp.oldId, newObj.GetInstanceID());

                // Only manual copies (createType 1) get an undo record; the undo entry stores no
                // bounds.
                if (lp.createType == 1)//manual copy have to fit new copied object to SelectedObject list 
                {
                    SelectedObject so = new SelectedObject();
                    so.container = newObj.transform.parent.gameObject;
                    so.model = newObj;
                    so.modeBounds = null;
                    SystemUndoModel.CopyModel(so);
                }

                //handle Relationship  
                HandlerDynamicRelationship(lp, newObj.GetInstanceID(), parentObj.name);

                signalSend.SendSigna(this, newObj.transform.position);
                copySucceeded = true;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }


    /// <summary>
    /// 将复制出的对象按区域平铺
    /// </summary>
    /// <param name="obj">新复制的对象</param>
    /// <param name="bounds">bounds</param>
    public void BatchTiling(GameObject obj, Bounds bounds, List<Vector3> temvs, Vector3 center, Quaternion temRotation, LoadParams lp)
    {
        // Takes tile positions from the axis-aligned vertex copy and maps them back with
        // temRotation about center. The original object is placed on the first tile, and an extra
        // clone is made for each remaining tile.
        GameObject parentObj = GameObject.Find(lp.md5);
        ObjectData od = parentObj.GetComponent(typeof(ObjectData)) as ObjectData;

        Vector3 scale = Vector3.one;
        // Every tile receives the same scale returned by CalculateTiling.
        Vector3[] positions = Utility.CalculateTiling(temvs, bounds, obj.transform.position.y, out scale);
        // R·p + (c − R·c) rotates p about center c; with the identity rotation the offset is zero
        // and positions are used unchanged.
        Vector3 constCenter = (center - (temRotation * center));//剥离旋转 只取中心点平移量
        for (int i = 1; i < positions.Length; i++)
        {
            Vector3 newCenter = (temRotation * positions[i]) + constCenter;
            // Clones are only named and parented; unlike the object from Copy they get no
            // ModelData update, undo record or relationship entry.
            GameObject newObj = UnityEngine.Object.Instantiate(obj) as GameObject;
            newObj.transform.rotation = od.initRotation;
            newObj.transform.position = newCenter;
            // The initial rotation set just above is replaced by the source object's rotation, so
            // clones match the source object's orientation.
            newObj.transform.rotation = obj.transform.rotation;
            newObj.transform.localScale = scale;
            newObj.transform.parent = parentObj.transform;
            newObj.name = newObj.GetInstanceID().ToString();
        }

        obj.transform.position = (temRotation * positions[0]) + constCenter;
        obj.transform.localScale = scale;
    }


    /// <summary>
    /// 检查是否有等高位置的object
    /// 需要把pos转到gameobject下
    /// </summary>
    /// <param name="container"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    Vector3 StaggerSamePosition(GameObject container, Vector3 pos)
    {
        // When a child sits at pos, returns a random point within 0 to 0.5 on x and z of that
        // child's local space, turned into world space, so the child's scale and rotation shape
        // the offset. If several children match, the last one decides. The comparison uses Unity's
        // Vector3 equality, which tolerates only tiny differences.
        float range = 0.5f;
        Vector3 outPos = pos;
        foreach (Transform tran in container.transform)
        {
            if (tran.position == pos)
            {
                outPos = new Vector3(UnityEngine.Random.value * range, 0, UnityEngine.Random.value * range);
                Matrix4x4 mm = tran.localToWorldMatrix;
                outPos = mm.MultiplyPoint(outPos);
            }
        }
        return outPos;
    }



    /// <summary>
    /// Non-admin entry point; see the two-argument form.
    /// </summary>
    public void DELETE(object obj)
    {
        DELETE(obj, false);
    }


    /// <summary>
    /// Expects a dictionary whose "type" list selects "selected" or "all"; "fast" speed counts only
    /// when "speed" holds exactly one entry. Input that is denied permission or is not such a
    /// dictionary is ignored before the busy flag is set.
    /// </summary>
    public void DELETE(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj))
            return;

        Dictionary<string, List<string>> dict = obj as Dictionary<string, List<string>>;
        if (dict == null || !dict.ContainsKey("type"))
            return;

        Database.state.busy = true;

        string type = dict["type"][0];
        string speed = dict.ContainsKey("speed") && dict["speed"].Count == 1 ? dict["speed"][0] : string.Empty;

        if (type == "selected")
        {
            if (speed == "fast")
            {
                FastDeleteSelected(admin);
            }
            else
            {
                deleteCount = Database.selectedObjects.Count;
                deleteCur = 0;
                StartCoroutine(DynamicDeleteSelected(admin));
            }
        }
        else if (type == "all")
        {
            // The selection is cleared first because the delete-all loop uses it as scratch space
            // for one object at a time.
            Database.selectedObjects.Clear();
            StartCoroutine(DynamicDeleteAll(admin));
        }
    }

    /// <summary>
    /// Deletes one selected object per run: it records undo, signals the object's position before
    /// it is destroyed, waits deleteDelay, and starts a new run for the next object. With 5
    /// objects, the third run reports progress (2 + 1) / 5 = 0.6.
    /// </summary>
    IEnumerator DynamicDeleteSelected(bool admin)
    {
        yield return new WaitForEndOfFrame();

        if (deleteCount > 0)
        {
            Database.loadProgress = ((float)(deleteCur + 1) / (float)deleteCount);

        }

        if (Database.selectedObjects.Count > 0)
        {
            SystemUndoModel.DeleteModel(Database.selectedObjects[0]);

            signalSend.SendSigna(this, Database.selectedObjects[0].model.transform.position);
            DeleteObject(Database.selectedObjects[0]);
            Database.selectedObjects.RemoveAt(0);

            yield return new WaitForSeconds(Database.deleteDelay);
            deleteCur++;
            StartCoroutine(DynamicDeleteSelected(admin));
        }
        else
        {
            // Once the list is empty, unused assets are freed and busy returns to the admin value.
            Database.selectedObjects.Clear();
            Resources.UnloadUnusedAssets();
            Database.state.busy = admin;
        }

    }

    /// <summary>
    /// Deletes everything in one frame with no undo records and no position signals.
    /// </summary>
    protected void FastDeleteSelected(bool admin)
    {
        for (int i = 0; i < Database.selectedObjects.Count; i++)
        {
            DeleteObject(Database.selectedObjects[i]);
        }
        Database.selectedObjects.Clear();
        Resources.UnloadUnusedAssets();
        Database.state.busy = admin;
    }

    /// <summary>
    /// Each run rescans the WORK layer and removes the first child of the first container found.
    /// Because DeleteObject removes empty containers, the scan shrinks until nothing is left, and
    /// Vector3.zero is then sent. No undo records are made.
    /// </summary>
    IEnumerator DynamicDeleteAll(bool admin)
    {
        yield return new WaitForEndOfFrame();

        object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), LayerMask.NameToLayer(HomeTypeCore.LayerName.WORK.ToString()));

        if (objs != null && objs.Length > 0)
        {
            SelectedObject so = new SelectedObject();
            so.container = objs[0] as GameObject;
            so.model = so.container.transform.GetChild(0).gameObject;
            SelectedObject.Add(so, Database.selectedObjects);
            signalSend.SendSigna(this, Database.selectedObjects[0].model.transform.position);
            DeleteObject(Database.selectedObjects[0]);
            Database.selectedObjects.RemoveAt(0);
            yield return new WaitForSeconds(Database.deleteDelay);
            StartCoroutine(DynamicDeleteAll(admin));
        }
        else
        {
            Database.selectedObjects.Clear();
            Resources.UnloadUnusedAssets();
            Database.state.busy = admin;
            signalSend.SendSigna(this, Vector3.zero);
        }
    }

    /// <summary>
    /// Queues every child of every WORK-layer container and then removes them all through the fast
    /// path.
    /// </summary>
    public void FastDeleteAll(bool admin)
    {
        object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), LayerMask.NameToLayer(HomeTypeCore.LayerName.WORK.ToString()));
        foreach (GameObject container in objs)
        {
            foreach (Transform tran in container.transform)
            {
                SelectedObject.Add(new SelectedObject() { container = container, model = tran.gameObject }, Database.selectedObjects);
            }
        }
        FastDeleteSelected(admin);
    }


    /// <summary>
    /// Removes one model, and its container when that leaves it empty. It also releases that
    /// container's lightmap textures, tells the camera view about removed holes, doors and sky
    /// windows, and drops the model's relationship entry.
    /// </summary>
    public void DeleteObject(SelectedObject so)
    {
        int modelId = 0;
        string cname = so.container.name;

        if (so.container.transform.childCount > 0)//remove the model inside container
        {
            modelId = so.model.GetInstanceID();
            // Immediate destruction is needed so that the child count checked next already
            // excludes this model.
            GameObject.DestroyImmediate(so.model);
        }

        if (so.container.transform.childCount == 0)//没有子物体了 删除容器
        {
            int lightmapIndex = so.container.GetComponent<ObjectData>().lightmapIndex;
            if (lightmapIndex != -1)
            {
                // The true flag lets the lightmap texture assets themselves be destroyed; the slot
                // stays in the lightmap array.
                GameObject.DestroyImmediate(LightmapSettings.lightmaps[lightmapIndex].lightmapFar, true);
                GameObject.DestroyImmediate(LightmapSettings.lightmaps[lightmapIndex].lightmapNear, true);
            }
            GameObject.DestroyImmediate(so.container);

            Database.MD5List.Remove(cname);
        }
        if (so.holdType == HoleType.HOLE || so.holdType == HoleType.DOOR)
        {
            if (sendCameraView != null)
            {

                // The action is set on the first receiver before each send, so that receiver must
                // exist; the payload is adhere and lpmd5 joined by "|".
                sendCameraView.receives[0].action = "DeleteHoleObject";
                sendCameraView.SendSigna(this, so.adhere + "|" + so.lpmd5);
            }
        }
        else if (so.holdType == HoleType.SKYWINDOW)
        {
            if (sendCameraView != null)
            {
                sendCameraView.receives[0].action = "DeleteSkyWindow";
                sendCameraView.SendSigna(this, so.adhere + "|" + so.lpmd5);
            }
        }
        Debug.Log("DDDDDDDDDDDDD" + modelId);
        // modelId stays 0 when the container had no child to remove.
        Database.drs.Remove(modelId);
    }


    /*
     * every batch is completed
     * eg. addFile ; addFloder ; paste ; deleteAsWorkChange
     * */
    protected virtual void BatchComplete(bool admin)
    {


    }


    /// <summary>
    /// Subclass hook; the base version only waits one frame.
    /// </summary>
    protected virtual IEnumerator StartLoad(LoadParams lp, bool admin)
    {

        yield return new WaitForEndOfFrame();

    }

    protected virtual void PreLoad(object obj, bool admin)
    {
    }

    /// <summary>
    /// Ceiling lamps are left out of the relationship data. For other objects, every reference to
    /// the placeholder objectId is rewritten to the real instance ID before this object's own entry
    /// is added under its parent and container.
    /// </summary>
    public void HandlerDynamicRelationship(LoadParams lp, int realObjectId, string containerName)
    {
        if (lp.holeType == HoleType.CEILLAMP)
            return;
        Database.drs.ModifyAllId(lp.objectId, realObjectId);
        Database.drs.Add(realObjectId, lp.parentId, containerName);

        // Openings also link their HoleData, found by lpmd5, to the real model ID.
        if (lp.holeType == HoleType.HOLE || lp.holeType == HoleType.DOOR || lp.holeType == HoleType.SKYWINDOW)
        {
            HoleData holeData = Utility.FindHoleWithLpmd5(lp.lpmd5);
            Debug.Log("????????????????????" + holeData);
            if (holeData != null)
            {
                holeData.modelId = realObjectId;
            }

        }


    }
}
