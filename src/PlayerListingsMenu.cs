/*
 * Keeps the current room's player list on screen and lets the master client start the match. The
 * list is rebuilt whenever this client joins or anyone enters or leaves. The master may start only
 * when the room is full. Starting closes and hides the room, draws a random team order into the
 * room properties, and then tells every client by RPC to assign teams and open the ability menu.
 * FirstInitialize, Start and OnClick_Enable prepare the references, the property template and the
 * start button before that point.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlayerListingsMenu : MonoBehaviourPunCallbacks
{
    RoomsCanvases roomsCanvases;

    public Transform content;
    public GameObject startButton;
    SetTeam setTeam;
    public Text info;

    public GameObject abilityMenu;
    public GameObject createOrJoinRoomMenu;
    public GameObject currentRoomCanvasMenu;

    RoundManager roundManager;
    public Hashtable customProperties;

    public Text abilityMenuSubheading;

    bool setTeamBool = false;

    public void FirstInitialize(RoomsCanvases canvases){
        roomsCanvases = canvases;
        roundManager = FindObjectOfType<RoundManager>();
    }

    public void OnClick_Enable()
    {
        // Without a connection the start button stays as it is.
        if (!PhotonNetwork.IsConnected)
        {
            return;
        }

        if (PhotonNetwork.IsMasterClient)
        {
            startButton.SetActive(true);
        }
    }

    public override void OnJoinedRoom()
    {
        // Each rebuild first empties the content container, so rows are never duplicated.
        Transforms.DestroyChildren(content, false);
        UpdateList();
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        Transforms.DestroyChildren(content, false);
        UpdateList();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        Transforms.DestroyChildren(content, false);
        UpdateList();
    }

    void UpdateList()
    {
        foreach (Player p in PhotonNetwork.PlayerList)
        {
            // The nickname is written into the prefab before each copy is made, so every instance
            // carries the name of its player.
            prefab.GetComponent<PlayerListing>().text.text = p.NickName;
            Instantiate(prefab, content);
        }
    }

    public GameObject prefab;

    public void OnClick_StartGame()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            // The room has to be exactly full. For example, 3 of 4 players only shows the message.
            if (PhotonNetwork.CurrentRoom.PlayerCount != PhotonNetwork.CurrentRoom.MaxPlayers)
            {
                info.text = "Not enough Players to start";
            }
            else
            {
                info.text = "";
                // Closing and hiding the room keeps new players from joining the started match.
                PhotonNetwork.CurrentRoom.IsOpen = false;
                PhotonNetwork.CurrentRoom.IsVisible = false;




                setTeam = new SetTeam();
                setTeam.SetAvailableTeamnr();
                // The team RPC is sent before the ability-menu RPC, so SelectChar.Start, which
                // reads Teamnr, runs after teams are set on each client.
                photonView.RPC("SetTeam", RpcTarget.All);
                photonView.RPC("EnableAbilityMenu", RpcTarget.All);
            }
        }

    }

    void Start()
    {
        // The template is built only on the master client and holds the four keys every player
        // gets.
        if (PhotonNetwork.IsMasterClient)
        {
            customProperties = new Hashtable();
            customProperties.Add("Teamnr", 0);
            customProperties.Add("Ability", "");
            customProperties.Add("Camera", null);
            customProperties.Add("PlayerHP", 0);
        }

    }

    [PunRPC]
    void SetTeam()
    {
        // setTeamBool keeps a second call on the same client from assigning teams again.
        if (!setTeamBool)
        {
            foreach (Player p in PhotonNetwork.PlayerList)
            {
                // Integer division puts the lower half of actor numbers in team 1. With 5 players,
                // 5/2 = 2, so actors 1 and 2 get team 1 and actors 3 to 5 get team 2.
                if (p.ActorNumber <= PhotonNetwork.CurrentRoom.PlayerCount / 2)
                { // members are initialized from 1 to n consecutively, no need to do something extra
                    p.CustomProperties["Teamnr"] = 1;
                    p.SetCustomProperties(customProperties);
                }
                else
                {
                    p.CustomProperties["Teamnr"] = 2;
                    p.SetCustomProperties(customProperties);
                }
            }
            setTeamBool = true;
        }
    }


    [PunRPC]
    void EnableAbilityMenu()
    {
        // Runs on every client and swaps both room menus for the ability menu.
        createOrJoinRoomMenu.SetActive(false);
        currentRoomCanvasMenu.SetActive(false);

        abilityMenu.SetActive(true);
    }

}
