using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Settings screen for look sensitivity, music and sound. Values are saved in PlayerPrefs as the
/// sliders change.
/// </summary>
public class Settings : BaseUI
{

    //public static
    public static event OnVolume onSoundVolume;
    public static event OnVolume onMusicVolume;
    /// <summary>
    /// Receives the raw slider value. The events are static, so listeners hear from any Settings
    /// instance without holding a reference to it.
    /// </summary>
    public delegate void OnVolume(float _volume);

    //sensitivity , music & sound sliders
    public Slider sensitivitySlider, musicSlider, soundSlider;



    private void OnEnable()
    {
        SoundController.Instance.RegisterEvent();
    }
    private void OnDisable()
    {
        SoundController.Instance.RegisterEvent();
    }
    void Start()
    {
        //load previous volume and snesitivity values & update sliders to reflect 
        sensitivitySlider.value = PlayerPrefs.GetFloat("MouseSensitivity", 1);
        soundSlider.value = PlayerPrefs.GetFloat("SoundVolume", 0.5f);
        musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 0.5f);

        //update volume on scene load
        UpdateMusic();
        UpdateSound();
      
        // Clearing first leaves exactly one script listener per slider.
        soundSlider.onValueChanged.RemoveAllListeners();
        soundSlider.onValueChanged.AddListener(delegate
        {
            UpdateSound();
        });

        musicSlider.onValueChanged.RemoveAllListeners();
        musicSlider.onValueChanged.AddListener(delegate
        {
            UpdateMusic();
        });

        sensitivitySlider.onValueChanged.RemoveAllListeners();
        sensitivitySlider.onValueChanged.AddListener(delegate
        {
            UpdateSensitivity();
        });
    }

    public void UpdateSensitivity()
    {
        float newMouseSensitivityValue = sensitivitySlider.value;
        // Only saved here. No event is raised, so readers must fetch it from PlayerPrefs.
        PlayerPrefs.SetFloat("MouseSensitivity", newMouseSensitivityValue);
    }

    public void UpdateMusic()
    {
        float newMusicValue = musicSlider.value;

        PlayerPrefs.SetFloat("MusicVolume", newMusicValue); //update saved music
        if (onMusicVolume != null) //call the update music volume event if there is one
        {
            onMusicVolume(newMusicValue);
        }
    }

    public void UpdateSound()
    {
        float newSoundValue = soundSlider.value;

        PlayerPrefs.SetFloat("SoundVolume", newSoundValue); //update saved sound
        if (onSoundVolume != null) //call the update sound volume event if there is one
        {
            onSoundVolume(newSoundValue);
        }
    }
    
}
