// Stand-in for PhotonMessageInfo (Photon PUN classic 1.x): who sent an RPC or a serialization, when, and for which view.
public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    readonly double time;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        time = timestamp;
        photonView = view;
    }
}
