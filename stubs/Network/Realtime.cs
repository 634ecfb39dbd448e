// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): players, rooms and their options.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime;

public enum DisconnectCause { None, ExceptionOnConnect, Exception, ServerTimeout, ClientTimeout, DisconnectByServerLogic, DisconnectByClientLogic, MaxCcuReached }

public enum ClientState { PeerCreated, ConnectingToMasterServer, ConnectedToMasterServer, JoiningLobby, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public byte MaxPlayers; // 0: no limit
    public bool IsOpen = true;
    public bool IsVisible = true;
    public int PlayerTtl; // kept only: a player who leaves is gone at once
}

public class Player
{
    private Hashtable properties = new Hashtable();
    internal int views; // views made by Instantiate in the current room

    internal Player(string nickName) => NickName = nickName ?? "";

    /// <summary>From 1 in each room; -1 while in none.</summary>
    public int ActorNumber { get; internal set; } = -1;
    public string NickName { get; set; }
    public Hashtable CustomProperties { get => properties; set => properties = value ?? new Hashtable(); }

    public bool SetCustomProperties(Hashtable propertiesToSet) => properties.Merge(propertiesToSet);
}

/// <summary>A room in the lobby's list, as it was when the list was sent.</summary>
public class RoomInfo
{
    internal RoomInfo(Room room)
    {
        Name = room.Name;
        PlayerCount = room.PlayerCount;
        MaxPlayers = room.MaxPlayers;
    }

    public string Name { get; }
    public int PlayerCount { get; }
    public byte MaxPlayers { get; }
}

/// <summary>A room on the in-process server. Its players stay in actor order; the first is the master.</summary>
public class Room
{
    internal readonly List<Player> players = new List<Player>();
    private int nextActor = 1;
    private bool isOpen, isVisible;

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options.MaxPlayers;
        isOpen = options.IsOpen;
        isVisible = options.IsVisible;
    }

    public string Name { get; }
    public int PlayerCount => players.Count;
    public byte MaxPlayers { get; }
    public bool IsOpen { get => isOpen; set { isOpen = value; PhotonNetwork.RoomListChanged(); } }
    public bool IsVisible { get => isVisible; set { isVisible = value; PhotonNetwork.RoomListChanged(); } }
    public Hashtable CustomProperties { get; } = new Hashtable();

    public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedProperties = null, object webFlags = null) => CustomProperties.Merge(propertiesToSet);

    /// <summary>The player in this room with that actor number, or null.</summary>
    public Player GetPlayer(int id) => players.Find(p => p.ActorNumber == id);

    /// <summary>Null when a player may join, else why not.</summary>
    internal string Refusal() => !isOpen ? "Room '" + Name + "' is closed" : MaxPlayers > 0 && players.Count >= MaxPlayers ? "Room '" + Name + "' is full" : null;

    internal void Add(Player player)
    {
        player.ActorNumber = nextActor++;
        player.views = 0;
        players.Add(player);
    }

    internal Player Find(string nickName) => players.Find(p => p != PhotonNetwork.LocalPlayer && p.NickName == nickName);
}
