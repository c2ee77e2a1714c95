/*
 * Runs one mission scene that ends in a boss carrier attack on a planet. Awake and Start gather
 * scene references, warp the player in, set objectives and audio, and start a fade-in from black.
 * Update drives the screen fade, the carrier weapon countdown, carrier movement and the planet hit
 * flash. Public methods are called from outside to switch weapon phases, spawn and pause enemies,
 * destroy the carrier and end or restart the level. Ending works through two flags: EndingLevel
 * starts the fade to black, and once it is nearly opaque RestartingLevel and the player's death or
 * out-of-bounds state choose which scene the loading screen opens next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RainbowArt.CleanFlatUI;

public class ClosureController : MonoBehaviour
{
    /// <summary>
    /// Passed to AudioManager.LoadedNewLevel in GetAudioControl to pick this level's music.
    /// </summary>
    public int LevelAudioTrackNum = 0;
    Fungus.Flowchart ThisLevelFlowChart;
    LevelBoundaryController LevelBoundaryControl;
	GameObject Player;
	InventoryController PlayerInventoryControl;
	PlayerHealth PlayerHealthControl;
    ShipMovement PlayerControl;
    PlayerWarpFuel PlayerFuelControl;
    PlayerWeaponController PlayerWeaponControl;
    ShipCamFollow CameraFollow;
    public Transform PlayerWarpInStartPos;
    ObjectiveController ObjectiveControl;
    public bool EndingLevel;
    /// <summary>
    /// Overwritten in Start with the active scene's build index, so it holds a build index, used
    /// for restarting and for LastLevelFinished.
    /// </summary>
    public int ThisEpisodeNumber;
    /// <summary>
    /// Used in Update on success: NextLevelToShow is raised to this value plus one.
    /// </summary>
    public int ThisLevelsMissionNumber;
    public Image Fader;
    AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;
    public GameObject EnemyGOHolder;
    PooledObjectController PooledObjectControl;
    /// <summary>
    /// Multiplies Time.deltaTime as the Lerp factor of the fade-in. Update sets it to 1 once the
    /// fader is half clear, and it stays 1 afterward.
    /// </summary>
    public float FadeInRate = 3f;
    public float FadeOutRate = 1f;
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public AudioSource HackSliderAS;
    public Text HackSliderText;
    public Text CockPitHackSliderText;
    public bool RestartingLevel;
	PooledExplosionController PooledExplosionControl;
	ParticleSystem ShipExplosionPS;
	AudioSource ShipExplosionAS;

    [Space(20)]
    [Header("Canvas Info")]
    [Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

	public GameObject MainWeaponPhase1;
    public List<ParticleSystem> MainWeaponPhase1Effects;

    [Space(20)]
    [Header("Phase 1 Info Targeting Relays")]
    [Space(10)]
    public List<GameObject> Relays = new List<GameObject>();
    public List<GameObject> RelayShields = new List<GameObject>();

    [Space(20)]
    [Header("Phase 2 Info Main Weapon Destroy")]
    [Space(10)]
    public GameObject MainWeaponPhase2;
    public List<ParticleSystem> MainWeaponPhase2Effects;
    
    [Space(20)]
    [Header("Boss Carrier Info")]
    [Space(10)]
    public Text WeaponFireTimer;
    /// <summary>
    /// Seconds left before the carrier fires. It counts down only while WeaponCharging is true, and
    /// StartCarrierMoving caps it at 90.
    /// </summary>
    public float TimeToFire = 360f;
    public bool WeaponCharging;
    public float MoveCarrierSpeed = 0.1f;
    public GameObject BossCarrier;
    public GameObject FractureBossCarrier;
    public bool MoveCarrier;
    public float CarrierExplosionScaler = 2f;
    public MainCarrierWeaponController MainCarrierWeapon;
    public string TerraDeathBlockName;
    public GameObject SepratistLeaderGO;

    [Space(20)]
    [Header("Terra Planet Info")]
    [Space(10)]
    public GameObject TerraPlanet;
    public Material TerraMainMaterial;
    public Material TerraDeathMaterial;
    public Material TeranDeathAtmosphere;
    public MeshRenderer TerraMeshRenderer;
    public MeshRenderer TerraAtmosphereMeshRenderer;
    public GameObject WaterMoveEffect;
    public Light TerraGlow;
    public Image HitFlashImage;
    public bool TerraHit;

    public List<ClosureEnemySpawner> EnemySpawnersP1 = new List<ClosureEnemySpawner>();
    public List<ClosureEnemySpawner> EnemySpawnersP2 = new List<ClosureEnemySpawner>();

    public List<string> ObjectivesDescription = new List<string>();

    /// <summary>
    /// Runs before Start, so these references are ready when Start warps the player in. It finds
    /// objects by tag, so each tag must be on an object in the scene.
    /// </summary>
    void Awake()
    {
        Time.timeScale = 1; // incase firstpass level changes time scale

        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
		PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
		PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
    }

    /// <summary>
    /// The fader is forced active and pure black, and EndingLevel is cleared, so Update fades the
    /// screen in from black. The hack sliders, water effect and weapon timer start hidden.
    /// </summary>
    void Start()
    {
        // warp player in
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.WarpToPos = PlayerWarpInStartPos.position;
        PlayerControl.Warping = true;

        if (!Fader.gameObject.activeInHierarchy)
        {
            Fader.gameObject.SetActive(true);
        }

        Fader.color = Color.black; // Colour for fading UI inbetween levels

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        EndingLevel = false; // takes the fading UI from full black to clear

        GetAudioControl();

        SetObjectiveInfo();
		
		HackSlider.gameObject.SetActive(false);
		CockPitHackSlider.gameObject.SetActive(false);
		HackSlider.value = 0;
		CockPitHackSlider.value = 0;
		
		WaterMoveEffect.gameObject.SetActive(false);

		if (PooledExplosionControl == null)
			PooledExplosionControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledExplosionController>();
		
		WeaponFireTimer.color = Color.clear;
		WeaponFireTimer.text = null;
    }

    /// <summary>
    /// Copies each entry of ObjectivesDescription into the same index of
    /// ObjectiveControl.ObjectiveDescription, so that list must have at least as many slots, then
    /// asks the controller to refresh.
    /// </summary>
    void SetObjectiveInfo()
    {
        if (ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }

        ObjectiveControl.UpdateNewObjectiveDescriptions();
    }

    /// <summary>
    /// When no AudioManager exists, one is created from the prefab. The calls after that go through
    /// the static AudioManager.AudioControl rather than the local field.
    /// </summary>
    void GetAudioControl()
    {
        AudioControl = FindObjectOfType<AudioManager>();

        if (AudioControl == null)
        {
            // Try to load one for testing scene
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;

        AudioManager.AudioControl.LoadedNewLevel(LevelAudioTrackNum);
    }

    void Update()
    {
        // Lerp moves the colour a fixed fraction of the remaining distance each frame. At 60 fps
        // with FadeInRate 3 the factor is 0.05, so alpha drops 5% of what is left per frame. It
        // never lands exactly on clear by itself.
        if (!EndingLevel)
        {
            if (Fader.color != Color.clear)
            {
                Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);

                if (Fader.color.a <= 0.5f)
                {
                    FadeInRate = 1f; // speed up the give control back to player part of fade in
                }

                // Snapping to exact clear ends the fade, because the inequality check above stops
                // this block from running once the colour equals clear.
                if (Fader.color.a < 0.05f) // get rid of end bits of color on empty fade
                {
                    Fader.color = Color.clear;
                }
            }
        }

        if (EndingLevel)
        {
            if (Fader.color != Color.black)
            {
                Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);

                // Reaching 0.95 alpha triggers the scene change. The three branches below are
                // exclusive: restart, success (player alive and inside the boundary), or failure
                // back to the menu.
                if (Fader.color.a > 0.95f) // go to next level or scene
                {
                    if (RestartingLevel) // restart level
                    {
                        // restart current level following player death
                        PlayerInventoryControl.ReinstateInitialInventory(); // reinstate inventory as ship will be destroyed & inventory removed
                        // Restarting sends the loading screen back to this scene's build index.
                        GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }

                    // level completed, not because of Player Death or OOB Failure
                    if (!RestartingLevel)
                    {
                        if (!PlayerHealthControl.isDead && !LevelBoundaryControl.PlayerOOBFail) 
                        {
                            // Progress values only ever increase here, so replaying an earlier
                            // mission does not lower them.
                            if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                            {
                                GameData.GameManager.LastLevelFinished = ThisEpisodeNumber; // for joining unfinished games needed in loading scene script
                            }

                            if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                            {
                                GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1; // to setup MissionSelect Scene with correct level planet in position
                            }

                            PlayerInventoryControl.UpdateGameDataInventory();

                            // Scene index 21 is the next scene after a completed mission.
                            GameData.GameManager.NextSceneForLoadingScene = 21;
                            SceneManager.LoadScene("LoadingScreenScene");
                        }
                    }

					// back to main menu after Player Death or OOB Failure
					if (!RestartingLevel)
                    {
                        if (PlayerHealthControl.isDead || LevelBoundaryControl.PlayerOOBFail) 
                        {
                            PlayerInventoryControl.ReinstateInitialInventory(); // reinstate inventory as ship will be destroyed & inventory removed
													
							GameData.GameManager.NextSceneForLoadingScene = 3; // 3= MainMenu
							SceneManager.LoadScene("LoadingScreenScene");
                        }
                    }

                    // Setting exact black makes the inequality check above false, so this block
                    // does not run again on later frames while the scene loads.
                    Fader.color = Color.black; // assure exact coloring with no transparency issues 
                }
            }
        }
		
		#region Planet Wear Stuff
		if (WeaponCharging) 
		{
			TimeToFire -= Time.deltaTime;
			// Example: at 359.6 seconds, 359.6 % 60 = 59.6 rounds to 60 while minutes floors to 5.
			// The correction below turns that into 06:00 instead of 05:60.
			int seconds = Mathf.RoundToInt(TimeToFire % 60);
			int minutes = Mathf.FloorToInt(TimeToFire / 60);
			if (seconds == 60) { seconds = 0; minutes++; } // cause rounding up the seconds
			WeaponFireTimer.text = "TIME TO CARRIER FIRE " + minutes.ToString("00") + ":" + seconds.ToString("00");
			// When time runs out, the weapon fires once. The clamp to 0 and
			// WeaponChargeState(false) stop the countdown and hide the timer, so FireCarrierWeapon
			// is not called again.
			if (TimeToFire <= 0) 
			{
				FireCarrierWeapon();
				TimeToFire = 0;
				MoveCarrier = false;
				WeaponChargeState(false);
			}
		}
		
		if (MoveCarrier)
		{
			// The carrier moves along its own forward axis at MoveCarrierSpeed units per second.
			BossCarrier.transform.position += BossCarrier.transform.forward * MoveCarrierSpeed * Time.deltaTime;
		}
		
		if (TerraHit) 
		{
			// The flash eases toward white at 5 times deltaTime per frame. Once it reaches white,
			// the planet swaps to its death materials and glow. Clearing TerraHit then lets the
			// next block fade the flash out.
			HitFlashImage.color = Color.Lerp(HitFlashImage.color, Color.white, 5f * Time.deltaTime);
			if (HitFlashImage.color == Color.white)
			{
				TerraMeshRenderer.material = TerraDeathMaterial;
				TerraAtmosphereMeshRenderer.material = TeranDeathAtmosphere;
				TerraGlow.color = Color.magenta;
				TerraHit = false;
			}
		}
		
		// Runs whenever no hit is in progress, so the flash fades back to clear after the material
		// swap.
		if (!TerraHit && HitFlashImage.color != Color.clear) 
		{
			HitFlashImage.color = Color.Lerp(HitFlashImage.color, Color.clear, 5f * Time.deltaTime);
		}
		#endregion
    }

    /// <summary>
    /// Only starts the fade to black. The scene to load is chosen in Update from RestartingLevel
    /// and the player's state.
    /// </summary>
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    /// <summary>
    /// Turns off the shield of every relay that is still alive. Shields of dead relays are left as
    /// they are.
    /// </summary>
    public void ResetLiveRelays()
    {
        for (int i = 0; i < Relays.Count; i++)
        {
            if (!Relays[i].GetComponent<EnemyHealthController>().isDead)
            {
                RelayShields[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns on the shield of every relay that is still alive, using the same index pairing as
    /// ResetLiveRelays.
    /// </summary>
    public void ShieldRelaysON()
    {
        for (int i = 0; i < Relays.Count; i++)
        {
            if (!Relays[i].GetComponent<EnemyHealthController>().isDead)
            {
                RelayShields[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Activates the phase 1 weapon object and plays its effects. Stopping phase 1 later halts only
    /// the effects and leaves the object active until FireCarrierWeapon turns it off.
    /// </summary>
    public void StartMainWeaponChargePhase1()
    {
        MainWeaponPhase1.SetActive(true);

        foreach (ParticleSystem PS in MainWeaponPhase1Effects)
        {
            PS.Play();
        }
    }

    public void StopMainWeaponChargePhase1()
    {
        foreach (ParticleSystem PS in MainWeaponPhase1Effects)
        {
            PS.Stop();
        }
    }

    public void StartMainWeaponChargePhase2()
    {
        MainWeaponPhase2.SetActive(true);

        foreach (ParticleSystem PS in MainWeaponPhase2Effects)
        {
            PS.Play();
        }
    }

    public void StopMainWeaponChargePhase2()
    {
        foreach (ParticleSystem PS in MainWeaponPhase2Effects)
        {
            PS.Stop();
        }
    }

    /// <summary>
    /// The three spawn methods call every phase 1 spawner and differ only in the first two
    /// arguments passed to SpawnEnemies.
    /// </summary>
    public void SpawnBombs()
    {
        foreach (ClosureEnemySpawner CES in EnemySpawnersP1)
        {
            CES.SpawnEnemies(3, 2, true, null, false, true);
        }
    }

    public void SpawnFrigates()
    {
        foreach (ClosureEnemySpawner CES in EnemySpawnersP1)
        {
            CES.SpawnEnemies(2, 0, true, null, false, true);
        }
    }

    public void SpawnDestroyers()
    {
        foreach (ClosureEnemySpawner CES in EnemySpawnersP1)
        {
            CES.SpawnEnemies(2, 1, true, null, false, true);
        }
    }

    public void StartPhase2ShipSpawns()
    {
        // Checks first after 0.1 seconds, then every 20 seconds, until StopConstantSpawn. The
        // method is invoked by its string name, so renaming ConstantSpawnShips breaks this
        // silently. Each call schedules another repetition.
        InvokeRepeating("ConstantSpawnShips", 0.1f, 20f);
    }

    public void ConstantSpawnShips()
    {
        // Spawns only when fewer than 2 flying enemies remain. Spawners at even indices get type 0
        // and odd ones type 1. With 3 spawners, indices 0 and 2 spawn type 0 and index 1 spawns
        // type 1.
        if (LevelCounters.FlyingEnemyCounter < 2) // ok we are down to very low on ships at this point - phase2, so spawn some for the player to deal with
        {
            for (int i = 0; i < EnemySpawnersP2.Count; i++)
            {
                if (i % 2 == 0)
                {
                    EnemySpawnersP2[i].SpawnEnemies(1, 0, true, null, false, true); //friggate
                }
                else
                {
                    EnemySpawnersP2[i].SpawnEnemies(1, 1, true, null, false, true); //destroyer
                }
            }
        }
    }

    public void StopConstantSpawn()
    {
        CancelInvoke("ConstantSpawnShips");
    }

    /// <summary>
    /// Controls both the countdown in Update and the timer's visibility through its colour. The
    /// timer text itself is left unchanged.
    /// </summary>
    public void WeaponChargeState(bool State)
    {
        WeaponCharging = State;
        if (State) 
		{
			WeaponFireTimer.color = Color.red;
		}
		else
		{
			WeaponFireTimer.color = Color.clear;
		}
    }

    /// <summary>
    /// Shortens the countdown to at most 90 seconds. With 200 seconds left it becomes 90, and with
    /// 45 left it stays 45.
    /// </summary>
    public void StartCarrierMoving()
    {
        MoveCarrier = true;
        if (TimeToFire > 90f) 
        {
            TimeToFire = 90f;
        }
    }

    /// <summary>
    /// Ends the carrier encounter and stops the repeating phase 2 spawns.
    /// </summary>
    public void BossCarrierDeath()
    {
        MoveCarrier = false;

        StopConstantSpawn();

        GameObject[] EnemysToKill = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject go in EnemysToKill)
        {
            // Only enemies with a health controller are killed, by zeroing both health values and
            // marking them dead. Their death blocks are cleared first so no flowchart block runs
            // for them.
            if (go.GetComponent<EnemyHealthController>()) // just check for one to make sure its an enemybase to destroy
            {
                EnemyHealthController ehc = go.GetComponent<EnemyHealthController>();

                ehc.CallBlockOnDeath = false;
                ehc.BlockNameToCallOnDeath = string.Empty;
                ehc.ShieldHealth = 0;
                ehc.HullHealth = 0;
                ehc.isDead = true;
            }
        }

        // The fractured model takes the intact carrier's pose before that carrier is hidden. Its
        // transform stays readable while inactive, and the explosion below is placed there.
        FractureBossCarrier.transform.position = BossCarrier.transform.position;
        FractureBossCarrier.transform.rotation = BossCarrier.transform.rotation;
        BossCarrier.SetActive(false);
        // The leader object is placed 500 units along the fractured carrier's up axis.
        SepratistLeaderGO.transform.position = FractureBossCarrier.gameObject.transform.position + FractureBossCarrier.gameObject.transform.up * 500f;

		{
			// Needs PooledExplosionControl, which Start fills, so this must not be called before
			// Start has run.
			GameObject BEM = PooledExplosionControl.GetPooledLargeExplosionInstance(PooledExplosionControl.LargeShipExplosions);
			{
				ExplosionsParticleSystemScaler EPSS = BEM.GetComponent<ExplosionsParticleSystemScaler>();
				ShipExplosionPS = BEM.GetComponent<ParticleSystem>();
				ShipExplosionAS = BEM.GetComponent<AudioSource>();
			
			BEM.transform.position = BossCarrier.transform.position;
			
					BEM.SetActive(true);
					EPSS.AdjustScale(CarrierExplosionScaler);
					ShipExplosionPS.Play();
					ShipExplosionAS.Play();
                    {
                        FracturedObject fracturedObject = FractureBossCarrier.GetComponent<FracturedObject>();
                        // Scales the pooled large explosion by CarrierExplosionScaler, plays its
                        // particles and sound, then breaks the fractured carrier apart from its
                        // centre with force 500000.
                        fracturedObject.Explode(FractureBossCarrier.transform.position, 500000*1);
                    }
			}
		}
    }

    /// <summary>
    /// Switches from the phase 1 to the phase 2 weapon object, sets the weapon to shoot, and runs
    /// the flowchart block named by TerraDeathBlockName. Update calls it when the countdown reaches
    /// zero.
    /// </summary>
    public void FireCarrierWeapon()
    {
		if (MainWeaponPhase1.activeInHierarchy)
		{
			MainWeaponPhase1.SetActive(false);
		}
		
		if (!MainWeaponPhase2.activeInHierarchy)
		{
			MainWeaponPhase2.SetActive(true);
		}
		
       MainCarrierWeapon.Shoot = true;
       ThisLevelFlowChart.ExecuteBlock(TerraDeathBlockName);
    }

    /// <summary>
    /// Setting both flags makes Update fade to black and then reload this scene.
    /// </summary>
    public void RestartLevelCalled()
    {
        RestartingLevel = true;
        EndingLevel = true;
    }
	
	/// <summary>
	/// Activates the water effect and points its mesh renderer updater at the planet.
	/// </summary>
	public void AddEffectToTerra()
	{
		WaterMoveEffect.gameObject.SetActive(true);
		
		PSMeshRendererUpdater PSMRU = WaterMoveEffect.GetComponent<PSMeshRendererUpdater>();
		PSMRU.UpdateMeshEffect(TerraPlanet);
	}
	
	#region Special Scripted Spawn Calls
	/// <summary>
	/// Takes NumEnemies objects from the pool chosen by EnemyType: 0 scouts, 1 destroyers, 2
	/// proximity bombs. Any other type yields null, and nothing is spawned for it.
	/// </summary>
	public void SpawnEnemies(int NumEnemies, Transform SpawnLocation, int EnemyType, bool HuntPlayer, GameObject ProtectTarget, bool EnemyCreateOwnWayPoints, bool AddRandomSpawnPos, string DeathBlockToCall)
    {
        GameObject[] Enemys = new GameObject[NumEnemies];

        for (int i = 0; i < Enemys.Length; i++)
        {
            GameObject Enemy;

            switch (EnemyType)
            {
                case 0:
                    Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
				break;
				
				case 1:
				    Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
				break;
				
				case 2:
				    Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.ProximityBombs);
					break;

				default:
				    Enemy = null;
                break;
            }

            if (Enemy != null)
            {
                OnScreenIndicator OSI = Enemy.GetComponent<OnScreenIndicator>();
                AddOffScreenIndicator AOSI = Enemy.GetComponent<AddOffScreenIndicator>();
				
				EnemyHealthController EHC = Enemy.GetComponent<EnemyHealthController>();
				
				if (EnemyType != 2)
				{
					ActionController ecs = Enemy.GetComponent<ActionController>();

					// Each flag is written in both directions because pooled objects are reused
					// and would otherwise keep settings from an earlier spawn.
					if (EnemyCreateOwnWayPoints)
					{
						ecs.CreateOwnWayPoints = true;
					}
					else 
					if (ecs.CreateOwnWayPoints)
					{
					   ecs.CreateOwnWayPoints = false;
					}
						
					
					if (HuntPlayer)
					{
					   ecs.HuntPlayer = true;
					}
					else 
					if (ecs.HuntPlayer)
					{
					   ecs.HuntPlayer = false;
					}

					

					if (ProtectTarget != null)
					{
						ecs.ProtectTarget = ProtectTarget;
					}
					else
					{
						ecs.ProtectTarget = null;
					}


				}
				else
				{
					CloakBombController BombController = Enemy.GetComponent<CloakBombController>();

					// A bomb's Target is set only when HuntPlayer is true. Otherwise it keeps
					// whatever target it already had.
					if (HuntPlayer)
					{
						BombController.Target = Player;
					}
				}
				
                // Compared against string.Empty. A null name is not equal to it, so it takes the
                // first branch.
                if (DeathBlockToCall != string.Empty)
				{
					EHC.CallBlockOnDeath = true;
					EHC.BlockNameToCallOnDeath = DeathBlockToCall;
				}
				else 
                {
					EHC.CallBlockOnDeath = false;
					EHC.BlockNameToCallOnDeath = string.Empty;
				}

                // Enemies are parented under EnemyGOHolder. Activation comes last so health,
                // behaviour and position are set before the object is enabled.
                Enemy.transform.SetParent(EnemyGOHolder.transform);
				if (AddRandomSpawnPos)
				{
						// With AddRandomSpawnPos set, the spawn point is a point 75 units from
						// SpawnLocation in a random direction.
						Enemy.transform.position = SpawnLocation.position + Random.onUnitSphere * 75;
				}
				else 
				{
					Enemy.transform.position = SpawnLocation.position;
				}

                Enemy.SetActive(true);
                Enemys[i] = Enemy;
            }
        }
    }
	
	/// <summary>
	/// Uses FindGameObjectsWithTag, which returns only active objects tagged Enemy. Each controller
	/// found gets its dialogue flag set, and bombs are paused. ResumeAllEnemies undoes exactly
	/// these flags.
	/// </summary>
	public void PauseAllEnemies()
    {
        GameObject[] Enemys = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in Enemys)
        {
			if ((enemy.GetComponent<EnemyScoutController>()))
			{
				enemy.GetComponent<EnemyScoutController>().DialogueOn = true;
			}
			
			if ((enemy.GetComponent<EnemyWeaponController>()))
			{
			   enemy.GetComponent<EnemyWeaponController>().DialogueOn = true;
			}
			
			if ((enemy.GetComponent<TurretWeaponController>()))
			{
			   enemy.GetComponent<TurretWeaponController>().DialogueOn = true;
			}
			
			if ((enemy.GetComponent<CloakBombController>()))
			{
			   enemy.GetComponent<CloakBombController>().PauseBomb = true;
			}
			
        }
    }
	
	/// <summary>
	/// Mirrors PauseAllEnemies, clearing the same flags on the active tagged enemies at the time of
	/// the call.
	/// </summary>
	public void ResumeAllEnemies()
    {
        GameObject[] Enemys = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in Enemys)
        {
			if ((enemy.GetComponent<EnemyScoutController>()))
			{
				enemy.GetComponent<EnemyScoutController>().DialogueOn = false;
			}
			
			if ((enemy.GetComponent<EnemyWeaponController>()))
			{
			   enemy.GetComponent<EnemyWeaponController>().DialogueOn = false;
			}
			
			if ((enemy.GetComponent<TurretWeaponController>()))
			{
			   enemy.GetComponent<TurretWeaponController>().DialogueOn = false;
			}
			
			if ((enemy.GetComponent<CloakBombController>()))
			{
			   enemy.GetComponent<CloakBombController>().PauseBomb = false;
			}
			
        }
    }
	#endregion
}
