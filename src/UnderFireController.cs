/*
 * Controls a mission scene. Start finds the flowchart, level boundary, object pool and player by
 * tag, then warps the player to the start point and fills in the title texts. It also sets up
 * audio, copies the objective descriptions into the ObjectiveController and hides the hack
 * sliders. Update fades in from black. Once EndingLevel is set, it fades to black and picks one
 * outcome: restart this scene, record progress after a success, or return to scene 3 after death
 * or leaving the level bounds. SpawnEnemies sets up scouts taken from the pool. The pause, resume
 * and wave methods only change flags that other components read.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;
using Rewired.UI.ControlMapper;
using Fungus;

public class UnderFireController : MonoBehaviour
{
    private Flowchart ThisLevelFlowChart;
    private LevelBoundaryController LevelBoundaryControl;
    private GameObject Player;
    private InventoryController PlayerInventoryControl;
    private PlayerHealth PlayerHealthControl;
    private ShipMovement PlayerControl;
    private PlayerWarpFuel PlayerFuelControl;
    private PlayerWeaponController PlayerWeaponControl;
    public Transform PlayerWarpInStartPos;
    public GameObject LevelBoundary;
    private ObjectiveController ObjectiveControl;
    public bool EndingLevel;
    /// <summary>
    /// On success, NextLevelToShow is raised to at least this number plus one.
    /// </summary>
    public int ThisLevelsMissionNumber;
    /// <summary>
    /// Start overwrites this with the active scene's build index, so the inspector value is never
    /// used.
    /// </summary>
    public int ThisEpisodeNumber;
    public Image Fader;
    private AudioManager AudioControl;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;
    public GameObject EnemyGOHolder;
    private PooledObjectController PooledObjectControl;
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    private AudioSource HackSliderAS;
    public Text HackSliderText;
    public Text CockPitHackSliderText;
    public float FadeInRate = 3.0f;
    public float FadeOutRate = 1.0f;
    public bool RestartingLevel;

    [Space(20)]
    [Header("Canvas Info")]
    [Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

    [Space(20)]
    [Header("Enemy Wave Info")]
    [Space(10)]
    public bool MonitorEnemyWaveOne;
    /// <summary>
    /// SpawnEnemies appends each enemy it activates.
    /// </summary>
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();
    public string AfterWaveOneBlock;
    public bool MonitorEnemyWaveTwo;
    public string AfterWaveTwoBlock;
    public bool MonitorEnemyWaveThree;
    public string AfterWaveThreeBlock;

    [Space(20)]
    [Header("Objective Info")]
    [Space(10)]
    public List<string> ObjectivesDescription = new List<string>();


    // Use this for initialization
    void Start()
    {
        // All three wave flags start off, and the matching WaveXEnemiesOnFieldCheck method turns
        // each one on.
        MonitorEnemyWaveOne = false;
        MonitorEnemyWaveTwo = false;
        MonitorEnemyWaveThree = false;

        // If no object carries a tag, FindGameObjectWithTag returns null and the chained
        // GetComponent throws, so every tag used here must exist in the scene.
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent <LevelBoundaryController>();

        // The fader is switched on if needed so the fade-in and fade-out drawn by Update can be
        // seen.
        if (!Fader.gameObject.activeInHierarchy)
        {
            Fader.gameObject.SetActive(true);
        }
        // Resets time scale so the deltaTime-driven fades run even if the previous scene paused
        // time.
        Time.timeScale = 1.0f;

        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        Player = GameObject.FindGameObjectWithTag("Player");

        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        // Warps the player in to the start point, whether or not the ship's Start has run yet.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.WarpToPos = PlayerWarpInStartPos.position;
        PlayerControl.Warping = true;

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        // The build index is used later as the restart target and as the progress value stored in
        // GameData.
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        Fader.color = Color.black;
        EndingLevel = false;

        AudioControl = FindObjectOfType<AudioManager>();
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(8);


        // Description i goes into slot i, so ObjectiveDescription must have at least
        // ObjectivesDescription.Count slots. Three entries fill slots 0 to 2, and any later slots
        // keep their old text.
        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }
        ObjectiveControl.UpdateNewObjectiveDescriptions();

        // Both hack sliders begin hidden.
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!EndingLevel)
        {
            // At 60 fps with FadeInRate 3, alpha drops about 5% per frame and reaches 0.5 after
            // about 14 frames. The rate then stays at 1, about 1.7% per frame, taking roughly 2.3
            // seconds to fall below 0.05. At that point it snaps to clear and the lerp stops.
            if (Fader.color != Color.clear)
            {
                Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);
                if (Fader.color.a <= 0.5f)
                {
                    FadeInRate = 1.0f;
                }
                if (Fader.color.a < 0.05f)
                {
                    Fader.color = Color.clear;
                }
            }
        }
        if (EndingLevel)
        {
            if (Fader.color != Color.black)
            {
                // Fading out at FadeOutRate, the outcome is decided once alpha passes 0.95. The
                // three branches cannot overlap: restart, success while alive and in bounds, or
                // failure on death or going out of bounds.
                Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);
                if (Fader.color.a > 0.95f)
                {
                    if (RestartingLevel)
                    {
                        // A restart throws away inventory changes made during this attempt and
                        // reloads this scene through the loading screen.
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }

                    if (!RestartingLevel && !PlayerHealthControl.isDead && !LevelBoundaryControl.PlayerOOBFail)
                    {
                        //if current level just beat is larger than previous highest level then update to this level info
                        if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                        {
                            GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                        }
                        //if next level to show is less than this level just beat update it to next episode
                        if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                        {
                            // Finishing mission 2 makes NextLevelToShow at least 3.
                            GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                        }
                        // Only success keeps the current inventory. Failure and restart put back
                        // the initial one.
                        PlayerInventoryControl.UpdateGameDataInventory();
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }

                    if (!RestartingLevel)
                    {
                        if (PlayerHealthControl.isDead || LevelBoundaryControl.PlayerOOBFail)
                        {
                            PlayerInventoryControl.ReinstateInitialInventory();
                            GameData.GameManager.NextSceneForLoadingScene = 3;
                            SceneManager.LoadScene("LoadingScreenScene");
                        }
                    }
                    // Snapping to solid black makes the != black check false on later frames, so
                    // the load block does not run again while the scene change is pending.
                    Fader.color = Color.black;
                }
            }
        }
    }


    // Spawns enemies in designated area in level via prefab and enemycontroller position change
    public void SpawnEnemies(int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation,
        bool EnemyCreateOwnWayPoints, bool HuntPlayer, GameObject AITarget, string DeathBlockToCall)
    {
        // A null from the pool skips that slot, so fewer than NumEnemies may show up when the pool
        // runs dry.
        GameObject[] TempEnemies = new GameObject[NumEnemies];

        for (int i = 0; i < TempEnemies.Length; i++)
        {
            TempEnemies[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);

            if (TempEnemies[i] != null)
            {
                ActionController TempActionController = TempEnemies[i].GetComponent<ActionController>();
                EnemyHealthController TempEnemyHealth = TempEnemies[i].GetComponent<EnemyHealthController>();
           
                // Every scout spawned here has fighter and capital-ship targeting switched off.
                TempActionController.TargetOtherFighters = false;
                TempActionController.TargetCapitalShips = false;
                //if AddRandomRangeToSpawnLocation is true then randomize spawn position within 1000 units of the spawn location
                if (AddRandomRangeToSpawnLocation)
                {
                    // insideUnitSphere times 1000 puts the enemy at a random point within a radius
                    // of 1000 around SpawnLocation.
                    TempEnemies[i].transform.position = SpawnLocation + UnityEngine.Random.insideUnitSphere * (1000f);
                }
                //if AddRandomRangeToSpawnLocation is false then spawn exactly at the spawn location
                else
                {
                    TempEnemies[i].transform.position = SpawnLocation;
                }

                //if true create new enemy ai-waypoints
                if (EnemyCreateOwnWayPoints)
                {
                    TempActionController.CreateOwnWayPoints = true;
                }
                else
                {
                    // Every option is written for both true and false, so an enemy reused from the
                    // pool does not keep a value from an earlier spawn.
                    if (TempActionController.CreateOwnWayPoints)
                    {
                        TempActionController.CreateOwnWayPoints = false;
                    }
                }

                //if true enemy will hunt player
                if (HuntPlayer)
                {
                    TempActionController.HuntPlayer = true;
                }
                else
                {
                    if (TempActionController.HuntPlayer)
                    {
                        TempActionController.HuntPlayer = false;
                    }
                }

                //if true add AI Target to spawned Enemy
                if (AITarget != null)
                {
                    TempActionController.AITarget = AITarget;
                }
                else
                {
                    if(TempActionController.AITarget != null)
                    {
                        TempActionController.AITarget = null;
                    }
                }

                //if true set block to be called by ondeath script with name passed along
                if (DeathBlockToCall != string.Empty)
                {
                    TempEnemyHealth.CallBlockOnDeath = true;
                    TempEnemyHealth.BlockNameToCallOnDeath = DeathBlockToCall;
                }
                else
                {
                    TempEnemyHealth.CallBlockOnDeath = false;
                    TempEnemyHealth.BlockNameToCallOnDeath = string.Empty;
                }

                //Set as child gameobject of GameObject Holder
                TempEnemies[i].transform.SetParent(EnemyGOHolder.transform);
                // Activation comes after all settings are written, so the enemy's components
                // already see the new values when they enable.
                TempEnemies[i].SetActive(true);
                CurrentSpawnedEnemies.Add(TempEnemies[i]);
            }
        }
    }

    /// <summary>
    /// Only starts the fade-out. Whether the level counts as passed or failed is checked when the
    /// fade ends.
    /// </summary>
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    /// <summary>
    /// Sets DialogueOn on the scout and weapon controllers of every Enemy-tagged object.
    /// FindGameObjectsWithTag only returns active objects, so inactive pooled enemies are not
    /// changed.
    /// </summary>
    public void PauseAllEnemies()
    {
        GameObject[] AllEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject Enemy in AllEnemies)
        {
            if (Enemy.GetComponent<EnemyScoutController>())
            {
                Enemy.GetComponent<EnemyScoutController>().DialogueOn = true;
            }
            if (Enemy.GetComponent <EnemyWeaponController>())
            {
                Enemy.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
        }
    }

    /// <summary>
    /// Clears the DialogueOn flags set by PauseAllEnemies, on the same set of active Enemy-tagged
    /// objects.
    /// </summary>
    public void ResumeAllEnemies()
    {
        GameObject[] AllEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject Enemy in AllEnemies)
        {
            if (Enemy.GetComponent<EnemyScoutController>())
            {
                Enemy.GetComponent<EnemyScoutController>().DialogueOn = false;
            }
            if (Enemy.GetComponent<EnemyWeaponController>())
            {
                Enemy.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
        }
    }

    /// <summary>
    /// Both flags are needed: EndingLevel starts the fade-out, and RestartingLevel sends Update
    /// down the reload branch.
    /// </summary>
    public void RestartLevelCalled()
    {
        RestartingLevel = true;
        EndingLevel = true;
    }

    /// <summary>
    /// Reads the static LevelCounters.FlyingEnemyCounter rather than CurrentSpawnedEnemies. It
    /// returns true while the counter is above zero.
    /// </summary>
    public bool MonitorEnemies()
    {
        if (LevelCounters.FlyingEnemyCounter > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each of these three methods sets one wave flag, which Start cleared.
    /// </summary>
    public void WaveOneEnemiesOnFieldCheck()
    {
        MonitorEnemyWaveOne = true;
    }

    public void WaveTwoEnemiesOnFieldCheck()
    {
        MonitorEnemyWaveTwo = true;
    }

    public void WaveThreeEnemiesOnFieldCheck()
    {
        MonitorEnemyWaveThree = true;
    }
}
