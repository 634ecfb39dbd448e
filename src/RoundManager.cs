/*
 * Runs the match timers and round changes over Photon. The StartCountdown flag on the master and
 * the GameController's planted flag are turned into RPCs, so every client runs the same game and
 * bomb countdown coroutines. When either countdown expires, EndRound runs. On the master, rounds
 * below the limit trigger a NewRound RPC that counts the round, swaps teams, clears players,
 * resets the bomb and respawns everyone through SpawnPlayer.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoundManager : MonoBehaviourPunCallbacks
{
    #region Private Member
    /// <summary>
    /// Minutes and seconds left on the game countdown; the BC pair below does the same for the bomb
    /// countdown.
    /// </summary>
    private int minutesGC;
    private int secondsGC;
    private int minutesBC;
    private int secondsBC;

    private PlayerListingsMenu playerListingsMenu;
    private SpawnPlayer spawnPlayer;
    private Vector3 bombStart;   //where the bomb lies when the game starts
    #endregion

    #region Public Member
    [Header("Round Countdown")]
    public int rounds = 2;

    [Tooltip("Game Countdown length in minutes")]
    public int countdownLenght = 10;

    public Text countdownText;

    public GameObject countdownImage;

    [HideInInspector]
    public List<int> attackingDead = new List<int>();

    [HideInInspector]
    public List<int> defendingDead = new List<int>();

    [Header("Bomb Countdown")]

    [Tooltip("Bomb Countdown length in minutes")]
    public int bombCountdownLenght = 2;

    public Text bombCountdownText;

    public bool startCountdown;

    public bool StartCountdown
    {
        get { return startCountdown; }
        set { startCountdown = value; }
    }
    /// <summary>
    /// True while the bomb countdown may still be started; cleared once it starts and set again by
    /// NewRound.
    /// </summary>
    private bool startBombCountdown = true;

    public ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();

    public GameController gameController;

    public Canvas deathScreen;
    #endregion


    #region Start/Update
    // Start is called before the first frame update
    void Start()
    {
        // The round counter starts at 1; only the master's copy is incremented and read for the
        // round limit.
        roomProperties.Add("Round", 1);
        playerListingsMenu = FindObjectOfType<PlayerListingsMenu>();
        spawnPlayer = FindObjectOfType<SpawnPlayer>();
        bombStart = GameObject.FindGameObjectWithTag("Bomb").transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the master broadcasts the start, then clears the flag so the RPC goes out once per
        // request.
        if(startCountdown && PhotonNetwork.IsMasterClient)
        {
            photonView.RPC("StartGameCountdown", RpcTarget.All);
            startCountdown = false;
        }
        if (gameController != null)
        {
            // Any client that sees planted with the countdown unstarted sends the RPC;
            // StartBombCountdown then clears startBombCountdown on every client.
            if(gameController.planted && startBombCountdown)
            {
                photonView.RPC("StartBombCountdown",RpcTarget.All);
                startBombCountdown = false;
            }
        }
        // If planted is cleared after the bomb countdown started, the countdown is stopped and its
        // text blanked. This holds every frame until NewRound sets startBombCountdown again.
        if(gameController != null && gameController.planted == false && startBombCountdown == false)
        {
            StopCoroutine("BombCountdownTimer");
            bombCountdownText.text = "";
        }
    }
    #endregion

    #region Round Management
    [PunRPC]
    void StartGameCountdown()
    {
        // One minute is taken here and 60 seconds given, so the first tick shows the full length:
        // countdownLenght 10 shows 09:59.
        minutesGC = countdownLenght-1;
        secondsGC = 60;
        countdownImage.SetActive(true);
        StartCoroutine("CountdownTimer");
    }

    IEnumerator CountdownTimer()
    {
        while(true)
        {
            secondsGC -= 1;
            string zeroMinutes = "";
            string zeroSeconds = "";
            if(secondsGC < 0)
            {
                secondsGC = 59;
                minutesGC -= 1;
            }
            if(minutesGC < 10)
            {
                zeroMinutes = "0";
            }
            if(secondsGC < 10)
            {
                zeroSeconds = "0";
            }
            countdownText.text = zeroMinutes + minutesGC + ":" + zeroSeconds + secondsGC;
            // After 00:00 the next tick rolls minutes to -1; that text is overwritten with 00:00
            // and the round ends. EndRound stops all coroutines on this behaviour, including this
            // one.
            if(minutesGC < 0)
            {
                countdownText.text = "00:00";
                StopCoroutine("CountdownTimer");
                StopCoroutine("BombCountdownTimer");
                EndRound();
                yield return null;
            }
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    [PunRPC]
    void StartBombCountdown()
    {
        // Each client marks the bomb planted and its countdown started.
        gameController.planted = true;
        startBombCountdown = false;
        minutesBC = bombCountdownLenght-1;
        secondsBC = 60;
        StartCoroutine("BombCountdownTimer");
    }
    IEnumerator BombCountdownTimer()
    {
        while(true)
        {
            secondsBC -= 1;
            string zeroBCMinutes = "";
            string zeroBCSeconds = "";
            if(secondsBC < 0)
            {
                secondsBC = 59;
                minutesBC -= 1;
            }
            if(minutesBC < 10)
            {
                zeroBCMinutes = "0";
            }
            if(secondsBC < 10)
            {
                zeroBCSeconds = "0";
            }
            bombCountdownText.text = zeroBCMinutes + minutesBC + ":" + zeroBCSeconds + secondsBC;
            if(minutesBC < 0)
            {
                bombCountdownText.text = "00:00";
                StopCoroutine("BombCountdownTimer");
                StopCoroutine("CountdownTimer");
                EndRound();
                yield return null;
            }
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    void EndRound()
    {
        deathScreen.enabled = false;
        countdownText.text = "";
        countdownImage.SetActive(false);
        StopAllCoroutines();
        // Only the master advances to a new round while Round is below rounds; other clients, and
        // the master after the last round, run EndGame, which only logs. Example: rounds 2 gives
        // one NewRound.
        if(((int)roomProperties["Round"]) < rounds && PhotonNetwork.IsMasterClient)
        {
            photonView.RPC("NewRound",RpcTarget.All);
        }
        else
        {
            EndGame();
        }
    }

    [PunRPC]
    void NewRound() 
    {
        if(PhotonNetwork.IsMasterClient)
        {
            // The master's local table is incremented and pushed to the room properties.
            roomProperties["Round"] = ((int)roomProperties["Round"]) + 1;
            PhotonNetwork.CurrentRoom.SetCustomProperties(roomProperties,null,null);
        }
        // Every client swaps every player's team, as SetTeam writes every player's.
        foreach (Player p in PhotonNetwork.PlayerList)
        {
            int teamnr = (int)p.CustomProperties["Teamnr"];
            if(teamnr == 1)
            {
                p.CustomProperties["Teamnr"] = 2;
                p.SetCustomProperties(playerListingsMenu.customProperties);
            }
            else if(teamnr == 2)
            {
                p.CustomProperties["Teamnr"] = 1;
                p.SetCustomProperties(playerListingsMenu.customProperties);
            }
        }
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
        foreach(GameObject go in gos)
        {
            // Destroys every Player-tagged object on this client before each client spawns its own
            // player again.
            Destroy(go);
        }
        // The bomb lies at its start again and can be planted anew.
        GameObject.FindGameObjectWithTag("Bomb").transform.position = bombStart;
        GameController.instance.planted = false;
        startBombCountdown = true;
        // Respawns the local player and starts the respawn countdown, whose end sets
        // StartCountdown and restarts the game timer.
        spawnPlayer.SpawnPlayerAtSpawn();
        spawnPlayer.StartGameCountdown();
    }

    void EndGame()
    {
        Debug.Log("Ende");
    }
    #endregion
}
