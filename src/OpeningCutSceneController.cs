/*
 * Applies saved PlayerPrefs display and audio settings before the intro video plays. It then plays
 * the video and loads the main menu scene once the player reports it is no longer playing.
 * Settings whose keys are missing keep their current values, apart from the two volumes, which
 * fall back to defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class OpeningCutSceneController : MonoBehaviour {

    public int MainMenuSceneIndex;
    public float NextSceneTimer;
    public VideoPlayer VidPlayer;
    public Image Panel;

    private bool FullScreen = true;
    int RefreshRate;
    Resolution[] PossibleResolutions;
    int NewResolutionIndex;

    public AudioSource VidAudioSource;

    /// <summary>
    /// Only keys that exist are applied; for VSync, fullscreen and music a stored 0 means off and
    /// any other value means on.
    /// </summary>
    void Awake()
    {
        //Sync Playback to Monitor Refresh Rate
        if (PlayerPrefs.HasKey("VSyncEnabled"))
        {
            if (PlayerPrefs.GetInt("VSyncEnabled") == 0)
            {
                QualitySettings.vSyncCount = 0;
            }

            else
            {
                QualitySettings.vSyncCount = 1;
            }
        }

        //Check PlayerPrefs -> Find FullScreen Bool
        if (PlayerPrefs.HasKey("FullScreenEnabled"))
        {
            if (PlayerPrefs.GetInt("FullScreenEnabled") == 0)
            {
                FullScreen = false;
            }

            else
            {
                FullScreen = true;
            }
        }

        //Check PlayerPrefs -> Find and Set Application Quality Settings
        if (PlayerPrefs.HasKey("QualityLevel"))
        {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("QualityLevel"));
        }

        RefreshRate = Screen.currentResolution.refreshRate;

        //Check PlayerPrefs -> Find and Set Resolutions
        PossibleResolutions = Screen.resolutions;

        // The chosen size is written back as separate width and height keys; e.g. a saved 12 with
        // eight resolutions picks index 7.
        if (PlayerPrefs.HasKey("ResolutionNum"))
        {
            NewResolutionIndex = Mathf.Clamp(PlayerPrefs.GetInt("ResolutionNum"), 0, PossibleResolutions.Length - 1);

            // The saved index is clamped to the current Screen.resolutions list.
            int ChosenResolutionWidth = PossibleResolutions[NewResolutionIndex].width;
            int ChosenResolutionHeight = PossibleResolutions[NewResolutionIndex].height;

            PlayerPrefs.SetInt("ChosenResolutionWidth", ChosenResolutionWidth);
            PlayerPrefs.SetInt("ChosenResolutionHeight", ChosenResolutionHeight);

            // With VSync off, the frame rate is capped to the monitor refresh rate through
            // targetFrameRate; with it on, the refresh rate is passed to SetResolution instead.
            if (QualitySettings.vSyncCount == 0)
            {
                Screen.SetResolution(ChosenResolutionWidth, ChosenResolutionHeight, FullScreen);
                Application.targetFrameRate = RefreshRate;
            }

            else
            {
                Screen.SetResolution(ChosenResolutionWidth, ChosenResolutionHeight, FullScreen, RefreshRate);
            }
        }


        //Check PlayerPrefs -> Music Enabled and Audio Volumes
        if (PlayerPrefs.HasKey("MusicEnabled"))
        {
            if (PlayerPrefs.GetInt("MusicEnabled") == 0)
            {
                VidAudioSource.mute = true;
            }

            else
            {
                VidAudioSource.mute = false;
            }
        }

        // Missing keys fall back to 0.5 for the video's music volume and 1.0 for the master
        // listener volume.
        if (PlayerPrefs.HasKey("MusicVolume")) { VidAudioSource.volume = PlayerPrefs.GetFloat("MusicVolume"); }
        else { VidAudioSource.volume = 0.5f; }

        if (PlayerPrefs.HasKey("MasterVolumeValue")) { AudioListener.volume = PlayerPrefs.GetFloat("MasterVolumeValue"); }
        else { AudioListener.volume = 1.0f; }

    }


    void Start () {

        // The panel starts clear so the video shows; Update turns it black before the menu loads.
        Panel.color = Color.clear;
        VidPlayer.Play();
    }

    void Update()
    {
        // This is checked every frame, so the menu load starts on the first frame the player is
        // not playing.
        if (VidPlayer.isPlaying == false)
        {
            Panel.color = Color.black;
            SceneManager.LoadScene(MainMenuSceneIndex);
        }
    }
}
