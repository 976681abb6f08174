// J69-J70: shared walk-throughs over the Photon stand-in, through UI_Comm's NetShare window over a plan saved on the
// server (opened from the own-plans tab, as PlanServerJobTests does). The other player is a PhotonClient: the client
// another program would run, joined to the in-process game server by the test.
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using static PlanServerJobTests;

public class NetShareJobTests
{
    [Fact]
    public void J69_ListsTheRoomsOfOtherPlayers()
    {
        using (JobRun run = new JobRun())
        {
            ToDesign(run);
            Other("客厅", "other", "http://127.0.0.1/plan.xml", "7");

            NGUINetShareController n = Window();
            Click("UI_Comm_Root/NetShare/GetLists");

            Assert.True(run.Until(() => n.listContainer.transform.childCount == 1));
            Assert.Equal("客厅,other,2014-01-01 12:00:00,1/100", n.listContainer.GetComponentInChildren<UILabel>().text);
            Assert.True(PhotonNetwork.connected);
        }
    }

    // ---- the refusals ----

    [Fact]
    public void NoRoomIsCreatedForAPlanWithoutItsServerRoomOrUrl()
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
            Assert.Equal(ClientType.Empty, Database.clientType);
        }
    }

    // ---- helpers ----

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
