/*
 * Which camera (and which state of the 3D view) is current. ToString() is compared with camera
 * GameObject names, so every value keeps its own name: no aliases.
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
        MainCamera,
        GOODSEDIT,
        AloneCamera,
        TopViewCamera,
        RoamCamera
    }
}
