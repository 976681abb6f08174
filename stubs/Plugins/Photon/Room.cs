// Stand-in for Room (Photon PUN classic 1.x): a room of the in-process game server, with its players, its master client and
// the events it keeps for players who join later (another player's instantiations and buffered RPCs, with that player's id).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly List<KeyValuePair<int, Action>> cache = new List<KeyValuePair<int, Action>>();
    internal readonly string[] propertiesListedInLobby;
    internal readonly bool visible;
    internal readonly bool open;
    internal int masterClientId;
    int nextActorId = 1;

    internal Room(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby) : base(roomName)
    {
        visible = isVisible;
        open = isOpen;
        maxPlayersField = maxPlayers;
        propertiesListedInLobby = propsToListInLobby;
        if (customRoomProperties != null) customPropertiesField.Merge(customRoomProperties);
    }

    // The player gets the next actor id; the first one in is the master client.
    internal void AddPlayer(PhotonPlayer player)
    {
        player.ID = nextActorId++;
        players.Add(player);
        playerCountField = players.Count;
        if (players.Count == 1) masterClientId = player.ID;
    }

    // True when the master client left a room that still has players: the one who joined first of them is master now.
    internal bool RemovePlayer(PhotonPlayer player)
    {
        players.Remove(player);
        playerCountField = players.Count;
        player.ID = -1;
        if (players.Count == 0 || GetPlayer(masterClientId) != null) return false;
        masterClientId = players[0].ID;
        return true;
    }

    internal PhotonPlayer GetPlayer(int id)
    {
        return players.Find(p => p.ID == id);
    }
}
