using System.Collections.Generic;
using UnityEngine;
using Fungus;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class FinalHorizonController : MonoBehaviour
{   
    /// <summary>
    /// Fungus flowchart, found by tag in Start.
    /// </summary>
    Flowchart ThisLevelFlowChart;

    //Level Boundary Refs
    LevelBoundaryController LevelBoundaryControl;


    //Camera
    ShipCamFollow CameraFollow;

    //Player Ref
    GameObject Player;
    InventoryController PlayerInventoryControl;
    PlayerHealth PlayerHealthControl;
    ShipMovement PlayerControl;
    PlayerWeaponController PlayerWeaponControl;
    PlayerWarpFuel PlayerFuelControl;

    public Transform PlayerWarpInStartPos; //For editor start pos driven by mission

    //Grabbed Mission Level or Boss Level from
    public GameObject LevelBoundary;

    //Objectives Support
    ObjectiveController ObjectiveControl;
    public List<string> ObjectivesDescription = new List<string>();

    //Solar System Support
    SolarSystemNavigation SolarSystemNavigationControl;

    //Sector Warp Check
    public bool EndingLevel;
    public string NextLevel;
    public int ThisLevelsMissionNumber;

    //Level Fader
    public Image CanvasFader;

    //Audio Controlelr Ref
    AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab; //Used if no audio controller found, app ready state.

    //Enemy Spawn Controller
    public GameObject EnemyGOHolder; //Storage for spawned enemies

    //Enemy List of Current Enemies Spawned
    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();

    //Object Pool Ref
    PooledObjectController PooledObjectControl;

    public float PlayerDistance;

    //FadeRate
    public int ThisEpisodeNumber = 1;
    public float FadeInRate = 3;
    public float FadeOutRate = 1f;

    [Space(20)]
    [Header("Canvas Info")]
    [Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

    [Space(20)]
    [Header("UI References")]
    [Space(10)]

    //Hack Slider
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public Text HackSliderText;
    public Text CockPitHackSliderText;
    AudioSource HackSliderAS;

    //Level 2 - Boss Hack Support
    public ParticleSystem MainLevelWarpEffect;
    public ParticleSystem[] SubWarpEffects;
    public bool GetOutOfWarp; //For last attack before player can leave level
    public ParticleSystem InwardEffect;
    public ParticleSystem OutwardEffect;
    public ParticleSystem HorizonEffect;

    //Collapse End level for achievement
    public bool WarpFieldCollapse;

    //For Restarting a level
    public bool RestartingLevel;

    //Level Fade Color
    public Color FadeOutColor;

    //Warp Effect needs to stay in same spot
    Vector3 WarpOrigin;

    private void Awake()
    {
        //Makes sure game starting at set time scale
        Time.timeScale = 1;

        Player = GameObject.FindGameObjectWithTag("Player");


        //Get ObjectPooler ref
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();


        //Get Player Refs
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();


        //Set Player Start Pos
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        // The player begins the level in the warp-in state at the mission start position.
        PlayerControl.Warping = true;

        //Set Collapse Warp
        WarpFieldCollapse = false;

        //Set Restarting Level
        RestartingLevel = false;

        //Make sure Fader is black
        CanvasFader.color = Color.black;

        //Make sure level isn't ending
        EndingLevel = false;


        //Objective Support - Not in MissionIntroPrints
        if (ObjectiveControl == null)
        {
            // The null check never skips this lookup, because nothing has assigned the field yet.
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }

        //Get level number from build index
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

    }



    // Use this for initialization
    void Start()
    {
        //Turn off slider at start
        HackSlider.gameObject.SetActive(false);

        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();

        CockPitHackSlider.gameObject.SetActive(false);
        HackSliderAS = HackSlider.GetComponent<AudioSource>();

        // The start position is stored so the collapse shake can jitter the warp effect around a
        // fixed point instead of drifting away.
        WarpOrigin = MainLevelWarpEffect.gameObject.transform.position;

        // Any fade colour set in the Inspector is overwritten here, so a new colour must be
        // applied after Start through ChangeFadeOutColor.
        FadeOutColor = Color.black;

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;


        //Get Level Audio Controller
        if (AudioControl == null)
        {
            AudioControl = FindObjectOfType<AudioManager>();

            //Used same in LevelMissionBuilder but will correct AudioControl references of not found.
            if (AudioControl == null)
            {
                //If no audio controller found check if Audio Control Game Object exists
                AudioManagerGO = Instantiate(AudioManagerGOPrefab);
                AudioManagerGO.name = "AudioManagerGO - DDOL";
            }
        }

        //Update AudioManager Refs
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(7);

        //Loop through objective descriptions
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            // Indexes into the controller's existing array, so it must have at least as many slots
            // as ObjectivesDescription.
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }

        //Updat Objective Descriptions
        ObjectiveControl.UpdateNewObjectiveDescriptions();


        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        // Success and failure are judged by this controller's PlayerOOBFail rather than the ship's
        // OOB flag.
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();
    }

    // Update is called once per frame
    void Update()
    {
        //Check if level is ending
        if (EndingLevel == false && CanvasFader.color != Color.clear)
        {
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.clear, Time.deltaTime * FadeInRate);

            // Snaps to clear, because the proportional lerp would otherwise never reach it. This
            // level keeps its fade-in rate constant.
            if(CanvasFader.color.a < 0.05f)
            {
                CanvasFader.color = Color.clear;
            }

        }

        //Check if level is ending
        if (EndingLevel == true && CanvasFader.color != FadeOutColor)
        {
            // The fade-out targets FadeOutColor, so if that colour's alpha is 0.95 or lower the
            // threshold below is never passed and no scene loads.
            CanvasFader.color = Color.Lerp(CanvasFader.color, FadeOutColor, Time.deltaTime * FadeOutRate);

            //Check for full fade
            if (CanvasFader.color.a > 0.95f)
            {
                //Check for restart level
                if(RestartingLevel == true)
                {
                    // A restart puts back the starting inventory and reloads this build index.
                    PlayerInventoryControl.ReinstateInitialInventory();

                    //Reload this level
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                //Check for succesful level and not dead
                if (RestartingLevel == false && PlayerHealthControl.isDead == false && LevelBoundaryControl.PlayerOOBFail == false)
                {
                    //Check for game progress
                    if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        //Update Game Controller
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }
                    //Check for next level to show
                    if (GameData.GameManager.NextLevelToShow < (ThisLevelsMissionNumber + 1))
                    {
                        // Progress only moves forward: a replay never lowers LastLevelFinished or
                        // NextLevelToShow.
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }

                    PlayerInventoryControl.UpdateGameDataInventory();


                    //Load Boss Scene
                    GameData.GameManager.NextSceneForLoadingScene = 9;
                    // Success goes to build index 9, while failure goes to 3.
                    SceneManager.LoadScene("LoadingScreenScene");

                }

                //Check for player dead or OOB
                if (RestartingLevel == false)
                {
                    // This is exclusive with the success branch above, because that one needs the
                    // player alive and in bounds.
                    if (PlayerHealthControl.isDead == true || LevelBoundaryControl.PlayerOOBFail == true)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();

                        //Load Mission Prints
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }

                //Make sure level keeps fited color screen while loading next level
                CanvasFader.color = FadeOutColor;

            }// CanvasFader

        } //End if End level


        if(WarpFieldCollapse == true)
        {
            ParticleSystem.MainModule inwardMain = InwardEffect.main;
            ParticleSystem.MainModule outwardMain = OutwardEffect.main;
            ParticleSystem.MainModule horizonMain = HorizonEffect.main;
            ParticleSystem.ShapeModule horizonShape = HorizonEffect.shape;

            // MoveTowards works on the constant value only, so any curve or random start size is
            // replaced. Each effect stops growing at its cap: the inward one reaches 250 after
            // about 12.5 seconds, starting from 0.
            inwardMain.startSize = Mathf.MoveTowards(inwardMain.startSize.constant, 250, Time.deltaTime * 20);
            outwardMain.startSize = Mathf.MoveTowards(outwardMain.startSize.constant, 500, Time.deltaTime * 40);

            horizonMain.startSize = Mathf.MoveTowards(horizonMain.startSize.constant, 5000, Time.deltaTime * 160);
            // The radius grows to 20000 at 7500 per second, about 2.7 seconds, so the horizon
            // spreads out well before its particles reach full size.
            horizonShape.radius = Mathf.MoveTowards(horizonShape.radius, 20000, Time.deltaTime * 7500);


            // The camera shake has no cap. It keeps building by 1.15 per second for as long as the
            // collapse runs.
            CameraFollow.ShakeIntensity += 1.15f * Time.deltaTime;
            CameraFollow.Frequency += 1.15f * Time.deltaTime;

            // The offset is worked out from WarpOrigin each frame, so the jitter stays within 2
            // units instead of building up.
            MainLevelWarpEffect.gameObject.transform.position = WarpOrigin + Random.insideUnitSphere * 2;
        }
    }//End Update


    //FLOWCHART CALLABLES
    public void FadeOutLevel()
    {
        EndingLevel = true;
    }

    public void ChangeFadeOutColor(Color FadeOutCol)
    {
        //Change to new fade out color
        FadeOutColor = FadeOutCol;
    }

    /// <summary>
    /// Unlike the other mission, turrets are not paused here. Only scout and weapon scripts are.
    /// </summary>
    public void PauseAllEnemies()
    {
        //Check for enemies
        GameObject[] GameObjectWithTags = GameObject.FindGameObjectsWithTag("Enemy");

        //Loop through all enemies in level
        for (int i = 0; i < GameObjectWithTags.Length; i++)
        {
            //Pause Enemy Script
            if (GameObjectWithTags[i].GetComponent<EnemyScoutController>())
            {
                GameObjectWithTags[i].GetComponent<EnemyScoutController>().DialogueOn = true;
            }

            //Pasue Enemy Weapon Script
            if (GameObjectWithTags[i].GetComponent<EnemyWeaponController>())
            {
                GameObjectWithTags[i].GetComponent<EnemyWeaponController>().DialogueOn = true;
            }
        }
    }

    public void ResumeAllEnemies()
    {
        //Check for enemies
        GameObject[] GameObjectWithTags = GameObject.FindGameObjectsWithTag("Enemy");

        //Loop through all enemies in level
        for (int i = 0; i < GameObjectWithTags.Length; i++)
        {
            //Resume Enemy Script
            if (GameObjectWithTags[i].GetComponent<EnemyScoutController>())
            {
                GameObjectWithTags[i].GetComponent<EnemyScoutController>().DialogueOn = false;
            }

            //Resume Enemy Weapon Script
            if (GameObjectWithTags[i].GetComponent<EnemyWeaponController>())
            {
                GameObjectWithTags[i].GetComponent<EnemyWeaponController>().DialogueOn = false;
            }
        }
    }

    /// <summary>
    /// Only active objects with both a scout controller and a health controller are killed, so
    /// other enemy kinds survive.
    /// </summary>
    public void DestroyAllEnemies()
    {

        //Check for enemies
        GameObject[] GameObjectWithTags = GameObject.FindGameObjectsWithTag("Enemy");

        //Loop through all enemies in level
        for (int i = 0; i < GameObjectWithTags.Length; i++)
        {
            //Only kill regular enemies
            if (GameObjectWithTags[i].activeInHierarchy && GameObjectWithTags[i].GetComponent<EnemyScoutController>() && GameObjectWithTags[i].GetComponent<EnemyHealthController>())
            {
                // The death block call is switched off before isDead is set, so clearing the level
                // does not trigger each enemy's flowchart block.
                GameObjectWithTags[i].GetComponent<EnemyHealthController>().CallBlockOnDeath = false;
                GameObjectWithTags[i].GetComponent<EnemyHealthController>().isDead = true;
            }
        }//End for Enemies
    }

    /// <summary>
    /// EnemyType 0 gives scouts and 1 gives destroyers. Any other value also gives scouts.
    /// NumEnemies of zero spawns nothing.
    /// </summary>
    public void SpawnEnemies(int EnemyType, int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool HuntPlayer, GameObject ProtectTarget, string DeathBlockToCall)
    {
        //Spawn Enemies at current boss position
        GameObject[] EnemySpawns = new GameObject[NumEnemies];

        //Set Enemy Type
        for (int i = 0; i < EnemySpawns.Length; i++)
        {

            switch (EnemyType)
            {
                //Spawning ScoutShips
                case 0:
                    EnemySpawns[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                    break;
                //Spawning Destroyers
                case 1:
                    EnemySpawns[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
                    break;
                //Spawning ScoutShips - Default is Scout
                default:
                    EnemySpawns[i] = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                    break;
            }

            // The pool can return null, for example when it is empty, so that slot is skipped and
            // fewer enemies than asked for may spawn.
            if(EnemySpawns[i] != null)
            {
                //For Enemy AI
                ActionController enemyAI = EnemySpawns[i].GetComponent<ActionController>();
                EnemyHealthController enemyHealth = EnemySpawns[i].GetComponent<EnemyHealthController>();

                //Spawn At Given Location, optionally at a random point 500 away
                if (AddRandomRangeToSpawnLocation == true)
                {
                    // onUnitSphere puts the enemy exactly 500 units from SpawnLocation in a random
                    // direction, never inside that radius.
                    EnemySpawns[i].transform.position = SpawnLocation + Random.onUnitSphere * 500;
                }
                else
                {
                    EnemySpawns[i].transform.position = SpawnLocation;
                }

                //Decide if Enemy uses it's own movement
                if (EnemyCreateOwnWayPoints == true)
                {
                    // Pooled enemies keep their old settings, so every flag is written on each
                    // spawn rather than left at its previous value.
                    enemyAI.CreateOwnWayPoints = true;
                }
                else
                {
                    //Make sure false if not true
                    if (enemyAI.CreateOwnWayPoints == true)
                    {
                        enemyAI.CreateOwnWayPoints = false;
                    }
                }

                //Decide if Enemy should HuntPlayer
                if (HuntPlayer == true)
                {
                    enemyAI.HuntPlayer = true;
                }
                else
                {
                    //Make sure false if not true
                    if (enemyAI.HuntPlayer == true)
                    {
                        enemyAI.HuntPlayer = false;
                    }
                }

                //Set to a ProtectTarget
                if (ProtectTarget)
                {
                    // A null target leaves whatever ProtectTarget the pooled enemy had from an
                    // earlier use.
                    enemyAI.ProtectTarget = ProtectTarget;
                }

                // Only string.Empty counts as having no block. A null string takes the first
                // branch.
                if (DeathBlockToCall != string.Empty)
                {
                    //Call Block when enemy dies
                    enemyHealth.CallBlockOnDeath = true;
                    enemyHealth.BlockNameToCallOnDeath = DeathBlockToCall;
                }
                else
                {
                    enemyHealth.CallBlockOnDeath = false;
                    enemyHealth.BlockNameToCallOnDeath = string.Empty;
                }


                //Set HuntTarget to null
                enemyAI.AITarget = null;


                //Move Enemy to be a child under the "Enemies" parent in a new level
                EnemySpawns[i].transform.SetParent(EnemyGOHolder.transform);

                //Spawn!!
                EnemySpawns[i].SetActive(true);

                //Add Enemy to CurrentSpawnedEnemies List
                CurrentSpawnedEnemies.Add(EnemySpawns[i]);


            }//End NULL check




        }//End for Enemy spawns

    }// End Spawn Method

    public void ReduceWarpEffect()
    {
        // Enabling the Animator lets its clip take over the effect, so this works only once per
        // enable.
        MainLevelWarpEffect.GetComponent<Animator>().enabled = true;
    }

    public void StartWarpCollapse()
    {
        //Start Effects Playing
        InwardEffect.Play();
        OutwardEffect.Play();
        HorizonEffect.Play();

        // Update grows the effects and camera shake from now on. No code here sets this back to
        // false.
        WarpFieldCollapse = true;
    }

    public void RestartLevelCalled()
    {
        //Call this method to restart a level
        RestartingLevel = true;
        // Both flags must be set: EndingLevel starts the fade, and RestartingLevel makes the
        // fade's end reload this level.
        EndingLevel = true;
    }


}//End Controller
