/*
 * Lists, creates and joins shared design rooms over Photon. Connect records the requested
 * operation in type, then either starts a connection or, when already connected, handles the
 * current room list at once; OnReceivedRoomListUpdate copies each room's custom properties into
 * ShareRoomInfo and then lists rooms or creates one. Creating makes this client Master and moves
 * into the network 3D view; joining makes it Client and opens the room's xml in the design or 3D
 * view controller found in the scene. The common loading bar is shown with a message of " " and
 * hidden with an empty message, and noResult flags an empty list or a request that was turned
 * down.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUINetShareController : MonoBehaviour
{
    public GameObject listContainer;

    private string listPrefab = "Net_RoomList";
    /// <summary>
    /// Set by Connect and read when the room list arrives, to choose between listing and creating.
    /// </summary>
    private NetOpType type;
    private List<ShareRoomInfo> sroomInfo;
    /// <summary>
    /// Index into sroomInfo of the ticked item, or -1 for none; reset whenever the list is rebuilt.
    /// </summary>
    private int selectItem;
    private string createRoomName;
    NGUICommUIController commController;
    public bool noResult;
    void Update()
    {

    }
    void Awake()
    {
        commController = FindObjectOfType<NGUICommUIController>();
    }
    void OnDisable()
    {
        // Progress 1.0 with an empty message hides the loading bar entirely.
        Database.commLoading.OnChange(1.0f, string.Empty);
        noResult = false;
        // A window closed without creating or joining a room disconnects.
        if (Database.clientType == ClientType.Empty)
        {
            PhotonNetwork.Disconnect();
        }
        ClearContainer();
    }

    void OnEnable()
    {
        Database.clientType = ClientType.Empty;
        selectItem = -1;
    }

    void Connect(NetOpType type)
    {
        this.type = type;
        // When not connected, the work waits for OnReceivedRoomListUpdate after the connection.
        if (!PhotonNetwork.connected)
        {
            NetController.Connect();
        }
        else
        {
            OnReceivedRoomListUpdate();
        }
    }

    /// <summary>
    /// Runs as the Photon room-list callback and also directly from Connect when already connected.
    /// </summary>
    void OnReceivedRoomListUpdate()//是回调函数
    {
        Debug.LogError("OnReceivedRoomListUpdate");
        selectItem = -1;
        sroomInfo = new List<ShareRoomInfo>();

        foreach (RoomInfo ri in PhotonNetwork.GetRoomList())
        {
            Debug.LogError("@@@@@@@@");
            ShareRoomInfo sri = new ShareRoomInfo();
            sri.roomName = ri.name;
            // Every listed room must carry the Creator, Xml, HomeId and DateTime properties.
            sri.creator = ri.customProperties["Creator"].ToString();
            sri.xml = ri.customProperties["Xml"].ToString();
            sri.homeId = ri.customProperties["HomeId"].ToString();
            sri.dateTime = ri.customProperties["DateTime"].ToString();
            sri.maxPlayers = ri.maxPlayers;
            sri.playerCount = ri.playerCount;
            sroomInfo.Add(sri);
            Debug.LogError(sri.playerCount + "/" + sri.maxPlayers);
        }

        if (type == NetOpType.GetLists)
        {
            List();
        }
        else if (type == NetOpType.CreateRoom)
        {
            // Creates only when the name is not taken; a duplicate name hides the loader and sets
            // noResult.
            if (!IsRoomExist(createRoomName))
            {
                Database.clientType = ClientType.Master;
                Database.netRoomName = createRoomName;
                OnCreateRoom();
            }
            else
            {
                Database.commLoading.OnChange(1.0f, string.Empty);
                noResult = true;
            }
        }
    }

    void List()
    {
        Database.commLoading.OnChange(1.0f, string.Empty);
        ClearContainer();

        if (sroomInfo == null || sroomInfo.Count == 0)
        {
            noResult = true;
            return;
        }

        int index = 0;
        foreach (ShareRoomInfo sri in sroomInfo)
        {
            GameObject item = NGUITools.AddChild(listContainer, Resources.Load(listPrefab) as GameObject);
            // The item's name is its index into sroomInfo, read back by OnSelectItem.
            item.name = index.ToString();

            UIToggle toggle = item.GetComponent<UIToggle>();
            if (toggle != null)
            {
                // The item itself is bound as the argument, so OnSelectItem knows which toggle
                // changed.
                EventDelegate e = new EventDelegate(this, "OnSelectItem");
                EventDelegate.Parameter p = new EventDelegate.Parameter();
                p.obj = item;
                e.parameters = new EventDelegate.Parameter[] { p };

                toggle.onChange.Add(e);//这个是监听触发函数呗。用于响应点击操作
            }

            // The label reads "name,creator,time,players/max", e.g. "Room1,user,time,2/4".
            string info = sri.roomName + "," + sri.creator + "," + sri.dateTime + "," + sri.playerCount + "/" + sri.maxPlayers;
            item.GetComponentInChildren<UILabel>().text = info;

            index++;
        }

        listContainer.GetComponent<UIGrid>().Reposition();//是排列顺序。
    }

    private void ClearContainer()
    {
        int childCount = listContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void OnSelectItem(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        // Toggles report both ticking and unticking; only a ticked item changes the selection.
        if (toggle.value)
        {
            selectItem = int.Parse(obj.name);
            Debug.LogError(obj);
        }
    }

    void CreateRoom()
    {
    }

    void OnCreateRoom()
    {
        // The state is set to Normal before OnlyBg, so the window closes and only the background
        // stays.
        transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
        transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.OnlyBg);
        string name = Application.loadedLevelName;
        // Scene names carry the isTouch prefix, e.g. "T3dView"; inside that scene the camera
        // switches to network view, otherwise the scene loads with enterNetRoom set.
        if (name == Database.isTouch+"3dView")
        {
            CameraViewController ccontroller = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
            ccontroller.CameraSwitch(ViewModeName.NetView);
        }
        else
        {
            Database.enterNetRoom = true;
            Application.LoadLevel(Database.isTouch+"3dView");
        }
    }

    void OnJoinedRoom()
    {
        // Needs a valid selectItem, which OnJoin has already checked.
        ShareRoomInfo info = sroomInfo[selectItem];
        transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
        transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.OnlyBg);
        CameraDesignController dcontroller = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        View3dUIController vcontroller = (View3dUIController)FindObjectOfType(typeof(View3dUIController));
        // The design scene's controller is tried first, then the 3D view's.
        if (dcontroller != null)
        {
            Database.enterNetRoom = true;
            dcontroller.HandleOnOpen(info.xml);
        }
        else if (vcontroller != null)
        {
            Database.enterNetRoom = true;
            vcontroller.OnOpen(info.xml);
        }
    }

    public void OnGetLists()
    {
        noResult = false;
        // A message of " " is not empty, so the loader shows without a bar while connecting.
        Database.commLoading.OnChange(1.0f, " ");
        Connect(NetOpType.GetLists);
    }

    public void OnSubmit(string name)
    {
        noResult = false;
        Debug.LogError(name);
        name = name.Trim();
        Debug.LogError("OK" + Database.userInfo.isSaved);

        // A room is offered only for a saved design with an xml url and room id, and only under a
        // non-empty trimmed name.
        if (!string.IsNullOrEmpty(Database.userInfo.xmlUrl) && Database.userInfo.isSaved && !string.IsNullOrEmpty(Database.userInfo.curSaveRoomId) && !string.IsNullOrEmpty(name))
        {
            Database.commLoading.OnChange(1.0f, " ");
            this.createRoomName = name;
            Connect(NetOpType.CreateRoom);
        }
        else
        {
            Debug.LogError("No");
            noResult = true;
        }
    }

    public void OnJoin()
    {
        noResult = false;
        if (selectItem != -1)
        {
            ShareRoomInfo info = sroomInfo[selectItem];//这个是数据源，那些小格子
            Debug.LogError(info.xml);
            // The room must still be in the last fetched list.
            if (IsRoomExist(info.roomName))
            {
                Database.clientType = ClientType.Client;
                Database.netRoomName = info.roomName;
                Database.currentRs = RoleInitState.Create(Database.roleInitStates, info.roomName, info.dateTime, info.creator);

                OnJoinedRoom();
            }
        }
        else
        {
            noResult = true;
        }
    }

    private bool IsRoomExist(string name)
    {
        // Exact, case-sensitive match over the last fetched list.
        foreach (ShareRoomInfo info in sroomInfo)
        {
            if (name == info.roomName)
            {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Room details read from a Photon room's custom properties and counts.
/// </summary>
public class ShareRoomInfo
{
    public string roomName;
    public string creator;
    public string xml;
    public string homeId;
    public string dateTime;
    public int maxPlayers;
    public int playerCount;
}
