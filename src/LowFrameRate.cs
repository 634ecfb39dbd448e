/*
 * On joining a room, caps the frame rate at targetFrameRate and turns off vsync when slowWhat
 * matches this client's role; otherwise the cap is set to 100.
 */
using UnityEngine;
using Photon.Pun;

public class LowFrameRate : MonoBehaviourPunCallbacks
{
    public SlowWhat slowWhat = SlowWhat.Server;

    public int targetFrameRate = 10;


    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
        // && binds tighter than ||: Both, or master with Server, or non-master with Client.
        if (slowWhat == SlowWhat.Both || PhotonNetwork.IsMasterClient && slowWhat == SlowWhat.Server ||
            !PhotonNetwork.IsMasterClient && slowWhat == SlowWhat.Client)
        {
            Application.targetFrameRate = targetFrameRate;
            QualitySettings.vSyncCount = 0;
        }
        else
        {
            Application.targetFrameRate = 100;
        }
    }

    public enum SlowWhat
    {
        Both,
        Server,
        Client
    }
}
