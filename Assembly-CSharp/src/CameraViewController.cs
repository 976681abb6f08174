/*
 * Builds 3D room models from the floor-plan polygons in Database.pd during Start, frames this
 * camera on their combined bounds, and then runs every view mode through CameraSwitch.
 * CameraSwitch resets the shared UI, picks the active camera (this one, the first-person rig or
 * the rig camera) and sets the culling and mirror layers. Each frame, Update turns mouse, key and
 * touch input into target values such as hoverTo, hoverCenterTo, distanceTo, tto, tsto and nTo,
 * and LateUpdate eases the camera a little toward them, so every moving quantity is kept as a
 * from/to pair. Saved render cameras live in Database.userRenderCameras: key and touch handlers
 * add, replace, insert or delete them, and LinkCameras draws their interpolated path. Colliders
 * hit by a centre ray, or by a forward ray from the third-person character, start object
 * animations. Storey selection hides rooms and goods that sit on other build layers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TouchScript.Hit;
using HomeTypeCore;
using System.Linq;
using System.IO;

/// <summary>
/// Must sit on a GameObject that has a Camera component, because Awake, CameraSwitch and the
/// LateUpdate easing handlers read and move base.camera directly.
/// </summary>
public partial class CameraViewController : MonoBehaviour {
	/// <summary>
	/// Point that the orbiting BirdView and RealityView camera looks at. Start first adds face
	/// centres into it but then overwrites it with allRenderBounds.center, and the easing handlers
	/// copy hoverCenterFrom into it every frame.
	/// </summary>
	public Vector3 hoverCenter = Vector3.zero;
	public UIButton button_A;
	public UIButton button_Q;
	public UIButton button_W;
	public UIButton button_E;
	public UIButton button_D;
	public UIButton button_S;
	/// <summary>
	/// Holds the x-position curve from the latest LinkCameras call that had two or more render
	/// cameras.
	/// </summary>
	public AnimationCurve cX;
	public UIPopupList storeyList;
	public NGUI3DLeftPanelController nguiLeftPanelController;
	public GameObject ObjectSnap;
	public GameObject cameraSpace;
	public Camera renderCamera;
	public GameObject renderCameraFrame;
	public NGUIRenderCameraController nguiRenderCameraController;
	public GameObject nguiSmallMapFrame;
	public UIPopupList nguiStoreyList;
	public GameObject nguiNavigation;
	public GameObject nguiBottomPanel;
	NGUICommUIController commController;
	public GameObject nguiTopmenu;
	public UIPopupList viewPopList;
	public GameObject nguiRotationScale;
	public GameObject nguiScaleScale;
	public GameObject nguiTripMoveIcon;
	public NGUIViewEventManager nguiViewEventManager;

	public ViewPanelController viewPanelController;
	public ShowController showController;
	public GameObject firstPersonController;
	public GameObject thirdPersonController;
	public GameObject rigCamera;
	public SignalSends sendComm;
	public SignalSends sendManager;
	public LoadObjectController loc;
	public SmallMapController smc;
	public Camera smallCamera;
	public GameObject renderCameraListContainer;
	public GameObject renderCameraList;
	public Material floorMat;
	public Material innerWallMat;
	public Material outerWallMat;
	public Material ceilingMat;
    /// <summary>
    /// One entry per polygon built in Start. OnPostRender draws each entry's line set, and
    /// SetShowStorey toggles each entry's root by build layer.
    /// </summary>
    public List<Model3D> model3ds;
	public Transform sphere;
	public GLDrawLine glDrawLine;
	public GLDrawLine glDrawLineCameraPath;
	/// <summary>
	/// Eased and target orbit positions. Only the direction from hoverCenter to hoverFrom is used,
	/// because the camera's distance comes from hoverDistance. Moving hoverTo sideways therefore
	/// rotates the camera around the centre instead of translating it.
	/// </summary>
	public Vector3 hoverFrom;
	public Vector3 hoverTo;
	public Vector3 hoverForwardFrom;
	public Vector3 hoverForwardTo;
	public Vector3 hoverTraveFrom;
	public Vector3 hoverTraveTo;
	/// <summary>
	/// Current orbit radius. Start sets it to the largest side of the combined bounds times 1.5,
	/// capped at 100.
	/// </summary>
	public float hoverDistance;
	/// <summary>
	/// Eased and target radius pair. The easing handlers move distanceFrom by a Time.deltaTime
	/// fraction of the remaining gap each frame and copy it into hoverDistance.
	/// </summary>
	public float distanceFrom;
	public float distanceTo;
	/// <summary>
	/// Eased and target look-at centre pair. The easing handlers Slerp hoverCenterFrom toward
	/// hoverCenterTo and copy the result into hoverCenter.
	/// </summary>
	public Vector3 hoverCenterFrom;
	public Vector3 hoverCenterTo;
	/// <summary>
	/// NormalView rotation pairs. The normal pair drives the camera's local pitch and the player
	/// pair drives its parent's yaw.
	/// </summary>
	Quaternion normalFrom;
	Quaternion normalTo;
	Quaternion playerFrom;
	Quaternion playerTo;
	/// <summary>
	/// NormalView position pair for the camera's parent.
	/// </summary>
	Vector3 nFrom;
	Vector3 nTo;
	/// <summary>
	/// TopView position pair. tsfrom and tsto are the matching orthographic-size pair.
	/// </summary>
	Vector3 tfrom;
	Vector3 tto;
	float tsfrom;
	float tsto;
	/// <summary>
	/// Camera that currently shows the scene. CameraSwitch sets it, and it is used by render-camera
	/// capture, HitRay, field-of-view zoom and ChangeCameraByRenderCamera.
	/// </summary>
	Camera curCamera;
	GameObject undoContainer;
	GameObject undoContainerMat;
	public static ViewOps currentOperate = ViewOps.ROTATION;
	/// <summary>
	/// Union of all room render bounds. TopView centres on it, and the terrain and small map are
	/// initialised from it.
	/// </summary>
	public Bounds allRenderBounds;

	/// <summary>
	/// On-screen buttons in the same order as keycodes, so DetectKeyState can use one index i for
	/// both arrays.
	/// </summary>
	private UIButton[] buttons;

	/// <summary>
	/// The order is A, D, W, S, Q, E, so DetectKeyState(4) covers only the first four keys and
	/// DetectKeyState(6) adds Q and E.
	/// </summary>
	private KeyCode[] keycodes = new KeyCode[] { 
		KeyCode.A, 
		KeyCode.D, 
		KeyCode.W, 
		KeyCode.S,
		KeyCode.Q,
		KeyCode.E
	};
	public GameObject ground;
	public Terrain terrain;
    public NetController netController;
	public ThirdControllerBase thirdController;
	/// <summary>
	/// Resource name loaded for each render-camera list entry. Awake prefixes it with
	/// Database.isTouch when isTouch is T or W.
	/// </summary>
	string renderCameraSamllIcon = "UI_RenderCameraSamllIcon";
	string testId = string.Empty;
	
	/// <summary>
	/// Runs after this camera renders, so the GL lines appear over the scene. It draws the
	/// selection lines, then each room's lines, then the shared DrawLine set. The camera path is
	/// drawn only in BirdView or TopView, only while camera icons are not hidden, and only when the
	/// file type is not Exist or render-camera icons are not hidden.
	/// </summary>
	void OnPostRender() {
		if (glDrawLine != null) {
			glDrawLine.Draw();
		}

		if (model3ds != null) {
			foreach (Model3D model3d in model3ds) {
				model3d.glDrawLine.Draw();
			}
		}
		
		DrawLine.Draw();
		if (Database.curOpenFileType != OpenFileType.Exist || !Database.hideRenderCameraIcon)
		{
			if (!Database.hideCameraIcons)
			{
				if (glDrawLineCameraPath != null)
				{
					if (Database.state.curViewMode == ViewModeName.BirdView || Database.state.curViewMode == ViewModeName.TopView)
					{
						glDrawLineCameraPath.Draw();					
					}
				}
			}
		}
	}

	
	void OnGUI() {
	}
	
	/// <summary>
	/// Resets the shared Database state before Start builds anything. The view mode starts as
	/// BirdView, so the Update and LateUpdate switches have a valid case right away.
	/// </summary>
	void Awake()
	{
        model3ds = new List<Model3D>();
		glDrawLine = new GLDrawLine();
		// All four hover positions start at the camera's own position, so the first easing step
		// has no distance to cover.
		hoverFrom = hoverTo = hoverForwardFrom = hoverForwardTo = base.camera.transform.position;
		Database.state = new State();
		Database.state.cameraName = CameraName.NORMAL;
		Database.state.curViewMode = ViewModeName.BirdView;
		Database.MD5List = new List<string>();
		Database.selectedObjects = new List<SelectedObject>();
		LightmapSettings.lightmapsMode = Database.lightmapsMode;
		Debug.Log("lightmapsModestring" + Database.lightmapsMode);
		
		Database.groupPivot = new GameObject("groupPivot");
		Database.groupPivot.transform.rotation = Quaternion.identity;
		
		// Separate line set for the render-camera path, so LinkCameras can clear it without
		// touching the selection lines in glDrawLine.
		glDrawLineCameraPath = new GLDrawLine();		
		Database.curSelectCameraInfos = new List<int>();
		// Must keep the same order as keycodes, because DetectKeyState indexes both arrays with
		// the same i.
		buttons = new UIButton[]{ 
			button_A, button_D, button_W, button_S, button_Q, button_E
		};
		
		// The storey list is shown only for more than one layer. Item 0 is the show-all entry,
		// followed by one entry per layer number, so a list index minus one gives the layer index
		// that OnStoreyChange uses. For example, two layers give three items, and picking the
		// third gives layer 1.
		int count = Database.layerHeights.Count;
		if (count > 1)
		{
			NGUITools.SetActive(storeyList.gameObject, true);
			List<string> layernames = new List<string>();
			layernames.Add("显示全部");
			for (int i = 0; i < count; i++)
			{
				layernames.Add("显示第" + Database.layerNumers[i] + "层");
			}
			storeyList.items = layernames;
			storeyList.value = layernames[0];
		}
		else
		{
			NGUITools.SetActive(storeyList.gameObject, false);
		}
		
		// GameObject.Find returns null when the object does not exist, which is why CameraSwitch
		// checks undoContainer before toggling it.
		undoContainer = GameObject.Find("UndoContainer");
		undoContainerMat = GameObject.Find("MaterialUndoContainer");

		//暂时增加判断,为T屏加载新的资源
		if (Database.isTouch == "T" || Database.isTouch == "W")
		{
			renderCameraSamllIcon = Database.isTouch + "_UI_RenderCameraSamllIcon";
		}
		// Outside the T and W modes, render-camera icons are always hidden. The P and Delete
		// handling at the end of Update is then skipped.
		if (Database.isTouch != "T" && Database.isTouch != "W")
		{
			Database.hideCameraIcons = true;
		}

		// Time.timeScale is reset because all easing multiplies by Time.deltaTime. With a scale of
		// zero the camera would never move toward its targets.
		Time.timeScale = 1;
		Database.commLoading.OnChange(1, string.Empty);
	}
	
	/// <summary>
	/// Rebuilds the red render-camera path and the green selected-camera line, then hands the
	/// curves to the render-camera controller. Curves are built only for two or more cameras.
	/// Otherwise they stay null, and the controller receives nulls.
	/// </summary>
	public void LinkCameras()
	{
		if (Database.hideCameraIcons)
		{
			return;
		}
		
		// The path and both curve sets are cleared first, so a list that has dropped below two
		// cameras leaves no stale path or curves behind.
		glDrawLineCameraPath.Clear();	
		Database.cameraCurves = null;
		Database.cameraRotationCurves = null;
		if (Database.userRenderCameras.Count > 1)
		{
			Database.cameraCurves = CameraInfo.CreateCameraAnimationCurve(Database.userRenderCameras, "camera");			
			cX = Database.cameraCurves[0];
			List<Vector3> points = new List<Vector3>();
			float time = 0;
			// Samples the x, y and z curves every 0.1 time units up to the last key's time. A last
			// key at time 2 gives about 20 points from 0 to 1.9, and the end point itself is never
			// sampled.
			while (time < Database.cameraCurves[0][Database.cameraCurves[0].length - 1].time)
			{
				float x = Database.cameraCurves[0].Evaluate(time);
				float y = Database.cameraCurves[1].Evaluate(time);
				float z = Database.cameraCurves[2].Evaluate(time);
				points.Add(new Vector3(x, y, z));
				time += 0.1f;
			}
			glDrawLineCameraPath.SetLines(points, Color.red);
			Database.cameraRotationCurves = CameraInfo.CreateCameraAnimationCurve(Database.userRenderCameras, "cameraRotation");
		}
		
		LinkTarget();
		nguiRenderCameraController.SetAnim(Database.cameraCurves, Database.cameraRotationCurves);
	}

	/// <summary>
	/// Draws a line from the selected camera's position to its target position. It does nothing
	/// when curSelectCameraIndex is -1 or beyond the list.
	/// </summary>
	void LinkTarget()
	{
		if (Database.hideCameraIcons)
		{
			return;
		}
		
		if (Database.userRenderCameras.Count > 0 && Database.curSelectCameraIndex != -1 && Database.curSelectCameraIndex < Database.userRenderCameras.Count)
		{
			CameraInfo current = Database.userRenderCameras[Database.curSelectCameraIndex];
			List<Vector3> points = new List<Vector3>();
			points.Add(current.position);
			points.Add(current.targetPosition);
			glDrawLineCameraPath.SetLines(points, Color.green);
		}
	}
	
	public void ShowRenderCamera()
	{
		nguiRenderCameraController.PlayAnim();
	}

	/// <summary>
	/// Subscribed in Start to CommScript.ModifyEvent. It clears batchReturnInfo, computes the first
	/// camera position from the rooms and resends the user cubemap when one exists. enterNetRoom is
	/// cleared before switching, so a pending net room is entered at most once, and only while
	/// Photon is connected.
	/// </summary>
	public void OnCreateComplete(object sender, string info)
	{
		Database.batchReturnInfo = string.Empty;
		Utility.GetFirstCameraPosition(model3ds);
		if (Database.userCubmeap != null)
		{
			sendComm.SendSigna(this, Database.userCubmeap);
		}
		if (Database.enterNetRoom && PhotonNetwork.connected)
		{
			Database.enterNetRoom = false;
			CameraSwitch(ViewModeName.NetView);
		}
	}

	// Use this for initialization
	void Start () {
		// Assumes the first receiver of sendComm carries a CommScript, since its event is
		// subscribed here without a null check.
		CommScript comm = sendComm.receives[0].receiver.GetComponent<CommScript>();
		comm.ModifyEvent += OnCreateComplete;

		commController = FindObjectOfType(typeof(NGUICommUIController)) as NGUICommUIController;

		// Chooses the T_Topmenu or Topmenu child of the common UI according to isTouch.
		// CameraSwitch later shows or hides whichever one was chosen.
		nguiTopmenu = (Database.isTouch == "T" || Database.isTouch == "W")
			? commController.transform.FindChild("T_Topmenu").gameObject
			: commController.transform.FindChild("Topmenu").gameObject;
		// The material modifier is added here, but its StartReplace runs only after all rooms are
		// built.
		Database.commHMModifer = gameObject.AddComponent<HomeMaterialModifer>();

		// Builds geometry only when floor-plan data exists. Otherwise Start goes straight to the
		// BirdView switch.
		if (Database.pd != null)
		{
			int count = 0;
			List<Bounds> renderBoundsList = new List<Bounds>();
			List<Bounds> _floorBounds = new List<Bounds>();
			List<float> _floorAreas = new List<float>();
			List<Vector3[]> entryDoors = new List<Vector3[]>();
			foreach (Polygon p in Database.pd.polygons)
			{
				// A polygon with id 0 takes its rootId as the model id.
				int id = p.id == 0 ? p.rootId : p.id;
				Model3D model3d = new Model3D(base.camera, p.vs, id);
				model3d.subvs = p.subvs;
				model3d.subvsColor = p.subvsColor;

				// Materials and every polygon field must be set before CreateDatas at the end of
				// this block.
				model3d.SetMaterials(floorMat, innerWallMat, outerWallMat, ceilingMat);			
				model3d.isLoop = p.isLoop;
				model3d.isBalcony = p.isBalcony;
				model3d.balconyVsIndex = p.balconyVsIndex;
				model3d.balconyFaceVS = p.balconyFaceVS;
				model3d.gc = p.gc;
				model3d.holes = p.holes;
				model3d.commBorders = p.commBorders;
				model3d.faceObjMat = p.faceObjMat;
				model3d.faceSubObjsMat = p.faceSubObjsMat;
				model3d.balconyfaceObjMat = p.balconyfaceObjMat;
				model3d.wallInnerObjsMat = p.wallInnerObjsMat;
				model3d.wallOutterObjsMat = p.wallOutterObjsMat;
				model3d.wallLineObjsMat = p.wallLineObjsMat;
				model3d.wallLineOutsideObjsMat = p.wallLineOutsideObjsMat;
				model3d.wallLineOtherObjsMat = p.wallLineOtherObjsMat;
				model3d.wallLineHeights = p.wallLineHeights;
				model3d.wallLineHeightsOutside = p.wallLineHeightsOutside;
				model3d.wallLineHeightsOther = p.wallLineHeightsOther;
				model3d.buildLayer = p.buildLayer;
				model3d.layerHeight = p.layerHeight;
				model3d.stairsData = p.stairsData;
				model3d.labelData = p.labelData;
				model3d.pd = p.pd;
				model3d.isPost = p.isPost;
				model3d.faceObjMatMid = p.faceObjMatMid;
				model3d.faceSubObjsMatMid = p.faceSubObjsMatMid;
				model3d.balconyfaceObjMatMid = p.balconyfaceObjMatMid;
				model3d.wallInnerObjsMatMid = p.wallInnerObjsMatMid;
				model3d.wallOutterObjsMatMid = p.wallOutterObjsMatMid;
				model3d.wallLineObjsMatMid = p.wallLineObjsMatMid;
				model3d.wallLineOutsideObjsMatMid = p.wallLineOutsideObjsMatMid;
				model3d.wallLineOtherObjsMatMid = p.wallLineOtherObjsMatMid;
				model3d.isStaggered = p.isStaggered;
				model3d.staggeredHeight = p.staggeredHeight;
				model3d.isSubStaggered = p.isSubStaggered;
				model3d.subStaggeredHeight = p.subStaggeredHeight;
				model3d.divideWallsVs = p.divideWallsVs;
				model3d.isStaggered = false;
				model3d.staggeredHeight = 0f;
				model3d.isSubStaggered = null;
				model3d.subStaggeredHeight = null;
				model3d.divideWallsVs = null;
				List<Vector3[]> floorHoles;
				List<Vector3[]> ceilingHoles;
				// Floor and ceiling holes for this model are computed from all polygons on its
				// build layer, not only from this polygon.
				Utility.GetFloorHolesAndCeilingHoles(p.buildLayer, Database.pd.polygons, out floorHoles, out ceilingHoles);
				model3d.floorHoles = floorHoles;
				model3d.ceilingHoles = ceilingHoles;
				// The renderBounds, floorBounds, floorAreas and entryDoors read below are used
				// only after this call.
				model3d.CreateDatas();
                foreach (GameObject point_A in model3d.faceObjSubs)
                {
                    hoverCenter += point_A.renderer.bounds.center;
                    count++;
                }

				renderBoundsList.Add(model3d.renderBounds);
				// Only closed, non-post rooms that have floor bounds supply start positions for
				// the first-person view. Bounds and areas are appended together, so index i in
				// both lists refers to the same floor.
				if (model3d.isLoop && !model3d.isPost && model3d.floorBounds != null && model3d.floorBounds.Count > 0)
				{
					_floorBounds.AddRange(model3d.floorBounds);
					_floorAreas.AddRange(model3d.floorAreas);
				}
				model3ds.Add(model3d);
				if (model3d.entryDoors != null && model3d.entryDoors.Count > 0)
				{
					entryDoors.AddRange(model3d.entryDoors);
				}
			}

			//bounds
			allRenderBounds = renderBoundsList[0];
			foreach (Bounds b in renderBoundsList)
			{
				allRenderBounds.Encapsulate(b);
			}
			float scale = 1.5f;
			float maxDistance = 100;
			// Takes the largest side times 1.5, capped at 100. Bounds of 12 by 3 by 8 give 18, and
			// a side of 80 gives 120, which is capped to 100.
			float calcHoverDis = Mathf.Min(maxDistance, Mathf.Max(allRenderBounds.size.x * scale, Mathf.Max(allRenderBounds.size.y * scale, allRenderBounds.size.z * scale)));
			hoverCenter = allRenderBounds.center;
			camera.transform.LookAt(hoverCenter);
			hoverDistance = calcHoverDis;
			distanceFrom = distanceTo = hoverDistance;
			hoverCenterFrom = hoverCenter;
			
			if (terrain != null)
			{
				TerrainController tc = terrain.GetComponent<TerrainController>();
				tc.Set(hoverCenter, allRenderBounds, entryDoors);
			}
			
			// Sums all layer heights. The centre target is set at half that total and the starting
			// centre at the full total, so the view glides down to mid-height. For example, two
			// layers of 3 give a start y of 6 and a target y of 3.
			float maxHeight = 0;
			foreach (float height in Database.layerHeights)
			{
				maxHeight += height;
			}
			
			Vector3 vfrom = hoverCenter;
			Vector3 vto = hoverCenter;
			vfrom.y = maxHeight;
			vto.y = maxHeight/2;
			hoverCenterTo = vto;
			hoverCenterFrom = vfrom;
			
			// The first-person rig is moved over the building centre in x and z and keeps its own
			// height.
			Vector3 pos1 = firstPersonController.transform.position;
			pos1.x = hoverCenter.x;
			pos1.z = hoverCenter.z;
			firstPersonController.transform.position = pos1;
			if (Database.isTouch == "T" || Database.isTouch == "W")
			{
				firstPersonController.GetComponent<NetFPSInputController>().SetTargetPos(pos1);
			}
			// A stored non-zero position wins. Vector3.zero means no pose was stored, and the
			// largest floor is used instead.
			if (Database.u_cameraPosition != Vector3.zero)
			{
				firstPersonController.transform.position = Database.u_cameraPosition;
				firstPersonController.transform.rotation = Database.u_cameraBodyRotaion;
				firstPersonController.transform.GetComponentInChildren<Camera>().transform.rotation = Database.u_cameraRotaion;
			}
			else
			{
				// Picks the floor with the largest area. The strict comparison keeps the first of
				// equal areas, so areas 12, 20, 20 give index 1.
				if (_floorBounds.Count > 0)
				{
					float maxArear = -1;
					int idx = -1;
					for (int i = 0; i < _floorAreas.Count; i++)
					{
						if (_floorAreas[i] > maxArear)
						{
							maxArear = _floorAreas[i];
							idx = i;
						}
					}
					pos1.x = _floorBounds[idx].center.x;
					pos1.z = _floorBounds[idx].center.z;
					firstPersonController.transform.position = pos1;
					// Stores the chosen position so later code that reads u_cameraPosition sees
					// it.
					Database.u_cameraPosition = pos1;
					
					smc.GetValidFirstPos(_floorBounds[idx]);
				}
			}
			
			Rect renderInScene = HomeTypeCore.Utility.GetRenderInSceneRect(base.camera, allRenderBounds);
             foreach (Model3D model3d in model3ds)
             {
                 // A model takes part in the split-wall pass only when all its staggered lists
                 // exist and their counts match subvs. IsStaggeredSweep reads these lists in
                 // parallel.
                 if (model3d.divideWallsVs == null || 
                     model3d.isSubStaggered == null || 
                     model3d.subStaggeredHeight == null ||
                     model3d.staggeredLines == null ||
                     model3d.isSubStaggered.Count != model3d.subvs.Count || 
                     model3d.subStaggeredHeight.Count != model3d.subvs.Count) {
                     continue;
                 }
                 foreach (List<Vector3> lineVs in model3d.divideWallsVs) {
                     List<Vector3> insertVs = new List<Vector3>();
                     float needHeight = 0f;
                     // Tests each segment of a dividing wall line. A non-zero result adds both
                     // endpoints once, and needHeight keeps the last non-zero result for the whole
                     // line.
                     for (int i = 0; i < lineVs.Count - 1; i++) {
                         float staginfo = Utility.IsStaggeredSweep(lineVs[i], 
                                                  lineVs[i + 1],
						                  model3d.subvs,
						                  model3d.isSubStaggered,
                                          model3d.subStaggeredHeight);
                         if (staginfo != 0) {
                             if (!insertVs.Contains(lineVs[i])) {
                                 insertVs.Add(lineVs[i]);
                             }
                             if (!insertVs.Contains(lineVs[i + 1])) {
                                 insertVs.Add(lineVs[i + 1]);
                             }
                             needHeight = staginfo;
                         }
                     }
                     // The first extra model is an open wall strip whose forced height is
                     // needHeight less Database.lenDeviation.
                     if (insertVs.Count > 0 && needHeight != 0) {
                         Model3D newmodel3d = new Model3D(base.camera, insertVs, -1);
                         newmodel3d.isLoop = false;
                         newmodel3d.forceLayerHeight = needHeight - Database.lenDeviation;
                         newmodel3d.buildLayer = model3d.buildLayer;
                         newmodel3d.SetMaterials(
                             floorMat, innerWallMat, outerWallMat, ceilingMat
                             );
                         newmodel3d.isCeilingBorder = false;
                         newmodel3d.CreateDatas();
                     }
                     // The second extra model is a ceiling border hung at the layer height times
                     // 100 minus needHeight. A layer height of 2.8 and a needHeight of 40 give
                     // 240.
                     if (insertVs.Count > 0 && needHeight != 0) {
                         Model3D newmodel3d = new Model3D(base.camera, insertVs, -1);
                         newmodel3d.isLoop = false;
                         newmodel3d.forceLayerHeight = needHeight - Database.lenDeviation;
                         newmodel3d.buildLayer = model3d.buildLayer;
                         newmodel3d.SetMaterials(
                             floorMat, innerWallMat, outerWallMat, ceilingMat
                             );
                         newmodel3d.isCeilingBorder = true;
                         newmodel3d.hangInTheAirHeight = Database.layerHeights[model3d.buildLayer] * 100f - needHeight;
                         newmodel3d.CreateDatas();
                     }
                 }
             }

             // The batch-load command is built from the polygons and the models, then run two
             // frames later by LoadCommandWait with CompleteHomeCreate as its return info.
             string strCommand = "command=BatchLoad;";
             strCommand += Utility.CreateLoadDWParam(Database.pd.polygons, model3ds);
             StartCoroutine(LoadCommandWait(strCommand, "CompleteHomeCreate"));
             
			smc.Reset(allRenderBounds);
			
			Database.curSelectCameraInfos.Clear();
			// The render-camera preview stays hidden until Update sees a selected render camera.
			renderCamera.gameObject.SetActive(false);

			Database.commHMModifer.StartReplace();
		}

		Utility.AddIntercept(new string[] {"UI_View_Root"}); 
		Database.nguiEventIntercept = false;
		Database.lastViewModeName = ViewModeName.BirdView;
		// The initial switch also sets curCamera, which Update and the render-camera handlers
		// read.
		CameraSwitch(ViewModeName.BirdView);
		
		RenderCameraList();

		// Sets up three undo histories, each initialised with 50 and a type looked up by name.
		SystemUndoBase<StatePackage>.Init(50, Type.GetType("SystemUndo"));
		SystemUndoBase<StatePackageModel>.Init(50, Type.GetType("SystemUndoModel"));
		SystemUndoBase<StatePackageMaterial>.Init(50, Type.GetType("SystemUndoMaterial"));
	}
	
	/// <summary>
	/// Runs a batch-load command at once. It merges the content, parses key/value pairs and stores
	/// info in batchReturnInfo before loading.
	/// </summary>
	public void LoadCommand(string command, string info)
	{
		string newCommand = Utility.MergeContent(command);
		Dictionary<string, List<string>> keyValue = HomeTypeCore.Utility.ParseKeyValueRegex(newCommand);
		Database.batchReturnInfo = info;
		loc.SYNBATCHLOAD(keyValue, true);
	}
	
	/// <summary>
	/// Same work as LoadCommand, but after two end-of-frame waits, so the load starts only after
	/// the frame in which Start built the rooms has finished rendering.
	/// </summary>
	IEnumerator LoadCommandWait(string command, string info)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Debug.LogError(command);
		string newCommand = Utility.MergeContent(command);
		Debug.LogError(newCommand);
		Dictionary<string, List<string>> keyValue = HomeTypeCore.Utility.ParseKeyValueRegex(newCommand);
		Database.batchReturnInfo = info;
		loc.SYNBATCHLOAD(keyValue, true);
	}

	/// <summary>
	/// Snapshots the first-person rig's position, body rotation and camera rotation into Database.
	/// Every CameraSwitch calls it first, so the pose saved is the one the rig held just before the
	/// switch.
	/// </summary>
	void GetFirstCameraInfo()
	{
		Camera c = firstPersonController.transform.GetComponentInChildren<Camera>();
		if (c != null)
		{
			Database.u_cameraPosition = firstPersonController.transform.position;
			Database.u_cameraRotaion = c.transform.rotation;
			Database.u_cameraBodyRotaion = firstPersonController.transform.rotation;
		}
	}

	/// <summary>
	/// Resets everything to a common base: main camera on, first-person rig off, standard panels
	/// shown, undo, net and third-person controllers hidden, snap and list hidden, net animations
	/// cleared. Each case then turns on what its mode needs. The mode is stored before
	/// RenderCameraList runs, because the list is rebuilt only in BirdView and RealityView.
	/// </summary>
	public void CameraSwitch(ViewModeName modeName)
	{
		GetFirstCameraInfo();

		this.GetComponent<Camera>().enabled = true;
		firstPersonController.SetActive(false);
		curCamera = this.GetComponent<Camera>();
		if (Database.isTouch != "T" && Database.isTouch != "W")
		{
			NGUITools.SetActive(nguiBottomPanel, true);
		}
		NGUITools.SetActive(nguiNavigation, true);
		NGUITools.SetActive(nguiLeftPanelController.gameObject, true);
		NGUITools.SetActive(nguiTopmenu, true);
		nguiRenderCameraController.Clear();

		if (nguiTripMoveIcon != null) {
			NGUITools.SetActive(nguiTripMoveIcon, false);
		}
		if (undoContainer != null)
		{
			NGUITools.SetActive(undoContainer, false);
		}
		NGUITools.SetActive(commController.undoContainerMat, false);
		Database.isNoHideOutWall = false;

        if (netController != null)
        {
            netController.gameObject.SetActive(false);
        }
		if (thirdController != null) {
			thirdController.gameObject.SetActive(false);
		}

		NGUITools.SetActive(this.renderCameraList, false);
		NGUITools.SetActive(ObjectSnap, false);

		// PhotonViews are removed on every switch, so shared animation syncing never survives a
		// mode change.
		ClearNetAnimation();

		Bounds bl;
		SelectedObject so;
		ObjectData od;
		switch (modeName)
		{
		// Perspective orbit view with render-camera icons, the storey list for more than one
		// layer, the small map, undo, the render-camera list and object snapping.
		case ViewModeName.BirdView:
			this.GetComponent<Camera>().orthographic = false;
			if (Database.curOpenFileType != OpenFileType.Exist || !Database.hideRenderCameraIcon)
			{
				nguiRenderCameraController.Create(Database.userRenderCameras);
			}
			NGUITools.SetActive(cameraSpace, true);

			if (Database.layerHeights.Count > 1)
			{
				NGUITools.SetActive(storeyList.gameObject, true);
			}
			NGUITools.SetActive(nguiSmallMapFrame, true);
			
			if (undoContainer != null)
			{
				NGUITools.SetActive(undoContainer, true);
			}
			NGUITools.SetActive(renderCameraList, true);

			NGUITools.SetActive(ObjectSnap, true);
			break;
		// Perspective again (after TopView). Seeds every NormalView from/to pair with the current
		// transforms, so easing starts at rest. The camera needs a parent with a renderer, because
		// the parent's renderer bounds are read.
		case ViewModeName.NormalView:
			this.GetComponent<Camera>().orthographic = false;
			bl = this.GetComponent<Camera>().transform.parent.renderer.bounds;
			
			normalTo = this.GetComponent<Camera>().transform.rotation;
			normalFrom = this.GetComponent<Camera>().transform.rotation;
			
			playerTo = this.GetComponent<Camera>().transform.parent.transform.rotation;
			playerFrom = this.GetComponent<Camera>().transform.parent.transform.rotation;
			
			nTo = this.GetComponent<Camera>().transform.parent.transform.position;
			nFrom = this.GetComponent<Camera>().transform.parent.transform.position;
			break;
		// An orthographic camera 50 units above the bounds centre, pitched 90 degrees to look
		// straight down, with size 5. The from/to pairs start equal so nothing moves until input
		// arrives.
		case ViewModeName.TopView:
			this.GetComponent<Camera>().orthographic = true;
			this.GetComponent<Camera>().orthographicSize = 5;
			this.GetComponent<Camera>().transform.position = new Vector3(allRenderBounds.center.x, 50, allRenderBounds.center.z);
			this.GetComponent<Camera>().transform.rotation = Quaternion.Euler(90, 0, 0);
			tto = this.GetComponent<Camera>().transform.position;
			tfrom = this.GetComponent<Camera>().transform.position;

			tsfrom = tsto = this.GetComponent<Camera>().orthographicSize;

			if (Database.curOpenFileType != OpenFileType.Exist || !Database.hideRenderCameraIcon)
			{
				nguiRenderCameraController.Create(Database.userRenderCameras);
			}
			NGUITools.SetActive(cameraSpace, false);
			if (Database.layerHeights.Count > 1)
			{
				NGUITools.SetActive(storeyList.gameObject, true);
			}
			if (undoContainer != null)
			{
				NGUITools.SetActive(undoContainer, true);
			}

			NGUITools.SetActive(ObjectSnap, true);
			break;
		// Acts only when something is selected. It moves the first selection into the ObjectEdit
		// layer, eases the centre to its first sub-part's bounds centre and the distance to twice
		// that part's width, so a part 1.2 wide gives 2.4. With nothing selected, the mode still
		// becomes AloneView.
		case ViewModeName.AloneView:

			this.GetComponent<Camera>().orthographic = false;
			if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
			{
				so = Database.selectedObjects[0];
				od = so.container.GetComponent<ObjectData>();
				if (od != null) {
					od.ModifyLayer(LayerName.ObjectEdit, 0, so.model);
				}
				Database.state.cameraName = CameraName.GOODSEDIT;
				nguiLeftPanelController.SwitchClassAndMaterial("Material");
				nguiLeftPanelController.GetPartList(Database.selectedObjects[0]);
				hoverCenterFrom = hoverCenter;
				hoverCenterTo = Database.selectedObjects[0].subList[0].renderer.bounds.center;
				distanceFrom = hoverDistance;
				distanceTo = Database.selectedObjects[0].subList[0].renderer.bounds.size.x * 2;
				if (Database.isTouch != "T" && Database.isTouch != "W")
				{
					NGUITools.SetActive(nguiBottomPanel, false);
				}
				if (Database.isTouch != "T" && Database.isTouch != "W")
				{
					NGUITools.SetActive(nguiNavigation, false);
				}
				NGUITools.SetActive(cameraSpace, false);
				NGUITools.SetActive(storeyList.gameObject, false);
				NGUITools.SetActive(nguiSmallMapFrame, false);
				NGUITools.SetActive(commController.undoContainerMat, true);
			}
			break;
		// Hands the view to the first-person rig. curCamera becomes its FirstCamera child, and its
		// local rotation is reset so it looks along the body. nguiStoreyList is set to the first
		// entry of storeyList.
		case ViewModeName.TripView:
			this.GetComponent<Camera>().enabled = false;
			firstPersonController.SetActive(true);
			showController.RecoverShow();
			NGUITools.SetActive(nguiLeftPanelController.gameObject, false);
			curCamera = firstPersonController.transform.FindChild("FirstCamera").camera;
			curCamera.transform.localRotation = Quaternion.identity;
			NGUITools.SetActive(cameraSpace, true);
			if (Database.isTouch != "T" && Database.isTouch != "W")
			{
				NGUITools.SetActive(nguiBottomPanel, false);
			}
			if (Database.isTouch != "T" && Database.isTouch != "W")
			{
				NGUITools.SetActive(nguiNavigation, false);
			}
			NGUITools.SetActive(nguiTopmenu, false);
			NGUITools.SetActive(storeyList.gameObject, false);
			NGUITools.SetActive(nguiSmallMapFrame, true);

			nguiStoreyList.value = storeyList.items[0]; break;
		// Perspective orbit view that also keeps outer walls shown. The camera is placed at
		// hoverTo with y at least 0.1, and SetCameraLayer adds the ceiling layer.
		case ViewModeName.RealityView:
			this.GetComponent<Camera>().orthographic = false;
			NGUITools.SetActive(cameraSpace, true);
			if (Database.layerHeights.Count > 1)
			{
				NGUITools.SetActive(storeyList.gameObject, true);
			}
			NGUITools.SetActive(nguiSmallMapFrame, true);
			if (undoContainer != null)
			{
				NGUITools.SetActive(undoContainer, true);
			}
			showController.RecoverShow();
			Database.isNoHideOutWall = true;
			NGUITools.SetActive(renderCameraList, true);
			this.GetComponent<Camera>().transform.position = new Vector3(hoverTo.x, Mathf.Max(0.1f, hoverTo.y), hoverTo.z);
			break;
		// Hands the view to the rig camera and shows the third-person controller. The main camera
		// stays disabled while this mode is active.
		case ViewModeName.ThirdView:
			this.GetComponent<Camera>().enabled = false;
			showController.RecoverShow();
			NGUITools.SetActive(nguiLeftPanelController.gameObject, false);
			curCamera = rigCamera.camera;
			NGUITools.SetActive(cameraSpace, true);
			if (Database.isTouch != "T" && Database.isTouch != "W")
			{
				NGUITools.SetActive(nguiBottomPanel, false);
			}
			if (Database.isTouch != "T" && Database.isTouch != "W")
			{
				NGUITools.SetActive(nguiNavigation, false);
			}
			NGUITools.SetActive(nguiTopmenu, false);
			NGUITools.SetActive(storeyList.gameObject, false);
			NGUITools.SetActive(nguiSmallMapFrame, true);
			if (thirdController != null) {
				thirdController.gameObject.SetActive(true);
			}

			if (Database.isTouch != "T" && Database.isTouch != "W")
			{
				NGUITools.SetActive(cameraSpace, false);
			}
			nguiStoreyList.value = storeyList.items[0];
			break;
		// Opens all doors and windows now. The rest of the setup waits a second in SetNetView,
		// which is started by name.
		case ViewModeName.NetView:
			nguiViewEventManager.OpenAllDoorWindow();
			StartCoroutine("SetNetView");
			break;
		}
		// Stored only after the case has run. SetCameraLayer, SetMirrorReflectLayer and
		// RenderCameraList all read the new mode or camera.
		Database.state.curViewMode = modeName;
		Debug.LogError(Database.state.curViewMode);
		SetCameraLayer(modeName);
		viewPopList.Close();
		SetMirrorReflectLayer(curCamera);
		RenderCameraList();
	}

	/// <summary>
	/// Same setup as ThirdView but shows the net controller instead. The loading indicator is
	/// raised before the one-second wait and cleared after it.
	/// </summary>
	IEnumerator SetNetView()
	{
		Database.commLoading.OnChange(1, " ");
		yield return new WaitForSeconds(1);
		this.GetComponent<Camera>().enabled = false;
		showController.RecoverShow();
		NGUITools.SetActive(nguiLeftPanelController.gameObject, false);
		curCamera = rigCamera.camera;
		NGUITools.SetActive(cameraSpace, true);
		if (Database.isTouch != "T" && Database.isTouch != "W")
		{
			NGUITools.SetActive(nguiBottomPanel, false);
		}
		if (Database.isTouch != "T" && Database.isTouch != "W")
		{
			NGUITools.SetActive(nguiNavigation, false);
		}
		NGUITools.SetActive(nguiTopmenu, false);
		NGUITools.SetActive(storeyList.gameObject, false);
		NGUITools.SetActive(nguiSmallMapFrame, true);
		if (netController != null) {
			netController.gameObject.SetActive(true);
		}

		NGUITools.SetActive(cameraSpace, false);
		nguiStoreyList.value = storeyList.items[0];

		Database.commLoading.OnChange(1, string.Empty);
	}

	/// <summary>
	/// For each animated goods object, every child that holds a sub named in conchData.subs with an
	/// Animation gets a PhotonView. The view observes that sub, has a freshly allocated id, and is
	/// mapped as child netmd5 to id string. Each netmd5 may appear only once, because
	/// Dictionary.Add throws on a repeated key.
	/// </summary>
	public Dictionary<string, string> SetNetAnimation()
	{
		Debug.LogError("SetNetAnimationSetNetAnimationSetNetAnimation");
		Dictionary<string, string> dict = new Dictionary<string, string>();
		object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), LayerMask.NameToLayer(LayerName.Goods.ToString()));
		foreach (GameObject obj in objs)
		{
			ObjectData od = obj.GetComponent<ObjectData>();
			if (od != null && od.lp != null && od.isAnimation && od.conchData != null && od.conchData.subs != null)
			{
				foreach (Transform child in obj.transform)
				{
					foreach (string subs in od.conchData.subs)
					{
						Transform trans = child.Find(subs);
						if (trans != null && trans.GetComponent<Animation>() != null) 
						{
							PhotonView v = NGUITools.AddMissingComponent<PhotonView>(child.gameObject);
							v.observed = trans;
							v.viewID = PhotonNetwork.AllocateViewID();
							v.synchronization = ViewSynchronization.Unreliable;
							v.onSerializeTransformOption = OnSerializeTransform.PositionAndRotation;
							dict.Add(child.GetComponent<ModelData>().netmd5, v.viewID.ToString());
						}
					}
				}
			}
		}
		return dict;
	}

	/// <summary>
	/// Applies a map made by the other SetNetAnimation, so matching children share the same view
	/// ids. Children whose netmd5 is absent are skipped, and int.Parse throws on a non-numeric id.
	/// </summary>
	public void SetNetAnimation(Dictionary<string, string> datas)
	{
		object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), LayerMask.NameToLayer(LayerName.Goods.ToString()));
		foreach (GameObject obj in objs)
		{
			ObjectData od = obj.GetComponent<ObjectData>();
			if (od != null && od.lp != null && od.isAnimation && od.conchData != null && od.conchData.subs != null)
			{
				foreach (Transform child in obj.transform)
				{
					foreach (string subs in od.conchData.subs)
					{
						Transform trans = child.Find(subs);
						if (trans != null && trans.GetComponent<Animation>() != null) 
						{
							string key = child.GetComponent<ModelData>().netmd5;
							if (datas.ContainsKey(key))
							{
								PhotonView v = NGUITools.AddMissingComponent<PhotonView>(child.gameObject);
								v.observed = trans;
								v.viewID = int.Parse(datas[key]);
								v.synchronization = ViewSynchronization.Unreliable;
								v.onSerializeTransformOption = OnSerializeTransform.PositionAndRotation;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks the same animated goods as SetNetAnimation and removes the PhotonView from each child
	/// that holds a named sub. DestroyImmediate removes it within the current CameraSwitch call.
	/// </summary>
	public void ClearNetAnimation()
	{
		object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), LayerMask.NameToLayer(LayerName.Goods.ToString()));
		foreach (GameObject obj in objs)
		{
			ObjectData od = obj.GetComponent<ObjectData>();
			if (od != null && od.lp != null && od.isAnimation && od.conchData != null && od.conchData.subs != null)
			{
				foreach (Transform child in obj.transform)
				{
					foreach (string subs in od.conchData.subs)
					{
						Transform trans = child.Find(subs);
						if (trans != null && child.GetComponent<PhotonView>() != null) 
						{
							DestroyImmediate(child.GetComponent<PhotonView>());
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// AloneView renders only the ObjectEdit and UI layers. Other modes render seven scene layers,
	/// and RealityView adds Ceiling. Adding the shifted bits works as OR only because each layer
	/// name maps to a different bit.
	/// </summary>
	void SetCameraLayer(ViewModeName modeName)
	{
		if (modeName == ViewModeName.AloneView)
		{
			camera.cullingMask = (1 << LayerMask.NameToLayer(LayerName.ObjectEdit.ToString())) + (1 << LayerMask.NameToLayer(LayerName.UI.ToString()));
		}
		else
		{
			camera.cullingMask = (1 << LayerMask.NameToLayer(LayerName.Default.ToString()))
			+ (1 << LayerMask.NameToLayer(LayerName.Goods.ToString()))
			+ (1 << LayerMask.NameToLayer(LayerName.Default2.ToString()))
			+ (1 << LayerMask.NameToLayer(LayerName.UI.ToString()))
			+ (1 << LayerMask.NameToLayer(LayerName.ModelCollider.ToString()))
			+ (1 << LayerMask.NameToLayer(LayerName.Wallpaper.ToString()))
			+ (1 << LayerMask.NameToLayer(LayerName.Floor.ToString()));
		}
		if (modeName == ViewModeName.RealityView)
		{
			camera.cullingMask += (1 << ((int)LayerMask.NameToLayer(LayerName.Ceiling.ToString())));
		}
	}
	
	/// <summary>
	/// Copies the active camera's culling mask into each mirror's reflect layers, so mirrors show
	/// the same layers as the view. In AloneView they show only the edited object and UI.
	/// </summary>
	void SetMirrorReflectLayer(Camera camera)
	{
		object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), LayerMask.NameToLayer(LayerName.Mirror.ToString()));
		foreach (GameObject obj in objs)
		{
			ObjectData od = obj.GetComponent<ObjectData>();
			if (od != null && od.lp != null && od.isMirror && od.conchData != null && od.conchData.subs != null)
			{
				foreach (Transform child in obj.transform)
				{
					foreach (string subs in od.conchData.subs)
					{
						Transform trans = child.Find(subs);
						if (trans != null && trans.GetComponent<MirrorReflection>() != null) 
						{
							trans.GetComponent<MirrorReflection>().m_ReflectLayers = camera.cullingMask;
						}
					}
				}
			}
		}
	}

    

    /// <summary>
    /// In the T and W modes, Update only positions icons and triggers animations from a ray, then
    /// returns. None of the mouse and key handling below runs. Elsewhere, Update stops while a
    /// popup or NGUI intercept is active, runs RightClick and then the handler for the current
    /// mode.
    /// </summary>
    void Update () {
		UpdateOutline();

		if (Database.isTouch == "T" || Database.isTouch == "W")
		{
			nguiRenderCameraController.SetPosition(Database.userRenderCameras);
			nguiRenderCameraController.SetEye();
			if (Database.state.curViewMode == ViewModeName.ThirdView)
			{
				PlayAnim(NetHitRay());
			}
			else
			{
				PlayAnim(HitRay());
			}

			return;
		}
		
		if (Database.isScreenWindowPop)
		{
			return;
		}
		
		if (Database.nguiEventIntercept)
		{
			return;
		}
		RightClick();
		Vector3 mousePosition = Input.mousePosition;
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			HandleBirdView(mousePosition);
			break;
		case ViewModeName.NormalView:
			HandleNormalView(mousePosition);
			break;
		case ViewModeName.TopView:
			HandleTopView(mousePosition);
			break;
		case ViewModeName.AloneView:
			HandleBirdView(mousePosition);
			break;
		case ViewModeName.TripView:
			HandleTripView(mousePosition);
			break;
		case ViewModeName.RealityView:
			HandleRealityView(mousePosition);
			break;
		case ViewModeName.ThirdView:
			HandleThirdView(mousePosition);
			break;
		case ViewModeName.NetView:
			HandleNetView(mousePosition);
			break;
		}
		
		// The render preview and frame are shown only when render cameras exist, at least one is
		// selected and no popup is open.
		if (Database.isScreenWindowPop || Database.userRenderCameras.Count == 0 || Database.curSelectCameraInfos.Count == 0)
		{
			renderCamera.gameObject.SetActive(false);
			NGUITools.SetActive(renderCameraFrame, false);
		}
		else if (Database.curSelectCameraInfos.Count > 0)
		{
			renderCamera.gameObject.SetActive(true);
			NGUITools.SetActive(renderCameraFrame, true);
		}
		
		// Awake sets this flag outside the T and W modes, so the P and Delete handling below runs
		// only if the flag has been cleared since.
		if (Database.hideCameraIcons)
		{
			return;
		}
		
		// P captures curCamera as a render camera with a target 2 units ahead. BirdView stores
		// hoverCenterTo as its centre. TripView uses the midpoint to a ray hit, so a hit 6 units
		// ahead gives 3, or a point 5 units ahead when nothing is hit.
		if (Input.GetKeyUp(KeyCode.P))
		{			
			if (!Database.isScreenWindowPop)
			{
				if (Database.state.curViewMode == ViewModeName.BirdView || Database.state.curViewMode == ViewModeName.TripView)
				{
					Database.userInfo.isSaved = false;
					CameraInfo info = new CameraInfo();
					info.position = curCamera.transform.position;
					info.rotation = curCamera.transform.rotation;
					info.fov = curCamera.fieldOfView;
					info.isOrtho = curCamera.isOrthoGraphic;
					
					info.targetPosition = curCamera.transform.position + curCamera.transform.forward * 2;
					info.hoverCenter = Vector3.zero;
					if (Database.state.curViewMode == ViewModeName.BirdView)
					{
						info.hoverCenter = hoverCenterTo;
					}
					else if (Database.state.curViewMode == ViewModeName.TripView)
					{
						Ray ray = new Ray(info.position, curCamera.transform.forward);
						RaycastHit hit;
						if (Physics.Raycast(ray, out hit))
						{
							info.hoverCenter = (hit.point + curCamera.transform.position)/2;
							this.enabled = true;
						} else {
							info.hoverCenter = ray.GetPoint(5);
						}
					}
					Debug.Log(info.hoverCenter);

					// With a selection, the last selected index is used: holding Insert inserts
					// before it when under limitRender, otherwise the entry is replaced without a
					// limit check since the count is unchanged. Without a selection, the camera is
					// appended when under the limit. For a selection of 1 and 3, index 3 is used.
					bool changelist = false;
					int type = 0;
					if (Database.curSelectCameraInfos.Count > 0)
					{
						int index = Database.curSelectCameraInfos.Count;
						if (Input.GetKey(KeyCode.Insert))
						{
							if (Database.userRenderCameras.Count < Database.limitRender)
							{
								Database.userRenderCameras.Insert(Database.curSelectCameraInfos[index - 1], info);
								changelist = true;
								type = 1;
							}
						}
						else
						{
							Database.userRenderCameras[Database.curSelectCameraInfos[index - 1]] = info;
							changelist = true;
							type = 2;
						}
					}
					else
					{
						if (Database.userRenderCameras.Count < Database.limitRender)
						{
							Database.userRenderCameras.Add(info);
							changelist = true;
							type = 3;
						}
					}
					if (changelist)
					{
						nguiRenderCameraController.Create(Database.userRenderCameras);
					}
					if (changelist)
					{
						string sweepinfo = string.Empty;
						switch (type)
						{
							case 1:
								sweepinfo = "插入相机";		
								break;
							case 2:
								sweepinfo = "重置相机";		
								break;
							case 3:
								sweepinfo = "创建相机";		
								break;
						}
						if (sweepinfo != string.Empty)
						{
							commController.SetSweepInfo(sweepinfo);
						}
					}
					RenderCameraList();
				}
			}
		}

		// Entries are collected first and removed by reference afterwards. Removing by index would
		// shift later entries, so deleting 0 and then 2 would hit the wrong camera.
		if (Database.curSelectCameraInfos.Count > 0 && Input.GetKeyUp(KeyCode.Delete))
		{
			Database.userInfo.isSaved = false;
			List<CameraInfo> deleteInfos = new List<CameraInfo>();
			foreach (int i in Database.curSelectCameraInfos)
			{
				deleteInfos.Add(Database.userRenderCameras[i]);
			}
			foreach (CameraInfo info in deleteInfos)
			{
				Database.userRenderCameras.Remove(info);
			}
			Database.curSelectCameraInfos.Clear();
			nguiRenderCameraController.Create(Database.userRenderCameras);
			commController.SetSweepInfo("删除相机");
			RenderCameraList();
		}
		nguiRenderCameraController.SetPosition(Database.userRenderCameras);
		nguiRenderCameraController.SetEye();
	}
	
	/// <summary>
	/// Casts through the viewport centre up to 1000 units against the Goods, ModelCollider and
	/// ObjectEdit layers. A hit counts only if the surface faces the ray within eventAngle and lies
	/// closer than eventDistance. A head-on hit has an angle of 0.
	/// </summary>
	Collider HitRay()
	{
		Ray ray = curCamera.ViewportPointToRay(Vector3.one * 0.5f);
		RaycastHit hit;
		int model3dLayer = LayerMask.NameToLayer(LayerName.Goods.ToString());
		int model3dColliderLayer = LayerMask.NameToLayer(LayerName.ModelCollider.ToString());
		int objectEditLayer = LayerMask.NameToLayer(LayerName.ObjectEdit.ToString());
		
		if (Physics.Raycast(ray, out hit, 1000, (1 << model3dLayer) + (1 << model3dColliderLayer) + (1 << objectEditLayer)))
		{
			float angle = Vector3.Angle(hit.normal, -(ray.direction));
			if (angle < Database.eventAngle && hit.distance < Database.eventDistance)
			{
				return hit.collider;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same test as HitRay, but the ray starts 1.5 units above the third-person character and
	/// follows its forward direction. It returns null when there is no character.
	/// </summary>
	Collider NetHitRay()
	{
		if (thirdPersonController != null)
		{
			Vector3 position = thirdPersonController.transform.position + Vector3.up * 1.5f;
			Ray ray = new Ray(position, thirdPersonController.transform.forward);
			RaycastHit hit;
			int model3dLayer = LayerMask.NameToLayer(LayerName.Goods.ToString());
			int model3dColliderLayer = LayerMask.NameToLayer(LayerName.ModelCollider.ToString());
			int objectEditLayer = LayerMask.NameToLayer(LayerName.ObjectEdit.ToString());
			
			if (Physics.Raycast(ray, out hit, 1000, (1 << model3dLayer) + (1 << model3dColliderLayer) + (1 << objectEditLayer)))
			{
				float angle = Vector3.Angle(hit.normal, -(ray.direction));
				if (angle < Database.eventAngle && hit.distance < Database.eventDistance)
				{
					return hit.collider;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Runs after Update has set new targets and eases the camera toward them. TripView, ThirdView
	/// and NetView have no case, so this camera is not moved in those modes.
	/// </summary>
	void LateUpdate()
	{
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			HandleBirdView();
			break;
		case ViewModeName.NormalView:
			HandleNormalView();
			break;
		case ViewModeName.TopView:
			HandleTopView();
			break;
		case ViewModeName.AloneView:
			HandleBirdView();
			break;
		case ViewModeName.RealityView:
			HandleRealityView();
			break;		
		}
	}
	
	/// <summary>
	/// BirdView only: moves the target centre 0.5 units against the camera's right axis. The other
	/// modes do nothing.
	/// </summary>
	public void OnKeyA()
	{
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			Vector3 newVec = hoverCenter - this.GetComponent<Camera>().transform.right * 0.5f;
			hoverCenterFrom = hoverCenter;
			hoverCenterTo = newVec;
			break;
		case ViewModeName.NormalView:
			
			break;
		case ViewModeName.TopView:
			
			break;
		case ViewModeName.AloneView:
			
			break;		
		}
	}
	
	/// <summary>
	/// BirdView only: targets one unit more orbit radius, with no upper clamp here.
	/// </summary>
	public void OnKeyS()
	{
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			distanceFrom = hoverDistance;
			distanceTo = hoverDistance + 1;
			break;
		case ViewModeName.NormalView:
			
			break;
		case ViewModeName.TopView:
			
			break;
		case ViewModeName.AloneView:
			
			break;
		}
	}
	
	/// <summary>
	/// BirdView only: moves the target centre 0.5 units along the camera's right axis.
	/// </summary>
	public void OnKeyD()
	{
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			Vector3 newVec = hoverCenter + this.GetComponent<Camera>().transform.right * 0.5f;
			hoverCenterFrom = hoverCenter;
			hoverCenterTo = newVec;
			break;
		case ViewModeName.NormalView:
			
			break;
		case ViewModeName.TopView:
			
			break;
		case ViewModeName.AloneView:
			
			break;		
		}
	}
	
	/// <summary>
	/// BirdView only: targets one unit less orbit radius. Nothing here stops it from going below
	/// zero.
	/// </summary>
	public void OnKeyW()
	{
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			distanceFrom = hoverDistance;
			distanceTo = hoverDistance - 1;
			break;
		case ViewModeName.NormalView:
			
			break;
		case ViewModeName.TopView:
			
			break;
		case ViewModeName.AloneView:
			
			break;		
		}
	}
	
	/// <summary>
	/// BirdView only: sets the orbit target 20 units along the camera's local negative x. Because
	/// the radius stays hoverDistance, the camera swings around the centre.
	/// </summary>
	public void OnKeyQ()
	{
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			hoverFrom = this.GetComponent<Camera>().transform.position;
			hoverTo = this.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint(new Vector3(-1, 0, 0) * 20);
			break;
		case ViewModeName.NormalView:
			
			break;
		case ViewModeName.TopView:
			
			break;
		case ViewModeName.AloneView:
			
			break;		
		}
	}
	
	public void OnKeyE()
	{
		switch (Database.state.curViewMode)
		{
		case ViewModeName.BirdView:
			hoverFrom = this.GetComponent<Camera>().transform.position;
			hoverTo = this.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint(new Vector3(1, 0, 0) * 20);
			break;
		case ViewModeName.NormalView:
			
			break;
		case ViewModeName.TopView:
			
			break;
		case ViewModeName.AloneView:
			
			break;		
		}
	}
	
	/// <summary>
	/// Middle-button pan state: the mouse position and centre captured on press, so the drag offset
	/// is always measured from the press.
	/// </summary>
	bool startPan;
	Vector3 startPanPos;
	Vector3 hoverCenterInit;
	/// <summary>
	/// Right-drag orbits by moving hoverTo in camera space. Scroll changes the radius by one step
	/// plus its logarithm, clamped to 0.5 to 20: at radius 10, scrolling up gives 9 − ln 9 ≈ 6.8
	/// and scrolling down gives 11 + ln 11 ≈ 13.4. Arrow keys nudge selected objects through
	/// sendManager, or else zoom and pan by one unit.
	/// </summary>
	void HandleBirdView(Vector3 mousePosition)
	{
		if (Input.GetMouseButton(1))
		{
			float mouseX = Input.GetAxis("Mouse X") * 2;
			float mouseY = Input.GetAxis("Mouse Y") * 2;
			hoverFrom = this.GetComponent<Camera>().transform.position;
			hoverTo = this.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint(new Vector3(-mouseX, -mouseY, 0) * 20);
		}
		if (Input.GetAxis("Mouse ScrollWheel") != 0) {
			float normalizedScale = Mathf.Sign(Input.GetAxis("Mouse ScrollWheel"));
			distanceFrom = hoverDistance;
			distanceTo = distanceFrom - 1 * normalizedScale;
			distanceTo = distanceTo - Mathf.Log(Mathf.Max(distanceTo, 1f)) * normalizedScale;
			distanceTo = Mathf.Max(0.5f, Mathf.Min(distanceTo, 20));
		}
		else if (Input.GetAxis("Vertical") != 0) {
			if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
			{
				sendManager.SendSigna(this, new Vector3(0, 0, Input.GetAxis("Vertical")));
			}
			else
			{
				float normalizedScale = Mathf.Sign(Input.GetAxis("Vertical"));
				distanceFrom = hoverDistance;
				distanceTo = Mathf.Max(0.5f, Mathf.Min(distanceFrom - 1 * normalizedScale, 20));
			}
		}
		if (Input.GetAxis("Horizontal") != 0) {
			if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
			{
				sendManager.SendSigna(this, new Vector3(Input.GetAxis("Horizontal"), 0, 0));
			}
			else
			{
				float normalScale = -Mathf.Sign(Input.GetAxis("Horizontal"));
				Vector3 newVec = hoverCenter - this.GetComponent<Camera>().transform.right * normalScale;
				hoverCenterFrom = hoverCenter;
				hoverCenterTo = newVec;
			}
		}
		if (Input.GetAxis("QE") != 0)
		{
			float horizontalValue = Input.GetAxis("QE");
			hoverFrom = this.GetComponent<Camera>().transform.position;
			hoverTo = this.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint(new Vector3(horizontalValue, 0, 0) * 20);
		}
		if (Input.GetAxis("ZC") != 0)
		{
			float zcValue = Input.GetAxis("ZC");
			// Z/C axis changes the field of view, clamped between 10 and 140 degrees.
			float fieldOfViewValue = Mathf.Clamp(curCamera.fov + zcValue, 10f, 140f);
			curCamera.fov = fieldOfViewValue;
		}

		if (Input.GetMouseButtonDown(2))
		{
			startPanPos = mousePosition;
			hoverCenterInit = hoverCenter;
		}
		// Middle-drag subtracts the screen offset times 0.01 from the centre captured on press, in
		// world axes. A 100-pixel drag right moves the centre target 1 unit along negative world
		// x.
		if (Input.GetMouseButton(2))
		{
			Vector3 offset = (mousePosition - startPanPos) * 0.01f;
			Vector3 center = hoverCenterInit;
			center -= offset;
			hoverCenterTo = center;
		}
		// A right click shorter than 0.3 seconds closes the rotation and scale widgets and the
		// view popup. It shares the last timestamp with RightClick.
		if (Input.GetMouseButtonDown(1))
		{
			last = Time.time;
		}
		if (Input.GetMouseButtonUp(1))
		{
			if (Time.time - last < 0.3f)
			{
				NGUITools.SetActive(nguiRotationScale, false);
				NGUITools.SetActive(nguiScaleScale, false);
				viewPopList.Close();
			}
		}
		
		// Mirrors all six key states onto their on-screen buttons.
		DetectKeyState(6);
		
		PlayAnim(HitRay());
	}
	
	/// <summary>
	/// Same input handling as HandleBirdView, except that arrow keys always move the camera and
	/// never nudge selected objects.
	/// </summary>
	void HandleRealityView(Vector3 mousePosition)
	{
		if (Input.GetMouseButton(1))
		{
			float mouseX = Input.GetAxis("Mouse X") * 2;
			float mouseY = Input.GetAxis("Mouse Y") * 2;
			hoverFrom = this.GetComponent<Camera>().transform.position;
			hoverTo = this.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint(new Vector3(-mouseX, -mouseY, 0) * 20);
		}
		if (Input.GetAxis("Mouse ScrollWheel") != 0) {
			float normalizedScale = Mathf.Sign(Input.GetAxis("Mouse ScrollWheel"));
			distanceFrom = hoverDistance;
			distanceTo = distanceFrom - 1 * normalizedScale;

			distanceTo = distanceTo - Mathf.Log(Mathf.Max(distanceTo, 1f)) * normalizedScale;
			distanceTo = Mathf.Max(0.5f, Mathf.Min(distanceTo, 20));
		}
		else if (Input.GetAxis("Vertical") != 0) {
			float normalizedScale = Mathf.Sign(Input.GetAxis("Vertical"));
			distanceFrom = hoverDistance;
			distanceTo = Mathf.Max(0.5f, Mathf.Min(distanceFrom - 1 * normalizedScale, 20));
		}
		if (Input.GetAxis("Horizontal") != 0) {
			float normalScale = -Mathf.Sign(Input.GetAxis("Horizontal"));
			Vector3 newVec = hoverCenter - this.GetComponent<Camera>().transform.right * normalScale;
			hoverCenterFrom = hoverCenter;
			hoverCenterTo = newVec;
		}
		
		if (Input.GetAxis("QE") != 0)
		{
			float horizontalValue = Input.GetAxis("QE");
			hoverFrom = this.GetComponent<Camera>().transform.position;
			hoverTo = this.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint(new Vector3(horizontalValue, 0, 0) * 20);
		}
		
		if (Input.GetAxis("ZC") != 0)
		{
			float zcValue = Input.GetAxis("ZC");
			float fieldOfViewValue = Mathf.Clamp(curCamera.fov + zcValue, 10f, 140f);
			curCamera.fov = fieldOfViewValue;
		}

		if (Input.GetMouseButtonDown(2))
		{
			startPanPos = mousePosition;
			hoverCenterInit = hoverCenter;
		}
		if (Input.GetMouseButton(2))
		{
			Vector3 offset = (mousePosition - startPanPos) * 0.01f;
			Vector3 center = hoverCenterInit;
			center -= offset;
			hoverCenterTo = center;
		}

		if (Input.GetMouseButtonDown(1))
		{
			last = Time.time;
		}
		if (Input.GetMouseButtonUp(1))
		{
			if (Time.time - last < 0.3f)
			{
				NGUITools.SetActive(nguiRotationScale, false);
				NGUITools.SetActive(nguiScaleScale, false);
				viewPopList.Close();
			}
		}

		DetectKeyState(6);
		
		PlayAnim(HitRay());
	}

	/// <summary>
	/// Escape leaves the shared view for BirdView. Otherwise it only triggers animations from the
	/// character's forward ray.
	/// </summary>
	void HandleNetView(Vector3 mousePosition)
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			CameraSwitch(ViewModeName.BirdView);
		}

		PlayAnim(NetHitRay());
	}

	/// <summary>
	/// Escape or Q returns to BirdView. Animations are triggered from the character's forward ray.
	/// </summary>
	void HandleThirdView(Vector3 mousePosition)
	{
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Q))
		{
			CameraSwitch(ViewModeName.BirdView);
		}

		PlayAnim(NetHitRay());
	}

	/// <summary>
	/// Touch orbit scales the drag by the current radius, so the same drag swings further when
	/// zoomed out. A delta x of 0.1 at radius 10 gives 0.3, times 20, or 6 units of target offset.
	/// </summary>
	public void TouchHandleBirdView(Vector3 delta)
	{
		float mouseX = delta.x * hoverDistance * 0.3f;
		float mouseY = delta.y * hoverDistance * 0.3f;
		hoverFrom = this.GetComponent<Camera>().transform.position;
		hoverTo = this.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint(new Vector3(-mouseX, -mouseY, 0) * 20);
	}

	/// <summary>
	/// Touch zoom uses only the sign of scale, with the same log step and clamp as the scroll
	/// wheel.
	/// </summary>
	public void TouchHandleBirdViewScale(float scale)
	{
		float normalizedScale = Mathf.Sign(scale);
		distanceFrom = hoverDistance;
		distanceTo = distanceFrom - 1 * normalizedScale;
		distanceTo = distanceTo - Mathf.Log(Mathf.Max(distanceTo, 1f)) * normalizedScale;
		distanceTo = Mathf.Max(0.5f, Mathf.Min(distanceTo, 20));
	}

	/// <summary>
	/// Touch pan in TopView moves the position target opposite to the drag. A delta of (0.1, 0.2)
	/// gives −1 in x and −2 in z.
	/// </summary>
	public void TouchHandleTopView(Vector3 delta)
	{
		float xx = delta.x;
		float zz = delta.y;
		tto = this.GetComponent<Camera>().transform.position - new Vector3(xx, 0, zz) * 10;
	}

	/// <summary>
	/// A positive scale shrinks the orthographic size, clamped to 0.1 to 20. Size 5 with scale 0.02
	/// gives 4.
	/// </summary>
	public void TouchHandleTopviewScale(float scale)
	{
		tsto = base.camera.orthographicSize - scale * 50;
		tsto = Mathf.Max(0.1f, Mathf.Min(tsto, 20));
	}
	
	/// <summary>
	/// Sets a button to state 1 on key down and to 0 on key up. len must not exceed 6, the length
	/// of both arrays.
	/// </summary>
	void DetectKeyState(int len)
	{
		for (int i = 0; i < len; i++)
		{
			if (Input.GetKeyDown(keycodes[i]))
			{
				buttons[i].SetState(1);
			}
			
			if (Input.GetKeyUp(keycodes[i]))
			{
				buttons[i].SetState(0);
			}
		}
	}
	
	float last;
	float rotationY;
	/// <summary>
	/// Runs every non-touch Update. A right click shorter than 0.3 seconds closes the widgets,
	/// clears the render-camera selection and resets the render-camera controller.
	/// </summary>
	void RightClick()
	{
		if (Input.GetMouseButtonDown(1))
		{
			last = Time.time;
		}
		if (Input.GetMouseButtonUp(1))
		{
			if (Time.time - last < 0.3f)
			{
				NGUITools.SetActive(nguiRotationScale, false);
				NGUITools.SetActive(nguiScaleScale, false);
				Database.curSelectCameraInfos.Clear();
				nguiRenderCameraController.Reset();
			}
		}
	}


	/// <summary>
	/// Right-drag builds yaw for the parent and pitch for the camera from their current rotations.
	/// WS and AD move the parent within the horizontal plane, and positive WS moves it opposite to
	/// its forward. Scrolling up moves it forward by 5 times the scroll amount. Zeroing y without
	/// renormalising shortens steps when the parent is tilted.
	/// </summary>
	void HandleNormalView(Vector3 mousePosition)
	{
		if (Input.GetMouseButton(1))
		{

			float mouseX = Input.GetAxis("Mouse X") ;
			float mouseY = Input.GetAxis("Mouse Y") ;

			playerTo = Quaternion.Euler(0, -mouseX * 20, 0) * base.camera.transform.parent.rotation;
			normalTo = Quaternion.Euler(mouseY * 20, 0, 0) * base.camera.transform.localRotation;
		}
		if (Input.GetAxis("AD") != 0 || Input.GetAxis("WS") != 0 || Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			Vector3 normalF = -this.GetComponent<Camera>().transform.parent.forward;
			normalF.y = 0;
			Vector3 normalR = this.GetComponent<Camera>().transform.parent.right;
			normalR.y = 0;
			nTo = this.GetComponent<Camera>().transform.parent.position + normalF * Input.GetAxis("WS") * 0.5f + normalR * Input.GetAxis("AD") * 0.5f - normalF * Input.GetAxis("Mouse ScrollWheel") * 5f;
			
		}

		PlayAnim(HitRay());
	}

	/// <summary>
	/// Escape or a right-button release returns to BirdView, recording ThirdView as the last mode
	/// first. Scrolling changes the field of view within 30 to 100.
	/// </summary>
	void HandleTripView(Vector3 mousePosition)
	{
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetMouseButtonUp(1))
		{
			Database.lastViewModeName = ViewModeName.ThirdView;
			CameraSwitch(ViewModeName.BirdView);
		}
		
		if (Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			float yy = Mathf.Clamp(curCamera.fieldOfView + Input.GetAxis("Mouse ScrollWheel"), 30, 100);
			curCamera.fieldOfView = yy;
		}

		PlayAnim(HitRay());
	}

	/// <summary>
	/// Pinching subtracts ten times the scale from the field of view. A field of view of 60 with
	/// scale 0.5 gives 55, clamped to 30 to 100.
	/// </summary>
	public void TouchHandleTripViewScale(float scale)
	{
		float yy = Mathf.Clamp(curCamera.fieldOfView - scale * 10, 30, 100);
		curCamera.fieldOfView = yy;
	}

	/// <summary>
	/// Touch version of the P capture. It is also blocked for Exist files when notEditRenderCamera
	/// is set, and it sets no hoverCenter, leaving CameraInfo's own value. The list is rebuilt even
	/// when nothing changed.
	/// </summary>
	public void TouchAddRenderCamera()
	{
		if (Database.curOpenFileType != OpenFileType.Exist || !Database.notEditRenderCamera)
		{
			if (!Database.isScreenWindowPop)
			{
				if (Database.state.curViewMode == ViewModeName.BirdView || Database.state.curViewMode == ViewModeName.TripView)
				{
					Database.userInfo.isSaved = false;
					CameraInfo info = new CameraInfo();
					info.position = curCamera.transform.position;
					Debug.Log(curCamera + ";" + info.position);
					info.rotation = curCamera.transform.rotation;
					info.fov = curCamera.fieldOfView;
					info.isOrtho = curCamera.isOrthoGraphic;
				
					info.targetPosition = curCamera.transform.position + curCamera.transform.forward * 2;
				
					bool changelist = false;
					int type = 0;
					if (Database.curSelectCameraInfos.Count > 0)
					{
						int index = Database.curSelectCameraInfos.Count;
						if (Input.GetKey(KeyCode.Insert))
						{
							if (Database.userRenderCameras.Count < Database.limitRender)
							{
								Database.userRenderCameras.Insert(Database.curSelectCameraInfos[index - 1], info);
								changelist = true;
								type = 1;
							}
						}
						else
						{
							Database.userRenderCameras[Database.curSelectCameraInfos[index - 1]] = info;
							changelist = true;
							type = 2;
						}
					}
					else
					{
						if (Database.userRenderCameras.Count < Database.limitRender)
						{
							Database.userRenderCameras.Add(info);
							changelist = true;
							type = 3;
						}
					}
					if (changelist)
					{
						nguiRenderCameraController.Create(Database.userRenderCameras);
					}
					if (changelist)
					{
						string sweepinfo = string.Empty;
						switch (type)
						{
						case 1:
							sweepinfo = "插入相机";		
							break;
						case 2:
							sweepinfo = "重置相机";		
							break;
						case 3:
							sweepinfo = "创建相机";		
							break;
						}
						if (sweepinfo != string.Empty)
						{
							commController.SetSweepInfo(sweepinfo);
						}
					}
				}
			}
		}
		RenderCameraList();
	}
	
	/// <summary>
	/// Touch version of Delete with the same removal by reference. It is blocked for Exist files
	/// when notEditRenderCamera is set.
	/// </summary>
	public void TouchDeleteRenderCamera()
	{
		if (Database.curOpenFileType != OpenFileType.Exist || !Database.notEditRenderCamera)
		{
			if (Database.curSelectCameraInfos.Count > 0)
			{
				Database.userInfo.isSaved = false;
				List<CameraInfo> deleteInfos = new List<CameraInfo>();
				foreach (int i in Database.curSelectCameraInfos)
				{
					deleteInfos.Add(Database.userRenderCameras[i]);
				}
				foreach (CameraInfo info in deleteInfos)
				{
					Database.userRenderCameras.Remove(info);
				}
				Database.curSelectCameraInfos.Clear();
				nguiRenderCameraController.Create(Database.userRenderCameras);
				commController.SetSweepInfo("删除相机");
			}
		}
		RenderCameraList();
	}

	/// <summary>
	/// Rebuilds the icon list only in BirdView and RealityView. Each item's name is its zero-based
	/// index and its label is one-based, so item "2" shows 3.
	/// </summary>
	void RenderCameraList()
	{
		if (renderCameraListContainer == null)
			return;
		if (Database.state.curViewMode == ViewModeName.BirdView || Database.state.curViewMode == ViewModeName.RealityView)
		{
			ClearRenderCameraList();
			for (int i = 0; i < Database.userRenderCameras.Count; i++)
			{
				GameObject item = NGUITools.AddChild(renderCameraListContainer, Resources.Load(renderCameraSamllIcon) as GameObject);
				item.name = i.ToString();
				item.GetComponentInChildren<UILabel>().text = (i+1).ToString();
			}
			renderCameraListContainer.GetComponent<UIGrid>().Reposition();
		}
	}

	/// <summary>
	/// Always destroys child 0. DestroyImmediate detaches it at once, so the next child becomes
	/// child 0 in the following pass.
	/// </summary>
	void ClearRenderCameraList()
	{
		int count = renderCameraListContainer.transform.childCount;
		for (int i = 0; i < count; ++i)
		{
			DestroyImmediate(renderCameraListContainer.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Places curCamera at the saved pose, then sets orbit targets so easing continues from there.
	/// A zero hoverCenter is rebuilt from a forward ray: a hit 8 units ahead gives a centre 4 ahead
	/// and a distanceTo of 4. The index must be inside userRenderCameras.
	/// </summary>
	public void ChangeCameraByRenderCamera(int index)
	{
		CameraInfo info = Database.userRenderCameras[index];
		curCamera.transform.position = info.position;
		curCamera.transform.rotation = info.rotation;
		if (info.hoverCenter.Equals(Vector3.zero))
		{
			
			Ray ray = new Ray(info.position, curCamera.transform.forward);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				hoverCenterTo = (hit.point + curCamera.transform.position) / 2;
				this.enabled = true;
			}
			else
			{
				hoverCenterTo = ray.GetPoint(5);
			}
		}
		else
		{
			hoverCenterTo = info.hoverCenter;
		}
		hoverTo = info.position;
		distanceTo = Vector3.Distance(hoverCenterTo, hoverTo);
		Debug.Log(info.position + "," + info.rotation.eulerAngles);
	}

	/// <summary>
	/// Right-drag moves the position target against the mouse, ten units per axis unit. Arrow keys
	/// nudge selected objects, or else move the target with right pressing toward negative x and up
	/// toward positive z. Scroll times 5 sets the size target, clamped to 0.1 to 20.
	/// </summary>
	void HandleTopView(Vector3 mousePosition)
	{
		if (Input.GetMouseButton(1))
		{
			float xx = Input.GetAxis("Mouse X") ;
			float zz = Input.GetAxis("Mouse Y") ;
			tto = this.GetComponent<Camera>().transform.position - new Vector3(xx, 0, zz) * 10;
		}
		if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0 || Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
			{
				sendManager.SendSigna(this, new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")));
			}
			else
			{
				tto = this.GetComponent<Camera>().transform.position - new Vector3(Input.GetAxis("Horizontal"), 0, -Input.GetAxis("Vertical"));
			}
			tsto = this.GetComponent<Camera>().orthographicSize - Input.GetAxis("Mouse ScrollWheel") * 5;
			tsto = Mathf.Max(0.1f, Mathf.Min(tsto, 20));
		}
		
		DetectKeyState(4);
	}
	
	/// <summary>
	/// Eases centre, radius and orbit point by a Time.deltaTime fraction, snapping each to its
	/// target once within 0.001. The camera goes at centre plus direction times radius. It moves
	/// only when that direction is between 5 and 175 degrees from up, so LookAt never points
	/// straight up or down.
	/// </summary>
	void HandleBirdView()
	{
		hoverCenterFrom = Vector3.Slerp(hoverCenterFrom, hoverCenterTo, Time.deltaTime);
		hoverCenter = hoverCenterFrom;
		distanceFrom = (distanceTo - distanceFrom) * Time.deltaTime + distanceFrom;
		hoverDistance = distanceFrom;
		if ((hoverFrom - hoverTo).magnitude < 0.001f) { hoverFrom = hoverTo; }
		hoverFrom = Vector3.Lerp(hoverFrom, hoverTo, Time.deltaTime);
		Vector3 targetPosition = (hoverFrom - hoverCenter).normalized;
		targetPosition.Scale(Vector3.one * hoverDistance);
		if ((hoverCenterFrom - hoverCenterTo).magnitude < 0.001f) { hoverCenterFrom = hoverCenterTo; }
		if (Mathf.Abs(distanceTo - distanceFrom) < 0.001f) { distanceFrom = distanceTo; }
		targetPosition += hoverCenter;
		float angle = Vector3.Angle(targetPosition - hoverCenter, Vector3.up);
		if (angle < 175 && angle > 5)
		{
			base.camera.transform.position = targetPosition;
			base.camera.transform.LookAt(hoverCenter);
		}
	}

	/// <summary>
	/// Same easing as HandleBirdView, but the camera is placed only when the computed position is
	/// above y 0, so it cannot go below ground. Straight overhead is allowed.
	/// </summary>
	void HandleRealityView()
	{
		hoverCenterFrom = Vector3.Slerp(hoverCenterFrom, hoverCenterTo, Time.deltaTime);
		hoverCenter = hoverCenterFrom;
		distanceFrom = (distanceTo - distanceFrom) * Time.deltaTime + distanceFrom;
		hoverDistance = distanceFrom;
		if ((hoverFrom - hoverTo).magnitude < 0.001f) { hoverFrom = hoverTo; }
		hoverFrom = Vector3.Lerp(hoverFrom, hoverTo, Time.deltaTime);
		Vector3 targetPosition = (hoverFrom - hoverCenter).normalized;
		targetPosition.Scale(Vector3.one * hoverDistance);
		if ((hoverCenterFrom - hoverCenterTo).magnitude < 0.001f) { hoverCenterFrom = hoverCenterTo; }
		if (Mathf.Abs(distanceTo - distanceFrom) < 0.001f) { distanceFrom = distanceTo; }
		targetPosition += hoverCenter;
		
		if (targetPosition.y > 0)
		{
			base.camera.transform.position = targetPosition;
			base.camera.transform.LookAt(hoverCenter);
		}
	}

	/// <summary>
	/// Sets each target to its current eased value so any ongoing glide stops at once. It also
	/// raises stopScreenTouch.
	/// </summary>
	public void StopSlowAction()
	{
		Database.stopScreenTouch = true;
		hoverTo = hoverFrom;
		distanceTo = distanceFrom;
		hoverCenterTo = hoverCenterFrom;
	}

	/// <summary>
	/// Eases the parent's yaw and position and the camera's local pitch toward the NormalView
	/// targets.
	/// </summary>
	void HandleNormalView()
	{
		playerFrom = Quaternion.Lerp(playerFrom, playerTo, Time.deltaTime);
		base.camera.transform.parent.transform.rotation = playerFrom;

		normalFrom = Quaternion.Lerp(normalFrom, normalTo, Time.deltaTime);
		base.camera.transform.localRotation = normalFrom;

		nFrom = Vector3.Lerp(nFrom, nTo, Time.deltaTime);
		base.camera.transform.parent.position = nFrom;
	}

	/// <summary>
	/// Variant that applies the eased rotation and position to the camera's own world transform
	/// instead of to its parent.
	/// </summary>
	void HandleNormalView__()
	{
		normalFrom = Quaternion.Lerp(normalFrom, normalTo, Time.deltaTime);
		base.camera.transform.rotation = normalFrom;
		
		nFrom = Vector3.Lerp(nFrom, nTo, Time.deltaTime);
		base.camera.transform.position = nFrom;
	}
	
	/// <summary>
	/// Eases the TopView position and orthographic size. The Vector2 lerp's x equals a plain
	/// clamped lerp of the two sizes.
	/// </summary>
	void HandleTopView()
	{
		tfrom = Vector3.Lerp(tfrom, tto, Time.deltaTime);
		base.camera.transform.position = tfrom;
		
		tsfrom = Vector2.Lerp(new Vector2(tsfrom, 0), new Vector2(tsto, 0), Time.deltaTime).x;
		base.camera.orthographicSize = tsfrom;
	}

	public void StopAllAnim()
	{
	}
	
	/// <summary>
	/// Uses the collider's own Animation, or its parent's when it has none. Callers make sure the
	/// parent exists.
	/// </summary>
	Animation GetModelAnimation(Collider collider)
	{
		Animation anim = collider.transform.GetComponent<Animation>();
		if (anim == null)
		{
			anim = collider.transform.parent.GetComponent<Animation>();
		}
		return anim;
	}

	/// <summary>
	/// Called every frame from hit rays. The isPlaying check keeps an animation from restarting
	/// while it runs. It plays the ObjectAnimController of each transform returned by
	/// TransformFindFull, or the one on the animation's own object when that list is empty.
	/// </summary>
	public void PlayAnim(Collider collider)
	{
		if (collider == null)
		{
			return;
		}
		if (collider.transform.parent == null)
		{
			return;
		}
		Animation anim = GetModelAnimation(collider);
		if (anim)
		{
			Debug.Log(anim + "," + (!anim.isPlaying));
		}
		if (anim && !anim.isPlaying)
		{
			List<Transform> trans = Utility.TransformFindFull(anim.transform);
			if (trans.Count > 0)
			{
				foreach (Transform tran in trans)
				{
					tran.GetComponent<ObjectAnimController>().Play();
				}
			}
			else
			{
				anim.GetComponent<ObjectAnimController>().Play();
			}
		}
	}

	/// <summary>
	/// Converts the list position into a layer index, so the show-all entry at 0 becomes −1. It
	/// clears the selection before hiding storeys.
	/// </summary>
	public void OnStoreyChange()
	{
		int index = storeyList.items.IndexOf(storeyList.value);
		Database.selectedObjects.Clear();
		SetShowStorey(index - 1);
		StoreyChangeCameraCenter(index - 1);
	}

	/// <summary>
	/// For a single storey, the centre target goes to that storey's base offset plus half its
	/// height: a base of 3 and a height of 3 give y 4.5. For all storeys it goes to half the total
	/// height, keeping x and z.
	/// </summary>
	void StoreyChangeCameraCenter(int layer)
	{
		if (layer >= 0)
		{
			float height = Utility.GetBuilderUpOffset(layer, Database.layerHeights).y;
			Vector3 center = hoverCenterFrom;
			center.y = height + Database.layerHeights[layer] / 2f;
			hoverCenterTo = center;
		}
		else
		{
			float maxHeight = 0;
			foreach (float height in Database.layerHeights)
			{
				maxHeight += height;
			}
			
			Vector3 vfrom = hoverCenter;
			Vector3 vto = hoverCenter;
			vfrom.y = maxHeight;
			vto.y = maxHeight/2;
			hoverCenterTo = vto;
		}
	}

	/// <summary>
	/// Shows only rooms on the chosen build layer, or all of them for −1. It then filters mirrors,
	/// goods and wallpapers the same way by each child's atBuildLayer.
	/// </summary>
	void SetShowStorey(int layer)
	{
		foreach (Model3D model3d in model3ds)
		{
			if (model3d.buildLayer == layer || layer == -1)
			{
				model3d.root.SetActive(true);
			}
			else
			{
				model3d.root.SetActive(false);
			}
		}
		SetGoods(LayerMask.NameToLayer(LayerName.Mirror.ToString()), layer);
		SetGoods(LayerMask.NameToLayer(LayerName.Goods.ToString()), layer);
		SetGoods(LayerMask.NameToLayer(LayerName.Wallpaper.ToString()), layer);
	}

	/// <summary>
	/// name is a Unity layer index, not a string. Every child of an object that has ObjectData and
	/// lp must carry a ModelData, since its atBuildLayer is read without a check.
	/// </summary>
	void SetGoods(int name, int layer)
	{
		object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), name);
		foreach (GameObject obj in objs)
		{
			ObjectData od = obj.GetComponent<ObjectData>();
			if (od != null && od.lp != null)
			{
				foreach (Transform child in obj.transform)
				{
					if (layer == -1 || child.GetComponent<ModelData>().atBuildLayer == layer)
					{
						child.gameObject.SetActive(true);
					}
					else
					{
						child.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Expects a string shaped A@B|C: the model is found by A and DeleteDoor receives C then B. Any
	/// other shape is ignored. A non-string argument gives null from the cast, so Split throws.
	/// </summary>
	public void DeleteHoleObject(object obj)
	{
		string[] parts = (obj as string).Split('|');
		if (parts.Length == 2)
		{
			string[] parts2 = parts[0].Split('@');
			if (parts2.Length == 2)
			{
				Model3D model = Utility.FindModel3DWithName(parts2[0]);
				if (model != null)
				{
					model.DeleteDoor(parts[1], parts2[1]);
				}
			}
		}
	}
	
	/// <summary>
	/// Same A@B|C parsing as DeleteHoleObject, passing C then B to DeleteSkyWindow on the model
	/// named A.
	/// </summary>
	public void DeleteSkyWindow(object obj)
	{
		string[] parts = (obj as string).Split('|');
		if (parts.Length == 2)
		{
			string[] parts2 = parts[0].Split('@');
			if (parts2.Length == 2)
			{
				Model3D model = Utility.FindModel3DWithName(parts2[0]);
				if (model != null)
				{
					model.DeleteSkyWindow(parts[1], parts2[1]);
				}
			}
		}
	}


}
