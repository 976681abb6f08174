// Stand-in for PUN's PhotonHandler (Photon PUN classic 1.x): the hidden object whose Update delivers the server's answers and
// what the other players sent (the queued callbacks).
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.DispatchCallbacks();
    }
}
