// Stand-in for PhotonView (Photon PUN classic 1.x): a networked object's view in the in-process game server.
// RPC runs the [RPC] methods of the components on this view's own object at once when the target includes the local
// player (All, AllBuffered, MasterClient on the master); Others go to nobody, since nobody else is in this process.
// The target is the program's PhotonTargets value (declared in its Enums.cs), taken as System.Enum and read by name;
// onSerializeTransformOption likewise holds the program's OnSerializeTransform value (null = PositionAndRotation).
using System;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    int viewIdField;

    public int ownerId;
    public int group;
    public int instantiationId;
    public Component observed;
    public ViewSynchronization synchronization;
    public Enum onSerializeTransformOption;

    public int viewID
    {
        get { return viewIdField; }
        set
        {
            PhotonNetwork.UnregisterView(this);
            viewIdField = value;
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            PhotonNetwork.RegisterView(this);
        }
    }

    public bool isSceneView
    {
        get { return ownerId == 0; }
    }

    public PhotonPlayer owner
    {
        get { return PhotonNetwork.room == null ? null : PhotonNetwork.room.GetPlayer(ownerId); }
    }

    public bool isMine
    {
        get
        {
            return PhotonNetwork.offlineMode || ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient);
        }
    }

    public void RPC(string methodName, Enum target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    void OnDestroy()
    {
        PhotonNetwork.UnregisterView(this);
    }

    public override string ToString()
    {
        return string.Format("View ({0}) {1} on {2}", viewIdField, isSceneView ? "scene" : "player " + ownerId, gameObject != null ? gameObject.name : "GO==null");
    }
}
