/*
 * Toggles an in-game menu with a configurable key, but only while the game is in a round. Each
 * frame it looks up the local player's movement, camera and weapon components. Opening the menu
 * disables them and frees the cursor, and closing restores them and relocks the cursor.
 */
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
        // The own player's, not the first found: other players' copies have them too.
        playerMovement = System.Array.Find(FindObjectsOfType<PlayerMovement>(), p => p.photonView.IsMine);
        cameraControle = System.Array.Find(FindObjectsOfType<CameraControle>(), c => c.photonView.IsMine);
        weaponSlot = System.Array.Find(FindObjectsOfType<WeaponSlot>(), w => w.photonView.IsMine);

        // Key presses outside a round are ignored, so the menu cannot be opened from other game
        // states.
        if (Input.GetKeyDown(openCloseMenu) && GameController.instance.gameState == GameController.GameState.Round)
        {
            if (open)
            {
                playerMovement.enabled = true;
                cameraControle.enabled = true;
                // The weapon slot may be absent, so only it is null-checked; movement and camera
                // are assumed to be found.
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
