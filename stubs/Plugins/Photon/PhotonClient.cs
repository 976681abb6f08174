// Stand-in (this stand-in's class, not PUN's): another player's client of the in-process game server, driven by the host or a
// test as another program would drive its PUN. It creates or joins a room, instantiates a prefab (the view ids its copies share),
// calls RPCs on its views and sends their serialized state; this program's client (PhotonNetwork) gets all of it from the room
// as from the server. Its own operations answer at once; what the others send it is not kept.
using System;
using UnityEngine;
using ExitGames.Client.Photon;

public class PhotonClient
{
    public readonly PhotonPlayer player;
    Room room;
    int lastViewSub;

    public PhotonClient(string name)
    {
        player = new PhotonPlayer(name);
    }

    public bool CreateRoom(string roomName, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (room != null || PhotonLobby.Find(roomName) != null) return false;
        room = PhotonLobby.Create(roomName, true, true, maxPlayers, customRoomProperties, propsToListInLobby);
        PhotonLobby.Join(room, player);
        return true;
    }

    public bool JoinRoom(string roomName)
    {
        Room r = PhotonLobby.Find(roomName);
        if (room != null || !PhotonLobby.Joinable(r)) return false;
        room = r;
        PhotonLobby.Join(r, player);
        return true;
    }

    // The view ids of the new object, one for each PhotonView of the prefab.
    public int[] Instantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        int[] ids = new int[((GameObject)Resources.Load(prefabName)).GetComponentsInChildren<PhotonView>().Length];
        for (int i = 0; i < ids.Length; i++) ids[i] = player.ID * PhotonNetwork.MAX_VIEW_IDS + (++lastViewSub);
        PhotonNetwork.OtherInstantiated(room, player, prefabName, position, rotation, ids);
        return ids;
    }

    public void RPC(int viewID, string methodName, Enum target, params object[] parameters)
    {
        PhotonNetwork.OtherRpc(room, player, viewID, methodName, target, parameters);
    }

    // What the view's observed component writes in OnPhotonSerializeView, in order.
    public void Serialize(int viewID, params object[] data)
    {
        PhotonNetwork.OtherSerialized(room, player, viewID, data);
    }

    public void LeaveRoom()
    {
        PhotonLobby.Leave(room, player);
        room = null;
        lastViewSub = 0;
    }
}
