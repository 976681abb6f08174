using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;

/// <summary>
/// 加载模型数据物品
/// </summary>
public class LoadObjectController : LoadController
{
    /// <summary>
    /// 通用动画Clip
    /// </summary>
    public AnimationClip commClip;

    public AnimationClip[] clips;

    public void LOADOBJECT(object obj)
    {
        Database.matURLLoadCount = 0;//加载初始化材质url加载过程中的计数
        LOADOBJECT(obj, false);
    }
    public void LOADOBJECT(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj))
        {
            return;
        }

        PreLoad(obj, admin);
    }

    protected override void PreLoad(object obj, bool admin)
    {
        //使用加载物品的时候,自动计算刷新点,根据相机位置寻找人造物为物体放置位置及角度
        Vector3 spawnPosition;
        Quaternion spawnRotation;
        Utility.GetSpawnPlace(Database.state.GetCurrentCamera(), LayerMask.NameToLayer(LayerName.HouseWall.ToString()), out spawnPosition, out spawnRotation);

        LoadParams lp = LoadParams.Parse(obj as Dictionary<string, List<string>>, spawnPosition, spawnRotation, Vector3.one);
        if (lp == null)
        {
            return;
        }

        //如果需要替换当前选中物体
        if (lp.replace && Database.selectedObjects.Count > 0)
        {
            lp.position = Database.selectedObjects[0].model.transform.position;
            lp.rotation = Database.selectedObjects[0].model.transform.rotation;
            lp.adhere = Database.selectedObjects[0].container.GetComponent<ObjectData>().lp.adhere;

            //删除当前选中物体
            FastDeleteSelected(true);
        }

        Database.state.busy = true;

        if (Database.MD5List.IndexOf(lp.md5) >= 0)
        {
            //已经存在该物品,则复制该物品
            StartCoroutine(Copy(lp, admin));
        }
        else
        {
            //否则,重新加载
            StartCoroutine(StartLoad(lp, admin));
        }
    }

    protected override IEnumerator StartLoad(LoadParams lp, bool admin)
    {
        bool requireUpdate = false;
        string lcpath = Database.lfc.GetExtendPath(lp, out requireUpdate);
        www = new WWW(Utility.GetPath(lcpath));

        yield return www;

        AssetBundle bundle = null;

        if (www.error == null && lp.url.IndexOf(".ec") >= 0)
        { //经过加密
            byte[] data = CryptoHelp.DecryptFile(www.bytes);
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(data);
            yield return request;
            bundle = request.assetBundle;
        }
        else if (www.error != null)
        {
            Debug.LogError(www.error.ToString() + www.url);
        }

        string url = Utility.ResolveURL(lp.url, Database.platformType);
        if (bundle != null && requireUpdate && !string.IsNullOrEmpty(url))
        {
            Database.lfc.Save(www.bytes, url);
        }

        if (bundle != null && bundle.Contains("conchData"))
        {
            GameObject container = new GameObject(lp.md5);
            container.layer = LayerMask.NameToLayer(LayerName.SceneObject.ToString());
            if (lp.objLayer == LayerName.FreedomObject)
            {
                container.layer = LayerMask.NameToLayer(LayerName.SceneObject.ToString());
            }
            else
            {
                container.layer = LayerMask.NameToLayer(lp.objLayer.ToString());
            }

            //container设置对应信息
            ObjectData od = container.AddComponent(typeof(ObjectData)) as ObjectData;
            od.lp = lp;//保存物品参数

            GameObject obj = Instantiate(bundle.mainAsset) as GameObject;

            try
            {
                od.conchData = (ConchData)bundle.Load("conchData", typeof(ConchData));

                od.meshBounds = CalculateMeshBounds(obj, od.conchData);

                //保存初始朝向
                od.initRotation = obj.transform.rotation;

                obj.transform.parent = container.transform;
                obj.name = obj.GetInstanceID().ToString();

                //设置朝向、坐标
                obj.transform.rotation = lp.offsetRotation * lp.rotation;
                obj.transform.position = lp.position + lp.offsetPosition;
                obj.transform.localScale = lp.scale;

                if (Database.groupPivot.transform.rotation != Quaternion.identity)
                {
                    Database.groupPivot.transform.rotation = Quaternion.identity;
                    obj.transform.parent = Database.groupPivot.transform;
                    Database.groupPivot.transform.rotation = Database.groupRotation;
                    obj.transform.parent = container.transform;
                }

                //绑定信息脚本
                ModelData mdata = obj.AddComponent<ModelData>();
                mdata.initRotation = obj.transform.localRotation;
                mdata.curRotationAngle = 0.0f;
                mdata.adhere = lp.adhere;
                mdata.atBuildLayer = lp.atBuildLayer;
                mdata.holeType = lp.holeType;
                mdata.lpmd5 = lp.lpmd5;
                mdata.initPosition = obj.transform.position;
                mdata.initScale = obj.transform.localScale;
                mdata.lp = LoadParams.Copy(lp);
                mdata.netmd5 = Utility.GetNetMd5(obj.transform.position, obj.transform.rotation, lp.url);

                od.lightmapIndex = Utility.GetCurrentLightmapIndex();

                od.allMaterials = Utility.GetAllMaterials(obj, od.conchData.subs);

                od.defalutMaterialParams = new Dictionary<string, MaterialParams>();
                foreach (var m in od.allMaterials)
                {
                    od.defalutMaterialParams.Add(m.Value.name, new MaterialParams(m.Value.name));
                }

                //设置层次Layer
                SetLayer(obj, od.conchData, LayerMask.NameToLayer(lp.objLayer.ToString()));
                obj.tag = lp.objLayer.ToString();

                //计算模型真实Bounds
                od.unitBounds = new Bounds();
                foreach (var tb in od.meshBounds)
                {
                    od.unitBounds.Encapsulate(tb);
                }

                ///获取模型外框, 旋转角度及中心点
                List<Vector3> temvs = Utility.CopyVectorList(lp.planeVertices);
                Quaternion temRotation = Quaternion.identity;
                Vector3 temCenter = Vector3.zero;
                if (lp.planeVertices != null && lp.planeVertices.Count == 4)
                {
                    float angle = Utility.GetAngleInVertices(temvs);
                    angle = (int)angle;
                    if ((int)angle != 90 && (int)angle != 0)
                    {
                        temCenter = GeometryLib.GetSpacePolyCenterOfGravity(temvs.ToArray());//计算新的几何中心

                        temvs = Utility.RotateVSByY(temvs.ToArray(), -angle, temCenter);
                        temRotation = Quaternion.AngleAxis(angle, Vector3.up);//计算旋转角度

                        obj.transform.rotation *= temRotation;
                    }
                }
                //缩放房屋
                if (lp.modelFlag == "34")//房屋标记
                {
                    if (temvs != null && temvs.Count == 4)
                    {
                        Vector3 min = Utility.MinVector(temvs);
                        Vector3 max = Utility.MaxVector(temvs);
                        float lenx = max.x - min.x - Database.homeWallThick;
                        float lenz = max.z - min.z - Database.homeWallThick;

                        float objx = od.unitBounds.size.x;
                        float objz = od.unitBounds.size.z;

                        //处理缩放
                        float scalex = lenx / objx;
                        float scalez = lenz / objz;
                        //按壁厚设置边长

                        lp.scale = new Vector3(scalex, 1.0f, scalez);

                        obj.transform.localScale = lp.scale;
                    }
                }
                //如果模型自带了光照贴图,才给材质指定贴图
                if (CreateLightmaps(bundle, od.lightmapIndex, Database.lightmap1, Database.lightmap2))
                {
                    BindLightmaps(obj, od.conchData, od.lightmapIndex);
                }
                else
                {
                    od.lightmapIndex = -1;//如果模型的光源贴图错误,或者不带贴图
                }

                //Cubemap设置
                {
                    List<Material> mlist = new List<Material>();
                    mlist.AddRange(od.allMaterials.Values);
                    Utility.SetCubemap(Database.shareCubemap, Database.cubemapChannel, mlist);
                }

                List<MaterialParams> tem = new List<MaterialParams>();
                //过滤错误材质
                if (lp.mixPrams != null)
                {
                    foreach (var mp in lp.mixPrams)
                    {
                        if (!od.allMaterials.ContainsKey(mp.name))
                        {
                            tem.Add(mp);
                        }
                    }
                }
                if (tem != null)
                {
                    foreach (var mp in tem)
                    {
                        lp.mixPrams.Remove(mp);
                    }
                }
                od.matURLLoadCount = 0;
                //计算初始化材质url加载过程中的计数
                if (lp.mixPrams != null && lp.mixPrams.Count > 0)
                {
                    foreach (var mp in lp.mixPrams)
                    {
                        if (mp.maturl != string.Empty)
                        {
                            od.matURLLoadCount++;
                        }
                    }
                }

                Database.matURLLoadCount += od.matURLLoadCount;

                foreach (var sub in od.conchData.subs)
                {
                    Transform st = Utility.TransformFind(obj.transform, sub);
                    //如果是镜面材质,添加镜面效果
                    if (st != null && st.renderer != null && st.renderer.sharedMaterial.shader.name.IndexOf("Mirror Reflection") >= 0)
                    {
                        MirrorReflection mr = st.gameObject.AddComponent<MirrorReflection>();
                        mr.m_TextureSize = 1024;
                        od.isMirror = true;
                    }
                }

                foreach (var sub in od.conchData.subs)
                {
                    Transform st = Utility.TransformFind(obj.transform, sub);
                    if (st != null && st.renderer != null)
                    {
                        st.renderer.castShadows = true;
                        st.renderer.receiveShadows = false;
                    }
                }

                od.sendComm = new SignalSends();
                od.sendComm.receives = sendComm.receives;

                List<Transform> subs = Utility.TransformFindFull(obj.transform);
                foreach (Transform sub in subs)
                {
                    SetAnimation(sub);
                    od.isAnimation = true;
                }

                //如果是可拉伸的贴图,则设置贴图
                if (lp.modelFlag == "35" && temvs != null && temvs.Count == 4)
                {
                    BatchTiling(obj, od.unitBounds, temvs, temCenter, temRotation, lp);
                }

                //加入物品ID列表
                if (!Database.MD5List.Contains(lp.md5))
                {
                    Database.MD5List.Add(lp.md5);
                }

                signalSend.SendSigna(this, obj.transform.position);

                if (Database.matURLLoadCount == 0 && !Database.isBatching)
                {
                    Database.state.busy = admin;
                    sendComm.SendSigna(this, "LoadObject_Success_Single=" + lp.url);
                }

                if (lp.oldId != 0)
                {
                    SystemUndoBase<StatePackageModel>.ModifyId(lp.oldId, obj.GetInstanceID());
                }

                od.conchData.initMats = new Dictionary<string, Material>();
                foreach (string t in od.conchData.subs)
                {
                    Transform subt = Utility.TransformFind(obj.transform, t);
                    GameObject subobj = subt == null ? null : subt.gameObject;
                    MeshRenderer render = subobj == null ? null : subobj.GetComponent<MeshRenderer>();
                    Material mat = render == null ? null : render.sharedMaterial;
                    if (mat != null)
                    {
                        Material copy = new Material(mat.shader);
                        copy.CopyPropertiesFromMaterial(mat);
                        od.conchData.initMats.Add(subobj.name, copy);
                    }
                }

                //物品才支持这个功能
                NGUIObjectColliderController ncc = obj.AddComponent<NGUIObjectColliderController>();
                ncc.bounds = od.unitBounds;
                ncc.masks = new string[] { lp.adhere };

                HandlerDynamicRelationship(lp, obj.GetInstanceID(), container.name);

                //添加后续子物体
                if (lp.loadNumber > 1)
                {
                    for (int i = 1; i < lp.loadNumber; i++)
                    {
                        LoadParams slp = LoadParams.Copy(lp);
                        slp.position = lp.positionList[i];
                        slp.rotation = lp.rotationList[i];
                        slp.scale = lp.scaleList != null && i < lp.scaleList.Count ? lp.scaleList[i] : Vector3.one;
                        slp.adhere = lp.adhereList != null && i < lp.adhereList.Count ? lp.adhereList[i] : string.Empty;
                        slp.atBuildLayer = lp.atBuildLayerList != null && i < lp.atBuildLayerList.Count ? lp.atBuildLayerList[i] : 0; ;
                        slp.direction = lp.directionList != null && i < lp.directionList.Count ? lp.directionList[i] : DoorDirction.Left;
                        slp.lpmd5 = lp.lpmd5List != null && i < lp.lpmd5List.Count ? lp.lpmd5List[i] : string.Empty;
                        Copy(slp);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                DestroyImmediate(obj);
                DestroyImmediate(container);
                sendComm.SendSigna(this, "LoadObject_Fail_FileError=" + lp.url);
                Database.state.busy = false;
            }
            finally
            {
                bundle.Unload(false);
            }
        }
        else
        {
            sendComm.SendSigna(this, "LoadObject_Fail_URLError=" + lp.url);
            Database.state.busy = false;
        }

        Clear();

        www = null;

        if (admin)
        {
            yield return new WaitForEndOfFrame();
            BatchComplete(admin);
        }
    }

    //给模型设置动画组件
    private void SetAnimation(Transform target)
    {
        if (target == null || target.gameObject.GetComponent<Animation>() != null)//如果已经有动画组件,则已经添加了动画需求
        {
            return;
        }
        string name = target.name;

        ObjectAnimController oas = target.gameObject.AddComponent<ObjectAnimController>();

        Animation anim = target.gameObject.AddComponent<Animation>();
        anim.AddClip(commClip, "open");

        AnimType temType = new AnimType();
        temType.Axis = name.IndexOf("X") >= 0 ? Vector3.right : name.IndexOf("Y") >= 0 ? Vector3.up : Vector3.forward;
        float far = name.IndexOf("N") >= 0 ? -1 : 1;
        float offset = Utility.ParseFloat(Utility.GetNumber(name));
        float fullt = Database.animFullTime;
        float returnw = Database.animReturnWait;

        //处理电梯门
        if (name.IndexOf("_Z_") >= 0)
        {
            fullt = 0.2f;
            returnw = 0.5f;
        }

        if (name.IndexOf("R") >= 0)
        {
            temType.act = AnimTypeEnum.Rotation;
            temType.range = far * offset;
        }
        else if (name.IndexOf("T") >= 0)
        {
            temType.act = AnimTypeEnum.Move;
            temType.range = far * offset / 100.0f;
        }
        else if (name == "men_DH")//单拉透明门
        {
            temType.act = AnimTypeEnum.Rotation;
            temType.Axis = Vector3.up;
            temType.range = -90.0f;
        }

        oas.SetAnim(temType, fullt, returnw);
    }

    public void BATCHLOAD(object obj)
    {
        Database.matURLLoadCount = 0;//加载初始化材质url加载过程中的计数
        BATCHLOAD(obj, false);
    }
    public void BATCHLOAD(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj))
        {
            return;
        }

        Database.isBatching = true;
        Database.state.busy = true;

        Dictionary<string, List<string>> content = obj as Dictionary<string, List<string>>;

        Vector3 offsetPosition = content.ContainsKey("offsetPosition") && content["offsetPosition"].Count == 1 ? Utility.ParseVector<Vector3>(content["offsetPosition"][0]) : Vector3.zero;
        Quaternion offsetRotation = content.ContainsKey("offsetRotation") && content["offsetRotation"].Count == 1 ? Utility.ParseRotation(content["offsetRotation"][0]) : Quaternion.identity;
        
        string tem = string.Empty;
        if (offsetPosition != Vector3.zero)
        {
            tem += ";offsetPosition=" + Utility.GetToString(offsetPosition, Database.floatPrecision);
        }

        if (content.ContainsKey("content"))
        {
            List<string> ts = content["content"];

            batchParamsString = new List<string>();
            foreach (string s in ts)
            {
                batchParamsString.Add(s + tem);
            }
        }
        else
        {
            batchParamsString = null;
        }

        curBatchIndex = -1;
        BatchComplete(admin);
    }

    private List<string> batchParamsString;
    private int curBatchIndex;

    protected override void BatchComplete(bool admin)
    {
        //可以继续批量加载
        Database.exportMessage = "Loading..... " + curBatchIndex;

        curBatchIndex++;

        if (batchParamsString != null && curBatchIndex < batchParamsString.Count)
        {
            LOADOBJECT(Utility.ParseKeyValueRegex(batchParamsString[curBatchIndex]), true);
        }
        else
        {
            Database.isBatching = false;
            if (Database.matURLLoadCount == 0)
            {
                Database.state.busy = false;
#if DEBUG
                Debug.LogError("Database.batchReturnInfo=" + Database.batchReturnInfo);
#endif
                sendComm.SendSigna(this, Database.batchReturnInfo);
            }
        }
    }

    /// <summary>
    /// 获取当前场景物体网络更新列表
    /// </summary>
    /// <param name="obj"></param>
    void GETOBJECTLIST(object obj)
    {
        List<string> arr = new List<string>();
        foreach (string md5 in Database.MD5List)
        {
            GameObject tgo = GameObject.Find(md5);
            if (tgo != null)
            {
                arr.Add(LoadParams.GetObjectInfoString(tgo));
            }
        }
        sendComm.SendSigna(this, string.Join(";", arr.ToArray()));
    }

    #region 支持多路并发加载

    public void SYNBATCHLOAD(object obj)//批量加载,如果加载模型过大,会阻塞批量加载的其他模型,加载情况混乱,主要用于布局恢复
    {
        SYNBATCHLOAD(obj, false);
    }
    public void SYNBATCHLOAD(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj))
        {
            return;
        }

        Database.isBatching = true;
        Database.state.busy = true;

        Dictionary<string, List<string>> content = obj as Dictionary<string, List<string>>;

        Vector3 offsetPosition = content.ContainsKey("offsetPosition") && content["offsetPosition"].Count == 1 ? Utility.ParseVector<Vector3>(content["offsetPosition"][0]) : Vector3.zero;
        Quaternion offsetRotation = content.ContainsKey("offsetRotation") && content["offsetRotation"].Count == 1 ? Utility.ParseRotation(content["offsetRotation"][0]) : Quaternion.identity;
        string tem = string.Empty;
        if (offsetPosition != Vector3.zero)
        {
            tem += ";offsetPosition=" + Utility.GetToString(offsetPosition, Database.floatPrecision);
        }

        if (content.ContainsKey("content"))
        {
            List<string> ts = content["content"];

            batchParamsString = new List<string>();
            foreach (string s in ts)
            {
                batchParamsString.Add(s + tem);
            }
        }
        else
        {
            batchParamsString = new List<string>();
        }

        //维护下载是wwww列表
        wwws = new Dictionary<string, WWW>();
        wwwsCount = batchParamsString.Count;//加载数目
        if (wwwsCount == 0)
        {
            wwws = null;
            Database.isBatching = false;
            Database.state.busy = false;
            sendComm.SendSigna(this, Database.batchReturnInfo);
        }

        foreach (string sArr in batchParamsString)
        {
            //获取key
            Dictionary<string, List<string>> pt = Utility.ParseKeyValueRegex(sArr);
            wwws.Add(pt["url"][0], null);

            SYNLOADOBJECT(Utility.ParseKeyValueRegex(sArr), true);
        }

    }

    public void SYNLOADOBJECT(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj))
        {
            return;
        }
        SynPreLoad(obj, admin);
    }

    private void SynPreLoad(object obj, bool admin)
    {
        //使用加载物品的时候,自动计算刷新点,根据相机位置寻找人造物为物体放置位置及角度
        Vector3 spawnPosition;
        Quaternion spawnRotation;
        Utility.GetSpawnPlace(Database.state.GetCurrentCamera(), LayerMask.NameToLayer(LayerName.HouseWall.ToString()), out spawnPosition, out spawnRotation);

        LoadParams lp = LoadParams.Parse(obj as Dictionary<string, List<string>>, spawnPosition, spawnRotation, Vector3.one);
        if (lp == null)
        {
            return;
        }

        //如果需要替换当前选中物体
        if (lp.replace && Database.selectedObjects.Count > 0)
        {
            lp.position = Database.selectedObjects[0].model.transform.position;
            lp.rotation = Database.selectedObjects[0].model.transform.rotation;
            lp.adhere = Database.selectedObjects[0].container.GetComponent<ObjectData>().lp.adhere;

            //删除当前选中物体
            FastDeleteSelected(true);
        }

        Database.state.busy = true;

        //简化加载过程,统一加载一次
        StartCoroutine(SynStartLoad(lp, admin));
    }

    private IEnumerator SynStartLoad(LoadParams lp, bool admin)
    {
        bool requireUpdate = false;
        string lcpath = Database.lfc.GetExtendPath(lp, out requireUpdate);
        wwws[lp.url] = new WWW(Utility.GetPath(lcpath));

        yield return wwws[lp.url];

        AssetBundle bundle = null;

        if (wwws[lp.url].error == null && lp.url.IndexOf(".ec") >= 0)
        { //经过加密
            byte[] data = CryptoHelp.DecryptFile(wwws[lp.url].bytes);
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(data);
            yield return request;
            bundle = request.assetBundle;
        }
        else if (wwws[lp.url].error != null)
        {
            Debug.LogError(wwws[lp.url].error.ToString() + lp.url);
        }

        string url = Utility.ResolveURL(lp.url, Database.platformType);
        if (bundle != null && requireUpdate && !string.IsNullOrEmpty(url))
        {
            Database.lfc.Save(wwws[lp.url].bytes, url);
        }

        if (bundle != null && bundle.Contains("conchData"))
        {
            GameObject container = new GameObject(lp.md5);
            container.layer = LayerMask.NameToLayer(LayerName.SceneObject.ToString());
            if (lp.objLayer == LayerName.FreedomObject)
            {
                container.layer = LayerMask.NameToLayer(LayerName.SceneObject.ToString());
            }
            else
            {
                container.layer = LayerMask.NameToLayer(lp.objLayer.ToString());
            }

            //container设置对应信息
            ObjectData od = container.AddComponent(typeof(ObjectData)) as ObjectData;
            od.lp = lp;//保存物品参数

            GameObject obj = Instantiate(bundle.mainAsset) as GameObject;

            try
            {
                od.conchData = (ConchData)bundle.Load("conchData", typeof(ConchData));

                od.meshBounds = CalculateMeshBounds(obj, od.conchData);

                //保存初始朝向
                od.initRotation = obj.transform.rotation;

                obj.transform.parent = container.transform;
                obj.name = obj.GetInstanceID().ToString();

                //设置朝向、坐标
                obj.transform.rotation = lp.offsetRotation * lp.rotation;
                obj.transform.position = lp.position + lp.offsetPosition;
                obj.transform.localScale = lp.scale;

                if (Database.groupPivot.transform.rotation != Quaternion.identity)
                {
                    Database.groupPivot.transform.rotation = Quaternion.identity;
                    obj.transform.parent = Database.groupPivot.transform;
                    Database.groupPivot.transform.rotation = Database.groupRotation;
                    obj.transform.parent = container.transform;
                }

                //绑定信息脚本
                ModelData mdata = obj.AddComponent<ModelData>();
                mdata.initRotation = obj.transform.localRotation;
                mdata.curRotationAngle = 0.0f;
                mdata.adhere = lp.adhere;
                mdata.atBuildLayer = lp.atBuildLayer;
                mdata.holeType = lp.holeType;
                mdata.lpmd5 = lp.lpmd5;
                mdata.initPosition = obj.transform.position;
                mdata.initScale = obj.transform.localScale;
                mdata.lp = LoadParams.Copy(lp);
                mdata.netmd5 = Utility.GetNetMd5(obj.transform.position, obj.transform.rotation, lp.url);

                od.lightmapIndex = Utility.GetCurrentLightmapIndex();

                od.allMaterials = Utility.GetAllMaterials(obj, od.conchData.subs);

                od.defalutMaterialParams = new Dictionary<string, MaterialParams>();
                foreach (var m in od.allMaterials)
                {
                    od.defalutMaterialParams.Add(m.Value.name, new MaterialParams(m.Value.name));
                }

                //设置层次Layer
                SetLayer(obj, od.conchData, LayerMask.NameToLayer(lp.objLayer.ToString()));
                obj.tag = lp.objLayer.ToString();

                //计算模型真实Bounds
                od.unitBounds = new Bounds();
                foreach (var tb in od.meshBounds)
                {
                    od.unitBounds.Encapsulate(tb);
                }

                ///获取模型外框, 旋转角度及中心点
                List<Vector3> temvs = Utility.CopyVectorList(lp.planeVertices);
                Quaternion temRotation = Quaternion.identity;
                Vector3 temCenter = Vector3.zero;
                if (lp.planeVertices != null && lp.planeVertices.Count == 4)
                {
                    float angle = Utility.GetAngleInVertices(temvs);
                    angle = (int)angle;
                    if ((int)angle != 90 && (int)angle != 0)
                    {
                        temCenter = GeometryLib.GetSpacePolyCenterOfGravity(temvs.ToArray());//计算新的几何中心

                        temvs = Utility.RotateVSByY(temvs.ToArray(), -angle, temCenter);
                        temRotation = Quaternion.AngleAxis(angle, Vector3.up);//计算旋转角度

                        obj.transform.rotation *= temRotation;
                    }
                }
                //缩放房屋
                if (lp.modelFlag == "34")//房屋标记
                {
                    if (temvs != null && temvs.Count == 4)
                    {
                        Vector3 min = Utility.MinVector(temvs);
                        Vector3 max = Utility.MaxVector(temvs);
                        float lenx = max.x - min.x - Database.homeWallThick;
                        float lenz = max.z - min.z - Database.homeWallThick;

                        float objx = od.unitBounds.size.x;
                        float objz = od.unitBounds.size.z;

                        //处理缩放
                        float scalex = lenx / objx;
                        float scalez = lenz / objz;
                        //按壁厚设置边长

                        lp.scale = new Vector3(scalex, 1.0f, scalez);

                        obj.transform.localScale = lp.scale;
                    }
                }
                //如果模型自带了光照贴图,才给材质指定贴图
                if (CreateLightmaps(bundle, od.lightmapIndex, Database.lightmap1, Database.lightmap2))
                {
                    BindLightmaps(obj, od.conchData, od.lightmapIndex);
                }
                else
                {
                    od.lightmapIndex = -1;//如果模型的光源贴图错误,或者不带贴图
                }

                //Cubemap设置
                {
                    List<Material> mlist = new List<Material>();
                    mlist.AddRange(od.allMaterials.Values);
                    Utility.SetCubemap(Database.shareCubemap, Database.cubemapChannel, mlist);
                }

                List<MaterialParams> tem = new List<MaterialParams>();
                //过滤错误材质
                if (lp.mixPrams != null)
                {
                    foreach (var mp in lp.mixPrams)
                    {
                        if (!od.allMaterials.ContainsKey(mp.name))
                        {
                            tem.Add(mp);
                        }
                    }
                }
                if (tem != null)
                {
                    foreach (var mp in tem)
                    {
                        lp.mixPrams.Remove(mp);
                    }
                }
                od.matURLLoadCount = 0;
                //计算初始化材质url加载过程中的计数
                if (lp.mixPrams != null && lp.mixPrams.Count > 0)
                {
                    foreach (var mp in lp.mixPrams)
                    {
                        if (mp.maturl != string.Empty)
                        {
                            od.matURLLoadCount++;
                        }
                    }
                }

                Database.matURLLoadCount += od.matURLLoadCount;

                foreach (var sub in od.conchData.subs)
                {
                    Transform st = Utility.TransformFind(obj.transform, sub);
                    //如果是镜面材质,添加镜面效果
                    if (st != null && st.renderer != null && st.renderer.sharedMaterial.shader.name.IndexOf("Mirror Reflection") >= 0)
                    {
                        MirrorReflection mr = st.gameObject.AddComponent<MirrorReflection>();
                        mr.m_TextureSize = 1024;
                        od.isMirror = true;
                    }
                }

                foreach (var sub in od.conchData.subs)
                {
                    Transform st = Utility.TransformFind(obj.transform, sub);
                    if (st != null && st.renderer != null)
                    {
                        st.renderer.castShadows = true;
                        st.renderer.receiveShadows = false;
                    }
                }

                od.sendComm = new SignalSends();
                od.sendComm.receives = sendComm.receives;

                List<Transform> subs = Utility.TransformFindFull(obj.transform);
                foreach (Transform sub in subs)
                {
                    SetAnimation(sub);
                    od.isAnimation = true;
                }

                //如果是可拉伸的贴图,则设置贴图
                if (lp.modelFlag == "35" && temvs != null && temvs.Count == 4)
                {
                    BatchTiling(obj, od.unitBounds, temvs, temCenter, temRotation, lp);
                }

                //加入物品ID列表
                if (!Database.MD5List.Contains(lp.md5))
                {
                    Database.MD5List.Add(lp.md5);
                }

                signalSend.SendSigna(this, obj.transform.position);

                if (Database.matURLLoadCount == 0 && !Database.isBatching)
                {
                    Database.state.busy = admin;
                    sendComm.SendSigna(this, "LoadObject_Success_Single=" + lp.url);
                }

                if (lp.oldId != 0)
                {
                    SystemUndoBase<StatePackageModel>.ModifyId(lp.oldId, obj.GetInstanceID());
                }

                od.conchData.initMats = new Dictionary<string, Material>();
                foreach (string t in od.conchData.subs)
                {
                    Transform subt = Utility.TransformFind(obj.transform, t);
                    GameObject subobj = subt == null ? null : subt.gameObject;
                    MeshRenderer render = subobj == null ? null : subobj.GetComponent<MeshRenderer>();
                    Material mat = render == null ? null : render.sharedMaterial;
                    if (mat != null)
                    {
                        Material copy = new Material(mat.shader);
                        copy.CopyPropertiesFromMaterial(mat);
                        od.conchData.initMats.Add(subobj.name, copy);
                    }
                }

                //物品才支持这个功能
                NGUIObjectColliderController ncc = obj.AddComponent<NGUIObjectColliderController>();
                ncc.bounds = od.unitBounds;
                ncc.masks = new string[] { lp.adhere };

                HandlerDynamicRelationship(lp, obj.GetInstanceID(), container.name);

                //添加后续子物体
                if (lp.loadNumber > 1)
                {
                    for (int i = 1; i < lp.loadNumber; i++)
                    {
                        LoadParams slp = LoadParams.Copy(lp);
                        slp.position = lp.positionList[i];
                        slp.rotation = lp.rotationList[i];
                        slp.scale = lp.scaleList != null && i < lp.scaleList.Count ? lp.scaleList[i] : Vector3.one;
                        slp.adhere = lp.adhereList != null && i < lp.adhereList.Count ? lp.adhereList[i] : string.Empty;
                        slp.atBuildLayer = lp.atBuildLayerList != null && i < lp.atBuildLayerList.Count ? lp.atBuildLayerList[i] : 0; ;
                        slp.direction = lp.directionList != null && i < lp.directionList.Count ? lp.directionList[i] : DoorDirction.Left;
                        slp.lpmd5 = lp.lpmd5List != null && i < lp.lpmd5List.Count ? lp.lpmd5List[i] : string.Empty;
                        slp.objectId = lp.objectIdList != null && i < lp.objectIdList.Count ? lp.objectIdList[i] : 0;
                        Copy(slp);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                DestroyImmediate(obj);
                DestroyImmediate(container);
                sendComm.SendSigna(this, "LoadObject_Fail_FileError=" + lp.url);
                Database.state.busy = false;
            }
            finally
            {
                bundle.Unload(false);
            }
        }
        else
        {
            sendComm.SendSigna(this, "LoadObject_Fail_URLError=" + lp.url);
            Database.state.busy = false;
        }

        Clear();
        wwws[lp.url].Dispose();
        wwws[lp.url] = null;
        wwws.Remove(lp.url);

        if (wwws == null || wwws.Count == 0)
        {
            wwws = null;
            Database.isBatching = false;
            Database.state.busy = !admin;
            Debug.LogError(Database.state.busy);
#if DEBUG
            Debug.LogError("Database.batchReturnInfo=" + Database.batchReturnInfo);
#endif
            sendComm.SendSigna(this, Database.batchReturnInfo);
        }
    }
    #endregion
}
