// Stand-in for RoomInfo (Photon PUN classic 1.x): a room as the lobby lists it; customProperties holds only the properties listed in the lobby.
using ExitGames.Client.Photon;

/// <summary>
/// ListedCopy snapshots a room's name, player limit and count, copying only lobby-listed custom
/// properties the room holds.
/// </summary>
public class RoomInfo
{
    protected string nameField;
    protected Hashtable customPropertiesField = new Hashtable();
    protected int maxPlayersField;
    protected int playerCountField;

    protected RoomInfo(string roomName)
    {
        nameField = roomName;
    }

    public string name
    {
        get { return nameField; }
    }

    public Hashtable customProperties
    {
        get { return customPropertiesField; }
    }

    public int maxPlayers
    {
        get { return maxPlayersField; }
    }

    public int playerCount
    {
        get { return playerCountField; }
    }

    internal static RoomInfo ListedCopy(Room room)
    {
        RoomInfo info = new RoomInfo(room.name);
        info.maxPlayersField = room.maxPlayers;
        info.playerCountField = room.playerCount;
        if (room.propertiesListedInLobby != null)
        {
            foreach (string key in room.propertiesListedInLobby)
            {
                if (room.customProperties.ContainsKey(key)) info.customPropertiesField[key] = room.customProperties[key];
            }
        }
        return info;
    }
}
