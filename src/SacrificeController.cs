/*
 * Runs one mission scene from fade-in to the next scene load. Awake finds the player's components,
 * the flowchart, the object pool, audio and objective controllers and sets the screen to black,
 * and Start pushes this level's objective texts. Update fades the screen in; once FadeOutLevel
 * sets EndingLevel it fades to black and loads the loading screen, choosing the next scene by
 * whether the level is restarting, the player died or left bounds, or the mission succeeded. After
 * StartMonitoringSatComs, Update also waits for the sat coms to be in place, then turns on their
 * beams and runs a flowchart block. The spawn methods take enemies from the pool and set them up,
 * and the last three public methods act on every active object tagged Enemy.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SacrificeController : MonoBehaviour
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

    public int ThisLevelsMissionNumber;
    public int ThisEpisodeNumber = 2;
    public Image Fader;
    public float FadeInRate = 3;
    public float FadeOutRate = 1;

    AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    public GameObject EnemyGOHolder;

    /// <summary>
    /// Every enemy that SpawnEnemies sets up is appended here, and nothing in this class removes
    /// entries, so a pooled object that is reused can appear more than once.
    /// </summary>
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();

    PooledObjectController PooledObjectControl;
    /// <summary>
    /// Copied by index into the objective controller's descriptions in Start.
    /// </summary>
    public List<string> ObjectivesDescription = new List<string>();

    public Slider HackSlider;
    public Slider CockPitHackSlider;

    public bool RestartingLevel;
    /// <summary>
    /// These enemy fields are scratch state, overwritten for each enemy inside SpawnEnemies;
    /// outside that loop they hold the last enemy that was configured.
    /// </summary>
    GameObject Enemy;
    ActionController EnemyActionControl;
    EnemyScoutController EnemyMoveControl;
    AddOffScreenIndicator EnemyOffScreenInd;
    OnScreenIndicator EnemyOnScreenInd;
    EnemyHealthController EnemyHealth;
    EnemyWeaponController EnemyWeaponControl;

    /// <summary>
    /// Random starting points for enemies that warp in; SpawnEnemies picks one per enemy when
    /// WarpIn is set.
    /// </summary>
    public List<Transform> EnemyShipsWarpInStartPoints = new List<Transform>();

    [Space(20f)]
    [Header("Canvas Info")]
    [Space(10f)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;
    /// <summary>
    /// Used by SpawnEnemies as the random destination (WarpToPos) for enemies that warp in.
    /// </summary>
    public Transform[] SmallEnemyShipSpawnPos;

    [Space(10f)]
    [Header("Sat Coms Info")]
    [Space(10f)]
    public bool MonitorSatComPlacements;
    /// <summary>
    /// Rebuilt every frame while monitoring, by counting sat com movers from the start of the array
    /// that are in place, stopping at the first that is not.
    /// </summary>
    public int NumSatComsInPlace;
    public DevonSatComMovementController[] SatComMoveControllers;
    public DevonSatComFiringController[] SatComFireControllers;
    public Transform[] SatHackPoints;
    /// <summary>
    /// Name of the flowchart block run once enough sat coms are in place.
    /// </summary>
    public string SatAttackBlock;
    public Transform[] FinalWaveSpawnPos;
    /// <summary>
    /// Paired by index with FinalWaveSpawnPos, so it needs at least as many entries.
    /// </summary>
    public Transform[] DevonProtectPos;
    public GameObject Devon;

    private void Awake()
    {
        // Resets the time scale in case a previous scene left the game paused or slowed.
        Time.timeScale = 1;

        //----------------------POOLED OBJECT FIND------------------------
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        //----------------------FLOW CHART FIND------------------------
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        //----------------------PLAYER FIND AND CONTROLS------------------------
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();

        PlayerControl = Player.GetComponent<ShipMovement>();
        // The ship is told where to warp in and starts this scene in its warping state.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;

        //----------------------CANVAS INFO-----------------------------
        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        // The inspector value of ThisEpisodeNumber is replaced by the scene's build index, which
        // is what restarts and LastLevelFinished use.
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        //----------------------FADER INFO---------------------
        Fader.color = Color.black;
        EndingLevel = false;

        //----------------------AUDIO INFO---------------------  
        AudioControl = FindObjectOfType<AudioManager>();
        // If no audio manager is found, a new one is made from the prefab; the calls below go
        // through the static AudioManager.AudioControl rather than the local field.
        if (AudioControl == null)
        {
            AudioManagerGO = (GameObject)Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(17);


        //----------------------OBJECTIVE INFO------------------------
        if (ObjectiveControl == null)
        {
            // The objective controller is looked up only if none was already assigned.
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }
        // Both hack sliders start hidden.
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        RestartingLevel = false;
        // Writes each description into the same index of the objective controller's list, so that
        // list must hold at least as many entries as ObjectivesDescription.
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }
        ObjectiveControl.UpdateNewObjectiveDescriptions();
        // Sat com monitoring starts off and only begins when StartMonitoringSatComs is called.
        MonitorSatComPlacements = false;
        NumSatComsInPlace = 0;
    }

    // Update is called once per frame
    void Update()
    {
        //===================FADER===================================================
        if (EndingLevel == false && Fader.color != Color.clear)
        {
            // Lerp moves a fixed fraction of the remaining distance each frame; at 60 fps with
            // FadeInRate 3 the fraction is about 0.05, so alpha goes from 1 to roughly 0.95 on the
            // first frame.
            Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);

            if (Fader.color.a <= 0.5f)
            {
                // Once alpha is at or below half, the fade-in rate drops to 1 for the rest of the
                // fade, slowing the second half.
                FadeInRate = 1;
            }
            if (Fader.color.a < 0.05f)
            {
                // Lerp only approaches its target, so the color is snapped to clear below 0.05
                // alpha to end the fade.
                Fader.color = Color.clear;
            }
        }

        if (EndingLevel == true && Fader.color != Color.black)
        {
            Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);
            // The scene choice runs once the fade-out passes 0.95 alpha, not when it is fully
            // black.
            if (Fader.color.a > 0.95f)
            {

                //--------------reset Lives and cash and restart the miission or go to defeat screen-----------
                if (RestartingLevel == true)
                {
                    // A restart restores the inventory the player had at the start and reloads
                    // this same scene, by build index, through the loading screen.
                    PlayerInventoryControl.ReinstateInitialInventory();
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;

                    SceneManager.LoadScene("LoadingScreenScene");
                }

                //-------------------Player hasnt died or gone out of bounds------------
                if (RestartingLevel == false && PlayerHealthControl.isDead == false && PlayerControl.OOB == false)
                {
                    // Progress only moves forward: LastLevelFinished is raised to this scene's
                    // index, never lowered.
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }
                    PlayerInventoryControl.UpdateGameDataInventory();
                    // On success the inventory is saved to game data and scene 22 is queued for
                    // the loading screen.
                    GameData.GameManager.NextSceneForLoadingScene = 22;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                //------------------Player HAS died or gone out of bounds-------------------------
                if (RestartingLevel == false)
                {
                    // Death or going out of bounds restores the starting inventory and queues
                    // scene 3.
                    if (PlayerHealthControl.isDead == true || PlayerControl.OOB == true)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }
                // Forcing full black stops the fade-out branch from running again on the next
                // frame.
                Fader.color = Color.black;
            }
        }

        if (MonitorSatComPlacements)
        {
            NumSatComsInPlace = 0;
            // Because of the break, the count covers only sat coms in place from the start of the
            // array onward without a gap.
            for (int i = 0; i < SatComMoveControllers.Length; i++)
            {
                if (SatComMoveControllers[i].InPlace == true)
                {
                    NumSatComsInPlace += 1;
                }
                else
                {
                    break;
                }
            }

            // Four or more in place turns on every beam, runs SatAttackBlock once, and ends
            // monitoring so the block is not run again.
            if (NumSatComsInPlace >= 4)
            {
                //turn on Sat coms firing beam
                for (int j = 0; j < SatComFireControllers.Length; j++)
                {
                    if (SatComFireControllers[j].FireBeam == false)
                    {
                        SatComFireControllers[j].FireBeam = true;
                    }
                }

                ThisLevelFlowChart.ExecuteBlock(SatAttackBlock);
                MonitorSatComPlacements = false;
            }
        }
    }

    /// <summary>
    /// Called to begin the per-frame sat com check in Update.
    /// </summary>
    public void StartMonitoringSatComs()
    {
        MonitorSatComPlacements = true;
    }

    /// <summary>
    /// Triggers Update's fade to black and the scene choice that follows it.
    /// </summary>
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    /// <summary>
    /// Configures NumEnemies pooled enemies of one type; type 0 takes scouts and type 1 destroyers.
    /// Each flag is written to the enemy both ways, so a reused pooled object does not keep
    /// settings from an earlier spawn.
    /// </summary>
    public void SpawnEnemies(int NumEnemies, int EnemyType, Transform SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool isObjective, GameObject AITarget, bool HuntPlayer, string DeathBlockToCall, GameObject ProtectTarget, bool TargetOtherShips, bool OutOfHangar, bool WarpIn)
    {
        GameObject[] Enemies = new GameObject[NumEnemies];
        for (int i = 0; i < Enemies.Length; i++)
        {
            if (EnemyType == 0)
            {
                Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
            }
            else if (EnemyType == 1)
            {
                Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
            }
            else
            {
                // An invalid type returns at once, ending the whole batch; enemies spawned in
                // earlier passes stay active.
                Enemy = null;
                Debug.Log("Enemy Type Spawned Not Valid");
                return;
            }

            // If the pool returns null, that slot is skipped and left null in the local array.
            if (Enemy != null)
            {
                //Get Enemy Components
                EnemyActionControl = Enemy.GetComponent<ActionController>();
                EnemyMoveControl = Enemy.GetComponent<EnemyScoutController>();
                EnemyOffScreenInd = Enemy.GetComponent<AddOffScreenIndicator>();
                EnemyOnScreenInd = Enemy.GetComponent<OnScreenIndicator>();
                EnemyHealth = Enemy.GetComponent<EnemyHealthController>();
                EnemyWeaponControl = Enemy.GetComponent<EnemyWeaponController>();

                //Add a random range around sPawn location to spread out spawns
                if (AddRandomRangeToSpawnLocation)
                {
                    // Places the enemy on a sphere of radius 100 around the spawn point to spread
                    // out a group.
                    Enemy.transform.position = (SpawnLocation.position + (Random.onUnitSphere * 100f));
                }
                else
                {
                    Enemy.transform.position = SpawnLocation.position;
                }

                //Determine if AI Script will create their own patrol points
                if (EnemyCreateOwnWayPoints)
                {
                    EnemyActionControl.CreateOwnWayPoints = true;
                }
                else
                {
                    // Only a ship that already has the flag set gets it turned off.
                    if (EnemyActionControl.CreateOwnWayPoints == true)
                    {
                        EnemyActionControl.CreateOwnWayPoints = false;
                    }
                }

                //Set if is an objective or not
                if (isObjective)
                {
                    // Objective enemies get yellow indicators and others red, on whichever
                    // indicator components the enemy has.
                    if (EnemyOffScreenInd)
                    {
                        EnemyOffScreenInd.isObjective = true;
                        EnemyOffScreenInd.initialIndicatorColor = Color.yellow;
                    }

                    if (EnemyOnScreenInd)
                    {
                        EnemyOnScreenInd.isObjective = true;
                        EnemyOnScreenInd.IndicatorColor = Color.yellow;
                    }
                }
                if (!isObjective)
                {
                    if (EnemyOffScreenInd)
                    {
                        EnemyOffScreenInd.isObjective = false;
                        EnemyOffScreenInd.initialIndicatorColor = Color.red;
                    }

                    if (EnemyOnScreenInd)
                    {
                        EnemyOnScreenInd.isObjective = false;
                        EnemyOnScreenInd.IndicatorColor = Color.red;
                    }
                }

                //Set AI Target
                if (AITarget)
                {
                    EnemyActionControl.AITarget = AITarget;
                }
                else
                {
                    EnemyActionControl.AITarget = null;
                }

                //Set if will Hunt Player
                if (HuntPlayer)
                {
                    EnemyActionControl.HuntPlayer = true;
                }
                else
                {
                    EnemyActionControl.HuntPlayer = false;
                }

                //Set if will target other ships
                if (TargetOtherShips)
                {
                    EnemyActionControl.TargetOtherFighters = true;
                }
                else
                {
                    EnemyActionControl.TargetOtherFighters = false;
                }

                //Set the optional block to call on its death
                if(DeathBlockToCall != string.Empty)
                {
                    // Any name other than exactly string.Empty turns on the death callback for
                    // that block name.
                    EnemyHealth.CallBlockOnDeath = true;
                    EnemyHealth.BlockNameToCallOnDeath = DeathBlockToCall;
                }
                else
                {
                    EnemyHealth.CallBlockOnDeath = false;
                    EnemyHealth.BlockNameToCallOnDeath = string.Empty;
                }

                //Set optional OutOfHangar
                if(OutOfHangar)
                {
                    EnemyMoveControl.OutOfHangar = true;
                }
                else
                {
                    EnemyMoveControl.OutOfHangar = false; 
                }

                //ProtectTarget
                if (ProtectTarget)
                {
                    EnemyActionControl.ProtectTarget = ProtectTarget;
                }
                else
                {
                    EnemyActionControl.ProtectTarget = null;
                }


                //Warp in from a distance, or turn off an existing WarpIn script
                if (WarpIn)
                {
                    // The warp-in component is added on first use and re-enabled on later ones;
                    // either way the enemy is moved to a random warp start point, overriding the
                    // spawn position set above, and given speed 4000 and a random destination.
                    if (!Enemy.GetComponent<EnemyShipWarpInFromDistance>())
                    {
                        Enemy.AddComponent<EnemyShipWarpInFromDistance>();
                        Enemy.transform.position = EnemyShipsWarpInStartPoints[UnityEngine.Random.Range(0, EnemyShipsWarpInStartPoints.Count)].position;
                        EnemyMoveControl.InWarp = true;
                        Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpInSpeed = 4000f;
                        Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpToPos = SmallEnemyShipSpawnPos[UnityEngine.Random.Range(0, SmallEnemyShipSpawnPos.Length)];
                    }
                    else
                    {
                        Enemy.GetComponent<EnemyShipWarpInFromDistance>().enabled = true;
                        Enemy.transform.position = EnemyShipsWarpInStartPoints[UnityEngine.Random.Range(0, EnemyShipsWarpInStartPoints.Count)].position;
                        EnemyMoveControl.InWarp = true;
                        Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpInSpeed = 4000f;
                        Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpToPos = SmallEnemyShipSpawnPos[UnityEngine.Random.Range(0, SmallEnemyShipSpawnPos.Length)];
                    }
                    
                }
                // Without WarpIn, a warp-in component left from an earlier spawn is disabled and
                // the ship is taken out of warp.
                if(!WarpIn && Enemy.GetComponent<EnemyShipWarpInFromDistance>())
                {
                    Enemy.GetComponent<EnemyShipWarpInFromDistance>().enabled = false;
                    EnemyMoveControl.InWarp = false;
                }


                //Set this so ship will target capital ships
                EnemyActionControl.TargetCapitalShips = true;

                //End set------------------------------------------
                Enemy.SetActive(true);
                // The enemy is activated only after every setting is applied, then recorded in
                // CurrentSpawnedEnemies.
                Enemies[i] = Enemy;
                CurrentSpawnedEnemies.Add(Enemies[i]);
            }
        }
    }

    

    /// <summary>
    /// For each hack point, spawns the given number of enemies of one random type around it, each
    /// guarding that hack point as its protect target.
    /// </summary>
    public void SpawnEnemiesAtSatelittes(int NumEnmiesToSpawn)
    {
        for (int i = 0; i < SatHackPoints.Length; i++)
        {
            //Random Criteria
            int EnemyType = UnityEngine.Random.Range(0, 2);

            // Random.Range with int arguments excludes the upper bound, so the type is 0 or 1, a
            // scout or a destroyer.
            SpawnEnemies(NumEnmiesToSpawn, EnemyType, SatHackPoints[i], true, true, false,
                                            null, false, string.Empty,
                                            SatHackPoints[i].gameObject, false, false, false);
        }
    }

    /// <summary>
    /// Spawns one enemy of random type at each final wave position, guarding the DevonProtectPos
    /// entry with the same index.
    /// </summary>
    public void SpawnEnemiesToProtectDevon()
    {
        for (int i = 0; i < FinalWaveSpawnPos.Length; i++)
        {
            //Random Criteria
            int EnemyType = UnityEngine.Random.Range(0, 2);

            SpawnEnemies(1, EnemyType, FinalWaveSpawnPos[i], false, true, false,
                                            null, false, string.Empty,
                                            DevonProtectPos[i].gameObject, false, false, false);
        }
    }

    /// <summary>
    /// Deactivates every hack point object, which also stops them being used as spawn points by
    /// later calls.
    /// </summary>
    public void TurnOffHackPointsForSatellites()
    {
        for (int i = 0; i < SatHackPoints.Length; i++)
        {
            SatHackPoints[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finds only active objects tagged Enemy and marks each one that has a health controller as
    /// dead with zero hull; it does not deactivate them or clear CurrentSpawnedEnemies here.
    /// </summary>
    public void DestroyAllEnemies()
    {
        GameObject[] TheseEnemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject Enemy in TheseEnemies)
        {
            if (Enemy.GetComponent<EnemyHealthController>())
            {
                Enemy.GetComponent<EnemyHealthController>().HullHealth = 0;
                Enemy.GetComponent<EnemyHealthController>().isDead = true;
            }
        }
    }

    /// <summary>
    /// Sets DialogueOn on the movement, weapon and turret controllers of every active object tagged
    /// Enemy that has them.
    /// </summary>
    public void PauseAll()
    {
        GameObject[] TheseEnemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject Enemy in TheseEnemies)
        {
            if (Enemy.GetComponent<EnemyScoutController>())
            {
                Enemy.GetComponent<EnemyScoutController>().DialogueOn = true;
            }
            if (Enemy.GetComponent<EnemyWeaponController>())
            {
                Enemy.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
            if (Enemy.GetComponent<TurretWeaponController>())
            {
                Enemy.GetComponent<TurretWeaponController>().DialogueOn = true;
            }
        }
    }

    /// <summary>
    /// Reverses PauseAll by clearing DialogueOn on the same components; enemies spawned while
    /// paused are not affected by the earlier PauseAll.
    /// </summary>
    public void ResumeAll()
    {
        GameObject[] TheseEnemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject Enemy in TheseEnemies)
        {
            if (Enemy.GetComponent<EnemyScoutController>())
            {
                Enemy.GetComponent<EnemyScoutController>().DialogueOn = false;
            }
            if (Enemy.GetComponent<EnemyWeaponController>())
            {
                Enemy.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
            if (Enemy.GetComponent<TurretWeaponController>())
            {
                Enemy.GetComponent<TurretWeaponController>().DialogueOn = false;
            }
        }
    }
}
