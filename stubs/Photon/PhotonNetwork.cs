// Stand-in for Photon PUN's PhotonNetwork: a local in-process server. It keeps the room list, the
// local player and the room it is in; connect, lobby, create/join rooms, master client, Instantiate by
// prefab name (Resources.Load), network Destroy, [PunRPC] delivery by name and parameter types, and
// AutomaticallySyncScene (the master client's loaded scene is kept in the room property "curScn", and
// a client joining a room loads it), and a room's cached objects and buffered RPCs for a client that
// joins it later.
// Callbacks are delivered synchronously, inside the call that causes them, to every enabled
// MonoBehaviourPunCallbacks on an active object (Object.FindObjectsOfType); the answer to a connect
// and RPCs from others wait while the message queue is paused (IsMessageQueueRunning false).
// Only the local player lives in this process: the stand-in hooks at the bottom let a test add rooms
// made by others, remote players, their objects and their RPCs, and see the RPCs that were sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer,
        AllBufferedViaServer
    }

    /// <summary>Marks a method that PhotonView.RPC may call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public static class SceneManagerHelper
    {
        public static string ActiveSceneName => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    /// <summary>Stand-in record of one RPC the local client sent.</summary>
    public class SentRpc
    {
        public string MethodName;
        public RpcTarget Target;
        public object[] Args;
    }

    /// <summary>Delivers, in its first Update, the messages that waited while the message queue was paused.</summary>
    class PhotonHandler : MonoBehaviour
    {
        void Update()
        {
            PhotonNetwork.DeliverIncoming();
            Destroy(gameObject);
        }
    }

    public static class PhotonNetwork
    {
        // Photon's operation return codes for failed matchmaking.
        const short GameDoesNotExist = 32758;
        const short GameFull = 32765;
        const short GameClosed = 32764;
        const short GameIdAlreadyExists = 32766;
        const short NoRandomMatchFound = 32760;
        const int ViewIdsPerPlayer = 1000;

        /// <summary>The room property holding the scene the master client has loaded.</summary>
        public const string SceneProperty = "curScn";

        static readonly List<Room> serverRooms = new List<Room>();
        static readonly List<PhotonView> instantiatedViews = new List<PhotonView>();
        static readonly Dictionary<int, int> lastViewIdOfActor = new Dictionary<int, int>();
        static readonly Queue<Action> incoming = new Queue<Action>();
        static Player localPlayer = NewLocalPlayer();
        static ClientState state = ClientState.PeerCreated;
        static Room currentRoom;
        static bool isMessageQueueRunning = true;
        static bool loadingLevelAndPausedNetwork;

        public static string GameVersion { get; set; }

        public static float BackgroundTimeout { get; set; } = 60f;

        public static bool AutomaticallySyncScene { get; set; }

        /// <summary>While false, a connect's answer and RPCs from remote players (ReceiveRpc) wait; once
        /// it is set true, they are delivered in the next frame, as Photon's dispatch loop (PhotonHandler) does.</summary>
        public static bool IsMessageQueueRunning
        {
            get { return isMessageQueueRunning; }
            set
            {
                isMessageQueueRunning = value;
                if (value && incoming.Count > 0)
                {
                    var handler = new GameObject("PhotonMono");
                    Object.DontDestroyOnLoad(handler);
                    handler.AddComponent<PhotonHandler>();
                }
            }
        }

        internal static void DeliverIncoming()
        {
            while (isMessageQueueRunning && incoming.Count > 0)
            {
                incoming.Dequeue()();
            }
        }

        public static ClientState NetworkClientState => state;

        public static bool IsConnected => state != ClientState.PeerCreated && state != ClientState.Disconnected;

        public static bool InLobby => state == ClientState.JoinedLobby;

        public static bool InRoom => state == ClientState.Joined && currentRoom != null;

        public static Room CurrentRoom => currentRoom;

        public static Player LocalPlayer => localPlayer;

        public static bool IsMasterClient => InRoom && localPlayer.IsMasterClient;

        public static string NickName
        {
            get { return localPlayer.NickName; }
            set { localPlayer.NickName = value; }
        }

        /// <summary>The players of the current room by actor number; empty outside a room.</summary>
        public static Player[] PlayerList => currentRoom == null
            ? new Player[0]
            : currentRoom.Players.Values.OrderBy(p => p.ActorNumber).ToArray();

        static Player NewLocalPlayer() => new Player(-1, "", null);

        // ---- Connection and matchmaking ----

        public static bool ConnectUsingSettings()
        {
            if (IsConnected)
            {
                Debug.LogWarning("ConnectUsingSettings: the client is already connected (" + state + ").");
                return false;
            }
            if (!ServerAvailable)
            {
                state = ClientState.Disconnected;
                Raise(c => c.OnDisconnected(DisconnectCause.ExceptionOnConnect));
                return true;
            }
            if (string.IsNullOrEmpty(localPlayer.UserId))
            {
                localPlayer.UserId = Guid.NewGuid().ToString();
            }
            state = ClientState.ConnectingToMasterServer;
            incoming.Enqueue(() =>
            {
                Raise(c => c.OnConnected());
                if (state == ClientState.ConnectingToMasterServer)
                {
                    state = ClientState.ConnectedToMasterServer;
                    Raise(c => c.OnConnectedToMaster());
                }
            });
            DeliverIncoming();
            return true;
        }

        public static void Disconnect()
        {
            if (IsConnected)
            {
                DropConnection(DisconnectCause.DisconnectByClientLogic);
            }
        }

        public static bool JoinLobby()
        {
            if (state != ClientState.ConnectedToMasterServer)
            {
                Debug.LogError("JoinLobby failed: the client is not on the master server (" + state + ").");
                return false;
            }
            state = ClientState.JoinedLobby;
            Raise(c => c.OnJoinedLobby());
            SendRoomListIfInLobby();
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
        {
            if (!CanMatchmake("CreateRoom"))
            {
                return false;
            }
            if (string.IsNullOrEmpty(roomName))
            {
                roomName = Guid.NewGuid().ToString();
            }
            if (FindServerRoom(roomName) != null)
            {
                Raise(c => c.OnCreateRoomFailed(GameIdAlreadyExists, "A game with the specified id already exist."));
                return true;
            }
            Room room = NewServerRoom(roomName, roomOptions ?? new RoomOptions());
            serverRooms.Add(room);
            Enter(room);
            Raise(c => c.OnCreatedRoom());
            if (currentRoom == room)
            {
                Raise(c => c.OnJoinedRoom());
            }
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!CanMatchmake("JoinRoom"))
            {
                return false;
            }
            Room room = FindServerRoom(roomName);
            if (room == null)
            {
                Raise(c => c.OnJoinRoomFailed(GameDoesNotExist, "Game does not exist"));
            }
            else if (!room.IsOpen)
            {
                Raise(c => c.OnJoinRoomFailed(GameClosed, "Game closed"));
            }
            else if (room.IsFull)
            {
                Raise(c => c.OnJoinRoomFailed(GameFull, "Game full"));
            }
            else
            {
                Join(room);
            }
            return true;
        }

        /// <summary>Joins the oldest open, visible room with a free place.</summary>
        public static bool JoinRandomRoom()
        {
            if (!CanMatchmake("JoinRandomRoom"))
            {
                return false;
            }
            Room room = serverRooms.FirstOrDefault(r => r.IsOpen && r.isVisible && !r.IsFull);
            if (room == null)
            {
                Raise(c => c.OnJoinRandomFailed(NoRandomMatchFound, "No match found"));
            }
            else
            {
                Join(room);
            }
            return true;
        }

        public static bool SetPlayerCustomProperties(Hashtable customProperties)
        {
            if (customProperties == null)
            {
                return false;
            }
            foreach (KeyValuePair<object, object> pair in customProperties)
            {
                if (pair.Value == null)
                {
                    localPlayer.CustomProperties.Remove(pair.Key);
                }
                else
                {
                    localPlayer.CustomProperties[pair.Key] = pair.Value;
                }
            }
            return true;
        }

        static bool CanMatchmake(string operation)
        {
            if (state == ClientState.ConnectedToMasterServer || state == ClientState.JoinedLobby)
            {
                return true;
            }
            Debug.LogError(operation + " failed: the client is not on the master server (" + state + ").");
            return false;
        }

        static Room FindServerRoom(string name) => serverRooms.FirstOrDefault(r => r.Name == name);

        static Room NewServerRoom(string name, RoomOptions options)
        {
            var properties = new Hashtable();
            if (options.CustomRoomProperties != null)
            {
                foreach (KeyValuePair<object, object> pair in options.CustomRoomProperties)
                {
                    properties[pair.Key] = pair.Value;
                }
            }
            return new Room
            {
                Name = name,
                MaxPlayers = options.MaxPlayers,
                IsOpen = options.IsOpen,
                isVisible = options.IsVisible,
                CustomProperties = properties,
                propertiesListedInLobby = options.CustomRoomPropertiesForLobby
            };
        }

        static void Enter(Room room)
        {
            room.AddPlayer(localPlayer);
            currentRoom = room;
            state = ClientState.Joined;
        }

        /// <summary>Enters an existing room, then receives its cache: the objects of its players,
        /// then their buffered RPCs (held while the message queue is paused).</summary>
        static void Join(Room room)
        {
            Enter(room);
            Raise(c => c.OnJoinedRoom());
            LoadSceneIfSynced(room);
            foreach (Action cached in room.instantiations.Concat(room.bufferedRpcs))
            {
                incoming.Enqueue(cached);
            }
            DeliverIncoming();
        }

        /// <summary>With AutomaticallySyncScene, a client that joins a room loads the scene its master
        /// client has loaded, kept in the room property "curScn" (SceneProperty).</summary>
        static void LoadSceneIfSynced(Room room)
        {
            string scene = room.CustomProperties[SceneProperty] as string;
            if (AutomaticallySyncScene && currentRoom == room && !string.IsNullOrEmpty(scene) && scene != SceneManagerHelper.ActiveSceneName)
            {
                LoadLevel(scene);
            }
        }

        /// <summary>Loads a scene with the message queue paused until it has loaded; with
        /// AutomaticallySyncScene the master client keeps it in "curScn" at once.</summary>
        public static void LoadLevel(string levelName)
        {
            if (AutomaticallySyncScene && IsMasterClient)
            {
                currentRoom.CustomProperties[SceneProperty] = levelName;
            }
            IsMessageQueueRunning = false;
            loadingLevelAndPausedNetwork = true;
            UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
        }

        /// <summary>As PUN does on every scene load: the queue paused by LoadLevel runs again, and with
        /// AutomaticallySyncScene the master client keeps the loaded scene in the room property "curScn".</summary>
        static void NewSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            if (loadingLevelAndPausedNetwork)
            {
                loadingLevelAndPausedNetwork = false;
                IsMessageQueueRunning = true;
            }
            if (AutomaticallySyncScene && IsMasterClient)
            {
                currentRoom.CustomProperties[SceneProperty] = scene.name;
            }
        }

        static void LeaveCurrentRoom()
        {
            if (currentRoom == null)
            {
                return;
            }
            currentRoom.RemovePlayer(localPlayer);
            if (currentRoom.Players.Count == 0)
            {
                serverRooms.Remove(currentRoom);
            }
            localPlayer.ActorNumber = -1;
            currentRoom = null;
            incoming.Clear();
        }

        /// <summary>As Photon's lobby does: the whole list when the lobby is joined, then only the
        /// rooms that changed; a room no longer listed comes with RemovedFromList.</summary>
        static void SendRoomListIfInLobby(params Room[] changed)
        {
            if (InLobby)
            {
                List<RoomInfo> list = (changed.Length == 0 ? serverRooms.Where(r => r.isVisible) : changed).Select(r => serverRooms.Contains(r) && r.isVisible
                    ? r.ToLobbyInfo()
                    : new RoomInfo { Name = r.Name, RemovedFromList = true, CustomProperties = new Hashtable() }).ToList();
                Raise(c => c.OnRoomListUpdate(list));
            }
        }

        static void Raise(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
            {
                if (target != null && target.isActiveAndEnabled)
                {
                    callback(target);
                }
            }
        }

        // ---- Network objects ----

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom)
            {
                Debug.LogError("PhotonNetwork.Instantiate of '" + prefabName + "' failed: the client is not in a room.");
                return null;
            }
            return InstantiateOwned(localPlayer, prefabName, position, rotation, data);
        }

        /// <summary>Destroys an object of the local player (or a room object, on the master client).
        /// Outside a room it is destroyed locally.</summary>
        public static void Destroy(GameObject targetGo)
        {
            if (targetGo == null)
            {
                Debug.LogError("PhotonNetwork.Destroy failed: the GameObject is null.");
                return;
            }
            PhotonView view = targetGo.GetComponent<PhotonView>();
            if (view == null)
            {
                Debug.LogError("PhotonNetwork.Destroy failed: '" + targetGo.name + "' has no PhotonView.");
                return;
            }
            if (InRoom && !view.IsMine)
            {
                Debug.LogError("PhotonNetwork.Destroy failed: '" + targetGo.name + "' belongs to another player.");
                return;
            }
            instantiatedViews.Remove(view);
            Object.Destroy(targetGo);
        }

        static GameObject InstantiateOwned(Player owner, string prefabName, Vector3 position, Quaternion rotation, object[] data)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate failed: no prefab '" + prefabName + "' in Resources.");
                return null;
            }
            if (prefab.GetComponent<PhotonView>() == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate failed: prefab '" + prefabName + "' has no PhotonView.");
                return null;
            }
            // The copy is made inactive, so its scripts' Awake and OnEnable already see their
            // ViewID and owner (the prefab's own active flag is put back untouched, without callbacks).
            bool prefabActive = prefab.activeSelfFlag;
            prefab.activeSelfFlag = false;
            GameObject copy;
            try
            {
                copy = Object.Instantiate(prefab, position, rotation);
            }
            finally
            {
                prefab.activeSelfFlag = prefabActive;
            }
            foreach (PhotonView view in copy.GetComponentsInChildren<PhotonView>(true))
            {
                int last;
                lastViewIdOfActor.TryGetValue(owner.ActorNumber, out last);
                lastViewIdOfActor[owner.ActorNumber] = last + 1;
                view.ViewID = owner.ActorNumber * ViewIdsPerPlayer + last + 1;
                view.Owner = owner;
                view.InstantiationData = data;
                instantiatedViews.Add(view);
            }
            copy.SetActive(prefabActive);
            return copy;
        }

        // ---- RPCs ----

        /// <summary>Sends an RPC of the local player: recorded in SentRpcs and run here when the
        /// target includes the local player. The form is checked for every target, since every copy
        /// of the view holds the same scripts: a form no [PunRPC] method has is an error (RpcErrors).</summary>
        internal static void SendRpc(PhotonView view, string methodName, RpcTarget target, object[] args)
        {
            args = args ?? new object[0];
            if (!InRoom)
            {
                RpcError("RPC '" + methodName + "' was not sent: the client is not in a room.");
                return;
            }
            SentRpcs.Add(new SentRpc { MethodName = methodName, Target = target, Args = args });
            bool local = target == RpcTarget.All || target == RpcTarget.AllBuffered || target == RpcTarget.AllViaServer
                || target == RpcTarget.AllBufferedViaServer || (target == RpcTarget.MasterClient && IsMasterClient);
            RunRpc(view, methodName, args, local);
        }

        static void RunRpc(PhotonView view, string methodName, object[] args, bool invoke)
        {
            if (view == null)
            {
                RpcError("RPC '" + methodName + "' has no PhotonView (destroyed or null).");
                return;
            }
            bool nameFound = false;
            var calls = new List<KeyValuePair<MonoBehaviour, MethodInfo>>();
            foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindRpcMethod(behaviour.GetType(), methodName, args, ref nameFound);
                if (method != null)
                {
                    calls.Add(new KeyValuePair<MonoBehaviour, MethodInfo>(behaviour, method));
                }
            }
            if (calls.Count == 0)
            {
                string form = methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)) + ")";
                RpcError(nameFound
                    ? "PhotonView " + view.ViewID + " has no [PunRPC] method " + form + " that takes these arguments."
                    : "PhotonView " + view.ViewID + " has no [PunRPC] method '" + methodName + "'. Called as " + form + ".");
                return;
            }
            if (!invoke)
            {
                return;
            }
            foreach (KeyValuePair<MonoBehaviour, MethodInfo> call in calls)
            {
                try
                {
                    call.Value.Invoke(call.Key, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static MethodInfo FindRpcMethod(Type type, string methodName, object[] args, ref bool nameFound)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true))
                    {
                        continue;
                    }
                    nameFound = true;
                    if (ArgumentsFit(method.GetParameters(), args))
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        static bool ArgumentsFit(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (args[i] == null)
                {
                    if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    {
                        return false;
                    }
                }
                else if (!type.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static void RpcError(string message)
        {
            RpcErrors.Add(message);
            Debug.LogError(message);
        }

        // ---- Stand-in hooks for tests ----

        /// <summary>Every RPC the local client sent, in order.</summary>
        public static readonly List<SentRpc> SentRpcs = new List<SentRpc>();

        /// <summary>RPC errors (wrong form, not in a room), also logged with Debug.LogError.</summary>
        public static readonly List<string> RpcErrors = new List<string>();

        /// <summary>When false, ConnectUsingSettings fails with OnDisconnected(ExceptionOnConnect).</summary>
        public static bool ServerAvailable = true;

        /// <summary>Adds a room made by someone else, with players of those nicknames (the first is its
        /// master client). The lobby gets the new room at once if the local player is in it.</summary>
        public static Room AddServerRoom(string name, RoomOptions options, params string[] playerNickNames)
        {
            if (FindServerRoom(name) != null)
            {
                throw new InvalidOperationException("A room named '" + name + "' already exists.");
            }
            Room room = NewServerRoom(name, options ?? new RoomOptions());
            foreach (string nickName in playerNickNames)
            {
                room.AddPlayer(new Player(0, nickName, Guid.NewGuid().ToString()));
            }
            serverRooms.Add(room);
            SendRoomListIfInLobby(room);
            return room;
        }

        /// <summary>Players of those nicknames join a room made by someone else or, with none given,
        /// it closes; the lobby gets that room's change at once if the local player is in it.</summary>
        public static void ChangeServerRoom(Room room, params string[] joiningNickNames)
        {
            if (joiningNickNames.Length == 0)
            {
                serverRooms.Remove(room);
            }
            foreach (string nickName in joiningNickNames)
            {
                room.AddPlayer(new Player(0, nickName, Guid.NewGuid().ToString()));
            }
            SendRoomListIfInLobby(room);
        }

        /// <summary>An object that a player of a room the local player is not in has instantiated; it is
        /// made here when the local player joins that room.</summary>
        public static void AddRoomObject(Room room, Player owner, string prefabName, Vector3 position, Quaternion rotation)
        {
            room.instantiations.Add(() => InstantiateOwned(owner, prefabName, position, rotation, null));
        }

        /// <summary>A buffered RPC that a player of a room the local player is not in has sent; it is
        /// delivered here, after the room's objects, when the local player joins that room.</summary>
        public static void AddBufferedRpc(Room room, int viewId, string methodName, params object[] args)
        {
            room.bufferedRpcs.Add(() => RunRpc(Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.ViewID == viewId), methodName, args, true));
        }

        /// <summary>A remote player joins the current room (OnPlayerEnteredRoom).</summary>
        public static Player AddRemotePlayer(string nickName, string userId, Hashtable customProperties = null)
        {
            if (!InRoom)
            {
                throw new InvalidOperationException("AddRemotePlayer needs the local player in a room.");
            }
            if (currentRoom.IsFull)
            {
                throw new InvalidOperationException("The room is full.");
            }
            var player = new Player(0, nickName, userId);
            if (customProperties != null)
            {
                foreach (KeyValuePair<object, object> pair in customProperties)
                {
                    player.CustomProperties[pair.Key] = pair.Value;
                }
            }
            currentRoom.AddPlayer(player);
            Raise(c => c.OnPlayerEnteredRoom(player));
            return player;
        }

        /// <summary>A remote player leaves: its objects are destroyed, OnPlayerLeftRoom, and
        /// OnMasterClientSwitched if it was the master client.</summary>
        public static void RemoveRemotePlayer(Player player)
        {
            if (!InRoom || player == null || player == localPlayer || !currentRoom.Players.ContainsValue(player))
            {
                throw new InvalidOperationException("No such remote player in the current room.");
            }
            foreach (PhotonView view in instantiatedViews.Where(v => v != null && v.Owner == player).ToArray())
            {
                instantiatedViews.Remove(view);
                Object.Destroy(view.gameObject);
            }
            bool masterSwitched = currentRoom.RemovePlayer(player);
            Raise(c => c.OnPlayerLeftRoom(player));
            if (masterSwitched && currentRoom != null)
            {
                Player master = currentRoom.Players[currentRoom.masterClientId];
                Raise(c => c.OnMasterClientSwitched(master));
            }
        }

        /// <summary>Instantiates, in this process, the copy of an object a remote player made.</summary>
        public static GameObject InstantiateAsRemote(Player owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null)
        {
            if (!InRoom || owner == null || owner == localPlayer || !currentRoom.Players.ContainsValue(owner))
            {
                throw new InvalidOperationException("InstantiateAsRemote needs a remote player of the current room.");
            }
            return InstantiateOwned(owner, prefabName, position, rotation, data);
        }

        /// <summary>Delivers here, at once, an RPC that a remote player sent to this client (it waits
        /// while IsMessageQueueRunning is false).</summary>
        public static void ReceiveRpc(Player sender, PhotonView view, string methodName, params object[] args)
        {
            if (!InRoom || sender == null || sender == localPlayer || !currentRoom.Players.ContainsValue(sender))
            {
                throw new InvalidOperationException("ReceiveRpc needs a remote player of the current room.");
            }
            args = args ?? new object[0];
            incoming.Enqueue(() => RunRpc(view, methodName, args, true));
            DeliverIncoming();
        }

        /// <summary>The connection ends for the given cause (OnDisconnected); the local player
        /// leaves its room, which the server drops once empty.</summary>
        public static void DropConnection(DisconnectCause cause)
        {
            if (!IsConnected)
            {
                return;
            }
            LeaveCurrentRoom();
            state = ClientState.Disconnected;
            Raise(c => c.OnDisconnected(cause));
        }

        /// <summary>Clears the server, the local player and every hook.</summary>
        public static void Reset()
        {
            serverRooms.Clear();
            instantiatedViews.Clear();
            lastViewIdOfActor.Clear();
            incoming.Clear();
            localPlayer = NewLocalPlayer();
            state = ClientState.PeerCreated;
            currentRoom = null;
            isMessageQueueRunning = true;
            loadingLevelAndPausedNetwork = false;
            GameVersion = null;
            BackgroundTimeout = 60f;
            AutomaticallySyncScene = false;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= NewSceneLoaded;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += NewSceneLoaded;
            SentRpcs.Clear();
            RpcErrors.Clear();
            ServerAvailable = true;
        }
    }
}
