/*
 * Every frame while in a room, shows the room name and the player count as "n/max players" on this
 * object's Text. The count is red until the room is full and green once it is, which is the same
 * condition PlayerListingsMenu requires to start, so 3/4 shows red and 4/4 shows green.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class UpdatePlayerCount : MonoBehaviourPunCallbacks
{
    public Text roomNameHolder;
    void Update()
    {
        // Outside a room both labels keep their last text.
        if (PhotonNetwork.CurrentRoom != null)
        {
            roomNameHolder.text = PhotonNetwork.CurrentRoom.Name;

            Text playerCountText = this.gameObject.GetComponent<Text>();
            int playerCount = PhotonNetwork.PlayerList.Length;
            int maxPlayerCount = PhotonNetwork.CurrentRoom.MaxPlayers;
            playerCountText.text = playerCount + "/" + maxPlayerCount + " players";
            if (playerCount < maxPlayerCount)
            {
                playerCountText.color = Color.red;
            }
            else
            {
                playerCountText.color = Color.green;
            }

        }
    }
}
