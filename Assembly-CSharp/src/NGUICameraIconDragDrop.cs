/*
 * Lets a camera icon or a target icon be dragged on the NGUI layer to place a render camera. On
 * release, the icon's position is carried into world space and stored in the matching
 * Database.userRenderCameras entry, and that entry is passed to the render-camera controller.
 * Database.incnDraging stays true for the length of the drag.
 */
using UnityEngine;
using HomeTypeCore;
using System;


/// <summary>
/// 相机图标可切换的脚本
/// </summary>
public class NGUICameraIconDragDrop : UIDragDropItem
{
    public enum Type
    {
        Camera,
        Target,
    }
    public Camera nguiCamera;
    public Camera screenCamera;
    public float depth;
    public Type type;
    public NGUIRenderCameraController controller;

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        Database.incnDraging = true;
    }
    protected override void OnDragDropRelease(GameObject surface)
    {

        Vector3 pos = transform.position;
        pos.z = depth;
        transform.position = pos;
        // The screen point's z, taken from nguiCamera after depth was fixed, becomes the distance
        // in front of screenCamera.
        Vector3 scrPos = nguiCamera.WorldToScreenPoint(pos);
        Vector3 worldPos = screenCamera.ScreenToWorldPoint(scrPos);
        CameraInfo info;
        if (type == Type.Camera)
        {
            // Camera icons are named by their index, so the name must parse as an integer.
            int index = int.Parse(this.transform.name);
            info = Database.userRenderCameras[index];
            info.position = worldPos;
        }
        else
        {
            info = Database.userRenderCameras[Database.curSelectCameraIndex];
            info.targetPosition = worldPos;

            // A temporary object turned with LookAt gives the rotation from the camera toward its
            // new target, with world up kept up.
            GameObject go = new GameObject();
            go.transform.position = info.position;
            go.transform.rotation = info.rotation;
            go.transform.LookAt(info.targetPosition, Vector3.up);
            info.rotation = go.transform.rotation;

            DestroyImmediate(go);
        }
        Database.incnDraging = false;
        Database.iconHasChange = true;
        if (controller != null)
        {
            controller.SetRenderCamera(info);
        }
        base.OnDragDropRelease(surface);
    }
}
