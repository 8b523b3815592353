/*
 * Connects the options sliders to the volumes stored in GameSettings and applies them to the
 * AudioManager sources.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
    public Slider music;
    public Slider sfx;

    public float SFXVolume
    {
        get
        {
            return GameSettings.SFXVolume;
        }
        set
        {
            GameSettings.SFXVolume = value;
        }
    }

    public float musicVolume
    {
        get
        {
            return GameSettings.musicVolume;
        }
        set
        {
            GameSettings.musicVolume = value;
        }
    }

    /// <summary>
    /// Copies the saved volumes into the sliders, then pushes them to the audio sources.
    /// </summary>
    public void Init()
    {
        music.value = GameSettings.musicVolume;
        sfx.value = GameSettings.SFXVolume;
        SetVolume();
    }

    /// <summary>
    /// SFX volume goes to SoundEffect and music volume to the AudioSource on the AudioManager
    /// object; nothing happens without an AudioManager.
    /// </summary>
    public void SetVolume()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.SoundEffect.volume = GameSettings.SFXVolume;
            AudioManager.Instance.GetComponent<AudioSource>().volume = GameSettings.musicVolume;
        }
    }
}
