using Fungus;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResistanceLevelController : MonoBehaviour {

    // local references
    private Flowchart ThisLevelFlowChart;
    private LevelBoundaryController LevelBoundaryControl;
    private GameObject Player;
    private InventoryController PlayerInventoryControl;
    private PlayerHealth PlayerHealthControl;
    private ShipMovement PlayerControl;
    private PlayerWarpFuel PlayerFuelControl;
    private PlayerWeaponController PlayerWeaponControl;
    private ShipCamFollow CameraFollow;
    public Transform PlayerWarpInStartPos;
    public GameObject LevelBoundary;
    private ObjectiveController ObjectiveControl;
    public bool EndingLevel;
    public int ThisEpisodeNumber;
    public int ThisLevelsMissionNumber;
    public float FadeInRate = 3;
    public float FadeOutRate = 1;
    public Image Fader;
    private AudioManager AudioControl;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();
    public GameObject EnemyGOHolder;
    PooledObjectController PooledObjectControl;
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public AudioSource HackSliderAS;
    public Text HackSliderText;
    public Text CockPitHackSliderText;
    public bool RestartingLevel;

    [Space(20), Header ("Canvas Info"), Space (10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

    [Space(20), Header("WaveEnemies Info"), Space(10)]
    public GameObject WaveOneEnemies;
    public GameObject WaveTwoEnemies;
    public GameObject WaveThreeEnemies;
    public bool WaveOneActive;
    public bool WaveTwoActive;
    public bool WaveThreeActive;
    public string WaveTwoBlockName = "WaveTwoStart";
    public string WaveThreeBlockName = "WaveThreeStart";
    public string WaveFinishedBlockName = "WavesFinished";
    public List<string> ObjectivesDescription = new List<string>();

    [Space(20), Header("Base Defence Event"), Space(10)]
    public GameObject[] BaseTurrets;

    [Space(20), Header("Site Clues Info"), Space(10)]
    public List<GameObject> SiteClues = new List<GameObject>();

    [Space(20), Header("Shield Up Event"), Space(10)]
    public GameObject ShieldBeam00;
    private LineRenderer ShieldBeam00LR;
    public GameObject ShieldBeam01;
    private LineRenderer ShieldBeam01LR;
    public GameObject ShieldBeam02;
    private LineRenderer ShieldBeam02LR;
    public GameObject ShieldBody;
    private List<GameObject> ShieldBeams = new List<GameObject>();
    public int NumBombsToSpawn = 3;
    public GameObject ShieldBeam03;
    public Image ShieldOnImage;
    public bool ShieldFlash;
    private AudioSource Beam00AS;
    private AudioSource Beam01AS;
    private AudioSource Beam02AS;
    private AudioSource Beam03AS;


    // Use this for initialization
    void Awake() {
        // region allows collapse of code - help readability
        #region Get Component References

        GetAudioControl();

        // Objectives are set in Awake so the descriptions are in place before other scripts run
        // Start.
        SetObjectiveInfo();
        #endregion
    }

    void Start() {
        

        #region InitialSetup

        // get all component references
        Time.timeScale = 1;
        if (ShieldOnImage.color != Color.clear) ShieldOnImage.color = Color.clear;
        ShieldBody.SetActive(false);
        ShieldFlash = false;
        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        WaveOneEnemies.SetActive (false);
        WaveTwoEnemies.SetActive(false);
        WaveThreeEnemies.SetActive(false);
        if (!Fader.gameObject.activeInHierarchy) Fader.gameObject.SetActive(true);
        ShieldBeam00LR = ShieldBeam00.GetComponent<LineRenderer>();
        ShieldBeam00LR.enabled = false;
        ShieldBeam01LR = ShieldBeam01.GetComponent<LineRenderer>();
        ShieldBeam01LR.enabled = false;
        ShieldBeam02LR = ShieldBeam02.GetComponent<LineRenderer>();
        ShieldBeam02LR.enabled = false;
        ShieldBeams.Add(ShieldBeam00);
        ShieldBeams.Add(ShieldBeam01);
        ShieldBeams.Add(ShieldBeam02);
        Beam00AS = ShieldBeam00.GetComponent<AudioSource>();
        Beam01AS = ShieldBeam01.GetComponent<AudioSource>();
        Beam02AS = ShieldBeam02.GetComponent<AudioSource>();
        Beam03AS = ShieldBeam03.GetComponent<AudioSource>();
        // Beams are hidden until ShieldRelayEventStart. Their line renderers stay off until each
        // Connect call, so activating a beam alone draws nothing.
        foreach (GameObject BeamObject in ShieldBeams)
        {
            if (BeamObject.activeInHierarchy) BeamObject.SetActive(false);
        }
        // Turrets stay inert until StartBaseDefenceEvent enables the same six components.
        for (int i = 0; i < BaseTurrets.Length; i++)
        {
            BaseTurrets[i].GetComponent<TurretMovementController>().enabled = false;
            BaseTurrets[i].GetComponent<TurretTrackingController>().enabled = false;
            BaseTurrets[i].GetComponent<TurretWeaponController>().enabled = false;
            BaseTurrets[i].GetComponent<EnemyHealthController>().enabled = false;
            BaseTurrets[i].GetComponent<AddOffScreenIndicator>().enabled = false;
            BaseTurrets[i].GetComponent<OnScreenIndicator>().enabled = false;
        }

        // Position warping in ship
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.WarpToPos = PlayerWarpInStartPos.position;
        PlayerControl.Warping = true;
        

        //Set Level Details
        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;
        // The episode number is taken from the build index, so whatever the inspector holds is
        // overwritten. Restart and LastLevelFinished both use this index.
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        // Fader
        Fader.color = Color.black;
        EndingLevel = false;

        // BlackJack
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
        HackSlider.value = 0;
        CockPitHackSlider.value = 0;

        // Wave Enemies
        WaveOneActive = false;

        #endregion
    }

    //Updates this level's objective info
    void SetObjectiveInfo() {
        // get all component references
        if (ObjectiveControl == null) ObjectiveControl = FindObjectOfType<ObjectiveController>();

        //configure objectives as set
        for (int p = 0; p < ObjectivesDescription.Count; p++ )
        {
            // This writes by index into the controller's existing list, so ObjectivesDescription
            // must not hold more entries than ObjectiveDescription.
            ObjectiveControl.ObjectiveDescription[p] = ObjectivesDescription[p];
        }
        ObjectiveControl.UpdateNewObjectiveDescriptions();
    }

    void GetAudioControl() {
        // get all component references
        AudioControl = FindObjectOfType<AudioManager>();

        // if no Audio Manager is in the scene from Main Launcher, put one in this level from Prefab
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        // set audio manager levels from GameData
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(9);
    }

    // Update is called once per frame
    void Update() {

        // Fading level up out from black
        if (!EndingLevel && Fader.color != Color.clear)
        {

            // fade out at three times faster than fader in
            Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);
            // Lerp toward clear with a per-frame factor gives an easing curve: fast at first, then
            // slower. Dropping the rate to 1 once alpha reaches 0.5 slows the second half further,
            // and the rate stays at 1 for the rest of the scene.
            if (Fader.color.a <= 0.5f) FadeInRate = 1;
            // Lerp only approaches clear and never reaches it, so it is snapped below 0.05 alpha.
            // Without the snap the Color.clear check would keep this branch running every frame.
            if (Fader.color.a < 0.05f)
            {
                Fader.color = Color.clear;
            }

        }

        // if EndingLevel condition is true...
        if (EndingLevel && Fader.color != Color.black)
        {
            // fade up black, whilst preventing fader being removed from screen after EndingLevel
            if (Fader.color.a <= 1f)
            {
                Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);
            }

            // once Image color is black
            if (Fader.color.a > 0.95f)
            {
                if (RestartingLevel)
                {
                    // A restart discards inventory changes made during this attempt and reloads
                    // this same build index through the loading screen.
                    PlayerInventoryControl.ReinstateInitialInventory();
                    // load loading screen
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                // LEVEL FINISHED, NO OOB OR DEATH
                if (!RestartingLevel && !PlayerHealthControl.isDead && !LevelBoundaryControl.PlayerOOBFail)
                {
                    // update GameDataManager with level & next missions (Mission are janky - Missions1stView starts a 1, but 1 is train level, not mission 1)
                    // if this next level number is greater than LastLevelPassed, update it
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }

                    // if this next level number is greater than NextLevelToShow, update it
                    if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                    {
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }

                    // update inventory in GameData
                    PlayerInventoryControl.UpdateGameDataInventory();

                    // load loading screen
                    GameData.GameManager.NextSceneForLoadingScene = 3;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                // if restart condition is not met, but player did not survive the level...
                if (!RestartingLevel)
                {
                    if (PlayerHealthControl.isDead || LevelBoundaryControl.PlayerOOBFail)
                    {
                        // reset inventory back to inital as level was not completed
                        PlayerInventoryControl.ReinstateInitialInventory();

                        // load loading screen
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }

                // Snapping to black makes the outer condition false on later frames, so a
                // LoadScene call is not repeated while the scene unloads.
                Fader.color = Color.black;
            }

        }

        if (ShieldFlash)
        {
            ShieldOnImage.color = Color.Lerp(ShieldOnImage.color, Color.clear, Time.deltaTime / 1.5f);
            if (!ShieldBody.activeInHierarchy) ShieldBody.SetActive(true);
            if (ShieldOnImage.color.a <= 0.05f)
            {
                ShieldOnImage.color = Color.clear;
                ShieldFlash = false;
            }
        }
    }

    public void SpawnEnemies(int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool HuntPlayer, GameObject AITarget)
    {  
        // create new enemy GO array with defined elements
        GameObject[] EnemySpawnObjects = new GameObject[NumEnemies];

        // spawn new enemies as defined by target spawn wave amount and store in EnemySpawnObjects list (requires new array each time due to targeting)
        for (int i = 0; i < EnemySpawnObjects.Length; i++)
        {
            // pool object
            GameObject NewEnemyPooled = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
            if (NewEnemyPooled != null)
            {
                ActionController newEnemyControl = NewEnemyPooled.GetComponent<ActionController>();

                // spawn new pooled object at spawn location and add a random range if random range is selected
                if (AddRandomRangeToSpawnLocation)
                {
                    // This offsets the spawn by up to 500 units in any direction inside a sphere.
                    NewEnemyPooled.transform.position = SpawnLocation + (Random.insideUnitSphere * 500);
                }
                else
                {
                    NewEnemyPooled.transform.position = SpawnLocation;
                }

                // set own waypoints if selected
                if (EnemyCreateOwnWayPoints)  
                {
                    newEnemyControl.CreateOwnWayPoints = true;
                }
                else if (newEnemyControl.CreateOwnWayPoints) newEnemyControl.CreateOwnWayPoints = false;

                // set hunt player value if selected
                if (HuntPlayer)
                {
                    newEnemyControl.HuntPlayer = true;
                }
                else if (newEnemyControl.HuntPlayer) newEnemyControl.HuntPlayer = false;

                if (AITarget != null)
                {
                    newEnemyControl.AITarget = AITarget;
                }
                else if (newEnemyControl.AITarget != null) newEnemyControl.AITarget = null;

                // set parenting for inspector tidying
                NewEnemyPooled.transform.SetParent(EnemyGOHolder.transform);

                //turn enemy on
                NewEnemyPooled.SetActive(true);

                // cache this new Enemy GO in the array
                EnemySpawnObjects[i] = NewEnemyPooled;

                // cache this new Enemy GO in the list
                CurrentSpawnedEnemies.Add(EnemySpawnObjects[i]);

            }
        }
    }  

    public void FadeOutLevel() {
        EndingLevel = true;
    }

    public void PauseAllEnemies()
    {
        // find all enemies in scene (includes ones not spawned yet by ResistanceLevelController)
        GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");

        // if they are active switch their dialogue on so they wont move or fire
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
        }
    }

    public void ResumeAllEnemies()
    {
        // find all enemies in scene (includes ones not spawned yet by ResistanceLevelController)
        GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");

        // if they are active switch their dialogue off so they can move and fire again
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
        }
    }

    public void RestartLevelCalled() {

        // set vars
        RestartingLevel = true;
        // Both flags are needed: EndingLevel starts the fade to black, and RestartingLevel picks
        // the reload branch once the fade is nearly complete.
        EndingLevel = true;
    }

    public bool MonitorEnemies() {
        // The result depends entirely on a shared static counter, not on CurrentSpawnedEnemies.
        if (LevelCounters.FlyingEnemyCounter > 0) return true;

        return false;
    }

    public void TurnOnSiteClueHacking() {
        foreach (GameObject Clue in SiteClues)
        {
            // Clues whose hack block has already executed stay hidden when hacking is turned back
            // on.
            if (!Clue.GetComponent<HackableObjectController>().BlockExecuted)
            {
                Clue.SetActive(true);
                Clue.GetComponent<OnScreenIndicator>().TurnOnOnScreenIndicator();
                Clue.GetComponent<AddOffScreenIndicator>().TurnOnOffScreenIndicator();
            }
        }
    }

    public void TurnOffSiteClueHacking()
    {
        foreach (GameObject Clue in SiteClues)
        {
            // Indicators are turned off before the clue is deactivated, for every clue including
            // already-hacked ones.
            Clue.GetComponent<OnScreenIndicator>().TurnOffOnScreenIndicator();
            Clue.GetComponent<AddOffScreenIndicator>().RemoveOffScreenIndicator();
            Clue.SetActive(false);
        }
    }

    public void StartBaseDefenceEvent()
    {
        for (int i = 0; i < BaseTurrets.Length; i++)
        {
            BaseTurrets[i].GetComponent<TurretMovementController>().enabled = true;
            BaseTurrets[i].GetComponent<TurretTrackingController>().enabled = true;
            BaseTurrets[i].GetComponent<TurretWeaponController>().enabled = true;
            BaseTurrets[i].GetComponent<EnemyHealthController>().enabled = true;
            BaseTurrets[i].GetComponent<AddOffScreenIndicator>().enabled = true;
            BaseTurrets[i].GetComponent<OnScreenIndicator>().enabled = true;
        }
    }
    
    public void ShieldRelayEventStart()
    {
        foreach (GameObject Beam in ShieldBeams)
        {
            Beam.SetActive(true);
        }
        // The first bomb check happens after 3 seconds and then every 10 seconds until
        // BombSpawnOff cancels it by the same method name.
        InvokeRepeating("SpawnBomb", 3, 10);
    }

    public void ConnectShield00To01()
    {
        ShieldBeam00LR.enabled = true;
        Beam00AS.Play();
    }    

    public void ConnectShield01To02()
    {
        ShieldBeam01LR.enabled = true;
        Beam01AS.Play();
    }
    
    public void ConnectShield02To00()
    {
        ShieldBeam02LR.enabled = true;
        Beam02AS.Play();
    }

    public void IncreaseNumBombsToSpawn(int IncreaseSpawnBy)
    {
        NumBombsToSpawn += IncreaseSpawnBy;
    }

    //Spawns up to set num bombs if below that num
    public void SpawnBomb()
    {
        // Each pass tops mines up toward NumBombsToSpawn. The counter is read on every iteration,
        // so if it does not rise when a bomb is activated, up to NumBombsToSpawn bombs spawn per
        // call regardless.
        for (int i = 0; i < NumBombsToSpawn; i++)
        {
            if (LevelCounters.EnemyMineCounter < NumBombsToSpawn)
            {
                GameObject NewBombInstance = PooledObjectControl.GetPooledInstance(PooledObjectControl.ProximityBombs);
                CloakBombController NewBombControl = NewBombInstance.GetComponent<CloakBombController>();
                NewBombControl.Target = Player;
                NewBombControl.MoveSpeed = 100f;
                // Bombs appear exactly 350 units from the player, in a random direction on the
                // sphere surface.
                NewBombInstance.transform.position = Player.transform.position + (Random.onUnitSphere * 350);
                NewBombInstance.SetActive(true);
            }
        }
    }

    //spawn bombs for Site Relay Event
    public void SpawnSiteBombsAroundPlayer(int NumBombs)
    {
        // Unlike SpawnBomb, this ignores the mine counter and always spawns NumBombs bombs.
        for (int i = 0; i < NumBombs; i++)
        {
            GameObject NewBombInstance = PooledObjectControl.GetPooledInstance(PooledObjectControl.ProximityBombs);
            CloakBombController NewBombControl = NewBombInstance.GetComponent<CloakBombController>();
            NewBombControl.Target = Player;
            NewBombControl.MoveSpeed = 100f;
            NewBombInstance.transform.position = Player.transform.position + (Random.onUnitSphere * 350);
            NewBombInstance.SetActive(true);
        }
    }

    // Turns on Shield
    public void ShieldOn()
    {
        // ShieldFlash makes Update fade the white overlay to clear, roughly a third of the
        // remaining alpha each second, and enable ShieldBody. The flag clears itself once alpha
        // drops to 0.05.
        ShieldFlash = true;
        ShieldOnImage.color = Color.white;
        CameraFollow.ShakeIntensity = 5;
        CameraFollow.Frequency = 5;
    }

    public void BombSpawnOff()
    {
        CancelInvoke("SpawnBomb");
    }
}
