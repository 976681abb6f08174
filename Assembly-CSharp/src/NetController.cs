/*
 * Drives a networked session over Photon. Connect logs in, and enabling this component creates or
 * joins the room named in Database, depending on the client type. OnJoinedRoom spawns the
 * networked character and wires the camera, view controller and UI to it. Disabling saves the
 * character's position and camera yaw into Database.currentRs, then leaves the room and
 * disconnects, so the next join can resume from there.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
public class NetController : MonoBehaviour
{
    /// <summary>
    /// Set in OnJoinedRoom and read in OnDisable; null until a room has been joined.
    /// </summary>
    public static GameObject go;
    public GameObject lookCameraRig;
    public Camera thirdCamera;
    private int modelIndex;
    public Terrain terrain;
    public void Set(string roomName, int modelIndex)
    {
        this.roomName = roomName;
        this.modelIndex = modelIndex;
    }
    string roomName = "abc_6";
    string[] modeShapes = { "Roles/FullCharacter", "Roles/FullCharacter_Old", "Roles/FullCharacter_Max" };
    /// <summary>
    /// 链接
    /// </summary>
    public static void Connect()
    {
        PhotonNetwork.player.name = "player.example";
        ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
        ht.Add("ip", Time.time.ToString());
        PhotonNetwork.player.SetCustomProperties(ht);

        // A null or empty Database version falls back to the built-in string; Photon only matches
        // clients that connect with the same version.
        string version = string.IsNullOrEmpty(Database.version_main) ? "4.5.1.153090" : Database.version_main;

        PhotonNetwork.ConnectUsingSettings(version);
    }

    void OnDisable()
    {
        if (Database.currentRs != null && go != null)
        {
            // Saved before disconnecting so OnJoinedRoom can put the character back where it was.
            Database.currentRs.position = go.transform.position;
            Database.currentRs.rotationAngle = lookCameraRig.transform.rotation.eulerAngles.y;
            Debug.LogError("@@@@SAVE==="+Database.currentRs.position);
        }
        PhotonNetwork.LeaveRoom();//离开房间
        PhotonNetwork.Disconnect();
        lookCameraRig.SetActive(false);
    }
    void OnEnable()
    {
        // OnDisable disconnects, so enabling again afterwards requests no room until a new
        // connection is up.
        if (PhotonNetwork.connected)
        {
            Debug.LogError("##################");
            if (Database.clientType == ClientType.Master)
            {
                Debug.LogError("CreateRoom");
                //创建房间
                ExitGames.Client.Photon.Hashtable dic = new ExitGames.Client.Photon.Hashtable();
                dic.Add("Creator", Database.userInfo.userName);
                dic.Add("Xml", Database.userInfo.xmlUrl);
                dic.Add("HomeId", Database.userInfo.curSaveRoomId);
                dic.Add("DateTime", System.DateTime.Now.ToString());
                // These keys are the custom properties shown in the lobby; the room is visible,
                // open and holds up to 100 players.
                string[] strs = { "Creator", "Xml", "HomeId", "DateTime" };
                PhotonNetwork.CreateRoom(Database.netRoomName, true, true, 100, dic, strs);
            }
            else if (Database.clientType == ClientType.Client)
            {
                
                 Debug.LogError("JoinRoom");
                 PhotonNetwork.JoinRoom(Database.netRoomName);  //加入房间
            }
        }
        
    }
    IEnumerator CreateRole()
    {
        yield return new WaitForEndOfFrame();
        OnJoinedRoom();
    }

    void OnConnectedToPhoton()
    {
        Debug.Log("OnConnectedToPhoto");
    }

    void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom");
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("OnMasterClientSwitched , " + newMasterClient);
    }

    void OnPhotonCreateRoomFailed()
    {
        Debug.Log("OnPhotonCreateRoomFailed");
    }

    void OnPhotonJoinRoomFailed()
    {
        Debug.Log("OnPhotonJoinRoomFailed");
    }
    void OnCreatedRoom()
    { Debug.Log("OnCreatedRoom"); }
    void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby,autoJoinLobby = " + PhotonNetwork.autoJoinLobby);
    }

    void OnLeftLobby()
    {
        Debug.Log("OnLeftLobby");
    }

    void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");
    }

    void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("OnConnectionFail, " + cause.ToString());
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("OnFailedToConnectToPhoton, " + cause.ToString());
    }
    void OnReceivedRoomListUpdate()
    {
    }
    //进入房间
    void OnJoinedRoom()
    {
        Vector3 pos = Vector3.zero;
        float rot = 0f;
        if (Database.currentRs != null)
        {
            pos = Database.currentRs.position;
            rot = Database.currentRs.rotationAngle;
        }
        // A zero position or zero angle counts as unset and is replaced by the terrain default, so
        // a saved yaw of exactly 0 is replaced too.
        if (pos == Vector3.zero)  pos = terrain.GetComponent<TerrainController>().GetPalyerPosition();
        if (rot == 0) rot = terrain.GetComponent<TerrainController>().GetPlayerRotationAngle(pos);
        Debug.LogError(rot);
        Debug.LogError("OK" + pos); 

                // modelIndex, given through Set, must index modeShapes, which means 0 to 2.
                go = PhotonNetwork.Instantiate(modeShapes[modelIndex], pos, Quaternion.identity, 0);
        //Move 脚本自己处理
        ThirdPersonUserControl userController = go.GetComponentInChildren<ThirdPersonUserControl>();

        userController.SetCamera(thirdCamera.transform);
        userController.enabled = true;
        //摄像机绑定
        lookCameraRig.SetActive(true);
        lookCameraRig.GetComponent<FreeLookCam>().SetInitRotation(rot);
        CameraViewController cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        cvc.thirdPersonController = go;
        NGUICommUIController nguicc = FindObjectOfType<NGUICommUIController>();
        nguicc.SetState(NGUICommUIController.UIState.Normal);


        if (Database.clientType == ClientType.Master)
        {

            Dictionary<string, string> datas = cvc.SetNetAnimation();

            // AllBuffered keeps the call on the server, so players who join later also receive the
            // master's animation data.
            go.GetPhotonView().RPC("AnimtionObjectIds", PhotonTargets.AllBuffered, datas);

            Debug.LogError(go.GetPhotonView());
        }
        
    }
}
