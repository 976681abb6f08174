// Part of scene "<isTouch>3dView" in the touch builds ("T", "W"): "CapsulePlayer/FullLayer", the
// full-screen touch layer TouchManagerScript registers, with D3ScreenController and its pan, twist,
// pinch, long-press and tap gestures; and under "UI_View_Root" the arc of view-mode icons
// (D3TouchManager: top, bird, trip, alone, reality and third view, in the order its switch reads them,
// and the dot), the pop menu of the selection (D3TouchPopManager: delete, copy, centre, turn left and
// right, cancel), the navigation ball of the walk (TripNavigationBallController) and the 2D/3D switch
// showing its 3D side.
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Layers;
using UnityEngine;

namespace Player.Scenes
{
    public static class Touch3D
    {
        /// Adds the touch parts under the view's UI (before it is activated) and returns the roots to
        /// activate after the scene's own: none in the desktop build.
        public static GameObject[] Build(GameObject ui, Camera uiCamera, GameObject first, GameObject rig, Camera rigCamera)
        {
            if (!Touch2D.On) return new GameObject[0];
            // The icons start before their manager (their first change finds it not started yet).
            GameObject arc = SceneKit.Child(ui, "ViewIcons");
            string[] views = { "TopView", "BirdView", "TripView", "AloneView", "RealityView", "ThirdView" };
            GameObject[] icons = new GameObject[views.Length];
            for (int i = 0; i < views.Length; i++)
            {
                UIToggle t = SceneKit.Toggle(arc, views[i]);
                t.group = ViewIcons;
                t.startsActive = i == 1;
                icons[i] = t.gameObject;
            }
            D3TouchManager tm = SceneKit.Add<D3TouchManager>(arc);
            tm.viewIcons = icons;
            tm.dot = SceneKit.Child(arc, "Dot");
            foreach (GameObject icon in icons)
            {
                EventDelegate d = new EventDelegate(tm, "OnCameraIconChange");
                d.parameters = new[] { new EventDelegate.Parameter { obj = icon } };
                icon.GetComponent<UIToggle>().onChange.Add(d);
            }

            D3TouchPopManager pm = SceneKit.Add<D3TouchPopManager>(SceneKit.Child(ui, "TouchPop"));
            pm.camera = uiCamera;
            pm.pop = SceneKit.Child(pm.gameObject, "Pop");
            pm.circle = SceneKit.Child(pm.pop, "Circle");
            pm.targets = Touch2D.Items(pm.pop, pm, new[] { "Delete", "Copy", "Center", "LeftRota", "RightRota", "Cancel" },
                new[] { "OnClickDelete", "OnClickCopy", "OnCenter", "OnLeftRotation", "OnRightRotation", "OnCancelSelect" });

            UISprite ball = SceneKit.Sprite(ui, "NavigationBall", 80, 80);
            ball.transform.localPosition = new Vector3(-0.8f, -0.6f, 0f);
            SceneKit.Add<SimplePanGesture>(ball.gameObject);
            SceneKit.Add<TripNavigationBallController>(ball.gameObject).firstPersonController = first;

            D2D3Switcher sw = SceneKit.Add<D2D3Switcher>(SceneKit.Child(ui, "D2D3"));
            sw.d2 = Touch2D.Switch(sw.gameObject, "D2");
            sw.d3 = Touch2D.Switch(sw.gameObject, "D3");
            sw.d2.SetActive(false);

            GameObject capsule = SceneKit.Root("CapsulePlayer");
            GameObject full = SceneKit.Child(capsule, "FullLayer");
            SceneKit.Add<FullscreenLayer>(full);
            SceneKit.Add<SimplePanGesture>(full);
            SceneKit.Add<SimpleRotateGesture>(full);
            SceneKit.Add<SimpleScaleGesture>(full);
            SceneKit.Add<LongPressGesture>(full);
            SceneKit.Add<TapGesture>(full);
            D3ScreenController sc = SceneKit.Add<D3ScreenController>(full);
            sc.freeLookCam = rig.GetComponent<FreeLookCam>();
            sc.freeCamera = rigCamera;
            sc.firstPersonController = first;
            return new[] { capsule };
        }

        const int ViewIcons = 6;
    }
}
