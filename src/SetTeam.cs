/*
 * Draws a random order of team slots for the current room and writes it into the room's custom
 * properties. The list holds every number from 0 to PlayerCount - 1 exactly once.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class SetTeam : MonoBehaviourPunCallbacks
{
    List<int> available = new List<int>();
    public Hashtable customProperties;

    public void SetAvailableTeamnr()
    {
        // A duplicate draw decrements i, so the loop repeats until the list is full. For 3 players
        // a possible result is [2, 0, 1].
        for(int i = 0; i < PhotonNetwork.CurrentRoom.PlayerCount; i++){
            int draw = Random.Range(0, PhotonNetwork.CurrentRoom.PlayerCount);
            if(!available.Contains(draw)){
                available.Add(draw);
            } else {
                i--;
            }
        }
        customProperties = new Hashtable();
        customProperties.Add("AvailableTeam",0);
        // The list goes into the room's local property table, and then the separate hashtable
        // holding AvailableTeam is passed to SetCustomProperties.
        PhotonNetwork.CurrentRoom.CustomProperties["AvailableTeam"] = available;
        PhotonNetwork.CurrentRoom.SetCustomProperties(customProperties);
    }
}
