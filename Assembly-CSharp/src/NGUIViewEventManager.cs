/*
 * 三维视图的触屏入口 (facade). The touch pop menu and the 2D/3D switcher call it; it hands each
 * call on to the component of the 3D scene that does the work: View3dUIController (enter the
 * plan, centre, rotate) and ViewEventManager (delete, copy), by message, as their handlers are
 * private. HandleRotation turns the selection by a step relative to its current angle.
 */
using UnityEngine;

public class NGUIViewEventManager : MonoBehaviour
{
    public void OnEnterHomeType()
    {
        SendTo(typeof(View3dUIController), "OnEnterHomeType", null);
    }

    public void OnDelete()
    {
        SendTo(typeof(ViewEventManager), "OnDelete", null);
    }

    public void OnCopies()
    {
        SendTo(typeof(ViewEventManager), "OnCopies", null);
    }

    public void OnToCenter()
    {
        SendTo(typeof(View3dUIController), "OnToCenter", null);
    }

    /// <summary>
    /// 旋转选中物体 step 度（相对当前角度）
    /// </summary>
    public void HandleRotation(float step)
    {
        if (Database.selectedObjects == null || Database.selectedObjects.Count == 0)
        {
            return;
        }
        ModelData md = Database.selectedObjects[0].model.GetComponent<ModelData>();
        if (md == null)
        {
            return;
        }
        SendTo(typeof(View3dUIController), "HandleRotation", md.curRotationAngle + step);
    }

    /// <summary>
    /// 打开所有门窗：every door and window animation jumps to its open end.
    /// </summary>
    public void OpenAllDoorWindow()
    {
        Object[] objs = FindObjectsOfType(typeof(ObjectAnimController));
        foreach (ObjectAnimController oac in objs)
        {
            if (oac != null)
            {
                oac.Open();
            }
        }
    }

    void SendTo(System.Type type, string method, object arg)
    {
        Component c = (Component)FindObjectOfType(type);
        if (c == null)
        {
            return;
        }
        if (arg == null)
        {
            c.gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            c.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
