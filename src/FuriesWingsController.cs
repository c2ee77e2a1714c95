using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Fungus;

public class FuriesWingsController : MonoBehaviour
{
    private Flowchart ThisLevelFlowChart; // This FlowChart for the level

    private LevelBoundaryController LevelBoundaryControl; // ref to the level boundary controller
    public bool BossesDefeated; // to check to see if the player defeated the bosses

    public int ThisEpisodeNumber = 1; // Used to add to the LastLevelFinished

    void Awake ()   // Called first
    {
        Time.timeScale = 1f; // reset the game back to normal pace

        Player = GameObject.FindGameObjectWithTag("Player");

        // ref to the player weapon controller
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        // ref to the player inventory controller
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        // ref to the player health script to check if dead
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        // Ref to the player control script
        PlayerControl = Player.GetComponent<ShipMovement>();

        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();

        // The start position must be set before Warping is switched on, so the warp-in uses this
        // level's position.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;
        
        // Ref to the Solar System Nav Controller
        SolarSystemNavigationControl = FindObjectOfType<SolarSystemNavigation>();
        // Ref to the EndingLevel bool set while moving around nav menu
        EndingLevel = SolarSystemNavigationControl.EndingLevel;
        // Start fully black so the fade-in in Update begins from opaque.
        CanvasFader.color = Color.black; // black out the screen
        EndingLevel = false; // false set after a successful mission

        if (ObjectiveControl == null) { ObjectiveControl = FindObjectOfType<ObjectiveController>();}

        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);

        HackSliderAS = HackSlider.GetComponent<AudioSource>();

        // The build index overrides the Inspector value. It is used both as the progress value and
        // as the scene to reload on restart.
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        // Animators are gathered in Awake so Start can hide the ship yard before the first frame.
        foreach (Animator Anims in RaedenShipYard.GetComponentsInChildren<Animator>()) { PlanetKillerAnims.Add(Anims);}

        // Silos start inert; ActivateSiloComponents turns them on later.
        DeactivateSiloComponents();
    }

    void Start () // Second
    {
        BossesDefeated = false;
        RestartingLevel = false;
		ExitPlanetKiller = false;
		// Starts every ship yard animator hidden; StartShipYardFadeIn reveals them.
		foreach(Animator Anims in PlanetKillerAnims) { Anims.SetBool("FadeOut", true); }
        PlanetKillerLasers.SetActive(false);
		// Colliders are cached and disabled so the hidden ship yard cannot be hit.
		foreach (Collider PlanetKillCol in RaedenShipYard.GetComponentsInChildren<Collider>())
		{
			RaedenPlanetKillCol.Add(PlanetKillCol);
			if(PlanetKillCol.enabled) { PlanetKillCol.enabled = false;}
		}

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        // If no AudioManager is found, the prefab fallback creates one.
        if (AudioControl == null)
        {
            AudioControl = FindObjectOfType<AudioManager>();
            if (AudioControl == null)
            {
                AudioManagerGO = Instantiate(AudioManagerGOPrefab); // creates Audio Manager for this level
                AudioManagerGO.name = "AudioManagerGO - DDOL";
            }
        }

        // This uses the static instance, not the local field, so the prefab instance created above
        // serves as well.
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(6);

        // Index i must exist in ObjectiveControl.ObjectiveDescription, so that array needs at
        // least as many entries as ObjectivesDescription.
        for (int i = 0; i < ObjectivesDescription.Count; i++) { ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i]; }
        ObjectiveControl.UpdateNewObjectiveDescriptions();  // updates the objective array, resets text

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();

        // Set up Ship Explosion effect(for putting player ship back on pad after destroyed)
        if (ShipExplosion == null)
        {
            ShipExplosion = GameObject.FindGameObjectWithTag("ShipExplosionEffect");
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();
        }

        // Set up the Flight level
        EWP = GameObject.FindGameObjectsWithTag("EnemyWayPoints");

        // These counts come from the scene-wide LevelCounters when the level starts.
        NumAreaEnemies = LevelCounters.FlyingEnemyCounter;              // Available Free flying Raeden ships
        NumOfSilosRemaining = LevelCounters.EnemyStructureCounter;      // Available ground based Raeden ships
        NumOfCruisersRemaining = LevelCounters.FlyingBossCounter;       // Available large flying Raeden ships
    }

    void Update ()  // Third
    {
        if(EndingLevel == false && CanvasFader.color != Color.clear) // fade in to level
        {
            // The step is a share of the remaining distance each frame, so the fade slows near
            // clear. Example: FadeInRate 3 at 60 fps moves 5% of the way per frame.
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.clear, Time.deltaTime * FadeInRate);
            Color TempCol = CanvasFader.color;
            // Without this snap the alpha would approach zero and never reach it, and the
            // color-not-clear test would run every frame.
            if(TempCol.a < 0.05f) { CanvasFader.color = Color.clear; } // if it is close enough to zero, kill it
        }

        if(EndingLevel == true && CanvasFader.color != Color.black) // fade out level
        {
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.black, Time.deltaTime * FadeOutRate);
            // Lerp toward black only approaches alpha 1, so the 0.95 cutoff is what lets the scene
            // change ever happen; the color is then forced to black so this block stops running.
            if(CanvasFader.color.a > 0.95f)
            {
                // Restart reloads this same scene by build index and throws away anything gained
                // since the initial inventory was taken.
                if(RestartingLevel == true)
                {
                    PlayerInventoryControl.ReinstateInitialInventory();
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                // Success needs all three checks to pass. Mission progress and the inventory are
                // only written on this path.
                if(RestartingLevel == false && PlayerHealthControl.isDead == false && LevelBoundaryControl.PlayerOOBFail == false) // true mission success
                {
                    // LastLevelFinished and NextLevelToShow only ever rise, so replaying an
                    // earlier mission never lowers saved progress.
                    if(GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    { GameData.GameManager.LastLevelFinished = ThisEpisodeNumber; }

                    // Example: with ThisLevelsMissionNumber 4 and NextLevelToShow 3,
                    // NextLevelToShow becomes 5; if it is already 6 it stays 6.
                    if(GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                    {  GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1; }

                    PlayerInventoryControl.UpdateGameDataInventory();
                    GameData.GameManager.NextSceneForLoadingScene = 3; // load the next level
                    SceneManager.LoadScene("LoadingScreenScene");
                }
                // Death or leaving the boundary without a restart reverts the inventory and goes
                // to scene 3, the same target as success but without saving progress.
                if(RestartingLevel == false)
                {
                    if(PlayerHealthControl.isDead == true || LevelBoundaryControl.PlayerOOBFail == true)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();
                        GameData.GameManager.NextSceneForLoadingScene = 3; // return to world map on failure
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }
                // Setting black here makes the outer condition false, so none of the branches
                // above can run a second time while the scene loads.
                CanvasFader.color = Color.black;
            }
        }
		
		if (ExitPlanetKiller)
		{
			// The target is rebuilt from the current position each frame, so this acts as a steady
			// move along forward, about 50000 * PlanetKillerSpeed * deltaTime units per frame, not
			// an ease-out.
			RaedenShipYard.transform.position = Vector3.Lerp(RaedenShipYard.transform.position, RaedenShipYard.transform.position + RaedenShipYard.transform.forward * 50000, Time.deltaTime * PlanetKillerSpeed);
			PlanetKillerLeaveTimer += Time.deltaTime;
			// After 5 seconds the ship yard is deactivated and the flag cleared; the timer is not
			// reset here, so a second PlanetKillerLeave call would end almost at once.
			if(PlanetKillerLeaveTimer >= 5) 
			{
				RaedenShipYard.SetActive(false);
				ExitPlanetKiller = false;
			}
		}
    }

	public void StartHideRaedenBase() { foreach(Animator Anims in PlanetKillerAnims) { Anims.SetBool("FadeOut", true); } }
	public void StartShipYardFadeIn() { foreach(Animator Anims in PlanetKillerAnims) { Anims.SetBool("FadeOut", false); } }

    public void SpawnEnemies(int EnemyType, int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool HuntPlayer, GameObject ProtectTarget, string DeathBlockToCall)
    {
        // With NumEnemies 0 nothing spawns. Slots whose pool returned null stay null in this
        // array.
        GameObject[] TempEnemyGO = new GameObject[NumEnemies];
        for (int i = 0; i < TempEnemyGO.Length; i++) // Instantiate or spawn our enemies
        {
            GameObject EnemyGO;
            switch (EnemyType)
            {
                case 0:     // Scout
                EnemyGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                break;

                case 1:     // Destroyer
                EnemyGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
                break;

                default:    // Scout
                EnemyGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                break;
            }
            // An empty pool silently spawns fewer enemies than asked.
            if (EnemyGO != null) // if EnemyGO is null, then the pool is empty, could create more pooled objects here during play
            {
        
                // Example: SpawnLocation (0,0,0) gives a point at distance exactly 100, since
                // onUnitSphere has unit length.
                if (AddRandomRangeToSpawnLocation) { EnemyGO.transform.position = SpawnLocation + Random.onUnitSphere * 100; }
                else { EnemyGO.transform.position = SpawnLocation; }

                // Pooled objects keep their state from an earlier use, so every flag is written
                // explicitly each spawn.
                if (EnemyCreateOwnWayPoints) { EnemyGO.GetComponent<ActionController>().CreateOwnWayPoints = true; }
                else { if (EnemyGO.GetComponent<ActionController>().CreateOwnWayPoints) { EnemyGO.GetComponent<ActionController>().CreateOwnWayPoints = false; } }
        
                if (HuntPlayer) { EnemyGO.GetComponent<ActionController>().HuntPlayer = true; }
                else { if (EnemyGO.GetComponent<ActionController>().HuntPlayer) { EnemyGO.GetComponent<ActionController>().HuntPlayer = false; } }
        
                // ProtectTarget is only assigned when non-null, so a reused ship may keep an old
                // protect target.
                if (ProtectTarget) { EnemyGO.GetComponent<ActionController>().ProtectTarget = ProtectTarget; }
                
                // A null name counts as not empty and would set CallBlockOnDeath with a null block
                // name.
                if (DeathBlockToCall != string.Empty)
                {
                    EnemyGO.GetComponent<EnemyHealthController>().CallBlockOnDeath = true;
                    EnemyGO.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath = DeathBlockToCall;
                }
                else
                {
                    EnemyGO.GetComponent<EnemyHealthController>().CallBlockOnDeath = false;
                    EnemyGO.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath = string.Empty;
                }
            
                // Clears any target left over from the ship's previous pooled life.
                EnemyGO.GetComponent<ActionController>().AITarget = null;
                EnemyGO.transform.SetParent(EnemyGOHolder.transform);
                EnemyGO.SetActive(true);
                TempEnemyGO[i] = EnemyGO;
                // The Contains check keeps reused pool objects from being listed twice.
                if(CurrentSpawnedEnemies.Contains(TempEnemyGO[i]) == false) { CurrentSpawnedEnemies.Add(TempEnemyGO[i]); }
            }
        }
    }

    public void SpawnNewEnemy() // respawn a new enemy
    {
        int TestRand = Random.Range(0, 10);
        // 0 to 7 spawns a scout, about 80%.
        if(TestRand < 8) { SpawnEnemies(0,1,EWP[Random.Range(0, EWP.Length)].transform.position, false, false, true, null, "EnemyDeath"); } // spawn scout
        else { SpawnEnemies(1,1,EWP[Random.Range(0, EWP.Length)].transform.position, false, false, true, null, "EnemyDeath");} // spawn destroyer
    }
    public void SpawnCruiserProtector() // spawn protectors for a crusier if vital core attack active
    {
        int TestRand = Random.Range(0, 10);
        // Protectors appear 1000 units from the cruiser and guard it instead of hunting the
        // player.
        if(TestRand < 8) { SpawnEnemies(0,1,RaedenCruiser.transform.position + Random.onUnitSphere * 1000, false, false, false, RaedenCruiser, "CruiserProtectorDeath"); } // spawn scout
        else { SpawnEnemies(1,1,RaedenCruiser.transform.position + Random.onUnitSphere * 1000, false, false, false, RaedenCruiser, "CruiserProtectorDeath");} // spawn destroyer
    }

    public void FadeOutLevel() // iniates fade out to black
    {
            EndingLevel = true;
    }

    public bool EnemiesActiveCheck() // checks if any enemies from the level are in play
    {
            bool FoundEnemy = false;
            foreach(GameObject EnemyGO in CurrentSpawnedEnemies)
            {
                // Deactivated ships stay in the list, so this checks activity, not membership.
                if(EnemyGO.activeInHierarchy) { FoundEnemy = true; break; }
            }
            return FoundEnemy;
    }

    public Text ObjectiveFourShipCounterText;      // Text showing remaining Raeden ships

    /// <summary>
    /// The first NumShipsToLeaveActive enemies in FindGameObjectsWithTag order stay; the rest are
    /// disabled. Example: with 10 found and 3 to keep, 7 are disabled.
    /// </summary>
    public void LimitRemainingRaedenShipCount(int NumShipsToLeaveActive) // Just to polish off mission to save processor
    {
        List<GameObject> tempController = new List<GameObject>();
        int TempCount = 0;

        // FindGameObjectsWithTag only returns active objects.
        GameObject[] tempObj = GameObject.FindGameObjectsWithTag("Enemy");
        foreach(GameObject Objs in tempObj) { if (Objs.GetComponent<EnemyHealthController>()) { tempController.Add(Objs); } }

        if (tempController.Count != 0)
        {
            for (int i = 0; i < tempController.Count; i++)
            {
                TempCount += 1;

                if (tempController[i].GetComponent<EnemyHealthController>() && TempCount > NumShipsToLeaveActive)
                {
                    tempController[i].SetActive(false);
                }
            }
        }

    }

    public void PauseAllEnemies()
    {
        List<GameObject> tempObj = new List<GameObject>();

        GameObject[] HoldObj = GameObject.FindGameObjectsWithTag("Enemy");
        foreach(GameObject Objs in HoldObj) { tempObj.Add(Objs); }
        
            foreach(GameObject Objs in tempObj)
            {
                if (Objs.activeInHierarchy)
                {
                    // DialogueOn is the pause flag on each ship's scout and weapon scripts;
                    // ResumeAllEnemies clears it.
                    if(Objs.GetComponent<EnemyScoutController>()) { Objs.GetComponent<EnemyScoutController>().DialogueOn = true; }
                    if(Objs.GetComponent<EnemyWeaponController>()) { Objs.GetComponent<EnemyWeaponController>().DialogueOn = true; }
                }
            }

        tempObj.Clear();
    }

    public void ResumeAllEnemies()
    {
        List<GameObject> tempObj = new List<GameObject>();

        GameObject[] HoldObj = GameObject.FindGameObjectsWithTag("Enemy");
        foreach(GameObject Objs in HoldObj) { tempObj.Add(Objs); }
        
            foreach(GameObject Objs in tempObj)
            {
                if (Objs.activeInHierarchy)
                {
                    if(Objs.GetComponent<EnemyScoutController>()) { Objs.GetComponent<EnemyScoutController>().DialogueOn = false; }
                    if(Objs.GetComponent<EnemyWeaponController>()) { Objs.GetComponent<EnemyWeaponController>().DialogueOn = false; }
                }
            }

        tempObj.Clear();
    }

    public float FadeInRate = 3f; // Rate of the Fade to black at start
    public float FadeOutRate = 1f; // Rate of the Fade to black at end
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>(); // list of current enemies in play euqal or less to Level Counters on start

    private GameObject[] EWP; // Used for spawning new enemies at waypoint locations
    public List<string> ObjectivesDescription = new List<string>();

    public List<GameObject> TransportShips = new List<GameObject>();

    [Space(20)]
    [Header("Silos")]
    [Space(10)]
    public string SiloKillBlockName;        
    public int NumOfSilosRemaining;                         // Silos ground bases remaining
    public GameObject[] Silos;                              // on start, to set the script off off their components
    public GameObject[] SiloProtectors;                     // sets the enemies off when silos activated
    public string KillCruisersBlockName;
    public int NumOfCruisersRemaining;                      // Cruisers remaining
    public string LevelCompleteBlockName;

    public void ActivateSiloComponents()    // turns on the silo protectors and the silo health and indicator scripts
    {
        for (int i = 0; i < SiloProtectors.Length; i++) { SiloProtectors[i].SetActive(true); }

        for (int i = 0; i < Silos.Length; i++)
        {
            Silos[i].GetComponent<EnemyHealthController>().enabled = true;
            Silos[i].GetComponent<OnScreenIndicator>().enabled = true;
            Silos[i].GetComponent<AddOffScreenIndicator>().enabled = true;
        }
    }

    public void DeactivateSiloComponents()  // turns off the silo health and indicator scripts and the silo protectors
    {
        for (int i = 0; i < Silos.Length; i++)
        {
            Silos[i].GetComponent<EnemyHealthController>().enabled = false;
            Silos[i].GetComponent<OnScreenIndicator>().enabled = false;
            Silos[i].GetComponent<AddOffScreenIndicator>().enabled = false;
        }

        for (int i = 0; i < SiloProtectors.Length; i++) { SiloProtectors[i].SetActive(false); }
    }

    public void ClearAllRespawnCalls()      // calls all enemies, sets hunt player, sets up remaining ships count, level complete if no enemies remain
    {
        // Reset EnemyHealthController Respawn calls, so when 0 ships are on the map, they are not respawned(loop)
        List<EnemyHealthController> enemyControllers = new List<EnemyHealthController>();
        List<ActionController>      actionControllers = new List<ActionController>();
        List<GameObject>            tempGO = new List<GameObject>();
        int EnemyShipCount = 0;     // Holder for shipcount to set in FlowChart variable for Checking

        GameObject[] tempObj = GameObject.FindGameObjectsWithTag("Enemy");
        // Only ships with both health and AI are counted; others stay unchanged.
        for(int i = 0; i < tempObj.Length; i++) { if(tempObj[i].GetComponent<EnemyHealthController>() && tempObj[i].GetComponent<ActionController>()) { tempGO.Add(tempObj[i]); } }

        for(int i = 0; i < tempGO.Count; i++)
        {
            if (tempGO[i].activeInHierarchy)
            {
                EnemyShipCount += 1;
                actionControllers.Add(tempGO[i].GetComponent<ActionController>());
                enemyControllers.Add(tempGO[i].GetComponent<EnemyHealthController>());
                // Remaining ships are marked as objectives for the indicators.
                if (tempGO[i].GetComponent<OnScreenIndicator>() && tempGO[i].GetComponent<AddOffScreenIndicator>())
                {
                    OnScreenIndicator TempOSI = tempGO[i].GetComponent<OnScreenIndicator>();
                    AddOffScreenIndicator TempAOSI = tempGO[i].GetComponent<AddOffScreenIndicator>();
                    TempOSI.isObjective = true;
                    TempAOSI.isObjective = true;
                }
            }
        }

        // Both lists were filled in the same step, so index i refers to one ship.
        for (int i = 0; i < actionControllers.Count; i++)
        {
            enemyControllers[i].CallBlockOnDeath = true; 
            enemyControllers[i].BlockNameToCallOnDeath = "ClearFlyingEnemies"; 
            actionControllers[i].HuntPlayer = true;
        }

        if(EnemyShipCount != 0) 
        {
            // Set FlowChart variable to ship count, used in ClearFlyingEnemies block to call level complete block.
            ThisLevelFlowChart.SetIntegerVariable("CurrentFlyingEnemies", EnemyShipCount); 
            UpdateRemainingRaedenShips();
        }        
        else     // Level Complete
        {
            // Call level complete block there were 0 ships in play.
            UpdateRemainingRaedenShips();
            // With no ships left, the mission ends at once.
            ThisLevelFlowChart.ExecuteBlock("LevelFinished");
        }        
    }

    public void UpdateRemainingRaedenShips()
    {
        ObjectiveFourShipCounterText.text = ThisLevelFlowChart.GetIntegerVariable("CurrentFlyingEnemies").ToString();
        // At zero or below, the counter text is hidden instead of showing 0.
        if(ThisLevelFlowChart.GetIntegerVariable("CurrentFlyingEnemies") <= 0) { ObjectiveFourShipCounterText.text = string.Empty; }
    }

    [Space(20)]
    [Header("Cruisers")]
    [Space(10)]
    public GameObject RaedenCruiser;                // To attack protector spawns, can't attack inner core with out this dead
    [Space(20)]
    [Header("Raeden Ship Yard")]
    [Space(10)]
    public GameObject RaedenShipYard;               // To run mesh toggle effects, stealth mission part 1
    public List<MeshRenderer> RaedenShipYardMeshes = new List<MeshRenderer>(); // All mesh renderers in Raeden Shipyard
    public List<Collider> RaedenPlanetKillCol = new List<Collider>();  // to enable disable for mesh toggle

	public bool ExitPlanetKiller;
	public float PlanetKillerLeaveTimer;
	public float PlanetKillerSpeed = 1000;

	public GameObject PlanetKillerLasers;
	private List<Animator> PlanetKillerAnims = new List<Animator>();

	public void PlanetKillerLeave()
	{
		ExitPlanetKiller = true;
		RaedenShipYard.GetComponent<AudioSource>().Play();
	}

    public bool RestartingLevel;        // In case player goes to menu system instead of loading next level

    [Space(10)]
    [Space(20)]
    [Header("Transports")]
    [Space(10)]
       public int NumOfTransportsToSpawn;   // Just to announce the number of transports to attack

    [Space(20)]
    [Header("AreaEnemies")]
    [Space(10)]
    public int NumAreaEnemies;          // Raeden ships per area, limits spawned Raeden ships to 'Level Counters' scene script file
                                                                
    /// <summary>
    /// Both flags are needed: EndingLevel starts the fade, and RestartingLevel selects the reload
    /// branch.
    /// </summary>
    public void RestartLevelCalled() { RestartingLevel = true; EndingLevel = true; }   // fades the level back to saved checkpoint

    [Space(20)]
    [Header("Canvas Info")]
    [Space(10)]

    public Text LeftSideLevelTitleText;             // Top Left Canvas
    public string LeftSideLevelTitleTextInfo;

    public Text RightSideLevelTitleText;            // Top Right Canvas
    public string RightSideLevelTitleTextInfo;

    public bool EndingLevel;                // true when level completed successfully, fade to black, etc.
    public string NextLevel;                // level to continue to after fade out, not used yet.
    public int ThisLevelsMissionNumber;     // this level number for world map and navigation system, if less than World Map update, don't update

    public Image CanvasFader;               // Used to fade in from black, then fade back to black when mission done
    private AudioManager AudioControl;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    private GameObject ShipExplosion; // on start, set on particlesystem holder under canvas, used when Boss Mission destroys the player, with no checkpoint to return to
    private ParticleSystem ShipExplosionPS;
    private AudioSource ShipExplosionAS;
    public GameObject EnemyGOHolder;  // Used for parenting new Enemies to keep hierarchy more organized
    private PooledObjectController PooledObjectControl; // To control pooled objects

    [Space(20)]
    [Header("UI References")]
    [Space(10)]

    public Slider HackSlider;       // ref to Hack slider when near transport ships or silos, based on input manager attack key
    public Slider CockPitHackSlider;    // ref to cockpit hack player for battle scene 
    public Text HackSliderText;        // for TransportController script access
    public Text CockPitHackSliderText;

    public float PlayerDistance;    // to other objects, mainly for hack slider magnitude var.
    private AudioSource HackSliderAS;

    private GameObject Player;
    private InventoryController PlayerInventoryControl;
    private PlayerHealth PlayerHealthControl;
    private ShipMovement PlayerControl;
    private PlayerWeaponController PlayerWeaponControl;
    private PlayerWarpFuel PlayerFuelControl;
    public Transform PlayerWarpInStartPos;  // ref to outside planet controller, all levels but training level have this location
    public GameObject LevelBoundary;        // ref to controlled by Player Warp Range
    private ObjectiveController ObjectiveControl; // ref to the Objective controller
    private SolarSystemNavigation SolarSystemNavigationControl; // ref to the Solar System Nav Controller
}
