/*
 * Runs one mission scene. On load it pushes the scene's objective texts to the objective
 * controller and starts level music, then in Start it finds the flowchart, boundary, pool and
 * player components by tag and puts the player ship into a warp toward the start point. Each frame
 * Update fades the screen in from black. Once EndingLevel is set, it fades back to black and, at
 * full fade, takes one of three exits through the loading screen: reload this scene, record
 * progress and go on, or restore the inventory and leave. The public methods spawn pooled enemy
 * and friendly ships, steer friendlies, pause, resume or kill tagged enemies, restore missiles,
 * and start the ending or a restart; they rely on the references Start caches.
 */
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class KnifesPointController : MonoBehaviour {

    Flowchart ThisLevelFlowChart;
    LevelBoundaryController LevelBoundaryControl;
    GameObject Player;
    InventoryController PlayerInventoryControl;
    PlayerHealth PlayerHealthControl;
    ShipMovement PlayerControl;
    PlayerWarpFuel PlayerFuelControl;
    PlayerWeaponController PlayerWeaponControl;
    ShipCamFollow CameraFollow;
    /// <summary>
    /// Point the player ship warps to at mission start; Start hands both the transform and its
    /// position to ShipMovement.
    /// </summary>
    public Transform PlayerWarpInStartPos;

    public GameObject LevelBoundary;

    ObjectiveController ObjectiveControl;

    /// <summary>
    /// Set true to switch Update from fading in to fading out, after which the level exits at full
    /// black; Start resets it to false.
    /// </summary>
    public bool EndingLevel;

    /// <summary>
    /// Overwritten in Start with the active scene's build index, so the inspector value is not
    /// kept; a restart loads this index again.
    /// </summary>
    public int ThisEpisodeNumber;
    /// <summary>
    /// On a successful exit, NextLevelToShow is raised to at least this number plus one, e.g. 4
    /// gives 5.
    /// </summary>
    public int ThisLevelsMissionNumber;

    public Image Fader;
    /// <summary>
    /// Multiplier on Time.deltaTime for the fade-in lerp; Update lowers it to 1 once alpha falls to
    /// 0.5, so it changes at runtime.
    /// </summary>
    public float FadeInRate = 3.0f;
    public float FadeOutRate = 1.0f;

    AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    public GameObject EnemyGOHolder;

    PooledObjectController PooledObjectControl;

    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public AudioSource HackSliderAS;
    public Text HackSliderText;
    public Text CockPitHackSliderText;

    /// <summary>
    /// Set by RestartLevelCalled; at full fade-out it selects the reload-this-scene exit over the
    /// other two.
    /// </summary>
    public bool RestartingLevel;

    [Space(20f)]
    [Header("Canvas Info")]
    [Space(10f)]

    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;

    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

    [Space(20f)]
    [Header("Friendly Fleet Info")]
    [Space(10f)]

    public Transform FriendlySpawnPoint;

    /// <summary>
    /// Missile count read from GameData in Start and written back by ReGroupInventory.
    /// </summary>
    public int MissileCountForReGroup;

    [Space(20f)]
    [Header("Enemy Fleet Info")]
    [Space(10f)]

    public Transform EnemySpawnPoint;

    /// <summary>
    /// Copied by index into the ObjectiveController's descriptions in Awake: entry i goes to slot
    /// i.
    /// </summary>
    public List<string> ObjectivesDescription = new List<string>();

    /// <summary>
    /// Runs before Start, so objective text and music are set up before any scene references are
    /// cached.
    /// </summary>
    void Awake()
    {
        GetAudioControl();
        SetObjectiveInfo();
    }

    void Start () {
        // Time scale is global and survives scene loads, so this undoes any pause or slowdown
        // carried in from another scene.
        Time.timeScale = 1;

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
        // The ship is told where the mission starts and put into warp toward it.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        // WarpToPos too, in case the ship's Start has already read MissionStartPos.
        PlayerControl.WarpToPos = PlayerWarpInStartPos.position;
        PlayerControl.Warping = true;

        // The fader is forced active and opaque black so Update can fade the scene in from full
        // black.
        if(!Fader.gameObject.activeInHierarchy)
        {
            Fader.gameObject.SetActive(true);
        }

        Fader.color = Color.black;

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        EndingLevel = false;

        // Both hack sliders start hidden and empty.
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
        HackSlider.value = 0f;
        CockPitHackSlider.value = 0f;

        // Snapshot taken once; later missile use does not change it, so ReGroupInventory can
        // restore the start-of-level count.
        MissileCountForReGroup = GameData.GameManager.Missiles;
    }

    /// <summary>
    /// Finds the ObjectiveController if none is cached, then overwrites its descriptions one by
    /// one. Its ObjectiveDescription must have at least as many slots as ObjectivesDescription has
    /// entries, or the indexing throws; extra slots keep their old text. An empty list changes no
    /// text but still triggers UpdateNewObjectiveDescriptions.
    /// </summary>
    void SetObjectiveInfo()
    {
        if(ObjectiveControl == null)
        {
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        for(int i = 0; i < ObjectivesDescription.Count; i++)
        {
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }

        ObjectiveControl.UpdateNewObjectiveDescriptions();
    }

    /// <summary>
    /// Creates an audio manager from the prefab only when none is found, names the new one, and
    /// then makes every call through the static AudioManager.AudioControl rather than the local
    /// reference.
    /// </summary>
    void GetAudioControl()
    {
        //Find Audio Control Script Object -> If no AudioControl found -> Instantiate New AudioMAnagerGO
        AudioControl = FindObjectOfType<AudioManager>();

        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab) as GameObject;

            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        AudioManager.AudioControl.UpdateAudioManagerAudioSources();

        //Make Sure MainMenuActive is false for proper (i.e. In Scene) level audio
        AudioManager.AudioControl.MainMenuActive = false;

        //Need to call LoadedNewLevel(LevelNum) to ID the playlist to choose music from -> Returns After New AudioClip is Chosen
        AudioManager.AudioControl.LoadedNewLevel(11);
    }

    void Update()
    {
        // Fade-in: each frame moves the fader colour a fraction deltaTime × FadeInRate of the way
        // to clear. At 60 fps and rate 3 that fraction is 0.05, so alpha goes 1 → 0.95 → 0.9025.
        // Once alpha reaches 0.5 the rate drops to 1, slowing the rest of the fade to 1/60 per
        // frame.
        if(EndingLevel == false && Fader.color != Color.clear)
        {
            Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);

            if(Fader.color.a <= 0.5f)
            {
                FadeInRate = 1.0f;
            }

            //Fader alpha not clearing from 0.5 to ZERO -> Hard Code Exact CLEAR for Alpha
            if(Fader.color.a < 0.05f)
            {
                Fader.color = Color.clear;
            }
        }

        // Fade-out uses the same lerp toward black at FadeOutRate; the exit logic below runs only
        // once alpha passes 0.95.
        if(EndingLevel == true && Fader.color != Color.black)
        {
            Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);

            if (Fader.color.a > 0.95f)
            {
                //CALL NEXT SCENE -> PLAYER DIED -> RESTART LEVEL

                if (RestartingLevel == true)
                {
                    // Restart exit: the inventory goes back to its start-of-level state and the
                    // loading screen is told to load this scene's build index.
                    PlayerInventoryControl.ReinstateInitialInventory();

                    //Load Scene Episode X - Level X
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                // Success exit, taken only when not restarting, the player is alive and not out of
                // bounds. Progress values are only ever raised, never lowered, so replaying an
                // earlier level keeps later progress.
                if (RestartingLevel == false && PlayerHealthControl.isDead == false && LevelBoundaryControl.PlayerOOBFail == false)
                {
                    //Update GameData.GameManager Variables for Level Progression
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }

                    //Need to Get Mission Number Here - After Player Destroys Boss - Set Next Level to Show Accordingly
                    if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
                    {
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }

                    // The inventory is saved to GameData only on this path; the other two exits
                    // restore the initial inventory instead.
                    PlayerInventoryControl.UpdateGameDataInventory();

                    //Load Scene -> Next Level
                    GameData.GameManager.NextSceneForLoadingScene = 3;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                // Failure exit on death or leaving the boundary: the inventory is restored and the
                // same scene index as the success path is loaded.
                if (RestartingLevel == false)
                {
                    if (PlayerHealthControl.isDead == true || LevelBoundaryControl.PlayerOOBFail == true)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();

                        //Load Scene -> Next Level
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }

                // Snapping to exact black makes the outer condition false on later frames, so the
                // exit branch runs only on this frame.
                Fader.color = Color.black;
            }
                
        }
    }

    /// <summary>
    /// Interceptors come from the scout pool (type 0). Each spawns around EnemySpawnPoint with a
    /// random offset, follows set waypoints, does not hunt the player, has no fixed target, may
    /// target other fighters and carries the given death block name.
    /// </summary>
    public void LaunchEnemyInterceptorWing(int NumInterceptorsToLaunch)
    {
        SpawnEnemies(NumInterceptorsToLaunch, 0, EnemySpawnPoint.position, true, false, false, null, false, true, "InterceptorDeath");
    }

    /// <summary>
    /// Corvettes use the destroyer pool (type 1) with the same settings as interceptors.
    /// </summary>
    public void LaunchEnemyCorvetteWing(int NumCorvettesToLaunch)
    {
        SpawnEnemies(NumCorvettesToLaunch, 1, EnemySpawnPoint.position, true, false, false, null, false, true, "CorvetteDeath");
    }

    /// <summary>
    /// Corvettes are spawned before interceptors; both share the FinalWaveDeath block name.
    /// </summary>
    public void LaunchFinalWingedAttack(int NumInterceptors, int NumCorvettes)
    {
        SpawnEnemies(NumCorvettes, 1, EnemySpawnPoint.position, true, false, false, null, false, true, "FinalWaveDeath");
        SpawnEnemies(NumInterceptors, 0, EnemySpawnPoint.position, true, false, false, null, false, true, "FinalWaveDeath");
    }

    /// <summary>
    /// Resets GameData's missile count to the value captured in Start and has the player's missile
    /// controller refresh from it.
    /// </summary>
    public void ReGroupInventory()
    {
        GameData.GameManager.Missiles = MissileCountForReGroup;

        Player.GetComponent<PlayerMissileFiringController>().UpdateMissileInfo();
    }

    /// <summary>
    /// Points every tagged friendly that has an action controller at the friendly spawn point;
    /// tagged objects without one are skipped.
    /// </summary>
    public void RecallFriendlies()
    {
        //Recall FriendlyFightersToTheFlagShip - GOTO FlagShip position
        GameObject[] Friendlies = GameObject.FindGameObjectsWithTag("FriendlyFighter");

        for(int i = 0; i < Friendlies.Length; i++)
        {
            if(Friendlies[i].GetComponent<FrendlyFighterActionController>())
            {
                Friendlies[i].GetComponent<FrendlyFighterActionController>().Target = FriendlySpawnPoint.gameObject;
            }
        }
    }

    /// <summary>
    /// Clearing Target undoes RecallFriendlies for every tagged friendly with an action controller.
    /// </summary>
    public void ReleaseFriendlies()
    {
        GameObject[] Friendlies = GameObject.FindGameObjectsWithTag("FriendlyFighter");

        for (int i = 0; i < Friendlies.Length; i++)
        {
            if (Friendlies[i].GetComponent<FrendlyFighterActionController>())
            {
                Friendlies[i].GetComponent<FrendlyFighterActionController>().Target = null;
            }
        }
    }

    /// <summary>
    /// Turns off the death-block callback only on friendlies that exist now; ships spawned later by
    /// SpawnFriendlies with a non-empty block name get it back.
    /// </summary>
    public void RemoveFriendlyRespawnAbility()
    {
        GameObject[] Friendlies = GameObject.FindGameObjectsWithTag("FriendlyFighter");

        for (int i = 0; i < Friendlies.Length; i++)
        {
            if (Friendlies[i].GetComponent<FriendlyFighterHealthController>())
            {
                Friendlies[i].GetComponent<FriendlyFighterHealthController>().CallBlockOnDeath = false;
                Friendlies[i].GetComponent<FriendlyFighterHealthController>().BlockNameToCallOnDeath = string.Empty;
            }
        }
    }

    /// <summary>
    /// Takes NumEnemies instances from the pool chosen by ShipType (0 scouts, 1 destroyers),
    /// configures each one and activates it under EnemyGOHolder. A count of zero spawns nothing,
    /// and a negative count throws when the array is created. An unknown ShipType or a null from
    /// the pool leaves that slot empty and it is skipped.
    /// </summary>
    public void SpawnEnemies(int NumEnemies, int ShipType, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool HuntPlayer, GameObject AITarget, bool ReduceVisibility, bool TargetOtherFighters, string DeathBlockToCall)
    {
        GameObject[] EnemyGO = new GameObject[NumEnemies];

        for (int i = 0; i < EnemyGO.Length; i++)
        {
            switch (ShipType)
            {

                    case 0:

                    EnemyGO[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);

                        break;

                    case 1:

                    EnemyGO[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);

                        break;

                    default:

                    EnemyGO[i] = null;

                        break;
            }


            if (EnemyGO[i] != null)
            {
                //Manual Instantiator -> Spawn CorvetteGO at Game Object T/R
                ActionController ActionControl = EnemyGO[i].GetComponent<ActionController>();
                EnemyHealthController EnemyHealthControl = EnemyGO[i].GetComponent<EnemyHealthController>();
                OnScreenIndicator ScreenIndicator = EnemyGO[i].GetComponent<OnScreenIndicator>();
                AddOffScreenIndicator AddIndicatorController = EnemyGO[i].GetComponent<AddOffScreenIndicator>();

                // Only a true value changes the indicator distances; with false they keep whatever
                // the instance already had.
                if(ReduceVisibility == true)
                {
                    ScreenIndicator.IndicatorShrinkDistance = 1000;
                    ScreenIndicator.IndicatorHideDistance = 1000;
                    AddIndicatorController.DistanceToHidIndicator = 1000;
                    AddIndicatorController.DistanceToReduceIndicator = 1000;
                }

                // Random offset: a random unit-sphere point scaled to 500 with x zeroed, so ships
                // spread in the Y–Z plane within 500 units. For example, (0.6, 0.8, 0) × 500 =
                // (300, 400, 0) becomes (0, 400, 0).
                if(AddRandomRangeToSpawnLocation == true)
                {
                    Vector3 SpawnRR = Random.onUnitSphere * 500f;
                    SpawnRR.x = 0.0f;
                    EnemyGO[i].transform.position = SpawnLocation + SpawnRR;
                }

                else
                {
                    EnemyGO[i].transform.position = SpawnLocation;
                }


                // Each AI flag is written for both true and false, so a pooled instance reused
                // from an earlier spawn does not keep that spawn's setting.
                if(EnemyCreateOwnWayPoints == true)
                {
                    ActionControl.CreateOwnWayPoints = true;
                }

                if(EnemyCreateOwnWayPoints == false)
                {
                    if(ActionControl.CreateOwnWayPoints == true)
                    {
                        ActionControl.CreateOwnWayPoints = false;
                    }
                }

                if(HuntPlayer == true)
                {
                    ActionControl.HuntPlayer = true;
                }
                
                if(HuntPlayer == false)
                {
                    if(ActionControl.HuntPlayer == true)
                    {
                        ActionControl.HuntPlayer = false;
                    }
                }

                if(AITarget != null)
                {
                    ActionControl.AITarget = AITarget;
                }

                if(AITarget == null)
                {
                    if(ActionControl.AITarget != null)
                    {
                        ActionControl.AITarget = null;
                    }
                }

                if(TargetOtherFighters == true)
                {
                    ActionControl.TargetOtherFighters = true;
                }

                if(TargetOtherFighters == false)
                {
                    if(ActionControl.TargetOtherFighters == true)
                    {
                        ActionControl.TargetOtherFighters = false;
                    }
                }

                // Only the exact empty string turns the death callback off; any other value, null
                // included, turns it on with that name.
                if(DeathBlockToCall != string.Empty)
                {
                    EnemyHealthControl.CallBlockOnDeath = true;
                    EnemyHealthControl.BlockNameToCallOnDeath = DeathBlockToCall;
                }

                if(DeathBlockToCall == string.Empty)
                {
                    EnemyHealthControl.CallBlockOnDeath = false;
                    EnemyHealthControl.BlockNameToCallOnDeath = string.Empty;
                }


				// Parenting and activation come last, after position and AI settings are in place.
				EnemyGO[i].transform.SetParent(EnemyGOHolder.transform);
				EnemyGO[i].SetActive (true);
			}
		}
	}

    /// <summary>
    /// Works like SpawnEnemies but takes from the Terran scout (0) or destroyer (1) pools. It sets
    /// no parent and has no hunting, visibility or fighter-targeting options.
    /// </summary>
    public void SpawnFriendlies(int NumFriendlies, int ShipType, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, GameObject AITarget, string DeathBlockToCall)
    {
        GameObject[] EnemyGO = new GameObject[NumFriendlies];

        for (int i = 0; i < EnemyGO.Length; i++)
        {
            switch (ShipType)
            {

                case 0:

                    EnemyGO[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.TerranScouts);

                    break;

                case 1:

                    EnemyGO[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.TerranDestroyers);

                    break;

                default:

                    EnemyGO[i] = null;

                    break;
            }


            if (EnemyGO[i] != null)
            {
                //Manual Instantiator -> Spawn CorvetteGO at Game Object T/R
                FrendlyFighterActionController ActionControl = EnemyGO[i].GetComponent<FrendlyFighterActionController>();
                FriendlyFighterHealthController EnemyHealthControl = EnemyGO[i].GetComponent<FriendlyFighterHealthController>();
                OnScreenIndicator ScreenIndicator = EnemyGO[i].GetComponent<OnScreenIndicator>();
                AddOffScreenIndicator AddIndicatorController = EnemyGO[i].GetComponent<AddOffScreenIndicator>();

                if (AddRandomRangeToSpawnLocation == true)
                {
                    Vector3 SpawnRR = Random.onUnitSphere * 500f;
                    SpawnRR.x = 0.0f;
                    EnemyGO[i].transform.position = SpawnLocation + SpawnRR;
                }
                else
                {
                    EnemyGO[i].transform.position = SpawnLocation;
                }

                if (EnemyCreateOwnWayPoints == true)
                {
                    ActionControl.CreateOwnWayPoints = true;
                }

                if (EnemyCreateOwnWayPoints == false)
                {
                    if (ActionControl.CreateOwnWayPoints == true)
                    {
                        ActionControl.CreateOwnWayPoints = false;
                    }
                }

                if (DeathBlockToCall != string.Empty)
                {
                    EnemyHealthControl.CallBlockOnDeath = true;
                    EnemyHealthControl.BlockNameToCallOnDeath = DeathBlockToCall;
                }

                if (DeathBlockToCall == string.Empty)
                {
                    EnemyHealthControl.CallBlockOnDeath = false;
                    EnemyHealthControl.BlockNameToCallOnDeath = string.Empty;
                }

                // Where present, the warp-in-from-distance component is disabled and the scout
                // movement controller enabled before the ship is activated.
                if(EnemyGO[i].GetComponent<ShipWarpInFromDistance>())
                {
                    EnemyGO[i].GetComponent<ShipWarpInFromDistance>().enabled = false;
                }

                if(EnemyGO[i].GetComponent<TerranScoutMoveController>())
                {
                    EnemyGO[i].GetComponent<TerranScoutMoveController>().enabled = true;
                }

                EnemyGO[i].SetActive(true);
            }
        }
    }
   
    /// <summary>
    /// Starts the fade-out; which exit Update takes is decided at full fade from RestartingLevel,
    /// player death and the boundary fail flag.
    /// </summary>
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    /// <summary>
    /// Sets DialogueOn on the scout and weapon controllers of every Enemy-tagged object that has
    /// them; ResumeAllEnemies clears it again.
    /// </summary>
    public void PauseAllEnemies()
    {
        //Pause all Scouts and Destroyers
        GameObject[] ScoutDestroyCount = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject EnemyFlyers in ScoutDestroyCount)
        {
            if(EnemyFlyers.GetComponent<EnemyScoutController>())
            {
                EnemyFlyers.GetComponent<EnemyScoutController>().DialogueOn = true;
            }

            if(EnemyFlyers.GetComponent<EnemyWeaponController>())
            {
                EnemyFlyers.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
        }
    }

    public void ResumeAllEnemies()
    {

        GameObject[] ScoutDestroyCount = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject EnemyFlyers in ScoutDestroyCount)
        {
            if (EnemyFlyers.GetComponent<EnemyScoutController>())
            {
                EnemyFlyers.GetComponent<EnemyScoutController>().DialogueOn = false;
            }

            if (EnemyFlyers.GetComponent<EnemyWeaponController>())
            {
                EnemyFlyers.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
        }
    }

    /// <summary>
    /// Sets hull health to zero on every Enemy-tagged object with a health controller instead of
    /// destroying it here, which leaves the outcome to that controller.
    /// </summary>
    public void DestroyAllEnemies()
    {

        GameObject[] ScoutDestroyCount = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject EnemyFlyers in ScoutDestroyCount)
        {
            if (EnemyFlyers.GetComponent<EnemyHealthController>())
            {
                EnemyFlyers.GetComponent<EnemyHealthController>().HullHealth = 0f;
            }

        }
    }

    /// <summary>
    /// RestartingLevel makes the full-fade exit reload this scene regardless of player state.
    /// </summary>
    public void RestartLevelCalled()
    {
        //Pause Game - Restart Current Level
        RestartingLevel = true;
        EndingLevel = true;
    }

}
