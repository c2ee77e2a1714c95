//This Script handles all aspects of the DataThieves mission

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Fungus;
using static GameData;

/// <summary>
/// MonoBehaviour that runs one mission scene. Awake and Start wire up scene objects and reset
/// flags. Update drives the screen fade, the scene exit and the polling of each objective. The
/// public methods start objectives, spawn enemies and end the level, and they set the flags that
/// Update checks.
/// </summary>
public class DataThievesMissionController : MonoBehaviour {

#region General Mission Vars

    /// <summary>
    /// Overwritten in Awake with the active scene's build index. That value is reloaded on restart
    /// and recorded as the last finished level.
    /// </summary>
    public int ThisEpisodeNumber = 1; 
    Flowchart ThisLevelFlowChart;
    LevelBoundaryController LevelBoundaryControl;
    GameObject Player;
    InventoryController PlayerInventoryControl;
    PlayerHealth PlayerHealthControl;
    ShipMovement PlayerControl;
    PlayerWeaponController PlayerWeaponControl;
    PlayerWarpFuel PlayerFuelControl;
    public Transform PlayerWarpInStartPos;
    public GameObject LevelBoundary;
    ObjectiveController ObjectiveControl;
    SolarSystemNavigation SolarSystemNavigationControl;
    public bool EndingLevel;
    public string NextLevel;
    public int ThisLevelsMissionNumber;
    public Image CanvasFader;
    public float FadeInRate = 3.0f;
    public float FadeOutRate = 1.0f;
    AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;
    public GameObject EnemyGOHolder;
    /// <summary>
    /// Holds only the most recent SpawnEnemies batch, because each call clears it first.
    /// EnemiesActiveCheck therefore judges transport, tertiary and wave completion by whichever
    /// spawn came last.
    /// </summary>
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();
	public List<string> ObjectivesDescription = new List<string>();
    PooledObjectController PooledObjectControl;
    public float PlayerDistance;
    /// <summary>
    /// Any inspector value is replaced in Start by the LineRenderer on the object tagged
    /// PlayerHackPE.
    /// </summary>
    public LineRenderer HackBeam;

#endregion General Mission Vars

#region UI References

    [Space(20), Header("UI References"), Space(10)]
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public Text HackSliderText;
    public Text CockPitHackSliderText;
    public AudioSource HackSliderAS;

    [Space(10), Space(20), Header("Canvas Info"), Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;
    
    [Space(20), Header("Transport Ship Objective Info"), Space(10)]
    public GameObject TransportShip;
    public float TransportShipSpeed;
    /// <summary>
    /// Captured when TransportShipLeaveArea is called, so the 10000-unit exit distance is measured
    /// from where the ship began leaving.
    /// </summary>
    Vector3 TransportShipInitialPosition;
    public GameObject TransportShipEnemyWayPoints;
    public bool SecondaryObjectiveStarted;
    public string SecondaryObjectiveFinsihedBlock;
    public bool TransportShipExitScene;
    public bool TransportShipDeath;

    [Space(20), Header("Distressed RAEDEN Ship Objective Info"), Space(10)]
    public GameObject DistressedRaedenScoutShip;
    public GameObject DistressedAreaEnemyWayPoints;
    public bool TertiaryObjectiveStarted;
    public bool TertiaryMissionCanHack = true;
    public bool DistressedRaedenHacked;
    public string TertiaryObjectiveFinishedBlock;
    public string DistressedShipHackedBlock;
    public float RaedenShipExplosionSize = 20f;
    GameObject ShipExplosion;
    ParticleSystem ShipExplosionPS;
    AudioSource ShipExplosionAS;
    ExplosionsParticleSystemScaler ExplosionScaler;

    [Space(20), Header("Clear Enemies Objective Info"), Space(10)]
    public bool MonitorEnemiesActive;
    /// <summary>
    /// Snapshot taken by ClearEnemiesObjectivesStatus. Enemies spawned after that call are not in
    /// it and do not block the clear objective.
    /// </summary>
    public List<GameObject> ActiveEnemies = new List<GameObject>();

    [Space(20), Header("Enemy Wave Triggered Info"), Space(10)]
    public bool CanStartEnemyWaveSpawnEvents;
    public bool EnemyWaveTriggered;
    public GameObject[] EnemyWaveTriggers;
    public GameObject EnemyWaveWayPoints;
    public bool RestartingLevel;

#endregion UI References

    private void Awake()
    {
        // timeScale persists across scene loads, so it is forced back to normal time whatever the
        // previous scene left it at.
        Time.timeScale = 1.0f;
        Player = GameObject.FindGameObjectWithTag("Player");
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        // The player ship receives this mission's warp-in point and starts in its warping state
        // before its own Start runs.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;
        SolarSystemNavigationControl = FindObjectOfType<SolarSystemNavigation>();
        EndingLevel = SolarSystemNavigationControl.EndingLevel;
        // The fader starts fully black, and Update's fade-in clears it once EndingLevel is false.
        CanvasFader.color = Color.black;
        EndingLevel = false;

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        // The build index is used because the restart branch in Update passes this number to the
        // loading scene as the scene to load.
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        //Start The AudioManager
        AudioControl = FindObjectOfType<AudioManager>();
        // An AudioManager found in the scene is reused; a new one is instantiated from the prefab
        // only when none exists.
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
            AudioControl = AudioManagerGO.GetComponent<AudioManager>();
        }

        //If we dont have ref to the Objective Controller, Go and find it in the scene
        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        // Both hack sliders stay hidden until PlayTertiaryMission finds the player within range of
        // the distressed ship.
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
        AudioManager.AudioControl.MainMenuActive = false;
    }

    // Use this for initialization
    void Start()
    {
        AudioManager.AudioControl.LoadedNewLevel(3);
        // Each description is upper-cased and copied by index.
        // ObjectiveControl.ObjectiveDescription must have at least as many entries as
        // ObjectivesDescription, or the copy throws.
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            ObjectivesDescription[i] = ObjectivesDescription[i].ToUpper();
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }
        ObjectiveControl.UpdateNewObjectiveDescriptions();
        RestartingLevel = false;
        MonitorEnemiesActive = false;
        SecondaryObjectiveStarted = false;
        DistressedRaedenHacked = false;
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();
        TransportShipEnemyWayPoints.SetActive(false);
        TransportShipExitScene = false;
        // Speed starts at zero so the exit acceleration in Update builds up from rest.
        TransportShipSpeed = 0f;
        TertiaryMissionCanHack = true;
        EnemyWaveTriggered = false;
        CanStartEnemyWaveSpawnEvents = false;
        EnemyWaveWayPoints.SetActive(false);
        TransportShipDeath = false;

        // At least one object tagged ShipExplosionEffect must exist, since one is picked at random
        // by index. ExplodeDistressedRaedenShip relies on the components cached here, so it must
        // run after Start.
        if (ShipExplosion == null)
        {
            GameObject[] ShipExplosions = GameObject.FindGameObjectsWithTag("ShipExplosionEffect");
            ShipExplosion = ShipExplosions[Random.Range(0, ShipExplosions.Length)];
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();
            ExplosionScaler = ShipExplosion.GetComponent<ExplosionsParticleSystemScaler>();
        }

        HackBeam = GameObject.FindGameObjectWithTag("PlayerHackPE").GetComponent<LineRenderer>();
    }
    
    

    // Update is called once per frame
    void Update()
    {
        #region Mission Level Transition Controls

            // Color.Lerp closes a fixed fraction of the remaining gap each frame, so alpha decays
            // geometrically. At 60 fps with FadeInRate 3 the step is 0.05: alpha goes 1 to 0.95 to
            // 0.9025, and after about 59 frames drops below 0.05, where it snaps to clear so the
            // comparison can become equal.
            if (!EndingLevel && CanvasFader.color != Color.clear)
            {
                CanvasFader.color = Color.Lerp(CanvasFader.color, Color.clear, Time.deltaTime * FadeInRate);
                Color tmpCanvasFader = CanvasFader.color;
                if (tmpCanvasFader.a < 0.05f)
                {
                    CanvasFader.color = Color.clear;
                }
            }

            // This is the fade out, started by FadeOutLevel or RestartLevelCalled. At 60 fps with
            // FadeOutRate 1 the step is about 0.0167, so alpha passes 0.95 after roughly 178
            // frames.
            if (EndingLevel && CanvasFader.color != Color.black)
            {
                CanvasFader.color = Color.Lerp(CanvasFader.color, Color.black, Time.deltaTime * FadeOutRate);
                // Once nearly black, exactly one exit path runs: restart, completion or fail.
                // Completion and fail are told apart by the player's death flag and the boundary's
                // out-of-bounds flag.
                if (CanvasFader.color.a > 0.95f)
                {
                    //If the player has pressed R to re do the level
                    if (RestartingLevel)
                    {
                        // A restart discards inventory changes made during this attempt and
                        // reloads this same scene through the loading screen.
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }

                    //Is this a level completion
                    if (!RestartingLevel && !PlayerHealthControl.isDead && !LevelBoundaryControl.PlayerOOBFail)
                    {
                        // Progress only ever rises. Replaying an earlier mission keeps
                        // LastLevelFinished and NextLevelToShow at their higher values; for
                        // example, mission 4 sets NextLevelToShow to 5 only if it was below 5.
                        if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                        {
                            GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                        }
                        if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                        {
                            GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                        }

                        // On success the inventory gathered in the level is written to GameData,
                        // whereas restart and fail reinstate the initial inventory.
                        PlayerInventoryControl.UpdateGameDataInventory();

                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }

                    //or a level fail
                    if (!RestartingLevel)
                    {
                        if (PlayerHealthControl.isDead || LevelBoundaryControl.PlayerOOBFail)
                        {
                            PlayerInventoryControl.ReinstateInitialInventory();

                            GameData.GameManager.NextSceneForLoadingScene = 3;
                            SceneManager.LoadScene("LoadingScreenScene");
                        }
                    }
                    // Snapping to black makes the condition on the fade-out branch false, so the
                    // exit logic does not run again on later frames while the scene load is
                    // pending.
                    CanvasFader.color = Color.black;
                }
            }

        #endregion Mission Level Transition Controls

        #region Events

            #region Transport Ship Objective
            // The transport defence objective finishes once no enemy from the latest spawn batch
            // is active. The flowchart block then runs and the enemy waypoints are switched off.
            if (SecondaryObjectiveStarted)
            {
                EnemiesActiveCheck();
                if (!EnemiesActiveCheck())
                {
                    ThisLevelFlowChart.ExecuteBlock(SecondaryObjectiveFinsihedBlock);
                    TransportShipEnemyWayPoints.SetActive(false);
                    SecondaryObjectiveStarted = false;
                }
            }

            // Exit speed grows by one unit per second of elapsed time.
            if (TransportShipExitScene)
            {
                //Make Ship Leave the area by flying off, speeding the TransportShip up over time
                TransportShipSpeed += Time.deltaTime;
                // The forward vector is in world space, so it is applied in world space.
                TransportShip.transform.Translate(TransportShip.transform.forward * Mathf.MoveTowards(TransportShipSpeed, 100, TransportShipSpeed), Space.World);

                //Scale the TransportShip Particle Systems with its speed
                ParticleSystem[] TransportShipParticleSystems = TransportShip.GetComponentsInChildren<ParticleSystem>();
                // Exhaust particle size follows speed but is clamped to 0..20; at speed 35 the
                // start size is 20.
                foreach (ParticleSystem ps in TransportShipParticleSystems)
                {
                    var main = ps.main;
                    main.startSize = TransportShipSpeed;
                    main.startSize = Mathf.Clamp(main.startSize.constant, 0, 20);
                }

                float distToTransportShip = Vector3.Distance(TransportShipInitialPosition, TransportShip.transform.position);

                // At 10000 units from where it began leaving, the ship is disabled and the exit
                // movement stops.
                if (distToTransportShip > 10000f)
                {
                    TransportShip.SetActive(false);
                    TransportShipExitScene = false;
                }
            }
            #endregion Secondary Objective

            #region Tertiary Mission
            // PlayTertiaryMission runs every frame while this objective is active. Completion is
            // only checked after CallDistressedRaedenHacked has set DistressedRaedenHacked.
            if (TertiaryObjectiveStarted)
            {
                PlayTertiaryMission();
                //Tertiary mission has been hacked
                if (DistressedRaedenHacked)
                {
                    EnemiesActiveCheck();
                    if (!EnemiesActiveCheck())
                    {
                        ThisLevelFlowChart.ExecuteBlock(TertiaryObjectiveFinishedBlock);
                        DistressedAreaEnemyWayPoints.SetActive(false);
                        DistressedRaedenHacked = false;
                        TertiaryObjectiveStarted = false;
                    }
                }
            }
            #endregion Tertiary Mission

            #region Enemy Wave Triggered Spawns
            // A triggered wave ends when its spawned enemies are all inactive. The triggers are
            // then turned back on so the next wave can start.
            if (EnemyWaveTriggered)
            {
                //Check if all enemies in thiswave are dead
                EnemiesActiveCheck();
                if (!EnemiesActiveCheck())
                {
                    ChangeEnemyWaveTriggersState(true);
                    EnemyWaveTriggered = false;
                }
            }
            #endregion Enemy Wave Triggered Spawns

            #region Clear Enemies Objective
            // Completing the clear objective ticks the objective toggle at index 2, so
            // ObjectiveStatus must have at least three entries.
            if (MonitorEnemiesActive)
            {
                CheckIfAllEnemiesCleared();
                if (CheckIfAllEnemiesCleared())
                {
                    ObjectiveControl.ObjectiveStatus[2].isOn = true;
                    MonitorEnemiesActive = false;
                }
            }
            #endregion Clear Enemies Objective


        #endregion Events
    }

    /// <summary>
    /// Shows or hides every wave trigger. Update uses it to re-arm the triggers after a wave is
    /// cleared.
    /// </summary>
    public void ChangeEnemyWaveTriggersState(bool On)
    {
        for (int i = 0; i < EnemyWaveTriggers.Length; i++)
        {
            EnemyWaveTriggers[i].SetActive(On);
        }
    }

    //Pass in the Num of Enemies we want to spawn; SpawnLocation the location to spawn them; Add random location or just spawn from Spawn Location.
    public void SpawnEnemies(int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, GameObject AITarget)
    {
        // Clearing the list drops tracking of any earlier batch, even if those enemies are still
        // alive.
        CurrentSpawnedEnemies.Clear();//Clear out the List
        GameObject[] tmpEnemys = new GameObject[NumEnemies];        
        //Grab Enemies from the PooledObject Enemy List
        for (int i = 0; i < tmpEnemys.Length; i++)
        {
            // The pool may return null. Those slots are skipped, so fewer than NumEnemies enemies
            // can spawn and tmpEnemys keeps null entries.
            GameObject tmpEmpty = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
            if (tmpEmpty != null)
            {
                if (AddRandomRangeToSpawnLocation)
                {
                    // The random offset lies anywhere inside a sphere of radius 500 around
                    // SpawnLocation.
                    tmpEmpty.transform.position = SpawnLocation + Random.insideUnitSphere * 500;
                }
                else
                {
                    tmpEmpty.transform.position = SpawnLocation;
                }
                // Pooled enemies keep state from earlier use, so the waypoint flag, target and
                // death callback are reset on every spawn. The flag is only written false when it
                // was true.
                if (EnemyCreateOwnWayPoints)
                {
                    tmpEmpty.GetComponent<ActionController>().CreateOwnWayPoints = true;
                }
                else if (tmpEmpty.GetComponent<ActionController>().CreateOwnWayPoints)
                {
                    tmpEmpty.GetComponent<ActionController>().CreateOwnWayPoints = false;
                }
                if (AITarget == null)
                {
                    tmpEmpty.GetComponent<ActionController>().AITarget = null;
                    tmpEmpty.GetComponent<EnemyWeaponController>().AITarget = null;
                }
                else
                {
                    tmpEmpty.GetComponent<ActionController>().AITarget = AITarget;
                    tmpEmpty.GetComponent<EnemyWeaponController>().AITarget = AITarget;
                }
                
                // This clears any flowchart block a reused enemy was set to call on death.
                tmpEmpty.GetComponent<EnemyHealthController>().CallBlockOnDeath = false;
                tmpEmpty.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath = string.Empty;
                tmpEmpty.SetActive(true);
                tmpEnemys[i] = tmpEmpty;
                CurrentSpawnedEnemies.Add(tmpEnemys[i]);
            }
        } 
    }

    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    #region Objective Call Functions

    #region Transport Ship Objective
    /// <summary>
    /// Exhaust particles start at size zero, so the ship shows no trail until
    /// TransportShipLeaveArea makes Update scale them with speed.
    /// </summary>
    public void StartTransportSaveObjective(int NumOfEnemies)
    {
        TransportShip.SetActive(true);
        ParticleSystem[] TransportShipParticleSystems = TransportShip.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in TransportShipParticleSystems)
        {
            var main = ps.main;
            main.startSize = 0;
        }
        TransportShipEnemyWayPoints.SetActive(true);
        SpawnEnemies(NumOfEnemies, TransportShip.transform.position, true, false, TransportShip);

        for (int i = 0; i < CurrentSpawnedEnemies.Count; i++)
        {
            CurrentSpawnedEnemies[i].GetComponent<ActionController>().AITarget = TransportShip;
            CurrentSpawnedEnemies[i].GetComponent<EnemyWeaponController>().AITarget = TransportShip;
        }

        SecondaryObjectiveStarted = true;        
    }

    /// <summary>
    /// This starts the exit sequence in Update, clears the death flag and records the exit starting
    /// point.
    /// </summary>
    public void TransportShipLeaveArea()
    {
        TransportShipExitScene = true;
        TransportShip.GetComponent<AddOffScreenIndicator>().RemoveOffScreenIndicator();
        TransportShipDeath = false;
        TransportShipInitialPosition = TransportShip.transform.position;
    }

    public void TransportShipMissionFail()
    {
        TransportShipDeath = true;
    }
    #endregion Transport Ship Objective

    #region Distressed Raeden Objective
    public void StartDistressedRaedenObjective()
    {
        DistressedRaedenScoutShip.SetActive(true);
        DistressedAreaEnemyWayPoints.SetActive(true);        
        TertiaryObjectiveStarted = true;        
    }

    /// <summary>
    /// Returns true as soon as any enemy in the latest spawn batch is active. An empty batch
    /// returns false, so an objective waiting on it completes on the next Update.
    /// </summary>
    public bool EnemiesActiveCheck()
    {
        bool AllEnemiesActive = false;
        foreach (GameObject Enemy in CurrentSpawnedEnemies)
        {
            if (Enemy.activeInHierarchy)
            {
                AllEnemiesActive = true;
                break;
            }
        }
        return AllEnemiesActive;
    }

    /// <summary>
    /// This must be called every frame. Hack progress builds only while the player stays within 100
    /// units and the hack has not already finished; moving out of range hides the UI and resets
    /// progress to zero.
    /// </summary>
    public void PlayTertiaryMission()
    {
        PlayerDistance = Vector3.Distance(Player.transform.position, DistressedRaedenScoutShip.transform.position);

        if (PlayerDistance <= 100 && TertiaryMissionCanHack) {

            if (!HackSlider.gameObject.activeInHierarchy) {
                HackSlider.gameObject.SetActive(true);
            }
            if (!CockPitHackSlider.gameObject.activeInHierarchy)
            {
                CockPitHackSlider.gameObject.SetActive(true);
            }

            if (!HackBeam.enabled) {
                HackBeam.enabled = true;
            }

            // The beam object is rotated toward this controller's transform. Its line runs from
            // the beam's own position to the distressed ship.
            HackBeam.transform.LookAt(transform.position);
            HackBeam.SetPosition(0, HackBeam.transform.position);
            HackBeam.SetPosition(1, DistressedRaedenScoutShip.transform.position);
                       
            // Each slider gains one sixth of a unit per second, so with a maxValue of 1 the hack
            // takes six seconds in range.
            HackSlider.value += Time.deltaTime / 6f;
            CockPitHackSlider.value += Time.deltaTime / 6f;

            if (!HackSliderAS.isPlaying) {
                HackSliderAS.Play();
            }

            // Reaching either slider's maximum runs the hacked block once. Setting
            // TertiaryMissionCanHack false sends later frames to the else branch, which keeps the
            // UI hidden.
            if(HackSlider.value >= HackSlider.maxValue || CockPitHackSlider.value >= CockPitHackSlider.maxValue)
            {
                ThisLevelFlowChart.ExecuteBlock(DistressedShipHackedBlock);
                HackSlider.gameObject.SetActive(false);
                CockPitHackSlider.gameObject.SetActive(false);
                HackSliderAS.Stop();
                HackBeam.enabled = false;
                
                HackSlider.value = 0f;
                CockPitHackSlider.value = 0f;
                TertiaryMissionCanHack = false;
            }
        }
        else
        {
            HackSlider.gameObject.SetActive(false);
            CockPitHackSlider.gameObject.SetActive(false);
            HackSliderAS.Stop();
            HackBeam.enabled = false;

            HackSlider.value = 0f;
            CockPitHackSlider.value = 0f;
        }
    }

    public void CallDistressedRaedenHacked()
    {
        DistressedRaedenHacked = true;
    }

    /// <summary>
    /// Moves the explosion picked in Start to the distressed ship, scales and plays it, then hides
    /// the ship.
    /// </summary>
    public void ExplodeDistressedRaedenShip()
    {
        ShipExplosion.transform.position = DistressedRaedenScoutShip.transform.position;
        ExplosionScaler.AdjustScale(RaedenShipExplosionSize);
        ShipExplosionPS.Play();
        ShipExplosionAS.Play();
        DistressedRaedenScoutShip.SetActive(false);
    }
    #endregion Distressed Raeden Objective

    #region Enemy Environment Wave Spawns
    /// <summary>
    /// Arms wave spawning. NewEnemyWaveFromTrigger ignores requests until this has been called.
    /// </summary>
    public void AllowEnemyEnvironmentSpawnEvents()
    {
        CanStartEnemyWaveSpawnEvents = true;
        for (int i = 0; i < EnemyWaveTriggers.Length; i++)
        {            
            EnemyWaveTriggers[i].SetActive(true);
        }
    }

    public void DeactivateAllEnemyWaveTriggerGameObjects()
    {
        CanStartEnemyWaveSpawnEvents = false;
        for (int i = 0; i < EnemyWaveTriggers.Length; i++)
        {
            EnemyWaveTriggers[i].SetActive(false);
        }
    }

    /// <summary>
    /// Only one wave runs at a time: spawning disables all triggers, and Update re-enables them
    /// when this wave's enemies are gone. The spawned enemies create their own waypoints and get no
    /// AI target.
    /// </summary>
    public void NewEnemyWaveFromTrigger(int NumEnemies, Vector3 WaveSpawnPos)
    {
        if (CanStartEnemyWaveSpawnEvents)
        {
            // The waypoint holder's local position is set from the player's world position.
            EnemyWaveWayPoints.transform.localPosition = Player.transform.position;
            SpawnEnemies(NumEnemies, WaveSpawnPos, true, true, null);
            EnemyWaveTriggered = true;
            for (int i = 0; i < EnemyWaveTriggers.Length; i++)
            {
                EnemyWaveTriggers[i].SetActive(false);
            }
        }
    }
    #endregion Enemy Environment Wave Spawns

    #region Clear Enemies Objective

    /// <summary>
    /// Snapshots the Enemy-tagged objects present now; FindGameObjectsWithTag returns only active
    /// ones. It also disables the wave triggers so no new waves join during the clear objective.
    /// </summary>
    public void ClearEnemiesObjectivesStatus()
    {
        ActiveEnemies.Clear();
        for (int i = 0; i < EnemyWaveTriggers.Length; i++)
        {
            EnemyWaveTriggers[i].SetActive(false);
        }
        GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject Enemy in Enemies)
        {
            ActiveEnemies.Add(Enemy);
        }
        MonitorEnemiesActive = true;
    }

    /// <summary>
    /// Returns true when no snapshotted enemy is active. An empty snapshot counts as cleared, so
    /// the objective completes at once.
    /// </summary>
    public bool CheckIfAllEnemiesCleared()
    {
        bool _EnemiesAllCleared = true;

        foreach (GameObject TmpEnemy in ActiveEnemies)
        {
            if (TmpEnemy.activeInHierarchy)
            {
                _EnemiesAllCleared = false;
                break;
            }
        }
        return _EnemiesAllCleared;
    }

    /// <summary>
    /// Flags every Enemy-tagged object that has the listed components so they hold still during
    /// dialogue. The component presence checks let mixed enemy types share the tag.
    /// </summary>
    public void PauseAllEnemies()
    {
        GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject Enemy in Enemies)
        {
            if (Enemy.GetComponent<EnemyScoutController>())
            {
                Enemy.GetComponent<EnemyScoutController>().DialogueOn = true;
            }
            if (Enemy.GetComponent<EnemyWeaponController>())
            {
                Enemy.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
            if (Enemy.GetComponent<CloakBombController>())
            {
                Enemy.GetComponent<CloakBombController>().PauseBomb = true;
            }
        }
    }

    /// <summary>
    /// Mirrors PauseAllEnemies, but it re-finds enemies by tag, so only enemies active now are
    /// resumed.
    /// </summary>
    public void ResumeAllEnemies()
    {
        GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject Enemy in Enemies)
        {
            if (Enemy.GetComponent<EnemyScoutController>())
            {
                Enemy.GetComponent<EnemyScoutController>().DialogueOn = false;
            }
            if (Enemy.GetComponent<EnemyWeaponController>())
            {
                Enemy.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
            if (Enemy.GetComponent<CloakBombController>())
            {
                Enemy.GetComponent<CloakBombController>().PauseBomb = false;
            }
        }
    }

    //Player died or Pressed R to Retry some point in the level
    public void RestartLevelCalled()
    {
        // Setting both flags starts the fade out, and the restart branch in Update then reloads
        // this scene.
        RestartingLevel = true;
        EndingLevel = true;
    }
    #endregion Clear Enemies Objective
    #endregion Objective Call Functions
}
