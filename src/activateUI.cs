/*
 * Shows the ui object only on the instance owned by this client.
 */
using UnityEngine;

public class activateUI : MonoBehaviour
{
    public GameObject ui;

    private void Start()
    {
        if (gameObject.GetComponent<Photon.Pun.PhotonView>().IsMine)
        {
            ui.SetActive(true);
        }
    }
}
