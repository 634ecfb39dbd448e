/*
 * Leaves the current Photon room and hides the current-room canvas straight away. It needs
 * FirstInitialize to have supplied the canvases first.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class LeaveRoomMenu : MonoBehaviourPunCallbacks
{
    RoomsCanvases roomsCanvas;
    RoomListingMenu roomListingMenu;
    public void FirstInitialize(RoomsCanvases canvases)
    {
        roomsCanvas = canvases;
    }

    public void OnClick_LeaveRoom()
    {
        // The canvas is hidden without waiting for the leave to complete.
        PhotonNetwork.LeaveRoom();
        roomsCanvas.CurrentRoomCanvas.Hide();
    }

}
