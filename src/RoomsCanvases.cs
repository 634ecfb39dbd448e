/*
 * Holds the two room canvases and passes itself to each of them in Awake. This gives every menu
 * under them the shared reference before any Start runs.
 */
using UnityEngine;

public class RoomsCanvases : MonoBehaviour
{
    public CreateOrJoinRoomCanvas createOrJoinRoomCanvas;
    public CurrentRoomCanvas currentRoomCanvas;
    /// <summary>
    /// These read-only accessors return the inspector-assigned fields that FirstInitialize relies
    /// on.
    /// </summary>
    public CreateOrJoinRoomCanvas CreateOrJoinRoomCanvas { get => createOrJoinRoomCanvas; }
    public CurrentRoomCanvas CurrentRoomCanvas { get => currentRoomCanvas; }


    /// <summary>
    /// Running in Awake means the children have the reference before their Start or any button
    /// click.
    /// </summary>
    public void Awake()
    {
        FirstInitialize();
    }

    private void FirstInitialize()
    {
        CreateOrJoinRoomCanvas.FirstInitialize(this);
        CurrentRoomCanvas.FirstInitialize(this);
    }
}
