/*
 * Holds the canvas shown inside a room: FirstInitialize hands the shared RoomsCanvases to both
 * child menus, and Show and Hide switch its object on or off.
 */
using UnityEngine;


public class CurrentRoomCanvas : MonoBehaviour
{
    public PlayerListingsMenu playerListingsMenu;
    public LeaveRoomMenu leaveRoomMenu;


    RoomsCanvases roomsCanvases;
    public void FirstInitialize(RoomsCanvases canvases)
    {
        roomsCanvases = canvases;

        playerListingsMenu.FirstInitialize(canvases);
        leaveRoomMenu.FirstInitialize(canvases);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Deactivating also stops the coroutines of scripts on this object and below it.
        this.gameObject.SetActive(false);
    }
}
