/*
 * Runs the tutorial scene with the same startup wiring as a gameplay level, but the screen stays
 * black until FadeIn is called. Update handles the fade-in, the fade-out and the choice of next
 * scene, spins the space station, lets the Cancel button skip the opening text and watches for a
 * barrel roll once that test is armed. Public methods are stage switches: arming the barrel-roll
 * test, stopping the opening text, holding or releasing player and enemy fire, and restarting or
 * skipping the tutorial. Out-of-bounds failure is read from the level boundary's PlayerOOBFail
 * rather than the ship.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;
using Fungus;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Rewired input for the player, looked up in Awake by the ship's PlayerID and used here only
    /// for the Cancel button.
    /// </summary>
    Rewired.Player PlayerInput;

    Flowchart ThisLevelFlowChart;
    LevelBoundaryController LevelBoundaryControl;

    GameObject Player;
    InventoryController PlayerInventoryControl;
    PlayerHealth PlayerHealthControl;
    ShipMovement PlayerControl;
    PlayerWeaponController PlayerWeaponControl;
    PlayerWarpFuel PlayerFuelControl;
    PlayerMissileFiringController PlayerMissileFireControl;
    public Transform PlayerWarpInStartPos;
    public GameObject LevelBoundary;
    ObjectiveController ObjectiveControl;
    SolarSystemNavigation SolarSystemNavigationControl;

    public bool EndingLevel;
    public int ThisEpisodeNumber;
    public int ThisLevelsMissionNumber;

    public Image CanvasFader;

    [Space(20)]
    [Header("Canvas Info")]
    [Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;
    public Button ReturnToHQButton;
    [Space(20)]
    [Header("UI References")]
    [Space(10)]
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public Text HackSliderText;
    public Text CockPitHackSliderText;

    [Space(10)]
    [Space(20)]
    [Header("Mission Refs")]
    [Space(10)]
    public bool PrimaryWeaponsTesting;
    public string SecondaryWeaponsTestBlockStart;
    public bool SecondaryWeaponsTesting;
    public string HackingTutorialBlockStart;
    public bool MissileCountCheck;
    AudioSource HackSliderAS;
    /// <summary>
    /// Fade-in waits on this flag; Start sets it false and only FadeIn sets it true, so the scene
    /// stays black until FadeIn is called.
    /// </summary>
    public bool FadeInScene;
    public bool RestartingLevel;

    /// <summary>
    /// Once BarrelRollTestPassed is true it is never reset, so the passed block runs at most once
    /// per scene load.
    /// </summary>
    bool TestBarrelRoll = false, BarrelRollTestPassed;
    public string BarrelRollTestPassedBlock;
    public int NumBarrelRollsCompleted;

    public float FadeInRate = 3f;
    public float FadeOutRate = 1f;

    public AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    public GameObject EnemyGOHolder;

    PooledObjectController PooledObjectControl;

    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();
    public List<string> ObjectivesDescription = new List<string>();

    public float PlayerDistance;

    /// <summary>
    /// Cleared by the Cancel check in Update or by OpeningTextStop; while true, pressing Cancel
    /// starts the tutorial.
    /// </summary>
    public bool OpeningTextPlaying = true;

    public Transform SpaceStation;

    /// <summary>
    /// Deactivated together by OpeningTextStop and SkipTutorial.
    /// </summary>
    public List<GameObject> AllSceneCharacters = new List<GameObject>();

    void Awake()
    {
        Time.timeScale = 1f;

        Player = GameObject.FindGameObjectWithTag("Player");

        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();

        ReturnToHQButton.interactable = false;

        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        PlayerMissileFireControl = Player.GetComponent<PlayerMissileFiringController>();
        // Needs PlayerControl first, because the Rewired player is chosen by the ship's PlayerID.
        PlayerInput = ReInput.players.GetPlayer(PlayerControl.PlayerID);
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;

        CanvasFader.color = Color.black;

        EndingLevel = false;

        // Get This Episode Number/Scene (ie Dossier Used)
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        AudioControl = FindObjectOfType<AudioManager>();
        // The AudioManager.AudioControl calls at the end of Awake need an instance, which this
        // branch creates from the prefab when none is found.
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);

        HackSliderAS = HackSlider.GetComponent<AudioSource>();

        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(2);
    }

    void Start()
    {
        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        // Update ObjectivesController
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            // Indexes into ObjectiveControl.ObjectiveDescription, which must already hold at least
            // as many entries as ObjectivesDescription.
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }

        FadeInScene = false;

        ObjectiveControl.UpdateNewObjectiveDescriptions();

        RestartingLevel = false;

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        // Fade-out reads PlayerOOBFail from this controller, so a scene without a
        // LevelBoundary-tagged object fails here.
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();

        OpeningTextPlaying = true;

        PrimaryWeaponsTesting = false;
    }

    void Update()
    {
        // Fade In If ...
        if (EndingLevel == false && CanvasFader.color != Color.clear && FadeInScene)
        {
            // Unlike the gameplay level, the rate stays fixed, so at 60 fps and rate 3 alpha falls
            // by 5% of what remains each frame until the 0.05 snap.
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.clear, Time.deltaTime * FadeInRate);

            if (CanvasFader.color.a < 0.05f)
            {
                CanvasFader.color = Color.clear;
            }
        }


        // Fade Out If ...
        if (EndingLevel && CanvasFader.color != Color.black)
        {
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.black, Time.deltaTime * FadeOutRate);

            if (CanvasFader.color.a > 0.95f)
            {
                if (RestartingLevel)
                {
                    PlayerInventoryControl.ReinstateInitialInventory();
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                // A completed tutorial records progress like a level, but it restores the initial
                // inventory rather than saving it, then goes to build index 3.
                if (!RestartingLevel && !PlayerHealthControl.isDead && !LevelBoundaryControl.PlayerOOBFail)
                {
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }
                    if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                    {
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }

                    PlayerInventoryControl.ReinstateInitialInventory();
                    GameData.GameManager.NextSceneForLoadingScene = 3;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                if (!RestartingLevel)
                {
                    // Death or leaving the boundary goes to build index 1 without recording
                    // progress.
                    if (PlayerHealthControl.isDead || LevelBoundaryControl.PlayerOOBFail)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = 1;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }
                // Snapping to black stops the fade-out branch from requesting the scene load again
                // next frame.
                CanvasFader.color = Color.black;
            }
        }

        // Transform.Rotate defaults to local space, so the station turns 3 degrees per second
        // about its own Y axis.
        SpaceStation.Rotate(0f, 3f * Time.deltaTime, 0f);

        // GetButton is true on every frame the button is held, so OpeningTextPlaying is cleared
        // here to run Begin Tutorial only once.
        if (PlayerInput.GetButton("Cancel") && OpeningTextPlaying)
        {
            ThisLevelFlowChart.ExecuteBlock("Begin Tutorial");
            OpeningTextPlaying = false;
        }

        // BarrelRoll is polled each frame after the test is armed; the first frame it is true runs
        // the configured block and disarms the test.
        if (TestBarrelRoll && !BarrelRollTestPassed && PlayerControl.BarrelRoll)
        {
            ThisLevelFlowChart.ExecuteBlock(BarrelRollTestPassedBlock);
            BarrelRollTestPassed = true;
            TestBarrelRoll = false;
        }
    }


    /// <summary>
    /// Has no lasting effect once the test has passed, because Update also requires
    /// BarrelRollTestPassed to be false.
    /// </summary>
    public void StartBarrelRollTest()
    {
        TestBarrelRoll = true;
    }


    /// <summary>
    /// Also stops Cancel from starting the tutorial, since Update checks OpeningTextPlaying.
    /// </summary>
    public void OpeningTextStop()
    {
        OpeningTextPlaying = false;
        foreach (GameObject SceneCharacter in AllSceneCharacters)
        {
            SceneCharacter.SetActive(false);
        }
    }


    public void AllowMissileFiring()
    {
        MissileCountCheck = true;
    }


    public void FadeOutLevel()
    {
        EndingLevel = true;
    }


    public void PauseAllEnemies()
    {
        // Only active Enemy-tagged objects are found, so enemies enabled later keep firing;
        // ResumeAllEnemies clears the same two flags.
        GameObject[] CurrentEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject CurrentEnemy in CurrentEnemies)
        {
            if (CurrentEnemy.GetComponent<EnemyScoutController>())
            {
                CurrentEnemy.GetComponent<EnemyScoutController>().DialogueOn = true;
            }

            if (CurrentEnemy.GetComponent<EnemyWeaponController>())
            {
                CurrentEnemy.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
        }
    }

    public void ResumeAllEnemies()
    {
        GameObject[] CurrentEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject CurrentEnemy in CurrentEnemies)
        {
            if (CurrentEnemy.GetComponent<EnemyScoutController>())
            {
                CurrentEnemy.GetComponent<EnemyScoutController>().DialogueOn = false;
            }

            if (CurrentEnemy.GetComponent<EnemyWeaponController>())
            {
                CurrentEnemy.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
        }
    }


    /// <summary>
    /// Both flags are needed, because the restart branch in Update only runs once the fade-out
    /// started by EndingLevel finishes.
    /// </summary>
    public void RestartLevelCalled()
    {
        RestartingLevel = true;
        EndingLevel = true;
    }

    /// <summary>
    /// Sets DialogueOn on both the gun and missile controllers; ResumePlayerShooting clears the
    /// same two flags.
    /// </summary>
    public void HoldPlayerShooting()
    {
        PlayerWeaponControl.DialogueOn = true;
        PlayerMissileFireControl.DialogueOn = true;
    }

    public void ResumePlayerShooting()
    {
        PlayerWeaponControl.DialogueOn = false;
        PlayerMissileFireControl.DialogueOn = false;
    }

    /// <summary>
    /// With RestartingLevel false and the player alive and inside the boundary, the fade-out ends
    /// in the success branch, so skipping records the tutorial as finished.
    /// </summary>
    public void SkipTutorial()
    {
        FadeOutLevel();
        foreach (GameObject AllSceneCharacter in AllSceneCharacters)
        {
            AllSceneCharacter.SetActive(false);
        }
    }

    public void FadeIn()
    {
        FadeInScene = true;
    }
}
