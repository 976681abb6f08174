// Part of scene "<isTouch>UI_Comm" in the touch builds ("T", "W"): the panorama is turned by the finger
// (TouchPanoController on "ViewRenderPivot", feeding the pivot's yaw and the pano camera's pitch, the
// NetMouseLook pair SetPanoCamera switches on in these builds), and the render window (its top-menu button
// "TouchRender") switches between
// its view and submit tabs (TouchRenderUI). Its view pane is the touch render list
// (NGUIRenderListController: its rows, the tabs of the result types, named as RenderButtonType, and the
// containers of a render's stills and panoramas). A row (T_UI_RenderItem) is a toggle with its room,
// time, link and the icons of its result types.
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

            SceneKit.Button(c.top, "TouchRender", c, "OnTouchRender");
            TouchRenderUI tabs = SceneKit.Add<TouchRenderUI>(c.ngui_render);
            tabs.view = SceneKit.Child(c.ngui_render, "View");
            tabs.submit = SceneKit.Child(c.ngui_render, "Submit");
            tabs.noResult = SceneKit.Hidden(c.ngui_render, "NoResult");
            // The tabs are a radio pair; the submit tab's change switches the panes.
            tabs.viewToggle = SceneKit.Toggle(c.ngui_render, "ViewTab");
            tabs.submitToggle = SceneKit.Toggle(c.ngui_render, "SubmitTab", tabs, "OnChange");
            tabs.viewToggle.group = tabs.submitToggle.group = RenderTabs;

            NGUIRenderListController list = SceneKit.Add<NGUIRenderListController>(tabs.view);
            SceneKit.PagedList(tabs.view, out list.listContainer, out list.pageContainer);
            foreach (string type in new[] { "Static", "Pano" })
            {
                SceneKit.Toggle(tabs.view, type, list, "TouchTabChange").group = RenderTypes;
                NGUIRenderViewList images = SceneKit.Add<NGUIRenderViewList>(SceneKit.Child(tabs.view, "Container_" + type));
                SceneKit.PagedList(images.gameObject, out images.listContainer, out images.pageContainer);
                images.uv = new Texture2D(2, 2);
            }
        }

        /// The touch builds' row of the render list.
        public static void RegisterPrefabs(string prefix)
        {
            GameObject row = SceneKit.Root(prefix + "UI_RenderItem");
            SceneKit.Add<BoxCollider>(row);
            SceneKit.Add<UIToggle>(row).group = RenderRows;
            SceneKit.Label(row, "Title", "");
            SceneKit.Label(row, "Time", "");
            SceneKit.Sprite(row, "Link", 32, 8);
            foreach (string icon in new[] { "StaticIcon", "PanoIcon", "OggIcon" }) SceneKit.Sprite(row, icon, 32, 32);
            SceneKit.Prefab(row);
        }

        const int RenderTabs = 7;
        const int RenderTypes = 8;
        const int RenderRows = 9;
    }
}
