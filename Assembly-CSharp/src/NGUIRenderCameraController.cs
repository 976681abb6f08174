/*
 * Keeps one numbered NGUI icon for each user render camera, projected from the 3D scene onto the
 * UI, and lets the user select cameras by toggling those icons. Selection state lives in Database:
 * curSelectCameraInfos holds every selected index in click order, and curSelectCameraIndex holds
 * the one the preview shows. OnIconClick, ResetToggle and SetEye all read or write these two
 * values. The selected camera's pose is copied onto renderCamera for a live preview, and an eye
 * marker is placed at its target. SetAnim and PlayAnim drive renderCamera along a path clip.
 * Create must run before SetPosition or CancelSelect, because both rely on the icons list it
 * builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIRenderCameraController : MonoBehaviour
{
    public GameObject iconContainer;
    public Camera nguiCamera;
    public Camera screenCamera;
    public Camera renderCamera;
    public GameObject renderCameraFrame;
    public GameObject eye;
    private CameraViewController cvc;
    private List<GameObject> icons;
    /// <summary>
    /// Resource path of the icon prefab; Start prefixes it with "T_" when Database.isTouch is "T"
    /// or "W".
    /// </summary>
    private string cameraIconPrefab = "UI_RenderCameraIcon";
    private Vector3 initPosition = Vector3.zero;
    /// <summary>
    /// x, y, z and w hold the four rotation curves last passed to SetAnim.
    /// </summary>
    public AnimationCurve x;
    public AnimationCurve y;
    public AnimationCurve z;
    public AnimationCurve w;
    /// <summary>
    /// Total camera count as text, refreshed by ChangeNumber.
    /// </summary>
    public string numberText;
    /// <summary>
    /// True while at least one camera is selected; the render camera frame is shown only then.
    /// </summary>
    public bool showDeleteIcon;
    private TweenPosition tp;
    private TweenScale ts;
    private Vector3 targetPosition;
    public void Start()
    {
        cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        tp = renderCameraFrame.GetComponent<TweenPosition>();
        ts = renderCameraFrame.GetComponent<TweenScale>();

        if (Database.isTouch == "T" || Database.isTouch == "W")
            cameraIconPrefab = "T_" + cameraIconPrefab;
        
    }
    public void Create(List<HomeTypeCore.CameraInfo> cis)
    {
        // Icons are not built while hidden; ShowHide calls back into Create when they are shown
        // again.
        if (Database.hideCameraIcons)
        {
            return;
        }
        if (!iconContainer.gameObject.activeSelf)
        {
            NGUITools.SetActive(iconContainer, true);
        }
        // Old icons are removed first, so icon i always matches entry i of cis.
        Clear();
        if (cis != null && cis.Count > 0)
        {
            icons = new List<GameObject>();
            for (int i = 0; i < cis.Count; i++)
            {
                
                GameObject child = NGUITools.AddChild(iconContainer, Resources.Load(cameraIconPrefab) as GameObject);
                // The object name carries the zero-based index that OnIconClick and CancelSelect
                // parse back; the label shows it one-based, so the first camera reads "1".
                child.name = i.ToString();
                UILabel label = child.GetComponentInChildren<UILabel>();
                label.text = (i + 1).ToString();
                UIButton button = child.GetComponent<UIButton>();
                // The click handler is bound by method name with the icon itself as its argument,
                // so one handler serves every icon.
                EventDelegate ed = new EventDelegate(this, "OnIconClick");
                EventDelegate.Parameter para = new EventDelegate.Parameter();
                para.obj = child;
                ed.parameters = new EventDelegate.Parameter[] { para };
                button.onClick.Add(ed);
                NGUICameraIconDragDrop ngd = child.GetComponent<NGUICameraIconDragDrop>();
                ngd.screenCamera = this.screenCamera;
                ngd.nguiCamera = nguiCamera;
                ngd.controller = this;
                icons.Add(child);
            }
        }
        cvc.LinkCameras();
        ChangeNumber();
        // Selections kept in Database survive a rebuild, so the frame stays visible if any camera
        // was already selected.
        showDeleteIcon = Database.curSelectCameraInfos.Count > 0;
        NGUITools.SetActive(renderCameraFrame, showDeleteIcon);
    }
    public void Clear()
    {
        // Children are counted once and child 0 is destroyed on each pass. DestroyImmediate
        // detaches it at once, so the next child moves to index 0; a deferred Destroy would leave
        // the same child at index 0 every time.
        int temp = iconContainer.transform.childCount;
        for (int i = 0; i < temp; i++)
        {
            DestroyImmediate(iconContainer.transform.GetChild(0).gameObject);
        }
        icons = null;
        // Rebuilding the icons also halts any path animation on the render camera.
        renderCamera.GetComponent<Animation>().Stop();
        Debug.Log("Stop");
    }
    public void SetPosition(List<HomeTypeCore.CameraInfo> cis)
    {
        if (cis == null || icons == null)
        {
            return;
        }
        // Icons are not repositioned while one is being dragged, so the drag is not overwritten.
        if (Database.incnDraging)
        {
            return;
        }
        // Pairs cis and icons by index, so cis must have no more entries than icons.
        for (int i = 0; i < cis.Count; i++)
        {
            Vector3 v3 = cis[i].position;
            // Each world position is projected to screen pixels by the scene camera, then
            // unprojected through the NGUI camera so the icon sits over the point; the resulting z
            // is kept as the icon's drag depth.
            Vector3 guiPos = screenCamera.WorldToScreenPoint(v3);
            guiPos = nguiCamera.ScreenToWorldPoint(guiPos);
            icons[i].transform.position = guiPos;
            icons[i].GetComponent<NGUICameraIconDragDrop>().depth = guiPos.z;
        }
        //镜头有变化时重设link
        if (Database.iconHasChange)
        {
            cvc.LinkCameras();
            Database.iconHasChange = false;
        }
    }
    public void Reset()
    {
        Debug.Log(renderCameraFrame);
        renderCamera.gameObject.SetActive(false);
        renderCamera.GetComponent<Animation>().Stop();
        NGUITools.SetActive(renderCameraFrame, false);
        ResetToggle();
        ChangeFrameSize(0);
    }
    private void ResetToggle()
    {
        int temp = iconContainer.transform.childCount;
        Debug.Log(temp);
        for (int i = 0; i < temp; i++)
        {
            UIToggle toggle = iconContainer.transform.GetChild(i).GetComponent<UIToggle>();
            toggle.value = false;
        }
        Database.curSelectCameraInfos.Clear();
        Database.curSelectCameraIndex = -1;
        SetEye();
    }
    public void SetAnim(List<AnimationCurve> path, List<AnimationCurve> rotation)
    {
        //更改为动画播放
        Animation anim = renderCamera.GetComponent<Animation>();
        // A single clip named "cameraPath" is reused. Its existing curves are cleared, or a
        // ping-pong clip is created on first use, so playback runs back and forth along the path.
        AnimationClip clip = anim.GetClip("cameraPath");
        if (clip != null)
        {
            clip.ClearCurves();
        }
        else
        {
            clip = new AnimationClip();
            clip.wrapMode = WrapMode.PingPong;
            anim.AddClip(clip, "cameraPath");
        }
        // path needs at least three curves (x, y, z) and rotation at least four (x, y, z, w); if
        // either is null the clip stays empty.
        if (path != null && rotation != null)
        {
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", path[0]);
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", path[1]);
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", path[2]);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.x", rotation[0]);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.y", rotation[1]);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.z", rotation[2]);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.w", rotation[3]);
            x = rotation[0];
            y = rotation[1];
            z = rotation[2];
            w = rotation[3];
            // Runs after all rotation curves are set, so interpolation between quaternion keys
            // takes the short way rather than flipping sign.
            clip.EnsureQuaternionContinuity();
        }
    }
    public void PlayAnim()
    {
        // Nothing plays unless a camera is selected.
        if (Database.curSelectCameraInfos.Count == 0)
        {
            return;
        }
        Animation anim = renderCamera.GetComponent<Animation>();
        if (anim.isPlaying)
        {
            // A running clip toggles between paused and playing: speed 1 gives (1 + 1) % 2 = 0,
            // and speed 0 gives (0 + 1) % 2 = 1.
            anim["cameraPath"].speed = (anim["cameraPath"].speed + 1) % 2;
        }
        else
        {
            anim.Play("cameraPath");
        }
    }
    private void ChangeFrameSize(int type)
    {

    }
    public void CancelSelect(int exclusive)
    {
        // Unchecks every icon except the one whose index equals exclusive; passing -1 unchecks all
        // of them.
        foreach (GameObject g in icons)
        {
            int index = int.Parse(g.name);
            if (index != exclusive)
            {
                UIToggle t = g.GetComponent<UIToggle>();
                t.value = false;
            }
        }
    }
    public void OnIconClick(GameObject obj)
    { 
        // Any path animation stops so the preview can jump to the chosen camera.
        renderCamera.GetComponent<Animation>().Stop();
        Debug.Log("Stop");
        UIToggle toggle = obj.GetComponent<UIToggle>();
        int index = int.Parse(obj.name);
        int changeTarget = -1;//更改到的目标
        // Cleared first so that, if the click leaves nothing selected, SetEye hides the eye.
        Database.curSelectCameraIndex = -1;
        if (toggle.value)
        {
            // Without Left Shift a click is a single selection and drops the others; with it the
            // index is added to the existing set.
            if (!Input.GetKey(KeyCode.LeftShift))
            {
                CancelSelect(index);
                Database.curSelectCameraInfos.Clear();
            }
            if (!Database.curSelectCameraInfos.Contains(index))
            {
                Database.curSelectCameraInfos.Add(index);
            }
            changeTarget = index;
        }
        else
        {
            // Unchecking removes only this index; the rest stay selected.
            int result = Database.curSelectCameraInfos.IndexOf(index);
            if (result >= 0)
            {
                Database.curSelectCameraInfos.RemoveAt(result);
            }
        }
        if (Database.curSelectCameraInfos.Count > 0)
        {
            // After an uncheck, the most recently added remaining camera becomes the preview: with
            // [0, 2, 1] selected, unchecking 1 leaves [0, 2] and previews camera 2.
            if (changeTarget == -1)
            {
                changeTarget = Database.curSelectCameraInfos[Database.curSelectCameraInfos.Count - 1];
            }
            // Icon indices are used directly as indices into Database.userRenderCameras, so the
            // icons must have been built from that list.
            SetRenderCamera(Database.userRenderCameras[changeTarget]);
            Database.curSelectCameraIndex = changeTarget;
        }
        SetEye();
        showDeleteIcon = Database.curSelectCameraInfos.Count > 0;
        NGUITools.SetActive(renderCameraFrame, showDeleteIcon);
    }
    public void SetEye()
    {

        // When isTouch is "T" or "W", the eye is left alone while an icon drag is in progress.
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            if (Database.incnDraging)
            {
                return;
            }
        }
        if (Database.hideCameraIcons)
        {
            return;
        }
        // The eye marks the selected camera's target point, projected onto the UI the same way as
        // the icons.
        if (Database.userRenderCameras.Count > 0 && Database.curSelectCameraIndex != -1)
        {
            NGUITools.SetActive(eye, true);
            HomeTypeCore.CameraInfo ci = Database.userRenderCameras[Database.curSelectCameraIndex];
            Vector3 v3 = ci.targetPosition;
            Vector3 guiPos = screenCamera.WorldToScreenPoint(v3);
            guiPos = nguiCamera.ScreenToWorldPoint(guiPos);
            eye.transform.position = guiPos;
            eye.GetComponent<NGUICameraIconDragDrop>().depth = guiPos.z;

        }
        else
        {
            NGUITools.SetActive(eye, false);
        }
        cvc.LinkCameras();
    }
    public void SetRenderCamera(HomeTypeCore.CameraInfo ci)
    {
        renderCamera.transform.position = ci.position;
        // The preview takes the camera info's position, looks at its target and uses its field of
        // view.
        renderCamera.transform.LookAt(ci.targetPosition);
        renderCamera.fov = ci.fov;
        renderCamera.gameObject.SetActive(true);
        NGUITools.SetActive(renderCameraFrame, true);
    }
    public void ChangeNumber()
    {
        numberText = Database.userRenderCameras.Count.ToString();
    }
    public void ShowHide()
    {

        // Flips the shared hidden flag; the containers are only touched when there is at least one
        // camera.
        Database.hideCameraIcons = !Database.hideCameraIcons;
        Debug.Log(Database.hideCameraIcons);
        if (Database.userRenderCameras.Count > 0)
        {
            NGUITools.SetActive(iconContainer, !Database.hideCameraIcons);
            NGUITools.SetActive(eye, !Database.hideCameraIcons);
            if (!Database.hideCameraIcons)
            {
                // Showing rebuilds the icons, since Create skips building while hidden.
                Create(Database.userRenderCameras);
            }
        }
    }

    public void ShowHideByToggle(GameObject toggle)
    {
        bool show = toggle.GetComponent<UIToggle>().value;
        // Sets the hidden flag from the toggle's state instead of flipping it, so the flag follows
        // the checkbox.
        Database.hideCameraIcons = !show;
        if (Database.userRenderCameras.Count > 0)
        {
            NGUITools.SetActive(iconContainer, show);
            NGUITools.SetActive(eye, show);
            if (!Database.hideCameraIcons)
            {
                Create(Database.userRenderCameras);
            }
        }
    }
}
