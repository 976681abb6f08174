// Stand-in for PhotonPlayer (Photon PUN classic 1.x): a player of the in-process game server; this program's is PhotonNetwork.player.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    int actorId = -1;
    string nameField;
    Hashtable properties = new Hashtable();

    public PhotonPlayer(string name)
    {
        nameField = name;
    }

    //房间内的编号, 不在房间时为 -1
    public int ID
    {
        get { return actorId; }
        internal set { actorId = value; }
    }

    public string name
    {
        get { return nameField; }
        set { nameField = value; }
    }

    //合并属性, 值为 null 的键被删除
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet != null) properties.Merge(propertiesToSet);
    }

    public override string ToString()
    {
        return string.Format("#{0:00} '{1}'", actorId, nameField);
    }
}
