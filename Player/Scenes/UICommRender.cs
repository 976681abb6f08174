// The render windows of scene "UI_Comm" (UICommScene): the toolbar's render and render-list buttons,
// the submit window (NGUISubmitRenderController: the name, the quality radio tables named as
// OnToggleChange reads them, the type toggles its submit hands OnSumbit), the render list
// (NGUIRenderListController), the list of a render's stills or panoramas (NGUIRenderViewList with the
// zoomed sample), the video player (NGUIOggController with its screen, progress pointers and buttons),
// the poller of finished renders (NGUIDetectRenderResult with its own JSonManager "DetectRender"), and
// the panorama's root objects: "ViewRenderPivot" (ViewPanoReture, the pano camera) and the cube
// "PanoContainer" with its six faces named by position.
using UnityEngine;

namespace Player.Scenes
{
    public static class UICommRender
    {
        public static void Build(NGUICommUIController c, GameObject root)
        {
            SceneKit.Button(c.top, "Render", c, "OnRender");
            SceneKit.Button(c.top, "RenderBrowse", c, "OnRenderBrowse");
            c.ngui_renderBrowse = Browse(root);
            c.ngui_renderStaticAndPano = Images(root);
            c.ngui_renderStatic = SceneKit.Hidden(root, "RenderStatic");
            c.ngui_renderPano = SceneKit.Hidden(root, "RenderPano");
            c.ngui_renderOgg = Video(root);
            c.ngui_renderSubmit = Submit(root, c.ngui_saveAs.GetComponent<NGUISaveAsWindow>().radioButton);
            SceneKit.Add<JSonManager>(SceneKit.Child(root, "DetectRender"));
            SceneKit.Add<NGUIDetectRenderResult>(root);

            GameObject pivot = SceneKit.Root("ViewRenderPivot");
            SceneKit.Add<SysMouseLook>(pivot).enabled = false;
            SceneKit.Add<NetMouseLook>(pivot).enabled = false;
            SceneKit.Add<ViewPanoReture>(pivot);
            GameObject panoCam = SceneKit.Child(pivot, "PanoCamera");
            c.panoCamera = SceneKit.Add<Camera>(panoCam);
            SceneKit.Add<SysMouseLook>(panoCam).enabled = false;
            SceneKit.Add<NetMouseLook>(panoCam).enabled = false;
            c.viewRenderPivot = pivot;
            GameObject pano = SceneKit.Root("PanoContainer");
            for (int i = 1; i <= 6; i++)
            {
                GameObject face = SceneKit.Child(pano, i.ToString());
                SceneKit.Add<MeshFilter>(face);
                SceneKit.Add<MeshRenderer>(face).material = new Material(Shader.Find("Unlit/Texture"));
            }
            c.panoContainer = pano;
        }

        static GameObject Submit(GameObject root, GameObject radioButton)
        {
            GameObject window = SceneKit.Hidden(root, "RenderSubmit");
            NGUISubmitRenderController s = SceneKit.Add<NGUISubmitRenderController>(window);
            s.static_quality = UICommScene.Radios(window, "static_quality");
            s.pano_quality = UICommScene.Radios(window, "pano_quality");
            s.vidio_quality = UICommScene.Radios(window, "vidio_quality");
            s.radioButton = radioButton;
            s.roomInput = SceneKit.InputField(window, "RenderName");
            SceneKit.Button(window, "Submit", s, "OnSumbit").onClick[0].parameters = new EventDelegate.Parameter[]
            {
                SceneKit.Field(s.roomInput, "value"), SceneKit.Field(SceneKit.Toggle(window, "Static"), "value"),
                SceneKit.Field(SceneKit.Toggle(window, "Pano"), "value"), SceneKit.Field(SceneKit.Toggle(window, "Video"), "value"),
                SceneKit.Field(SceneKit.Toggle(window, "Stereo"), "value")
            };
            return window;
        }

        static GameObject Browse(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "RenderBrowse");
            NGUIRenderListController l = SceneKit.Add<NGUIRenderListController>(window);
            SceneKit.PagedList(window, out l.listContainer, out l.pageContainer);
            return window;
        }

        /// The stills or panoramas of a render, the sample a still zooms into, and the way back to the list.
        static GameObject Images(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "RenderStaticAndPano");
            NGUIRenderViewList v = SceneKit.Add<NGUIRenderViewList>(window);
            SceneKit.PagedList(window, out v.listContainer, out v.pageContainer);
            v.sample = SceneKit.Hidden(window, "Sample");
            SceneKit.Add<UITexture>(v.sample).SetDimensions(400, 300);
            SceneKit.Add<TweenPosition>(v.sample);
            SceneKit.Add<TweenScale>(v.sample);
            SceneKit.Add<BoxCollider>(v.sample);
            SceneKit.Add<UIButton>(v.sample);
            v.uv = new Texture2D(2, 2);
            SceneKit.Button(window, "Return", v, "ReturnToList");
            return window;
        }

        static GameObject Video(GameObject root)
        {
            GameObject window = SceneKit.Hidden(root, "RenderOgg");
            NGUIOggController o = SceneKit.Add<NGUIOggController>(window);
            SceneKit.Add<AudioSource>(window);
            SceneKit.Add<UITexture>(SceneKit.Child(window, "Screen"));
            o.progressUI = SceneKit.Child(window, "Progress");
            SceneKit.Sprite(o.progressUI, "LoadPointer", 0, 8);
            SceneKit.Sprite(o.progressUI, "PlayPointer", 0, 8);
            SceneKit.Button(window, "Play", o, "OnPlay");
            SceneKit.Button(window, "Pause", o, "OnPause");
            SceneKit.Toggle(window, "Switch", o, "OnSwitch");
            SceneKit.Button(window, "Return", o, "ReturnToList");
            return window;
        }
    }
}
