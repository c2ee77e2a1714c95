/*
 * Runs one mission scene: it sets up the player, audio and objective text on load, fades the
 * screen in and out, and spawns or reconfigures enemies on request. Awake caches the player's
 * components and builds the list of ship-yard animators, and Start then hides scene objects and
 * copies the objective text. Update drives a full-screen fader. Setting EndingLevel starts the
 * fade to black, and once it is nearly opaque the scene loads the loading screen, with
 * RestartingLevel and the player's death or out-of-bounds state choosing the target and the
 * inventory handling. The public methods change enemy state through shared pooled objects, tags
 * and flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class RaedenSecretsController : MonoBehaviour
{
    private Fungus.Flowchart ThisLevelFlowChart;
    /// <summary>
    /// Set in Start to the active scene's build index, so the value given in the Inspector is
    /// replaced before any use. It is the scene reloaded on restart and the value written to
    /// LastLevelFinished.
    /// </summary>
    public int ThisEpisodeNumber = 2;

    public LevelBoundaryController[] LevelBoundaryControl;
    private GameObject Player;
    private InventoryController PlayerInventoryControl;
    private PlayerHealth PlayerHealthControl;
    private ShipMovement PlayerControl;
    private PlayerWeaponController PlayerWeaponControl;
    private PlayerWarpFuel PlayerFuelControl;
    public Transform PlayerWarpInStartPos;

    private ObjectiveController ObjectiveControl;
    public List<string> ObjectivesDescription = new List<string>();
    /// <summary>
    /// False while the fader clears at level start. True makes Update fade to black and then leave
    /// the scene.
    /// </summary>
    public bool EndingLevel;
    public string NextLevel;
    public int ThisLevelsMissionNumber;
    /// <summary>
    /// Lerp factor per second for the fade-in. Update lowers it to 1 for good once the fader is
    /// half transparent, so the fade starts fast and then slows.
    /// </summary>
    public float FadeInRate = 3f;
    public float FadeOutRate = 1f;
    public Image Fader;
    private GameObject PlayerStatsGO;
    public GameObject PlayerStatsGOPrefab;
    private AudioManager AudioControl;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    public GameObject EnemyGOHolder;
    /// <summary>
    /// Every instance SpawnEnemies activates is appended here, and nothing in this class removes
    /// entries.
    /// </summary>
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();
    private PooledObjectController PooledObjectControl;

    public Slider HackSlider;
    public Slider CockPitHackSlider;

    /// <summary>
    /// When set together with EndingLevel, the fade-out reloads this scene instead of going to
    /// scene 3.
    /// </summary>
    public bool RestartingLevel;
    public Image CutSceneFader;

    [Space (20)]
    [Header("Canvas Info")]
    [Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

    [Space(20)]
    [Header("Raeden Ship Yard")]
    [Space(10)]
    public GameObject RaedenShipYard;
    /// <summary>
    /// Also filled in Awake with every Animator under RaedenShipYard, added after any entries set
    /// in the Inspector.
    /// </summary>
    public List<Animator> PlanetKillerAnims = new List<Animator>();
    public List<MeshRenderer> RaedenShipYardMeshes = new List<MeshRenderer>();
    public bool ShowRaedenShipYard;
    public bool HideRaedenShipYard;

    [Space(20)]
    [Header("Mini Gauntlet Mission")]
    [Space (10)]
    public bool StartMiniGauntlet;
    public GameObject GaunletEnemies;
    public List<GameObject> GauntletEnemies = new List<GameObject>();

    [Space (20)]
    [Header("Planet Kill Mission")]
    [Space (10)]
    public string StartPlanetKillMissionBlockName;
    public bool PlanetKillMissionStarted;
    public bool SendMoreEnemies;
    public string EndLevelBlock;
    public List<GameObject> PlanetKillEnemies = new List<GameObject>();
    public GameObject MainCannon;

    [Space(20)]
    [Header("Enemies")]
    [Space(10)]
    public GameObject PreSetScouts;
    public GameObject PreSetDestroyers;
    public GameObject PreSetTurrets;
    public GameObject EnemiesToActivateAtFadeIn;

    private void Awake()
    {
        // Resets the time scale in case the previous scene left the game paused or slowed.
        Time.timeScale = 1;

        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        // Points the ship at the warp-in transform and flags it as warping, so the level opens
        // with the ship arriving there.
        CutSceneFader.gameObject.SetActive(false);
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;
        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;


        // Opaque black is where the fade-in starts. Update clears it from the first frame.
        Fader.color = Color.black;
        EndingLevel = false;
        AudioControl = FindObjectOfType<AudioManager>();
        // An AudioManager that already exists is reused. Otherwise one is made from the prefab and
        // given a "DDOL" name.
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }
        // These calls go through the static AudioManager.AudioControl and not the local field, so
        // they rely on that static reference being set once an AudioManager exists.
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(5);

        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);

        // GetComponentsInChildren searches the whole hierarchy under the ship yard, including the
        // root, so nested animators also get the FadeIn and FadeOut triggers.
        foreach (Animator TempAnims in RaedenShipYard.GetComponentsInChildren<Animator>())
        {
            PlanetKillerAnims.Add(TempAnims);
        }
        
    }

    // Start is called before the first frame update
    void Start()
    {
        // Mission objects start hidden and the mission flags start cleared. Later method calls
        // activate these objects.
        MainCannon.SetActive(false);
        GaunletEnemies.SetActive(false);
        StartMiniGauntlet = false;
        ShowRaedenShipYard = false;
        HideRaedenShipYard = false;
        PreSetScouts.SetActive(false);
        PreSetTurrets.SetActive(false);
        PreSetDestroyers.SetActive(false);
        RestartingLevel = false;


        // Build index 0 gives 0 here, which also sets the restart target.
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;
        foreach (Animator anims in PlanetKillerAnims)
        {
            // Starts the ship yard in its faded-out state. StartShipYardFadeIn reverses this.
            anims.SetTrigger("FadeOut");
        }
        // Copies by index, so ObjectiveDescription must have at least as many slots as
        // ObjectivesDescription has entries.
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }
        ObjectiveControl.UpdateNewObjectiveDescriptions();

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
    }

    // Update is called once per frame
    void Update()
    {
        // Color.Lerp moves a fraction of the remaining distance each frame. At 60 fps with rate 3
        // the factor is about 0.05, so alpha goes from 1 to about 0.95 on the first frame. The
        // approach never reaches zero exactly, so alpha is snapped to clear below 0.05.
        if (EndingLevel == false && Fader.color != Color.clear)
        {
            Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);
            if (Fader.color.a <= 0.5f)
            {
                FadeInRate = 1f;
            }

            if (Fader.color.a < 0.05f)
            {
                Fader.color = Color.clear;
            }
        }

        if (EndingLevel == true && Fader.color != Color.black)
        {
            // With FadeOutRate 1 at 60 fps, about 1.7% of the remaining gap closes each frame. The
            // scene change happens once alpha passes 0.95 and does not wait for full black.
            Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);

            if (Fader.color.a > 0.95f)
            {
                // Restart path: the inventory goes back to its state at level start and the
                // loading screen is told to load this same scene.
                if (RestartingLevel)
                {
                    PlayerInventoryControl.ReinstateInitialInventory();
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                // Success path, taken only when the player is neither dead nor out of bounds.
                // Progress values only rise: with ThisLevelsMissionNumber 4 and NextLevelToShow 3,
                // NextLevelToShow becomes 5, but if it is already 6 it stays 6. The current
                // inventory is saved before going to scene 3.
                if (!RestartingLevel && !PlayerHealthControl.isDead && !PlayerControl.OOB)
                {
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }
                    if (GameData.GameManager.NextLevelToShow < (ThisLevelsMissionNumber + 1))
                    {
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }
                    PlayerInventoryControl.UpdateGameDataInventory();
                    GameData.GameManager.NextSceneForLoadingScene = 3;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                if (!RestartingLevel)
                {
                    // Failure path: the inventory gained in this run is discarded and the player
                    // goes to scene 3 without progress.
                    if (PlayerHealthControl.isDead || PlayerControl.OOB)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }

                // Forcing pure black makes the outer condition false on later frames, so the load
                // calls are not repeated while the scene change finishes.
                Fader.color = Color.black;
            }
        }

        
    }

    /// <summary>
    /// Returns true for an empty list. An inactive enemy counts as cleared, which suits pooled
    /// enemies that are deactivated rather than destroyed.
    /// </summary>
    public bool CheckIfAllEnemiesCleared(List<GameObject> EnemyList)
    {
        bool AllEnemiesCleared = true;

        foreach (GameObject Enemies in EnemyList)
        {
            if (Enemies.activeInHierarchy == true)
            {
                AllEnemiesCleared = false;
                break;
            }
        }

        return AllEnemiesCleared;
    }

    public void StartHideRaedenBase()
    {
        foreach (Animator anims in PlanetKillerAnims)
        {
            anims.SetTrigger("FadeOut");
        }
    }

    public void RemovePreviousEnemiesForGauntlet()
    {
        // FindGameObjectsWithTag returns only active objects, and only those with an
        // EnemyScoutController are deactivated here. Other enemy types stay.
        GameObject[] TempEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject Enemies in TempEnemies)
        {
            if (Enemies.GetComponent<EnemyScoutController>())
            {
                Enemies.SetActive(false);
            }
        }
    }

    public void StartShipYardFadeIn()
    {
        // The ship yard is activated first because Animators on an inactive hierarchy would not
        // play the FadeIn trigger.
        RaedenShipYard.SetActive(true);
        foreach (Animator anims in PlanetKillerAnims)
        {
            anims.SetTrigger("FadeIn");
        }
    }

    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    /// <summary>
    /// EnemyType 0 takes scouts from the pool and 1 takes destroyers. Any other value, or an empty
    /// pool result, skips that slot, leaves it null in TempEnemies and adds nothing. A NumEnemies
    /// of 0 spawns nothing, and a negative value throws when the array is created.
    /// </summary>
    public void SpawnEnemies(int EnemyType, int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool HuntPlayer, string BlockToCallOnDeath)
    {
        GameObject[] TempEnemies = new GameObject[NumEnemies];
        for (int i = 0; i < TempEnemies.Length; i++)
        {
            GameObject TempEnemyGO;

            switch (EnemyType)
            {
                case 0:
                    TempEnemyGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                    break;
                case 1:
                    TempEnemyGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
                    break;

                default:
                    TempEnemyGO = null;
                    break;
            }

            if (TempEnemyGO != null)
            {
                if (AddRandomRangeToSpawnLocation)
                {
                    // Places the enemy at a random point inside a sphere of radius 500 around
                    // SpawnLocation, so a group does not stack on one point.
                    TempEnemyGO.transform.position = SpawnLocation + Random.insideUnitSphere * 500f;
                }
                else
                {
                    TempEnemyGO.transform.position = SpawnLocation;
                }
                // Pooled instances keep their old field values, so each flag is set explicitly
                // both ways and no setting from a previous use carries over.
                if (EnemyCreateOwnWayPoints)
                {
                    TempEnemyGO.GetComponent<ActionController>().CreateOwnWayPoints = true;
                }
                else
                {
                    if (TempEnemyGO.GetComponent<ActionController>().CreateOwnWayPoints)
                    {
                        TempEnemyGO.GetComponent<ActionController>().CreateOwnWayPoints= false;
                    }
                }
                if (HuntPlayer)
                {
                    TempEnemyGO.GetComponent<ActionController>().HuntPlayer = true;
                }
                else
                {
                    if (TempEnemyGO.GetComponent<ActionController>().HuntPlayer)
                    {
                        TempEnemyGO.GetComponent<ActionController>().HuntPlayer = false;
                    }
                }
                // Any name other than the empty string arms the death callback with that block
                // name. Otherwise both death fields are cleared.
                if (BlockToCallOnDeath != string.Empty)
                {
                    TempEnemyGO.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath = BlockToCallOnDeath;
                    TempEnemyGO.GetComponent<EnemyHealthController>().CallBlockOnDeath = true;
                }
                else
                {
                    TempEnemyGO.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath = string.Empty;
                    TempEnemyGO.GetComponent<EnemyHealthController>().CallBlockOnDeath = false;
                }

                // Drops any target left over from the instance's last use. The enemy is parented
                // under EnemyGOHolder and activated only after it is fully configured.
                TempEnemyGO.GetComponent<ActionController>().AITarget = null;
                TempEnemyGO.transform.SetParent(EnemyGOHolder.transform);
                TempEnemyGO.SetActive(true);
                TempEnemies[i] = TempEnemyGO;

                CurrentSpawnedEnemies.Add(TempEnemies[i]);
            }
        }
    }

    public void PauseAllEnemies()
    {
        // Sets DialogueOn on the scout and weapon controllers of every active enemy.
        // ResumeAllEnemies clears the same flags. Enemies spawned or activated between the two
        // calls are not paused.
        GameObject[] TempEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject Enemies in TempEnemies)
        {
            if (Enemies.GetComponent<EnemyScoutController>())
            {
                Enemies.GetComponent<EnemyScoutController>().DialogueOn = true;
            }
            if (Enemies.GetComponent<EnemyWeaponController>())
            {
                Enemies.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
        }
    }

    public void ResumeAllEnemies()
    {
        GameObject[] TempEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject Enemies in TempEnemies)
        {
            if (Enemies.GetComponent<EnemyScoutController>())
            {
                Enemies.GetComponent<EnemyScoutController>().DialogueOn = false;
            }
            if (Enemies.GetComponent<EnemyWeaponController>())
            {
                Enemies.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
        }
    }

    public void StartMiniGauntletMission()
    {
        StartMiniGauntlet = true;
        // Every active tagged enemy that has an ActionController is set to hunt the player. The
        // objective marker is set only when both indicator components are present.
        GameObject[] TempEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject Enemies in TempEnemies)
        {
            if (Enemies.GetComponent<ActionController>())
            {
                ActionController TempAction = Enemies.GetComponent<ActionController>();
                TempAction.HuntPlayer = true;
            }
            if (Enemies.GetComponent<OnScreenIndicator>() && Enemies.GetComponent<AddOffScreenIndicator>())
            {
                OnScreenIndicator TempOSI = Enemies.GetComponent<OnScreenIndicator>();
                AddOffScreenIndicator TempAOSI = Enemies.GetComponent<AddOffScreenIndicator>();
                TempOSI.isObjective = true;
                TempAOSI.isObjective = true;
            }
            
        }
    }

    public void StartPlanetKillMissionMonitoring()
    {
        PlanetKillMissionStarted = true;
        // Opens the mission with two scouts and one destroyer around the main cannon.
        SpawnPlanetKillEnemies(2, 1);
    }

    /// <summary>
    /// Both groups spawn around the cannon's position, which is valid even while the cannon is
    /// inactive. They use random offsets, make their own waypoints, hunt the player and report
    /// their deaths to the "EndWaveEnemyDeathCounter" block.
    /// </summary>
    public void SpawnPlanetKillEnemies(int NumberOfScouts, int NumberOfDestroyers)
    {
        SpawnEnemies(0, NumberOfScouts,  
            MainCannon.transform.position, 
            true, 
            true, 
            true, 
            "EndWaveEnemyDeathCounter");

        SpawnEnemies(1, NumberOfDestroyers,
            MainCannon.transform.position,
            true,
            true,
            true,
            "EndWaveEnemyDeathCounter");
    }

    public void RestartLevelCalled()
    {
        // Both flags are needed: EndingLevel starts the fade to black, and RestartingLevel makes
        // the fade end in a reload of this scene.
        RestartingLevel = true;
        EndingLevel = true;
    }
}
