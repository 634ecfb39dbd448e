/*
 * Checks the entered username, and if the client is not yet in a lobby it asks to join one and
 * shows the loading screen. It then stores the name as the local Photon nickname and moves on to
 * the room-selection canvas. An empty entry stops the flow with a sound and a red placeholder
 * message.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class CreateUsername : MonoBehaviour
{
    public Text textUsername;
    public Text placeholder;
    public CreateOrJoinRoomCanvas createOrJoinRoomCanvas;
    public Text welcomeHeading;
    public GameObject loadingScreen;

    public AudioSource errorSound;

    public string Nickname { get; private set; }

    public void OnClick_Submit()
    {
        // Only an exactly empty string is rejected, so a name made only of spaces passes.
        if (textUsername.text.Equals(""))
        {
            errorSound.Play();
            placeholder.color = Color.red;
            placeholder.text = "Please fill out the field";
            return;
        }

        if (!PhotonNetwork.InLobby)
        {
            PhotonNetwork.JoinLobby();

            loadingScreen.SetActive(true);
            // Writes the status into the first Text found under the loading screen.
            loadingScreen.GetComponentInChildren<Text>().text = "Saving username";

        }

        // The nickname is set right after the lobby request, without waiting for the lobby join to
        // finish.
        Nickname = textUsername.text;

        PhotonNetwork.LocalPlayer.NickName = Nickname;
        welcomeHeading.text = "Welcome " + PhotonNetwork.LocalPlayer.NickName + "! Choose your Room!";
        gameObject.SetActive(false);
        createOrJoinRoomCanvas.Show();
    }
}
