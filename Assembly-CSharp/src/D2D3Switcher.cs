/*
 * Switches between the 2D and 3D views using two toggle objects, d2 and d3, each driven by a
 * TouchScript flick gesture and a tap gesture. A gesture on d2 shows d3 only when a
 * CameraDesignController is present and allows 3D, while a gesture on d3 always shows d2 again.
 * Every handler returns early while Database.isScreenWindowPop is set. The tap handlers and the d3
 * flick also return early while Database.state.busy is set. After the toggles change, SwitchScreen
 * enters the view for the current scene at the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using HomeTypeCore;

public class D2D3Switcher : MonoBehaviour
{
    public GameObject d2;
    public GameObject d3;

    private FlickGesture flickGestured2;
    private TapGesture tapGestured2;
    private FlickGesture flickGestured3;
    private TapGesture tapGestured3;

    private CameraDesignController cameraDesignController;

	private static bool isD2 = true;

    void Start()
    {
        // The gesture components must already be on d2 and d3; the handlers are attached once
        // here.
        flickGestured2 = d2.GetComponent<FlickGesture>();
        tapGestured2 = d2.GetComponent<TapGesture>();

        flickGestured3 = d3.GetComponent<FlickGesture>();
        tapGestured3 = d3.GetComponent<TapGesture>();

        flickGestured2.Flicked += FlickStateChangeHandler2;
        tapGestured2.Tapped += TappedChangeHandler2;

        flickGestured3.Flicked += FlickStateChangeHandler3;
        tapGestured3.Tapped += TappedChangeHandler3;
    }

    private void FlickStateChangeHandler2(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        CameraDesignController cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        if (cameraDesignController != null && cameraDesignController.AllowToD3())
        {
            NGUITools.SetActive(d2, false);
            NGUITools.SetActive(d3, true);
        }
        // SwitchScreen runs even when the switch to 3D was not allowed.
        StartCoroutine(SwitchScreen());
    }

    private void TappedChangeHandler2(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        if (Database.state.busy)
        {
            return;
        }
        CameraDesignController cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        if (cameraDesignController != null && cameraDesignController.AllowToD3())
        {
            NGUITools.SetActive(d2, false);
            NGUITools.SetActive(d3, true);
        }
        StartCoroutine(SwitchScreen());
    }

    private void FlickStateChangeHandler3(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        if (Database.state.busy)
        {
            return;
        }

        NGUITools.SetActive(d2, true);
        NGUITools.SetActive(d3, false);
        StartCoroutine(SwitchScreen());
    }

    private void TappedChangeHandler3(object sender, EventArgs e)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        if (Database.state.busy)
        {
            return;
        }
        NGUITools.SetActive(d2, true);
        NGUITools.SetActive(d3, false);
        StartCoroutine(SwitchScreen());
    }

    private IEnumerator SwitchScreen()
    {
        // Waits until the end of the frame, after this frame's activation changes, before entering
        // the view.
        yield return new WaitForEndOfFrame();
        CameraDesignController cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        NGUIViewEventManager nguiViewEventManager = (NGUIViewEventManager)FindObjectOfType(typeof(NGUIViewEventManager));
        // A design scene enters the room view; otherwise the home-type view manager, if present,
        // is told to enter the home type.
        if (cameraDesignController != null)
        {
			//进入设计
            cameraDesignController.OnEnterRoom();
        }
        else if (nguiViewEventManager != null)
        {
			//其他
            nguiViewEventManager.OnEnterHomeType();
        }
    }

    /// <summary>
    /// Shows the 2D toggle and hides the 3D one without entering any view.
    /// </summary>
    public void Reset() {
        NGUITools.SetActive(d2, true);
        NGUITools.SetActive(d3, false);
    }
}
