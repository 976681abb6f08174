// Stand-in for RoomOptions (Photon PUN classic 1.x): the settings of a room to create.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public int maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}
