// Stand-in for the Photon game server's lobby (Photon PUN classic 1.x): the rooms of the in-process server.
// This stand-in, not PUN, has this class. The rooms live in this process, in static state: enough for one player.
// A room made by the local player is removed when it empties; the host or a test can add rooms "made by others"
// (AddRoom), whose players are placeholders that never act. Reset clears every room and the whole PUN state.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public static class PhotonLobby
{
    static List<Room> rooms = new List<Room>();

    public static IList<Room> Rooms
    {
        get { return rooms.AsReadOnly(); }
    }

    // Adds a room held by playerCount other players (at least 1); the first of them is its master client.
    public static Room AddRoom(string name, Hashtable customProperties, string[] propertiesListedInLobby, int maxPlayers, int playerCount)
    {
        RoomOptions options = new RoomOptions();
        options.maxPlayers = maxPlayers;
        options.customRoomProperties = customProperties;
        options.customRoomPropertiesForLobby = propertiesListedInLobby;
        Room room = new Room(name, options);
        for (int i = 0; i < System.Math.Max(1, playerCount); i++)
        {
            room.AddPlayer(new PhotonPlayer(false, -1, "Player" + (i + 1)));
        }
        rooms.Add(room);
        PhotonNetwork.RoomListChanged();
        return room;
    }

    public static bool RemoveRoom(string name)
    {
        Room room = Find(name);
        if (room == null) return false;
        rooms.Remove(room);
        PhotonNetwork.RoomListChanged();
        return true;
    }

    public static void Reset()
    {
        rooms.Clear();
        PhotonNetwork.ResetState();
    }

    internal static Room Find(string name)
    {
        foreach (Room r in rooms)
        {
            if (r.name == name) return r;
        }
        return null;
    }

    internal static void Add(Room room)
    {
        rooms.Add(room);
    }

    internal static void Remove(Room room)
    {
        rooms.Remove(room);
    }
}
