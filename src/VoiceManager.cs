using UnityEngine;

/// <summary>
/// Announcer lines. Each AudioSource must be assigned, and Play restarts a line already playing.
/// </summary>
public class VoiceManager : MonoBehaviour
{
    public AudioSource usernameVoice;
    public AudioSource connectedToLobbyVoice;
    public AudioSource defenderStartVoice;
    public AudioSource attackerStartVoice;

    public void PlayUsernameVoice()
    {
        usernameVoice.Play();
    }

    public void PlayConnectedToLobbyVoice()
    {
        connectedToLobbyVoice.Play();
    }

    public void PlayDefenderStart()
    {
        defenderStartVoice.Play();
    }

    public void PlayAttackerStart()
    {
        attackerStartVoice.Play();
    }
}
