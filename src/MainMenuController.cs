/*
 * Runs the main menu. Awake sets up time, cursor, the audio manager and default player settings.
 * Start picks a looping background video and chooses the Continue or New Game button for first
 * focus, depending on whether the save file exists. Update fades the menu in until EndScene is
 * set. After that it fades to black, then opens the loading screen or quits. The button handlers
 * only set flags and swap which canvas group is interactable. FallBackButton records which button
 * gets focus again after a sub-screen closes or gamepad navigation finds nothing selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Linq;
using Rewired;
using Rewired.UI.ControlMapper;
using MEC;
using System.IO;

public class MainMenuController : MonoBehaviour
{
    public Image Fader;
    /// <summary>
    /// Taken from Rewired in Start using PlayerID and read every frame in Update.
    /// </summary>
    private Player PlayerInput;
    public int PlayerID;
    public List<Material> PlanetTypes = new List<Material>();
    public MeshRenderer Planet;
    public GameObject PlanetRings;
    public EventSystem es;
    public bool NewGame;
    public bool EndScene;
    public bool NextLevel;
    public bool QuitGame;
    public float FadeInSpeed = 5.0f;
    public float FadeOutSpeed = 5.0f;
    public Canvas MainCanvas;
    public Image[] PrimaryUIImages;
    private float ShowUITimer;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;
    private AudioManager AudioControl;
    private bool SelectUIButton;

    /// <summary>
    /// VERTICAL SCROLL BUTTONS
    /// </summary>
    public GameObject NewGameButton;
    public Button ContinueButtonButton;
    public Button SettingsButtonButton;
    public Button ControlsButtonButton;

    /// <summary>
    /// SETTINGS AND CONTROLS SCREENS
    /// </summary>
    public RectTransform MoveOffScreenPivot;
    public RectTransform MoveOnScreenPivot;
    public RectTransform ScreenToMove;
    public RectTransform SettingsScreen;
    public RectTransform ControlsScreen;
    /// <summary>
    /// Start sets this button, and so do ControlsButton and SettingsButton. BackButton and the
    /// gamepad check in Update select it again.
    /// </summary>
    public Button FallBackButton;
    public VideoClip[] LevelVidClips;
    public VideoPlayer MainMenuBackgroundPlayer;
    public CanvasGroup MainMenuCanvasGroup;
    public bool SettingsOpen;
    public bool ControlsOpen;
    public CanvasGroup PrimaryOptions;
    public CanvasGroup SettingsOptions;
    public CanvasGroup ControlsOptions;
    public Button ControlsBackButton;
    public Button SettingsBackButton;
    public bool PlayRandomVidBackground;

    // Use this for initialization
    void Awake()
    {
        // Time.deltaTime is scaled by timeScale, so the deltaTime-driven fades below would stall
        // if a previous scene had left time paused.
        Time.timeScale = 1.0f;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.Confined;
        // The menu opens under an opaque black fader, and Update lerps it toward clear.
        Fader.color = Color.black;

        // If the scene has no AudioManager, one is made from the prefab. The static
        // AudioManager.AudioControl is used on the next line, so it must be available by then.
        AudioControl = FindObjectOfType<AudioManager>();
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();

        // Each default is written only when its key is missing, so values the player saved earlier
        // are kept.
        if (!PlayerPrefs.HasKey("MusicEnabled"))
        {
            PlayerPrefs.SetInt("MusicEnabled", 1);
        }
        if (!PlayerPrefs.HasKey("MasterVolumeValue"))
        {
            PlayerPrefs.SetFloat("MasterVolumeValue", 0.5f);
        }
        if (!PlayerPrefs.HasKey("MusicVolume"))
        {
            PlayerPrefs.SetFloat("MusicVolume", 1);
        }
        if (!PlayerPrefs.HasKey("QualityLevel"))
        {
            PlayerPrefs.SetInt("QualityLevel", 2);
        }
        if (!PlayerPrefs.HasKey("VSyncEnabled"))
        {
            PlayerPrefs.SetInt("VSyncEnabled", 1);
        }
        if (!PlayerPrefs.HasKey("FullScreenEnabled"))
        {
            PlayerPrefs.SetInt("FullScreenEnabled", 1);
        }

        int CurrentResolutionInt;
        // The loop has no break, so if several entries equal the current resolution, the last
        // one's index is stored. If none match, no key is written.
        if (!PlayerPrefs.HasKey("ResolutionNum"))
        {
            Resolution[] resolutions = Screen.resolutions;
            for (int i = 0; i < resolutions.Length; i++)
            {
                if (resolutions[i].Equals(Screen.currentResolution))
                {
                    CurrentResolutionInt = i;
                    PlayerPrefs.SetInt("ResolutionNum", CurrentResolutionInt);
                }
            }
        }
        else
        {
            Resolution[] resolutions = Screen.resolutions;
            // An out-of-range stored index, such as 12 when only 10 resolutions are reported, is
            // replaced by the current resolution's index. An index that is in range is kept
            // unchanged.
            if (PlayerPrefs.GetInt("ResolutionNum") >= resolutions.Length)
            {
                for (int i = 0; i < resolutions.Length; i++)
                {
                    if (resolutions[i].Equals(Screen.currentResolution))
                    {
                        CurrentResolutionInt = i;
                        PlayerPrefs.SetInt("ResolutionNum", CurrentResolutionInt);
                    }
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        int NextLevelToPlay = GameData.GameManager.NextLevelToShow;

        if (!PlayRandomVidBackground)
        {
            // The clip matching the next level is used when that slot exists and is filled.
            // Otherwise clip 0 is used, so NextLevelToShow 5 with 4 clips plays clip 0.
            if (NextLevelToPlay >= 0 && NextLevelToPlay < LevelVidClips.Length && LevelVidClips[NextLevelToPlay] != null)
            {
                MainMenuBackgroundPlayer.clip = LevelVidClips[NextLevelToPlay];
            }
            else MainMenuBackgroundPlayer.clip = LevelVidClips[0];
        }
        else
        {
            // The integer overload of Random.Range excludes its maximum, so the index runs from 0
            // to Length - 1.
            MainMenuBackgroundPlayer.clip = LevelVidClips[(UnityEngine.Random.Range(0, LevelVidClips.Length))];
        }
        MainMenuBackgroundPlayer.isLooping = true;
        MainMenuBackgroundPlayer.waitForFirstFrame = true;
        MainMenuBackgroundPlayer.Play();

        EndScene = false;
        NextLevel = false;
        QuitGame = false;

        SettingsOptions.interactable = false;
        ControlsOptions.interactable = false;
        PrimaryOptions.interactable = true;

        SelectUIButton = false;

        PlayerInput = ReInput.players.GetPlayer(PlayerID);
        AudioManager.AudioControl.LoadedNewLevel(0);

        // Whether the save file exists decides two things: whether Continue can be clicked, and
        // which button first has focus.
        if (System.IO.File.Exists(Application.persistentDataPath + "/PlayerData.dat"))
        {
            ContinueButtonButton.interactable = true;
            FallBackButton = ContinueButtonButton;
        }
        else
        {
            ContinueButtonButton.interactable = false;
            FallBackButton = NewGameButton.GetComponent<Button>();
        }

        // The menu starts invisible, and Update raises its alpha back to 1.
        MainMenuCanvasGroup.alpha = 0.0f;
        es.firstSelectedGameObject = FallBackButton.gameObject;
        es.SetSelectedGameObject(FallBackButton.gameObject);
        // OnSelect is called directly so the button shows its selected look right away, not only
        // after the event system's next update.
        FallBackButton.OnSelect(null);
        // Both sub-screens start parked at the off-screen pivot. The Settings and Controls
        // handlers move one of them onto the on-screen pivot.
        SettingsScreen.position = MoveOffScreenPivot.position;
        ControlsScreen.position = MoveOffScreenPivot.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!EndScene)
        {
            // Lerping by FadeInSpeed * deltaTime removes a fixed share of the remaining alpha each
            // frame. At speed 5 and 60 fps that share is about 8%, so the fader approaches clear
            // without ever quite reaching it.
            Fader.color = Color.Lerp(Fader.color, Color.clear, FadeInSpeed * Time.deltaTime);
            if (MainMenuCanvasGroup.alpha != 1.0f)
            {
                // Alpha rises linearly, so with FadeInSpeed 5 the canvas goes from 0 to 1 in about
                // 0.2 seconds.
                MainMenuCanvasGroup.alpha = MainMenuCanvasGroup.alpha + FadeInSpeed * Time.deltaTime;
            }
            if ((MainMenuCanvasGroup.alpha >= 1.0f) && !MainMenuCanvasGroup.interactable)
            {
                MainMenuCanvasGroup.alpha = 1.0f;
            }

            // A fire or submit press skips the rest of the fade-in and shows the menu fully at
            // once.
            if (PlayerInput.GetButtonDown("FirePrimary") || PlayerInput.GetButtonDown("UISubmit"))
            {
                MainMenuCanvasGroup.alpha = 1.0f;
                SelectUIButton = true;
            }
        }
        if (EndScene)
        {
            //fade main canvas out before the next scene loads
            Fader.color = Color.Lerp(Fader.color, Color.black, FadeOutSpeed * Time.deltaTime);
            if (MainMenuCanvasGroup.alpha != 0.0f)
            {
                MainMenuCanvasGroup.alpha = MainMenuCanvasGroup.alpha - FadeOutSpeed * Time.deltaTime;
            }
            if ((MainMenuCanvasGroup.alpha <= 0.0f) && MainMenuCanvasGroup.interactable)
            {
                MainMenuCanvasGroup.alpha = 0.0f;
                MainMenuCanvasGroup.interactable = false;
            }
            // The lerp toward black never quite reaches alpha 1, so 0.95 is the point where the
            // scene change starts. The color is then snapped to solid black.
            if (Fader.color.a > 0.95)
            {
                Fader.color = Color.black;

                if (NextLevel)
                {
                    // A new game loads scene 2 through the loading screen, and Continue loads
                    // scene 3.
                    if (NewGame)
                    {
                        GameData.GameManager.NextSceneForLoadingScene = 2;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                    if (!NewGame)
                    {
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }
                if (QuitGame)
                {
                    // Application.Quit has no effect inside the Unity editor.
                    Application.Quit();
                }
            }
        }

        //this is the code that allows UI Navigation
        if (PlayerInput.IsCurrentInputSource("UIHorizontal", ControllerType.Joystick) || (PlayerInput.IsCurrentInputSource("UIVertical", ControllerType.Joystick)))
        {
            if (es.currentSelectedGameObject == null)
            {
                es.SetSelectedGameObject(FallBackButton.gameObject);
                FallBackButton.OnSelect(null);
            }
        }

        //Cancel returns from the settings or controls screen to the primary options
        if (SettingsOpen || ControlsOpen)
        {
            // Cancel only acts while a sub-screen is open, and it goes through the same path as
            // the on-screen Back button.
            if (PlayerInput.GetButtonDown("UICancel"))
            {
                BackButton();
            }
        }
    }

    /// <summary>
    /// Deletes any save, resets the game data to defaults and sets the flags that Update acts on.
    /// Update then fades out and loads scene 2. All option groups are disabled so nothing else can
    /// be pressed during the fade.
    /// </summary>
    public void StartButton()
    {
        if (File.Exists(Application.persistentDataPath + "/PlayerData.dat"))
        {
            File.Delete(Application.persistentDataPath + "/PlayerData.dat");
            Debug.Log("Deleted /PlayerData.dat");
        }

        GameData.GameManager.DefaultData();
        NewGame = true;
        EndScene = true;
        NextLevel = true;
        AudioManager.AudioControl.LevelFinishing();
        SettingsOptions.interactable = false;
        PrimaryOptions.interactable = false;
        ControlsOptions.interactable = false;
    }

    /// <summary>
    /// Works like StartButton but keeps the save. NewGame false makes Update load scene 3 once the
    /// fade-out ends.
    /// </summary>
    public void ContinueButton()
    {
        NewGame = false;
        EndScene = true;
        NextLevel = true;
        AudioManager.AudioControl.LevelFinishing();
        SettingsOptions.interactable = false;
        PrimaryOptions.interactable = false;
        ControlsOptions.interactable = false;
    }

    /// <summary>
    /// Doubles the fade-out speed, and each further call doubles it again. Unlike the other two
    /// exit buttons, it leaves the option groups interactable.
    /// </summary>
    public void QuitButton()
    {
        EndScene = true;
        QuitGame = true;
        FadeOutSpeed = FadeOutSpeed * 2f;
        AudioManager.AudioControl.LevelFinishing();
    }

    /// <summary>
    /// Shows the controls screen and hides settings. It opens the tagged ControlMapper only if it
    /// is closed and moves focus to the controls Back button. FallBackButton becomes the Controls
    /// entry, so going back returns focus to it.
    /// </summary>
    public void ControlsButton()
    {
        SettingsScreen.position = MoveOffScreenPivot.position;
        ControlsScreen.position = MoveOnScreenPivot.position;
        FallBackButton = ControlsButtonButton;
        SettingsOptions.interactable = false;
        PrimaryOptions.interactable = false;
        ControlsOptions.interactable = true;
        SettingsOpen = false;
        ControlsOpen = true;
        ControlMapper ActiveControlMapper = GameObject.FindGameObjectWithTag("ControlMapper").GetComponent<ControlMapper>();
        if (ActiveControlMapper.isOpen == false)
        {
            ActiveControlMapper.Open();
        }
        es.SetSelectedGameObject(ControlsBackButton.gameObject);
        ControlsBackButton.OnSelect(null);
    }

    /// <summary>
    /// The settings version of ControlsButton: settings on screen, controls off, focus on the
    /// settings Back button and FallBackButton set to the Settings entry.
    /// </summary>
    public void SettingsButton()
    {
        SettingsScreen.position = MoveOnScreenPivot.position;
        ControlsScreen.position = MoveOffScreenPivot.position;
        PrimaryOptions.interactable = false;
        ControlsOptions.interactable = false;
        SettingsOptions.interactable = true;
        SettingsOpen = true;
        ControlsOpen = false;
        FallBackButton = SettingsButtonButton;
        es.SetSelectedGameObject(SettingsBackButton.gameObject);
        SettingsBackButton.OnSelect(null);
    }

    /// <summary>
    /// Parks both sub-screens off screen and makes only the primary options interactable. Focus
    /// goes back to the button stored in FallBackButton by the last sub-screen opened, or by Start.
    /// </summary>
    public void BackButton()
    {
        SettingsScreen.position = MoveOffScreenPivot.position;
        ControlsScreen.position = MoveOffScreenPivot.position;
        ControlsOptions.interactable = false;
        SettingsOptions.interactable = false;
        PrimaryOptions.interactable = true;
        es.SetSelectedGameObject(FallBackButton.gameObject);
        FallBackButton.OnSelect(null);
    }

}
