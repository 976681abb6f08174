// Stand-in for PhotonView (Photon PUN classic 1.x): a networked object's view in the in-process game server, known by its id.
// RPC runs the [RPC] methods of the components on this view's own object at once when the target includes this player (All,
// AllBuffered, MasterClient on the master); the other players are not in this process. The target is the program's
// PhotonTargets value (declared in its Enums.cs), taken as System.Enum and read by name; onSerializeTransformOption likewise
// holds the program's OnSerializeTransform value (null = PositionAndRotation).
using System;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    int viewIdField;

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
            PhotonNetwork.RegisterView(this);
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
}
