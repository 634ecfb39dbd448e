using UnityEngine;
using Photon.Pun;

public class CameraControle : MonoBehaviourPunCallbacks {

    [SerializeField] private Transform playerBody;  //Erhalte reference zum Spielerbody
    [SerializeField] private Camera playerCamera;
    [SerializeField] private Transform cameraTransform;    //Erhalte reference zur Camera


    [Tooltip("Field of View")]
    public float fieldOfView = 30f;
    [SerializeField] private float maxClamp = -90f;   //beschränkung in y Richtung
    [SerializeField] private float minClamp = 90f;   //beschränkung in y Richtung
    [Tooltip("Invert Mouse Movement")]
    public bool invertMouse = false;    //kann die Y-achse umkehrn

    private float xRotation = 0f;

    private float speed = 20f;   //Geschwindigkeit der Recoil Grundzustand wird erreicht

    private float upRecoil = 0f;
    private float sideRecoil = 0f;
    private bool movedByRecoilX = false;
    private bool movedByRecoilY = false;

    private SettingsManager settingsManager;

    Quaternion startRotation = Quaternion.Euler(0f, 0f, 0f);
    Quaternion pStartRotation = Quaternion.Euler(0f, 0f, 0f);
    Quaternion targetRotation = Quaternion.Euler(0f, 0f, 0f);
    float timeStartedSLerping;

    private float resetTime = 1f;
    float timeDuringSlerp = 1f;
    private bool isResetting;

    public float ResetTime{
        get { return resetTime; }
        set { resetTime = value; }
    }

    private void Start()
    {
        settingsManager = FindObjectOfType<SettingsManager>();


        //Camera FOV
        cameraTransform.gameObject.GetComponent<Camera>().fieldOfView = fieldOfView;

        if (!this.photonView.IsMine)
        {
            playerCamera.enabled = false;
        }
    }

    void Update()
    {
        if (GameController.instance.gameState.Equals(GameController.GameState.Round)
            || GameController.instance.gameState.Equals(GameController.GameState.PostRound))
        {
            if (photonView.IsMine)
            {
                lockMouse();

                if (sideRecoil != 0)
                {
                    RotateCameraX(0, sideRecoil); // the mouse turns once, below
                }

                if (upRecoil != 0)
                {
                    RotateCameraY(0, upRecoil); // the mouse turns once, below
                }

                if (Input.GetAxis("Mouse X") != 0) //Regulärer Mausmovement
                {
                    RotateCameraX(Input.GetAxis("Mouse X"));
                }

                if (Input.GetAxis("Mouse Y") != 0)
                {
                    RotateCameraY(Input.GetAxis("Mouse Y"));

                }
            }
        }
    }

    private void RotateCameraX(float x) //Rotiert den Spieler horizontal
    {
        if (x != 0)
        {
            isResetting = false;
            movedByRecoilX = false;
        }

        float mouseX = x * settingsManager.mouseSensitivity * 1f * Time.deltaTime;


        playerBody.Rotate(Vector3.up * mouseX);
    }

    private void RotateCameraX(float x, float side)
    {
        isResetting = false;
        float mouseX = side + x * settingsManager.mouseSensitivity * 1f * Time.deltaTime;
        sideRecoil -= speed * Time.deltaTime;
        if (sideRecoil < 0) //wir wollen keinen negativen rückstoß
        {
            sideRecoil = 0;
        }
        playerBody.Rotate(Vector3.up * mouseX);

        startRotation.y = transform.rotation.y;
        if (!movedByRecoilX)
        {
            targetRotation.y = playerBody.localRotation.y;
        }
        movedByRecoilX = true;
    }

    private void RotateCameraY(float y) //Rotiert die Kamera nach oben und unten
    {
        if (y != 0)
        {
            isResetting = false;
            movedByRecoilY = false;
        }

        float mouseY = y * settingsManager.mouseSensitivity * settingsManager.invertMouse * Time.deltaTime;   //Berechnung für die Y-Achse Mausbewegung
        xRotation -= mouseY; //bestimmt Mausbewegung
        xRotation = Mathf.Clamp(xRotation, maxClamp, minClamp); //Begrenzt die Bewegung zwischen -90 und 90
        if (PhotonNetwork.LocalPlayer != null) //Checken ob verbundener Spieler vorhanden ist.
        {
            cameraTransform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);    //Rotiert die obere Hälfte
        }
    }

    private void RotateCameraY(float y, float up)
    {
        isResetting = false;
        float mouseY = upRecoil + y * settingsManager.mouseSensitivity * settingsManager.invertMouse * Time.deltaTime;

        upRecoil -= speed*Time.deltaTime;
        if(upRecoil < 0)
        {
            upRecoil = 0;
        }
        xRotation -= mouseY; //bestimmt Mausbewegung
        xRotation = Mathf.Clamp(xRotation, maxClamp, minClamp); //Begrenzt die Bewegung zwischen -90 und 90
        cameraTransform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);    //Rotiert die obere Hälfte

        startRotation.x = transform.rotation.x;
        if (!movedByRecoilY)
        {
            targetRotation.x = transform.localRotation.x;
        }
        movedByRecoilY = true;

    }

    public void AddRecoil(float up, float side) //Fügt den gezogenen Recoil Wert an der X und Y Achse hinzu
    {
        upRecoil = up;
        sideRecoil = side;
    }

    private void lockMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void unlockMouse()
    {
        Cursor.lockState = CursorLockMode.None;
    }
}
