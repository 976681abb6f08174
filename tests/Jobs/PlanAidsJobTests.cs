// J21-J24: the plan editor's storeys, display aids and stencil picture, in the "HomeDesign" scene the
// Player builds behind the licence check (JobRun.ToPlan). A room is made as the rectangle brush makes
// one (CameraDesignController.CreateNewPolygon, its corners, a closed loop, ReBuild).
using System.IO;
using UnityEngine;
using Xunit;
using HomeTypeCore;

/// <summary>
/// Each test reaches the plan editor through run.ToPlan, builds rooms with Room and drives the
/// toolbar through Button. It then checks CameraDesignController, the Database statics and the
/// stencil, reloading HomeDesign where a setting must survive the reload.
/// </summary>
public class PlanAidsJobTests
{
    [Fact]
    public void J21_StoreysAreAddedSwitchedResizedAndDeleted()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = run.ToPlan();
            // A 4 by 3 room on the first storey, at index 0 of cdc.polygons.
            Polygon room = Room(cdc, Vector3.zero, new Vector3(4f, 3f, 0f));
            NGUIBuildController build = Object.FindObjectOfType<NGUIBuildController>();

            // Adding a storey copies the room onto layer 1 with the same corners, switches to it
            // and hides the first storey's root.
            UICamera.Notify(build.uiAdd, "OnClick", null);
            Assert.Equal(new[] { 0, 1 }, cdc.polygons.ConvertAll(p => p.buildLayer).ToArray());
            Assert.Equal(room.vs, cdc.polygons[1].vs);
            Assert.Equal(1, Database.curBuildLayer);
            Assert.Equal(2, Database.totalBuilder);
            Assert.False(room.GetRoot.activeSelf);
            Assert.Equal("共二层", build.label.text);

            // The height is updated as soon as the input changes; afterwards layerHeights holds
            // 2.8 and 5.5.
            build.input.value = "9";
            Assert.Equal(new[] { 2.8f, 5.5f }, Database.layerHeights.ToArray());
            // The second storey's lights take the new height only when the input loses focus.
            UICamera.Notify(build.input.gameObject, "OnSelect", false);
            Assert.Equal(5.5f, cdc.polygons[1].lightPos[0].y);
            // On submit, the input is rewritten with two decimals.
            UICamera.Notify(build.input.gameObject, "OnSubmit", null);
            Assert.Equal("5.50", build.input.value);

            // Switching storeys shows only the chosen layer's root and puts that layer's height in
            // the input.
            Pick(build.list, "第一层");
            Assert.Equal(0, Database.curBuildLayer);
            Assert.True(room.GetRoot.activeSelf);
            Assert.False(cdc.polygons[1].GetRoot.activeSelf);
            Assert.Equal("2.80", build.input.value);

            Pick(build.list, "第二层");
            UICamera.Notify(build.uiDelete, "OnClick", null);
            // The deletion takes effect one frame later.
            run.Frames(1);
            Assert.Equal(new[] { room }, cdc.polygons.ToArray());
            Assert.Equal(new[] { 2.8f }, Database.layerHeights.ToArray());
            Assert.Equal(0, Database.curBuildLayer);
            Assert.Equal(1, Database.totalBuilder);
            Assert.True(room.GetRoot.activeSelf);
            Assert.Equal("共一层", build.label.text);
        }
    }

    [Fact]
    public void J22_GridMeasuresAreasCentringAndTheSelectMoveToggles()
    {
        using (JobRun run = new JobRun())
        {
            // Set before ToPlan, since the static survives scene loads, so the toggle below starts
            // from off.
            Database.showMeasure = false;
            CameraDesignController cdc = run.ToPlan();
            Room(cdc, Vector3.zero, new Vector3(4f, 3f, 0f));
            Polygon second = Room(cdc, new Vector3(5f, 0f, 0f), new Vector3(7f, 1f, 0f));
            // The two rooms add up: 4×3 = 12 and 2×1 = 2 make 14.
            Assert.Equal(14f, Database.homeArea);
            Assert.Equal("一层面积：", cdc.nguiAreaNote.text);
            Assert.Equal("14.00", cdc.nguiAreaText.text);
            Assert.Equal("14.00", cdc.nguiTotalAreaText.text);

            Assert.True(cdc.showGrid);
            Button("OnShowGrid");
            Assert.False(cdc.showGrid);

            // Counted before the toggle, so turning measures on must add labels for the rooms.
            int shown = cdc.measureContainer.transform.childCount;
            Button("OnShowMeasure");
            Assert.True(Database.showMeasure);
            Assert.True(cdc.measureContainer.transform.childCount > shown);

            Button("OnSelectObject");
            // (6, 0.5) is the centre of the second room, which spans x 5 to 7 and y 0 to 1.
            run.Click(0, new Vector3(6f, 0.5f, 0f));
            Assert.Equal(second, CameraDesignController.selected.controller);
            Button("OnSetAlignCenter");
            // Centring moves the camera over the selected room and keeps its z of -10.
            Assert.Equal(new Vector3(6f, 0.5f, -10f), cdc.transform.position);

            NGUISelectAndMovePanelController panel = Object.FindObjectOfType<NGUISelectAndMovePanelController>();
            UICamera.Notify(panel.moveToggle.gameObject, "OnClick", null);
            Assert.Equal(DesginOps.CameraMove, CameraDesignController.currentOperate);
            Assert.False(panel.selectToggle.value);
            // ClearOp alone brings back the select toggle and the Operate mode.
            cdc.ClearOp(DesginOps.Operate);
            Assert.True(panel.selectToggle.value);
            Assert.False(panel.moveToggle.value);
            Assert.Equal(DesginOps.Operate, CameraDesignController.currentOperate);
        }
    }

    [Fact]
    public void J23_APictureIsBrowsedToPreviewedAndBecomesTheStencil()
    {
        using (JobRun run = new JobRun())
        {
            string png = Picture(run, 200, 100);
            run.ToPlan();
            Button("ImportPicture");
            run.Frames(2);
            NGUIImportPictureController window = Object.FindObjectOfType<NGUIImportPictureController>();
            Assert.True(window.gameObject.activeInHierarchy);

            // The browser starts at the drive root; each folder of the picture's path, after its
            // first character, is then double-clicked in order.
            UICamera.Notify(Item(window, Path.GetPathRoot(png)), "OnDoubleClick", null);
            foreach (string dir in Path.GetDirectoryName(png).Substring(1).Split(Path.DirectorySeparatorChar))
            {
                UICamera.Notify(Item(window, dir), "OnDoubleClick", null);
            }
            GameObject file = Item(window, "plan.png");
            // A single click previews the file: it is copied to tem.png under
            // Application.dataPath, and its size is shown as "200x100".
            UICamera.Notify(file, "OnClick", null);
            Assert.True(run.Until(() => window.currentPreivew != string.Empty, 200));
            string copy = Path.Combine(Application.dataPath, "tem.png");
            Assert.Equal(File.ReadAllBytes(png), File.ReadAllBytes(copy));
            Assert.Equal("200x100", window.fileinfo);

            UICamera.Notify(file, "OnDoubleClick", null);
            Assert.True(run.Until(() => !string.IsNullOrEmpty(Database.stencilFileName), 200));
            Assert.Equal("file://" + copy, Database.stencilFileName);
            Assert.False(window.gameObject.activeInHierarchy);
            GameObject stencil = Object.FindObjectOfType<StencilManager>().stencil;
            Assert.True(stencil.activeSelf);
            // Here 200 by 100 pixels give a scale of 0.2 in x and 0.1 in z, with y at 1.
            Near(new Vector3(0.2f, 1f, 0.1f), stencil.transform.localScale);
            // A shown stencil turns the grid off.
            Assert.False(Object.FindObjectOfType<CameraDesignController>().showGrid);

            PlayerLoop.LoadLevelNow("HomeDesign");
            stencil = Object.FindObjectOfType<StencilManager>().stencil;
            Assert.True(run.Until(() => stencil.activeSelf, 200));
            // After the reload the stencil is rebuilt from Database.stencilFileName, and the
            // 200-pixel texture width shows the picture itself was loaded again.
            Assert.Equal(200, stencil.renderer.sharedMaterial.mainTexture.width);
            Assert.False(Object.FindObjectOfType<CameraDesignController>().showGrid);
        }
    }

    [Fact]
    public void J24_TheStencilIsShownMovedScaledCalibratedAndDeleted()
    {
        using (JobRun run = new JobRun())
        {
            string png = Picture(run, 400, 300);
            CameraDesignController cdc = run.ToPlan();
            StencilManager manager = Object.FindObjectOfType<StencilManager>();
            // Called directly with a file URL, which skips the browsing window.
            manager.OnSelectPicture("file://" + png);
            GameObject stencil = manager.stencil;
            Assert.True(run.Until(() => stencil.activeSelf, 200));
            run.Frames(1);
            Button("OnShowHideStencil");
            Assert.False(stencil.activeSelf);
            Button("OnShowHideStencil");
            Assert.True(stencil.activeSelf);

            Button("Stencil");
            StencilImagePlaneController plane = stencil.GetComponent<StencilImagePlaneController>();
            run.Click(0, Vector3.zero);
            Assert.Equal(StencilImagePlaneController.StencilState.Selected, plane.State);
            // The stencil follows the drag's end in x and y and keeps z at 99.
            run.Drag(Vector3.zero, new Vector3(1f, 0.5f, 0f));
            Near(new Vector3(1f, 0.5f, 99f), Database.stencilPosition);
            Assert.Equal(Database.stencilPosition, stencil.transform.position);

            Input.SetAxis("Mouse ScrollWheel", 0.5f);
            run.Frames(1);
            Near(new Vector3(0.2f, 0.5f, 0.15f), Database.stencilScale);
            Input.SetKey(KeyCode.LeftShift, true);
            Input.SetAxis("Mouse ScrollWheel", -10f);
            run.Frames(1);
            Input.SetKey(KeyCode.LeftShift, false);
            // A shifted scroll of -10 grows every component by only a tenth: (0.2, 0.5, 0.15)
            // becomes (0.22, 0.55, 0.165).
            Near(new Vector3(0.22f, 0.55f, 0.165f), Database.stencilScale);
            // A right click deselects the plane.
            run.Click(1, Vector3.zero);
            Assert.Equal(StencilImagePlaneController.StencilState.Empty, plane.State);

            cdc.fixValue.value = "3000";
            UICamera.Notify(cdc.accurateZoomUI.transform.Find("SetAccurateZoom").gameObject, "OnClick", null);
            Assert.Equal(StencilImagePlaneController.StencilState.DetermineSize, plane.State);
            // The two clicks are 1.5 apart. With the entered 3000, calibration doubles the scale
            // from 0.22 to 0.44 in x, and the other components follow.
            run.Click(0, new Vector3(0f, 1f, 0f), new Vector3(1.5f, 1f, 0f));
            Assert.True(run.Until(() => plane.State == StencilImagePlaneController.StencilState.Empty, 200));
            Near(new Vector3(0.44f, 1.1f, 0.33f), Database.stencilScale);
            Assert.Equal(Database.stencilScale, stencil.transform.localScale);

            PlayerLoop.LoadLevelNow("HomeDesign");
            cdc = Object.FindObjectOfType<CameraDesignController>();
            stencil = Object.FindObjectOfType<StencilManager>().stencil;
            plane = stencil.GetComponent<StencilImagePlaneController>();
            Assert.True(run.Until(() => stencil.activeSelf, 200));
            run.Frames(1);
            // Scale and position are kept in Database, so the reload restores them.
            Near(new Vector3(0.44f, 1.1f, 0.33f), stencil.transform.localScale);
            Near(new Vector3(1f, 0.5f, 99f), stencil.transform.position);

            Button("Stencil");
            run.Click(0, new Vector3(1f, 0.5f, 0f));
            Input.SetKey(KeyCode.Delete, true);
            run.Frames(1);
            Input.SetKey(KeyCode.Delete, false);
            run.Frames(1);
            // Delete hides the stencil, drops its texture, clears the file name and turns the grid
            // back on.
            Assert.False(stencil.activeSelf);
            Assert.Null(plane.mat.mainTexture);
            Assert.Equal(string.Empty, Database.stencilFileName);
            Assert.True(cdc.showGrid);
        }
    }

    [Fact]
    public void StoreyCountFollowsTheStoreysWhenAddOrDeleteIsRefused()
    {
        using (JobRun run = new JobRun())
        {
            run.ToPlan();
            NGUIBuildController build = Object.FindObjectOfType<NGUIBuildController>();
            NGUICommUIController comm = Object.FindObjectOfType<NGUICommUIController>();
            UICamera.Notify(build.uiDelete, "OnClick", null);
            // Deleting the only storey is refused with a message, and the count stays at 1.
            Assert.True(comm.ngui_versatileMessage.activeSelf);
            Assert.Equal(1, Database.totalBuilder);
            comm.OnCloseWindow();

            PlayerLoop.LoadLevelNow("HomeDesign");
            run.Frames(1);
            build = Object.FindObjectOfType<NGUIBuildController>();
            // Starting from one storey, ten clicks would make eleven if all were taken; the counts
            // stop at ten and stay in step with the label.
            for (int i = 0; i < 10; i++) UICamera.Notify(build.uiAdd, "OnClick", null);
            Assert.Equal(10, Database.layerHeights.Count);
            Assert.Equal(10, Database.totalBuilder);
            Assert.Equal("共十层", build.label.text);
        }
    }

    [Fact]
    public void AfterAStoreyIsAddedItsMessageGoesAndThePlanTakesTheMouse()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = run.ToPlan();
            UICamera.Notify(Object.FindObjectOfType<NGUIBuildController>().uiAdd, "OnClick", null);
            NGUISweepInfoController sweep = Object.FindObjectOfType<NGUICommUIController>().ngui_sweepInfo.GetComponent<NGUISweepInfoController>();
            Assert.Equal("创建第二层", sweep.label.text);
            // The "创建第二层" message hides itself within 300 frames.
            Assert.True(run.Until(() => !sweep.gameObject.activeSelf, 300));

            run.MouseAt(Vector3.zero);
            Input.SetAxis("Mouse ScrollWheel", 1f);
            run.Frames(1);
            // The zoom only changes if the plan camera takes the mouse once the message is gone.
            Assert.Equal(4f, cdc.camera.orthographicSize);
        }
    }

    static Polygon Room(CameraDesignController cdc, Vector3 from, Vector3 to)
    {
        Polygon room = cdc.CreateNewPolygon();
        // GetDiagonalLineRect makes the rectangle's corners from its two opposite points.
        room.vs = Utility.GetDiagonalLineRect(from, to);
        // The loop flag is set before ReBuild so a closed room is built.
        room.isLoop = true;
        room.ReBuild();
        return room;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Scales and positions come from float products, so they are compared within 1e-4 rather
        // than exactly.
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected.ToString("f4") + ", was " + actual.ToString("f4"));
    }

    static void Button(string name)
    {
        UICamera.Notify(GameObject.Find("UI_Design_Root/Toolbar/" + name), "OnClick", null);
    }

    /// Opens the popup list and clicks the item.
    static void Pick(UIPopupList list, string item)
    {
        UICamera.Notify(list.gameObject, "OnClick", null);
        // The item is looked up only after the first click has opened the list.
        UICamera.Notify(list.transform.parent.Find("Drop-down List/" + item).gameObject, "OnClick", null);
    }

    /// The file list's item showing `name`.
    static GameObject Item(NGUIImportPictureController window, string name)
    {
        foreach (Transform t in window.listContainer.transform)
        {
            // The first row whose label matches is returned; if none match, the test fails with
            // the name.
            if (t.GetComponentInChildren<UILabel>().text == name) return t.gameObject;
        }
        throw new Xunit.Sdk.XunitException("no item " + name);
    }

    /// A picture of the given size in a folder of the test's temp dir.
    static string Picture(JobRun run, int width, int height)
    {
        // Only the size matters to these tests, so the new texture's pixels are written as they
        // are.
        Texture2D tex = new Texture2D(width, height);
        string path = Path.Combine(run.Temp, "plans", "plan.png");
        // Creates the plans folder under the test's temp dir, which Dispose removes.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, tex.EncodeToPNG());
        return path;
    }
}
