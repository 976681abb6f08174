// J69-J70: shared walk-throughs over the Photon stand-in, through UI_Comm's NetShare window, for the plan of PlanFile
// saved on the server (as PlanServerJobTests saves one). The other player is a PhotonClient: the client another program
// would run, joined to the in-process game server by the test.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using static PlanServerJobTests;

public class NetShareJobTests
{
    [Fact]
    public void J69_ListsRoomsThenCreatesOneForTheSavedPlanAndWalksInItAsMaster()
    {
        using (JobRun run = new JobRun())
        {
            string id = StoredPlan(run);
            NGUISelectHomeTypeWindow w = OpenWindow("Myself");
            Assert.True(run.Until(() => OneItemLoaded(w)));
            UICamera.Notify(Items(w)[0].gameObject, "OnClick", null);
            Click("UI_Comm_Root/Open/Open");
            Assert.True(Reloaded(run, UnityEngine.Object.FindObjectOfType<CameraDesignController>()));
            Other("客厅", "other", Database.userInfo.xmlUrl, "7");

            NGUINetShareController n = Window();
            Click("UI_Comm_Root/NetShare/GetLists");
            Assert.True(run.Until(() => n.listContainer.transform.childCount == 1));
            Assert.Equal("客厅,other,2014-01-01 12:00:00,1/100", n.listContainer.GetComponentInChildren<UILabel>().text);
            Submit(" 我的房间 ");

            Assert.True(run.Until(() => NetController.go != null, 4000), "stopped in " + Application.loadedLevelName);
            Assert.Equal(new object[] { "3dView", ViewModeName.NetView, ClientType.Master }, new object[] { Application.loadedLevelName, Database.state.curViewMode, Database.clientType });
            Room room = PhotonLobby.Rooms.Single(r => r.name == "我的房间");
            Assert.Equal(new object[] { run.Server.Sessions.LocalUser, Database.userInfo.xmlUrl, id, 1, 100 },
                new object[] { room.customProperties["Creator"], room.customProperties["Xml"], room.customProperties["HomeId"], room.playerCount, room.maxPlayers });
            DateTime.Parse((string)room.customProperties["DateTime"]);
            // Its avatar and, through its own buffered RPC, the views of its animated goods (the door and the window).
            Assert.Equal(new[] { 1001, 1002, 1003 }, UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>().Select(v => v.viewID).OrderBy(i => i));
            Assert.Equal(1001, NetController.go.GetPhotonView().viewID);
            Assert.Same(NetController.go, UnityEngine.Object.FindObjectOfType<CameraViewController>().thirdPersonController);
        }
    }

    [Fact]
    public void J70_JoinsAsClientWalksWithTheMasterAndLeaves()
    {
        using (JobRun run = new JobRun())
        {
            // The master's plan, saved on the server; this user's plan is empty.
            string id = StoredPlan(run);
            PhotonClient master = Other("客厅", "other", run.Server.BaseUrl + Server.Store.RoomPath(id, Server.Store.PlanFile), id);
            int view = master.Instantiate("Roles/FullCharacter", new Vector3(1, 1, 1), Quaternion.identity)[0];

            NGUINetShareController n = Window();
            Click("UI_Comm_Root/NetShare/GetLists");
            Assert.True(run.Until(() => n.listContainer.transform.childCount == 1));
            run.Frames(1);
            UICamera.Notify(n.listContainer.transform.GetChild(0).gameObject, "OnClick", null);
            Click("UI_Comm_Root/NetShare/Join");

            Assert.True(run.Until(() => NetController.go != null, 4000), "stopped in " + Application.loadedLevelName);
            Assert.Equal(new object[] { "3dView", ViewModeName.NetView, ClientType.Client }, new object[] { Application.loadedLevelName, Database.state.curViewMode, Database.clientType });
            Assert.Equal(2, PhotonLobby.Rooms.Single().playerCount);
            Transform other = UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>().Single(v => v.viewID == view).transform;
            Assert.Equal(2001, NetController.go.GetPhotonView().viewID);

            // The master's map of its animated goods (the plan's door and window): the client's same goods take its view ids.
            ModelData[] goods = UnityEngine.Object.FindObjectsOfType(typeof(ModelData)).Cast<ModelData>()
                .Where(g => g.transform.parent.GetComponent<ObjectData>().isAnimation).ToArray();
            Assert.Equal(2, goods.Length);
            Dictionary<string, string> map = goods.ToDictionary(g => g.netmd5, g => (1002 + Array.IndexOf(goods, g)).ToString());
            master.RPC(view, "AnimtionObjectIds", PhotonTargets.AllBuffered, map);
            Assert.True(run.Until(() => goods.All(g => g.GetComponent<PhotonView>() != null)));
            Assert.Equal(map.Values, goods.Select(g => g.GetComponent<PhotonView>().viewID.ToString()));

            master.Serialize(view, Vector3.forward, false, false, new Vector3(1, 1, 100));
            run.Frames(20);
            Assert.True(other.position.z > 1.3f, other.position.ToString());

            Vector3 at = NetController.go.transform.position;
            Input.SetKey(KeyCode.Escape, true);
            run.Frames(1);
            Input.SetKey(KeyCode.Escape, false);
            run.Frames(2);
            Assert.Equal(ViewModeName.BirdView, Database.state.curViewMode);
            Assert.Equal(at, Database.currentRs.position);
            Assert.False(PhotonNetwork.connected);
            Assert.Equal(1, PhotonLobby.Rooms.Single().playerCount);
            Assert.True(other == null);
        }
    }

    // ---- the refusals ----

    [Fact]
    public void NoRoomForAPlanWithoutItsServerRoomOrUrlAndClosingTheWindowDisconnects()
    {
        using (JobRun run = new JobRun())
        {
            ToDesign(run);
            NGUINetShareController n = Window();
            // A shared plan opened from the server keeps its url but not its room id.
            Database.userInfo.xmlUrl = run.Server.BaseUrl + "plan.xml";
            Database.userInfo.isSaved = true;
            Submit("我的房间");
            Assert.True(n.noResult);

            Database.userInfo.xmlUrl = "";
            Database.userInfo.curSaveRoomId = "1";
            Submit("我的房间");
            Assert.True(n.noResult);
            run.Frames(5);
            Assert.False(PhotonNetwork.connected);

            // Listed, then closed with neither room created nor joined.
            Click("UI_Comm_Root/NetShare/GetLists");
            Assert.True(run.Until(() => PhotonNetwork.connected));
            Comm().OnCloseWindow();
            Assert.False(PhotonNetwork.connected);
            Assert.Equal(ClientType.Empty, Database.clientType);
        }
    }

    // ---- helpers ----

    /// Behind the licence check up to the plan editor, signed in, with the plan of PlanFile stored as the
    /// user's own room on the server; returns its room id.
    static string StoredPlan(JobRun run)
    {
        Database.platformType = PlatformType.Windows;
        PlayerPrefs.SetString("readProclamationTime", "2099-01-01 00:00:00");
        ToDesign(run);
        System.Xml.XmlDocument plan = new System.Xml.XmlDocument();
        plan.LoadXml(PlanFile.Xml(run.Server.BaseUrl, 1, "door_1"));
        return AddRoom(run, "roomName=共享&shareFlag=1&province=110000&city=110100", plan);
    }

    /// A room made by another player, with the properties NetController gives a room it creates.
    static PhotonClient Other(string room, string creator, string xml, string homeId)
    {
        PhotonClient other = new PhotonClient(creator);
        Hashtable props = new Hashtable();
        props.Add("Creator", creator);
        props.Add("Xml", xml);
        props.Add("HomeId", homeId);
        props.Add("DateTime", "2014-01-01 12:00:00");
        Assert.True(other.CreateRoom(room, 100, props, new[] { "Creator", "Xml", "HomeId", "DateTime" }));
        return other;
    }

    /// The toolbar's NetShare button and the window it shows.
    static NGUINetShareController Window()
    {
        Click("UI_Comm_Root/Topmenu/NetShare");
        return Comm().ngui_netShare.GetComponent<NGUINetShareController>();
    }

    static void Submit(string name)
    {
        GameObject.Find("UI_Comm_Root/NetShare/RoomName").GetComponent<UIInput>().value = name;
        Click("UI_Comm_Root/NetShare/Create");
    }
}
