/*
 * Runs the mission-select menu scene. Awake unlocks mission buttons up to
 * GameData.GameManager.NextLevelToShow and selects the last unlocked one. Its
 * MissionButtonController.PassInfo then sets NextLevelSceneIndex and LevelLoaded. MoveScreen
 * slides the menu to another panel, and DisableLevelAndWeaponNav gates on a loaded mission, so a
 * mission must be chosen before moving on. Update fades the Fader image in; once StartMission or
 * GoToMainMenu sets FadeOutScene, it fades out, saves input maps and loadout, and loads the
 * loading-screen scene, which receives the target index through GameData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Fungus;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using Rewired;
using Rewired.UI.ControlMapper;

public class MissionBriefController : MonoBehaviour
{
    private PlayerStationInventory PlayerStationInventory;
    private ShipLoadOutController ShipLoadOutControl;
    private WeaponSelectionController WeaponSelectionControl;

    public GameObject BackGroundCamera;
    private AudioSource BackGroundCameraAS;
    public SayDialog[] AllCharacterSayDialogues;
    private Flowchart ThisLevelFlowchart;
    private Player PlayerInput;
    public int PlayerID = 0;
    private ControlMapper ControlMap;
    private bool ControlMapperOpen;

    public GameObject[] AllCanvas;
    public Text MissionInfoText;
    public Text NumCompletedMissions;

    private GameObject PlayerStatsGO;
    private AudioManager AudioControl;
    private GameObject AudioManagerGO;
    public GameObject PlayerStatsGOPrefab;
    public GameObject AudioManagerGOPrefab;
    public int NextLevelSceneIndex;
    [Space]
    public Image Fader;
    public float FadeInSpeed = 1;
    public float FadeOutSpeed = 3;
    public bool FadeOutScene;
    public GameObject ControlsButton;
    public GameObject UpgradeButton;
    private ShipSelectionController ShipSelectionControl;

    public Button[] MissionButtons;
    public Image[] MissionChosenImg;
    public bool PlayTestLevelsOnly;
    public float Alpha;
    [Space]
    private EventSystem es;
    public Text PlayerCredits;
    public bool LevelLoaded;
    public GameObject RTCamera;
    public List<Button> PlayTestLevels = new List<Button>();
    public ScrollRect MissionButtonsScroll;
    public RectTransform CanvasCenter;
    private RectTransform MoveFrom;
    private RectTransform MoveTo;
    private bool MovingCanvas;
    public GameObject currentSelectedGameObject;

    public GameObject LevelSelectMenu;
    public GameObject ShipSelectMenu;
    public GameObject WeaponSelectMenu;

    private List<Button> LevelSelectables = new List<Button>();
    private List<Button> ShipSelectables = new List<Button>();
    private List<Button> WeaponSelectables = new List<Button>();

    private ScrollRectUpdate ScrollUpdate;
    public List<float> MissionScrollValues = new List<float>();

    public GameObject Credits;

    public CanvasGroup MissionSelectCanvasGroup;
    public CanvasGroup ShipSelectCanvasGroup;
    public CanvasGroup WeaponSelectCanvasGroup;

    public GameObject InitialMissionSelectButton;
    public GameObject InitialShipSelectButton;
    public GameObject InitialWeaponSelectButton;
    public int CurrentUnlockedLevel;

    /// <summary>
    /// Panel moves only start after a mission is loaded. Otherwise the flowchart's
    /// "NoMissionSelected" block runs and a different UI clip plays. The slide itself happens in
    /// Update.
    /// </summary>
    public void MoveScreen(RectTransform to)
    {
        if (LevelLoaded)
        {
            AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[1]);
            MoveTo = to;
            MovingCanvas = true;
        }
        else
        {
            ThisLevelFlowchart.ExecuteBlock("NoMissionSelected");
            AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[2]);
        }
    }

    void Awake()
    {
        es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();
        ThisLevelFlowchart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelLoaded = false;
        // Time scale is reset so the fades and canvas slide, which scale by Time.deltaTime, run
        // even if an earlier scene left time slowed or stopped.
        Time.timeScale = 1;
        Cursor.visible = true;
        PlayerInput = ReInput.players.GetPlayer(PlayerID);
        ShipSelectionControl = GetComponent<ShipSelectionController>();
        PlayerStationInventory = GetComponent<PlayerStationInventory>();
        ShipLoadOutControl = GetComponent<ShipLoadOutController>();
        WeaponSelectionControl = GetComponent<WeaponSelectionController>();
        ScrollUpdate = GetComponent<ScrollRectUpdate>();

        BackGroundCameraAS = BackGroundCamera.GetComponent<AudioSource>();
        AudioControl = FindObjectOfType<AudioManager>();
        // The menu uses the static AudioManager.AudioControl below, so an AudioManager is created
        // from the prefab when none is present in the scene.
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab) as GameObject;
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        AudioManager.AudioControl.UpdateAudioManagerAudioSources(); 
        AudioManager.AudioControl.CameraAS[0].mute = true;

        int LastLevelFinished = GameData.GameManager.LastLevelFinished;
        // LastLevelFinished only ever rises here, to this scene's build index.
        if (LastLevelFinished < SceneManager.GetActiveScene().buildIndex)
        {
            GameData.GameManager.LastLevelFinished = SceneManager.GetActiveScene().buildIndex;
        }
        for (int i = 0; i < MissionChosenImg.Length; i++)
        {
            MissionChosenImg[i].enabled = false;
        }
        if (!PlayTestLevelsOnly)
        {
            List<Button> ButtonsToBeDisplayed = new List<Button>();
            foreach (Button MissionButton in MissionButtons)
            {
                int NextLevelToShow = GameData.GameManager.NextLevelToShow;
                int MissionNumber = MissionButton.GetComponent<MissionButtonController>().MissionNum;
                // This unlocks buttons whose MissionNum is at most NextLevelToShow. With
                // NextLevelToShow 3, missions numbered up to 3 become interactable and later ones
                // are locked.
                if (MissionNumber < NextLevelToShow + 1)
                {
                    MissionButton.interactable = true;
                    ButtonsToBeDisplayed.Add(MissionButton);
                }
                else
                {
                    MissionButton.interactable = false;
                }
            }
            if (ButtonsToBeDisplayed.Count != 0)
            {
                for (int i = 0; i < ButtonsToBeDisplayed.Count; i++)
                {
                    // Only the last unlocked button in array order is selected and highlighted.
                    // PassInfo makes it the loaded mission, so the menu opens with a mission
                    // already chosen.
                    if (i == ButtonsToBeDisplayed.Count - 1)
                    {
                        es.SetSelectedGameObject(ButtonsToBeDisplayed[i].gameObject); 
                        ButtonsToBeDisplayed[i].GetComponent<Selectable>().OnSelect(null); 
                        ButtonsToBeDisplayed[i].GetComponent<MissionButtonController>().PassInfo(); 
                    }
                }
            }
        }
        else
        {
            foreach (Button MissionButton in MissionButtons)
            {
                MissionButton.interactable = false;
            }
            // Play-test mode locks every normal mission button, so PlayTestLevels must hold at
            // least one button for the selection below.
            foreach (Button PTL in PlayTestLevels)
            {
                PTL.interactable = true;
            }

            es.SetSelectedGameObject(PlayTestLevels[0].gameObject);
            PlayTestLevels[0].gameObject.GetComponent<Selectable>().OnSelect(null);

        }
        #region ScrollButtonInitilaiser
        // This counts interactable buttons, so with 4 of 10 unlocked the text reads "4/10"; in
        // play-test mode it reads "0/" plus the button count.
        int NumButtonsToBeShown = 0;
        for (int i = 0; i < MissionButtons.Length; i++)
        {

            if (MissionButtons[i].interactable)
            {
                NumButtonsToBeShown += 1;
            }
        }
        {
            NumCompletedMissions.text = (NumButtonsToBeShown.ToString() + "/" + MissionButtons.Length);
        }
        #endregion

        // The fader must be active because both the fade-in and the fade-out in Update change its
        // alpha.
        if (!Fader.gameObject.activeInHierarchy)
        {
            Fader.gameObject.SetActive(true);

        }
        #region InitialiseMenuSelectables

        foreach (var Button in LevelSelectMenu.GetComponentsInChildren<Button>())
        {
            LevelSelectables.Add(Button);
        }
        foreach (var Button in ShipSelectMenu.GetComponentsInChildren<Button>())
        {
            ShipSelectables.Add(Button);
        }
        foreach (var Button in WeaponSelectMenu.GetComponentsInChildren<Button>())
        {
            WeaponSelectables.Add(Button);
        }
        #endregion
    }

    public void StartMission()
    {
        // Without a loaded mission this does nothing but clear ControlMapperOpen. TurnOffUI hides
        // the menu while the fader stays visible.
        if (LevelLoaded)
        {
            FadeOutScene = true;
            TurnOffUI();
        }
        ControlMapperOpen = false;
    }

    void Start()
    {
        // Loads the player's saved Rewired input mappings; Update saves them again just before
        // leaving the scene.
        ReInput.userDataStore.Load();
        DisableShipAndWeaponNav();
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        FadeOutScene = false;
        ControlMap = GameObject.FindGameObjectWithTag("ControlMapper").GetComponent<ControlMapper>();
        AudioManager.AudioControl.LoadedNewLevel(1);
        // This is a fallback for when Awake selected nothing. It selects the button just before
        // the first locked one, so with buttons 0 to 2 unlocked and 3 locked it selects button 2.
        // If the first locked index is 0 or 1, it selects button 0. If no button is locked,
        // nothing is selected.
        if(es.currentSelectedGameObject == null)
        {
            for (int i = 0; i < MissionButtons.Length; i++)
            {
                if (MissionButtons[i].interactable == false)
                {

                    if (i > 1)
                    {
                        es.SetSelectedGameObject(MissionButtons[i - 1].gameObject);
                        es.currentSelectedGameObject.GetComponent<Selectable>().OnSelect(null);
                        break;
                    }
                    else
                    {
                        es.SetSelectedGameObject(MissionButtons[0].gameObject);
                        es.currentSelectedGameObject.GetComponent<Selectable>().OnSelect(null);
                        break;
                    }
                }
            }
            currentSelectedGameObject = es.currentSelectedGameObject;
        }
    }

    private void Update()
    {
        if(MovingCanvas)
        {           
            // MoveTowards lands exactly on the target position, so the equality check ends the
            // slide. At 4000 units per second, a 2000-unit move takes half a second.
            CanvasCenter.position = Vector3.MoveTowards(CanvasCenter.position, MoveTo.position, Time.deltaTime * 4000);
            if(CanvasCenter.position == MoveTo.position)
            {
                MovingCanvas = false;
            }
        }
        BackGroundCamera.transform.Rotate(0, 1 * Time.deltaTime, 0); 
        if (FadeOutScene)
        {
            Color CurrentColour = Fader.color;
            float CurrentAlpha = CurrentColour.a;
            CurrentAlpha = Mathf.MoveTowards(CurrentAlpha, 1, Time.deltaTime * FadeOutSpeed);
            CurrentColour.a = CurrentAlpha;

            Fader.color = CurrentColour;
            // From alpha 0 with FadeOutSpeed 3, the threshold of 0.95 is reached after about 0.32
            // seconds. At that point the input maps and loadout are saved, and the loading screen
            // is told which scene to load next.
            if (CurrentAlpha >= 0.95f)
            {
                CurrentAlpha = 1;
                ReInput.userDataStore.Save(); 
                GameData.GameManager.SaveLoadOutData();
                GameData.GameManager.NextSceneForLoadingScene = NextLevelSceneIndex;
                SceneManager.LoadScene("LoadingScreenScene");
            }
        }
        else
        {
            Color CurrentColour = Fader.color;
            Alpha = CurrentColour.a;
            // With FadeInSpeed 1, a fully opaque fader clears in one second.
            Alpha = Mathf.MoveTowards(Alpha, 0, Time.deltaTime * FadeInSpeed);
            CurrentColour.a = Alpha;
            Fader.color = CurrentColour;
        }
        // The text is reassigned only when the credit value changes, not every frame.
        if (PlayerCredits.text != "CREDITS " + GameData.GameManager.Credits.ToString())
        {
            PlayerCredits.text = "CREDITS " + GameData.GameManager.Credits.ToString(); 
        }
    }
    public void CloseControlMenu()
    {
    }
    public void OpenControlMapMenu() 
    {
        MissionInfoText.text = null;
    }
    public void TurnOffUI()
    {
        foreach (GameObject Canvas in AllCanvas)
        {
            if (Canvas != null)
            {
                if (Canvas.activeInHierarchy == true)
                {
                    // The fader canvas is skipped so the fade-out stays on screen after the rest
                    // of the UI is hidden.
                    if (Canvas != Fader.gameObject)
                    {

                        Canvas.SetActive(false);
                    }
                }
            }
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    public void GoToMainMenu()
    {
        // Build index 1 becomes the loading screen's next scene. Unlike StartMission, this fades
        // out even when no mission is loaded.
        NextLevelSceneIndex = 1;
        FadeOutScene = true;
    }

    public void SetSelectedButton(GameObject ButtonToBeSelected)
    {
        es.SetSelectedGameObject(ButtonToBeSelected);
    }
    public void StopAllFlowChartActivity()
    {
        // Every say dialog is stopped and cleared before the flowchart's blocks are halted, so no
        // half-written line is left on screen.
        for (int i = 0; i < AllCharacterSayDialogues.Length; i++)
        {
            AllCharacterSayDialogues[i].Stop();
            AllCharacterSayDialogues[i].Clear();
        }
        ThisLevelFlowchart.StopAllBlocks();
    }

    public void SetESSelectedObject( GameObject ObjectToSelect )
    {
        es.SetSelectedGameObject(ObjectToSelect);
    }
    /// <summary>
    /// The three nav methods each leave exactly one of the three panels' canvas groups
    /// interactable, keeping controller navigation inside that panel. Only the ship step checks
    /// that a mission is loaded.
    /// </summary>
    public void DisableShipAndWeaponNav()
    {
        ShipSelectCanvasGroup.interactable = false;
        WeaponSelectCanvasGroup.interactable = false;
        MissionSelectCanvasGroup.interactable = true;
    }
    public void DisableLevelAndWeaponNav()
    {
        if (LevelLoaded)
        {
            ShipSelectCanvasGroup.interactable = true;
            WeaponSelectCanvasGroup.interactable = false;
            MissionSelectCanvasGroup.interactable = false;
        }
    }
    public void DisableLevelAndShipNav()
    {
        ShipSelectCanvasGroup.interactable = false;
        WeaponSelectCanvasGroup.interactable = true;
        MissionSelectCanvasGroup.interactable = false;
    }
    /// <summary>
    /// MissionChosen is compared with positions in MissionChosenImg, and PassInfo passes
    /// MissionNum, so each button's MissionNum must match its image's index. An out-of-range value
    /// turns every image off.
    /// </summary>
    public void SetMissionChosenIndication( int MissionChosen)
    {
        for ( int i = 0; i < MissionChosenImg.Length; i++)
        {
            if (i == MissionChosen)
            {
                MissionChosenImg[i].enabled = true;
            }
            else
            {
                MissionChosenImg[i].enabled = false;
            }
        }
    }
}
