/*
 * Lets an attacking player pick up, carry, drop and plant the one object tagged "Bomb", and moves
 * that object on every client through Photon RPCs. Start caches both weapon slots and finds the
 * bomb by tag. Update acts only during Round or PostRound: it drops the bomb on Q and starts
 * planting on E. Planting freezes movement and weapons, waits GameController.plantDuration seconds
 * in a coroutine, places the bomb, sets the shared planted flag and restores control. Pickup
 * happens on trigger contact and moves the bomb to a fixed low point.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    /// <summary>
    /// Layers that count as bombsite ground; checkPlantside tests the holder's ground-check sphere
    /// against them.
    /// </summary>
    public LayerMask bombsiteMask;

    private GameObject bomb;

    public PlayerMovement holder;

    public GameObject weapons;

    private WeaponSlot MainWeapon, SecundaryWeapon;

    private bool isOnSide;
    private bool planting;   //one plant at a time
    private Vector3 plantPos;

    // Start is called before the first frame update
    void Start()
    {
        MainWeapon = weapons.GetComponent<WeaponSlot>();
        // The second slot is read from the first slot's weapon_2, so the weapons object must carry
        // a WeaponSlot with that field set.
        SecundaryWeapon = MainWeapon.weapon_2;

        // Looked up once, so every RPC below moves this single object on each client.
        bomb = GameObject.FindGameObjectWithTag("Bomb");
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.gameState.Equals(GameController.GameState.Round)
            || GameController.instance.gameState.Equals(GameController.GameState.PostRound))
        {
            // GetKey fires every frame while Q is held, but dropBomb only acts while hasBomb is
            // set, so it has effect once.
            if (Input.GetKey(KeyCode.Q))
            {
                dropBomb();
            }

            // GetKeyDown means one press can start at most one plant, and the planted flag blocks
            // a second bomb site.
            if (ableToPlant() && !GameController.instance.planted && !planting && Input.GetKeyDown(KeyCode.E))
            {
                planting = true;

                holder.AbleToMove = false;

                MainWeapon.enabled = false;
                SecundaryWeapon.enabled = false;

                StartCoroutine(plant());
            }
        }
    }

    private bool ableToPlant()
    {
        if (holder.hasBomb && holder.IsGrounded && checkPlantside())
        {
            return true;
        }
        return false;
    }

    private bool checkPlantside()
    {
        isOnSide = Physics.CheckSphere(holder.groundCheck.position, holder.groundDistance, bombsiteMask);

        if (isOnSide)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The wait does not check the game state again; the bomb is placed before planted is set and
    /// control returns.
    /// </summary>
    IEnumerator plant()
    {
        yield return new WaitForSeconds(GameController.instance.plantDuration);

        moveBombUpRPC();
        GameController.instance.planted = true;
        holder.hasBomb = false;

        holder.AbleToMove = true;

        MainWeapon.enabled = true;
        SecundaryWeapon.enabled = true;
        planting = false;
    }

    /// <summary>
    /// Does nothing once planted, so a planted bomb stays where it is.
    /// </summary>
    public void dropBomb()
    {
        if (holder.hasBomb && !GameController.instance.planted)
        {
            moveBombUpRPC();
            holder.hasBomb = false;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (holder.team == PlayerMovement.Team.Attacking && collider.gameObject.CompareTag("Bomb") && !GameController.instance.planted)
        {
            // Sends the bomb away for everyone while this attacker carries it.
            moveBombDownRPC();
            holder.hasBomb = true;
        }
    }

    //RPC für Gegner / Eigenen Spieler
    public void moveBombDownRPC()
    {
        // RpcTarget.All runs moveBombDown on every client, including this one, and each client
        // moves its own bomb reference.
        gameObject.GetComponent<PhotonView>().RPC("moveBombDown", RpcTarget.All);
    }

    public void moveBombUpRPC()
    {
        gameObject.GetComponent<PhotonView>().RPC("moveBombUp", RpcTarget.All);
    }

    [PunRPC]
    public void moveBombDown()
    {
        bomb.transform.position = new Vector3(0, -20, 0);
    }

    [PunRPC]
    void moveBombUp()
    {
        //pos + 2 * Forward
        //y = 0.5
        //Rotately Y Axis
        bomb.transform.position = this.gameObject.transform.position + (this.gameObject.transform.forward * 2);
        // Example: player at (3, 1, 4) facing +z gives (3, 1, 6), then the height is fixed to (3,
        // 0.5, 6).
        bomb.transform.position = new Vector3(bomb.transform.position.x, 0.5f, bomb.transform.position.z);
        // Keeps only the y and w parts of the player's rotation and drops x and z.
        bomb.transform.rotation = new Quaternion(0, this.gameObject.transform.rotation.y, 0, this.gameObject.transform.rotation.w);
    }
}
