/*
 * Spawns the local player over Photon at its team's spawn point with a random offset, then tells
 * every client it is ready. When the ready count matches the room's player count, a respawn
 * countdown runs once; its end sets RoundManager's StartCountdown, which starts the round timer.
 * RoundManager.NewRound calls SpawnPlayerAtSpawn and StartGameCountdown directly for later rounds.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class SpawnPlayer : MonoBehaviourPunCallbacks
{
    #region Private Member
    private List<float> availableNumbers = new List<float>();
    private List<int> ready = new List<int>();
    /// <summary>
    /// Guards the ready-driven countdown so that Update starts it only once; nothing in this class
    /// sets it back to true.
    /// </summary>
    private bool called = true;
    private float oldX;
    public float OldX
    {
        get { return oldX; }
    }

    private float oldZ;
    public float OldZ
    {
        get { return oldZ; }
    }
    /// <summary>
    /// False during the countdown, true after it ends.
    /// </summary>
    private bool respawn;
    public bool Respawn
    {
        get { return respawn; }
    }
    #endregion

    #region Public Member
    public GameObject prefab;

    public float ySpawnOffset = 1f;

    public GameObject spawnpointDefender;
    public GameObject spawnpointAttacker;

    [Range(1, 30)]
    public int countdownLength = 5;

    public Text countdownText;

    public RoundManager roundManager;

    #endregion
    #region Spawn player
    public void SpawnPlayerAtSpawn()
    {
        #region SpawnPosition Workarounds
        int teamnumber = (int)PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"];
        float spawnX_ATT = spawnpointAttacker.transform.position.x;
        float spawnZ_ATT = spawnpointAttacker.transform.position.z;

        float spawnX_DEF = spawnpointDefender.transform.position.x;
        float spawnZ_DEF = spawnpointDefender.transform.position.z;
        // Offsets within ±2 on x and z, so each player lands near, not exactly on, the spawn
        // point.
        float randomnumberA = Random.Range(-2f, 2f);
        float randomnumberB = Random.Range(-2f, 2f);
        bool run = true;
         while(run)
         {
            // Redraws only when both offsets were used before; the list keeps every drawn offset
            // across spawns.
            if(availableNumbers.Contains(randomnumberA) && availableNumbers.Contains(randomnumberB))
            {
                randomnumberA = Random.Range(-2f, 2f);
                randomnumberB = Random.Range(-2f, 2f);
            }
            else
            {
                run = false;
                availableNumbers.Add(randomnumberA);
                availableNumbers.Add(randomnumberB);
            }
        }
        #endregion

        #region Spawn
        // Team 1 spawns at the defender point and team 2 at the attacker point; oldX and oldZ keep
        // the chosen position.
        if (teamnumber == 1)
        {
            oldX = spawnX_DEF + randomnumberA;
            oldZ = spawnZ_DEF + randomnumberB;
            PhotonNetwork.Instantiate(prefab.name, new Vector3(spawnX_DEF + randomnumberA, ySpawnOffset, spawnZ_DEF + randomnumberB), Quaternion.identity);
        }
        else if (teamnumber == 2)
        {
            oldX = spawnX_ATT + randomnumberA;
            oldZ = spawnZ_ATT + randomnumberB;
            PhotonNetwork.Instantiate(prefab.name, new Vector3(spawnX_ATT + randomnumberA, ySpawnOffset, spawnZ_ATT + randomnumberB), Quaternion.identity);
        }
        else
        {
            Debug.LogError("The Teamnr of the player is not correct");
        }
        // Each receiving client adds its own actor number, so ready counts received RPCs rather
        // than distinct players.
        photonView.RPC("ChangeReadyState",RpcTarget.All);
        #endregion
    }
    #endregion


    public void Update()
    {
        if(ready != null && PhotonNetwork.CurrentRoom != null)
        {
            if(ready.Count == PhotonNetwork.CurrentRoom.PlayerCount)
            {
                if(called)
                {
                    called = false;
                    StartGameCountdown();
                }
            }
        }
        
    }

    [PunRPC]
    void ChangeReadyState()
    {
        ready.Add(PhotonNetwork.LocalPlayer.ActorNumber);
    }

    #region Start Game Countdown
    public void StartGameCountdown()
    {
        countdownText.gameObject.SetActive(true);
        StartCoroutine("SetCountdown");
    }
    IEnumerator SetCountdown()
    {
        respawn = false;
        // Counts from countdownLength down to 0 inclusive: 5 shows 5, 4, 3, 2, 1, 0 over about six
        // seconds of scaled time.
        for (int i = countdownLength; i >= 0; i--)
        {
            countdownText.text = "Respawn in " + i.ToString() + " seconds";
            yield return new WaitForSeconds(1);
        }
        StopCoroutine("SetCountdown");
        countdownText.gameObject.SetActive(false);
        respawn = true;
        // On the master, RoundManager.Update turns this flag into the StartGameCountdown RPC.
        roundManager.StartCountdown = true;
    }
    #endregion
}
