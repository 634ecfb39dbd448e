using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

/// <summary>
/// Lobby room list: rebuilds one row per listed room on every update and shows the current room
/// canvas once a room is joined.
/// </summary>
public class RoomListingMenu : MonoBehaviourPunCallbacks
{
    public Transform content;
    public RoomListing roomListing;

    RoomsCanvases roomsCanvases;

    public void FirstInitialize(RoomsCanvases canvases)
    {
        roomsCanvases = canvases;
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        // The update holds the full list, so old rows are cleared first.
        Transforms.DestroyChildren(content, false);
        foreach (RoomInfo info in roomList)
        {
            RoomListing listing = Instantiate(roomListing, content);
            listing.SetRoomInfo(info);
        }
    }

    public override void OnJoinedRoom()
    {
        roomsCanvases.CurrentRoomCanvas.Show();
    }
}
