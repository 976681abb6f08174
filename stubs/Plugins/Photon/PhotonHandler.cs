// Stand-in for PUN's PhotonHandler (Photon PUN classic 1.x): the hidden object whose Update delivers the server's answers
// (the queued callbacks) and runs the views' serialization at sendRateOnSerialize.
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
    float nextSerialize;

    void Update()
    {
        PhotonNetwork.DispatchCallbacks();
        if (Time.time >= nextSerialize)
        {
            nextSerialize = Time.time + 1.0f / Mathf.Max(1, PhotonNetwork.sendRateOnSerialize);
            PhotonNetwork.RunViewUpdate();
        }
    }
}
