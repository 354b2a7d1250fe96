/*
 * Keeps one audio controller alive across scene loads and switches between main-menu and gameplay
 * music by muting one source and unmuting the other. Once RegisterEvent is called, Settings volume
 * events set music volume on both music sources and sound volume on the effects source;
 * UnRegisterEvent detaches them.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [System.Serializable]
    public class Sounds
    {

        [Header("--------------Audio Sources--------------")]
        public AudioSource mainMenuSource;

        public AudioSource gamePlaySource;

        public AudioSource tempSource;

        [Header("--------------Audio Clips--------------")]

        public AudioClip buttonClick;
    }
    public Sounds sounds;

    private static SoundController instance = null;

    /// <summary>
    /// This static flag is shared by all instances: the first Awake keeps its component across
    /// loads, and any later Awake destroys its own component.
    /// </summary>
    private static bool isCreated;

    public static SoundController Instance
    {
        get
        {
            // Looks up an instance in the scene when none is cached, since Awake never assigns the
            // cache.
            if (instance == null)
            {
                instance  = FindObjectOfType<SoundController>();
            }
            return instance;
        }
    }


    void Awake()
    {

        if (!isCreated)
        {
            isCreated = true;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this);
        }
    }

    public void RegisterEvent()
    {
        Settings.onMusicVolume += OnMusicVolumeChange;
        Settings.onSoundVolume += OnSoundVolumeChange;
    }
    public void UnRegisterEvent()
    {
        Settings.onMusicVolume -= OnMusicVolumeChange;
        Settings.onSoundVolume -= OnSoundVolumeChange;
    }

    void OnSoundVolumeChange(float _volume)
    {
        sounds.tempSource.volume = _volume;
    }

    void OnMusicVolumeChange(float _volume)
    {
        sounds.mainMenuSource.volume = _volume;
        sounds.gamePlaySource.volume = _volume;

    }

    public void PlayMainMenuSound()
    {
        if (!sounds.gamePlaySource.mute)
        {
            sounds.gamePlaySource.mute = true;
        }
        sounds.mainMenuSource.mute = false;
    }

    public void PlayGamePlaySound()
    {
        if (!sounds.mainMenuSource.mute)
        {
            sounds.mainMenuSource.mute = true;
        }
        sounds.gamePlaySource.mute = false;
    }

    public void PlayClickSound()
    {
        sounds.tempSource.PlayOneShot(sounds.buttonClick);
    }
}
