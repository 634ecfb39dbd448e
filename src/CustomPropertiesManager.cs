/*
 * Gives the local player an empty Photon hashtable as its custom-properties table at Start and
 * exposes that same table through CustomProperties.
 */
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class CustomPropertiesManager : MonoBehaviour
{
    Hashtable customProperties;

    public Hashtable CustomProperties
    {
        get
        {
            return customProperties;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

        customProperties = new Hashtable();
        // The exposed table and the local player's table are the same object from here on.
        PhotonNetwork.LocalPlayer.CustomProperties = customProperties;
    }
}
