// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): the client calls, the server's rooms, the callback queue.
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>
    /// The local client and the server it talks to, in one process. A call is checked at once
    /// (a wrong state fails plainly: false and a logged error); its answer is applied at the start
    /// of the next frame, and the callbacks go out then to every enabled
    /// MonoBehaviourPunCallbacks on an active scene object.
    /// </summary>
    public static class PhotonNetwork
    {
        public const string PunVersion = "2.0";

        internal const short RoomMissing = 1;
        internal const short RoomFull = 2;
        internal const short RoomClosed = 3;

        internal static ClientState state = ClientState.PeerCreated;
        internal static Player localPlayer = new Player("");
        internal static Room currentRoom;
        internal static readonly List<Room> rooms = new List<Room>();
        /// <summary>Objects made by Instantiate in the current room, with their owner's actor number.</summary>
        internal static readonly List<KeyValuePair<GameObject, int>> instantiated = new List<KeyValuePair<GameObject, int>>();
        private static List<System.Action> queue = new List<System.Action>();
        private static string lastListSent;
        private static bool listQueued;

        static PhotonNetwork()
        {
            Host.FrameStarted += Deliver;
            Host.Resetting += Reset;
        }

        public static string ServerAddress
        {
            get { return "localhost:5055"; }
        }

        /// <summary>The region of the server while connected, else null.</summary>
        public static string CloudRegion
        {
            get { return IsConnected ? "local" : null; }
        }

        public static ClientState NetworkClientState
        {
            get { return state; }
        }

        public static string GameVersion { get; set; }

        public static bool AutomaticallySyncScene { get; set; }

        public static string NickName
        {
            get { return localPlayer.NickName; }
            set { localPlayer.NickName = value ?? ""; }
        }

        public static bool IsConnected
        {
            get
            {
                return state != ClientState.PeerCreated && state != ClientState.Disconnected
                    && state != ClientState.ConnectingToMasterServer;
            }
        }

        public static bool InLobby
        {
            get { return state == ClientState.JoinedLobby; }
        }

        public static bool InRoom
        {
            get { return currentRoom != null; }
        }

        public static bool IsMasterClient
        {
            get { return currentRoom != null && localPlayer.IsMasterClient; }
        }

        public static Room CurrentRoom
        {
            get { return currentRoom; }
        }

        /// <summary>Exists from the start; ActorNumber is -1 outside a room.</summary>
        public static Player LocalPlayer
        {
            get { return localPlayer; }
        }

        /// <summary>The players of the current room by actor number; empty outside a room.</summary>
        public static Player[] PlayerList
        {
            get
            {
                if (currentRoom == null)
                {
                    return new Player[0];
                }
                List<Player> list = new List<Player>(currentRoom.players);
                list.Sort((a, b) => a.ActorNumber.CompareTo(b.ActorNumber));
                return list.ToArray();
            }
        }

        public static bool ConnectUsingSettings()
        {
            if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
            {
                return Refuse("ConnectUsingSettings", "the client is already connected or connecting");
            }
            return Request(ClientState.ConnectingToMasterServer, () =>
            {
                state = ClientState.ConnectedToMasterServer;
                Dispatch(c => c.OnConnectedToMaster());
            });
        }

        public static bool JoinLobby()
        {
            if (state != ClientState.ConnectedToMasterServer)
            {
                return Refuse("JoinLobby", "the client must be on the master server and not in the lobby");
            }
            return Request(ClientState.JoiningLobby, () =>
            {
                state = ClientState.JoinedLobby;
                Dispatch(c => c.OnJoinedLobby());
                SendRoomList();
            });
        }

        /// <summary>Joins the room of that name, or creates it (the creator is actor 1 and master).</summary>
        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            return Join("JoinOrCreateRoom", roomName, roomOptions ?? new RoomOptions());
        }

        /// <summary>Joins an existing room as its next actor number.</summary>
        public static bool JoinRoom(string roomName)
        {
            return Join("JoinRoom", roomName, null);
        }

        /// <summary>OnLeftRoom, then OnConnectedToMaster; every instantiated object is destroyed.</summary>
        public static bool LeaveRoom()
        {
            if (state != ClientState.Joined)
            {
                return Refuse("LeaveRoom", "the client is not in a room");
            }
            return Request(ClientState.Leaving, () =>
            {
                ExitRoom();
                state = ClientState.ConnectedToMasterServer;
                Dispatch(c => c.OnLeftRoom());
                Dispatch(c => c.OnConnectedToMaster());
            });
        }

        public static void Disconnect()
        {
            if (state == ClientState.PeerCreated || state == ClientState.Disconnected)
            {
                Refuse("Disconnect", "the client is not connected");
                return;
            }
            Request(ClientState.Disconnecting, () => Disconnected(DisconnectCause.DisconnectByClientLogic));
        }

        /// <summary>
        /// Clones Resources.Load&lt;GameObject&gt;(prefabName) at that place, owned by the local
        /// player; its views get the ids actorNr * 1000 + n.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            if (state != ClientState.Joined)
            {
                Refuse("Instantiate", "the client is not in a room");
                return null;
            }
            return InstantiateFor(localPlayer, prefabName, position, rotation);
        }

        internal static GameObject InstantiateFor(Player owner, string prefabName, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate: no prefab named '" + prefabName + "' in Resources");
                return null;
            }
            GameObject clone = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
            foreach (PhotonView view in PhotonView.ViewsIn(clone))
            {
                owner.lastViewNumber++;
                view.ViewID = owner.ActorNumber * 1000 + owner.lastViewNumber;
                view.ownerActorNr = owner.ActorNumber;
            }
            instantiated.Add(new KeyValuePair<GameObject, int>(clone, owner.ActorNumber));
            return clone;
        }

        /// <summary>Destroys the instantiated objects of that owner (0: of everyone).</summary>
        internal static void DestroyInstantiated(int ownerActorNr)
        {
            for (int i = instantiated.Count - 1; i >= 0; i--)
            {
                if (ownerActorNr == 0 || instantiated[i].Value == ownerActorNr)
                {
                    if (instantiated[i].Key != null)
                    {
                        UnityEngine.Object.Destroy(instantiated[i].Key);
                    }
                    instantiated.RemoveAt(i);
                }
            }
        }

        /// <summary>Queues an answer or event for the start of the next frame.</summary>
        internal static void Later(System.Action action)
        {
            queue.Add(action);
        }

        /// <summary>
        /// Calls the callback on every enabled MonoBehaviourPunCallbacks on an active scene object;
        /// an exception is logged and the others still get it.
        /// </summary>
        internal static void Dispatch(System.Action<MonoBehaviourPunCallbacks> callback)
        {
            List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
            foreach (GameObject go in new List<GameObject>(Host.SceneObjects()))
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviourPunCallbacks target in go.GetComponents<MonoBehaviourPunCallbacks>())
                {
                    if (target.enabled)
                    {
                        targets.Add(target);
                    }
                }
            }
            foreach (MonoBehaviourPunCallbacks target in targets)
            {
                // An earlier callback may have switched this one off or destroyed it.
                if (target != null && target.enabled && target.gameObject.activeInHierarchy)
                {
                    try
                    {
                        callback(target);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        /// <summary>Called after every change to the server's rooms: a client in the lobby gets the new list.</summary>
        internal static void RoomListChanged()
        {
            if (state != ClientState.JoinedLobby || listQueued || ListText() == lastListSent)
            {
                return;
            }
            listQueued = true;
            Later(() =>
            {
                listQueued = false;
                if (state == ClientState.JoinedLobby && ListText() != lastListSent)
                {
                    SendRoomList();
                }
            });
        }

        internal static Room FindRoom(string roomName)
        {
            foreach (Room room in rooms)
            {
                if (room.Name == roomName)
                {
                    return room;
                }
            }
            return null;
        }

        /// <summary>The client's connection ends: it leaves its room, then OnDisconnected(cause).</summary>
        internal static void Disconnected(DisconnectCause cause)
        {
            if (currentRoom != null)
            {
                ExitRoom();
            }
            state = ClientState.Disconnected;
            Dispatch(c => c.OnDisconnected(cause));
        }

        private static void Deliver()
        {
            List<System.Action> due = queue;
            queue = new List<System.Action>();
            foreach (System.Action action in due)
            {
                action();
            }
        }

        private static void Reset()
        {
            queue = new List<System.Action>();
            state = ClientState.PeerCreated;
            localPlayer = new Player("");
            currentRoom = null;
            rooms.Clear();
            instantiated.Clear();
            lastListSent = null;
            listQueued = false;
            GameVersion = null;
            AutomaticallySyncScene = false;
        }

        private static bool Refuse(string call, string reason)
        {
            Debug.LogError("PhotonNetwork." + call + " failed: " + reason + " (state " + state + ")");
            return false;
        }

        /// <summary>
        /// The client waits in that state; the answer comes next frame unless another answer
        /// (a disconnect) has moved the client on.
        /// </summary>
        private static bool Request(ClientState waiting, System.Action answer)
        {
            state = waiting;
            Later(() =>
            {
                if (state == waiting)
                {
                    answer();
                }
            });
            return true;
        }

        /// <summary>Joins the named room; with options (JoinOrCreateRoom) a missing room is created.</summary>
        private static bool Join(string call, string roomName, RoomOptions createWith)
        {
            if (state != ClientState.ConnectedToMasterServer && state != ClientState.JoinedLobby)
            {
                return Refuse(call, "the client must be on the master server or in the lobby");
            }
            if (string.IsNullOrEmpty(roomName))
            {
                return Refuse(call, "a room name is needed");
            }
            ClientState before = state;
            return Request(ClientState.Joining, () =>
            {
                Room room = FindRoom(roomName);
                string refusal = room == null ? (createWith == null ? "Room '" + roomName + "' does not exist" : null) : room.Refusal();
                if (refusal != null)
                {
                    state = before;
                    short code = room == null ? RoomMissing : room.IsOpen ? RoomFull : RoomClosed;
                    Dispatch(c => c.OnJoinRoomFailed(code, refusal));
                    return;
                }
                bool created = room == null;
                if (created)
                {
                    room = new Room(roomName, createWith);
                    rooms.Add(room);
                }
                Enter(room, before);
                if (created)
                {
                    Dispatch(c => c.OnCreatedRoom());
                }
                Dispatch(c => c.OnJoinedRoom());
                RoomListChanged();
            });
        }

        private static void Enter(Room room, ClientState before)
        {
            room.Add(localPlayer);
            currentRoom = room;
            instantiated.Clear();
            state = ClientState.Joined;
            lastListSent = null;
            if (before == ClientState.JoinedLobby)
            {
                Dispatch(c => c.OnLeftLobby());
            }
        }

        private static void ExitRoom()
        {
            Room room = currentRoom;
            DestroyInstantiated(0);
            room.Remove(localPlayer);
            localPlayer.ActorNumber = -1;
            currentRoom = null;
            if (room.PlayerCount == 0)
            {
                rooms.Remove(room);
            }
            RoomListChanged();
        }

        /// <summary>Open, visible rooms that are not full, in the order they were made.</summary>
        private static List<RoomInfo> JoinableRooms()
        {
            List<RoomInfo> list = new List<RoomInfo>();
            foreach (Room room in rooms)
            {
                if (room.IsVisible && room.Refusal() == null)
                {
                    list.Add(new RoomInfo(room));
                }
            }
            return list;
        }

        private static string ListText()
        {
            string text = "";
            foreach (RoomInfo info in JoinableRooms())
            {
                text += info.Name + "\n" + info.PlayerCount + "/" + info.MaxPlayers + "\n";
            }
            return text;
        }

        private static void SendRoomList()
        {
            lastListSent = ListText();
            List<RoomInfo> list = JoinableRooms();
            Dispatch(c => c.OnRoomListUpdate(list));
        }
    }
}
