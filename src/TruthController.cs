/*
 * Runs one gameplay level from arrival to exit. Awake wires the controller to the player's
 * components, puts the player into its warp-in state, blacks out the screen and makes sure an
 * audio manager exists. Start copies this level's objective text into the objective controller and
 * looks up the Fungus flowchart and the hammer ship's movement script. Update fades the screen in,
 * and once EndingLevel is set it fades out and sends the loading screen to the next scene, chosen
 * from the restart, death and out-of-bounds state. Public methods let other objects spawn pooled
 * enemies, tractor the hammer ship, pause or resume enemies and end the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static GameData;
using Fungus;

public class TruthController : MonoBehaviour 
{

    Flowchart ThisLevelFlowChart;

    public LevelBoundaryController LevelBoundaryControl;
    GameObject Player;
    InventoryController PlayerInventoryControl;
    PlayerHealth PlayerHealthControl;
    ShipMovement PlayerControl;
    PlayerWeaponController PlayerWeaponControl;
    PlayerWarpFuel PlayerFuelControl;
    public Transform PlayerWarpInStartPos;
    ObjectiveController ObjectiveControl;

    public bool EndingLevel;

    /// <summary>
    /// The inspector value is replaced in Awake by the active scene's build index, so that index is
    /// what gets recorded as finished and reloaded on restart.
    /// </summary>
    public int ThisEpisodeNumber = 2;
    /// <summary>
    /// On success Update raises GameData's NextLevelToShow to this value plus one, for example
    /// mission 4 makes it at least 5.
    /// </summary>
    public int ThisLevelsMissionNumber;

    public Image Fader;

    [Space(20)]
    [Header("Canvas Info")][Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

    /// <summary>
    /// Used as the Lerp factor per second in Update; fade-in drops FadeInRate to 1 once alpha
    /// reaches 0.5, so the inspector value only drives the first half of the fade.
    /// </summary>
    public float FadeInRate = 3f;
    public float FadeOutRate = 1f;

    AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    public GameObject EnemyGOHolder;

    /// <summary>
    /// Every enemy that SpawnEnemies activates is appended here; nothing in this class removes
    /// entries.
    /// </summary>
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();

    PooledObjectController PooledObjectControl;

    public List<string> ObjectivesDescription = new List<string>();

    [Space(20)]
    [Header("Objective One")][Space(10)]
    public List<GameObject> PowerCores = new List<GameObject>();

    [Space(20)]
    [Header("Objective Two")][Space(10)]
    public List<GameObject> ChargeRelays = new List<GameObject>();
    public List<GameObject> TractorPylons = new List<GameObject>();
    public Slider HackSlider;
    public Slider CockPitHackSlider;

    /// <summary>
    /// Reset to false in Start; if true when the fade-out completes, this scene is reloaded instead
    /// of leaving the level.
    /// </summary>
    public bool RestartingLevel;

    [Space(20)]
    [Header("Objective Three")][Space(10)]
    public GameObject HammerShip;
    public Transform HammerShipHoldPos;
    Enemy_HammerShip_Move_Controller HammerMoveControl;
    public bool HoldHammerShip;
    public LineRenderer TractorBeam;

    void Awake()
    {
        // timeScale carries over between scene loads, and at 0 the deltaTime-driven fades in
        // Update would never move.
        Time.timeScale = 1;

        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        // The player's ship is given this level's start point and flagged as warping in before its
        // first frame.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        // Get This Episode Number/Scene (ie Dossier Used)
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        // Set Screen Fader Black Initially
        Fader.color = Color.black;
        EndingLevel = false;

        // Audio Set up
        AudioControl = FindObjectOfType<AudioManager>();
        // The calls below go through the static AudioManager.AudioControl, so an instance has to
        // exist first; this branch creates one from the prefab when none is found.
        if (AudioControl == null){
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        // Call Audio Manager Function to Change to Gameplay Mix
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel (15);

        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        // Both hack sliders start hidden.
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
    }
  

    void Start()
    {
        RestartingLevel = false;
        // Update ObjectivesController (Update Tag)
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            // Writes by index, so ObjectiveControl.ObjectiveDescription must already hold at least
            // as many entries as ObjectivesDescription or this throws; with an empty list nothing
            // is copied but the descriptions are still refreshed.
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }
        ObjectiveControl.UpdateNewObjectiveDescriptions();

        // Set Flowchart Ref
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        // The tractor methods and the Update tractor check use HammerMoveControl, so they depend
        // on Start having run.
        HammerMoveControl = HammerShip.GetComponent<Enemy_HammerShip_Move_Controller>();
    }


    void Update()
    {
        // Fade In If ...
        if (EndingLevel == false && Fader.color != Color.clear)
        {
            // Lerp with t = deltaTime × rate moves a fraction of the remaining distance each
            // frame, for example at 60 fps and rate 3 alpha goes from 1 to 0.95 on the first
            // frame, so it only approaches clear and the 0.05 snap below is what ends the fade.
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


        // Fade Out If ...
        if (EndingLevel && Fader.color != Color.black)
        {
            Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);

            // Past 0.95 exactly one of the three branches below loads a scene: restart first, then
            // success when the player is neither dead nor out of bounds, otherwise failure.
            if (Fader.color.a > 0.95f)
            {
                if (RestartingLevel)
                {
                    PlayerInventoryControl.ReinstateInitialInventory();
                    // Restart discards inventory changes from this attempt and sends the loading
                    // screen back to this scene's build index.
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                if (!RestartingLevel && !PlayerHealthControl.isDead && !PlayerControl.OOB)
                {
                    // Progress values only ever go up, so replaying an earlier level leaves them
                    // alone, for example LastLevelFinished 5 with this index 4 stays 5.
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }
                    if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                    {
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }

                    // Only the success path saves the current inventory; the restart and failure
                    // paths call ReinstateInitialInventory instead.
                    PlayerInventoryControl.UpdateGameDataInventory();

                    GameData.GameManager.NextSceneForLoadingScene = 3;
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                if (!RestartingLevel)
                {
                    // Death or leaving the boundary restores the initial inventory and goes to
                    // build index 3 without recording progress.
                    if (PlayerHealthControl.isDead || PlayerControl.OOB)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }
                // Snapping to black makes the fade-out condition false next frame, so the scene
                // load is not requested again.
                Fader.color = Color.black;
            }
        }


        // While holding, each frame checks every pylon; the first one within 750 units triggers
        // the beam setup, and the activeInHierarchy check keeps the dialogue block and setup to
        // once until StopTractorHammerShip hides the beam.
        if (HoldHammerShip)
        {
            for (int i = 0; i < TractorPylons.Count; i++)
            {
                float TractorDistance = Vector3.Distance(TractorPylons[i].transform.position, HammerShip.transform.position);

                if (TractorDistance < 750f)
                {
                    if (!TractorBeam.gameObject.activeInHierarchy)
                    {
                        TractorBeam.SetPosition(0, Vector3.zero);
                        // The end point is set only when the beam turns on and is not updated
                        // while the ship moves.
                        TractorBeam.SetPosition(1, HammerShip.transform.position);

                        ThisLevelFlowChart.ExecuteBlock("HoldHammerDialogue");

                        HammerMoveControl.Tractored = true;

                        TractorBeam.gameObject.SetActive(true);
                    }
                }

            }
        }


	}



    /// <summary>
    /// Pulls up to NumEnemies enemies from the pool, type 0 giving scouts and any other value
    /// destroyers, and overwrites every setting on each one, since a pooled object keeps whatever
    /// its previous spawn left. A null from the pool skips that slot, so fewer enemies than
    /// requested can appear. An empty DeathBlockToCall turns off the death block.
    /// </summary>
    public void SpawnEnemies(int NumEnemies, int EnemyType, Transform SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool isObjective, GameObject AITarget, bool HuntPlayer, string DeathBlockToCall, GameObject ProtectTarget)
    {
        /*EnemyType values:
         * 0 = Scout
		 * 1 = Destroyer
        */

        GameObject[] SpawnedEnemy = new GameObject[NumEnemies]; // Array of type GameObject with number of elements at int NumEnemies

        for (int i = 0; i < SpawnedEnemy.Length; i++)
        {
            GameObject Enemy;

            if (EnemyType == 0)
            {
                Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
            }
            else
            {
                Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
            }


            // Check for Valid Reference
            if (Enemy != null)
            {
                // Get Refs
                ActionController pooledActionControl = Enemy.GetComponent<ActionController>();
                AddOffScreenIndicator pooledAddIndicatorScript = Enemy.GetComponent<AddOffScreenIndicator>();
                OnScreenIndicator pooledOnIndicatorScript = Enemy.GetComponent<OnScreenIndicator>();
                EnemyHealthController pooledHealthControl = Enemy.GetComponent<EnemyHealthController>();

                // Select Spawn Point and Spawn New Enemy from Pool
                if (AddRandomRangeToSpawnLocation)
                {
                    // onUnitSphere has length 1, so the enemy lands exactly 50 units from the
                    // spawn point in a random direction.
                    Enemy.transform.position = SpawnLocation.position + (Random.onUnitSphere * 50f);
                }
                else
                {
                    Enemy.transform.position = SpawnLocation.position;
                }


                if (EnemyCreateOwnWayPoints)
                {
                    pooledActionControl.CreateOwnWayPoints = true;
                }

                // Cleared explicitly because a reused enemy may still carry true from an earlier
                // spawn.
                if (!EnemyCreateOwnWayPoints)
                {
                    if (pooledActionControl.CreateOwnWayPoints)
                    {
                        pooledActionControl.CreateOwnWayPoints = false;
                    }
                }


                if (isObjective)
                {
                    if (pooledAddIndicatorScript)
                    {
                        pooledAddIndicatorScript.isObjective = true;
                    }

                    if (pooledOnIndicatorScript)
                    {
                        pooledOnIndicatorScript.isObjective = true;
                    }
                }
                if (!isObjective)
                {
                    if (pooledAddIndicatorScript)
                    {
                        pooledAddIndicatorScript.isObjective = false;
                    }

                    if (pooledOnIndicatorScript)
                    {
                        pooledOnIndicatorScript.isObjective = false;
                    }
                }


                if (AITarget)
                {
                    pooledActionControl.AITarget = AITarget;
                }
                else
                {
                    pooledActionControl.AITarget = null;
                }


                if (HuntPlayer)
                {
                    pooledActionControl.HuntPlayer = true;
                }
                else
                {
                    pooledActionControl.HuntPlayer = false;
                }


                if (DeathBlockToCall != string.Empty)
                {
                    pooledHealthControl.CallBlockOnDeath = true;
                    pooledHealthControl.BlockNameToCallOnDeath = DeathBlockToCall;
                }
                else
                {
                    pooledHealthControl.CallBlockOnDeath = false;
                    pooledHealthControl.BlockNameToCallOnDeath = null;
                }


                if (ProtectTarget)
                {
                    pooledActionControl.ProtectTarget = ProtectTarget;
                }
                else
                {
                    pooledActionControl.ProtectTarget = null;
                }


                // Activated only after all settings are written, so the enemy is fully configured
                // by the time it becomes active.
                Enemy.SetActive(true);

                SpawnedEnemy[i] = Enemy;

                CurrentSpawnedEnemies.Add(SpawnedEnemy[i]);
            }
        } 
    }


    public void AttackPowerCore(GameObject WaveAITarget, Transform WaveSpawnLocation, int NumEnemiesToAttack)
    {
        // Sends a wave of scouts at the given target with random spread, their own waypoints and
        // objective markers, not hunting the player, each calling the PowerCoreEnemyKillCount
        // block when it dies.
        SpawnEnemies(NumEnemiesToAttack, 0, WaveSpawnLocation, true, true, true, WaveAITarget, false, "PowerCoreEnemyKillCount", null);
    }


    /// <summary>
    /// The hammer ship is routed to the hold position; the beam itself only appears later, when
    /// Update finds it within 750 units of a pylon.
    /// </summary>
    public void StartTractorHammerShip()
    {
        HoldHammerShip = true;
        HammerMoveControl.WaypointDestination = HammerShipHoldPos;
    }

    /// <summary>
    /// Undoes StartTractorHammerShip and the beam setup from Update, so a later start can trigger
    /// the dialogue block again.
    /// </summary>
    public void StopTractorHammerShip()
    {
        HoldHammerShip = false;
        if (TractorBeam.gameObject.activeInHierarchy)
        {
            TractorBeam.gameObject.SetActive(false);
        }

        if (HammerMoveControl.Tractored)
        {
            HammerMoveControl.Tractored = false;
        }
    }


    /// <summary>
    /// Only sets the flag; Update performs the fade, and the destination is decided by the restart,
    /// death and out-of-bounds state at the moment the fade finishes.
    /// </summary>
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }


    /// <summary>
    /// FindGameObjectsWithTag returns only active objects, so enemies spawned or activated after
    /// this call are not flagged; ResumeAll clears the same three components.
    /// </summary>
    public void PauseAll()
    {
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

            if (CurrentEnemy.GetComponent<TurretWeaponController>())
            {
                CurrentEnemy.GetComponent<TurretWeaponController>().DialogueOn = true;
            }
        }
    }

    public void ResumeAll()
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

            if (CurrentEnemy.GetComponent<TurretWeaponController>())
            {
                CurrentEnemy.GetComponent<TurretWeaponController>().DialogueOn = false;
            }
        }

    }

    /// <summary>
    /// Deactivates every active Enemy-tagged object that has an EnemyHealthController, whatever its
    /// type; the entries stay in CurrentSpawnedEnemies.
    /// </summary>
    public void RemoveEndlessDronesFromField()
    {
        GameObject[] CurrentEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject CurrentEnemy in CurrentEnemies)
        {
            if (CurrentEnemy.GetComponent<EnemyHealthController>())
            {
                CurrentEnemy.gameObject.SetActive(false);
            }
        }
    }
}
