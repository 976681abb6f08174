// The render-camera parts of scene "3dView" (View3dScene): the icons' panel (NGUIRenderCameraController
// with the icon container, the preview frame and the eye on the selected camera's target, dragged as
// NGUICameraIconDragDrop's Target), the list of small camera icons CameraViewController fills, and on
// the view's toolbar the toggle that shows the icons (ShowHideByToggle; while they are hidden P and
// Delete do nothing) and the button that plays the camera path (View3dUIController.OnShowCamera).
using UnityEngine;

namespace Player.Scenes
{
    public static class View3dRender
    {
        public static void Build(CameraViewController cvc, View3dUIController v3d, GameObject ui, GameObject toolbar, Camera uiCamera)
        {
            GameObject renderCams = SceneKit.Child(ui, "RenderCameras");
            NGUIRenderCameraController rcc = SceneKit.Add<NGUIRenderCameraController>(renderCams);
            rcc.iconContainer = SceneKit.Child(renderCams, "Icons");
            rcc.nguiCamera = uiCamera;
            rcc.screenCamera = cvc.camera;
            rcc.renderCamera = cvc.renderCamera;
            rcc.renderCameraFrame = SceneKit.Hidden(renderCams, "Frame");
            SceneKit.Add<TweenPosition>(rcc.renderCameraFrame);
            SceneKit.Add<TweenScale>(rcc.renderCameraFrame);
            rcc.eye = SceneKit.Hidden(renderCams, "Eye");
            SceneKit.Add<BoxCollider>(rcc.eye);
            NGUICameraIconDragDrop target = SceneKit.Add<NGUICameraIconDragDrop>(rcc.eye);
            target.type = NGUICameraIconDragDrop.Type.Target;
            target.nguiCamera = uiCamera;
            target.screenCamera = cvc.camera;
            target.controller = rcc;
            cvc.nguiRenderCameraController = rcc;
            cvc.renderCameraFrame = rcc.renderCameraFrame;
            cvc.renderCameraList = SceneKit.Child(ui, "RenderCameraList");
            cvc.renderCameraListContainer = SceneKit.Child(cvc.renderCameraList, "Grid");
            SceneKit.Add<UIGrid>(cvc.renderCameraListContainer);
            SceneKit.Toggle(toolbar, "ShowCameras", rcc, "ShowHideByToggle");
            SceneKit.Button(toolbar, "ShowCamera", v3d, "OnShowCamera");
        }
    }
}
