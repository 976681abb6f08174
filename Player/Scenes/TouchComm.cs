// Part of scene "<isTouch>UI_Comm" in the touch builds ("T", "W"): the panorama is turned by the finger
// (TouchPanoController on "ViewRenderPivot", feeding the pivot's yaw and the pano camera's pitch, the
// NetMouseLook pair SetPanoCamera switches on in these builds), and the render window switches between
// its view and submit tabs (TouchRenderUI).
using UnityEngine;

namespace Player.Scenes
{
    public static class TouchComm
    {
        public static void Build(NGUICommUIController c)
        {
            if (!Touch2D.On) return;
            NetMouseLook yaw = c.viewRenderPivot.GetComponent<NetMouseLook>();
            NetMouseLook pitch = c.panoCamera.GetComponent<NetMouseLook>();
            yaw.axes = NetMouseLook.RotationAxes.MouseX;
            pitch.axes = NetMouseLook.RotationAxes.MouseY;
            TouchPanoController pano = SceneKit.Add<TouchPanoController>(c.viewRenderPivot);
            pano.look1 = yaw;
            pano.look2 = pitch;

            TouchRenderUI tabs = SceneKit.Add<TouchRenderUI>(c.ngui_render);
            tabs.view = SceneKit.Child(c.ngui_render, "View");
            tabs.submit = SceneKit.Child(c.ngui_render, "Submit");
            tabs.noResult = SceneKit.Hidden(c.ngui_render, "NoResult");
            tabs.viewToggle = Tab(tabs, "ViewTab");
            tabs.submitToggle = Tab(tabs, "SubmitTab");
        }

        static UIToggle Tab(TouchRenderUI tabs, string name)
        {
            UIToggle t = SceneKit.Toggle(tabs.gameObject, name);
            t.group = RenderTabs;
            EventDelegate d = new EventDelegate(tabs, "OnChange");
            d.parameters = new[] { new EventDelegate.Parameter { obj = t.gameObject } };
            t.onChange.Add(d);
            return t;
        }

        const int RenderTabs = 7;
    }
}
