/*
 * Builds and requests a Photon room from the typed name and the inspector settings, and lets the
 * player create it only while a name is entered. Once the room is created it switches to the
 * current-room canvas and enables the start button. It also keeps the latest room list sent by the
 * lobby. FirstInitialize must run before OnCreatedRoom, because that callback reads roomsCanvases.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class CreateRoomMenu : MonoBehaviourPunCallbacks
{
    public Text roomName;
    RoomsCanvases roomsCanvases;
    PlayerListingsMenu playerListingsMenu;

    public Button createRoomButton;

    public bool isRoomOpen = true;
    public bool isRoomVisible = true;

    /// <summary>
    /// Each member's value is the player count it stands for, so the cast in CreateRoom uses it as
    /// the room size directly.
    /// </summary>
    public enum playerAmountEnum { Spieler_1 = 1, Spieler_2 = 2, Spieler_4 = 4, Spieler_6 = 6, Spieler_8 = 8, Spieler_10 = 10}
    public playerAmountEnum playerAmount;
    public byte PlayerAmount
    {
        get;
    }

    List<RoomInfo> rooms;
    public int timeoutInMilliSeconds = 5000;



    public void FirstInitialize(RoomsCanvases canvases)
    {
        roomsCanvases = canvases;
    }

    /// <summary>
    /// Polled every frame, so the button follows the text field without needing a change event.
    /// </summary>
    void Update()
    {
        if (!string.IsNullOrEmpty(roomName.text))
        {
            createRoomButton.interactable = true;
        }
        else
        {
            createRoomButton.interactable = false;
        }
    }

    /// <summary>
    /// Does nothing apart from a log line when not connected, so no room request is sent offline.
    /// </summary>
    public void OnClick_CreateRoom()
    {
        if (!PhotonNetwork.IsConnected)
        {
            Debug.Log("Not connected");
            return;

        }
        CreateRoom();
    }

    void CreateRoom()
    {
        RoomOptions roomOptions = new RoomOptions();
        // The enum value becomes the player limit, e.g. Spieler_4 gives MaxPlayers 4.
        roomOptions.MaxPlayers = (byte)playerAmount;
        roomOptions.IsOpen = isRoomOpen;
        roomOptions.IsVisible = isRoomVisible;
        // PlayerTtl is in milliseconds, so the default of 5000 keeps a dropped player's slot for
        // five seconds.
        roomOptions.PlayerTtl = timeoutInMilliSeconds;

        Debug.Log("Room wird erstellt...");

        // Joins the room if one with this name already exists and creates it otherwise, so only
        // the creator gets OnCreatedRoom.
        PhotonNetwork.JoinOrCreateRoom(roomName.text, roomOptions, TypedLobby.Default);
    }
    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        // Keeps the most recent list as it arrives.
        rooms = roomList;
    }
    public override void OnCreatedRoom()
    {
        Debug.Log("Raum " + PhotonNetwork.CurrentRoom.Name + " erfolgreich erstellt");
        roomsCanvases.CurrentRoomCanvas.Show();

        // The start button is enabled here, on the creator, who is the master client at this
        // point.
        playerListingsMenu = FindObjectOfType<PlayerListingsMenu>();
        playerListingsMenu.OnClick_Enable();
    }
    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.Log("Raum erstellen fehlgeschlagen: " + message);
    }
}
