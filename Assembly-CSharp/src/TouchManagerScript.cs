/*
 * Lives across scene loads and registers TouchScript layers for each design or 3D-view scene.
 * Update maps the loaded scene name to a list of object paths and calls ResetLayer. curSceneName
 * is set only when the manager's layer count equals the list length, so registration is retried
 * every frame until it is complete. Each frame Update also writes the active touch count, minus
 * the mouse pointer, to Database.curTouchCount.
 */
using UnityEngine;
using TouchScript;
using System.Collections.Generic;
using TouchScript.Layers;

public class TouchManagerScript : MonoBehaviour
{

    /// <summary>
    /// Emptied on each level load and set by ResetLayer once all layers are registered.
    /// </summary>
    private string curSceneName;

    private string[] d1Screen =
    {
        "UI_Comm_Root/Camera"
    };

    /// <summary>
    /// Paths are passed to GameObject.Find. A camera gets a CameraLayer; any other object must
    /// carry a FullscreenLayer.
    /// </summary>
    private string[] d2Screen =
    {
        "UI_Design_Root/Camera","UI_Comm_Root/Camera","FullLayer","CameraBackground"
    };

    private string[] d3Screen =
    {
        "UI_Comm_Root/Camera","UI_View_Root/Camera","CapsulePlayer/FullLayer"
    };

    /// <summary>
    /// 1 when a MouseInput child is enabled at Awake, so the mouse pointer is not counted as a
    /// touch.
    /// </summary>
    private int mouse;
    private static Dictionary<string, int> ht;
    private void Awake()
    {
        DontDestroyOnLoad(this);
        // A MouseInput component must exist among the children, or this line throws.
        mouse = GetComponentInChildren<TouchScript.InputSources.MouseInput>().enabled ? 1 : 0;
    }


    void Update()
    {
        if (Application.loadedLevelName != curSceneName)
        {
            // Scenes not listed leave curSceneName unchanged, so this check repeats every frame
            // and does nothing.
            switch (Application.loadedLevelName)
            {
                case "THomeDesign": ResetLayer(d2Screen); break;
                case "T3dView": ResetLayer(d3Screen); break;
                case "WHomeDesign": ResetLayer(d2Screen); break;
                case "W3dView": ResetLayer(d3Screen); break;
            }
        }
        // With the mouse enabled, 3 active touches give 2. With no touches the result would be -1,
        // and Max turns it into 0.
        Database.curTouchCount = Mathf.Max(0,TouchManager.Instance.ActiveTouches.Count - mouse);
    }

    void OnLevelWasLoaded(int level)
    {
        // Forces the next Update to register the layers of the new scene.
        curSceneName = string.Empty;
    }


    /// <summary>
    /// 重置图层
    /// </summary>
    private void ResetLayer(string name)
    {
        Camera[] cs = Camera.allCameras;
        foreach (var item in cs)
        {
            CameraLayer cl = item.gameObject.GetComponent<CameraLayer>();
            if (cl == null)
            {
                cl = item.gameObject.AddComponent<CameraLayer>();
            }
            cl.Name = name+"_"+item.name;
            TouchManager.Instance.AddLayer(cl);
        }
    }

    private void ResetLayer(string[] names)
    {
        foreach (var item in names)
        {
            GameObject go = GameObject.Find(item);
            if (go == null)
            {
                continue;
            }
            if (go.GetComponent<Camera>() != null)
            {
                //摄像机
                CameraLayer cl = go.GetComponent<CameraLayer>();
                if (cl == null)
                {
                    cl = go.AddComponent<CameraLayer>();
                }
                cl.Name = item;
                // Raycasts through this layer use the same layers the camera draws.
                cl.LayerMask = go.GetComponent<Camera>().cullingMask;
                TouchManager.Instance.AddLayer(cl);
            }
            else if (go.GetComponent<FullscreenLayer>() != null)
            {
                TouchManager.Instance.AddLayer(go.GetComponent<FullscreenLayer>());
            }
     
        }

        // Counts every registered layer, including ones added earlier. For example, in T3dView
        // with CapsulePlayer/FullLayer missing, 2 does not equal 3, so the next frame tries again.
        if (GetLayersCount() == names.Length)
        {
            curSceneName = Application.loadedLevelName;
        }
    }


    private void Print()
    {
        foreach (var item in TouchManager.Instance.Layers)
        {
            Debug.LogError(item.name);
        }
    }

    /// <summary>
    /// 图层个数
    /// </summary>
    /// <returns></returns>
    private int GetLayersCount()
    {
        // The layer count is found by walking the enumeration, one step per layer.
        int count = 0;
        foreach (var item in TouchManager.Instance.Layers)
        {
            count++;
        }
        return count;
    }


}
