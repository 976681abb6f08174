// Stand-in for PhotonNetwork (Photon PUN classic 1.x): an in-process game server. The rooms live in this process
// (PhotonLobby, static state), which is enough for one player: nobody else ever joins, so nothing is sent anywhere.
// As in PUN, operations return at once and the answers come later: the callbacks (OnConnectedToPhoton, OnJoinedLobby,
// OnReceivedRoomListUpdate, OnCreatedRoom, OnJoinedRoom, OnLeftRoom, OnPhotonCreateRoomFailed, ...) are queued and
// sent by SendMessage to the objects of all MonoBehaviours on the next frame, by a hidden "PhotonMono" object.
// PhotonTargets, OnSerializeTransform and DisconnectCause are the program's own copies in its Enums.cs (this assembly
// cannot see them): RPC takes the target as System.Enum and reads it by name. The server never refuses a connection,
// so OnFailedToConnectToPhoton/OnConnectionFail (which carry a DisconnectCause) are never sent.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;

    public static bool autoJoinLobby = true;
    public static bool autoCleanUpPlayerObjects = true;
    public static int sendRateOnSerialize = 10;
    public static string gameVersion;

    static bool isConnected;
    static bool connecting;
    static bool inLobby;
    static bool offline;
    static Room currentRoom;
    static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");
    static Queue<Action> callbacks = new Queue<Action>();
    static Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static HashSet<int> allocatedViewIds = new HashSet<int>();
    static List<GameObject> instantiated = new List<GameObject>();
    static PhotonHandler handler;

    public static bool connected
    {
        get { return offline || isConnected; }
    }

    public static bool insideLobby
    {
        get { return inLobby; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return currentRoom == null ? new PhotonPlayer[0] : currentRoom.players.ToArray(); }
    }

    public static bool isMasterClient
    {
        get { return offline || (currentRoom != null && currentRoom.masterClientId == localPlayer.ID); }
    }

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && (isConnected || connecting))
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            if (value)
            {
                offline = true;
                Post("OnConnectedToMaster");
            }
            else
            {
                bool wasInRoom = currentRoom != null;
                if (wasInRoom) LeaveRoomCleanup();
                offline = false;
                Enqueue(delegate
                {
                    if (wasInRoom) Send("OnLeftRoom");
                    Send("OnDisconnectedFromPhoton");
                });
            }
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline)
        {
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
            offlineMode = false;
        }
        if (isConnected || connecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected.");
            return false;
        }
        PhotonNetwork.gameVersion = gameVersion;
        connecting = true;
        Enqueue(delegate
        {
            if (!connecting) return;
            connecting = false;
            isConnected = true;
            Send("OnConnectedToPhoton");
            ArriveOnMaster();
        });
        return true;
    }

    public static void Disconnect()
    {
        if (offline)
        {
            offlineMode = false;
            return;
        }
        if (!isConnected && !connecting) return;
        bool wasInRoom = currentRoom != null;
        if (wasInRoom) LeaveRoomCleanup();
        isConnected = false;
        connecting = false;
        inLobby = false;
        Enqueue(delegate
        {
            if (wasInRoom) Send("OnLeftRoom");
            Send("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby()
    {
        if (!isConnected || connecting || currentRoom != null || inLobby) return false;
        Enqueue(delegate
        {
            if (!isConnected || currentRoom != null || inLobby) return;
            inLobby = true;
            Send("OnJoinedLobby");
            Send("OnReceivedRoomListUpdate");
        });
        return true;
    }

    public static RoomInfo[] GetRoomList()
    {
        List<RoomInfo> list = new List<RoomInfo>();
        if (!inLobby) return list.ToArray();
        foreach (Room r in PhotonLobby.Rooms)
        {
            if (r.visible) list.Add(RoomInfo.ListedCopy(r));
        }
        return list.ToArray();
    }

    public static bool CreateRoom(string roomName)
    {
        return CreateRoom(roomName, null, null);
    }

    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        RoomOptions options = new RoomOptions();
        options.isVisible = isVisible;
        options.isOpen = isOpen;
        options.maxPlayers = maxPlayers;
        options.customRoomProperties = customRoomProperties;
        options.customRoomPropertiesForLobby = propsToListInLobby;
        return CreateRoom(roomName, options, null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom("CreateRoom")) return false;
        if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
        Enqueue(delegate
        {
            if (!CanEnterRoomNow()) return;
            if (!offline && PhotonLobby.Find(roomName) != null)
            {
                Send("OnPhotonCreateRoomFailed");
                return;
            }
            CreateAndEnter(roomName, roomOptions);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanEnterRoom("JoinRoom")) return false;
        Enqueue(delegate
        {
            if (!CanEnterRoomNow()) return;
            Room r = offline ? null : PhotonLobby.Find(roomName);
            if (!Joinable(r))
            {
                Send("OnPhotonJoinRoomFailed");
                return;
            }
            Enter(r);
        });
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom("JoinOrCreateRoom")) return false;
        Enqueue(delegate
        {
            if (!CanEnterRoomNow()) return;
            Room r = offline ? null : PhotonLobby.Find(roomName);
            if (r == null)
            {
                CreateAndEnter(roomName, roomOptions);
            }
            else if (!Joinable(r))
            {
                Send("OnPhotonJoinRoomFailed");
            }
            else
            {
                Enter(r);
            }
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!CanEnterRoom("JoinRandomRoom")) return false;
        Enqueue(delegate
        {
            if (!CanEnterRoomNow()) return;
            Room found = null;
            if (!offline)
            {
                foreach (Room r in PhotonLobby.Rooms)
                {
                    if (r.visible && Joinable(r))
                    {
                        found = r;
                        break;
                    }
                }
            }
            if (found == null)
            {
                Send("OnPhotonRandomJoinFailed");
                return;
            }
            Enter(found);
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        LeaveRoomCleanup();
        Enqueue(delegate
        {
            Send("OnLeftRoom");
            if (!offline && isConnected && currentRoom == null) ArriveOnMaster();
        });
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (currentRoom == null || !isMasterClient || masterClientPlayer == null || currentRoom.GetPlayer(masterClientPlayer.ID) == null)
        {
            Debug.LogWarning("Can not SetMasterClient(). Not in a room, not the master client, or the player is not in this room.");
            return false;
        }
        currentRoom.masterClientId = masterClientPlayer.ID;
        Post("OnMasterClientSwitched", masterClientPlayer);
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (currentRoom == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView[] pvs = go.GetComponentsInChildren<PhotonView>();
        //预制体没有 PhotonView 时补一个, 程序随后会对它调用 RPC
        if (pvs.Length == 0) pvs = new PhotonView[] { go.AddComponent<PhotonView>() };
        int instantiationId = 0;
        foreach (PhotonView v in pvs)
        {
            v.viewID = AllocateViewID();
            if (instantiationId == 0) instantiationId = v.viewID;
            v.instantiationId = instantiationId;
            v.group = group;
        }
        instantiated.Add(go);
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(localPlayer, Time.realtimeSinceStartup, pvs[0]), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null)
        {
            Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
            return;
        }
        Destroy(targetView.gameObject);
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonView v = targetGo == null ? null : targetGo.GetComponent<PhotonView>();
        if (v == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
            return;
        }
        if (!v.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + v);
            return;
        }
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    // A view id of the local player (scene ids, owner 0, when not in a room): owner * MAX_VIEW_IDS + n, n from 1.
    public static int AllocateViewID()
    {
        int owner = Math.Max(0, localPlayer.ID);
        for (int sub = 1; sub < MAX_VIEW_IDS; sub++)
        {
            int id = owner * MAX_VIEW_IDS + sub;
            if (allocatedViewIds.Contains(id) || views.ContainsKey(id)) continue;
            allocatedViewIds.Add(id);
            return id;
        }
        throw new Exception("AllocateViewID() failed. User " + owner + " is out of subIds, as all viewIDs are used.");
    }

    // ---- the in-process server's side ----

    internal static void RPC(PhotonView view, string methodName, Enum target, object[] parameters)
    {
        if (!offline && currentRoom == null)
        {
            Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped.");
            return;
        }
        string t = target == null ? "All" : target.ToString();
        if (currentRoom != null && t.Contains("Buffered"))
        {
            currentRoom.bufferedRpcs.Add(new object[] { view.viewID, methodName, parameters });
        }
        if (t.StartsWith("All") || (t == "MasterClient" && isMasterClient))
        {
            ExecuteRpc(view, methodName, parameters, localPlayer);
        }
    }

    static void ExecuteRpc(PhotonView view, string methodName, object[] parameters, PhotonPlayer sender)
    {
        if (view == null || view.gameObject == null) return;
        object[] args = parameters ?? new object[0];
        int found = 0;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (mb == null) continue;
            for (Type type = mb.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo mi in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != methodName || !IsRpc(mi)) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    object[] call = null;
                    if (ps.Length == args.Length && Matches(ps, args))
                    {
                        call = args;
                    }
                    else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) && Matches(ps, args))
                    {
                        call = new object[args.Length + 1];
                        args.CopyTo(call, 0);
                        call[args.Length] = new PhotonMessageInfo(sender, Time.realtimeSinceStartup, view);
                    }
                    if (call == null) continue;
                    found++;
                    try
                    {
                        mi.Invoke(mb, call);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }
        if (found == 0)
        {
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: " + args.Length);
        }
    }

    //[RPC] 是 Unity 的特性; 按名字认, 不依赖它在哪个程序集
    static bool IsRpc(MethodInfo mi)
    {
        foreach (object a in mi.GetCustomAttributes(true))
        {
            string n = a.GetType().Name;
            if (n == "RPC" || n == "RPCAttribute" || n == "PunRPC") return true;
        }
        return false;
    }

    static bool Matches(ParameterInfo[] ps, object[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            Type pt = ps[i].ParameterType;
            if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }

    // Every 1/sendRateOnSerialize seconds: the views of the local player send their observed component. As in PUN
    // nothing is written while the local player is alone in the room; what is written goes to the placeholder players
    // of a room added by PhotonLobby.AddRoom, that is, nowhere.
    internal static void RunViewUpdate()
    {
        if (offline || currentRoom == null || currentRoom.playerCount <= 1) return;
        foreach (PhotonView view in new List<PhotonView>(views.Values))
        {
            if (view == null || view.observed == null || view.synchronization == ViewSynchronization.Off) continue;
            if (!view.gameObject.activeInHierarchy || !view.isMine) continue;
            PhotonStream stream = new PhotonStream(true, null);
            Serialize(view, stream, new PhotonMessageInfo(localPlayer, Time.realtimeSinceStartup, view));
        }
    }

    static void Serialize(PhotonView view, PhotonStream stream, PhotonMessageInfo info)
    {
        Transform t = view.observed as Transform;
        if (t != null)
        {
            string option = view.onSerializeTransformOption == null ? "PositionAndRotation" : view.onSerializeTransformOption.ToString();
            if (option == "OnlyPosition" || option == "PositionAndRotation" || option == "All") stream.SendNext(t.localPosition);
            if (option == "OnlyRotation" || option == "PositionAndRotation" || option == "All") stream.SendNext(t.localRotation);
            if (option == "OnlyScale" || option == "All") stream.SendNext(t.localScale);
            return;
        }
        UnityEngine.MonoBehaviour mb = view.observed as UnityEngine.MonoBehaviour;
        if (mb == null) return;
        MethodInfo mi = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
        if (mi == null) return;
        try
        {
            mi.Invoke(mb, new object[] { stream, info });
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    internal static void RegisterView(PhotonView view)
    {
        if (view.viewID == 0) return;
        views[view.viewID] = view;
    }

    internal static void UnregisterView(PhotonView view)
    {
        PhotonView known;
        if (view.viewID != 0 && views.TryGetValue(view.viewID, out known) && known == view) views.Remove(view.viewID);
    }

    internal static PhotonView GetView(int viewID)
    {
        PhotonView view;
        views.TryGetValue(viewID, out view);
        return view;
    }

    internal static void RoomListChanged()
    {
        if (inLobby) Post("OnReceivedRoomListUpdate");
    }

    internal static void Merge(Hashtable target, Hashtable source)
    {
        foreach (KeyValuePair<object, object> kv in source)
        {
            if (kv.Value == null) target.Remove(kv.Key);
            else target[kv.Key] = kv.Value;
        }
    }

    static void ArriveOnMaster()
    {
        if (autoJoinLobby)
        {
            inLobby = true;
            Send("OnJoinedLobby");
            Send("OnReceivedRoomListUpdate");
        }
        else
        {
            Send("OnConnectedToMaster");
        }
    }

    static bool CanEnterRoom(string operation)
    {
        if (currentRoom != null)
        {
            Debug.LogError(operation + " failed. Client is already in a room.");
            return false;
        }
        if (!offline && (!isConnected || connecting))
        {
            Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        return true;
    }

    static bool CanEnterRoomNow()
    {
        return currentRoom == null && (offline || isConnected);
    }

    static bool Joinable(Room r)
    {
        return r != null && r.open && (r.maxPlayers <= 0 || r.playerCount < r.maxPlayers);
    }

    static void CreateAndEnter(string roomName, RoomOptions options)
    {
        Room r = new Room(roomName, options);
        r.offline = offline;
        if (!offline) PhotonLobby.Add(r);
        inLobby = false;
        r.AddPlayer(localPlayer);
        currentRoom = r;
        Send("OnCreatedRoom");
        Send("OnJoinedRoom");
    }

    static void Enter(Room r)
    {
        inLobby = false;
        r.AddPlayer(localPlayer);
        currentRoom = r;
        Send("OnJoinedRoom");
        foreach (object[] rpc in new List<object[]>(r.bufferedRpcs))
        {
            PhotonView view = GetView((int)rpc[0]);
            if (view != null) ExecuteRpc(view, (string)rpc[1], (object[])rpc[2], null);
        }
    }

    static void LeaveRoomCleanup()
    {
        Room r = currentRoom;
        currentRoom = null;
        if (autoCleanUpPlayerObjects)
        {
            foreach (GameObject go in instantiated)
            {
                if (go != null) UnityEngine.Object.Destroy(go);
            }
        }
        instantiated.Clear();
        r.RemovePlayer(localPlayer);
        localPlayer.SetId(-1);
        if (!r.offline && r.playerCount == 0) PhotonLobby.Remove(r);
    }

    // ---- callbacks ----

    internal static void Post(string methodName, params object[] args)
    {
        Enqueue(delegate { Send(methodName, args); });
    }

    static void Enqueue(Action action)
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            handler = go.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        callbacks.Enqueue(action);
    }

    // Runs what was queued before this frame; what the callbacks queue runs on the next one.
    internal static void DispatchCallbacks()
    {
        int n = callbacks.Count;
        for (int i = 0; i < n && callbacks.Count > 0; i++)
        {
            callbacks.Dequeue()();
        }
    }

    // PUN's SendMonoMessage: the message goes to every object that holds a MonoBehaviour.
    static void Send(string methodName, params object[] args)
    {
        List<GameObject> objects = new List<GameObject>();
        HashSet<GameObject> seen = new HashSet<GameObject>();
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
        {
            UnityEngine.MonoBehaviour mb = o as UnityEngine.MonoBehaviour;
            if (mb != null && seen.Add(mb.gameObject)) objects.Add(mb.gameObject);
        }
        foreach (GameObject go in objects)
        {
            if (go == null) continue;
            if (args == null || args.Length == 0) go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
            else if (args.Length == 1) go.SendMessage(methodName, args[0], SendMessageOptions.DontRequireReceiver);
            else go.SendMessage(methodName, args, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Used by PhotonLobby.Reset: the whole PUN state back to a fresh start (disconnected, no room, nothing queued).
    internal static void ResetState()
    {
        isConnected = false;
        connecting = false;
        inLobby = false;
        offline = false;
        currentRoom = null;
        localPlayer = new PhotonPlayer(true, -1, "");
        callbacks.Clear();
        views.Clear();
        allocatedViewIds.Clear();
        instantiated.Clear();
        autoJoinLobby = true;
        autoCleanUpPlayerObjects = true;
        sendRateOnSerialize = 10;
        gameVersion = null;
    }
}
