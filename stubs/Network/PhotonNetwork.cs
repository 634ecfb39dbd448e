// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): the client calls, the server's rooms, the callback queue.
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun;

/// <summary>The local client and its server: a call is checked now, answered (callbacks) at the next frame's start.</summary>
public static class PhotonNetwork
{
    public const string PunVersion = "2.0";

    internal static ClientState state;
    internal static Player localPlayer = new Player("");
    internal static Room currentRoom;
    internal static readonly List<Room> rooms = new List<Room>();
    // Objects made by Instantiate in the current room, with their owner's actor number.
    private static readonly List<(GameObject go, int owner)> instantiated = new List<(GameObject, int)>();
    private static List<System.Action> queue = new List<System.Action>();
    private static string lastListSent;
    private static bool listQueued;

    static PhotonNetwork()
    {
        Host.FrameStarted += () =>
        {
            List<System.Action> due = queue;
            queue = new List<System.Action>();
            due.ForEach(action => action());
        };
        Host.Resetting += () =>
        {
            queue.Clear();
            state = ClientState.PeerCreated;
            localPlayer = new Player("");
            currentRoom = null;
            rooms.Clear();
            instantiated.Clear();
            lastListSent = null;
            listQueued = false;
            GameVersion = null;
            AutomaticallySyncScene = false;
        };
    }

    /// <summary>
    /// Always this fixed value in this stub, connected or not, while PUN gives the address of the
    /// server the client is currently using.
    /// </summary>
    public static string ServerAddress => "localhost:5055";
    public static string CloudRegion => IsConnected ? "local" : null;
    public static ClientState NetworkClientState => state;
    public static string GameVersion { get; set; }
    public static bool AutomaticallySyncScene { get; set; }
    public static string NickName { get => localPlayer.NickName; set => localPlayer.NickName = value ?? ""; }
    public static bool IsConnected => !Offline && state != ClientState.ConnectingToMasterServer;
    public static bool InLobby => state == ClientState.JoinedLobby;
    public static bool IsMasterClient => currentRoom != null && currentRoom.players[0] == localPlayer;
    public static Room CurrentRoom => currentRoom;
    public static Player LocalPlayer => localPlayer;
    /// <summary>The current room's players by actor number; empty outside a room.</summary>
    public static Player[] PlayerList => currentRoom?.players.ToArray() ?? new Player[0];

    internal static bool Offline => state == ClientState.PeerCreated || state == ClientState.Disconnected;

    public static bool ConnectUsingSettings() => Request("ConnectUsingSettings", Offline, "the client is already connected or connecting",
        ClientState.ConnectingToMasterServer, () =>
        {
            state = ClientState.ConnectedToMasterServer;
            Dispatch(c => c.OnConnectedToMaster());
        });

    public static bool JoinLobby() => Request("JoinLobby", state == ClientState.ConnectedToMasterServer,
        "the client must be on the master server and not in the lobby", ClientState.JoiningLobby, () =>
        {
            state = ClientState.JoinedLobby;
            Dispatch(c => c.OnJoinedLobby());
            SendRoomList();
        });

    /// <summary>
    /// typedLobby is ignored in this stub, so every room lives in one list, while PUN places the
    /// room in the given lobby.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Join("JoinOrCreateRoom", roomName, roomOptions ?? new RoomOptions());

    public static bool JoinRoom(string roomName) => Join("JoinRoom", roomName, null);

    public static bool LeaveRoom() => Request("LeaveRoom", state == ClientState.Joined, "the client is not in a room", ClientState.Leaving, () =>
    {
        ExitRoom();
        state = ClientState.ConnectedToMasterServer;
        Dispatch(c => c.OnLeftRoom());
        Dispatch(c => c.OnConnectedToMaster());
    });

    public static void Disconnect() => Request("Disconnect", !Offline, "the client is not connected", ClientState.Disconnecting,
        () => Disconnected(DisconnectCause.DisconnectByClientLogic));

    /// <summary>Clones the prefab of that name, owned by the local player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        if (state == ClientState.Joined)
        {
            return InstantiateFor(localPlayer, prefabName, position, rotation);
        }
        Refuse("Instantiate", "the client is not in a room");
        return null;
    }

    /// <summary>The clone's views get the ids actorNr * 1000 + n.</summary>
    internal static GameObject InstantiateFor(Player owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab named '" + prefabName + "' in Resources");
            return null;
        }
        GameObject clone = Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView view in clone.GetComponentsInChildren<PhotonView>(true))
        {
            view.ViewID = owner.ActorNumber * 1000 + ++owner.views;
            view.OwnerActorNr = owner.ActorNumber;
        }
        instantiated.Add((clone, owner.ActorNumber));
        return clone;
    }

    /// <summary>Destroys the instantiated objects of that owner (0: of everyone).</summary>
    internal static void DestroyInstantiated(int owner)
    {
        for (int i = instantiated.Count - 1; i >= 0; i--)
        {
            if (owner == 0 || instantiated[i].owner == owner)
            {
                if (instantiated[i].go != null)
                {
                    Object.Destroy(instantiated[i].go);
                }
                instantiated.RemoveAt(i);
            }
        }
    }

    /// <summary>Queues an answer or event for the start of the next frame.</summary>
    internal static void Later(System.Action action) => queue.Add(action);

    /// <summary>Runs the action; an exception is logged.</summary>
    internal static void Try(System.Action action)
    {
        try
        {
            action();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    internal static void Dispatch(System.Action<MonoBehaviourPunCallbacks> callback)
    {
        List<MonoBehaviourPunCallbacks> targets = Host.SceneObjects().Where(go => go.activeInHierarchy)
            .SelectMany(go => go.GetComponents<MonoBehaviourPunCallbacks>()).Where(t => t.enabled).ToList();
        foreach (MonoBehaviourPunCallbacks target in targets)
        {
            // An earlier callback may have switched this one off or destroyed it.
            if (target != null && target.enabled && target.gameObject.activeInHierarchy)
            {
                Try(() => callback(target));
            }
        }
    }

    /// <summary>Called after every change to the rooms: a client in the lobby gets the new list next frame.</summary>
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

    internal static Room FindRoom(string roomName) => rooms.Find(r => r.Name == roomName);

    /// <summary>The connection ends: the client leaves its room, then OnDisconnected(cause).</summary>
    internal static void Disconnected(DisconnectCause cause)
    {
        if (currentRoom != null)
        {
            ExitRoom();
        }
        state = ClientState.Disconnected;
        Dispatch(c => c.OnDisconnected(cause));
    }

    private static bool Refuse(string call, string reason)
    {
        Debug.LogError("PhotonNetwork." + call + " failed: " + reason + " (state " + state + ")");
        return false;
    }

    /// <summary>Unless refused, the client waits in that state; the answer comes next frame unless a disconnect moved it on.</summary>
    private static bool Request(string call, bool allowed, string need, ClientState waiting, System.Action answer)
    {
        if (!allowed)
        {
            return Refuse(call, need);
        }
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

    /// <summary>Joins the named room; with options (JoinOrCreateRoom) a missing one is created, its creator actor 1 and master.</summary>
    private static bool Join(string call, string roomName, RoomOptions createWith)
    {
        ClientState before = state;
        bool stateOk = state == ClientState.ConnectedToMasterServer || state == ClientState.JoinedLobby;
        return Request(call, stateOk && !string.IsNullOrEmpty(roomName), stateOk ? "a room name is needed"
            : "the client must be on the master server or in the lobby", ClientState.Joining, () =>
        {
            Room room = FindRoom(roomName);
            // A missing room for JoinRoom, or a full or closed one, only puts the earlier state
            // back here with no callback, while PUN calls OnJoinRoomFailed.
            if (room == null ? createWith == null : room.Refusal() != null)
            {
                state = before;
                return;
            }
            bool created = room == null;
            if (created)
            {
                rooms.Add(room = new Room(roomName, createWith));
            }
            room.Add(localPlayer);
            currentRoom = room;
            state = ClientState.Joined;
            if (created)
            {
                Dispatch(c => c.OnCreatedRoom());
            }
            Dispatch(c => c.OnJoinedRoom());
            RoomListChanged();
        });
    }

    private static void ExitRoom()
    {
        DestroyInstantiated(0);
        currentRoom.players.Remove(localPlayer);
        localPlayer.ActorNumber = -1;
        if (currentRoom.PlayerCount == 0)
        {
            rooms.Remove(currentRoom);
        }
        currentRoom = null;
        RoomListChanged();
    }

    private static List<RoomInfo> JoinableRooms() => rooms.Where(r => r.IsVisible && r.Refusal() == null).Select(r => new RoomInfo(r)).ToList();

    private static string ListText() => string.Concat(JoinableRooms().Select(i => i.Name + "\n" + i.PlayerCount + "/" + i.MaxPlayers + "\n"));

    /// <summary>
    /// This stub always passes the whole list of joinable rooms, while PUN 2 passes only the rooms
    /// that changed and marks the ones that are gone with RemovedFromList.
    /// </summary>
    private static void SendRoomList()
    {
        lastListSent = ListText();
        List<RoomInfo> list = JoinableRooms();
        Dispatch(c => c.OnRoomListUpdate(list));
    }
}
