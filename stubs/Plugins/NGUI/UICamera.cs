// Stand-in for NGUI's UICamera: the event system of the UI cameras.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a camera that draws UI. It does no raycasting of its own: the host (Player or a test)
/// delivers events with Notify, e.g. a click is UICamera.Notify(go, "OnClick", null). Notify sends
/// the message to the object as NGUI does (SendMessage, no receiver required) and makes the NGUI
/// components on the object react (UIButton, UIToggle, UIEventListener, UIEventTrigger, UIInput,
/// UIPopupList, UIDragDropItem).
///
/// Events and their argument: OnClick, OnDoubleClick, OnSubmit (null); OnHover, OnPress, OnSelect
/// (bool); OnScroll (float); OnDragStart, OnDragEnd (null); OnDrag (Vector2 delta); OnDrop (GameObject).
/// "OnHover" true sets hoveredObject; "OnPress" true moves selectedObject to the pressed object after
/// the press (the old one receives OnSelect false, the new one OnSelect true).
/// A drag of a UIDragDropItem is: OnDragStart, OnDrag (any number), then OnDragEnd, which releases it
/// on hoveredObject.
///
/// While Notify runs, current is the UICamera that sees the object's layer (else the current one,
/// else the first), and currentCamera its camera. lastTouchPosition follows Input.mousePosition
/// when the mouse moves; the host may also set it, and lastHit, directly.
/// </summary>
public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();

    public static UICamera current;
    public static Camera currentCamera;

    /// <summary>
    /// The last hit of a UI raycast; set by the host, since the stand-in does not raycast.
    /// </summary>
    public static RaycastHit lastHit;

    public static Vector2 lastTouchPosition = Vector2.zero;

    /// <summary>
    /// Also receives every message Notify sends.
    /// </summary>
    public static GameObject genericEventHandler;

    public static GameObject hoveredObject;

    static GameObject mSelected;
    static Vector3 mLastMouse = new Vector3(float.NaN, float.NaN, float.NaN);

    /// <summary>
    /// Layers whose objects receive events from this camera.
    /// </summary>
    public LayerMask eventReceiverMask = -1;

    Camera mCam;

    public Camera cachedCamera
    {
        get
        {
            if (mCam == null)
            {
                mCam = GetComponent<Camera>();
            }
            return mCam;
        }
    }

    /// <summary>
    /// The object with the focus. Changing it sends OnSelect false to the old one and OnSelect true
    /// to the new one.
    /// </summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
            {
                return;
            }
            GameObject old = mSelected;
            mSelected = value;
            if (old != null)
            {
                Notify(old, "OnSelect", false);
            }
            if (value != null && mSelected == value)
            {
                Notify(value, "OnSelect", true);
            }
        }
    }

    /// <summary>
    /// The UICamera whose camera draws the given layer, or null.
    /// </summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        for (int i = 0; i < list.Count; i++)
        {
            UICamera uc = list[i];
            if (uc == null)
            {
                continue;
            }
            Camera cam = uc.cachedCamera;
            if (cam != null && (cam.cullingMask & layerMask) != 0)
            {
                return uc;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends funcName with obj to go (when it is active), as NGUI's event system does, and lets the
    /// NGUI components on go react. See the class summary for the events.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }

        UICamera prevCurrent = current;
        Camera prevCamera = currentCamera;
        UICamera uc = FindCameraForLayer(go.layer);
        if (uc == null) uc = current;
        if (uc == null && list.Count > 0) uc = list[0];
        current = uc;
        currentCamera = uc != null ? uc.cachedCamera : null;

        try
        {
            if (funcName == "OnHover")
            {
                if (obj is bool && (bool)obj) hoveredObject = go;
                else if (hoveredObject == go) hoveredObject = null;
            }
            else if (funcName == "OnSelect")
            {
                if (obj is bool && (bool)obj) mSelected = go;
                else if (mSelected == go) mSelected = null;
            }

            React(go, funcName, obj);
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);

            if (genericEventHandler != null && genericEventHandler != go)
            {
                genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
            }

            if (funcName == "OnPress" && obj is bool && (bool)obj && go != null && mSelected != go)
            {
                selectedObject = go;
            }
        }
        finally
        {
            current = prevCurrent;
            currentCamera = prevCamera;
        }
    }

    static void React(GameObject go, string funcName, object obj)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c == null)
            {
                continue;
            }
            // NGUI's components get these events as messages, so an exception is logged as
            // Unity logs one thrown by a message, and the other receivers still run.
            try
            {
                ReactOne(c, funcName, obj);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    static void ReactOne(Component c, string funcName, object obj)
    {
        {
            if (c is UIButton) ((UIButton)c).HandleEvent(funcName, obj);
            else if (c is UIToggle) ((UIToggle)c).HandleEvent(funcName, obj);
            else if (c is UIEventListener) ((UIEventListener)c).HandleEvent(funcName, obj);
            else if (c is UIEventTrigger) ((UIEventTrigger)c).HandleEvent(funcName, obj);
            else if (c is UIInput) ((UIInput)c).HandleEvent(funcName, obj);
            else if (c is UIPopupList) ((UIPopupList)c).HandleEvent(funcName, obj);
            else if (c is UIDragDropItem) ((UIDragDropItem)c).HandleEvent(funcName, obj);
        }
    }

    protected virtual void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }

    protected virtual void Update()
    {
        Vector3 mouse = Input.mousePosition;
        if (mouse != mLastMouse)
        {
            mLastMouse = mouse;
            lastTouchPosition = new Vector2(mouse.x, mouse.y);
        }
    }
}
