// J27-J32: plans on the server, through UI_Comm's buttons and windows over HomeDesign (and 3dView), behind the licence
// check (JobRun.ToConfig) with the user signed in as a passed check leaves it. Drawing by mouse in
// HomeDesign is not joined yet, so a test's rooms are made as the editor's rectangle brush makes one
// when its loop closes (Room); rooms already on the server are stored through the service's addRoom.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test signs in and reaches HomeDesign through ToDesign, builds rooms with Room, stores
/// server rooms with AddRoom, and reads stored plans back with Stored. Opening or creating a plan
/// reloads HomeDesign with a new controller, so results are read from Design(), not from the cdc
/// taken at the start.
/// </summary>
public class PlanServerJobTests
{
    [Fact]
    public void J27_NewPlanOffersToSaveThenStartsEmpty()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            Room(cdc, 0, 0, 4, 3);

            // NotSave discards the room. After the reload the editor is empty, and the plan counts
            // as saved.
            Assert.True(NewThroughTheHint(run, cdc, "NotSave"));
            Assert.Empty(Design().polygons);
            Assert.True(Database.userInfo.isSaved);
        }
    }

    [Fact]
    public void J28_SaveOverwritesThePlansRoom()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            // The server room holds one polygon and the editor two, so the count shows whether
            // Save wrote.
            string id = EditedPlanOfARoom(run, cdc, run.Server.Sessions.LocalUser);

            Click("UI_Comm_Root/Topmenu/Save");

            Assert.True(run.Until(() => Comm().ngui_versatileMessage.activeSelf));
            Assert.Equal("保存成功！", Comm().v_message);
            Assert.Equal(2, Stored(run, id).GetElementsByTagName("polygon").Count);
            // Only the homeType element is compared, so the rest of the stored XML may differ from
            // the editor's.
            Assert.Equal(HomeType(cdc.GetXmlDocument()), HomeType(Stored(run, id)));
        }
    }

    [Fact]
    public void J29_SaveAsStoresANewRoomThatReopens()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            Room(cdc, 0, 0, 4, 3);
            string[] outlines = Outlines(cdc);

            Click("UI_Comm_Root/Topmenu/SaveAs");
            NGUISaveAsWindow w = Comm().ngui_saveAs.GetComponent<NGUISaveAsWindow>();
            NGUIProvinceCityAreaController region = w.GetComponent<NGUIProvinceCityAreaController>();
            // Waits until the window has filled in its defaults, authority 1 and city 110100,
            // before changing anything.
            Assert.True(run.Until(() => w.selAuthority == 1 && region.curCityKey == "110100"));
            w.roomInput.value = "新家";
            UICamera.Notify(Radio(w.roomType, "三居室"), "OnClick", null);
            UICamera.Notify(Radio(w.authority, "对所有用户可见"), "OnClick", null);
            Click("UI_Comm_Root/SaveAs/PanelNormal/Save");

            Assert.True(run.Until(() => !string.IsNullOrEmpty(Database.userInfo.curSaveRoomId)));
            string id = Database.userInfo.curSaveRoomId;
            LitJson.JsonData room = run.Server.Store.Room(id);
            // The province 110000 was never chosen; it is expected to come from the default city
            // 110100.
            Assert.Equal(new[] { "新家", "3", "2", "110000", "110100", "designer" },
                new[] { "roomName", "roomType", "shareFlag", "province", "city", "owner" }.Select(k => Server.Store.Field(room, k)).ToArray());
            Assert.Equal(HomeType(cdc.GetXmlDocument()), HomeType(Stored(run, id)));

            // Opens the stored plan by its URL; the outlines must match the ones taken before
            // saving.
            cdc.HandleOnOpen(run.Server.BaseUrl + Server.Store.RoomPath(id, Server.Store.PlanFile));
            Assert.True(Reloaded(run, cdc));
            Assert.Equal(outlines, Outlines(Design()));
        }
    }

    [Fact]
    public void J29_APlaceChosenBeforeTheLastOnesListArrivesShowsItsOwnList()
    {
        using (JobRun run = new JobRun())
        {
            Room(ToDesign(run), 0, 0, 4, 3);
            // The second province's and the second city's lists come after the first one's.
            Func<Server.Call, LitJson.JsonData> areas = Server.Trades.Table()["diy3d_queryAreaList"];
            // Wraps the stock handler, so only area ids 440000 and 440300 are slowed and every
            // other id is answered as before.
            run.Server.Register("diy3d_queryAreaList", c =>
            {
                if (c.Form.Get("areaId") == "440000" || c.Form.Get("areaId") == "440300") System.Threading.Thread.Sleep(300);
                return areas(c);
            });
            Click("UI_Comm_Root/Topmenu/SaveAs");
            NGUIProvinceCityAreaController region = Comm().ngui_saveAs.GetComponent<NGUIProvinceCityAreaController>();
            Assert.True(run.Until(() => region.curCityKey == "110100"));

            // The two provinces are set back to back, so the first province's answer arrives while
            // the second's is still pending.
            region.pList.value = "浙江省";
            region.pList.value = "广东省";
            Assert.True(run.Until(() => region.cityList.Contains("广州市")), string.Join(",", region.cityList));
            region.cList.value = "深圳市";
            Assert.True(run.Until(() => region.areaList.Contains("罗湖区")), string.Join(",", region.areaList));
            // The late list is the one shown: a leading entry, then the chosen province's cities.
            Assert.Equal(new[] { "不限", "广州市", "深圳市" }, region.cityList);
            // The early answers are still cached, each under its own id.
            Assert.Equal("杭州市", Database.cityList["330000"]["330100"]);
            Assert.Equal("越秀区", Database.areaList["440100"]["440104"]);
        }
    }

    [Fact]
    public void J30_FindsSharedPlansFiltersPagesAndOpensOne()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            Room(cdc, 0, 0, 4, 3);
            string[] outlines = Outlines(cdc);
            for (int i = 1; i <= 9; i++)
            {
                // Only the fifth room has roomType 3, so a search that returns it alone shows the
                // type filter is applied.
                AddRoom(run, "roomName=户型" + i + "&shareFlag=2&province=110000&city=110100&roomType=" + (i == 5 ? 3 : 1), cdc.GetXmlDocument());
            }
            // The private room (shareFlag 1) should not appear in the shared list.
            AddRoom(run, "roomName=私有&shareFlag=1&province=110000&city=110100", cdc.GetXmlDocument());
            // A second room is drawn, so reopening the stored one can be told apart by its
            // outlines.
            Room(cdc, 6, 0, 9, 3);

            NGUISelectHomeTypeWindow w = OpenWindow("Exist");
            // Waits for a full first page and a page-2 button. With nine shared rooms, page 2
            // holding a single item shows that the private room is left out.
            Assert.True(run.Until(() => Items(w).Length == Server.Rooms.PageSize && w.pageContainer.transform.Find("2") != null));
            UICamera.Notify(w.pageContainer.transform.Find("2").gameObject, "OnClick", null);
            Assert.True(run.Until(() => Items(w).Length == 1));
            w.typeList.value = w.tList[3];
            Click("UI_Comm_Root/Open/Search");
            Assert.True(run.Until(() => OneItemLoaded(w)));
            Assert.Equal("户型5", Items(w)[0].data.roomName);

            GameObject item = Items(w)[0].gameObject;
            UICamera.Notify(item, "OnClick", null);
            // Two clicks and then a double click, as a real double click sends them, open the
            // plan.
            UICamera.Notify(item, "OnClick", null);
            UICamera.Notify(item, "OnDoubleClick", null);

            Assert.True(Reloaded(run, cdc));
            Assert.Equal(outlines, Outlines(Design()));
            // A shared plan is expected to open with its name but no room id.
            Assert.Equal(new[] { "户型5", "" }, new[] { Database.userInfo.roomName, Database.userInfo.curSaveRoomId });
        }
    }

    [Fact]
    public void TheOwnTabListsPrivatePlansOfAnyRegionAndOpensOneWithItsRoom()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            Room(cdc, 0, 0, 4, 3);
            string id = AddRoom(run, "roomName=上海的家&shareFlag=1&province=310000&city=310100", cdc.GetXmlDocument());
            // Counts the window's requests for the shared list.
            var lists = run.Watch("diy3d_queryRoomList");

            NGUISelectHomeTypeWindow w = OpenWindow("Exist");
            // Waits for the window's first list request, then switches to the own tab.
            Assert.True(run.Until(() => lists.Count == 1));
            UICamera.Notify(w.my.gameObject, "OnClick", null);
            Assert.True(run.Until(() => OneItemLoaded(w)));
            UICamera.Notify(Items(w)[0].gameObject, "OnClick", null);
            Click("UI_Comm_Root/Open/Open");

            Assert.True(Reloaded(run, cdc));
            // The own plan opens with its name and its room id.
            Assert.Equal(new[] { "上海的家", id }, new[] { Database.userInfo.roomName, Database.userInfo.curSaveRoomId });
        }
    }

    [Fact]
    public void J31_DeletesOwnPlanAndListsAgain()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            Room(cdc, 0, 0, 4, 3);
            string id = AddRoom(run, "roomName=旧&shareFlag=1&province=110000&city=110100", cdc.GetXmlDocument());
            // Counts own-list requests. The window's opening list and the list after the delete
            // make two.
            var lists = run.Watch("diy3d_queryMyRoomList");

            NGUISelectHomeTypeWindow w = OpenWindow("Myself");
            Assert.True(run.Until(() => OneItemLoaded(w)));
            UICamera.Notify(Items(w)[0].gameObject, "OnClick", null);
            Click("UI_Comm_Root/Open/Delete");
            Click("UI_Comm_Root/Open/PanelDelete/OK");

            // Two lists and a closed confirmation panel mean the delete has gone through and the
            // list has been fetched again.
            Assert.True(run.Until(() => lists.Count == 2 && !w.panelDelete.activeSelf));
            Assert.Null(run.Server.Store.Room(id));
            Assert.Empty(Items(w));
        }
    }

    [Fact]
    public void J32_HostCommandOpensAPlanByRoomIdOrUrl()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            Room(cdc, 0, 0, 4, 3);
            string[] outlines = Outlines(cdc);
            string id = AddRoom(run, "roomName=主机户型&shareFlag=1", cdc.GetXmlDocument());
            Room(cdc, 6, 0, 9, 3);

            // The host command names the room by id, with a default province and city.
            UnityFun("command=PRELOADHOMETYPE;roomId=" + id + ";defaultProvince=310000;defaultCity=310100");
            Assert.True(Reloaded(run, cdc));
            Assert.Equal(outlines, Outlines(Design()));
            Assert.Equal("主机户型", Database.userInfo.roomName);
            // The default city given in the command is expected to become index 1.
            Assert.Equal(1, Database.defaultCityIndex);
            Assert.False(Database.state.busy);

            // The reload replaced the controller, so the new one is taken before drawing the extra
            // room.
            cdc = Design();
            Room(cdc, 6, 0, 9, 3);
            // The same plan, this time named by URL.
            UnityFun("command=PRELOADHOMETYPE;url=" + run.Server.BaseUrl + Server.Store.RoomPath(id, Server.Store.PlanFile));
            Assert.True(Reloaded(run, cdc));
            Assert.Equal(outlines, Outlines(Design()));
        }
    }

    [Fact]
    public void J28_J30_In3dViewSaveStoresThe3DPlanAndOpenRebuildsTheHouse()
    {
        using (JobRun run = new JobRun())
        {
            // The house here comes from PlanFile, built in 3D.
            CameraViewController cvc = PlanFile.To3D(run);
            string[] outlines = Outlines(Database.pd.polygons);
            SignIn(run);
            // The room holds an empty plan until the save; then the 3D plan (XMLManager.SaveContent).
            string id = AddRoom(run, "roomName=旧&shareFlag=1&province=110000&city=110100", new XmlDocument());
            Database.userInfo.curSaveRoomId = id;
            Database.userInfo.isSaved = false;

            Click("UI_Comm_Root/Topmenu/Save");

            Assert.True(run.Until(() => Comm().ngui_versatileMessage.activeSelf));
            Assert.Equal("保存成功！", Comm().v_message);
            // PlanFile's two rooms, and its door and window.
            Assert.Equal(new[] { 2, 2 }, new[] { "polygon", "holedata" }.Select(t => Stored(run, id).GetElementsByTagName(t).Count));
            // The message is closed before the open window is used.
            Click("UI_Comm_Root/VersatileMessage/OK");

            NGUISelectHomeTypeWindow w = OpenWindow("Myself");
            Assert.True(run.Until(() => OneItemLoaded(w)));
            UICamera.Notify(Items(w)[0].gameObject, "OnClick", null);
            Click("UI_Comm_Root/Open/Open");

            // A second CompleteHomeCreate call means the house was built again from the stored
            // plan.
            Assert.True(run.Until(() => run.HostCalls.Count(c => c == "unityExternal(CompleteHomeCreate)") == 2, 4000));
            Assert.NotEqual(cvc, UnityEngine.Object.FindObjectOfType<CameraViewController>());
            Assert.Equal(Database.isTouch + "3dView", Application.loadedLevelName);
            Assert.Equal(outlines, Outlines(Database.pd.polygons));
            Assert.All(Database.pd.polygons, p => Assert.NotNull(GameObject.Find("HomeRoot_" + p.id)));
            // The mids PlanFile gave: the door and window as type plus id, and the lamp.
            Assert.Equal(new[] { "Door1", "Lamp1", "Window2" }, UnityEngine.Object.FindObjectsOfType(typeof(ObjectData)).Cast<ObjectData>().Select(o => o.lp.mid).OrderBy(m => m).ToArray());
        }
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void SaveWithNoRoomShowsNoRoom()
    {
        using (JobRun run = new JobRun())
        {
            ToDesign(run);
            // Counts addRoom requests.
            var adds = run.Watch("diy3d_addRoom");

            Click("UI_Comm_Root/Topmenu/Save");

            Assert.True(run.Until(() => Comm().ngui_noRoom.activeSelf));
            // Ten more frames give a request time to appear before the check that none was made.
            run.Frames(10);
            Assert.Empty(adds);
        }
    }

    [Fact]
    public void APlanOpenedWithNotSaveOpenFileIsNotOverwritten()
    {
        using (JobRun run = new JobRun())
        {
            // Set before ToDesign, so the flag is in place when the editor starts.
            PlayerPrefs.SetString("notSaveOpenFile", "True");
            string id = EditedPlanOfARoom(run, ToDesign(run), run.Server.Sessions.LocalUser);

            Click("UI_Comm_Root/Topmenu/Save");

            Assert.True(run.Until(() => Comm().ngui_versatileMessage.activeSelf));
            Assert.Equal("不能覆盖原文件！", Comm().v_message);
            run.Frames(10);
            // The refused save leaves the stored plan at its one polygon.
            Assert.Equal(1, Stored(run, id).GetElementsByTagName("polygon").Count);
        }
    }

    [Fact]
    public void SaveToAnotherUsersRoomShowsTheRefusal()
    {
        using (JobRun run = new JobRun())
        {
            // The room belongs to another user.
            string id = EditedPlanOfARoom(run, ToDesign(run), "other");

            Click("UI_Comm_Root/Topmenu/Save");

            Assert.True(run.Until(() => Comm().ngui_versatileMessage.activeSelf));
            Assert.Equal("保存失败！不是您的户型 (not your room)", Comm().v_message);
            Assert.Equal(1, Stored(run, id).GetElementsByTagName("polygon").Count);
            // After the refusal the plan still counts as unsaved.
            Assert.False(Database.userInfo.isSaved);
        }
    }

    [Fact]
    public void NewAfterSavingFirstSavesToTheRoomThenStartsEmpty()
    {
        using (JobRun run = new JobRun())
        {
            CameraDesignController cdc = ToDesign(run);
            string id = EditedPlanOfARoom(run, cdc, run.Server.Sessions.LocalUser);

            Assert.True(NewThroughTheHint(run, cdc, "Save"));
            Assert.Empty(Design().polygons);
            // Save in the hint writes the two-room plan to the room before the editor starts again
            // empty.
            Assert.Equal(2, Stored(run, id).GetElementsByTagName("polygon").Count);
        }
    }

    // ---- helpers ----

    /// Config, UI_Comm and HomeDesign, with the user signed in.
    internal static CameraDesignController ToDesign(JobRun run)
    {
        run.ToConfig();
        SignIn(run);
        // Waits up to 4000 for a controller, then two frames, so the newly loaded editor has
        // started before tests draw in it.
        Assert.True(run.Until(() => Design() != null, 4000), "stopped in " + Application.loadedLevelName);
        run.Frames(2);
        return Design();
    }

    /// The user signed in as ClientInit.OnCallback_Login leaves it.
    static void SignIn(JobRun run)
    {
        Database.userInfo.userName = run.Server.Sessions.LocalUser;
        // Opens a session on the test server, the same session the save and list calls use.
        Database.userInfo.jsessionid = run.Server.Sessions.Open(run.Server.Sessions.LocalUser);
        Database.userInfo.isLogin = true;
    }

    /// The New button, then `button` of the unsaved-changes hint; true once HomeDesign has reloaded.
    static bool NewThroughTheHint(JobRun run, CameraDesignController cdc, string button)
    {
        Click("UI_Comm_Root/Topmenu/New");
        Assert.True(run.Until(() => Comm().ngui_newHint.activeSelf));
        Click("UI_Comm_Root/NewHint/" + button);
        return Reloaded(run, cdc);
    }

    /// True once HomeDesign has loaded again and its editor has started.
    internal static bool Reloaded(JobRun run, CameraDesignController old)
    {
        bool ok = run.Until(() => Design() != null && Design() != old);
        run.Frames(2);
        return ok;
    }

    /// A room as the rectangle brush makes it when its second click closes the loop
    /// (CameraDesignController.Update, DesginOps.BrushAutoRectangle).
    internal static void Room(CameraDesignController cdc, float x0, float y0, float x1, float y1)
    {
        Polygon p = cdc.CreateNewPolygon();
        p.Add(new Vector3(x0, y0, 0));
        // Replaces the single vertex with the rectangle whose diagonal runs to (x1, y1). For
        // example, (0, 0) and (4, 3) give a 4 × 3 room.
        p.vs = Utility.GetDiagonalLineRect(p.vs[0], new Vector3(x1, y1, 0));
        p.isLoop = true;
        p.ReBuild();
        // Marks the plan changed; the tests that go through the unsaved-changes hint rely on this.
        Database.userInfo.isSaved = false;
    }

    /// A room stored as a server room of `owner` and open from it (curSaveRoomId, as OnSelectHome
    /// leaves an own plan), then a second room drawn; returns the roomId.
    internal static string EditedPlanOfARoom(JobRun run, CameraDesignController cdc, string owner)
    {
        Room(cdc, 0, 0, 4, 3);
        // Stored before the second room is drawn, so the server room has one polygon.
        string id = AddRoom(run, "roomName=旧&shareFlag=1", cdc.GetXmlDocument());
        LitJson.JsonData room = run.Server.Store.Room(id);
        // The owner is overwritten after storing, so a room can belong to any user name.
        room["owner"] = owner;
        run.Server.Store.SaveRoom(room, null, null);
        Database.userInfo.curSaveRoomId = id;
        Room(cdc, 6, 0, 9, 3);
        return id;
    }

    /// Stores a room through the service's addRoom (the form fields given, the plan, a blank picture).
    internal static string AddRoom(JobRun run, string fields, XmlDocument plan)
    {
        Server.Form form = new Server.Form();
        // Base64 contains +, / and =, which would break a URL-encoded form, so the encoded plan
        // and picture are escaped again.
        form.AddUrlEncoded("tradeId=diy3d_addRoom&" + fields
            + "&xmlFile=" + Uri.EscapeDataString(Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(plan)))
            + "&smallPicture=" + Uri.EscapeDataString(Convert.ToBase64String(HomeTypeCore.Utility.ReadScreen(16))));
        // The call goes to the server's handler directly, without HTTP, and the new room's id is
        // read from the answer.
        return run.Server.Handle(new Server.Call(run.Server, form, null, run.Server.BaseUrl))["roomId"].ToString();
    }

    internal static XmlDocument Stored(JobRun run, string id)
    {
        XmlDocument doc = new XmlDocument();
        // RoomPath begins with "store/", which is cut off to map the path onto the store's
        // directory.
        doc.Load(Path.Combine(run.Server.StoreDir, Server.Store.RoomPath(id, Server.Store.PlanFile).Substring("store/".Length)));
        return doc;
    }

    static string HomeType(XmlDocument plan)
    {
        return plan.GetElementsByTagName("homeType")[0].OuterXml;
    }

    static string[] Outlines(CameraDesignController cdc)
    {
        return Outlines(cdc.polygons);
    }

    static string[] Outlines(System.Collections.Generic.IEnumerable<Polygon> rooms)
    {
        // Each polygon becomes its vertices to three decimals, joined by ";". The list is sorted,
        // so polygon order does not matter, though vertex order within a polygon does.
        return rooms.Select(p => string.Join(";", p.vs.Select(v => v.ToString("F3")))).OrderBy(s => s).ToArray();
    }

    /// The toolbar button `button` (Exist or Myself) and the open window it shows.
    internal static NGUISelectHomeTypeWindow OpenWindow(string button)
    {
        Click("UI_Comm_Root/Topmenu/" + button);
        return Comm().ngui_open.GetComponent<NGUISelectHomeTypeWindow>();
    }

    /// One plan listed, and its picture loaded (before that it does not open).
    internal static bool OneItemLoaded(NGUISelectHomeTypeWindow w)
    {
        return Items(w).Length == 1 && Items(w)[0].data != null && Items(w)[0].data.isEnable;
    }

    internal static NGUIAutoLoad[] Items(NGUISelectHomeTypeWindow w)
    {
        return w.listContainer.GetComponentsInChildren<NGUIAutoLoad>();
    }

    internal static GameObject Radio(UIPanel panel, string text)
    {
        // Finds the label with that text and returns its parent, the object that takes the click.
        // First throws if no label has that text.
        return panel.GetComponentsInChildren<UILabel>().First(l => l.text == text).transform.parent.gameObject;
    }

    static void UnityFun(string command)
    {
        // The entry point that host commands come in through.
        UnityEngine.Object.FindObjectOfType<CommScript>().UnityFun(command);
    }

    internal static void Click(string path)
    {
        // GameObject.Find takes a path through the hierarchy here, such as a button under
        // UI_Comm_Root.
        UICamera.Notify(GameObject.Find(path), "OnClick", null);
    }

    static CameraDesignController Design()
    {
        // Null while no HomeDesign is loaded; the waits above rely on this.
        return UnityEngine.Object.FindObjectOfType<CameraDesignController>();
    }

    internal static NGUICommUIController Comm()
    {
        return UnityEngine.Object.FindObjectOfType<NGUICommUIController>();
    }
}
