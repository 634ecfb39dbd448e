// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): players, rooms and their options.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    /// <summary>Why the connection ended (OnDisconnected).</summary>
    public enum DisconnectCause
    {
        None,
        ExceptionOnConnect,
        Exception,
        ServerTimeout,
        ClientTimeout,
        DisconnectByServerLogic,
        DisconnectByClientLogic,
        MaxCcuReached
    }

    /// <summary>Where the local client is; follows the calls and their answers.</summary>
    public enum ClientState
    {
        PeerCreated,
        ConnectingToMasterServer,
        ConnectedToMasterServer,
        JoiningLobby,
        JoinedLobby,
        Joining,
        Joined,
        Leaving,
        Disconnecting,
        Disconnected
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class RoomOptions
    {
        /// <summary>0 means no limit.</summary>
        public byte MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
        /// <summary>Kept only; a player who leaves is gone at once here.</summary>
        public int PlayerTtl;
    }

    /// <summary>A player in a room (the local one or another). Actor numbers start at 1 per room.</summary>
    public class Player
    {
        private Hashtable customProperties = new Hashtable();
        internal Room room;
        internal int lastViewNumber;

        internal Player(string nickName)
        {
            ActorNumber = -1;
            NickName = nickName ?? "";
        }

        /// <summary>-1 while not in a room.</summary>
        public int ActorNumber { get; internal set; }

        public string NickName { get; set; }

        /// <summary>The table itself: writing a key into it changes the player's properties.</summary>
        public Hashtable CustomProperties
        {
            get { return customProperties; }
            set { customProperties = value ?? new Hashtable(); }
        }

        public bool IsLocal
        {
            get { return this == PhotonNetwork.LocalPlayer; }
        }

        public bool IsMasterClient
        {
            get { return room != null && room.masterActor == ActorNumber; }
        }

        /// <summary>Merges the given keys into CustomProperties; null does nothing.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null)
            {
                return false;
            }
            customProperties.Merge(propertiesToSet);
            return true;
        }
    }

    /// <summary>What the lobby's room list tells of a room: a copy made when the list was sent.</summary>
    public class RoomInfo
    {
        internal RoomInfo(Room room)
        {
            Name = room.Name;
            PlayerCount = room.PlayerCount;
            MaxPlayers = room.MaxPlayers;
            IsOpen = room.IsOpen;
            IsVisible = room.IsVisible;
        }

        public string Name { get; private set; }
        public int PlayerCount { get; private set; }
        public byte MaxPlayers { get; private set; }
        public bool IsOpen { get; private set; }
        public bool IsVisible { get; private set; }

        /// <summary>Always false: every list is the full list of joinable rooms.</summary>
        public bool RemovedFromList { get; private set; }
    }

    /// <summary>A room on the in-process server; CurrentRoom is the very object the server keeps.</summary>
    public class Room
    {
        internal readonly List<Player> players = new List<Player>();
        internal int masterActor;
        internal int nextActor = 1;
        internal int playerTtl;
        private byte maxPlayers;
        private bool isOpen;
        private bool isVisible;

        internal Room(string name, RoomOptions options)
        {
            Name = name;
            maxPlayers = options.MaxPlayers;
            isOpen = options.IsOpen;
            isVisible = options.IsVisible;
            playerTtl = options.PlayerTtl;
            CustomProperties = new Hashtable();
        }

        public string Name { get; private set; }

        public int PlayerCount
        {
            get { return players.Count; }
        }

        /// <summary>0 means no limit.</summary>
        public byte MaxPlayers
        {
            get { return maxPlayers; }
            set { maxPlayers = value; PhotonNetwork.RoomListChanged(); }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; PhotonNetwork.RoomListChanged(); }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; PhotonNetwork.RoomListChanged(); }
        }

        public Hashtable CustomProperties { get; private set; }

        /// <summary>
        /// Merges the given keys into CustomProperties. With expectedProperties, nothing is set
        /// unless each expected key currently holds the expected value.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedProperties = null, object webFlags = null)
        {
            if (propertiesToSet == null)
            {
                return false;
            }
            if (expectedProperties != null)
            {
                foreach (KeyValuePair<object, object> expected in expectedProperties)
                {
                    if (!object.Equals(CustomProperties[expected.Key], expected.Value))
                    {
                        return false;
                    }
                }
            }
            CustomProperties.Merge(propertiesToSet);
            return true;
        }

        internal bool IsFull
        {
            get { return maxPlayers > 0 && players.Count >= maxPlayers; }
        }

        /// <summary>Null when a player may join, else why not.</summary>
        internal string Refusal()
        {
            if (!isOpen)
            {
                return "Room '" + Name + "' is closed";
            }
            if (IsFull)
            {
                return "Room '" + Name + "' is full";
            }
            return null;
        }

        /// <summary>Seats the player with the next actor number; the first one is the master.</summary>
        internal void Add(Player player)
        {
            player.ActorNumber = nextActor++;
            player.room = this;
            player.lastViewNumber = 0;
            players.Add(player);
            if (masterActor == 0)
            {
                masterActor = player.ActorNumber;
            }
        }

        /// <summary>Removes the player; a leaving master hands over to the lowest actor number.</summary>
        internal void Remove(Player player)
        {
            players.Remove(player);
            player.room = null;
            if (masterActor == player.ActorNumber)
            {
                masterActor = 0;
                foreach (Player p in players)
                {
                    if (masterActor == 0 || p.ActorNumber < masterActor)
                    {
                        masterActor = p.ActorNumber;
                    }
                }
            }
        }

        internal Player Find(string nickName)
        {
            foreach (Player p in players)
            {
                if (!p.IsLocal && p.NickName == nickName)
                {
                    return p;
                }
            }
            return null;
        }
    }
}
