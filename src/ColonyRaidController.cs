/*
 * Runs one raid level: on load it wires up the player ship, title texts, audio and the generator
 * and refinery set pieces, then each frame fades the screen and checks four mission stages for
 * completion. Stages are begun through the public start methods and NewEnemyWaveFromTrigger, and
 * each ends in Update when the objects it tracks are no longer active, at which point a Fungus
 * flowchart block named for the outcome is run. Enemies come from a shared object pool through
 * SpawnEnemies and are recorded in CurrentSpawnedEnemies, which the completion checks read.
 * Setting EndingLevel starts a fade to black, and when it is nearly black Update records progress
 * or reverts inventory and loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using UnityEngine.SceneManagement;

public class ColonyRaidController : MonoBehaviour
{
    /// <summary>
    /// The Inspector value is overwritten in Awake with the active scene's build index, so a
    /// restart reloads this same scene.
    /// </summary>
    public int ThisEpisodeNumber = 2;

    private Flowchart ThisLevelFlowChart;

    /// <summary>
    /// Its PlayerOOBFail flag is read when the fade-out finishes and makes the run count as a loss.
    /// </summary>
    private LevelBoundaryController LevelBoundaryControl;

    private GameObject Player;
    private InventoryController PlayerInventoryControl;
    private PlayerHealth PlayerHealthControl;
    private ShipMovement PlayerControl;
    private PlayerWarpFuel PlayerFuelControl;
    private PlayerWeaponController PlayerWeaponControl;
    /// <summary>
    /// Handed to ShipMovement in Awake as the point the player warps in to.
    /// </summary>
    public Transform PlayerWarpInStartPos;

    public GameObject LevelBoundary;

    private ObjectiveController ObjectiveControl;

    /// <summary>
    /// Picks the fade direction in Update: false fades Fader toward clear, true fades it toward
    /// black and then changes scene.
    /// </summary>
    public bool EndingLevel;
    public string NextLevel;
    /// <summary>
    /// A win stores this plus one as the next level to show, e.g. 4 becomes 5.
    /// </summary>
    public int ThisLevelsMissionNumber;


    public Image Fader;
    public float FadeInRate = 3.0f;
    public float FadeOutRate = 1.0f;

    private GameObject PlayerStatsGO;
    public GameObject PlayerStatsGOPrefab;

    private AudioManager AudioControl;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    public GameObject EnemyGOHolder;

    private PooledObjectController PooledObjectControl;

    public Slider HackSlider;
    public Slider CockPitHackSlider;
    private AudioSource HackSliderAS;
    public Text HackSliderText;
    public float PlayerDistance;
    /// <summary>
    /// With EndingLevel, makes the finished fade reload this scene rather than go to scene index 3.
    /// </summary>
    public bool RestartingLevel;


    [Space(20)]
    [Header("Canvas Info")]
    [Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;


    [Space(20)]
    [Header("Mission 1 Find Raeden Presence Info")]
    [Space(10)]
    public bool PatrolMissionStart;
    public bool PatrolMissionComplete;
    /// <summary>
    /// Filled by SpawnEnemies and read by EnemiesActiveCheck; cleared when a stage completes so the
    /// next stage waits only on its own enemies.
    /// </summary>
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();
    public bool EnemyWaveTriggered;
    /// <summary>
    /// All are disabled once any wave fires, so only one trigger in the set ever starts a wave.
    /// </summary>
    public GameObject[] EnemyWaveTriggers;

    [Space(20)]
    [Header("Mission 2 Take Out the Patrols Info")]
    [Space(10)]
    public bool StartClearRaedenPatrols;
    public bool ClearRaedenPatrolsComplete;



    [Space(20)]
    [Header("Mission 3 Destroy Generators")]
    [Space(10)]
    public bool StartDestroyGenerators;
    public bool DestroyGeneratorsComplete;
    /// <summary>
    /// Disabled in Awake and enabled by StartMissionThree.
    /// </summary>
    public List<GameObject> CurrentGeneratorTurrets = new List<GameObject>();
    /// <summary>
    /// Mission three completes once every object in this list is inactive.
    /// </summary>
    public List<GameObject> CurrentGenerators = new List<GameObject>();
    public List<GameObject> CurrentMockGenerators = new List<GameObject>();



    [Space(20)]
    [Header("Mission 4 Destroy Refinery")]
    [Space(10)]
    public bool StartDestroyRefinery;
    public bool DestroyRefineryComplete;
    /// <summary>
    /// Copied by index in Start, each entry replacing the objective description at the same index.
    /// </summary>
    public List<string> ObjectivesDescription = new List<string>();
    /// <summary>
    /// Index 0 is hidden when mission four starts, in exchange for MainRefineryPeices[0].
    /// </summary>
    public GameObject[] MockRefineryPeices;
    /// <summary>
    /// Index 0 is revealed by StartMissionFour; index 1 only supplies the point refinery
    /// reinforcements spawn around.
    /// </summary>
    public GameObject[] MainRefineryPeices;
    /// <summary>
    /// Lowered by two for each refinery spawn; see the countdown in Update.
    /// </summary>
    public int TotalNumEnemiesToSpawnAtRefinery = 10;




    void Awake()
    {
        // Forces normal speed whatever time scale the previous scene left.
        Time.timeScale = 1.0f;

        // The tagged objects and their components must exist in the scene, or these lookups return
        // null and the following calls throw.
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();

        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        // Puts the ship in warp mode toward PlayerWarpInStartPos.
        PlayerControl.Warping = true;

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        // Starting fully black lets Update fade the level in.
        Fader.color = Color.black;
        EndingLevel = false;

        // Reuses an existing AudioManager or makes one from the prefab; the calls after this go
        // through the static AudioManager.AudioControl, not this field.
        AudioControl = FindObjectOfType<AudioManager>();
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";

            AudioControl = AudioManagerGO.GetComponent<AudioManager>();
        }
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;


        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
        HackSliderAS = HackSlider.GetComponent<AudioSource>();

        // The refinery starts as mock pieces only; mission four reveals the first main piece.
        for (int i = 0; i < MockRefineryPeices.Length; i++)
        {
            MockRefineryPeices[i].SetActive(true);
        }
        for (int i = 0; i < MainRefineryPeices.Length; i++)
        {
            MainRefineryPeices[i].SetActive(false);
        }


        // Generator turrets stay off until mission three starts.
        foreach(GameObject TurretGO in CurrentGeneratorTurrets)
        {
            if (TurretGO.activeInHierarchy)
            {
                TurretGO.SetActive(false);
            }
        }
    }



    /// <summary>
    /// Runs after every Awake, so the objective controller found there is available; all mission
    /// flags are reset here.
    /// </summary>
    void Start()
    {
        AudioManager.AudioControl.LoadedNewLevel(4);

        // With three descriptions, entries 0 to 2 are replaced and any later entries stay as they
        // were, then the objective display is refreshed.
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }
        ObjectiveControl.UpdateNewObjectiveDescriptions();

        RestartingLevel = false;

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();
        

        EnemyWaveTriggered = false;

        PatrolMissionStart = false;
        PatrolMissionComplete = false;

        StartClearRaedenPatrols = false;
        ClearRaedenPatrolsComplete = false;

        StartDestroyGenerators = false;
        DestroyGeneratorsComplete = false;

        StartDestroyRefinery = false;
        DestroyRefineryComplete = false;
    }


    void Update()
    {
        if (EndingLevel == false && Fader.color != Color.clear)
        {
            // Lerp by deltaTime times the rate closes a fixed share of the gap each frame; with
            // FadeInRate 3 at 60 fps that is 5% per frame, so alpha never reaches zero alone and
            // the snap below 0.05 is what stops this branch.
            Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);

            Color fadeColor = Fader.color;
            if (fadeColor.a < 0.05f)
            {
                Fader.color = Color.clear;
            }
        }

        if (EndingLevel == true && Fader.color != Color.black)
        {
            // Same approach toward black; past alpha 0.95 the scene changes and the colour is
            // snapped to black so this block stops running.
            Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);
            if (Fader.color.a > 0.95f)
            {
                // Restart: inventory rolls back to its starting state and this scene is reloaded
                // through the loading screen.
                if (RestartingLevel == true)
                {
                    PlayerInventoryControl.ReinstateInitialInventory();
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                // Win needs the player alive and inside the boundary. Progress only rises:
                // LastLevelFinished 5 with episode 3 stays 5. Inventory is saved to game data and
                // the loading screen goes to scene index 3.
                if (RestartingLevel == false && PlayerHealthControl.isDead == false && LevelBoundaryControl.PlayerOOBFail == false)
                {
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }
                    if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                    {
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }
                    PlayerInventoryControl.UpdateGameDataInventory();
                    GameData.GameManager.NextSceneForLoadingScene = 3;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                if (RestartingLevel == false)
                {
                    // Loss by death or leaving the boundary: inventory reverts and play returns to
                    // scene index 3 with no progress recorded.
                    if (PlayerHealthControl.isDead == true ||
                        LevelBoundaryControl.PlayerOOBFail == true)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }
                Fader.color = Color.black;
            }
        }

        // Mission one ends when every spawned wave enemy is inactive; its Complete flag stops a
        // later wave from starting it again.
        if (PatrolMissionStart == true && EnemiesActiveCheck() == false && PatrolMissionComplete == false)
        {
            ThisLevelFlowChart.ExecuteBlock("RaedenPresenceFound");
            CurrentSpawnedEnemies.Clear();
            PatrolMissionComplete = true;
            PatrolMissionStart = false;
        }

        // If nothing is listed when StartMissionTwo is called, EnemiesActiveCheck is false and
        // this stage completes on the next frame.
        if (StartClearRaedenPatrols == true && EnemiesActiveCheck() == false)
        {
            ThisLevelFlowChart.ExecuteBlock("RaedenPatrolsEliminated");
            CurrentSpawnedEnemies.Clear();
            ClearRaedenPatrolsComplete = true;
            StartClearRaedenPatrols = false;
        }

        // Only the generators decide this stage; turrets are not checked.
        if (StartDestroyGenerators == true && GeneratorsActiveCheck() == false)
        {
            ThisLevelFlowChart.ExecuteBlock("GeneratorsDestroyed");
            // Emptying the list means the refinery stage begins with no tracked enemies.
            CurrentSpawnedEnemies.Clear();
            DestroyGeneratorsComplete = true;
            StartDestroyGenerators = false;
        }

        // Refinery reinforcements come two at a time whenever the current group is gone. Starting
        // from 10, StartMissionFour spends 2 and this spends 2 while any remain: 8, 6, 4, 2, 0.
        // That makes 10 ships in all.
        if (StartDestroyRefinery == true && EnemiesActiveCheck() == false && TotalNumEnemiesToSpawnAtRefinery > 0)
        {
            SpawnEnemies(2, MainRefineryPeices[1].transform.position, true, true, false);
            TotalNumEnemiesToSpawnAtRefinery = TotalNumEnemiesToSpawnAtRefinery - 2;
        }

    }


    /// <summary>
    /// Draws NumEnemies scouts from the pool; a null from the pool skips that slot, so fewer may
    /// spawn. Each one is reset, placed, parented under EnemyGOHolder, activated and added to
    /// CurrentSpawnedEnemies.
    /// </summary>
    public void SpawnEnemies(int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool isObjective)
    {
        GameObject[] spawnEnemies = new GameObject[NumEnemies];
        for (int i = 0; i < spawnEnemies.Length; i++)
        {
            GameObject EnemyToSpawn = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);

            if (EnemyToSpawn != null)
            {
                if (AddRandomRangeToSpawnLocation == true)
                {
                    // A spawn point of (0,0,0) lands anywhere within 500 units of it, e.g.
                    // (120,-340,75).
                    EnemyToSpawn.transform.position = SpawnLocation + Random.insideUnitSphere * 500;
                }
                else
                {
                    EnemyToSpawn.transform.position = SpawnLocation;
                }
                // Pooled objects keep values from their last use, so the waypoint and objective
                // flags are written in both directions rather than left as found.
                if (EnemyCreateOwnWayPoints == true)
                {
                    EnemyToSpawn.GetComponent<ActionController>().CreateOwnWayPoints = true;
                }
                else if (EnemyToSpawn.GetComponent<ActionController>().CreateOwnWayPoints == true)
                {
                    EnemyToSpawn.GetComponent<ActionController>().CreateOwnWayPoints = false;
                }
                if (isObjective == true)
                {
                    // Comparing the component to true uses Unity's object-to-bool conversion, so
                    // this holds only when the component exists.
                    if(EnemyToSpawn.GetComponent<AddOffScreenIndicator>() == true)
                    {
                        EnemyToSpawn.GetComponent<AddOffScreenIndicator>().isObjective = true;
                    }
                    if (EnemyToSpawn.GetComponent<OnScreenIndicator>() == true)
                    {
                        EnemyToSpawn.GetComponent<OnScreenIndicator>().isObjective = true;
                    }
                }
                if (isObjective == false)
                {
                    if (EnemyToSpawn.GetComponent<AddOffScreenIndicator>() == true)
                    {
                        EnemyToSpawn.GetComponent<AddOffScreenIndicator>().isObjective = false;
                    }
                    if (EnemyToSpawn.GetComponent<OnScreenIndicator>() == true)
                    {
                        EnemyToSpawn.GetComponent<OnScreenIndicator>().isObjective = false;
                    }
                }
                // Drops any target left over from this instance's previous use.
                EnemyToSpawn.GetComponent<ActionController>().AITarget = null;
                EnemyToSpawn.transform.SetParent(EnemyGOHolder.transform);
                EnemyToSpawn.SetActive(true);
                spawnEnemies[i] = EnemyToSpawn;
                CurrentSpawnedEnemies.Add(spawnEnemies[i]);
            }
        }
    }

    /// <summary>
    /// Spawns a wave around the trigger point, disables every trigger so no second wave starts, and
    /// begins mission one unless it is running or done.
    /// </summary>
    public void NewEnemyWaveFromTrigger(int NumEnemies, Vector3 WaveSpawnPos)
    {
        SpawnEnemies(NumEnemies, WaveSpawnPos, true, true, false);
        EnemyWaveTriggered = true;
        for(int i = 0; i < EnemyWaveTriggers.Length; i++)
        {
            EnemyWaveTriggers[i].SetActive(false);
        }

        if (PatrolMissionStart == false && PatrolMissionComplete == false)
        {
            PatrolMissionStart = true;
        }
    }


    /// <summary>
    /// True as soon as one listed enemy is active; an empty list gives false, which the completion
    /// checks treat as cleared.
    /// </summary>
    public bool EnemiesActiveCheck()
    {
        bool Check = false;

        foreach (GameObject EnemyGO in CurrentSpawnedEnemies)
        {
            if (EnemyGO.activeInHierarchy)
            {
                Check = true;
                break;
            }
        }
        return Check;
    }

    /// <summary>
    /// True if any generator turret is active; false for an empty list.
    /// </summary>
    public bool GeneratorTurretsActiveCheck()
    {
        bool Check = false;

        foreach (GameObject GeneratorTurretGO in CurrentGeneratorTurrets)
        {
            if (GeneratorTurretGO.activeInHierarchy)
            {
                Check = true;
                break;
            }
        }
        return Check;
    }

    /// <summary>
    /// True if any real generator is active; false for an empty list.
    /// </summary>
    public bool GeneratorsActiveCheck()
    {
        bool Check = false;

        foreach (GameObject GeneratorGO in CurrentGenerators)
        {
            if (GeneratorGO.activeInHierarchy)
            {
                Check = true;
                break;
            }
        }
        return Check;
    }

    public void StartMissionTwo()
    {
        StartClearRaedenPatrols = true;
    }

    /// <summary>
    /// Enables turrets, swaps mock generators for real ones, then arms the completion check in
    /// Update.
    /// </summary>
    public void StartMissionThree()
    {
        foreach (GameObject TurretGOs in CurrentGeneratorTurrets)
        {
            TurretGOs.SetActive(true);
        }
        foreach(GameObject MockGenGO in CurrentMockGenerators)
        {
            MockGenGO.SetActive(false);
        }
        foreach (GameObject GenGO in CurrentGenerators)
        {
            GenGO.SetActive(true);
        }

        StartDestroyGenerators = true;
    }

    /// <summary>
    /// Reveals the first main piece, spawns the first two reinforcements and arms the countdown
    /// that spawns the rest in Update.
    /// </summary>
    public void StartMissionFour()
    {
        MockRefineryPeices[0].SetActive(false);
        MainRefineryPeices[0].SetActive(true);

        SpawnEnemies(2, MainRefineryPeices[1].transform.position, true, true, false);
        TotalNumEnemiesToSpawnAtRefinery = TotalNumEnemiesToSpawnAtRefinery - 2;

        StartDestroyRefinery = true;
    }


    /// <summary>
    /// The outcome is decided from health, boundary and restart flags only when the fade finishes.
    /// </summary>
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    /// <summary>
    /// FindGameObjectsWithTag returns only active objects, so enemies spawned later are not paused;
    /// ResumeAllEnemies clears the same two flags.
    /// </summary>
    public void PauseAllEnemies()
    {
        GameObject[] EnemyGameObjects = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject EnemyGO in EnemyGameObjects)
        {
            if (EnemyGO.GetComponent<EnemyScoutController>())
            {
                EnemyGO.GetComponent<EnemyScoutController>().DialogueOn = true;
            }
            if (EnemyGO.GetComponent<EnemyWeaponController>())
            {
                EnemyGO.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
        }
    }

    public void ResumeAllEnemies()
    {
        GameObject[] EnemyGameObjects = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject EnemyGO in EnemyGameObjects)
        {
            if (EnemyGO.GetComponent<EnemyScoutController>())
            {
                EnemyGO.GetComponent<EnemyScoutController>().DialogueOn = false;
            }
            if (EnemyGO.GetComponent<EnemyWeaponController>())
            {
                EnemyGO.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
        }
    }

    /// <summary>
    /// Sets HullHealth to 0 on each active tagged enemy that has a health controller; what follows
    /// depends on EnemyHealthController.
    /// </summary>
    public void RemoveAllRemainingEnemies()
    {
        GameObject[] EnemyGameObjects = GameObject.FindGameObjectsWithTag("Enemy");
        if (EnemyGameObjects.Length != 0)
        {
            for (int i = 0; i < EnemyGameObjects.Length; i++)
            {
                if (EnemyGameObjects[i].GetComponent<EnemyHealthController>())
                {
                    EnemyGameObjects[i].GetComponent<EnemyHealthController>().HullHealth = 0;
                }
            }
        }
    }


    /// <summary>
    /// Both flags together select the restart branch when the fade finishes.
    /// </summary>
    public void RestartLevelCalled()
    {
        RestartingLevel = true;
        EndingLevel = true;
    }

}
