// J56-J61: render cameras and renders. Cameras are defined in 3dView on the plan of PlanFile, saved as a
// room of the server (To3DOfARoom). The render windows are UI_Comm's; J58-J61 use them over HomeDesign
// behind the licence check as PlanServerJobTests reaches it, with render jobs stored through the
// service's addRendering, finished at once with placeholder results.
using System;
using System.Linq;
using System.Text;
using System.Xml;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static PlanServerJobTests;

/// <summary>
/// Each test builds its own JobRun inside a using block, so the run is disposed when the test ends.
/// Between steps the tests read and set the static Database state and the Comm() controller.
/// </summary>
public class RenderJobTests
{
    [Fact]
    public void J56_DefinesRenderCamerasInBirdAndWalkViewsAndSavesThemInThePlan()
    {
        using (JobRun run = new JobRun())
        {
            // The plan is stored as a server room and 3D is entered; `room` is the id that Stored
            // and the job's roomId are later checked against.
            CameraViewController cvc = To3DOfARoom(run, out string room);
            // The camera icons are shown first, because P adds no render camera while they are
            // hidden.
            Click("UI_View_Root/Toolbar/ShowCameras");
            Press(run, KeyCode.P);
            // The bird-view camera records the view's hover centre, so the centre is read before
            // the switch to trip view changes it.
            Vector3 centre = cvc.hoverCenterTo;
            cvc.CameraSwitch(ViewModeName.TripView);
            Press(run, KeyCode.P);
            // In trip view the new camera takes the position of the camera under the first-person
            // controller.
            Vector3 walk = cvc.firstPersonController.GetComponentInChildren<Camera>().transform.position;
            Assert.Equal(new[] { centre, walk }, new[] { Database.userRenderCameras[0].hoverCenter, Database.userRenderCameras[1].position });

            // In bird view again: the list's second camera is viewed through; the first icon selected, P
            // replaces its camera, Insert+P puts one before it, and Delete removes the selected (that one).
            CameraInfo trip = Database.userRenderCameras[1];
            cvc.CameraSwitch(ViewModeName.BirdView);
            // Clicking list entry "1" looks through the second camera, so the main camera moves to
            // the walk position.
            UICamera.Notify(cvc.renderCameraListContainer.transform.Find("1").gameObject, "OnClick", null);
            Assert.Equal(walk, cvc.camera.transform.position);
            // Selecting icon 0 places the render camera at the first camera's position.
            UICamera.Notify(Icon(cvc, 0), "OnClick", null);
            Assert.Equal(Database.userRenderCameras[0].position, cvc.renderCamera.transform.position);
            // With icon 0 selected, P replaces that camera. The replacement is read back
            // afterwards for the later checks.
            Press(run, KeyCode.P);
            CameraInfo replaced = Database.userRenderCameras[0];
            // Insert is held only around this press, so the new camera goes in at index 0 and the
            // list becomes new, replaced, trip.
            Input.SetKey(KeyCode.Insert, true);
            Press(run, KeyCode.P);
            Input.SetKey(KeyCode.Insert, false);
            Assert.Equal(new[] { replaced, trip }, Database.userRenderCameras.Skip(1));
            // The inserted camera is still the selected one, so Delete removes it and leaves the
            // replaced and trip cameras.
            Press(run, KeyCode.Delete);
            Assert.Equal(new[] { replaced, trip }, Database.userRenderCameras);
            // The replacement was made after the view went through the trip camera, and it takes
            // that camera's hover centre.
            Assert.Equal(trip.hoverCenter, replaced.hoverCenter);

            // The path between the two plays; the first camera's icon dragged to the right moves it so.
            UICamera.Notify(Icon(cvc, 0), "OnClick", null);
            Click("UI_View_Root/Toolbar/ShowCamera");
            // ShowCamera plays the path as an Animation on the render camera.
            Assert.True(cvc.renderCamera.GetComponent<Animation>().isPlaying);
            // The move is measured in screen x through the main camera. A gain of more than one
            // pixel counts as moving right.
            float x = cvc.camera.WorldToScreenPoint(Database.userRenderCameras[0].position).x;
            UICamera.Notify(Icon(cvc, 0), "OnDragStart", null);
            UICamera.Notify(Icon(cvc, 0), "OnDrag", new Vector2(0.2f, 0));
            UICamera.Notify(Icon(cvc, 0), "OnDragEnd", null);
            Assert.True(cvc.camera.WorldToScreenPoint(Database.userRenderCameras[0].position).x > x + 1);

            Click("UI_Comm_Root/Topmenu/Save");
            // Saving is asynchronous, so the test waits for isSaved before reading the stored
            // plan.
            Assert.True(run.Until(() => Database.userInfo.isSaved));
            // The server's stored copy of the room is read back; "senenRender" is the element name
            // the plan uses.
            XmlElement saved = (XmlElement)Stored(run, room).GetElementsByTagName("senenRender")[0];
            Assert.Equal("2", saved.GetAttribute("count"));
            // Positions are compared as the strings Utility.Vector3ToString writes at
            // Database.floatPrecision, in list order.
            Assert.Equal(Database.userRenderCameras.Select(c => Utility.Vector3ToString(c.position, Database.floatPrecision)),
                saved.SelectNodes("CameraInfo/position").Cast<XmlNode>().Select(n => n.InnerText));
        }
    }

    [Fact]
    public void J57_SubmitsARenderWithItsNameTypesAndQuality()
    {
        using (JobRun run = new JobRun())
        {
            To3DOfARoom(run, out string room);
            Click("UI_View_Root/Toolbar/ShowCameras");
            // A single camera gives the job an imageCount of 1 and a video length of five seconds.
            Press(run, KeyCode.P);

            Click("UI_Comm_Root/Topmenu/Render");
            NGUISubmitRenderController submit = Comm().ngui_renderSubmit.GetComponent<NGUISubmitRenderController>();
            // The quality radios are built after the window opens, one per entry of
            // Database.quality_static, so the test waits for all of them.
            Assert.True(run.Until(() => submit.static_quality.transform.childCount == Database.quality_static.Length));
            UICamera.Notify(Radio(submit.static_quality, "1024x768"), "OnClick", null);
            // The padded name is stored trimmed.
            submit.roomInput.value = " 客厅 ";
            // With Static and Video both chosen, the stored plan's renderType is
            // StaticFrameAnimation and solidImageCount is 0.
            Click("UI_Comm_Root/RenderSubmit/Static");
            Click("UI_Comm_Root/RenderSubmit/Video");
            Click("UI_Comm_Root/RenderSubmit/Submit");

            // Pending after the start: the seed's unfinished job, then this one.
            Assert.True(run.Until(() => Database.userInfo.curRenderIDs.Count == 2));
            string id = Database.userInfo.curRenderIDs[1];
            LitJson.JsonData job = run.Server.Store.RenderOf(run.Server.Sessions.LocalUser, id);
            Assert.Equal(new[] { "客厅", room, "1", "0", "00:00:05" },
                new[] { "renderingName", "roomId", "imageCount", "solidImageCount", "videoOggLength" }.Select(k => Server.Store.Field(job, k)));
            XmlDocument plan = new XmlDocument();
            // RenderPath returns a path under "store/". That prefix is stripped so the file can be
            // found under the server's StoreDir.
            plan.Load(System.IO.Path.Combine(run.Server.StoreDir, Server.Store.RenderPath(id, Server.Store.PlanFile).Substring("store/".Length)));
            Assert.Equal("StaticFrameAnimation", ((XmlElement)plan.GetElementsByTagName("senenRender")[0]).GetAttribute("renderType"));
            // The chosen quality comes first, followed by the two other sizes the plan lists.
            Assert.Equal(new[] { "1024x768", "150x200", "160x120" },
                plan.GetElementsByTagName("quality")[0].ChildNodes.Cast<XmlNode>().Select(n => n.InnerText));
            Assert.Equal("渲染申请提交成功！请等待返回渲染结果。", Comm().v_message);
        }
    }

    [Fact]
    public void J58_NoticesAFinishedRender()
    {
        using (JobRun run = new JobRun())
        {
            ToDesign(run);
            // AddRendering stores a job that is finished at once. Adding its id to curRenderIDs is
            // what makes the client poll for it.
            string id = AddRendering(run, "", "StaticFrame", 1);
            Database.userInfo.curRenderIDs.Add(id);
            // Watch records every call of that trade, so the polls can be counted and inspected.
            var polls = run.Watch("diy3d_queryPendingRenderingImage");

            // Scaling time by 100 runs the polling timer quickly, as long as it depends on scaled
            // time.
            Time.timeScale = 100;
            Assert.True(run.Until(() => polls.Count == 3 && Database.userInfo.curRenderIDs.Count == 0));
            // Two extra frames let the finished result reach the flags checked below.
            run.Frames(2);

            // Each poll names one id. The last poll, sent after the list has emptied, carries an
            // empty id.
            Assert.Equal(new[] { "102", id, "" }, polls.Select(f => f.Get("renderingId")));
            Assert.True(Database.isNewRenderResult);
            Assert.True(Comm().showResult);
        }
    }

    [Fact]
    public void J59_BrowsesRenderJobsByPage()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            // A 4 by 3 room gives the plan content before it is stored as the room the jobs belong
            // to.
            Room(cdc, 0, 0, 4, 3);
            string room = AddRoom(run, "roomName=渲染户型&shareFlag=1", cdc.GetXmlDocument());
            for (int i = 0; i < 9; i++)
            {
                // Only the ninth job also has Panorama and Animation, so only its row can light
                // all three links.
                AddRendering(run, room, i == 8 ? "StaticFramePanoramaAnimation" : "StaticFrame", 1);
            }
            // Both flags are set beforehand so that opening the list can be seen clearing them.
            Database.isNewRenderResult = Comm().showResult = true;

            Click("UI_Comm_Root/Topmenu/RenderBrowse");
            NGUIRenderListController list = Comm().ngui_renderBrowse.GetComponent<NGUIRenderListController>();
            Assert.True(run.Until(() => Rows(list).Length == Server.Renders.PageSize));
            Assert.False(Database.isNewRenderResult || Comm().showResult);
            UICamera.Notify(list.pageContainer.transform.Find("2").gameObject, "OnClick", null);
            // After switching pages, the test waits for the single row that page 2 holds.
            Assert.True(run.Until(() => Rows(list).Length == 1));
            // One frame lets the row's links find their results before they are read.
            run.Frames(1);

            Transform row = Rows(list)[0];
            Assert.Equal("渲染户型", row.Find("Title").GetComponent<UILabel>().text);
            // Where keeps only the lit links, so equality with all three means every link is lit.
            Assert.Equal(new[] { "Ogg", "Static", "Pano" }, new[] { "Ogg", "Static", "Pano" }.Where(l => Lit(row, l)));
        }
    }

    [Fact]
    public void J60_ViewsStillsZoomedAndAPanoramaOnTheCube()
    {
        using (JobRun run = new JobRun())
        {
            ToDesign(run);
            // Two cameras give two images in both the still list and the panorama list.
            string id = AddRendering(run, "", "StaticFramePanorama", 2);
            NGUIRenderViewList view = Comm().ngui_renderStaticAndPano.GetComponent<NGUIRenderViewList>();

            UICamera.Notify(Browse(run, id).Find("Static").gameObject, "OnClick", null);
            // The test waits until both images are loaded and enabled, not merely created.
            Assert.True(run.Until(() => Images(view).Length == 2 && Images(view).All(i => i.ida.isEnable)));
            Assert.Equal("静帧渲染列表", Comm().popTitle);
            UITexture sample = view.sample.GetComponent<UITexture>();
            Texture thumbnail = Images(view)[1].GetComponent<UITexture>().mainTexture;
            UICamera.Notify(Images(view)[1].gameObject, "OnClick", null);
            // Clicking a thumbnail loads a separate, larger texture into the sample, so its
            // texture differs from the thumbnail's.
            Assert.True(run.Until(() => sample.mainTexture != null && sample.mainTexture != thumbnail));
            Assert.True(view.sample.activeSelf);

            Click("UI_Comm_Root/RenderStaticAndPano/Return");
            Assert.True(run.Until(() => Row(id) != null));
            run.Frames(1);
            UICamera.Notify(Row(id).Find("Pano").gameObject, "OnClick", null);
            Assert.True(run.Until(() => Images(view).Length == 2 && Images(view).All(i => i.ida.isEnable)));
            // The panorama has six faces, numbered 1 to 6, one for each side of the cube.
            Assert.Equal(Enumerable.Range(1, 6), Images(view)[0].ida.pano.Select(p => p.position));
            UICamera.Notify(Images(view)[0].gameObject, "OnClick", null);
            // Each face must lose the placeholder `view.uv` and hold a real texture.
            Assert.True(run.Until(() => Faces().All(m => m.mainTexture != view.uv && m.mainTexture != null)));
            Assert.True(Comm().viewRenderPivot.activeSelf && Comm().panoCamera.GetComponent<SysMouseLook>().enabled);
            Assert.Equal(TextureWrapMode.Clamp, Faces()[0].mainTexture.wrapMode);

            // One scroll step sets the panorama camera's field of view to 85.
            Input.SetAxis("Mouse ScrollWheel", 1);
            run.Frames(1);
            Input.SetAxis("Mouse ScrollWheel", 0);
            Assert.Equal(85f, Comm().panoCamera.fieldOfView);
            // Each press is released a frame later and followed by another frame. After the two
            // clicks the panorama closes and every face texture is cleared.
            for (int i = 0; i < 2; i++)
            {
                Input.SetMouseButton(0, true);
                run.Frames(1);
                Input.SetMouseButton(0, false);
                run.Frames(1);
            }
            Assert.False(Comm().viewRenderPivot.activeSelf);
            Assert.All(Faces(), m => Assert.Null(m.mainTexture));
        }
    }

    [Fact]
    public void J61_PlaysPausesAndLeavesARenderVideo()
    {
        using (JobRun run = new JobRun())
        {
            ToDesign(run);
            // Two cameras make the video twice VideoSecondsPerCamera long.
            string id = AddRendering(run, "", "Animation", 2);
            UICamera.Notify(Browse(run, id).Find("Ogg").gameObject, "OnClick", null);

            NGUIOggController ogg = Comm().ngui_renderOgg.GetComponent<NGUIOggController>();
            UITexture screen = ogg.transform.Find("Screen").GetComponent<UITexture>();
            // The screen gets a MovieTexture and starts playing it; the test waits for both.
            Assert.True(run.Until(() => screen.mainTexture is MovieTexture && ((MovieTexture)screen.mainTexture).isPlaying));
            Assert.Equal(run.Server.BaseUrl + Server.Store.RenderPath(id, Server.Store.VideoFile), NGUIOggController.oggPath);
            Assert.Equal(2 * Server.Renders.VideoSecondsPerCamera, NGUIOggController.oggLength);
            run.Frames(30);
            UISprite played = ogg.progressUI.transform.Find("PlayPointer").GetComponent<UISprite>();
            // After 30 frames the played pointer is partway along the 450-wide bar. The load
            // pointer is already full at 450.
            Assert.InRange(played.width, 1, 449);
            Assert.Equal(450, ogg.progressUI.transform.Find("LoadPointer").GetComponent<UISprite>().width);

            // Switch toggles the video: this click pauses it, so the played pointer must not move
            // over the next 30 frames.
            UICamera.Notify(ogg.transform.Find("Switch").gameObject, "OnClick", null);
            int at = played.width;
            run.Frames(30);
            Assert.False(((MovieTexture)screen.mainTexture).isPlaying);
            Assert.Equal(at, played.width);
            // The second click resumes playback, and the pointer moves past where it stopped.
            UICamera.Notify(ogg.transform.Find("Switch").gameObject, "OnClick", null);
            run.Frames(30);
            Assert.True(played.width > at);

            Click("UI_Comm_Root/RenderOgg/Return");
            // Return clears the screen's texture at once, then the render list shows the job
            // again.
            Assert.Null(screen.mainTexture);
            Assert.True(run.Until(() => Row(id) != null));
        }
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void RenderCamerasStopAtTheLimitAndTakeNoKeysWhileTheirIconsAreHidden()
    {
        using (JobRun run = new JobRun())
        {
            // This test enters 3D without a saved room; that is enough for placing cameras.
            PlanFile.To3D(run);
            // The icons are still hidden here, so this press adds no camera.
            Press(run, KeyCode.P);
            Assert.Empty(Database.userRenderCameras);

            Click("UI_View_Root/Toolbar/ShowCameras");
            // The loop presses limitRender + 1 times; with a limit of 5, six presses still leave 5
            // cameras.
            for (int i = 0; i <= Database.limitRender; i++)
            {
                Press(run, KeyCode.P);
            }
            Assert.Equal(Database.limitRender, Database.userRenderCameras.Count);
        }
    }

    [Fact]
    public void SubmitIsRefusedWithoutContentASavedRoomOrACamera()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            // Every addRendering call is recorded so the test can check at the end that none was
            // sent.
            var adds = run.Watch("diy3d_addRendering");
            Click("UI_Comm_Root/Topmenu/Render");
            // With an empty design, the Render button opens the no-room window.
            Assert.True(run.Until(() => Comm().ngui_noRoom.activeSelf));

            // With a room drawn but not saved, the refusal message returns to the SaveAs state.
            Room(cdc, 0, 0, 4, 3);
            Assert.Equal(NGUICommUIController.UIState.SaveAs, Refusal(run));
            Assert.Equal("需要保存场景后，才能提交渲染申请！", Comm().v_message);

            // Setting curSaveRoomId makes the design count as saved, so the next refusal is for
            // the missing camera and returns to Normal.
            Database.userInfo.curSaveRoomId = AddRoom(run, "roomName=已存&shareFlag=1", cdc.GetXmlDocument());
            Assert.Equal(NGUICommUIController.UIState.Normal, Refusal(run));
            Assert.Equal("必须在3D场景中设置至少一台相机后，才能提交渲染申请！", Comm().v_message);
            Assert.Empty(adds);
        }
    }

    // ---- helpers ----

    /// The plan of PlanFile stored as a room of the server and open from it (as PlanServerJobTests'
    /// EditedPlanOfARoom leaves it), then 3D entered until the house is built.
    static CameraViewController To3DOfARoom(JobRun run, out string room)
    {
        CameraDesignController cdc = PlanFile.Open(run);
        // The room id is returned and also set as curSaveRoomId, so the client treats the open
        // plan as that saved room.
        room = Database.userInfo.curSaveRoomId = AddRoom(run, "roomName=渲染的家&shareFlag=1", cdc.GetXmlDocument());
        JobRun.Press("OnEnterRoom");
        // Entering 3D is finished when the host hears CompleteHomeCreate.
        Assert.True(run.Until(() => run.HostCalls.Contains("unityExternal(CompleteHomeCreate)"), 4000));
        return UnityEngine.Object.FindObjectOfType<CameraViewController>();
    }

    /// A key pressed for a frame and released.
    static void Press(JobRun run, KeyCode key)
    {
        Input.SetKey(key, true);
        run.Frames(1);
        // The release and the extra frame let the next Press register as a new key-down.
        Input.SetKey(key, false);
        run.Frames(1);
    }

    static GameObject Icon(CameraViewController cvc, int i)
    {
        // Icons are named by their index in the camera list.
        return cvc.nguiRenderCameraController.iconContainer.transform.Find(i.ToString()).gameObject;
    }

    /// The render button, then the message its submit window pops; the state the message returns to.
    static NGUICommUIController.UIState Refusal(JobRun run)
    {
        // Any open window is closed first, so each call starts from the Render button alone.
        Comm().OnCloseWindow();
        Click("UI_Comm_Root/Topmenu/Render");
        Assert.True(run.Until(() => Comm().ngui_versatileMessage.activeSelf));
        // This is the UI state the message returns to once it is dismissed.
        return Comm().v_returnState;
    }

    /// A render job of the local user stored through the service's addRendering, with a plan of `cameras`
    /// render cameras and that renderType; returns its renderingId.
    internal static string AddRendering(JobRun run, string roomId, string renderType, int cameras)
    {
        // The plan holds one empty CameraInfo per camera; cameras = 2 gives two `<CameraInfo/>`.
        string plan = "<info><senenRender renderType=\"" + renderType + "\">"
            + string.Concat(Enumerable.Repeat("<CameraInfo/>", cameras)) + "</senenRender></info>";
        Server.Form form = new Server.Form();
        // The plan is Base64 of its UTF-8 bytes, then URL-escaped because Base64 can contain +, /
        // and =.
        form.AddUrlEncoded("tradeId=diy3d_addRendering&renderingName=r&roomId=" + roomId
            + "&xmlFile=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(plan))));
        // The service's handler is called directly with the form, and the renderingId of its reply
        // is returned.
        return run.Server.Handle(new Server.Call(run.Server, form, null, run.Server.BaseUrl))["renderingId"].ToString();
    }

    /// The render list opened by its toolbar button; the row of job `id` once its links are set.
    static Transform Browse(JobRun run, string id)
    {
        Click("UI_Comm_Root/Topmenu/RenderBrowse");
        Assert.True(run.Until(() => Row(id) != null));
        // One frame after the row appears, its links have their results set.
        run.Frames(1);
        return Row(id);
    }

    /// The row of the render list that shows job `id`, or null.
    static Transform Row(string id)
    {
        // Links whose info is not set yet are skipped. The row is the parent of the link that
        // carries the job.
        NGUIRenderButtonInfo link = Comm().ngui_renderBrowse.GetComponentsInChildren<NGUIRenderButtonInfo>()
            .FirstOrDefault(b => b.info != null && b.info.renderingId == id);
        return link != null ? link.transform.parent : null;
    }

    static Transform[] Rows(NGUIRenderListController list)
    {
        // Only the direct children of listContainer count as rows.
        return list.listContainer.transform.Cast<Transform>().ToArray();
    }

    /// True when the row's link is lit (NGUIRenderButtonInfo found its result).
    static bool Lit(Transform row, string link)
    {
        // An unlit link's sprite name contains an underscore, so a name without one means the link
        // is lit.
        return !row.Find(link).GetComponent<UISprite>().spriteName.Contains("_");
    }

    static NGUIStaticObjectImageController[] Images(NGUIRenderViewList view)
    {
        return view.listContainer.GetComponentsInChildren<NGUIStaticObjectImageController>();
    }

    static Material[] Faces()
    {
        // Inactive renderers are included, so the faces are found even while the panorama is
        // hidden. Reading `.material` gives each renderer its own instance.
        return Comm().panoContainer.GetComponentsInChildren<MeshRenderer>(true).Select(r => r.material).ToArray();
    }
}
