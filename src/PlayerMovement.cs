using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class PlayerMovement : MonoBehaviourPunCallbacks
{
    [Header("Player Components")]
    public CharacterController controller;   //Ermöglicht es den player zu bewegen
    public Transform groundCheck;         //Hilft mit die Boden bzw Floorprefab zu identifizien
    [Tooltip("float distance above the ground")]
    public float groundDistance = 0.4f;   //ermöglicht checkGround eine sphere um den player zu setzen
    [Tooltip("List of GroundLayers tze Player can Move/Jump on on")]
    public LayerMask[] walkable;   //unterstützt bei den Grounsprefab um auf ihnen springen zu können

    public GameObject playerBody;
    public GameObject Weapons;

    public Team team;

    [HideInInspector]
    public bool hasBomb = false;

    [Header("Player Attributes")]
    public float playerHealth = 50;

    private bool ableToMove = true;

    private float moveMultiplier = 1;

    public float MoveMultiplier{
        set { moveMultiplier = value; }
    }

    private bool isGrounded;    //ist der Spieler gerade auf dem Boden

    public bool IsGrounded{
        get { return isGrounded; }
    }

    public bool AbleToMove {
        set { ableToMove = value; }
    }

    private Vector3 velocatiy;   //Ermöglicht es player zu springen

    private Bomb bomb;

    private List<PlayerMovement> playerMovementList;

    private SpawnPlayer spawnPlayer;

    private bool respawned = false;

    public enum Team
    {
        Attacking,
        Defending
    };

    // Start is called before the first frame update
    void Start()
    {
        renamePlayers();


        //Setze Leben für Spieler
        for (int i = 0; i < PhotonNetwork.CurrentRoom.PlayerCount; i++)
        {

            PhotonNetwork.PlayerList[i].CustomProperties["PlayerHP"] = playerHealth;
        }

        bomb = gameObject.GetComponent<Bomb>();

        if ((int)PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"] == 2 && photonView.IsMine)
        {
            GameObject lookAtPoint = GameObject.FindGameObjectWithTag("LookAtPointAttacker");
            transform.LookAt(lookAtPoint.transform);
            team = Team.Attacking;
        }
        else
        {
            GameObject lookAtPoint = GameObject.FindGameObjectWithTag("LookAtPointDefender");
            transform.LookAt(lookAtPoint.transform);
            team = Team.Defending;
        }

        if ((team.Equals(Team.Defending) && photonView.IsMine))
        {
            bomb.enabled = false;
            hasBomb = false;
        }
        else
        {
            gameObject.GetComponent<BombDefuse>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.gameState.Equals(GameController.GameState.Round)
            && this.photonView.IsMine)
        {
            spawnPlayer = FindObjectOfType<SpawnPlayer>();
            if (spawnPlayer.Respawn && !respawned)
            {
                controller.enabled = false;
                this.transform.position = new Vector3(spawnPlayer.OldX, spawnPlayer.ySpawnOffset, spawnPlayer.OldZ);
                if ((int)(PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"]) == 2)
                {
                    GameObject lookAtPoint = GameObject.FindGameObjectWithTag("LookAtPointAttacker");
                    transform.LookAt(lookAtPoint.transform);
                }
                else
                {
                    GameObject lookAtPoint = GameObject.FindGameObjectWithTag("LookAtPointDefender");
                    transform.LookAt(lookAtPoint.transform);
                }
                controller.enabled = true;
                respawned = true;
            }
            if (ableToMove)
            {
                if (Input.GetKey(KeyCode.LeftShift) && isGrounded)
                {
                    sprint();
                }
                check();
                move();
                gravityApply();


                if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
                {
                    jump();
                }

                if (Input.GetKeyDown(KeyCode.LeftControl) && isGrounded)
                {
                    crouch();
                }
                else if (Input.GetKeyUp(KeyCode.LeftControl))
                {
                    standUp();
                }
            }
        }
    }

    private void move()  //Bewegung vom Charakter links, rechts, vorne, hinten
    {                   //Rechts positive X-Axis, vorne positive Z-Axis, links negativ X-Axis, hinten negativ Z-Axis ; als Bsp. (controller.Move(new Vector3(0, 0, z)) wäre vorwärts 
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        Vector3 move = transform.right * x + transform.forward * z;
        if (controller.enabled)
        {
            controller.Move(move * GameController.instance.playerSpeed * moveMultiplier * Time.deltaTime);
        }
    }

    private void sprint()
    {
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        Vector3 move = transform.right * x + transform.forward * z;
        if (controller.enabled)
        {
            controller.Move(move * GameController.instance.playerSpeed * GameController.instance.sprintMultiplie * Time.deltaTime);
        }
    }

    private void jump()  //Sprung, da durch boden overritten ist total Simpel
    {
        velocatiy.y = Mathf.Sqrt(GameController.instance.jumpHeight * -2f * GameController.instance.gravity);

    }

    private void gravityApply()
    {
        if (controller.enabled)
        {
            velocatiy.y += GameController.instance.gravity * Time.deltaTime;

            controller.Move(velocatiy * Time.deltaTime);
        }
    }

    private void check()    //checkt ob der spieler gerade mit einem der Boden in berührung kommt
    {
        //Physics count sphere erwartet ein Vector3 von einer der physischen Objekte die wir überprüfen wollen
        //Die Groundcheck variable überprüft wie weit die mit ihm boden jetzt ist
        //Die zweite wird die Distance zum Ground

        isGrounded = false;
        for (int i = 0; i < walkable.Length; i++)
        {
            if (Physics.CheckSphere(groundCheck.position, groundDistance, walkable[i]))
            {
                isGrounded = true;
            }
        }
        if (isGrounded && velocatiy.y < 0)
        {
            velocatiy.y = -2f;
        }
    }

    private void crouch()
    {
        playerBody.transform.localScale = new Vector3(1, 0.75f, 1);
        Weapons.transform.localScale = new Vector3(1, 1.75f, 1);
    }

    private void standUp()
    {
        playerBody.transform.localScale = new Vector3(1, 1, 1);
        Weapons.transform.localScale = new Vector3(1, 1, 1);
    }

    //schreibt Leben des targeted spielers in den charakter rein
    public void TakeDamageRPC(float damage, int actorNumber)
    {

        gameObject.GetComponent<PhotonView>().RPC("takeDamage", RpcTarget.All, damage, actorNumber);

    }

    //leben des targets wiederherstellen
    public void HealPlayerRPC(float amount, int actorNumber)
    {
        gameObject.GetComponent<PhotonView>().RPC("healPlayer", RpcTarget.All, amount, actorNumber);
    }

    private static bool isValidHealthChange(float amount, int actorNumber)
    {
        return amount >= 0 && PhotonNetwork.CurrentRoom.GetPlayer(actorNumber) != null;
    }

    [PunRPC]
    void takeDamage(float amount, int actorNumber)
    {
        if (!isValidHealthChange(amount, actorNumber))
        {
            return;
        }
        //ermitteln der Spielerlebn durch die Player properties (PlayerHp sind die Lebenspunkte die Saved werden
        //finden mit Actornumber
        //switched von den Players auf die Playerlist wegen RaceCondition
        if ((float)PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] > 0)
        {
            PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] = (float)PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] - amount;

            if ((float)PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] <= 0)
            {
                bomb.dropBomb();

                gameObject.GetComponent<PlayerDeath>().PlayerDead = true;
            }
        }
    }

    [PunRPC]
    void healPlayer(float amount, int actorNumber)
    {
        if (!isValidHealthChange(amount, actorNumber))
        {
            return;
        }
        if ((float)PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] < playerHealth)
        {
            PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] = (float)PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] + amount;

            if ((float)PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] > playerHealth)
            {
                PhotonNetwork.CurrentRoom.GetPlayer(actorNumber).CustomProperties["PlayerHP"] = playerHealth;
            }
        }
    }

    private void renamePlayers()
    {
        playerMovementList = new List<PlayerMovement>();
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Player");
        foreach (var gameObject in gameObjects)
        {
            gameObject.name = "Name: " + PhotonNetwork.CurrentRoom.GetPlayer(gameObject.GetComponent<PhotonView>().OwnerActorNr).NickName;
            playerMovementList.Add(gameObject.GetComponent<PlayerMovement>());
        }
    }
}
