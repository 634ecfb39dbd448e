/*
 * Reacts to Photon connection events by hiding the loading screen and, on known failures,
 * restoring the menu and filling an info window with the matching configured error text. Each of
 * the three error cases can be turned off by its flag. Update watches the current room and, when
 * only one player is left during a round, leaves the room and shows error 1. GameController's
 * shared game state is set to Menu on disconnect and on that forced leave, which also keeps the
 * Update check from firing again.
 */
using Photon;
using Photon.Pun;
using Photon.Realtime;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetworkManager : MonoBehaviourPunCallbacks
{
    [Header("Error 1: Only one client in room")]
    public bool enableError1Detecting = true;

    [Header("Error 2: Can't connect to master")]
    public bool enableError2Detecting = true;

    [Header("Error 3: Connection timed out")]
    public bool enableError3Detecting = true;

    #region GameSettings
    [Header("GameSettings")]
    public string gameVersion;
    private CreateUsername createUsername;
    #endregion

    #region Info Window
    // GUI
    // Info Window
    [Header("Info Window")]
    public GameObject infoWindow;
    public Text errorText;

    public Text errorDescription;
    public Button closeButton;

    public string error1Text;
    [TextArea]
    public string error1Descripton;

    public string error2Text;
    [TextArea]
    public string error2Descripton;

    public string error3Text;
    [TextArea]
    public string error3Descripton;
    #endregion

    #region Lobby Return Menu
    [Header("Lobby Return Menu")]
    public GameObject lobbyMenu;
    public GameObject prefab;
    public Camera mainCamera;
    public Canvas loadingScreen;
    public GameObject mainMenu;
    #endregion

    #region OnConnected/OnConnectionFail
    public override void OnConnectedToMaster()
    {
        // Reaching the master server ends the loading phase, so its screen is hidden.
        loadingScreen.enabled = false;
        Debug.Log("Mit Masterserver verbunden");
    }

    /// <summary>
    /// Called after disconnecting from the Photon server. It could be a failure or an explicit disconnect call
    /// </summary>
    /// <param name="cause">DisconnectCause that has more details, if the disconnect was not expected.</param>
    public override void OnDisconnected(DisconnectCause cause)
    {
        // State returns to Menu on every disconnect, whatever the cause, before the cause-specific
        // handling below.
        GameController.instance.gameState = GameController.GameState.Menu;
        GameObject.FindGameObjectWithTag("MainMenuSoundtrack").GetComponent<AudioSource>().Play();
        // Null-checked here unlike in the other callbacks, so a missing loading screen does not
        // stop the disconnect handling.
        if (loadingScreen != null)
        {
            loadingScreen.enabled = false;
        }
        Debug.Log("Verbindung zum Masterserver unterbrochen. Grund: " + cause.ToString());
        // Causes are matched by enum name: ExceptionOnConnect shows error 2, ClientTimeout shows
        // error 3; other causes only log.
        if (cause.ToString().Equals("ExceptionOnConnect"))
        {
            if (enableError2Detecting)
            {
                infoWindow.SetActive(true);
                errorText.text = error2Text;
                errorDescription.text = error2Descripton;
                mainMenu.SetActive(true);
            }
        }
        if(cause.ToString().Equals("ClientTimeout"))
        {
            if (enableError3Detecting)
            {
                // The main camera is turned back on if disabled, so the menu has a camera to
                // render with.
                if(!mainCamera.enabled)
                {
                    mainCamera.enabled = true;
                }
                GameController.instance.gameState = GameController.GameState.Menu;
                Cursor.lockState = CursorLockMode.Confined;
                mainMenu.SetActive(true);
                infoWindow.SetActive(true);
                errorText.text = error3Text;
                errorDescription.text = error3Descripton;
            }
        }
    }

    public override void OnJoinedLobby()
    {
        loadingScreen.enabled = false;
        // Assumes a VoiceManager exists in the scene; it plays a voice line on joining the lobby.
        VoiceManager voicemanager = FindObjectOfType<VoiceManager>();
        voicemanager.PlayConnectedToLobbyVoice();
    }
    #endregion

    #region Button Click
    /// <summary>
    /// If clicked the close button on the popup window, it will be set to inactive
    /// </summary>
    public void OnClick_CloseInfoWindow()
    {
        infoWindow.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Shows error 2 regardless of enableError2Detecting, unlike the disconnect path.
    /// </summary>
    public void OnFailedToConnect()
    {
        infoWindow.SetActive(true);
        errorText.text = error2Text;
        errorDescription.text = error2Descripton;
        mainMenu.SetActive(true);
    }

    #region GameState Errors
    private void Update()
    {
        if(enableError1Detecting)
        {
            if (PhotonNetwork.CurrentRoom != null)
            {
                // Fires once: setting gameState to Menu below makes this condition false on later
                // frames.
                if (PhotonNetwork.CurrentRoom.PlayerCount == 1 && GameController.instance.gameState == GameController.GameState.Round)
                {
                    if(!mainCamera.enabled)
                    {
                        mainCamera.enabled = true;
                    }
                    PhotonNetwork.LeaveRoom();
                    GameController.instance.gameState = GameController.GameState.Menu;
                    Cursor.lockState = CursorLockMode.Confined;
                    lobbyMenu.SetActive(true);
                    infoWindow.SetActive(true);
                    errorText.text = error1Text;
                    errorDescription.text = error1Descripton;
                }
            }
        }
    }
    #endregion
}
