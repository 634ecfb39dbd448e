/*
 * Shows the scoreboard while Tab is held. Each time Tab goes down or up, it rebuilds one row per
 * player in the Photon room under the team1 or team2 container.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class Scoreboard : MonoBehaviour
{

    public Transform team1;
    public Transform team2;
    public GameObject scorebordPlayer;
    public GameObject ScoreboardItself;

    public void Update()
    {
        ProcessInputs();
    }

    private void ProcessInputs()
    {
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            ScoreboardItself.SetActive(true);
            UpdateScorebord();
        }

        if (Input.GetKeyUp(KeyCode.Tab))
        {
            ScoreboardItself.SetActive(false);
            UpdateScorebord();
        }

    }

    public void UpdateScorebord()
    {
        // DestroyChildren defaults to a deferred Destroy, so the old rows vanish at the end of the
        // frame, after the new ones have been added.
        Transforms.DestroyChildren(team1);
        Transforms.DestroyChildren(team2);
        UpdateTeams();
    }

    public void UpdateTeams()
    {
        foreach(Player player in PhotonNetwork.PlayerList)
        {
            // Fills the template's own texts first, then Instantiate clones it, so each copy keeps
            // the values of the player current at that moment.
            scorebordPlayer.GetComponent<ScoreboardPlayerListening>().Name.text = player.NickName;
            scorebordPlayer.GetComponent<ScoreboardPlayerListening>().Kills.text = (string)player.CustomProperties["Kills"];
            scorebordPlayer.GetComponent<ScoreboardPlayerListening>().Deaths.text = (string)player.CustomProperties["Deaths"];
            scorebordPlayer.GetComponent<ScoreboardPlayerListening>().Assists.text = (string)player.CustomProperties["Assists"];

            // Players whose Teamnr is neither "1" nor "2" get no row.
            if(player.CustomProperties["Teamnr"].ToString().Equals("1"))
            {
                Instantiate(scorebordPlayer, team1);
            }
            else if(player.CustomProperties["Teamnr"].ToString().Equals("2"))
            {
                Instantiate(scorebordPlayer, team2);
            }
            


        }

    }
}
