/*
 * Handles pointer and touch interaction with furniture in the 3D scene. Ray hits become entries in
 * the shared Database.selectedObjects list. A press on a selected item starts a drag along a plane
 * taken from that item, and release either records the move for undo or restores the starting
 * transform. UserAction is the mouse entry point: it runs the press, release and click branches,
 * then hands the same input to UserAction__ for selection toggling, view switching and drag steps.
 * The touch path is HitObject, PanStart, TouchMoveObject, PanCompleted, in that order. Press-time
 * state kept in fields (matrices, plane points, grab offset, highlight backups) is read by later
 * drag and release calls, so every drag must begin with MoveSetComm.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using HomeTypeCore;

public class NGUIObjectTransform : MonoBehaviour
{

    public SignalSends signalSends;
    /// <summary>
    /// Receives the world position of a model newly selected by a single click.
    /// </summary>
    public SignalSends sendAnim;
    /// <summary>
    /// Receives the object-info string built by LoadParams.GetObjectInfoString whenever the
    /// selection or the view changes.
    /// </summary>
    public SignalSends sendComm;

    public GameObject rightMenu;
    public GameObject nguiRightMenu;

    /// <summary>
    /// Shown only while at least one object is selected; Update sets this every frame.
    /// </summary>
    public GameObject sel;

    public LeftPanelController leftPanelController;
    public NGUI3DLeftPanelController nguiLeftPanelController;

    /// <summary>
    /// After a single-click selection, these rotation and scale widgets are reset from the first
    /// selected model, but only when their parent object is active.
    /// </summary>
    public NGUIRotationScaleController nguirsc;

    public NGUIScaleScaleController nguisscX;
    public NGUIScaleScaleController nguisscY;
    public NGUIScaleScaleController nguisscZ;

    /// <summary>
    /// Space used to draw the axes and to translate or rotate. Update sets it to Self when exactly
    /// one object is selected and World when several are.
    /// </summary>
    private Space selectSpace;
    private Space lastSelectSpace;

    private Vector3 lockAxis = Vector3.zero;

    /// <summary>
    /// 选中轴向索引
    /// </summary>
    private int asixIndex;

    /// <summary>
    /// 记录所有选中物品的变换框坐标
    /// </summary>
    private List<Vector3[]> matrixVss;

    /// <summary>
    /// Found by name in Awake; its Camera is also used for all drag projections.
    /// </summary>
    private CameraViewController cameraViewController;

    /// <summary>
    /// 记录变换框被选中时的鼠标按下时的位置
    /// </summary>
    private Vector3 mouseDownPosition;


    /// <summary>
    /// False from the press until the first drag step, which then records the init values below.
    /// MoveSetComm resets it, so each drag records its own start.
    /// </summary>
    private bool initSing = false;

    /// <summary>
    /// 初始坐标（当物品从一个云端拖到另一个云端时恢复其初始坐标）
    /// </summary>
    private Vector3 initPosition;

    /// <summary>
    /// 初始旋转（当物品从一个云端拖到另一个云端时恢复其初始旋转）
    /// </summary>
    private Quaternion initRotation;

    /// <summary>
    /// 初始缩放（当物品从一个云端拖到另一个云端时恢复其初始缩放）
    /// </summary>
    private Vector3 initScale;

    /// <summary>
    /// 物体局部坐标系转世界坐标系矩阵(同上)
    /// </summary>
    private Matrix4x4 initLocalToWorld;

    /// <summary>
    /// 物体世界坐标系转局部坐标系矩阵(同上)
    /// </summary>
    private Matrix4x4 initWorldToLocal;

    /// <summary>
    /// 是否使用吸附辅助,决定关联依附
    /// </summary>
    private bool useObjectSnap;

    /// <summary>
    /// 是否使用关系，决定调整传导
    /// </summary>
    private bool useObjectDR;

    /// <summary>
    /// Shared material swapped onto every renderer of the item being dragged.
    /// </summary>
    public Material highLight;

    private GameObject hitObj;
    /// <summary>
    /// Maps each renderer to the material it had before highlighting. ChangeMaterials fills it and
    /// ReturnToTheOriginal sets it to null; null means nothing is highlighted.
    /// </summary>
    private Dictionary<MeshRenderer, Material> backups;

    /// <summary>
    /// Local-to-world and world-to-local matrices of the dragged item, captured at press. Every
    /// drag step projects through these fixed matrices rather than through the moving transform.
    /// </summary>
    private Matrix4x4 mat;
    private Matrix4x4 mat2;
    /// <summary>
    /// Offset from the projected press point to the item's position. It is added back on each drag
    /// step, so the item keeps its grab point instead of jumping its origin under the cursor.
    /// </summary>
    private Vector3 moffset = Vector3.zero;
    private int moveableLayer;
    private bool isObjectOver = false;
    /// <summary>
    /// Main view camera from Awake; whether it is orthographic decides which projection branch a
    /// drag uses.
    /// </summary>
    private Camera camera = null;

    /// <summary>
    /// The item's local up in world space, taken at press.
    /// </summary>
    private Vector3 objNormal;
    /// <summary>
    /// Three world points spanning the drag plane: the item's position plus the first two points
    /// from GetMovePlane.
    /// </summary>
    private Vector3[] objXZplane;
    /// <summary>
    /// Nudges the first selected model by offset scaled by moveSpeedScale, read in the model's
    /// local space. For example, offset (100,0,0) becomes local (0.5,0,0), and the local-to-world
    /// matrix turns that into a world point, so the step follows the model's rotation and scale.
    /// </summary>
    private void FineTuningMove(Vector3 offset) {
        float moveSpeedScale = 0.005f;

        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0) {
            hitObj = Database.selectedObjects[0].model;
            Matrix4x4 mat = hitObj.transform.localToWorldMatrix;
            Vector3 pos = mat.MultiplyPoint(offset * moveSpeedScale);
            hitObj.transform.position = pos;
        }
    }

    /// <summary>
    /// Drag step on the mouse path; it reads Input.mousePosition directly instead of the filtered
    /// input.
    /// </summary>
    private void MoveObject() {
        MoveComm(Input.mousePosition);
    }

    /// <summary>
    /// 鼠标按下
    /// </summary>
    private void MoveSetComm(Vector3 mousePosition) {
        // Snapping is switched off at press and only switched back on by DelayEnabledSnap after
        // drag steps begin, so the item can first leave its current snap target.
        Database.isSnapingEnabled = false;
        initSing = false;
        cameraViewController.StopSlowAction();
        isObjectOver = true;
        // isOverSelected must already hold a valid index into selectedObjects; UserAction or
        // HitObject sets it from the press hit.
        hitObj = Database.selectedObjects[Database.isOverSelected].model;
        // The snap collider is prepared only while the snap toggle is on; ReturnToTheOriginal
        // releases it under the same condition.
        if (useObjectSnap) {
            hitObj.GetComponent<NGUIObjectColliderController>().SetCollider();
        }
        ChangeMaterials(hitObj);

        // The matrices are frozen here, and MoveComm reuses them, so every drag step maps through
        // the pose the item had at press.
        mat = hitObj.transform.localToWorldMatrix;
        mat2 = hitObj.transform.worldToLocalMatrix;

        Vector3 point3 = hitObj.transform.position;

        List<Vector3> move = GetMovePlane(Database.selectedObjects[Database.isOverSelected].movePlane, mat);

        Vector3 point1 = move[0];
        Vector3 point2 = move[1];

        objXZplane = new Vector3[] { point3, point1, point2 };

        // Built with unit scale, so objNormal is the item's rotated up direction without its scale
        // mixed in.
        Matrix4x4 plane = new Matrix4x4();
        plane.SetTRS(hitObj.transform.position, hitObj.transform.rotation, Vector3.one);

        objNormal = plane.MultiplyVector(Vector3.up);
        Vector3 v = mousePosition;

        // A perspective camera, or an item whose up is exactly world up or down, uses a direct
        // screen ray onto the plane. Any other item under an orthographic camera takes the second
        // branch.
        if (!camera.orthographic || objNormal == -Vector3.up || objNormal == Vector3.up) {
            Ray ray = camera.ScreenPointToRay(v);
            // GetRayProjectionPlane gives the hit as an x, y, z array or null. On null, moffset
            // keeps its previous value.
            float[] r = HomeTypeCore.GeometryLib.GetRayProjectionPlane(ray, point3, point1, point2);

            if (r != null) {
                Vector3 hit = new Vector3(r[0], r[1], r[2]);

                //世界转局部
                hit = mat2.MultiplyPoint(hit);
                // The hit is taken into the item's local frame so moveAxis can zero the locked
                // axes, then returned to world. For example, local (0.4, 1.2, 0.3) with the
                // Sliding/Swing moveAxis (1,0,0) becomes (0.4,0,0), which confines the drag to
                // local x.
                hit.Scale(Database.selectedObjects[0].moveAxis);
                hit = mat.MultiplyPoint(hit);
                
                moffset = hitObj.transform.position - hit;

               
            }
        } else {
            
            // Orthographic path: the mouse's world point is flattened to height 0 and a ray is
            // built from it using objNormal. Only x and z of the result are used; the item's
            // current height is kept.
            Vector3 temp = camera.ScreenToWorldPoint(v);
            temp.y = 0;
            //从A点沿着某个方向移动n米后返回一个目标点B
            Vector3 ray2 = HomeTypeCore.Utility.MovePointAlongDir(temp, objNormal, 2);
            ray2.y = 0;
            float[] r = HomeTypeCore.GeometryLib.GetRayProjectionPlane(new Ray(temp, ray2), point3, point1, point2);

            if (r != null) {
                Vector3 hit = new Vector3(r[0], hitObj.transform.position.y, r[2]);

                moffset = hitObj.transform.position - hit;
            }
        }
    }

    private void MoveComm(Vector3 mousePosition) {
        hitObj = Database.selectedObjects[0].model;

        if (hitObj == null) {
            return;
        }

        Vector3 v = mousePosition;
        
        Vector3 point1 = objXZplane[0];
        Vector3 point2 = objXZplane[1];
        Vector3 point3 = objXZplane[2];
        
        //记录物体初始位置
        if (!initSing) {
            // The first drag step after a press stores the starting pose and both matrices.
            // OnMoveFinished restores from them and the follow handlers diff against them. The
            // step also asks the relationship system for the items linked to this model's instance
            // id.
            initSing = true;
            initPosition = hitObj.transform.position;
            initRotation = hitObj.transform.rotation;
            initScale = hitObj.transform.localScale;
            initLocalToWorld = hitObj.transform.localToWorldMatrix;
            initWorldToLocal = hitObj.transform.worldToLocalMatrix;

            Database.curFollows = Database.drs.SetRelationshipInit(hitObj.GetInstanceID());
        }

        //移动过程中是否碰撞开启
        StartCoroutine(DelayEnabledSnap());

        if (!camera.orthographic || objNormal == -Vector3.up || objNormal == Vector3.up) {
            // While snapping reports a target, the item is placed on Database.snap and the ray
            // projection is skipped; linked items are not moved in that case.
            if (Database.isSnaping) {
                hitObj.transform.position = Database.snap;
            } else {
                Ray ray = camera.ScreenPointToRay(v);
                float[] r = HomeTypeCore.GeometryLib.GetRayProjectionPlane(ray, point1, point2, point3);
                if (r != null) {
                    Vector3 hit = new Vector3(r[0], r[1], r[2]);

                    //世界转局部
                    hit = mat2.MultiplyPoint(hit);
                    hit.Scale(Database.selectedObjects[0].moveAxis);
                    hit = mat.MultiplyPoint(hit);

                    // Adding moffset restores the grab offset measured at press.
                    hit = hit + moffset;

                    hitObj.transform.position = hit;

                    // Moves linked items by the total displacement since the drag began.
                    HandlerFollw();
                }
            }
        } else {
            //鼠标点击空间的点Temp
            Debug.Log("在正交视图中移动");
            if (Database.isSnaping) {
                hitObj.transform.position = Database.snap;
            } else {
                // Same flattening as at press. In this branch linked items are not moved.
                Vector3 temp = camera.ScreenToWorldPoint(v);
                temp.y = 0;
                //从Temp点沿着鼠标方向移动2米然后返回一个目标点
                Vector3 ray2 = HomeTypeCore.Utility.MovePointAlongDir(temp, objNormal, 2);
                ray2.y = 0;
                float[] r = HomeTypeCore.GeometryLib.GetRayProjectionPlane(new Ray(temp, ray2), point1, point2, point3);
                if (r != null) {
                    Vector3 hit = new Vector3(r[0], hitObj.transform.position.y, r[2]);
                    hitObj.transform.position = hit + moffset;
                }
            }
        }
    }

    /// <summary>
    /// Sets the shared snap flag after the end of the current frame plus half a second. MoveComm
    /// starts one of these on every drag step, so the flag turns true about 0.5 s after the first
    /// step.
    /// </summary>
    private IEnumerator DelayEnabledSnap() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        Database.isSnapingEnabled = true;
    }

    /// <summary>
    /// 为选择中的物体进行高亮提示
    /// </summary>
    /// <param name="obj">物体</param>
    private void ChangeMaterials(GameObject obj) {
        // Originals are stored before any swap. sharedMaterial is assigned, so the highlight
        // applies without creating per-renderer material copies.
        if (obj != null) {
            backups = new Dictionary<MeshRenderer, Material>();
            MeshRenderer[] withs = obj.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer m in withs) {
                backups.Add(m, m.sharedMaterial);
            }
            foreach (MeshRenderer m in withs) {
                m.sharedMaterial = highLight;
            }
        }
    }

    //取消高亮提示
    private void ReturnToTheOriginal(GameObject obj) {
        // Does nothing when no highlight is recorded. Setting backups to null afterward makes the
        // repeated calls from UserAction harmless. Renderers destroyed in the meantime fail
        // Unity's null check and are skipped.
        if (obj != null && backups != null) {
            foreach (KeyValuePair<MeshRenderer, Material> keyValue in backups) {
                if (keyValue.Key != null) {
                    keyValue.Key.material = keyValue.Value;

                }
            }
            backups = null;
            if (useObjectSnap) {
                obj.GetComponent<NGUIObjectColliderController>().OnMouseUp();
            }
        }
    }

    //判断调整传导关系，初始位置与结束位置的差
    public void HandlerFollw() {
        // Passes the total displacement since the first drag step, not the last frame's change.
        // For example, start (1,0,2) and current (1.5,0,2) give (0.5,0,0).
        if (useObjectDR) {
            if (Database.curFollows != null) {
                Vector3 move = hitObj.transform.position - initPosition;
                Database.drs.Follow(move, Database.curFollows);
            }
        }
    }
    //判断调整传导关系，初始旋转与结束选择的差
    public void HandlerFollwRotation(Quaternion q, Transform rotator) {
        if (useObjectDR) {
            if (Database.curFollows != null) {
                
                // q times the inverse of initRotation is the rotation that carries the starting
                // orientation to q. This avoids comparing Euler angles directly.
                Quaternion x = q * Quaternion.Inverse(initRotation);//由于NGUI的Euler可正可负的问题，不能直接获取欧拉角的偏移度，

                // The world-to-local matrix from the drag start lets linked items be placed
                // relative to the item's original frame.
                Database.drs.FollowRotation(x, Database.curFollows, rotator, initWorldToLocal);
            }
        }
    }
    //判断调整传导关系，初始缩放与结束缩放的差
    public void HandlerFollwScale(Vector3 scale,Transform rotator) {
        if (useObjectDR) {
            if (Database.curFollows != null) {
                // The scale change is shifted to be relative to one. For example, start (2,2,2)
                // and current (3,2,2) give (2,1,1), and an unchanged scale gives (1,1,1).
                Vector3 x = Vector3.one+(scale - initScale);
                Database.drs.FollowScale(x, Database.curFollows, rotator, initWorldToLocal);
            }
        }
    }

    /// <summary>
    /// Returns the material a renderer of sub had before highlighting. With no highlight active it
    /// returns mat unchanged. With a highlight active but no recorded renderer on sub, it returns
    /// null.
    /// </summary>
    private Material FindOriginalMaterialName(GameObject sub, Material mat) {
        if (backups == null) {
            return mat;
        }

        foreach (KeyValuePair<MeshRenderer, Material> keyValue in backups) {
            if (keyValue.Key.gameObject == sub) {
                return keyValue.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs on release. If AllowTransform accepts the final pose (possibly after snapping it), the
    /// project is marked unsaved and the transform is recorded for undo. Otherwise the position,
    /// rotation and scale stored on the first drag step are restored.
    /// </summary>
    void OnMoveFinished() {
        if (AllowTransform(Database.selectedObjects[0]))
        {
            Database.userInfo.isSaved = false;
            SystemUndoModel.ModelTransform(Database.selectedObjects[0]);
        }
        else {
            Database.selectedObjects[0].model.transform.position = initPosition;
            Database.selectedObjects[0].model.transform.rotation =  initRotation;
            Database.selectedObjects[0].model.transform.localScale = initScale;
        }
    }
    void Awake() {
        // Requires a scene object named CameraView that carries both a CameraViewController and a
        // Camera.
        cameraViewController = GameObject.Find("CameraView").GetComponent<CameraViewController>();
        camera = cameraViewController.GetComponent<Camera>();
    }
    void Update() {

        // Toggled before the popup check, so it stays in step with the selection even while a
        // window is open.
        NGUITools.SetActive(sel,Database.selectedObjects.Count > 0);
        
        if (Database.isScreenWindowPop)
        {
            return;
        }
        // Lines are cleared each frame and redrawn, so boxes follow moving items and vanish when
        // the selection empties.
        DrawLine.Clear();
        //当选中一个或多个物体，且当前不是单体视图
        if (Database.selectedObjects.Count > 0 && Database.state.cameraName != CameraName.AloneCamera) {
            //选中物体个数大于1，变换坐标世界，否则为局部坐标系
            selectSpace = Database.selectedObjects.Count == 1 ? Space.Self : Space.World;
            // Rebuilt each frame with one corner array for each selected object whose vertices
            // were found. DrawAxisLine receives vs by ref, and the array is stored after that
            // call.
            matrixVss = new List<Vector3[]>();
            for (int i = 0; i < Database.selectedObjects.Count; i++) {
                SelectedObject so = Database.selectedObjects[i];
                Vector3[] vs = HomeTypeCore.Utility.MatrixVertices(so.modeBounds, so.model.transform.localToWorldMatrix);
                if (vs != null) {
                    HomeTypeCore.Utility.DrawBoundLine(vs);
                    //根据选中物体坐标系选择物体变换框
                    HomeTypeCore.Utility.DrawAxisLine(ref vs, selectSpace);
                    matrixVss.Add(vs);
                }
            }

        }
        //当选中一个物体，且为独立查看模式
        else if (Database.selectedObjects.Count == 1 && Database.state.cameraName == CameraName.AloneCamera) {
            // Only sub meshes whose names appear in conchData.subs get a box; a name not found
            // gives -1 and is skipped. The found position is used as the index into meshBounds
            // too.
            SelectedObject so = Database.selectedObjects[0];
            //独立查看单元，获取数据，遍历子物体，如果选中的子物体在集合中，绘制包围盒
            ObjectData od = so.container.GetComponent<ObjectData>();
            if (od.conchData != null) {
                foreach (string xx in so.subNameList) {
                    int subIndex = od.conchData.subs.IndexOf(xx);
                    if (subIndex >= 0) {
                        Vector3[] vs = HomeTypeCore.Utility.MatrixVertices(HomeTypeCore.Utility.GetBoundsVertices(od.meshBounds[subIndex]), so.model.transform.localToWorldMatrix);
                        HomeTypeCore.Utility.DrawBoundLine(vs);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Merges the unitBounds of every selected object's ObjectData into one Bounds and returns its
    /// vertices. Returns null when nothing is selected.
    /// </summary>
    private Vector3[] GetBoundHandles() {
        if (Database.selectedObjects.Count == 0)
            return null;

        Bounds unitBounds = new Bounds();
        foreach (SelectedObject so in Database.selectedObjects) {
            ObjectData od = so.container.GetComponent<ObjectData>();
            unitBounds.Encapsulate(od.unitBounds);
        }
        return HomeTypeCore.Utility.GetBoundsVertices(unitBounds, true);
    }

    /// <summary>
    /// Touch press. Outside the alone view it runs the raycast and the selection toggle. It then
    /// stores in isOverSelected the index of the selected object under the touch, or -1. A true
    /// result is the precondition for PanStart, which indexes the selection with that value.
    /// </summary>
    public bool HitObject(HomeTypeCore.InputFilter input) {
        if (Database.state.curViewMode != ViewModeName.AloneView) {
            OnClick(input);
            SelectedObject selectObj_ = Select(input.hit, false, Database.state.cameraName);
        }
        Database.isOverSelected = SelectedObject.IsSelected(Utility.HitCheck(input), Database.selectedObjects);

        if (Database.isOverSelected != -1) {
            return true;
        } else {
            return false;
        }
    }

    public void PanStart(Vector3 mpos) {
        MoveSetComm(mpos);
    }

    public void PanCompleted() {
        // Requires isOverSelected to still hold the index set by HitObject for this touch.
        hitObj = Database.selectedObjects[Database.isOverSelected].model;
        ReturnToTheOriginal(hitObj);
        OnMoveFinished();
    }

    public void TouchMoveObject(Vector3 mpos) {
        MoveComm(mpos);
    }

    public void TouchSelectSubInAloneView(HomeTypeCore.InputFilter input) {

        // Alone-view sub-mesh pick. Only colliders on the Range layer count, and a non-mesh
        // collider is dropped by replacing the hit with an empty one, whose collider is null.
        Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(LayerName.Range.ToString()))) {
            if (!(hit.collider as MeshCollider)) {
                hit = new RaycastHit();
            }
        }
        input.SetHit(hit);//独立查看下射线碰撞检测

        if (hit.collider != null) {
            // The collider's name drives the left panel's material list before the sub is toggled.
            nguiLeftPanelController.ChangeMaterialList(hit.collider.name);
        }

        bool isMutiple = false;

        SelectedObject selectObj = Select(input.hit, isMutiple, Database.state.cameraName);
    }

    public void ExitFromAlone() {
        // In the main or top view this only clears the selection and broadcasts the now-empty
        // list.
        if (Database.state.cameraName == CameraName.MainCamera || Database.state.cameraName == CameraName.TopViewCamera) {
            CancelSelectAll();
            string obInfo = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.AloneCamera);
            sendComm.SendSigna(this, obInfo);
        }
        if (Database.state.cameraName == CameraName.AloneCamera) {

            // The camera name is reset before switching, and the view returns to whichever of top
            // or bird view was last used.
            Database.state.cameraName = CameraName.MainCamera;
            if (Database.lastViewModeName == ViewModeName.TopView) {
                cameraViewController.CameraSwitch(ViewModeName.TopView);
            } else {
                cameraViewController.CameraSwitch(ViewModeName.BirdView);
            }
            nguiLeftPanelController.SwitchClassAndMaterial("Class");
            foreach (SelectedObject sel in Database.selectedObjects)
            {
                ObjectData od = sel.container.GetComponent<ObjectData>();
                if (od != null)
                {
                    // Puts each selected model back on the FuncMesh layer for the normal views.
                    od.ModifyLayer(LayerName.FuncMesh, ModifyType.Normal, sel.model);
                }
            }
        }
    }

    private void UserAction(object obj) {

        // Stops in touch modes T and W, while a screen window is open, or when an NGUI event took
        // the input. Otherwise one of the branches below runs, and UserAction__ always runs
        // afterward on the same input.
        if (Database.isTouch == "T" || Database.isTouch == "W")//T,戳模式 W框渲染区域
        {
            return;
        }
        if (Database.isScreenWindowPop) {
            return;
        }
        if (Database.nguiEventIntercept) {
            return;
        }
        HomeTypeCore.InputFilter input = obj as HomeTypeCore.InputFilter;
        // Any left-button release clears the highlight of the first selected model before the
        // branches run.
        if (Input.GetMouseButtonUp(0)) {
            if (Database.selectedObjects.Count > 0 && Database.selectedObjects[0] != null) {
                hitObj = Database.selectedObjects[0].model;
                ReturnToTheOriginal(hitObj);
            }
        }
        if (input.mouseDownValue == 1)//判断鼠标按下状态
        {
            // The raycast and selection run first, so isOverSelected reflects the updated
            // selection. A press on a selected item starts a drag; any other press clears
            // stopScreenTouch.
            if (Database.state.cameraName != CameraName.AloneCamera) {
                OnClick(input);//非独立查看下射线碰撞检测管线
                SelectedObject selectObj_ = Select(input.hit, input.keyCodes.IndexOf(KeyCode.LeftShift) >= 0, Database.state.cameraName); //如果物体在选择列表返回此物体，不在返回空
            }
            Database.isOverSelected = SelectedObject.IsSelected(Utility.HitCheck(input), Database.selectedObjects);


            mouseDownPosition = input.mouseDowmPosition;

            // Highlight from an earlier press is cleared before MoveSetComm applies a new one,
            // since ChangeMaterials replaces backups.
            ReturnToTheOriginal(hitObj);
            if (Database.isOverSelected != -1)//意味着选中的物体在选中列表
            {
                MoveSetComm(input.mousePosition);
            } else {
                Database.stopScreenTouch = false;
            }
        } else if (input.mouseUpValue > 0)//鼠标松开状态
        {
            // The move is committed only when the press began on a selected item and dragged it.
            // isOverSelected then returns to -1, so later drag events move nothing.
            if (Database.isOverSelected >= 0 && Database.selectedObjects.Count > 0 && initSing)
                OnMoveFinished();
            Database.isOverSelected = -1;
            ReturnToTheOriginal(hitObj);
        } else if (input.mouseEvent == MouseEvent.LeftClick)//图标的单击状态模式
        {
            ReturnToTheOriginal(hitObj);
            OnClick(input);
        } else if (input.mouseEvent == MouseEvent.DoubleClick)
        {

            ReturnToTheOriginal(hitObj);
            // A double-click only stores the hit; UserAction__ then uses it to switch to the alone
            // view.
            input.SetHit(Utility.HitCheck(input));
        }
        else if (input.mouseEvent == MouseEvent.RightClick) {
            // Raycasts against all layers, and only mesh colliders count.
            Ray ray_R = Database.state.GetCurrentCamera().ScreenPointToRay(input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray_R, out hit, Mathf.Infinity)) {
                if (!(hit.collider as MeshCollider)) {
                    hit = new RaycastHit();
                }
            }

            NGUIRightMenuController script = nguiRightMenu.GetComponent<NGUIRightMenuController>();
            if (hit.collider != null && script != null)
                if (script.GetType(hit.collider) != NGUIRightMenuController.PopType.Empty) {
                    // In bird view, a hit the right menu recognises clears the selection and opens
                    // the menu. mouseEvent is set to None so UserAction__ does not treat the same
                    // click as a deselect or view exit.
                    if (Database.state.curViewMode == ViewModeName.BirdView) {
                        CancelSelectAll();

                        input.mouseEvent = MouseEvent.None;

                        script.PopRightMenu(input.mousePosition, hit.collider);
                    }
                }


        } else if (input.mouseDragValue > 0) {
            if (Database.isOverSelected >= 0) {

            }
        }
        UserAction__(input);
    }

    /// <summary>
    /// 射线管线
    /// </summary>
    /// <param name="input">输入</param>
    private void OnClick(HomeTypeCore.InputFilter input) {
        // Outside the alone view, a hit on the Obstructor layer leaves input's hit unchanged, so
        // obstructors cannot be picked. In the alone view, only Range-layer mesh colliders count,
        // and the hit also refreshes the left panel's material list.
        if (Database.state.cameraName != CameraName.AloneCamera) {
            RaycastHit hit = Utility.HitCheck(input);
            if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer(LayerName.Obstructor.ToString())) {
            } else {
                input.SetHit(hit);

            }
        } else {
            Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(LayerName.Range.ToString()))) {
                if (!(hit.collider as MeshCollider)) {
                    hit = new RaycastHit();
                }
            }

            input.SetHit(hit);//独立查看下射线碰撞检测

            if (hit.collider != null) {
                nguiLeftPanelController.ChangeMaterialList(hit.collider.name);
            }
        }
    }

    private void UserAction__(object obj) {

        HomeTypeCore.InputFilter input = obj as HomeTypeCore.InputFilter;
        if (input != null && input.hit.collider != null) {
            // Holding Left Shift makes a hit add to or toggle within the selection instead of
            // replacing it.
            bool isMutiple = input.keyCodes.IndexOf(KeyCode.LeftShift) >= 0 ? true : false;

            SelectedObject selectObj = Select(input.hit, isMutiple, Database.state.cameraName); //如果物体在选择列表返回此物体，不在返回空
            // A double-click that newly selects an object opens the alone view and broadcasts the
            // selection for the alone camera.
            if (selectObj != null && input.mouseEvent == MouseEvent.DoubleClick) {
                //双击集
                cameraViewController.CameraSwitch(ViewModeName.AloneView);
                string obInfo = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.AloneCamera);
                sendComm.SendSigna(this, obInfo);
            } else if (selectObj != null && input.mouseEvent != MouseEvent.DoubleClick) {
                // Single-click selection: the position goes to sendAnim, the info string is
                // broadcast and kept in Database.info, and the visible widgets take the first
                // model's curRotationAngle and localScale.
                sendAnim.SendSigna(this, selectObj.model.transform.position);
                string obinfo = LoadParams.GetObjectInfoString(Database.selectedObjects, Database.state.cameraName);
                sendComm.SendSigna(this, obinfo);
                Database.info = obinfo;

                if (nguirsc != null)
                  if (nguirsc.transform.parent.gameObject.activeSelf)
                    nguirsc.ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
                if (nguisscX != null)
                  if (nguisscX.transform.parent.gameObject.activeSelf) {
                    nguisscX.ReSet(Database.selectedObjects[0].model.transform.localScale);
                    nguisscY.ReSet(Database.selectedObjects[0].model.transform.localScale);
                    nguisscZ.ReSet(Database.selectedObjects[0].model.transform.localScale);
                }
            }
        }


        if (input != null) {
            // Right-click or releasing Esc clears the selection in the main or top view. From the
            // alone view, it returns to the previous overview.
            if (input.mouseEvent == MouseEvent.RightClick || input.keyCodeUp == KeyCode.Escape) {
                if (Database.state.cameraName == CameraName.MainCamera || Database.state.cameraName == CameraName.TopViewCamera) {
                    CancelSelectAll();
                    string obInfo = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.AloneCamera);
                    sendComm.SendSigna(this, obInfo);
                }
                if (Database.state.cameraName == CameraName.AloneCamera) {
                    Database.state.cameraName = CameraName.MainCamera;
                    if (Database.lastViewModeName == ViewModeName.TopView) {
                        cameraViewController.CameraSwitch(ViewModeName.TopView);
                    } else {
                        cameraViewController.CameraSwitch(ViewModeName.BirdView);
                    }
                    nguiLeftPanelController.SwitchClassAndMaterial("Class");
                    foreach (SelectedObject sel in Database.selectedObjects) {
                        ObjectData od = sel.container.GetComponent<ObjectData>();
                        if (od != null) {
                            od.ModifyLayer(LayerName.FuncMesh, ModifyType.Normal, sel.model);
                        }
                    }
                }
            }
        }

        // Drag value 1 moves the item through MoveObject, but only while the press started on a
        // selected item; value 2 does nothing here. A release resets lockAxis.
        if (input.mouseDragValue > 0 && Database.isOverSelected >= 0 && Database.selectedObjects.Count > 0) {
           
            if (input.mouseDragValue == 1) {
               
                MoveObject();
            } else if (input.mouseDragValue == 2) {
               

            }
        } else if (input.mouseUpValue > 0) {
            lockAxis = Vector3.zero;
        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.Z)) {

        }

    }
    /// <summary>
    /// Select的简单封装
    /// </summary>
    /// <param name="input">射线碰撞</param>
    /// <param name="isMultipl">是否多选</param>
    /// <param name="cur">当前摄像机</param>
    /// <returns>选中对象</returns>
    public SelectedObject Select(RaycastHit hit, bool isMultipl, CameraName cur) {
        // Resolves the hit into object, group, sub model, material index and name, filters by
        // layer, and builds a SelectedObject for the clicked material slot. Only the main and top
        // cameras return a result; the alone path toggles sub meshes in place and returns null.
        GameObject obj, group, sub;
        int index;
        string name;
        HomeTypeCore.Utility.FindRelevanceObjects(hit, out obj, out group, out sub, out index, out name);
        if (obj == null) {
            return null;
        }
        bool isFuncMesh = obj.layer == LayerMask.NameToLayer(LayerName.FuncMesh.ToString());
        bool isRange = obj.layer == LayerMask.NameToLayer(LayerName.Range.ToString());
        bool isLight_Mesh = obj.layer == LayerMask.NameToLayer(LayerName.Light_Mesh.ToString());
        // With selectAnimable set, FuncMesh, Range and Light_Mesh objects are accepted; without
        // it, only FuncMesh and Range objects are.
        if (Database.selectAnimable && !isFuncMesh && !isRange && !isLight_Mesh) {
            return null;
        }
        if (!Database.selectAnimable && !isFuncMesh && !isRange) {
            return null;
        }

        // index must be non-negative because it selects the material slot read below.
        if (obj && sub && index >= 0) {
            SelectedObject selObj = new SelectedObject() { subList = new List<GameObject>() { obj }, group = group, model = sub, subIndexList = new List<int>() { index }, subNameList = new List<string>() { name } };
            Debug.Log(obj);
            Debug.Log(sub);
            Debug.Log(index);
            Material mat = obj.renderer.sharedMaterials[index];
            // The object may currently wear the highlight material, so the backed-up original is
            // looked up instead.
            mat = FindOriginalMaterialName(obj, mat);//为了处理原物体材质被改变了的情况，所以要手动找回初始材质
            selObj.matList = new List<Material>() { mat };
            selObj.container = obj.transform.root.gameObject;
            selObj.modeBounds = HomeTypeCore.Utility.GetBoundsVertices(selObj.container.GetComponent<ObjectData>().unitBounds, true);
            selObj.title=selObj.container.GetComponent<ObjectData>().lp.title;
            selObj.holdType = sub.GetComponent<ModelData>().holeType;
            selObj.adhere = sub.GetComponent<ModelData>().adhere;
            selObj.lpmd5 = sub.GetComponent<ModelData>().lpmd5;
            // By default, items drag on the local XZ plane with x and z free. Sliding and Swing
            // openings drag on the local XY plane and only along local x.
            selObj.movePlane = new Vector3(1, 0, 1);
            selObj.moveAxis = new Vector3(1, 0, 1);
            if (selObj.holdType == HoleType.Sliding || selObj.holdType == HoleType.Swing) {
                selObj.movePlane = new Vector3(1, 1, 0);
                selObj.moveAxis = new Vector3(1, 0, 0);
            }
            if (cur == CameraName.MainCamera || cur == CameraName.TopViewCamera) {
                return SelectInMainCamera(selObj, isMultipl);
            } else if (cur == CameraName.AloneCamera && Database.selectedObjects.Count == 1) {
                SelectInAlonCamera(selObj, isMultipl);
            }
        }
        return null;
    }

    /// <summary>
    /// Maps each unit axis, after the Scale call, to a world point through mat and collects the
    /// non-zero ones. MoveSetComm takes the first two, together with the item's position, as three
    /// points of the drag plane.
    /// </summary>
    private List<Vector3> GetMovePlane(Vector3 movePlane, Matrix4x4 mat) {
        Vector3[] xyz = new Vector3[] { Vector3.right, Vector3.up, Vector3.forward };
        List<Vector3> move = new List<Vector3>();
        foreach (Vector3 axis in xyz) {

            axis.Scale(movePlane);
            if (axis != Vector3.zero) {
                move.Add(mat.MultiplyPoint(axis));
            }
        }
        return move;
    }
    /// <summary>
    /// 判断是否能放的依据，如果true命令进行转移，false不转移
    /// </summary>
    /// <param name="sel">选择的物体</param>
    /// <returns>是否允许转移</returns>
    private bool AllowTransform(SelectedObject sel) {
        // Items that are not wall openings always pass. Sliding and Swing openings pass only when
        // the adhered wall model returns hole data for the position; they are then moved to that
        // hole's world center plus the building-layer offset, and, for staggered walls,
        // staggeredHeight/100 upward (30 gives 0.3). Skylights defer to MoveSkyWindow. A missing
        // model or any other hole type fails, so OnMoveFinished restores the start pose.
        if (sel.holdType == HoleType.None) {
            return true;
        } else if (sel.holdType == HoleType.Sliding || sel.holdType == HoleType.Swing) {
            Model3D model = Utility.FindModel3DWithAdhere(sel.adhere);
            if (model != null) {
                HoleData hd = model.IsOverOutWallRange(sel.lpmd5, sel.adhere, sel.model.transform.position);
                if (hd != null) {
                    float fy = 0;
                    if (model.isStaggered) {
                        fy = model.staggeredHeight / 100f;
                    }
                    #region o
                    Vector3 p = Utility.GetBuilderUpOffset(model.buildLayer, Database.layerHeights);
                    sel.model.transform.position = hd.worldCenter + p + Vector3.up * fy;
                    #endregion
                    return true;
                }
            }
        } else if (sel.holdType == HoleType.Sky_clerestory) {
            Model3D model = Utility.FindModel3DWithAdhere(sel.adhere);
            if (model != null) {
                return model.MoveSkyWindow(sel.lpmd5, sel.adhere, sel.model.transform.position);
            }
        }
        return false;
    }
    /// <summary>
    /// 主摄像机下选择
    /// </summary>
    /// <param name="so">选择的物体</param>
    /// <param name="isMultipl">是否多选</param>
    /// <returns>被选择物体</returns>
    private SelectedObject SelectInMainCamera(SelectedObject so, bool isMultipl) {
        // Works as a toggle: an object already in the list is removed and null is returned; a new
        // one is added and returned. Without Shift the list is cleared first.
        if (!isMultipl) {
            CancelSelectAll();
        }
        bool statu = SelectedObject.isExist(so, Database.selectedObjects);
        if (!statu) {
            SelectedObject.Add(so, Database.selectedObjects);
            return so;
        } else if (statu) {
            SelectedObject.Remove(so, Database.selectedObjects);
        }
        return null;
    }
    /// <summary>
    /// 独立查看下选择
    /// </summary>
    /// <param name="so">选择物体</param>
    /// <param name="isMultipl">是否多选</param>
    private void SelectInAlonCamera(SelectedObject so, bool isMultipl) {
        // Acts only when the hit belongs to the same container and model as the single selected
        // object. subList, matList and subNameList stay index-aligned: a sub already present is
        // removed from all three, otherwise it is appended to all three. Without Shift they are
        // emptied first, so a click leaves just the clicked sub. The selection is broadcast either
        // way.
        SelectedObject selObj = Database.selectedObjects[0];

        if (selObj.container == so.container && selObj.model == so.model) {
            if (!isMultipl) {
                selObj.subList.Clear();
                selObj.matList.Clear();
                selObj.subNameList.Clear();
            }
            int index = -1;
            for (int i = 0; i < selObj.subList.Count; i++) {
                if (selObj.subList[i] == so.subList[0]) {
                    index = i;
                    break;
                }
            }
            if (index == -1) {
                selObj.subList.Add(so.subList[0]);
                selObj.matList.Add(so.matList[0]);
                selObj.subNameList.Add(so.subNameList[0]);
            } else {
                selObj.subList.RemoveAt(index);
                selObj.matList.RemoveAt(index);
                selObj.subNameList.RemoveAt(index);
            }
        }

        string  obInfo = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.AloneCamera);
        sendComm.SendSigna(this, obInfo);
    }
    /// <summary>
    /// 此Select基本与Pick的功能相同
    /// </summary>
    /// <param name="hit">射线碰撞</param>
    /// <param name="isMultipl">是否多选</param>
    private SelectedObject Select(RaycastHit hit, bool isMultipl) {
        // Like the camera-aware Select, but with no layer filtering and no hole or move settings.
        // The roam camera is excluded, and the result is returned only when Add_ accepts it.
        GameObject obj, group, sub;
        int index;
        string name;
        HomeTypeCore.Utility.FindRelevanceObjects(hit, out obj, out group, out sub, out index, out name);
        if (obj && sub && Database.state.cameraName != CameraName.RoamCamera) {
            SelectedObject selObj = new SelectedObject() { subList = new List<GameObject>() { obj }, group = group, model = sub, subIndexList = new List<int>() { index }, subNameList = new List<string>() { name } };
            Material mat = obj.renderer.sharedMaterials[index];
            selObj.matList = new List<Material>() { mat };
            selObj.container = obj.transform.root.gameObject;
            selObj.modeBounds = HomeTypeCore.Utility.GetBoundsVertices(selObj.container.GetComponent<ObjectData>().unitBounds, true);
            if (!isMultipl) {
                CancelSelectAll();
            }
            if (SelectedObject.Add_(selObj, Database.selectedObjects)) {
                return selObj;
            }
        }
        return null;
    }

    /// <summary>
    /// 取消所有物体的选择（将改变选择物体的材质）
    /// </summary>
    public void CancelSelectAll() {

        // Each deselected model goes back to the FuncMesh layer before the list and the fixed
        // selection are cleared.
        foreach (SelectedObject so in Database.selectedObjects) {
            so.model.layer = LayerMask.NameToLayer(LayerName.FuncMesh.ToString());
        }
        Database.selectedObjects.Clear();
        Database.fixedObjectSelect = null;
    }
    /// <summary>
    /// 辅助计算离鼠标最近的轴向
    /// </summary>
    /// <param name="ws">世界坐标</param>
    /// <param name="vs">物体三维包围盒在屏幕上的看见坐标</param>
    /// <param name="input">按键状态</param>
    /// <param name="selectAngle">选择的轴向</param>
    /// <param name="selectAsixIndex">选择的轴向对应的变换框的点的索引</param>
    private void CalculateMouseOffsetAsix(Vector3[] ws, Vector3[] vs, HomeTypeCore.InputFilter input, out Vector3 selectAngle, out int selectAsixIndex) {
        // Compares the mouse movement (mx, my) with the three box edges from ws[0]. Angles over 90
        // are folded to their negative supplement, so both directions of an axis count as aligned:
        // 120 becomes -60 and 30 stays 30, giving absolute values 60 and 30.
        Vector3 world_of_xAngle = ws[1] - ws[0];
        Vector3 world_of_yAngle = ws[2] - ws[0];
        Vector3 world_of_zAngle = ws[3] - ws[0];
        Vector3 mouseAngle = new Vector3(input.mx, input.my, 0);
        float[] horizontalFromSomeAngle = new float[3];//分别计算与三个轴的夹角
        horizontalFromSomeAngle[0] = Vector3.Angle(world_of_xAngle, mouseAngle);
        horizontalFromSomeAngle[1] = Vector3.Angle(world_of_yAngle, mouseAngle);
        horizontalFromSomeAngle[2] = Vector3.Angle(world_of_zAngle, mouseAngle);
        float[] _180_All = new float[3];//将夹角区间映射到-180-180
        float[] _180_Abs = new float[3];
        for (int i = 0; i < horizontalFromSomeAngle.Length; i++) {
            _180_All[i] = horizontalFromSomeAngle[i] > 90 ? horizontalFromSomeAngle[i] - 180 : horizontalFromSomeAngle[i];
            _180_Abs[i] = Mathf.Abs(_180_All[i]);
        }
        float min = Mathf.Min(_180_Abs[0], _180_Abs[1], _180_Abs[2]);
        // System.Array.IndexOf returns the first match, so on a tie the earlier axis wins.
        int minIndex = System.Array.IndexOf(_180_Abs, min);//夹角绝对值最小的
        float max = Mathf.Max(_180_Abs[0], _180_Abs[1], _180_Abs[2]);
        int maxIndex = System.Array.IndexOf(_180_Abs, max);// 夹角绝对值最大的
        // A drag value of 1 picks the most aligned axis and any other value the least aligned;
        // both outputs come from Database.asix and Database.asixIndex at that position.
        if (input.mouseDragValue == 1) {
            selectAngle = Database.asix[minIndex];
            selectAsixIndex = Database.asixIndex[minIndex];
        } else//不等于1就默认等于2
        {
            selectAngle = Database.asix[maxIndex];
            selectAsixIndex = Database.asixIndex[maxIndex];
        }
    }

    private void MoveObject(Vector3 p) {
        if (Database.rotating) {
            return;
        }
        Camera c = Database.state.GetCurrentCamera();
        Ray ray = c.ScreenPointToRay(p);
    }
    /// <summary>
    /// 移动选择的物体
    /// </summary>
    /// <param name="dir">移动方向</param>
    /// <param name="asixIndex">物体变换框中点的索引，为计算屏幕位移量</param>
    /// <param name="vs">变换框</param>
    /// <param name="mx">鼠标位移</param>
    /// <param name="my">按键静止状态</param>
    private void MoveObject(Vector3 dir, int asixIndex, Vector3[] vs, float mx, float my) {
        if (dir == Vector3.zero) {
            return;
        }
        if (Database.rotating)
        {
            return;
        }
        Camera c = Database.state.GetCurrentCamera();
        // Main camera: the screen vector from vs[8] to vs[asixIndex] gives the sign through its
        // dot product with the mouse delta. The delta's length times object_TranslateSpeed gives
        // the distance. Every selected model moves along dir with y zeroed, in selectSpace.
        if (Database.state.cameraName == CameraName.MainCamera) {
            Vector3 ss = c.WorldToScreenPoint(vs[8]);
            Vector3 sw = c.WorldToScreenPoint(vs[asixIndex]);
            Vector3 s = sw - ss;
            s.z = 0;
            float value = Vector3.Dot(s, new Vector3(mx, my, 0));
            float temp = Mathf.Sign(value) * Vector3.Magnitude(new Vector3(mx, my, 0)) * Database.object_TranslateSpeed;
            foreach (SelectedObject sel in Database.selectedObjects) {
                Vector3 space = dir * temp;
                space.y = 0;
                sel.model.transform.Translate(space, selectSpace);
            }
        } else if (Database.state.cameraName == CameraName.TopViewCamera) {
            //有个角度的转换

            Vector3 su = new Vector3(mx, 0, my) * Database.object_TranslateSpeed;

            Quaternion q = Quaternion.Euler(0, c.transform.localRotation.eulerAngles.y, 0);

            su = q * su;


            foreach (SelectedObject sel in Database.selectedObjects) {
                sel.model.transform.position += su;
            }

        }
    }

    /// <summary>
    /// 旋转选择的物体
    /// </summary>
    /// <param name="dir">旋转的方向</param>
    /// <param name="asixIndex">物体变换框中点的索引，为计算旋转量</param>
    /// <param name="vs">变换框</param>
    /// <param name="mx">鼠标位移</param>
    /// <param name="my">按键静止状态</param>
    private void RotateObject(Vector3 dir, int asixIndex, Vector3[] vs, float mx, float my) {
        if (dir == Vector3.zero) {
            return;
        }
        Camera c = Database.state.GetCurrentCamera();
        // Main camera: the sign comes from the dot product of the mouse delta with a cross product
        // built from the screen points of vs[8] and vs[asixIndex]. The size is the delta's length
        // times object_RotateSpeed, applied about dir in selectSpace.
        if (Database.state.cameraName == CameraName.MainCamera) {
            Vector2 dirs = c.WorldToScreenPoint(vs[8]);
            Vector2 dirw = c.WorldToScreenPoint(vs[asixIndex]);
            Vector2 s = dirw - dirs;
            Vector3 dirss = dirs;
            dirss.z = 1;
            Vector2 mz = Vector3.Cross(dirss, s);
            float value = Vector3.Dot(mz, new Vector3(mx, my, 0));
            float temp = Mathf.Sign(value) * Vector3.Magnitude(new Vector3(mx, my, 0)) * Database.object_RotateSpeed;
            foreach (SelectedObject sel in Database.selectedObjects) {
                sel.model.transform.Rotate(dir.x * temp, dir.y * temp, dir.z * temp, selectSpace);
            }
        } else if (Database.state.cameraName == CameraName.TopViewCamera) {
            // Top view: only horizontal mouse movement counts, spinning every selected model about
            // world up.
            foreach (SelectedObject sel in Database.selectedObjects) {
                sel.model.transform.Rotate(0, mx * Database.object_RotateSpeed, 0, Space.World);

            }
        }
    }

    public void ObjectSnapSwitch(GameObject obj) {
        // The snap toggle gates collider setup at press and its release in ReturnToTheOriginal.
        this.useObjectSnap = obj.GetComponent<UIToggle>().value;
        Debug.Log(obj.GetComponent<UIToggle>().value);
    }

    public void ObjectDRSwitch(GameObject obj) {
        // When this relationship toggle is off, HandlerFollw, HandlerFollwRotation and
        // HandlerFollwScale do nothing.
        this.useObjectDR = obj.GetComponent<UIToggle>().value;

    }
}
