/*
 * Drives a patrol level. Awake makes sure persistent player-stats and audio managers exist and
 * puts the player into a warp-in. Update fades the screen in, and once EndingLevel is set it fades
 * to black and loads either the next scene or scene 1. Public methods start the escort, hack,
 * clear-enemies and enemy-wave activities by setting flags that Update polls every frame.
 * SpawnEnemies draws scouts from the pool and replaces CurrentSpawnedEnemies, which the escort,
 * hack and wave checks all read, so each of them finishes when whichever batch was spawned last is
 * fully inactive. The clear-enemies objective uses its own snapshot in ActiveEnemies instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Fungus;

public class PatrolMissionController : MonoBehaviour {

    private Flowchart ThisLevelFlowChart;
    
    private LevelBoundaryController LevelBoundaryControl;

    /// <summary>
    /// Stored as LastFinishedLevel when the level ends successfully.
    /// </summary>
    public int ThisEpisodeNumber = 1;

    private GameObject Player;
    private InventoryController PlayerInventoryControl;
    private PlayerHealth PlayerHealthControl;
    private ShipMovement PlayerControl;
    public Transform PlayerWarpInStartPos;
    public GameObject LevelBoundary;
    private ObjectiveController ObjectiveControl;
    private SolarSystemNavigation SolarSystemNavigationControl;

    /// <summary>
    /// Set by FadeOutLevel; while it is true, Update fades to black and then changes scene.
    /// </summary>
    public bool EndingLevel;
    public string NextLevel;
    public Image CanvasFader;
    public float FadeInRate = 3;

    private PlayerStatsManager PlayerStats;
    private GameObject PlayerStatsGO;
    public GameObject PlayerStatsGOPrefab;
    private AudioManager AudioControl;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;
    public GameObject EnemyGOHolder;
    private PooledObjectController PooledObjectControl;

    [Space(20)]
    [Header("Transport Ship Objective Info")]
    [Space(10)]
    public GameObject TransportShip;
    public float TransportShipSpeed;
    /// <summary>
    /// Recorded by TransportShipLeaveArea; the exit ends once the ship is more than 1500 units from
    /// this point.
    /// </summary>
    private Vector3 TransportShipInitialPosition;
    public GameObject TransportShipEnemyWayPoints;
    public bool SecondaryObjectiveStarted;
    public string SecondaryObjectiveFinsihedBlock;
    public bool TransportShipExitScene;
    /// <summary>
    /// Set by TransportShipMissionFail, and it turns the fade-out into a failure that reloads scene
    /// 1.
    /// </summary>
    public bool TransportShipDeath;

    [Space(20)]
    [Header("Distressed RAEDEN Ship Objective Info")]
    [Space(10)]
    public GameObject DistressedRaedenScoutShip;
    public GameObject DistressedAreaEnemyWayPoints;
    public bool TertiaryObjectiveStarted;
    public bool DistressedRaedenHacked;
    public string TertiaryObjectiveFinishedBlock;
    public string DistressedShipHackedBlock;
    public Slider HackSlider;
    private AudioSource HackSliderAS;
    public Text HackSliderText;
    public float PlayerDistance;
    public AudioSource RaedenShipAS;
    private GameObject ShipExplosion;
    private ParticleSystem ShipExplosionPS;
    private AudioSource ShipExplosionAS;
    /// <summary>
    /// Cleared after one completed hack so the slider never fills again.
    /// </summary>
    public bool TertiaryMissionCanHack = true;

    /// <summary>
    /// Snapshot of tagged enemies for the clear-enemies objective, kept apart from
    /// CurrentSpawnedEnemies.
    /// </summary>
    public List<GameObject> ActiveEnemies = new List<GameObject>();
    [Space(20)]
    [Header("Clear Enemies Objective Info")]
    [Space(10)]
    public bool MonitorEnemiesActive;

    [Space(20)]
    [Header("Enemy Wave Triggered Info")]
    [Space(10)]
    public bool CanStartEnemyWaveSpawnEvents;
    public bool EnemyWaveTriggered;
    /// <summary>
    /// Replaced on each SpawnEnemies call and holds only the instances the pool actually returned.
    /// </summary>
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();
    public GameObject[] EnemyWaveTriggers;
    public GameObject EnemyWaveWayPoints;


    private void Awake()
    {
        // Time scale carries over between scene loads, so it is set back to normal speed here.
        Time.timeScale = 1;

        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        // The player's movement gets its warp-in target and starts in the warping state.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;
        SolarSystemNavigationControl = FindObjectOfType<SolarSystemNavigation>();
        EndingLevel = SolarSystemNavigationControl.EndingLevel;

        // The screen starts black, and because EndingLevel is forced false just after, Update
        // fades it in.
        CanvasFader.color = Color.black;
        EndingLevel = false;

        PlayerStats = PlayerStatsManager.PlayerStats;

        // An existing static stats instance is reused; otherwise one is created from the prefab.
        if (PlayerStats == null)
        {
            PlayerStatsGO = Instantiate(PlayerStatsGOPrefab);
            PlayerStats = PlayerStatsGO.GetComponent<PlayerStatsManager>();
            PlayerStatsGO.name = "PlayerStatsGO - DDOL";
        }

        AudioControl = FindObjectOfType<AudioManager>();

        // An audio manager is created from the prefab only if none is in the scene, and the static
        // AudioControl calls below need one to exist.
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        AudioManager.AudioControl.UpdateAudioManagerAudioSources();

        HackSlider.gameObject.SetActive(false);
        HackSliderAS = HackSlider.GetComponent<AudioSource>();

        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(2);
        PlayerStats.ReSyncReferences();
    }

    // Use this for initialization
    void Start ()
    {
        // Objective flags are reset at start; the transport's speed and exit flag are zeroed so
        // its exit begins from rest.
        MonitorEnemiesActive = false;

        SecondaryObjectiveStarted = false;
        DistressedRaedenHacked = false;
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();

        TransportShipEnemyWayPoints.SetActive(false);
        TransportShipExitScene = false;
        TransportShipSpeed = 0;

        TertiaryMissionCanHack = true;

        EnemyWaveTriggered = false;
        CanStartEnemyWaveSpawnEvents = false;
        EnemyWaveWayPoints.SetActive(false);

        TransportShipDeath = false;

        // The scene's shared explosion effect is later reused to blow up the distressed ship.
        if (ShipExplosion == null)
        {
            ShipExplosion = GameObject.FindGameObjectWithTag("ShipExplosionEffect");
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // For the fade-in, each frame closes deltaTime times FadeInRate of the remaining gap to
        // clear, for example 3 × 1/60 = 5% per frame at 60 fps; it snaps to clear below alpha 0.05
        // because the lerp alone only creeps toward it.
        if (EndingLevel == false && CanvasFader.color != Color.clear)
        {
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.clear, Time.deltaTime * FadeInRate);

            Color tempColor = CanvasFader.color;

            if (tempColor.a < 0.05f)
            {
                CanvasFader.color = Color.clear;
            }
        }

        if (EndingLevel == true && CanvasFader.color != Color.black)
        {
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.black, Time.deltaTime * FadeInRate);

            // The scene changes once alpha passes 0.95: a living player who stayed in bounds and
            // kept the transport alive records this episode and loads NextLevel, while leaving
            // bounds, losing the transport or dying sets Respawned and loads scene index 1.
            if (CanvasFader.color.a > 0.95f)
            {
                if (PlayerHealthControl.isDead == false)
                {
                    if (LevelBoundaryControl.PlayerOOBFail == false && TransportShipDeath == false)
                    {
                        PlayerStats.LastFinishedLevel = ThisEpisodeNumber;
                        PlayerStats.UpdatePlayerStats();
                        SceneManager.LoadScene(NextLevel);
                    }
                    else if(TransportShipDeath == true || LevelBoundaryControl.PlayerOOBFail == true)
                    {
                        PlayerStats.Respawned = true;
                        PlayerStats.UpdatePlayerStats();
                        SceneManager.LoadScene(1);
                    }
                }
                else
                {
                    PlayerStats.Respawned = true;
                    PlayerStats.UpdatePlayerStats();
                    SceneManager.LoadScene(1);
                }

                // Forcing exact black makes the fade-out condition false on later frames, so the
                // load is not requested again.
                CanvasFader.color = Color.black;
            }
        }

        // The escort objective ends when every instance in CurrentSpawnedEnemies is inactive; an
        // empty list counts as cleared.
        if (SecondaryObjectiveStarted == true)
        {
            EnemiesActiveCheck();

            if (EnemiesActiveCheck() == false)
            {
                ThisLevelFlowChart.ExecuteBlock(SecondaryObjectiveFinsihedBlock);
                TransportShipEnemyWayPoints.SetActive(false);
                SecondaryObjectiveStarted = false;
            }
        }

        if (TransportShipExitScene == true)
        {
            // Speed s grows by one per second, and MoveTowards(s, 100, s) gives 2s until s reaches
            // 50 and 100 after that; so the ship moves opposite its forward axis by 2 units per
            // frame at s = 1, capped at 100 units per frame.
            TransportShipSpeed += Time.deltaTime;
            TransportShip.transform.Translate(-TransportShip.transform.forward * Mathf.MoveTowards(TransportShipSpeed,100,TransportShipSpeed), Space.World);
            ParticleSystem[] tempParticleSystems = TransportShip.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem PS in tempParticleSystems)
            {
                // Particle size follows speed, clamped to 0 through 20, so the effects grow from
                // the zero size set when the objective started.
                PS.startSize = TransportShipSpeed;
                PS.startSize = Mathf.Clamp(PS.startSize, 0, 20);
            }

            float ShipTravelDistance = Vector3.Distance(TransportShipInitialPosition, TransportShip.transform.position);

            // Once the ship is more than 1500 units from where its exit began, it is hidden and
            // the exit stops.
            if (ShipTravelDistance > 1500)
            {
                TransportShip.SetActive(false);
                TransportShipExitScene = false;
            }
        }

        // Hack progress runs every frame. After CallDistressedRaedenHacked, once the current batch
        // is all inactive, the finish block runs and the shared explosion plays at the distressed
        // ship, which is then hidden.
        if (TertiaryObjectiveStarted == true)
        {
            PlayTertiaryMission();

            if (DistressedRaedenHacked == true)
            {
                EnemiesActiveCheck();

                if (EnemiesActiveCheck() == false)
                {
                    ThisLevelFlowChart.ExecuteBlock(TertiaryObjectiveFinishedBlock);
                    DistressedAreaEnemyWayPoints.SetActive(false);
                    ShipExplosion.transform.position = DistressedRaedenScoutShip.transform.position;
                    ShipExplosionPS.Play();
                    ShipExplosionAS.Play();
                    DistressedRaedenScoutShip.SetActive(false);
                    TertiaryObjectiveStarted = false;
                }
            }
        }

        if (EnemyWaveTriggered == true)
        {
            EnemiesActiveCheck();

            if (EnemiesActiveCheck() == false)
            {
                // Wave triggers are re-armed once the triggered wave is gone.
                ChangeEnemyWaveTriggersState(true);
                EnemyWaveTriggered = false;
            }
        }

        if (MonitorEnemiesActive == true)
        {
            CheckIfAllEnemiesCleared();

            if (CheckIfAllEnemiesCleared() == true)
            {
                // Index 2 is the third objective toggle.
                ObjectiveControl.ObjectiveStatus[2].isOn = true;
                MonitorEnemiesActive = false;
            }
        }
    }

    /// <summary>
    /// Unlike AllowEnemyEnvironmentSpawnEvents and DeactivateAllEnemyWaveTriggerGameObjects, this
    /// leaves CanStartEnemyWaveSpawnEvents unchanged, so triggers can be shown while
    /// NewEnemyWaveFromTrigger still ignores them.
    /// </summary>
    public void ChangeEnemyWaveTriggersState(bool On)
    {
        for (int i = 0; i < EnemyWaveTriggers.Length; i++)
        {
            EnemyWaveTriggers[i].SetActive(On);
        }
    }

    public void SpawnEnemies(int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints)
    {
        // The previous batch is dropped from the list, so any objective checking
        // CurrentSpawnedEnemies now watches this one.
        CurrentSpawnedEnemies.Clear();

        GameObject[] Enemies = new GameObject[NumEnemies];

        for (int i = 0; i < Enemies.Length; i++)
        {
            // The pool returns null when it has no free scout; that slot is skipped, so fewer than
            // NumEnemies may be spawned, and zero gives an empty list.
            GameObject TempGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);

            if (TempGO != null)
            {
                if (AddRandomRangeToSpawnLocation == true)
                {
                    // The scout is placed at a random point within a 500-unit sphere around the
                    // spawn location.
                    TempGO.transform.position = SpawnLocation + Random.insideUnitSphere * 500;
                }
                else
                {
                    TempGO.transform.position = SpawnLocation;
                }

                // The flag is set explicitly either way because pooled instances keep values from
                // their earlier use.
                if (EnemyCreateOwnWayPoints == true)
                {
                    TempGO.GetComponent<ActionController>().CreateOwnWayPoints = true;
                }
                else if (TempGO.GetComponent<ActionController>().CreateOwnWayPoints == true)
                {
                    TempGO.GetComponent<ActionController>().CreateOwnWayPoints = false;
                }

                // The target is cleared so a reused scout starts fresh;
                // StartTransportSaveObjective sets a new one afterwards.
                TempGO.GetComponent<ActionController>().AITarget = null;

                TempGO.SetActive(true);
                Enemies[i] = TempGO;
                CurrentSpawnedEnemies.Add(Enemies[i]);

            }
        }
    }
    
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    public void StartTransportSaveObjective(int NumOfEnemies)
    {
        TransportShip.SetActive(true);
        ParticleSystem[] tempParticleSystems = TransportShip.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem PS in tempParticleSystems)
        {
            // Engine particles start at zero size, and the exit code grows them with speed.
            PS.startSize = .0f;
        }

        TransportShipEnemyWayPoints.SetActive(true);

        SpawnEnemies(NumOfEnemies, TransportShip.transform.position, true, false);

        // Each spawned scout's movement and weapons are aimed at the transport.
        for (int i = 0; i < CurrentSpawnedEnemies.Count; i++)
        {
            CurrentSpawnedEnemies[i].GetComponent<ActionController>().AITarget = TransportShip;
            CurrentSpawnedEnemies[i].GetComponent<EnemyWeaponController>().AITarget = TransportShip;
        }

        SecondaryObjectiveStarted = true;
    }

    public void TransportShipLeaveArea()
    {
        TransportShipExitScene = true;
        TransportShip.GetComponent<AddOffScreenIndicator>().RemoveOffScreenIndicator();
        TransportShipDeath = false;

        // The starting point is recorded for the 1500-unit exit check.
        TransportShipInitialPosition = TransportShip.transform.position;
    }

    public void TransportShipMissionFail()
    {
        TransportShipDeath = true;
    }

    public void StartDistressedRaedenObjective()
    {
        DistressedRaedenScoutShip.SetActive(true);
        DistressedAreaEnemyWayPoints.SetActive(true);
        TertiaryObjectiveStarted = true;
    }

    public bool EnemiesActiveCheck()
    {
        bool tempBool = false;
        foreach(GameObject go in CurrentSpawnedEnemies)
        {
            if (go.activeInHierarchy)
            {
                tempBool = true;
                break;
            }
        }
        return tempBool;
    }

    public void PlayTertiaryMission()
    {
        // The hack fills only within 50 units while TertiaryMissionCanHack is set; maxValue is set
        // to 1 when the slider appears, so at one sixth per second it takes six seconds, and
        // leaving range resets it to zero.
        PlayerDistance = Vector3.Distance(Player.transform.position, DistressedRaedenScoutShip.transform.position);

        if (PlayerDistance <= 50 && TertiaryMissionCanHack)
        {
            if (HackSlider.gameObject.activeInHierarchy == false)
            {
                HackSlider.gameObject.SetActive(true);
                HackSlider.maxValue = 1;
                HackSlider.value = 0;
            }

            HackSlider.value += Time.deltaTime / 6;

            if (HackSliderAS.isPlaying == false)
            {
                HackSliderAS.Play();
            }

            if (HackSlider.value >= HackSlider.maxValue)
            {
                // The block runs once; after that TertiaryMissionCanHack is false, so the else
                // branch keeps the slider hidden.
                ThisLevelFlowChart.ExecuteBlock(DistressedShipHackedBlock);
                HackSlider.gameObject.SetActive(false);
                HackSliderAS.Stop();
                HackSlider.value = 0;
                TertiaryMissionCanHack = false;
            }
        }
        else
        {
            HackSlider.gameObject.SetActive(false);
            HackSliderAS.Stop();
            HackSlider.value = 0;
        }
    }

    public void CallDistressedRaedenHacked()
    {
        DistressedRaedenHacked = true;
    }

    public void AllowEnemyEnvironmentSpawnEvents()
    {
        // Allows triggered waves and shows every trigger.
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

    public void NewEnemyWaveFromTrigger(int NumEnemies, Vector3 WaveSpawnPos)
    {
        // Ignored unless waves are allowed. Otherwise the wave waypoint holder's localPosition is
        // set to the player's world position, scouts build their own waypoints, and every trigger
        // stays hidden until Update sees the wave cleared.
        if (CanStartEnemyWaveSpawnEvents == true)
        {
            EnemyWaveWayPoints.transform.localPosition = Player.transform.position;
            SpawnEnemies(NumEnemies, WaveSpawnPos, true, true);
            EnemyWaveTriggered = true;

            for (int i = 0; i < EnemyWaveTriggers.Length; i++)
            {
                EnemyWaveTriggers[i].SetActive(false);
            }
        }
    }

    public void ClearEnemiesObjectivesStatus()
    {
        ActiveEnemies.Clear();

        for (int i = 0; i < EnemyWaveTriggers.Length; i++)
        {
            EnemyWaveTriggers[i].SetActive(false);
        }

        // FindGameObjectsWithTag returns only active objects, so the snapshot holds the enemies
        // present now and later spawns are not tracked.
        GameObject[] EnemiesInScene = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in EnemiesInScene)
        {
            ActiveEnemies.Add(enemy);
        }

        MonitorEnemiesActive = true;
    }

    /// <summary>
    /// True when no enemy in the snapshot is active; an empty snapshot gives true at once.
    /// </summary>
    public bool CheckIfAllEnemiesCleared()
    {
        bool AllEnemiesCleared = true;

        foreach (GameObject enemy in ActiveEnemies)
        {
            if (enemy.activeInHierarchy == true)
            {
                AllEnemiesCleared = false;
                break;
            }
        }

        return AllEnemiesCleared;
    }

    /// <summary>
    /// Sets DialogueOn on the scout and weapon controllers of every active tagged enemy, and
    /// ResumeAllEnemies clears it; enemies that appear between the two calls are never paused.
    /// </summary>
    public void PauseAllEnemies()
    {
        GameObject[] EnemiesInScene = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in EnemiesInScene)
        {
            if (enemy.GetComponent<EnemyScoutController>())
            {
                enemy.GetComponent<EnemyScoutController>().DialogueOn = true;
            }
            if (enemy.GetComponent<EnemyWeaponController>())
            {
                enemy.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
        }
    }
    

    public void ResumeAllEnemies()
    {
        GameObject[] EnemiesInScene = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in EnemiesInScene)
        {
            if (enemy.GetComponent<EnemyScoutController>())
            {
                enemy.GetComponent<EnemyScoutController>().DialogueOn = false;
            }
            if (enemy.GetComponent<EnemyWeaponController>())
            {
                enemy.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
        }

    }
}
