/*
 * Lets a player defuse the bomb by holding E while the camera looks at a "Bomb"-tagged object
 * within interactionRange. Each frame of holding freezes movement and both weapon slots and adds
 * the frame time to TimeOnUse. Releasing the key or looking away zeroes that time and gives
 * control back. When TimeOnUse reaches GameController.defuseTime, an RPC on all clients clears the
 * planted flag and moves the bomb to a fixed point.
 */
using UnityEngine;
using Photon.Pun;

public class BombDefuse : AInteractables
{
    private GameObject bombObject;
    private Camera cam;
    private PlayerMovement playerMovement;
    private WeaponSlot main;
    private WeaponSlot second;

    // Start is called before the first frame update
    void Start()
    {
        cam = gameObject.GetComponentInChildren<Camera>();
        playerMovement = gameObject.GetComponent<PlayerMovement>();
        main = gameObject.GetComponentInChildren<WeaponSlot>();
        // The second slot comes from the first WeaponSlot found among the children, read through
        // its weapon_2 field.
        second = main.weapon_2;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.gameState.Equals(GameController.GameState.Round)
            || GameController.instance.gameState.Equals(GameController.GameState.PostRound))
        {
            // Because of the short-circuit, focusObject only raycasts while E is held, and on a
            // hit it stores the bomb in bombObject.
            if (Input.GetKey(KeyCode.E) && focusObject())
            {

                playerMovement.AbleToMove = false;

                main.enabled = false;
                second.enabled = false;
                interact();
            }
            else if (TimeOnUse > 0.0f)
            {
                // Zeroing the timer means this restore branch runs once after a hold ends, and an
                // interrupted defuse starts again from zero.
                TimeOnUse = 0.0f;
                playerMovement.AbleToMove = true;

                if (main != null && second != null)
                {
                    main.enabled = true;
                    second.enabled = true;
                }
            }
        }
    }


    //Ray Cast
    public override bool focusObject()
    {
        Vector3 fwd = cam.transform.TransformDirection(Vector3.forward);

        // The ray starts at the camera and follows its forward direction; a hit on any other tag
        // counts as not focused.
        if (Physics.Raycast(cam.transform.position, fwd, out RaycastHit hit, interactionRange, interactableMask))
        {
            if (hit.transform.tag == "Bomb")
            {
                bombObject = hit.transform.gameObject;
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    public override void interact()
    {
        // Example: with defuseTime 3 at 60 frames per second, about 180 held frames are needed.
        TimeOnUse += Time.deltaTime;

        //Hold Button
        if (TimeOnUse >= GameController.instance.defuseTime)
        {
            // Sent through this player's own PhotonView so that defuseBomb runs on every client.
            gameObject.GetPhotonView().RPC("defuseBomb", RpcTarget.All);
            playerMovement.AbleToMove = true;
            main.enabled = true;
            second.enabled = true;
            GameController.instance.planted = false;
        }
    }

    [PunRPC]
    private void defuseBomb()
    {
        GameController.instance.planted = false;
        bombObject = GameObject.FindGameObjectWithTag("Bomb");   //other clients' copies never looked at it
        if (bombObject != null)
        {
            // With planted false, Bomb.OnTriggerEnter lets an attacker pick the object up again.
            bombObject.transform.position = new Vector3(0, -5, 0);
        }
    }
}
