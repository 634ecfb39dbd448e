/*
 * Drives the main-menu buttons by switching which panel is active, and connects to or disconnects
 * from Photon for multiplayer. Multiplayer start checks internet reachability first. When there is
 * no connection, it hands off to NetworkManager.OnFailedToConnect. Otherwise it copies the
 * nickname and game version from MasterManager.GameSettings, starts connecting and shows the
 * loading screen with a sound. Once the master server connection is up, the sound stops and
 * VoiceManager plays a voice line.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class MainMenuManager : MonoBehaviourPunCallbacks
{   
    public GameObject singleplayerMenu;
    public GameObject mainMenu;
    public GameObject multiplayerMenu;
    public GameObject settingsMenu;

    public AudioSource loadingSound;
    public Canvas loadingScreen;

    public NetworkManager networkManager;


    public void SingleplayerStartButtonClick()
    {
        singleplayerMenu.SetActive(true);
        mainMenu.SetActive(false);
    }
    public void MultiplayerStartButtonClick()   //Verbinden mit dem Multiplayer
    {
        // Compares the reachability enum by its name as a string.
        if (Application.internetReachability.ToString().Equals("NotReachable"))
        {
            FindObjectOfType<NetworkManager>().OnFailedToConnect();
        }
        else
        {
            //setzt automatische Einstellungen für loading neue scene und Name im Multiplayer anzeigen lassen
            PhotonNetwork.AutomaticallySyncScene = true;
            // Set before ConnectUsingSettings so that they apply to this connection.
            PhotonNetwork.NickName = MasterManager.GameSettings.NickName;
            PhotonNetwork.GameVersion = MasterManager.GameSettings.GameVersion;
            //Verbindet tatsächlich
            PhotonNetwork.ConnectUsingSettings();
            loadingSound.Play();
            loadingScreen.GetComponentInChildren<Text>().text = "Connecting...";
            loadingScreen.enabled = true;

            // Stelle UI dar
            multiplayerMenu.SetActive(true);
            mainMenu.SetActive(false);
        }
    }

    /// <summary>
    /// A Photon callback that runs when the connection started in MultiplayerStartButtonClick
    /// succeeds.
    /// </summary>
    public override void OnConnectedToMaster()  //Starte nach der Verbindung mit Sound
    {
        loadingSound.Stop();
        FindObjectOfType<VoiceManager>().PlayUsernameVoice();
    }

    public void SettingsButtonClick()
    {
        settingsMenu.SetActive(true);
        mainMenu.SetActive(false);
    }

    public void ExitButtonClick() //schließe das Spiel komplett
    {
        Application.Quit();
    }

    public void BackButtonclick()
    {
        loadingScreen.enabled = true;
        loadingScreen.GetComponentInChildren<Text>().text = "Disconnecting...";
        // Photon disconnects asynchronously; the panels switch right away without waiting.
        PhotonNetwork.Disconnect();
        multiplayerMenu.SetActive(false);
        mainMenu.SetActive(true);
    }
}
