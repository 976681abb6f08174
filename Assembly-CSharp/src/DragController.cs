/*
 * Lets the user drag from this object into the scene: while dragging, followIcon tracks the mouse,
 * and on release a signal goes to the "Manager" object with the action OnDragDrop.
 */
using UnityEngine;

public class DragController : MonoBehaviour {

    public SignalSends sendManager;
    public GUITexture followIcon;

    private string comm = string.Empty;
    void Start()
    {
        sendManager = new SignalSends();
        sendManager.receives = new ReceiverItem[1];
        sendManager.receives[0] = new ReceiverItem();
        sendManager.receives[0].receiver = GameObject.Find("Manager");
        sendManager.receives[0].action = "OnDragDrop";
    }
    void OnMouseDrag()
    {
        if (followIcon != null)
        {
            followIcon.gameObject.SetActive(true);
            Rect rect = followIcon.pixelInset;
            Vector3 v3 = Input.mousePosition;
            // Input.mousePosition is in pixels from the bottom-left, matching pixelInset, so the
            // icon's corner sits under the cursor.
            rect.x = v3.x;
            rect.y = v3.y;
            followIcon.pixelInset = rect;
        }
    }

    void OnMouseUp()
    {
        if (followIcon != null)
        {
            followIcon.gameObject.SetActive(false);
        }
        if (sendManager != null)
        {
            sendManager.SendSigna(this, comm);
        }
    }
}
