/*
 * Records and replays undo steps for furniture, openings and wall-decoration materials. The record
 * methods snapshot a selected model or a material command, add the current camera state, and push
 * the package onto the inherited undo history. The model snapshot holds a copy of the load
 * parameters, the instance ID, the world transform and the container name. Each Handler method
 * takes a package, the package before it (or null) and a direction, -1 for undo and 1 for redo. It
 * then restores the scene by moving the model, reloading it through a BatchLoad command, deleting
 * it, or resending a material command. Models are found again by a GameObject name equal to the
 * recorded instance ID, and door, window and skylight holes are refit to their wall afterwards.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class SystemUndoModel : SystemUndoBase<StatePackageModel>
{
	//记录。
    #region record
    private static CameraViewController GetViewController()
    {
        // The controller is searched for in the scene on every call, so no reference is kept
        // between undo steps.
        return (CameraViewController)UnityEngine.Object.FindObjectOfType(typeof(CameraViewController));
    }

    private static ViewEventManager GetViewEventManager()
    {
        return (ViewEventManager)UnityEngine.Object.FindObjectOfType(typeof(ViewEventManager));
    }

    public static void ModelTransform(SelectedObject obj)
    {
        StatePackageModel sp = Copy(obj, UndoOperateType.ModelTransform);
        Push(sp);
    }
    //删除指定模型
    public static void DeleteModel(SelectedObject obj)
    {
        StatePackageModel sp = Copy(obj, UndoOperateType.DeleteModel);
        Push(sp);
    }

    public static void DeleteAllModels(List<SelectedObject> objs)
    {

    }

    public static void CopyModel(SelectedObject obj)
    {
        StatePackageModel sp = Copy(obj, UndoOperateType.CopyModel);
        Push(sp);
    }

    /// <summary>
    /// This is the shared snapshot for transform, delete and copy steps. The load parameters go
    /// through LoadParams.Copy, so later edits to the live ModelData do not alter the stored step.
    /// Position and rotation are in world space, and scale is the local scale.
    /// </summary>
    private static StatePackageModel Copy(SelectedObject obj, UndoOperateType type)
    {
        StatePackageModel sp = new StatePackageModel();
        sp.lp = LoadParams.Copy(obj.model.GetComponent<ModelData>().lp);
        sp.id = obj.model.GetInstanceID();
        sp.type = type;
        sp.modelPosition = obj.model.transform.position;
        sp.modelRotation = obj.model.transform.rotation;
        sp.modelScale = obj.model.transform.localScale;
        sp.containerName = obj.container.name;
        RecordCamera(sp);
        return sp;
    }
    //更改墙饰材质
    public static void ChangeFixMaterial(string param)
    {
        StatePackageModel sp = new StatePackageModel();
        sp.materialParam = param;
        sp.type = UndoOperateType.ChangeFixMaterial;
        // The param string must hold an objectId key with an integer value. A missing key makes
        // the dictionary lookup throw, and non-integer text makes int.Parse throw; in both cases
        // nothing is pushed.
        Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(param);
        sp.id = int.Parse(dic["objectId"][0]);
        RecordCamera(sp);
        Push(sp);
    }

    private static void RecordCamera(StatePackageModel sp)
    {
        // The full camera transform, orthographic size and field of view are stored along with the
        // controller's hover targets, but SetCamera restores only the three controller targets.
        sp.camera = GetViewController().camera;
        sp.position = sp.camera.transform.position;
        sp.rotation = sp.camera.transform.rotation;
        sp.scale = sp.camera.transform.localScale;
        sp.orthographicSize = sp.camera.orthographicSize;
        sp.fieldOfView = sp.camera.fieldOfView;
        sp.hoverCenterTo = GetViewController().hoverCenterTo;
        sp.hoverTo = GetViewController().hoverTo;
        sp.distanceTo = GetViewController().distanceTo;
    }

    private static void SetCamera(StatePackageModel sp)
    {
        // Only the controller's distance and hover targets are written back; the stored camera
        // transform, orthographic size and field of view are not applied here.
        GetViewController().distanceTo = sp.distanceTo;
        GetViewController().hoverTo = sp.hoverTo;
        GetViewController().hoverCenterTo = sp.hoverCenterTo;
    }
    #endregion
    //处理
    #region handler
    public static void HandlerModelTransform(StatePackageModel sp, StatePackageModel last, int dir)
    {
        // The model is looked up by a GameObject name equal to the recorded instance ID. If no
        // such object is found, the step is ignored, camera included.
        GameObject obj = GameObject.Find(sp.id.ToString());
        if (obj == null)
        {
            return;
        }
        ModelData md = obj.GetComponent<ModelData>();
		//撤销model行为
        if (dir == -1 && last != null)
        {
            // Undo with an earlier package returns the model to that package's transform, then
            // refits the opening using the earlier load parameters.
            obj.transform.position = last.modelPosition;
            obj.transform.rotation = last.modelRotation;
            obj.transform.localScale = last.modelScale;
			//检查是否碰墙，被墙挡住的门窗和梁，需自动移动到墙上两侧  
            HandlerDoorWindow(last.lp,obj.transform.position);

        }
		//撤销modle创建，回退到初始状态
        else if (dir == -1 && last == null)
        {
            // Undo of the first step for this model falls back to the transform that ModelData
            // stored when the model was created.
            obj.transform.position = md.initPosition;
            obj.transform.rotation = md.initRotation;
            obj.transform.localScale = md.initScale;
            HandlerDoorWindow(sp.lp,obj.transform.position);
        }
		//重操作Model
        else if (dir == 1)
        {
            obj.transform.position = sp.modelPosition;
            obj.transform.rotation = sp.modelRotation;
            obj.transform.localScale = sp.modelScale;
            HandlerDoorWindow(sp.lp,obj.transform.position);
        }
		//更新模型的方向
		 //旋转量偏转量
        float ry = -(md.initRotation * Quaternion.Inverse(obj.transform.localRotation)).eulerAngles.y;
        md.curRotationAngle = NGUIMath.WrapAngle(ry);
        SetCamera(sp);
    }
	//处理删除了一个model撤销，重操作
    public static void HandlerDeleteModel(StatePackageModel sp, StatePackageModel last, int dir)
    {
        GameObject obj = GameObject.Find(sp.id.ToString());
        // Undo of a delete rebuilds the model from the stored load parameters as a BatchLoad
        // command, and oldId carries the deleted model's recorded ID into that command.
        if (dir == -1)
        {
            string content = "command=BatchLoad;content=(";
            content += "mid=" + sp.lp.mid;
            content += ";url=" + sp.lp.url;
            content += ";objLayer=" + sp.lp.objLayer;
            content += ";animType=" + sp.lp.animType;
            // Position and rotation are formatted at Database.floatPrecision, while scale uses the
            // default Vector3 string form.
            content += ";position=" + HomeTypeCore.Utility.Vector3ToString(sp.modelPosition, Database.floatPrecision);
            content += ";rotation=" + Utility.QuaternionToComponentString(sp.modelRotation, Database.floatPrecision);
            content += ";scale=" + sp.modelScale;
            content += ";atBuildLayer=" + sp.lp.atBuildLayer;
            content += ";adhere=" + sp.lp.adhere;
            content += ";oldId=" + sp.id;
            content += ";holeType=" + sp.lp.holeType;
            content += ";createType=2";
            content += ";size=" + sp.lp.size;
            content += ";ceilingName=" + sp.lp.ceilingName;
            content += ";lpmd5=" + sp.lp.lpmd5;
            content += ";homeId=" + sp.lp.homeId;
            content += ";wallName=" + sp.lp.wallName;
            content += ";centerPosition=" + sp.lp.centerPosition;
            content += ";iconMatResource=" + sp.lp.iconMatResource;
            content += ";dirction=" + sp.lp.direction;
            content += ")";

            GetViewController().LoadCommand(content, string.Empty);
            // The stored lp is set to the recorded position before HandlerModifyDoorWindow
            // re-creates the hole on its wall.
            sp.lp.position = sp.modelPosition;
            HandlerModifyDoorWindow(sp.lp);
        }
        else if (dir == 1 && obj != null)
        {
            SelectedObject so = new SelectedObject();
            so.container = GameObject.Find(sp.containerName);
            so.model = obj;
            so.holdType = obj.GetComponent<ModelData>().holeType;
            so.adhere = obj.GetComponent<ModelData>().adhere;
            so.lpmd5 = obj.GetComponent<ModelData>().lpmd5;
            ((LoadObjectController)UnityEngine.Object.FindObjectOfType(typeof(LoadObjectController))).DeleteObject(so);
        }

    }
	//处理复制模型
    public static void HandlerCopyModel(StatePackageModel sp, StatePackageModel last, int dir)
    {
        GameObject obj = GameObject.Find(sp.id.ToString());
        // Copy is the reverse of delete: undo deletes the copied model, and redo loads it again
        // from the stored parameters.
        if (dir == -1 && obj != null)
        {
            SelectedObject so = new SelectedObject();
            so.container = GameObject.Find(sp.containerName);
            so.model = obj;
            ((LoadObjectController)UnityEngine.Object.FindObjectOfType(typeof(LoadObjectController))).DeleteObject(so);
        }
        else if (dir == 1)
        {
            // This command carries fewer fields than the one in HandlerDeleteModel; as there,
            // position and rotation use Database.floatPrecision and scale the default string form.
            string content = "command=BatchLoad;content=(";
            content += "mid=" + sp.lp.mid;
            content += ";url=" + sp.lp.url;
            content += ";objLayer=" + sp.lp.objLayer;
            content += ";animType=" + sp.lp.animType;
            content += ";position=" + HomeTypeCore.Utility.Vector3ToString(sp.modelPosition, Database.floatPrecision);
            content += ";rotation=" + Utility.QuaternionToComponentString(sp.modelRotation, Database.floatPrecision);
            content += ";scale=" + sp.modelScale;
            content += ";atBuildLayer=" + sp.lp.atBuildLayer;
            content += ";adhere=" + sp.lp.adhere;
            content += ";oldId=" + sp.id;
            content += ")";

            GetViewController().LoadCommand(content, string.Empty);
        }
    }
	//门灯窗的处理
    public static void HandlerDoorWindow(LoadParams lp, Vector3 position)
    {
        // For doors and windows, the code finds the Model3D the opening adheres to and asks it for
        // hole data when the hole at the new position reaches past the outer wall.
        if (lp.holeType == HoleType.Door || lp.holeType == HoleType.Window)
        {
            Model3D model3D = Utility.FindModel3DWithAdhere(lp.adhere);
            if (model3D != null)
            {
				//查看某孔洞是否有一部分位于户外墙外侧。返回孔洞数据  
                HoleData hd = model3D.IsOverOutWallRange(lp.lpmd5, lp.adhere, position);
                if (hd != null)
                {
                    // h stays 0 unless the building is staggered, in which case staggeredHeight is
                    // divided by 100; for example, 300 gives 3.
                    float h = 0;
                    if (model3D.isStaggered)
                    {
						// 错层要考虑基础高度  
                        h = model3D.staggeredHeight / 100;
                    }
                    Vector3 up = Utility.GetBuilderUpOffset(model3D.buildLayer, Database.layerHeights);
                }
            }
        }
        else if (lp.holeType == HoleType.SkyWindow)
        {
            // Skylights are moved directly by their Model3D to the new position.
            Model3D model3D = Utility.FindModel3DWithAdhere(lp.adhere);
            if (model3D != null)
            {
				//移动天窗
                model3D.MoveSkyWindow(lp.lpmd5, lp.adhere, position);
            }
        }
    }
	
    /// <summary>
    /// Re-creates an opening on its wall from load parameters, and is used after a deleted model is
    /// reloaded. The returned hole data, a door's, window's or skylight's, is given the same lpmd5 as
    /// the load parameters, which the reloaded model carries.
    /// </summary>
    public static void HandlerModifyDoorWindow(LoadParams lp)
    {
        if (lp.holeType == HoleType.Door || lp.holeType == HoleType.Window)
        {
            Model3D model3D = Utility.FindModel3DWithAdhere(lp.adhere);

            if (model3D != null)
            {
                HoleData hd = model3D.ModifyDoor(lp);
                if (hd != null)
                {
                    hd.lpmd5 = lp.lpmd5;
                }
            }
        }
        else if (lp.holeType == HoleType.SkyWindow)
        {
            Model3D model3D = Utility.FindModel3DWithAdhere(lp.adhere);
            if (model3D != null)
            {
                HoleData hd = model3D.ModifySkyWindow(lp);
                if (hd != null)
                {
                    hd.lpmd5 = lp.lpmd5;
                }
            }
        }
    }
    //墙面材质
    public static void HandlerChangeFixMaterial(StatePackageModel sp, StatePackageModel last, int dir)
    {
        ViewEventManager manager = GetViewEventManager();
        // Undo with an earlier material step resends that step's command and uses that step's
        // camera view.
        if (dir == -1 && last != null)
        {
            manager.sendComm.SendSigna(manager, last.materialParam);
			SetCamera(last);
        }
        else if (dir == -1 && last == null)
        {
            // Undo of the first material change for this object puts back the Model3DController's
            // default material. The object is found by its ID, and nothing changes if it is gone.
            GameObject go = HomeTypeCore.Utility.FindWithID(sp.id);
            if (go != null)
            {
                Material m = go.GetComponent<Model3DController>().defaultMaterial;
                go.GetComponent<MeshRenderer>().material = m;
                SetCamera(sp);
            }
        }
        else if (dir == 1)
        {
            // Redo resends the recorded command string unchanged.
            manager.sendComm.SendSigna(manager, sp.materialParam);
            SetCamera(sp);
        }
    }


    #endregion

    public static void Print()
    {
        // Logs the pointer values and each stored step's ID and type, and prints nothing when the
        // stack is null.
        if (undoStack != null)
        {  
            Debug.LogError("pointer = " + pointer + ",float=" + floatPointer + ",Length=" + Length);
            foreach (StatePackageModel sp in undoStack)
            {
                Debug.LogError("-----------------");
                Debug.LogError(sp.id + "," + sp.type + ",");
            }
        }
    }
}
//===================================================================
public class StatePackageModel : StatePackageBase
{
    /// <summary>
    /// These three fields are the model snapshot: world position, world rotation and local scale.
    /// </summary>
    public Vector3 modelPosition;
    public Quaternion modelRotation;
    public Vector3 modelScale;
    /// <summary>
    /// These copied load parameters are used both to reload the model and to refit its opening.
    /// </summary>
    public LoadParams lp;
    /// <summary>
    /// This name is used to find the model's container again when deleting.
    /// </summary>
    public string containerName;
    /// <summary>
    /// These are the camera controller targets that SetCamera restores.
    /// </summary>
    public Vector3 hoverCenterTo;
    public Vector3 hoverTo;
    public float distanceTo;
    public float fieldOfView;
	/// <summary>
	/// This is the raw material command, resent as is on undo and redo.
	/// </summary>
	public string materialParam;
}
