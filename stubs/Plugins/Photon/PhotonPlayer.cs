// Stand-in for PhotonPlayer (Photon PUN classic 1.x): a player in the in-process game server; the local one is PhotonNetwork.player.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public readonly bool isLocal;
    int actorId;
    string nameField = "";
    Hashtable properties = new Hashtable();

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        actorId = actorID;
        nameField = name;
    }

    //房间内的编号, 不在房间时为 -1
    public int ID
    {
        get { return actorId; }
    }

    internal void SetId(int id)
    {
        actorId = id;
    }

    public string name
    {
        get { return nameField; }
        set { nameField = value; }
    }

    //合并属性, 值为 null 的键被删除
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        PhotonNetwork.Merge(properties, propertiesToSet);
    }

    public override string ToString()
    {
        return string.Format("#{0:00} '{1}'", actorId, nameField);
    }
}
