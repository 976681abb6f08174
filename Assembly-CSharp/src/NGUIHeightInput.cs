/*
 * Refreshes the camera controller's stairs length and default light height when the height input
 * loses focus.
 */
using System;
using UnityEngine;

using HomeTypeCore;

using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using LitJson;
public class NGUIHeightInput : UnityEngine.MonoBehaviour
{
    private CameraDesignController cameraDesignController;
    private NGUICommUIController commController;
    #region UNITY

    void Awake()
    {
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        commController = FindObjectOfType<NGUICommUIController>();
    }

    /// <summary>
    /// NGUI calls this with false when the input is deselected; gaining focus does nothing.
    /// </summary>
    public void OnSelect(bool selected)
    {
        if (selected == false)
        {
            cameraDesignController.RefreshStairsLength();
            cameraDesignController.RefreshDefaultLightHeight();
        }
    }
    #endregion
}
