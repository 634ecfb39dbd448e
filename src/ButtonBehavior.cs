/*
 * Plays interface sounds: each public method plays one assigned AudioSource, for hovering a
 * button, clicking a button or clicking an input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using UnityEngine.UI;
using Photon.Realtime;

public class ButtonBehavior : MonoBehaviour
{
    public AudioSource hoverSound;
    public AudioSource clickSound;
    public AudioSource inputClick;

    public void OnHoverButton()
    {
        hoverSound.Play();
    }

    public void OnClickButton()
    {
        clickSound.Play();
    }

    public void OnInputClick()
    {
        inputClick.Play();
    }
}
