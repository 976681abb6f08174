/*
 * Switches a render panel between a view tab and a submit tab. The submit tab opens only when
 * scene content exists, the scene has a saved room id, and at least one render camera is set.
 * Otherwise the view tab is selected again and, one frame later, a message state is shown through
 * the root NGUICommUIController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchRenderUI : MonoBehaviour {

    public UIToggle viewToggle;
    public UIToggle submitToggle;

    public GameObject submit;
    public GameObject view;

    NGUICommUIController controller;

    public GameObject noResult;
	// Use this for initialization
    void Awake()
    {
        Debug.LogError("HHHHHHHHH");
        // The controller has to be on the root object of this hierarchy; ShowInfo uses it.
        controller = transform.root.GetComponent<NGUICommUIController>();
    }

    /// <summary>
    /// Each time the panel is enabled it opens on the view tab.
    /// </summary>
    void OnEnable()
    {
        Debug.LogError("HHHHHHHHH");
        NGUITools.SetActive(view, true);
        NGUITools.SetActive(submit, false);
        viewToggle.value = true;
        submitToggle.value = false;
    }

    void OnDisable()
    {
        
        submitToggle.Set(false);
    }

    /// <summary>
    /// obj is the toggle that changed. Both panes are hidden first, then exactly one is shown, or
    /// none while a refused submit waits for ShowInfo.
    /// </summary>
    public void OnChange(GameObject obj)
    {
        NGUITools.SetActive(view, false);
        NGUITools.SetActive(submit, false);
        UIToggle ut = obj.GetComponent<UIToggle>();
        if (ut.value)
        {
            if (CheckAllow())
            {
                NGUITools.SetActive(noResult, false);
                NGUITools.SetActive(submit, true);
            }
            else
            {
                // A refused submit puts the selection back on the view tab.
                viewToggle.value = true;
                StartCoroutine(ShowInfo());
            }
        }
        else
        {
            NGUITools.SetActive(view, true);
        }
    }

    private bool CheckAllow()
    {
        // Runs the same three checks that ShowInfo repeats in the same order to pick its message.
        if (!Utility.HasContent() || Database.userInfo.curSaveRoomId == string.Empty || Database.userRenderCameras == null || Database.userRenderCameras.Count == 0)
        {
            return false;
        }
        return true;
    }

    private IEnumerator ShowInfo()
    {
        // The message waits until the end of the frame, after the toggle change has been handled.
        yield return new WaitForEndOfFrame();
        //没有打开户型
        if (!Utility.HasContent())
        {
            // Normal is always set before the target state, in each branch.
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.NoRoom);
        }
        else if (Database.userInfo.curSaveRoomId == string.Empty)
        {
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            // The message says the scene has to be saved before a render request can be submitted;
            // closing it leads to SaveAs.
            controller.v_message = "需要保存场景后，才能提交渲染申请！";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.SaveAs;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
            
        }
        else if (Database.userRenderCameras == null || Database.userRenderCameras.Count == 0)
        {
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            // The message says at least one camera has to be set in the 3D scene first; closing it
            // returns to Normal.
            controller.v_message = "必须在3D场景中设置至少一台相机后，才能提交渲染申请！";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.Normal;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
        }
    }
}
