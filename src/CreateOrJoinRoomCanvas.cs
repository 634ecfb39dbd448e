/*
 * Connects the room-selection screen to its two sub-menus. It passes the shared RoomsCanvases
 * reference down to them and switches the screen on when it is shown.
 */
using UnityEngine;


public class CreateOrJoinRoomCanvas : MonoBehaviour
{
    public CreateRoomMenu createRoomMenu;
    public RoomListingMenu roomListingMenu;


    RoomsCanvases roomsCanvases;
    /// <summary>
    /// Stores the shared canvases and forwards them to the create-room and room-list menus. Both
    /// fields must be assigned before this runs, which RoomsCanvases does from Awake.
    /// </summary>
    public void FirstInitialize(RoomsCanvases canvases)
    {
        roomsCanvases = canvases;

        createRoomMenu.FirstInitialize(canvases);
        roomListingMenu.FirstInitialize(canvases);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
