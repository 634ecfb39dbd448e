/*
 * A row in the room's player list that remembers its Player and shows that player's nickname.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class PlayerListing : MonoBehaviour
{

    public Text text;

    CreateUsername createUsername;

    public Player Player { get; private set; }
    /// <summary>
    /// Only code in the same assembly can set this.
    /// </summary>
    public bool Ready { get; internal set; }

    public void SetPlayerInfo(Player p)
    {
        Player = p;
        text.text = Player.NickName;
    }

}
