/*
 * A clickable room entry that shows a lobby RoomInfo and joins that room by name when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class RoomListing : MonoBehaviour
{
    public Text text;

    public RoomInfo RoomInfo { get; set; }

    public void SetRoomInfo(RoomInfo roomInfo)
    {
        RoomInfo = roomInfo;
        // Shows the count, limit and name, for example 2/4 | Arena.
        text.text = roomInfo.PlayerCount + "/" + roomInfo.MaxPlayers + " | " + roomInfo.Name;
    }

    public void OnClick_Button()
    {
        // Joining is asynchronous, so the log line below is written before the join has finished.
        PhotonNetwork.JoinRoom(RoomInfo.Name);
        FindObjectOfType<PlayerListingsMenu>();
        Debug.Log("Room beigetreten");
    }
}
