// Stand-in for Room (Photon PUN classic 1.x): a room of the in-process game server, with its players, its master client and its buffered RPCs.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
    internal List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterClientId;
    internal int nextActorId = 1;
    internal bool offline;
    internal List<object[]> bufferedRpcs = new List<object[]>();   // {viewID, method, target, parameters}

    internal Room(string roomName, RoomOptions options) : base(roomName)
    {
        if (options == null) options = new RoomOptions();
        openField = options.isOpen;
        visibleField = options.isVisible;
        maxPlayersField = options.maxPlayers;
        propertiesListedInLobby = options.customRoomPropertiesForLobby;
        if (options.customRoomProperties != null) PhotonNetwork.Merge(customPropertiesField, options.customRoomProperties);
    }

    public new int maxPlayers
    {
        get { return maxPlayersField; }
        set { maxPlayersField = value; }
    }

    public new bool open
    {
        get { return openField; }
        set { openField = value; }
    }

    public new bool visible
    {
        get { return visibleField; }
        set { visibleField = value; }
    }

    public string[] propertiesListedInLobby { get; private set; }

    internal PhotonPlayer AddPlayer(PhotonPlayer player)
    {
        player.SetId(nextActorId++);
        players.Add(player);
        playerCountField = players.Count;
        if (players.Count == 1) masterClientId = player.ID;
        return player;
    }

    internal void RemovePlayer(PhotonPlayer player)
    {
        players.Remove(player);
        playerCountField = players.Count;
        if (player.ID == masterClientId)
        {
            masterClientId = 0;
            foreach (PhotonPlayer p in players)
            {
                if (masterClientId == 0 || p.ID < masterClientId) masterClientId = p.ID;
            }
        }
    }

    internal PhotonPlayer GetPlayer(int id)
    {
        foreach (PhotonPlayer p in players)
        {
            if (p.ID == id) return p;
        }
        return null;
    }
}
