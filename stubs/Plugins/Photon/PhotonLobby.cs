// Stand-in for the Photon game server's lobby (Photon PUN classic 1.x): the rooms of the in-process server.
// This stand-in, not PUN, has this class. The rooms live in this process, in static state: enough for one player.
// A room made by the local player is removed when it empties. Reset clears every room and the whole PUN state.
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
