/*
 * Applies three volume sliders to exposed AudioMixer parameters, each method reading its slider
 * when called from the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SoundController : MonoBehaviour
{
    public AudioMixer audioMixer;
    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;


    public void setMasterVolume()
    {
        float volume = masterVolumeSlider.value;
        // At the slider's minimum the parameter is set to -80, the mixer's lowest attenuation,
        // silencing the group. Any other value is passed straight through, so the slider range
        // must be in the mixer's decibel units.
        if (volume == masterVolumeSlider.minValue)
        {
            audioMixer.SetFloat("MasterExposed", -80f);
        }
        else
        {
            audioMixer.SetFloat("MasterExposed", volume);
        }

    }
    public void setMusicVolume()
    {
        float volume = musicVolumeSlider.value;
        if (volume == musicVolumeSlider.minValue)
        {
            audioMixer.SetFloat("MusicExposed", -80f);
        }
        else
        {
            audioMixer.SetFloat("MusicExposed", volume);
        }
    }

    public void setSFXVolume()
    {
        float volume = sfxVolumeSlider.value;
        if (volume == sfxVolumeSlider.minValue)
        {
            audioMixer.SetFloat("SFXExposed", -80f);
        }
        else
        {
            audioMixer.SetFloat("SFXExposed", volume);
        }
    }
}
