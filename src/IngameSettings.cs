using UnityEngine;


public class IngameSettings : MonoBehaviour
{
    public GameObject ingameSettingsMenu;
    public KeyCode openCloseMenu;
    private bool open = false;
    private PlayerMovement playerMovement;
    private CameraControle cameraControle;
    private WeaponSlot weaponSlot;

    private void Start()
    {
        ingameSettingsMenu.SetActive(false);
    }

    void Update()
    {
        playerMovement = FindObjectOfType<PlayerMovement>();
        cameraControle = FindObjectOfType<CameraControle>();
        weaponSlot = FindObjectOfType<WeaponSlot>();

        if (Input.GetKeyDown(openCloseMenu) && GameController.instance.gameState == GameController.GameState.Round)
        {
            if (open)
            {
                playerMovement.enabled = true;
                cameraControle.enabled = true;
                if(weaponSlot != null)
                {
                    weaponSlot.enabled = true;
                }
                Cursor.lockState = CursorLockMode.Locked;
                ingameSettingsMenu.SetActive(false);
                open = false;
            }
            else
            {
                playerMovement.enabled = false;
                cameraControle.enabled = false;
                if(weaponSlot != null)
                {
                    weaponSlot.enabled = false;
                }
                Cursor.lockState = CursorLockMode.Confined;
                ingameSettingsMenu.SetActive(true);
                open = true;
            }
        }
    }
}
