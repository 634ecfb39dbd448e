/*
 * Handles weapon choice for the class stored in Ability. It picks a default primary weapon and
 * redraws the avatar and both weapon slots every frame from the local properties. Starting writes
 * the primary and secondary weapons, spawns the player, switches the game state to Round, stops
 * the menu music and plays the team's start line. Leaving the room plays the menu music again.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class SelectWeapon : MonoBehaviourPunCallbacks
{
    public GameObject chooseMenuCanvas;

    string primaryWeapon;

    [Header("Weapon Choice")]
    public Sprite[] weaponImages;
    public Image[] weaponHolder;
    public Text[] nameHolder;

    [Header("Avatar")]
    public Sprite[] avatars;
    public Image avatarHolder;

    /// <summary>
    /// Start runs on its own only once per object, which is why the start button calls it again to
    /// get a new default.
    /// </summary>
    void Start()
    {
        string character = PhotonNetwork.LocalPlayer.CustomProperties["Ability"].ToString();

        // Each class's default primary matches one of its two slot labels: Supporter gives
        // Shieldspear, Hunter gives Gunblade, anything else gives Hammer.
        if (character.Equals("Supporter"))
        {
            primaryWeapon = "Shieldspear";
        }
        else if (character.Equals("Hunter"))
        {
            primaryWeapon = "Gunblade";
        }
        else
        {
            primaryWeapon = "Hammer";
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Both are redrawn every frame, so they follow changes to Ability without any event.
        SetAvatar();
        SetWeapons();
    }

    public void OnClickBackButton()
    {
        // The choice is dropped, so a class changed on the previous screen gets its own default.
        primaryWeapon = null;
        gameObject.SetActive(false);
        chooseMenuCanvas.SetActive(true);
    }

    public void OnClickStartButton()
    {
        //set up weapons and gamestate "playable"

        gameObject.SetActive(false);

        // A null value means no weapon was clicked since the back button, so the default is taken
        // from the current class.
        if (primaryWeapon == null)
        {
            Start();
        }

        PhotonNetwork.LocalPlayer.CustomProperties["PrimaryWeapon"] = primaryWeapon;

        // The secondary weapon is always the pistol.
        PhotonNetwork.LocalPlayer.CustomProperties["SecondaryWeapon"] = "Pistol";

        FindObjectOfType<SpawnPlayer>().SpawnPlayerAtSpawn();

        GameController.instance.gameState = GameController.GameState.Round;

        GameObject.FindGameObjectWithTag("MainMenuSoundtrack").GetComponent<AudioSource>().Stop();

        VoiceManager voiceManager = FindObjectOfType<VoiceManager>();

        // Team 1 hears the defender line; any other team hears the attacker line.
        if (PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"].ToString().Equals("1"))
        {
            voiceManager.PlayDefenderStart();
        }
        else
        {
            voiceManager.PlayAttackerStart();
        }

    }

    public override void OnLeftRoom()
    {
        GameObject.FindGameObjectWithTag("MainMenuSoundtrack").GetComponent<AudioSource>().Play();
    }

    public void OnClickWeapon(Text name) //if weapons are clicked, set them up
    {
        // The choice is the label text that SetWeapons wrote into the clicked slot.
        primaryWeapon = name.text;
    }

    void SetAvatar()
    {
        string character = PhotonNetwork.LocalPlayer.CustomProperties["Ability"].ToString();
        string teamnr = PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"].ToString();
        // Avatars 0 to 2 belong to team 1 and 3 to 5 to team 2, ordered Supporter, Hunter, other.
        // Any other team value leaves the sprite unchanged.
        if (teamnr.Equals("1"))
        {
            if (character.Equals("Supporter"))
            {
                avatarHolder.sprite = avatars[0];
            }
            else if (character.Equals("Hunter"))
            {
                avatarHolder.sprite = avatars[1];
            }
            else
            {
                avatarHolder.sprite = avatars[2];
            }
        }
        else if (teamnr.Equals("2"))
        {
            if (character.Equals("Supporter"))
            {
                avatarHolder.sprite = avatars[3];
            }
            else if (character.Equals("Hunter"))
            {
                avatarHolder.sprite = avatars[4];
            }
            else
            {
                avatarHolder.sprite = avatars[5];
            }
        }
    }

    void SetWeapons()
    {
        string character = PhotonNetwork.LocalPlayer.CustomProperties["Ability"].ToString();
        // Each class fills two slots from its own pair of images: Supporter uses 0 and 1, Hunter
        // uses 2 and 3, and the rest use 4 and 5.
        if (character.Equals("Supporter"))
        {
            weaponHolder[0].sprite = weaponImages[0];
            nameHolder[0].text = "Healgun";
            weaponHolder[1].sprite = weaponImages[1];
            nameHolder[1].text = "Shieldspear";
        }
        else if (character.Equals("Hunter"))
        {
            weaponHolder[0].sprite = weaponImages[2];
            nameHolder[0].text = "Gunblade";
            weaponHolder[1].sprite = weaponImages[3];
            nameHolder[1].text = "Lightspeed Bow";
        }
        else
        {
            weaponHolder[0].sprite = weaponImages[4];
            nameHolder[0].text = "Hammer";
            weaponHolder[1].sprite = weaponImages[5];
            nameHolder[1].text = "Hammer";
        }
    }
}
