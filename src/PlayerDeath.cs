/*
 * Turns the owner's character into a spectator once PlayerDead is set. The death is announced to
 * all clients, which hide the body and controls, and the dead player is recorded in the master
 * client's RoundManager by team. On the dying client the camera is lowered and tilted, the death
 * screen opens, and the player cameras are collected so that A and D cycle through them. The
 * spectated player's nickname is shown next to the active camera.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDeath : MonoBehaviourPunCallbacks
{
    [Header("Deactivate Character")]
    public GameObject prefabBody;
    public GameObject prefabCamera;
    public GameObject frontIdenticator;

    public enum DeathviewMode { BothTeams, SameTeam }
    [Tooltip("Both = Player can switch through all cams\nSame = Player can only switch through cams in his own team\nNOT IMPLEMENTED YET")]
    public DeathviewMode deathviewMode;
    public bool enableMovementControl;
    public bool enableCameraControl;
    public bool enableCollider;

    PlayerListingsMenu playerListings;
    DeathCameraNameList namesAndCameras;

    Camera mainCamera;
    Camera firstCamera;
    Canvas deathScreenMenu;
    Text nicknameText;
    List<Camera> playerCameras;

    /// <summary>
    /// The death setup in Update runs only when playerDead is true and first is still true.
    /// </summary>
    bool playerDead = false;
    bool first = true;

    /// <summary>
    /// An index into playerCameras that is matched to PhotonNetwork.PlayerList by position when the
    /// nickname is shown.
    /// </summary>
    int activeCamera;
    RoundManager roundManager;
    public bool PlayerDead{
        get{
            return playerDead;
        }
        set{
            playerDead = value;
        }
    }



    // Start is called before the first frame update
    void Start()
    {
        // All scene references are looked up once, so the tagged objects must exist before this
        // object starts.
        playerListings = FindObjectOfType<PlayerListingsMenu>();
        namesAndCameras = FindObjectOfType<DeathCameraNameList>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        deathScreenMenu = GameObject.FindGameObjectWithTag("DeathScreenMenu").GetComponent<Canvas>();
        nicknameText = GameObject.FindGameObjectWithTag("DeathScreenMenuNickname").GetComponent<Text>();
        roundManager = FindObjectOfType<RoundManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs the death setup once, for the own player only, on the first frame PlayerDead is
        // true; first is never reset here, so later deaths do not repeat it.
        if (playerDead && first == true && photonView.IsMine)
        {
            PlayerIsDead();
            first = false;
        }
        // playerCameras stays null until EnableFirstCamera runs, so the switching keys work only
        // after this client's death setup.
        if(playerCameras != null)
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                Debug.Log("Kamera nach vorne");
                NextCamera();
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                Debug.Log("Kamera nach hinten");
                PrevCamera();
            }
        }

    }

    void PlayerIsDead() //when the player is dead the player model gets removed and the spectator camera gets enabled
    {
        // RpcTarget.All runs the removal on every client, so the body disappears for everyone,
        // this client included.
        photonView.RPC("RemoveDeathPlayer", RpcTarget.All);
        // The cast needs Teamnr to hold an int, as set by PlayerListingsMenu.SetTeam.
        int playerTeamnr = (int)PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"];
        // Sent only to the master client, so the dead lists are kept only in the master's
        // RoundManager.
        photonView.RPC("AddDeathPlayer", RpcTarget.MasterClient, playerTeamnr);


        // Moves the camera down 2 units and rolls it -60 degrees about its own forward axis to
        // give a fallen view.
        prefabCamera.transform.Translate(0.0f, -2.0f, 0.0f);
        prefabCamera.transform.Rotate(0.0f,0.0f,-60.0f, Space.Self);
        deathScreenMenu.enabled = true;
        EnableFirstCamera();

    }
    [PunRPC]
    void RemoveDeathPlayer()
    {
        // The inspector flags choose which of movement, camera control and collider stay active
        // after death.
        gameObject.GetComponent<PlayerMovement>().AbleToMove = enableMovementControl;
        gameObject.GetComponent<CameraControle>().enabled = enableCameraControl;
        gameObject.GetComponent<CharacterController>().enabled = enableCollider;
        frontIdenticator.SetActive(false);
        prefabBody.SetActive(false);
        // mainCamera is this client's tagged main camera.
        mainCamera.enabled = false;
    }
    [PunRPC]
    public void AddDeathPlayer(int teamnr)
    {
        // Team 1 counts as defending and team 2 as attacking; any other number is not recorded.
        if(teamnr == 1){ // adds the dead player, the owner of this view, to the list of dead att/def players
            roundManager.defendingDead.Add(photonView.OwnerActorNr);
        } else if(teamnr == 2){
            roundManager.attackingDead.Add(photonView.OwnerActorNr);
        }
    }

    void EnableFirstCamera() // gets triggered when player is dead, and enables his own playercamera for spectating
    {
        // Rebuilds the list each call and renames the cameras PlayerCamera1, PlayerCamera2 and so
        // on, in the order the tag search returns them.
        playerCameras = new List<Camera>();
        int camNameNumber = 1;
        foreach (GameObject camera in GameObject.FindGameObjectsWithTag("PlayerCamera"))
        {
            camera.name = "PlayerCamera" + camNameNumber;
            playerCameras.Add(camera.GetComponent<Camera>());
            camNameNumber++;
        }

        for(int i = 0; i < playerCameras.Count; i++)
        {
            // Actor numbers start at 1, so actor 2 gets index 1. Every other camera is switched
            // off.
            if (i == PhotonNetwork.LocalPlayer.ActorNumber - 1)
            {
                playerCameras[i].enabled = true;
                activeCamera = i;
            }
            else
            {
                if(playerCameras[i].enabled == true)
                {
                    playerCameras[i].enabled = false;
                }
            }
        }
    }

    public void NextCamera()
    {
        // With a single player there is nothing to switch to.
        if(PhotonNetwork.CurrentRoom.PlayerCount == 1){
            return;
        }

        // Steps forward and wraps around. With 3 players, index 1 goes to 2 and index 2 goes back
        // to 0.
        if(activeCamera < PhotonNetwork.CurrentRoom.PlayerCount - 1){
            playerCameras[activeCamera].enabled = false;
            playerCameras[activeCamera+1].enabled = true;
            activeCamera++;
            nicknameText.text = PhotonNetwork.PlayerList[activeCamera].NickName;
        } else {
            playerCameras[activeCamera].enabled = false;
            playerCameras[0].enabled = true;
            activeCamera = 0;
            nicknameText.text = PhotonNetwork.PlayerList[0].NickName;
        }
    }

    public void PrevCamera()
    {
        if(PhotonNetwork.CurrentRoom.PlayerCount == 1){
            return;
        }
        // Steps back and wraps around. With 3 players, index 0 goes to 2.
        if(activeCamera == 0){
            playerCameras[activeCamera].enabled = false;
            playerCameras[PhotonNetwork.CurrentRoom.PlayerCount - 1].enabled = true;
            activeCamera = PhotonNetwork.CurrentRoom.PlayerCount - 1;
            nicknameText.text = PhotonNetwork.PlayerList[PhotonNetwork.CurrentRoom.PlayerCount - 1].NickName;
        } else {
            playerCameras[activeCamera].enabled = false;
            playerCameras[activeCamera - 1].enabled = true;
            activeCamera--;
            nicknameText.text = PhotonNetwork.PlayerList[activeCamera].NickName;
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
    }
}
