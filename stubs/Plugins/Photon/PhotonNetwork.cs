// Stand-in for PhotonNetwork (Photon PUN classic 1.x): this program's client of the in-process game server (PhotonLobby holds
// the rooms and their players; PhotonClient is another player's client, driven by the host or a test). As in PUN, operations
// return at once and the answers come on a later frame: the callbacks (OnConnectedToPhoton, OnJoinedLobby,
// OnReceivedRoomListUpdate, OnCreatedRoom, OnJoinedRoom, OnLeftRoom, OnMasterClientSwitched, OnPhotonCreateRoomFailed,
// OnPhotonJoinRoomFailed, OnDisconnectedFromPhoton) and what the other players send (their instantiations, RPCs and views'
// serialized state) are queued and run by the hidden "PhotonMono" object's Update; callbacks go by SendMessage to every active
// object that holds a MonoBehaviour. What this client sends goes to its own views only: the other players are no programs in
// this process. PhotonTargets and OnSerializeTransform are the program's own copies in its Enums.cs (this assembly cannot see
// them): they are taken as System.Enum and read by name. The server never refuses a connection.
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

    static bool isConnected;
    static bool connecting;
    static bool inLobby;
    static Room currentRoom;
    static PhotonPlayer localPlayer = new PhotonPlayer("");
    static Queue<Action> callbacks = new Queue<Action>();
    static Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static HashSet<int> allocatedViewIds = new HashSet<int>();
    static Dictionary<GameObject, int> instantiated = new Dictionary<GameObject, int>();   // 网络物体 -> 创建它的玩家
    static PhotonHandler handler;

    public static bool connected
    {
        get { return isConnected; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (isConnected || connecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected.");
            return false;
        }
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
        if (!isConnected && !connecting) return;
        bool wasInRoom = currentRoom != null;
        if (wasInRoom) Leave();
        isConnected = false;
        connecting = false;
        inLobby = false;
        Enqueue(delegate
        {
            if (wasInRoom) Send("OnLeftRoom");
            Send("OnDisconnectedFromPhoton");
        });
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

    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (!CanEnterRoom("CreateRoom")) return false;
        Enqueue(delegate
        {
            if (currentRoom != null || !isConnected) return;
            if (PhotonLobby.Find(roomName) != null)
            {
                Send("OnPhotonCreateRoomFailed");
                return;
            }
            Enter(PhotonLobby.Create(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby), true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanEnterRoom("JoinRoom")) return false;
        Enqueue(delegate
        {
            if (currentRoom != null || !isConnected) return;
            Room r = PhotonLobby.Find(roomName);
            if (!PhotonLobby.Joinable(r))
            {
                Send("OnPhotonJoinRoomFailed");
                return;
            }
            Enter(r, false);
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
        Leave();
        Enqueue(delegate
        {
            Send("OnLeftRoom");
            if (isConnected && currentRoom == null) ArriveOnMaster();
        });
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (currentRoom == null || currentRoom.masterClientId != localPlayer.ID || masterClientPlayer == null || currentRoom.GetPlayer(masterClientPlayer.ID) == null)
        {
            Debug.LogWarning("Can not SetMasterClient(). Not in a room, not the master client, or the player is not in this room.");
            return false;
        }
        currentRoom.masterClientId = masterClientPlayer.ID;
        Enqueue(delegate { Send("OnMasterClientSwitched", masterClientPlayer); });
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
        int count = prefab == null ? 0 : prefab.GetComponentsInChildren<PhotonView>().Length;
        if (count == 0)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder and has a PhotonView.");
            return null;
        }
        int[] ids = new int[count];
        for (int i = 0; i < count; i++) ids[i] = AllocateViewID();
        return Spawn(prefab, position, rotation, ids, localPlayer.ID);
    }

    // A view id of the local player: owner * MAX_VIEW_IDS + n, n from 1 (owner 0 outside a room).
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

    // ---- the views: RPCs and serialized state ----

    internal static void RPC(PhotonView view, string methodName, Enum target, object[] parameters)
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped.");
            return;
        }
        string t = target.ToString();
        if (t.StartsWith("All") || (t == "MasterClient" && currentRoom.masterClientId == localPlayer.ID)) ExecuteRpc(view, methodName, parameters);
    }

    // Runs the [RPC] methods named methodName, whose parameters take the arguments, of the components on the view's object.
    static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        int found = 0;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type type = mb.GetType(); type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo mi in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != methodName || !mi.IsDefined(typeof(RPC), true) || !Takes(mi.GetParameters(), args)) continue;
                    found++;
                    Invoke(mi, mb, args);
                }
            }
        }
        if (found == 0)
        {
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: " + args.Length);
        }
    }

    static bool Takes(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length) return false;
        for (int i = 0; i < args.Length; i++)
        {
            Type pt = ps[i].ParameterType;
            if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }

    static void Invoke(MethodInfo mi, object target, object[] args)
    {
        try
        {
            mi.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    // Another player's view state: an observed Transform takes the values its onSerializeTransformOption names, in order; an
    // observed script reads them in OnPhotonSerializeView.
    static void Deserialize(PhotonView view, object[] data, PhotonPlayer sender)
    {
        PhotonStream stream = new PhotonStream(false, data);
        Transform t = view.observed as Transform;
        if (t != null)
        {
            string option = view.onSerializeTransformOption == null ? "PositionAndRotation" : view.onSerializeTransformOption.ToString();
            if (option.Contains("Position") || option == "All") t.localPosition = (Vector3)stream.ReceiveNext();
            if (option.Contains("Rotation") || option == "All") t.localRotation = (Quaternion)stream.ReceiveNext();
            if (option.Contains("Scale") || option == "All") t.localScale = (Vector3)stream.ReceiveNext();
            return;
        }
        if (view.observed == null) return;
        MethodInfo mi = view.observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
        if (mi != null) Invoke(mi, view.observed, new object[] { stream, new PhotonMessageInfo(sender, Time.realtimeSinceStartup, view) });
    }

    internal static void RegisterView(PhotonView view)
    {
        if (view.viewID != 0) views[view.viewID] = view;
    }

    internal static void UnregisterView(PhotonView view)
    {
        PhotonView known;
        if (view.viewID != 0 && views.TryGetValue(view.viewID, out known) && known == view) views.Remove(view.viewID);
    }

    static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, int[] viewIds, int actor)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView[] pvs = go.GetComponentsInChildren<PhotonView>();
        for (int i = 0; i < pvs.Length; i++) pvs[i].viewID = viewIds[i];
        instantiated[go] = actor;
        return go;
    }

    // ---- what the server hands this client from the other players (PhotonClient) ----

    // An event another player sent to the room: run for this client on the next frame when it is in that room, and kept by the
    // room for players who join later when cached.
    static void FromOther(Room r, PhotonPlayer sender, bool cached, Action deliver)
    {
        if (cached) r.cache.Add(new KeyValuePair<int, Action>(sender.ID, deliver));
        if (currentRoom == r) Enqueue(delegate { if (currentRoom == r) deliver(); });
    }

    internal static void OtherInstantiated(Room r, PhotonPlayer sender, string prefabName, Vector3 position, Quaternion rotation, int[] viewIds)
    {
        FromOther(r, sender, true, delegate { Spawn(Resources.Load(prefabName) as GameObject, position, rotation, viewIds, sender.ID); });
    }

    internal static void OtherRpc(Room r, PhotonPlayer sender, int viewID, string methodName, Enum target, object[] parameters)
    {
        string t = target.ToString();
        if (!t.StartsWith("All") && !t.StartsWith("Others") && !(t == "MasterClient" && r.masterClientId == localPlayer.ID)) return;
        FromOther(r, sender, t.Contains("Buffered"), delegate
        {
            PhotonView view;
            if (views.TryGetValue(viewID, out view)) ExecuteRpc(view, methodName, parameters);
            else Debug.LogWarning("Received RPC \"" + methodName + "\" for viewID " + viewID + " but this PhotonView does not exist!");
        });
    }

    internal static void OtherSerialized(Room r, PhotonPlayer sender, int viewID, object[] data)
    {
        FromOther(r, sender, false, delegate
        {
            PhotonView view;
            if (views.TryGetValue(viewID, out view)) Deserialize(view, data, sender);
        });
    }

    // A player left room r: its objects go, and the new master client is told when the master left.
    internal static void OtherLeft(Room r, int actor, bool masterLeft)
    {
        if (currentRoom != r) return;
        Enqueue(delegate
        {
            if (currentRoom != r) return;
            foreach (KeyValuePair<GameObject, int> kv in new List<KeyValuePair<GameObject, int>>(instantiated))
            {
                if (kv.Value != actor) continue;
                instantiated.Remove(kv.Key);
                UnityEngine.Object.Destroy(kv.Key);
            }
            if (masterLeft) Send("OnMasterClientSwitched", r.GetPlayer(r.masterClientId));
        });
    }

    internal static void RoomListChanged()
    {
        if (inLobby) Enqueue(delegate { if (inLobby) Send("OnReceivedRoomListUpdate"); });
    }

    // ---- rooms ----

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
        if (!isConnected)
        {
            Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        return true;
    }

    // Joins r; what the room keeps from the other players arrives after OnJoinedRoom.
    static void Enter(Room r, bool created)
    {
        inLobby = false;
        PhotonLobby.Join(r, localPlayer);
        currentRoom = r;
        if (created) Send("OnCreatedRoom");
        Send("OnJoinedRoom");
        foreach (KeyValuePair<int, Action> e in new List<KeyValuePair<int, Action>>(r.cache))
        {
            if (currentRoom == r) e.Value();
        }
    }

    // Leaving destroys every networked object of this client, its own and the other players'.
    static void Leave()
    {
        Room r = currentRoom;
        currentRoom = null;
        foreach (GameObject go in instantiated.Keys)
        {
            if (go != null) UnityEngine.Object.Destroy(go);
        }
        instantiated.Clear();
        PhotonLobby.Leave(r, localPlayer);
    }

    // ---- callbacks ----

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

    // Runs what was queued before this frame; what that queues runs on the next one.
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
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
        {
            GameObject go = ((UnityEngine.MonoBehaviour)o).gameObject;
            if (!objects.Contains(go)) objects.Add(go);
        }
        foreach (GameObject go in objects)
        {
            if (go == null) continue;
            if (args.Length == 0) go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage(methodName, args[0], SendMessageOptions.DontRequireReceiver);
        }
    }

    // Used by PhotonLobby.Reset: this client back to a fresh start (disconnected, no room, nothing queued, a new PhotonMono).
    internal static void ResetState()
    {
        isConnected = false;
        connecting = false;
        inLobby = false;
        currentRoom = null;
        localPlayer = new PhotonPlayer("");
        callbacks.Clear();
        views.Clear();
        allocatedViewIds.Clear();
        instantiated.Clear();
        handler = null;
        autoJoinLobby = true;
    }
}
