/*
 * A trigger area that, while players stand inside, can damage them at a fixed interval, scale
 * their movement, and remove itself after a set time. Each player gets an entry in
 * timeSinceLastTick on their first OnTriggerStay. Damage is sent as an RPC when that player's own
 * timer reaches damageTickRate. Leaving removes the entry and sets the multiplier back to 1. A
 * timed area counts only during Round or PostRound and, when removed, resets the multiplier of
 * every player still listed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Photon.Pun;

public class EnvDmgScript : MonoBehaviourPunCallbacks
{
    [Header("Damage Attributes")]
    [Tooltip("Does the Area deal Damage")]
    public bool dmg = true;
    [Tooltip("Time between Damageticks in Seconds")]
    public float damageTickRate = 5;
    [Tooltip("Damage applied to Player")]
    public float damage = 5;

    [Header("Slow Attributes")]
    [Tooltip("Does the Area slow the Players?")]
    public bool slow = false;
    [Tooltip("Procedual slow factor")]
    [Range(0, 1)]
    public float slowFactor = 0.5f;

    [Header("Time Attributes")]
    [Tooltip("The Area is bound to a time")]
    public bool timed = false;
    [Tooltip("Time the area stays Active")]
    public float activeTime;

    //Sonstige Variabeln
    private Dictionary<PlayerMovement, float> timeSinceLastTick = new Dictionary<PlayerMovement, float>();   //each player inside, with his own tick timer
    private float timeActive;
    private PlayerMovement player;

    public PlayerMovement Player
    {
        get { return player; }
    }

    void Start()
    {
        // An area with none of the three effects is removed at once.
        if (!dmg && !slow && !timed)
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (GameController.instance.gameState.Equals(GameController.GameState.Round)
            || GameController.instance.gameState.Equals(GameController.GameState.PostRound))
        {
            if (timed)
            {
                timeActive += Time.deltaTime;

                if (timeActive > activeTime)
                {
                    // Unity delays Destroy until the end of the frame, so the reset loop below
                    // still runs.
                    Destroy(gameObject);

                    foreach (PlayerMovement inside in timeSinceLastTick.Keys)
                    {
                        inside.MoveMultiplier = 1f;
                    }
                }
            }
        }
    }

    private void OnTriggerStay(Collider other) //Ändern in OnTriggerEnter or OnCollisionEnter for single hit damage
    {
        // The shared player field is overwritten on each call; damagePlayer and resetMoveSpeed
        // read it, so they must run right after it is set.
        player = other.gameObject.GetComponent<PlayerMovement>();
        if (player != null)
        {
            // TryAdd leaves an existing timer untouched, so a new player's first hit comes after
            // damageTickRate seconds inside; with 5, that is after 5 seconds.
            timeSinceLastTick.TryAdd(player, 0);
            if (dmg)
            {
                damagePlayer(other);
            }

            if (slow)
            {
                // This is set again on every physics step while the player is inside.
                player.MoveMultiplier = slowFactor;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        player = other.gameObject.GetComponent<PlayerMovement>();   //the one who leaves
        if (player != null)
        {
            timeSinceLastTick.Remove(player);
            resetMoveSpeed();
        }
    }

    private void damagePlayer(Collider collision)
    {
        //Zeit beachten zwischen den Ticks
        timeSinceLastTick[player] += Time.deltaTime;
        if (timeSinceLastTick[player] >= damageTickRate)
        {
            // Resetting to 0 instead of subtracting drops any leftover fraction of a tick.
            timeSinceLastTick[player] = 0;
            // The target actor is the owner of the collider's PhotonView.
            player.TakeDamageRPC(damage, collision.gameObject.GetComponent<PhotonView>().OwnerActorNr);
        }

    }

    private void resetMoveSpeed()
    {
        player.MoveMultiplier = 1f;
    }
}
