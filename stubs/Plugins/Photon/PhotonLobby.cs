// Stand-in for the Photon game server (this stand-in's class, not PUN's): the rooms of the in-process server, in static state.
// PhotonNetwork (this program's client) and PhotonClient (another player's) create, join and leave them here; a room goes when
// its last player leaves. Rooms lists them for the host or a test; Reset clears every room and this program's client.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public static class PhotonLobby
{
    static List<Room> rooms = new List<Room>();

    public static IList<Room> Rooms
    {
        get { return rooms.AsReadOnly(); }
    }

    public static void Reset()
    {
        rooms.Clear();
        PhotonNetwork.ResetState();
    }

    internal static Room Find(string name)
    {
        return rooms.Find(r => r.name == name);
    }

    internal static Room Create(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        Room room = new Room(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby);
        rooms.Add(room);
        return room;
    }

    internal static bool Joinable(Room r)
    {
        return r != null && r.open && (r.maxPlayers <= 0 || r.playerCount < r.maxPlayers);
    }

    internal static void Join(Room room, PhotonPlayer player)
    {
        room.AddPlayer(player);
        PhotonNetwork.RoomListChanged();
    }

    // The player's kept events go with it; the players still in the room lose its objects.
    internal static void Leave(Room room, PhotonPlayer player)
    {
        int actor = player.ID;
        room.cache.RemoveAll(e => e.Key == actor);
        bool masterLeft = room.RemovePlayer(player);
        if (room.playerCount == 0) rooms.Remove(room);
        PhotonNetwork.OtherLeft(room, actor, masterLeft);
        PhotonNetwork.RoomListChanged();
    }
}
