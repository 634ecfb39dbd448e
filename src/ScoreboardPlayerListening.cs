/*
 * A scoreboard row that keeps its Player and shows the nickname. The kill, death, assist and
 * picture fields are left for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class ScoreboardPlayerListening : MonoBehaviour
{
    public Text Name;
    public Image PlayerPicture;
    public Text Kills;
    public Text Deaths;
    public Text Assists;
    public Text SomeText;
    public Player Player { get; private set; }
    public bool Ready { get; internal set; }

    /// <summary>
    /// Only the name label is set here.
    /// </summary>
    public void SetPlayerInfo(Player p)
    {
        Player = p;
        Name.text = Player.NickName;
    }

}
