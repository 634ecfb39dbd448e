using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    // Private objects
    private SoundController soundController;
    private List<string> listAvailableStrings = new List<string>();
    private CameraControle cameraControle;

    // Public objects
    [Header("GameSettings")]
    public Toggle fullscreenToggle;
    public Toggle invertMouseToggle;
    public Slider musicVolumeSlider;
    public Slider totalVolumeSlider;
    public Slider gameVolumeSlider;
    public Slider mouseSensitivitySlider;
    public Dropdown resolutionDropdown;

    public GameObject settingsMenu;
    public GameObject mainMenu;

    public float mouseSensitivity = 100f;
    [Tooltip("1 - No invert\n-1 - Invert")]
    public int invertMouse = 1;


    #region Start/Updates
    // Start is called before the first frame update
    void Start()
    {
        mouseSensitivity = mouseSensitivitySlider.value;
        Resolution[] resolutions = Screen.resolutions;
        Dropdown.OptionData od;
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        foreach (Resolution resolution in resolutions)
        {
            od = new Dropdown.OptionData();
            od.text = resolution.width + "x" + resolution.height;
            list.Add(od);
        }
        foreach (Dropdown.OptionData optionItem in list)
        {
            resolutionDropdown.options.Add(optionItem);
        }

        int width = 1200;
        int height = 800;

        Screen.SetResolution(width, height, false);
        resolutionDropdown.value = resolutionDropdown.options.FindIndex(op => op.text == width + "x" + height);
        fullscreenToggle.isOn = false;
        fullscreenToggle.onValueChanged.AddListener(delegate { OnFullscreenToggle(); });
        mouseSensitivitySlider.onValueChanged.AddListener(delegate { OnMouseChange(); });
        resolutionDropdown.onValueChanged.AddListener(delegate { OnResolutionChange(); });
        invertMouseToggle.onValueChanged.AddListener(delegate { OnInvertMouse(); });
    }
    #endregion

    #region OnChange Events
    /// <summary>
    /// Invert mouse options based on "onChange" event of toggle.
    /// Function will be called if changed by player.
    /// </summary>
    public void OnInvertMouse()
    {
        if (invertMouseToggle.isOn)
        {
            invertMouse = -1;
        }
        else
        {
            invertMouse = 1;
        }
    }

    /// <summary>
    /// Apply resolution from dropdown menu based on "onChange" event.
    /// Function will be called if changed by player.
    /// </summary>
    public void OnResolutionChange()
    {
        string value = resolutionDropdown.options[resolutionDropdown.value].text;
        Debug.Log("String: " + value);
        string[] size = value.Split('x');

        Screen.SetResolution(System.Convert.ToInt32(size[0]), System.Convert.ToInt32(size[1]), fullscreenToggle.isOn);
    }

    /// <summary>
    /// Apply fullscreen based on "onChange" event.
    /// Function will be called if changed by player.
    /// </summary>
    public void OnFullscreenToggle()
    {
        if (fullscreenToggle.isOn)
        {
            int width = Screen.currentResolution.width;
            int height = Screen.currentResolution.height;

            Screen.SetResolution(width, height, true);
        }
        else
        {
            int width = 640;
            int height = 480;

            Screen.SetResolution(width, height, false);
        }
    }

    /// <summary>
    /// Apply mousesensitivity based on "onChange" event.
    /// Function will be called if changed by player.
    /// </summary>
    public void OnMouseChange()
    {
        mouseSensitivity = mouseSensitivitySlider.value;
    }
    #endregion

    #region Back Button
    /// <summary>
    /// On back button clicked from setup menu
    /// </summary>
    public void BackButtonClick()
    {
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.Disconnect();
        }
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().enabled = true;
        settingsMenu.SetActive(false);
        mainMenu.SetActive(true);
    }
    #endregion
}
