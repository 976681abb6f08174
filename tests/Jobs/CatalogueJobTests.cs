// J41-J46, J52, J53: the 3D view's catalogue. Each test opens the two-room plan of PlanFile, enters 3D
// and works the left panel as a user: a tab, the class popups, the page bar, a tile dragged and dropped
// over a point of the house; the right-click menu's fields. What only a host page sends here (a load on
// a ceiling, which the bird's-eye view cannot drop on; a skylight, which no catalogue modelFlag makes; a
// post's batch of faces; a bundle that fails) goes through CommScript.UnityFun as the host sends it.
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

/// <summary>
/// Each test builds its own JobRun in a using block, so the run's server and scene are disposed
/// when the test ends.
/// </summary>
public class CatalogueJobTests
{
    static string[] Titles(List<NGUIProductUIController> tiles)
    {
        // The order of the titles is the order of the tiles under the list, which the tests
        // compare against.
        return tiles.Select(t => t.ida.title).ToArray();
    }

    [Fact]
    public void J41_BrowseByTabPopupsAndPagesWithTheTooltipAndItsBuyLink()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            // Tab 1 is furniture; its first page shows four tiles.
            Assert.Equal(new[] { "布艺三人沙发", "实木餐桌", "双人床", "三门衣柜" }, Titles(Catalogue.Tab(run, 1)));
            // The second page of the same list holds only the group product.
            Assert.Equal(new[] { "客厅组合" }, Titles(Catalogue.Page(run, 2)));
            // Picking a class in the two popups narrows the list to that leaf's products.
            Assert.Equal(new[] { "三门衣柜" }, Titles(Catalogue.Pick(run, "卧室家具", "衣柜")));
            NGUIProductUIController sofa = Catalogue.Pick(run, "客厅家具", "沙发")[0];
            Assert.Equal(ImageDataType.OldModel, sofa.ida.type);
            Assert.Equal("布艺三人沙发", sofa.GetComponentInChildren<UILabel>().text);

            // A click on the tile's icon, as opposed to a drag, opens the Describe tooltip with
            // price and size.
            Catalogue.Click(sofa.transform.Find("DragIcon").gameObject);
            GameObject tip = GameObject.Find("UI_View_Root").transform.Find("Describe").gameObject;
            Assert.True(run.Until(() => tip.activeSelf, 100));
            Assert.Equal("￥3280.00", tip.transform.Find("Price").GetComponent<UILabel>().text);
            Assert.Equal("210x90x85 cm", tip.transform.Find("Spec").GetComponent<UILabel>().text);
            // Button2 opens the product's page, which the run records in Urls, not in HostCalls.
            Catalogue.Click(tip.transform.Find("Button2").gameObject);
            Assert.Equal(new[] { run.Server.BaseUrl + "upload/products/P2001.html" }, run.Urls.ToArray());

            // Tab 4 lists the skies.
            Assert.Equal(new[] { "晴天", "阴天" }, Titles(Catalogue.Tab(run, 4)));
        }
    }

    [Fact]
    public void J42_ADroppedProductIsLoadedOnTheFloorOfItsRoomThenClonedWhenAlreadyLoaded()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            // This waits on the host's success message rather than on the scene, so the assertions
            // below see the finished load.
            Catalogue.Place(run, 1, "客厅家具", "沙发", "布艺三人沙发", new Vector3(3f, 0f, 1.5f), Catalogue.Heard(run, "LoadObject_Success_Single="));
            Transform sofa = Catalogue.Loaded("2001")[0];
            // The trailing "@" is part of the url, and the container is named after its MD5, so
            // the whole string has to match.
            string url = run.Server.BaseUrl + "upload/unity3d/Catalogue/sofa_2001.unity3d.ec@";
            Assert.Equal(Utility.MD5Encrypt(url), sofa.parent.name);
            Assert.Contains("unityExternal(LoadObject_Success_Single=" + url + ")", run.HostCalls);
            Assert.Equal("P2001", sofa.parent.GetComponent<ObjectData>().lp.productId);
            ModelData md = sofa.GetComponent<ModelData>();
            // A drop over (3, 0, 1.5) lands on room 1's floor, so the model adheres to that room's
            // Face_Full.
            Assert.Equal(cvc.model3ds[0].root.name + "@Face_Full", md.adhere);
            Near(new Vector3(3f, 0f, 1.5f), sofa.position);
            Assert.NotNull(sofa.Find("坐垫"));

            // The model is already loaded, so a second drop of the same tile is expected to clone
            // it; the host hears the Copy message instead of a new load.
            Catalogue.Drop(Catalogue.Tiles(run)[0], new Vector3(1f, 0f, 1f));
            Assert.True(run.Until(() => Catalogue.Loaded("2001").Count == 2, 200));
            Assert.Contains("unityExternal(LoadObjects_Success_Copy=" + url + ")", run.HostCalls);
        }
    }

    [Fact]
    public void J43_ADoorAndAWindowDroppedOnWallsCutTheirHolesAndLoadInThem()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            // The point lies on room 1's wall at z 2.9, so the drop lands on that wall.
            Catalogue.Place(run, 3, "门", "平开门", "实木平开门", new Vector3(1f, 1f, 2.9f), () => Catalogue.Loaded("4001").Count == 1);
            Model3D room = cvc.model3ds[0];
            // The room already had one hole; the new door's hole is the second entry.
            Assert.Equal(2, room.holes.Count);
            Assert.Equal(1f, room.holes[1].worldCenter.x, 2);
            // The wall the door cut has 8 vertices in its mesh.
            Assert.Equal(8, room.root.GetComponentsInChildren<MeshFilter>().Single(w => w.name.EndsWith("wall_inner_0,1")).sharedMesh.vertices.Length);
            Transform door = Catalogue.Loaded("4001")[0];
            // The loaded door is tied to its hole by the same lpmd5.
            Assert.Equal(room.holes[1].lpmd5, door.GetComponent<ModelData>().lpmd5);
            Assert.Equal(1f, door.position.x, 2);

            // At x 6.5 the window lands on a wall of room 2.
            Catalogue.Place(run, 3, "窗", "平开窗", "单开窗", new Vector3(6.5f, 1.5f, 2.9f), () => Catalogue.Loaded("4003").Count == 1);
            HoleData window = cvc.model3ds[1].holes[1];
            Assert.Equal(HoleType.Window, window.type);
            // The window's hole takes the product's width, height and rise above the floor.
            Assert.Equal(new[] { 0.6f, 1.2f, 0.9f }, new[] { window.width, window.height, window.rise });
            Assert.Equal(window.lpmd5, Catalogue.Loaded("4003")[0].GetComponent<ModelData>().lpmd5);
        }
    }

    /// The host's command for a skylight at (2, 2.8, 1.5) in the room's ceiling, until it is loaded.
    static void PutSkylight(JobRun run, Model3D room, string ceiling)
    {
        // The host's command gives the skylight its size, its hole type and the ceiling it cuts,
        // named through homeId, ceilingName and adhere.
        Catalogue.Host.UnityFun("command=PutSkyWindow;mid=4005;url=" + run.Server.BaseUrl + "upload/unity3d/Catalogue/skylight_4005.unity3d.ec@;size=0.8,0.05,0.8"
            + ";holeType=SkyWindow;objLayer=CasementWindow;animType=Public;position=2,2.8,1.5;homeId=" + room.root.name + ";ceilingName=" + ceiling + ";adhere=" + room.root.name + "@" + ceiling);
        // Waiting for busy to clear as well as for the load means the cut is finished too; on
        // failure the message lists what the host heard.
        Assert.True(run.Until(() => Catalogue.Loaded("4005").Count == 1 && !Database.state.busy, 500), string.Join(", ", run.HostCalls.ToArray()));
    }

    [Fact]
    public void J43_ASkylightTheHostPutsOnACeilingCutsItAndLoadsInIt()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Model3D room = cvc.model3ds[0];
            string ceiling = "True_ceilingSub_0";
            PutSkylight(run, room, ceiling);
            HoleData hole = room.holes[1];
            Assert.Equal(HoleType.SkyWindow, hole.type);
            // The skylight's hole keeps four outline points on the ceiling.
            Assert.Equal(4, hole.ceilingSkyWindowHoles.Count);
            // An uncut rectangular ceiling would have four vertices, so more than four means the
            // opening was made.
            Assert.True(room.root.transform.Find(ceiling).GetComponent<MeshFilter>().sharedMesh.vertices.Length > 4, "the ceiling has no opening");
            Assert.Equal(hole.lpmd5, Catalogue.Loaded("4005")[0].GetComponent<ModelData>().lpmd5);
            Near(new Vector3(2f, 2.8f, 1.5f), Catalogue.Loaded("4005")[0].position);
        }
    }

    [Fact]
    public void J43_ASkylightInARoomUnderAnotherStoreyLeavesItWithoutARoof()
    {
        using (JobRun run = new JobRun())
        {
            // Room 2, on the second storey, stretches west over room 1.
            string xml = PlanFile.Xml(run.Server.BaseUrl, 2, "door_1").Replace("7,3,0;4,3,0<", "7,3,0;4,3,0;0,3,0;0,0,0<");
            Model3D room = PlanFile.To3D(run, 2, xml).model3ds[0];
            // A room with another storey above it has no roof, both before and after the skylight.
            Assert.Null(room.root.transform.Find("Roof1"));
            PutSkylight(run, room, "True_ceilingSub_0");
            Assert.Equal(HoleType.SkyWindow, room.holes[1].type);
            Assert.Null(room.root.transform.Find("Roof1"));
        }
    }

    [Fact]
    public void J44_AGroupLoadsItsModelsAtTheirOffsetsFromTheDropPoint()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            // Dropping the group waits for its table (2002) and for busy to clear, so every member
            // is loaded.
            Catalogue.Place(run, 1, "客厅家具", "客厅组合", "客厅组合", new Vector3(3f, 0f, 1.5f), () => Catalogue.Loaded("2002").Count == 1 && !Database.state.busy);
            Vector3 sofa = Catalogue.Loaded("2001")[0].position;
            Vector3 table = Catalogue.Loaded("2002")[0].position;
            // The group's centre (1, 0, 1.6) lands on the drop point: the sofa at (1, 0, 1) comes 0.6 in front of it.
            Assert.True(Vector3.Distance(new Vector3(3f, 0f, 0.9f), sofa) < 0.05f, sofa.ToString());
            // The table is expected 1.2 behind the sofa in z, the offset the group keeps between
            // them.
            Assert.True(Vector3.Distance(new Vector3(0f, 0f, 1.2f), table - sofa) < 0.01f, (table - sofa).ToString());
        }
    }

    [Fact]
    public void J45_ASkyDroppedOnNothingBecomesTheSkyboxAndIsKeptForThePlan()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            // Passing true drops with nothing hovered, which is what makes the drop a skybox
            // change.
            Catalogue.Drop(Catalogue.Tile(Catalogue.Tab(run, 4), "阴天"), new Vector3(3f, 0f, 1.5f), true);
            Assert.True(run.Until(() => RenderSettings.skybox != null && RenderSettings.skybox.name.StartsWith("sky_6002"), 500));
            // The command kept for the plan names the sky's mid and url, without the "@" that
            // model urls carry.
            Assert.StartsWith("command=ChangeCubemap;mid=6002;url=" + run.Server.BaseUrl + "upload/unity3d/Catalogue/sky_6002.unity3d.ec;", Database.userCubmeap);
        }
    }

    [Fact]
    public void J53_AFloorTileAndAWallpaperDroppedOnTheirFacesChangeTheirMaterialsAndThePlan()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            GameObject floor = cvc.model3ds[0].root.transform.Find("Face_Full").gameObject;
            // The floor tile is done once the floor's material comes from the tile bundle and busy
            // has cleared.
            Catalogue.Place(run, 2, "地面", "地砖", "仿古地砖", new Vector3(3f, 0f, 1.5f), () => floor.renderer.material.name.StartsWith("tile_3001") && !Database.state.busy);
            string url = run.Server.BaseUrl + "upload/unity3d/Catalogue/tile_3001.unity3d.ec@";
            Polygon room = Database.pd.polygons[0];
            // Polygon 0 is room 1; it keeps the tile's url and mid for the plan.
            Assert.Equal(new[] { url, "3001" }, new[] { room.faceObjMat, room.faceObjMatMid });
            Assert.Equal("3001", floor.GetComponent<Model3DController>().fma.pid);

            // The point lies on room 1's first inner wall, so the wallpaper lands there.
            Catalogue.Place(run, 2, "墙面", "墙纸", "米色墙纸", new Vector3(1f, 1f, 2.9f), () => room.wallInnerObjsMatMid != null && !Database.state.busy);
            // One entry per inner wall: only the first one has the wallpaper.
            Assert.Equal(new[] { "3002", null, null, null }, room.wallInnerObjsMatMid.ToArray());

            // A round post's faces come as one batch (host command REPLACEFIXEDMATERIAL_BATCH): here two walls of room 2.
            List<GameObject> walls = cvc.model3ds[1].innerWallObjs;
            // Each content entry names one wall by its instance id, so the two walls come in one
            // command.
            Catalogue.Host.UnityFun("command=ReplaceFixedMaterial_Batch;maturl=" + url + ";mid=3001;content=(objectId="
                + walls[1].GetInstanceID() + ");content=(objectId=" + walls[3].GetInstanceID() + ")");
            Assert.True(run.Until(() => Database.pd.polygons[1].wallInnerObjsMatMid != null && !Database.state.busy, 500));
            // Walls 1 and 3 of room 2 take the tile, and the others stay null.
            Assert.Equal(new[] { null, "3001", null, "3001" }, Database.pd.polygons[1].wallInnerObjsMatMid.ToArray());
            // Both walls share one material object rather than two copies.
            Assert.Same(walls[1].renderer.sharedMaterial, walls[3].renderer.sharedMaterial);
        }
    }

    [Fact]
    public void J42_OnACeilingAFlag34ModelIsScaledToItAndAFlag35ModelTilesIt()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            // What the drop on a rectangular ceilingSub sends (ViewEventManager.OnDragDrop), as the host sends it.
            GameObject ceiling = cvc.model3ds[0].root.transform.Find("True_ceilingSub_0").gameObject;
            // The corners of the rectangular ceiling give both the plane the host sends and the
            // drop position, their centre of gravity.
            Vector3[] rect = PolygonOperation.IsRectangle(ceiling);
            // One model with flag 34 and one with flag 35 go to the same ceiling.
            foreach (string item in new[] { "2005;modelFlag=34;url=" + run.Server.BaseUrl + "upload/unity3d/Catalogue/ceiling_2005.unity3d.ec@",
                "2006;modelFlag=35;url=" + run.Server.BaseUrl + "upload/unity3d/Catalogue/panel_2006.unity3d.ec@" })
            {
                Catalogue.Host.UnityFun("command=LoadObject;mid=" + item + ";adhere=" + cvc.model3ds[0].root.name + "@" + ceiling.name + ";planeVertices="
                    + Utility.Vector3ListToString(rect, "|") + ";position=" + Utility.Vector3ToString(GeometryLib.GetSpacePolyCenterOfGravity(rect), Database.floatPrecision));
                // Each load finishes before the next command is sent.
                Assert.True(run.Until(() => !Database.state.busy, 500));
            }
            // The bounds around the corners give the ceiling's size in x and z.
            Bounds area = new Bounds(rect[0], Vector3.zero);
            foreach (Vector3 v in rect) area.Encapsulate(v);
            // The flag-34 model is scaled to the ceiling's size less one wall thickness in x and
            // z, with y left at 1.
            Near(new Vector3(area.size.x - Database.homeWallThick, 1f, area.size.z - Database.homeWallThick), Catalogue.Loaded("2005")[0].localScale);
            List<Transform> tiles = Catalogue.Loaded("2006");
            // 0.3 m panels over 4 m by 3 m: 13 by 10, stretched to close the gap.
            Assert.Equal(130, tiles.Count);
            // 13 panels of 0.3 make 3.9, so each is stretched by 4 / 3.9 to cover the full 4 m.
            Assert.Equal(4f, tiles[0].localScale.x * 0.3f * 13, 3);
            Assert.Equal(3f, tiles[0].localScale.z * 0.3f * 10, 3);
        }
    }

    /// The right-click menu popped as NGUIObjectTransform pops it in BirdView: on the collider hit under the mouse.
    static NGUIRightMenuController RightClick(Collider hit)
    {
        NGUIRightMenuController menu = GameObject.Find("UI_Menu_Root").transform.Find("RightMenu").GetComponent<NGUIRightMenuController>();
        // The mouse goes over the collider's centre on the view camera's screen, where the menu
        // pops.
        Input.mousePosition = GameObject.Find("CameraView").GetComponent<Camera>().WorldToScreenPoint(hit.bounds.center);
        // An Empty type means the menu has nothing for this collider, so the test stops there.
        Assert.NotEqual(NGUIRightMenuController.PopType.Empty, menu.GetType(hit));
        menu.PopRightMenu(Input.mousePosition, hit);
        Assert.True(menu.gameObject.activeSelf);
        return menu;
    }

    [Fact]
    public void J46_TheSkirtingHeightFromTheRightClickMenu()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            NGUIRightMenuController menu = RightClick(cvc.model3ds[0].root.transform.Find("True_wall_footLine_0,1").collider);
            // The field opens with the default foot line height in centimetres.
            Assert.Equal((Database.wallLineHeight * 100).ToString(), menu.currentWallHeight);
            Transform panel = menu.transform.Find("WallHeight");
            // 12 centimetres become 0.12 m on the foot line.
            panel.Find("Height").GetComponent<UIInput>().value = "12";
            Catalogue.Click(panel.Find("OK").gameObject);
            Assert.True(run.Until(() => !menu.gameObject.activeSelf, 10));
            Assert.Equal(0.12f, cvc.model3ds[0].GetFootHeight("True_wall_footLine_0,1"), 3);
            MeshFilter[] lines = cvc.model3ds[0].root.GetComponentsInChildren<MeshFilter>();
            Assert.Equal(0.12f, lines.Single(f => f.name.EndsWith("wall_footLine_0,1")).renderer.bounds.max.y, 3);
            // Only the clicked line changes; its neighbour on wall 1,2 keeps 0.15.
            Assert.Equal(0.15f, lines.Single(f => f.name.EndsWith("wall_footLine_1,2")).renderer.bounds.max.y, 3);
            // An emptied field changes nothing, and the menu still closes.
            menu = RightClick(cvc.model3ds[0].root.transform.Find("True_wall_footLine_0,1").collider);
            panel.Find("Height").GetComponent<UIInput>().value = "";
            Catalogue.Click(panel.Find("OK").gameObject);
            Assert.True(run.Until(() => !menu.gameObject.activeSelf, 10));
            Assert.Equal(0.12f, cvc.model3ds[0].GetFootHeight("True_wall_footLine_0,1"), 3);
        }
    }

    [Fact]
    public void J46_CeilingTilingFromTheRightClickMenuReplacesThePanelByTilesOverTheCeiling()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            GameObject ceiling = cvc.model3ds[0].root.transform.Find("True_ceilingSub_0").gameObject;
            // The panel is placed by the host's command at y 2.75 under the room 1 ceiling.
            Catalogue.Host.UnityFun("command=LoadObject;mid=2005;url=" + run.Server.BaseUrl
                + "upload/unity3d/Catalogue/ceiling_2005.unity3d.ec@;position=2,2.75,1.5;adhere=" + cvc.model3ds[0].root.name + "@" + ceiling.name);
            Assert.True(run.Until(() => Catalogue.Loaded("2005").Count == 1 && !Database.state.busy, 500));

            Transform panel = RightClick(Catalogue.Loaded("2005")[0].collider).transform.Find("Ceiling");
            Catalogue.Click(panel.Find("Add").gameObject);
            Catalogue.Click(panel.Find("OK").gameObject);
            // 1 m panels over the 4 m by 3 m ceiling; the panel clicked is deleted once the host hears the batch.
            Assert.True(run.Until(Catalogue.Heard(run, "Ceiling_Tiling_Success_Batch"), 2000), string.Join(", ", run.HostCalls.ToArray()));
            // 1 m panels over 4 m by 3 m make 4 x 3 = 12, which also counts the first panel as
            // gone.
            Assert.True(run.Until(() => Catalogue.Loaded("2005").Count == 12, 100), Catalogue.Loaded("2005").Count + " objects");
            // Every panel stays at the height of the one that was clicked.
            Assert.All(Catalogue.Loaded("2005"), t => Assert.Equal(2.75f, t.position.y, 3));
        }
    }

    [Fact]
    public void J52_InTheSingleObjectViewAPartTakesAMaterialOfItsList()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Catalogue.Place(run, 1, "客厅家具", "沙发", "布艺三人沙发", new Vector3(3f, 0f, 1.5f), Catalogue.Heard(run, "LoadObject_Success_Single="));
            // The seat selected as a click selects a part (NGUIObjectTransform.Select), then the single-object view.
            Transform seat = Catalogue.Loaded("2001")[0].Find("坐垫");
            RaycastHit hit;
            // A ray from 5 above the seat's centre, pointing down, gives the hit a click would
            // give.
            Assert.True(seat.collider.Raycast(new Ray(seat.renderer.bounds.center + Vector3.up * 5f, Vector3.down), out hit, 10f));
            GameObject obj, group, sub;
            int index;
            string name;
            // The out values give the part's object, group, model, material index and name, which
            // fill the selection below.
            HomeTypeCore.Utility.FindRelevanceObjects(hit, out obj, out group, out sub, out index, out name);
            // The selection holds the single part with its current material, the same as a click
            // would leave it.
            Database.selectedObjects.Add(new SelectedObject { subList = new List<GameObject> { obj }, group = group, model = sub, subIndexList = new List<int> { index },
                subNameList = new List<string> { name }, matList = new List<Material> { obj.renderer.sharedMaterials[index] }, container = obj.transform.root.gameObject });
            // The single-object view lists the materials of the selected part.
            cvc.CameraSwitch(ViewModeName.AloneView);

            List<NGUIProductUIController> tiles = Catalogue.Tiles(run, "Materials/List");
            Assert.Equal(new[] { "红色布艺", "灰色布艺" }, Titles(tiles));
            run.Frames(60);
            // Dropping the second tile, the grey fabric, over the seat swaps the part's material.
            Catalogue.Drop(tiles[1], seat.renderer.bounds.center);
            string url = run.Server.BaseUrl + "upload/unity3d/Catalogue/fabric_grey.unity3d.ec";
            Assert.True(run.Until(Catalogue.Heard(run, "ReplaceMaterial_Success_MaterialPackage=" + url), 500), string.Join(", ", run.HostCalls.ToArray()));
            // Kept with the object for the plan (its submat entries).
            MaterialParams seatMaterial = Catalogue.Loaded("2001")[0].parent.GetComponent<ObjectData>().lp.mixPrams.Single();
            Assert.Equal(new[] { url, "坐垫" }, new[] { seatMaterial.maturl, seatMaterial.name });
        }
    }

    [Fact]
    public void ABundleThatCannotBeFetchedSendsItsUrlError()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            string url = run.Server.BaseUrl + "upload/unity3d/Catalogue/missing.unity3d.ec@";
            // No bundle exists under this url, so the load fails.
            Catalogue.Host.UnityFun("command=LoadObject;mid=9;url=" + url);
            Assert.True(run.Until(Catalogue.Heard(run, "LoadObject_Fail_URLError=" + url), 500), string.Join(", ", run.HostCalls.ToArray()));
            // After the failure busy is cleared again.
            Assert.False(Database.state.busy);
            // Nothing is left loaded under mid 9.
            Assert.Empty(Catalogue.Loaded("9"));
        }
    }
}
