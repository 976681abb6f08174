// Part of scene "<isTouch>3dView": selecting and transforming the loaded objects. "ObjectTransform"
// (NGUIObjectTransform) takes the view's filtered input from View3dUIController and the arrow-key
// nudges from CameraViewController, sends the selection to the host through CommScript and pops the
// right-click menu. The rotation panel (View3dUIController's and CameraViewController's), opened by the
// toolbar's "Rotation", holds the NGUI rotation handle and the tk2d one View3dUIController sets; the
// scale panel, opened by the toolbar's "Scale", the three axis handles; the snap and linked-objects
// toggles sit in "ObjectSnap".
using UnityEngine;

namespace Player.Scenes
{
    public static class View3dSelect
    {
        public static void Build(GameObject ui, View3dUIController v3d, CameraViewController cvc, GameObject comm, NGUIRightMenuController menu)
        {
            NGUIObjectTransform ot = SceneKit.Add<NGUIObjectTransform>(SceneKit.Child(ui, "ObjectTransform"));
            ot.sendAnim = new SignalSends();
            ot.sendComm = View3dScene.Send(comm, "SendData");
            ot.nguiRightMenu = menu.gameObject;
            ot.nguiLeftPanelController = cvc.nguiLeftPanelController;
            v3d.signalSends = View3dScene.Send(ot.gameObject, "UserAction");
            cvc.sendManager = View3dScene.Send(ot.gameObject, "FineTuningMove");

            ot.nguirsc = SceneKit.Add<NGUIRotationScaleController>(Handle(v3d.rotationScale, "Rotation"));
            // The toolbar's rotation button opens the panel and sets its tk2d handle (on the tk2d UI
            // camera "CameraUI") to the selection's angle; that handle turns it through HandleRotation.
            GameObject toolbar = ui.transform.Find("Toolbar").gameObject;
            SceneKit.Button(toolbar, "Rotation", v3d, "OnRotation");
            SceneKit.Add<Camera>(SceneKit.Child(ui, "CameraUI")).enabled = false;
            RotationScaleController rsc = SceneKit.Add<RotationScaleController>(SceneKit.Child(v3d.rotationScale, "Handle"));
            SceneKit.Add<BoxCollider>(rsc.gameObject);
            rsc.textMesh = SceneKit.Add<tk2dTextMesh>(SceneKit.Child(rsc.gameObject, "Text"));
            rsc.signalSends = View3dScene.Send(ui, "HandleRotation");
            ot.nguisscX = Scale(cvc.nguiScaleScale, NGUIScaleScaleController.ScaleType.X);
            ot.nguisscY = Scale(cvc.nguiScaleScale, NGUIScaleScaleController.ScaleType.Y);
            ot.nguisscZ = Scale(cvc.nguiScaleScale, NGUIScaleScaleController.ScaleType.Z);
            // No handler of the view opens the scale panel: the toolbar's "Scale" toggles it as
            // OnRotation does the rotation panel, through UpPanelController.OnPop.
            UpPanelController pop = SceneKit.Add<UpPanelController>(toolbar);
            pop.openBackground = cvc.nguiScaleScale;
            SceneKit.Button(toolbar, "Scale", pop, "OnPop");

            Switch(cvc.ObjectSnap, "Snap", ot, "ObjectSnapSwitch");
            Switch(cvc.ObjectSnap, "Linked", ot, "ObjectDRSwitch");
        }

        /// A slider handle (dragged by NGUI) with its value label.
        static GameObject Handle(GameObject panel, string name)
        {
            GameObject go = SceneKit.Child(panel, name);
            SceneKit.Add<BoxCollider>(go);
            SceneKit.Label(go, "Value", "");
            return go;
        }

        static NGUIScaleScaleController Scale(GameObject panel, NGUIScaleScaleController.ScaleType type)
        {
            NGUIScaleScaleController s = SceneKit.Add<NGUIScaleScaleController>(Handle(panel, "Scale" + type));
            s.type = type;
            return s;
        }

        /// A toggle whose change calls `method` with the toggle's own object.
        static void Switch(GameObject parent, string name, MonoBehaviour target, string method)
        {
            UIToggle t = SceneKit.Toggle(parent, name);
            EventDelegate d = new EventDelegate(target, method);
            d.parameters = new[] { new EventDelegate.Parameter { obj = t.gameObject } };
            EventDelegate.Add(t.onChange, d);
        }
    }
}
