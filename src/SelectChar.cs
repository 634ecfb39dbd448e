/*
 * Drives the class selection screen. On start it marks Supporter as chosen, writes it to the local
 * Ability property, and shows the team text and image from Teamnr. Clicking a class button
 * highlights it. The start button stores the choice and opens the weapon canvas, where
 * SelectWeapon reads the same property.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;
using UnityEngine;

public class SelectChar : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// The three arrays are matched by index: 0 is Supporter, 1 is Hunter and 2 is the remaining
    /// class.
    /// </summary>
    public Image[] characterContainer;
    public Sprite[] characterInactive;
    public Sprite[] characterActive;

    public GameObject chooseWeaponCanvas;

    string character = "Supporter"; //default

    public Text teaminfo;
    public Sprite[] teamimage;
    public Image imageHolder;

    int index;
    void Start()
    {
        characterContainer[0].sprite = characterActive[0];

        PhotonNetwork.LocalPlayer.CustomProperties["Ability"] = character; //default

        // Teamnr is compared as text, so the int 1 set by SetTeam matches "1". Any other value
        // counts as attacking.
        if (PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"].ToString().Equals("1"))
        {
            teaminfo.text = "You're in Team: Defending";
            imageHolder.sprite = teamimage[1];
        } else {
            teaminfo.text = "You're in Team: Attacking";
            imageHolder.sprite = teamimage[0];
        }

    }

    public void OnClickButton(GameObject go)
    {
        // Every slot is first reset to its inactive sprite, so only one stays highlighted.
        for (int i = 0; i < characterContainer.Length; i++)
        {
            characterContainer[i].sprite = characterInactive[i];
        }
        // The class is the second space-separated word of the button's name, e.g. "Button Hunter"
        // gives "Hunter".
        string[] splitName = go.name.Split(' ');
        character = splitName[1];
        if (character.Equals("Supporter"))
        {
            characterContainer[0].sprite = characterActive[0];
        }
        else if (character.Equals("Hunter"))
        {
            characterContainer[1].sprite = characterActive[1];
        }
        else
        {
            // Any class other than Supporter or Hunter uses slot 2.
            characterContainer[2].sprite = characterActive[2];
        }
    }

    public void OnClickStartButton()
    {
        PhotonNetwork.LocalPlayer.CustomProperties["Ability"] = character;
        gameObject.SetActive(false);
        chooseWeaponCanvas.SetActive(true);

    }


}
