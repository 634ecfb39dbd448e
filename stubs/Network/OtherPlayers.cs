// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): what the other players do, driven by the start.
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>
    /// The other players, for the start to play them. Their moves change the server at once;
    /// the local client hears of them (callbacks) at the start of the next frame.
    /// </summary>
    public static class OtherPlayers
    {
        /// <summary>A room of other players (open, visible) appears in the lobby's list; the first nick is its master.</summary>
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
            RoomOptions options = new RoomOptions();
            options.MaxPlayers = (byte)maxPlayers;
            Room room = new Room(name, options);
            foreach (string nick in nicks)
            {
                room.Add(new Player(nick));
            }
            PhotonNetwork.rooms.Add(room);
            PhotonNetwork.RoomListChanged();
        }

        /// <summary>Another player joins the current room (OnPlayerEnteredRoom); a full or closed room refuses.</summary>
        public static void Join(string nick)
        {
            Room room = CurrentRoom("join");
            if (room == null)
            {
                return;
            }
            string refusal = room.Refusal();
            if (refusal != null)
            {
                Debug.LogWarning(nick + " cannot join: " + refusal);
                return;
            }
            Player player = new Player(nick);
            room.Add(player);
            PhotonNetwork.Later(() =>
            {
                if (PhotonNetwork.currentRoom == room && player.room == room)
                {
                    PhotonNetwork.Dispatch(c => c.OnPlayerEnteredRoom(player));
                }
            });
        }

        /// <summary>Another player leaves the current room (OnPlayerLeftRoom); their instantiated objects are destroyed.</summary>
        public static void Leave(string nick)
        {
            Player player = FindPlayer(nick, "leave");
            if (player == null)
            {
                return;
            }
            Room room = player.room;
            room.Remove(player);
            PhotonNetwork.Later(() =>
            {
                if (PhotonNetwork.currentRoom == room)
                {
                    PhotonNetwork.DestroyInstantiated(player.ActorNumber);
                    PhotonNetwork.Dispatch(c => c.OnPlayerLeftRoom(player));
                }
            });
        }

        /// <summary>Another player's PhotonNetwork.Instantiate: owned by that player's actor number.</summary>
        public static GameObject Spawn(string nick, string prefab, Vector3 position)
        {
            Player player = FindPlayer(nick, "spawn");
            if (player == null)
            {
                return null;
            }
            return PhotonNetwork.InstantiateFor(player, prefab, position, Quaternion.identity);
        }

        /// <summary>Another player's RPC to everyone on the view: it runs here now (string arguments parsed).</summary>
        public static void Rpc(int viewId, string method, params object[] args)
        {
            if (CurrentRoom("send an RPC") == null)
            {
                return;
            }
            PhotonView view = PhotonView.Find(viewId);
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
            if (PhotonNetwork.NetworkClientState == ClientState.PeerCreated || PhotonNetwork.NetworkClientState == ClientState.Disconnected)
            {
                Debug.LogWarning("Nothing to drop: the client is not connected");
                return;
            }
            PhotonNetwork.Later(() =>
            {
                if (PhotonNetwork.NetworkClientState != ClientState.Disconnected)
                {
                    PhotonNetwork.Disconnected(cause);
                }
            });
        }

        public static PhotonView FindView(int viewId)
        {
            return PhotonView.Find(viewId);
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
            Player player = room == null ? null : room.Find(nick);
            if (room != null && player == null)
            {
                Debug.LogWarning("No other player '" + nick + "' in room '" + room.Name + "'");
            }
            return player;
        }
    }
}
