// Stand-in for PUN's Extensions (Photon PUN classic 1.x): GetPhotonView on a GameObject.
using UnityEngine;

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}
