// Stand-in for NGUI's NGUITools: helpers for creating, activating and finding UI objects.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A new empty child of parent, on the parent's layer, at the parent's origin.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Attach(go, parent);
        }
        return go;
    }

    /// <summary>
    /// A copy of prefab as a child of parent, on the parent's layer, at the parent's origin with
    /// identity rotation and unit scale.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Attach(go, parent);
        }
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>
    /// The T on go, added if missing.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>
    /// Activates or deactivates go. When activating an object none of whose children is active,
    /// its children are activated too (NGUI's compatibility rule for objects built the Unity 3 way).
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
        {
            return;
        }
        if (state)
        {
            Activate(go.transform);
        }
        else
        {
            go.SetActive(false);
        }
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);

        int count = t.childCount;
        for (int i = 0; i < count; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < count; i++)
        {
            Activate(t.GetChild(i));
        }
    }

    /// <summary>
    /// Puts go and all its children on the layer.
    /// </summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Destroys obj at the end of the frame; a GameObject (or the object of a Transform) is taken out
    /// of its parent at once, so it is no longer found among the children.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        if (obj is Transform)
        {
            obj = ((Transform)obj).gameObject;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }

    /// <summary>
    /// The camera that draws the layer: a UICamera's camera first, else the main camera when it sees
    /// the layer; null when none does.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        UICamera uc = UICamera.FindCameraForLayer(layer);
        if (uc != null)
        {
            return uc.cachedCamera;
        }
        Camera cam = Camera.main;
        if (cam != null && (cam.cullingMask & (1 << layer)) != 0)
        {
            return cam;
        }
        return null;
    }
}
