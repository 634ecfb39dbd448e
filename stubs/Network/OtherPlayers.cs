// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): what the other players do, driven by the start.
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun;

/// <summary>The other players, played by the start: the server changes at once, the client hears of it next frame.</summary>
public static class OtherPlayers
{
    /// <summary>An open, visible room of other players appears in the lobby; the first nick is its master.</summary>
    public static void AddRoom(string name, int maxPlayers, params string[] nicks)
    {
        if (string.IsNullOrEmpty(name) || PhotonNetwork.FindRoom(name) != null)
        {
            Debug.LogWarning("Room '" + name + "' not made: the name is empty or taken");
            return;
        }
        if (nicks == null || nicks.Length == 0 || maxPlayers < 0 || maxPlayers > 255 || maxPlayers > 0 && nicks.Length > maxPlayers)
        {
            Debug.LogWarning("Room '" + name + "' not made: it needs 1 to " + maxPlayers + " players");
            return;
        }
        Room room = new Room(name, new RoomOptions { MaxPlayers = (byte)maxPlayers });
        foreach (string nick in nicks)
        {
            room.Add(new Player(nick));
        }
        PhotonNetwork.rooms.Add(room);
        PhotonNetwork.RoomListChanged();
    }

    /// <summary>Another player joins the current room; a full or closed room refuses.</summary>
    public static void Join(string nick)
    {
        Room room = CurrentRoom("join");
        if (room?.Refusal() != null)
        {
            Debug.LogWarning(nick + " cannot join: " + room.Refusal());
        }
        else if (room != null)
        {
            Player player = new Player(nick);
            room.Add(player);
            PhotonNetwork.Later(() =>
            {
                if (PhotonNetwork.currentRoom == room && room.players.Contains(player))
                {
                    PhotonNetwork.Dispatch(c => c.OnPlayerEnteredRoom(player));
                }
            });
        }
    }

    /// <summary>Another player leaves the current room; their instantiated objects go with them.</summary>
    public static void Leave(string nick)
    {
        Player player = FindPlayer(nick, "leave");
        Room room = PhotonNetwork.currentRoom;
        if (player == null)
        {
            return;
        }
        room.players.Remove(player);
        PhotonNetwork.Later(() =>
        {
            if (PhotonNetwork.currentRoom == room)
            {
                PhotonNetwork.DestroyInstantiated(player.ActorNumber);
                PhotonNetwork.Dispatch(c => c.OnPlayerLeftRoom(player));
            }
        });
    }

    /// <summary>Another player's PhotonNetwork.Instantiate.</summary>
    public static GameObject Spawn(string nick, string prefab, Vector3 position)
    {
        Player player = FindPlayer(nick, "spawn");
        return player == null ? null : PhotonNetwork.InstantiateFor(player, prefab, position, Quaternion.identity);
    }

    /// <summary>Another player's RPC to all on the view: it runs here now (string arguments parsed).</summary>
    public static void Rpc(int viewId, string method, params object[] args)
    {
        if (CurrentRoom("send an RPC") == null)
        {
            return;
        }
        PhotonView view = Host.SceneObjects().SelectMany(go => go.GetComponents<PhotonView>()).FirstOrDefault(v => v.ViewID == viewId);
        if (view == null)
        {
            Debug.LogWarning("No PhotonView with id " + viewId);
            return;
        }
        view.Run(method, args ?? new object[0], true);
    }

    /// <summary>The server ends the connection: OnDisconnected(cause) next frame.</summary>
    public static void Drop(DisconnectCause cause)
    {
        if (PhotonNetwork.Offline)
        {
            Debug.LogWarning("Nothing to drop: the client is not connected");
            return;
        }
        PhotonNetwork.Later(() =>
        {
            if (PhotonNetwork.state != ClientState.Disconnected)
            {
                PhotonNetwork.Disconnected(cause);
            }
        });
    }

    private static Room CurrentRoom(string what)
    {
        if (PhotonNetwork.currentRoom == null)
        {
            Debug.LogWarning("No other player can " + what + ": the local player is in no room");
        }
        return PhotonNetwork.currentRoom;
    }

    private static Player FindPlayer(string nick, string what)
    {
        Room room = CurrentRoom(what);
        Player player = room?.Find(nick);
        if (room != null && player == null)
        {
            Debug.LogWarning("No other player '" + nick + "' in room '" + room.Name + "'");
        }
        return player;
    }
}
