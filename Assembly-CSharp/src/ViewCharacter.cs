/*
 * Syncs character movement over Photon: the owner streams the input stored in Database.activDatas,
 * and every other copy replays the last received input through ThirdPersonCharacter.Move each
 * physics step.
 */
using UnityEngine;

public class ViewCharacter : Photon.MonoBehaviour
{
    ThirdPersonCharacter tpc;
    ActivDatas activDatas;
    void Start()
    {
        tpc = GetComponent<ThirdPersonCharacter>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void FixedUpdate()
    {
        if (activDatas != null)
        {
            tpc.Move(activDatas.move, activDatas.crouch, activDatas.jump, activDatas.lookPos);
        }
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            if (Database.activDatas != null)
            {
                stream.SendNext(Database.activDatas.move);

                stream.SendNext(Database.activDatas.crouch);
                stream.SendNext(Database.activDatas.jump);
                stream.SendNext(Database.activDatas.lookPos);
                // Cleared after sending so each input sample goes out once; when none is pending,
                // nothing is written.
                Database.activDatas = null;
            }
        }
        else
        {
            // Values must be read in the same order they were written.
            Vector3 move = (Vector3)stream.ReceiveNext();
            bool crouch = (bool)stream.ReceiveNext();
            bool jump = (bool)stream.ReceiveNext();
            Vector3 lookPos = (Vector3)stream.ReceiveNext();
            activDatas = new ActivDatas(move, crouch, jump, lookPos);
        }

    }
    /// <summary>
    /// Makes the given player the room's master client.
    /// </summary>
    [RPC]
    void RequestMasterClient(PhotonPlayer player)
    {
        PhotonNetwork.SetMasterClient(player);
    }
}
