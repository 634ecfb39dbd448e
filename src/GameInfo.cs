using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

/// <summary>
/// ExecuteAlways makes Update run in the editor too, so both references must be assigned there as
/// well.
/// </summary>
[ExecuteAlways]
public class GameInfo : MonoBehaviour
{
    public Text infoText;

    public NetworkManager networkManager;

    // Start is called before the first frame update
    void Start()
    {   

    }

    // Update is called once per frame
    void Update()
    {
        // The text is rebuilt every frame, so the connection state shown is always current.
        infoText.text = "Game Version: " + networkManager.gameVersion + "\nServer Version: "+PhotonNetwork.PunVersion+"\n" + PhotonNetwork.ServerAddress + " | " + PhotonNetwork.CloudRegion + " | " + PhotonNetwork.NetworkClientState;
    }
}
