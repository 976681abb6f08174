// Stand-in for NGUI's UIEventListener: C# delegates for the events UICamera sends to an object.
using UnityEngine;

/// <summary>
/// Add it with UIEventListener.Get(go) and set the delegates; UICamera.Notify runs them.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);

    /// <summary>
    /// Free slot for the caller's own data.
    /// </summary>
    public object parameter;

    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public FloatDelegate onScroll;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    /// <summary>
    /// Called by UICamera.Notify for each event name.
    /// </summary>
    internal void HandleEvent(string funcName, object obj)
    {
        GameObject go = gameObject;
        switch (funcName)
        {
            case "OnSubmit":
                if (onSubmit != null) onSubmit(go);
                break;
            case "OnClick":
                if (onClick != null) onClick(go);
                break;
            case "OnDoubleClick":
                if (onDoubleClick != null) onDoubleClick(go);
                break;
            case "OnHover":
                if (onHover != null) onHover(go, obj is bool && (bool)obj);
                break;
            case "OnPress":
                if (onPress != null) onPress(go, obj is bool && (bool)obj);
                break;
            case "OnSelect":
                if (onSelect != null) onSelect(go, obj is bool && (bool)obj);
                break;
            case "OnScroll":
                if (onScroll != null) onScroll(go, obj is float ? (float)obj : 0f);
                break;
        }
    }
}
