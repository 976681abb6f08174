/*
 * Which camera (and which state of the 3D view) is current. ToString() is compared with camera
 * GameObject names, so the camera names keep their own values; the two view states that the code
 * sets under one name and tests under another are aliases.
 */
namespace HomeTypeCore
{
    public enum CameraName
    {
        //相机物体名
        Empty,
        CameraMainController,
        CameraOrtho,
        CameraAloneController,
        CameraDesign,
        CameraView,

        //三维视图的状态
        NORMAL,
        MainCamera = NORMAL,
        GOODSEDIT,
        AloneCamera = GOODSEDIT,
        TopViewCamera,
        RoamCamera
    }
}
