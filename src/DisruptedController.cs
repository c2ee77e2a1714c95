using System.Collections.Generic;
using UnityEngine;
using Fungus;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DisruptedController : MonoBehaviour
{   
    //Flowchart Ref
    Flowchart ThisLevelFlowChart;

    //Level Boundary Support
    public LevelBoundaryController LevelBoundaryControl;

    //Player refs
    GameObject Player;
    InventoryController PlayerInventoryControl;
    PlayerHealth PlayerHealthControl;
    ShipMovement PlayerControl;
    PlayerWeaponController PlayerWeaponControl;
    PlayerWarpFuel PlayerFuelControl;
    public Transform PlayerWarpInStartPos; //For editor start pos driven by mission

    //Level Objectives Support
    ObjectiveController ObjectiveControl;

    //Sector Warp Check
    public bool EndingLevel;
    public int ThisLevelsMissionNumber;

    //Level Fader
    public Image Fader;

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

    //FadeRate
    public int ThisEpisodeNumber = 2;
    public float FadeInRate = 3;
    public float FadeOutRate = 1f;

    //Hack Slider
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public bool RestartingLevel;


    [Space(20)]
    [Header("Canvas Info")]
    [Space(10)]
    public Text LeftSideLevelTitleText;
    public string LeftSideLevelTitleTextInfo;
    public Text RightSideLevelTitleText;
    public string RightSideLevelTitleTextInfo;

    [Space(20)]
    [Header("MainHub Info")]
    [Space(10)]
    public GameObject HammerShipHackBeam;
    public GameObject MainHubBox;
    public GameObject MainHubCenter;
    public GameObject HammerShip;//Hub Ship Ref
    public bool PullHammerShip;
    LineRenderer HubHackBeam;
    public GameObject HammerShipTractorBubble;
    public List<Transform> EnemyHangarSpawnPoints = new List<Transform>();
    public Sprite HackImg;
    public Sprite CannotHackImg;

    //Objectives Support
    public List<string> ObjectivesDescription = new List<string>();

    private void Awake()
    {
        //Makes sure game starting at set time scale
        Time.timeScale = 1;

        //Get ObjectPooler ref
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();

        //Get Player Refs
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        PlayerControl = Player.GetComponent<ShipMovement>();


        // The bubble stays hidden until HackHammerShip turns it on.
        HammerShipTractorBubble.SetActive(false);
        //Set Player Start Pos
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        // The player begins the level in the warp-in state at the mission start position.
        PlayerControl.Warping = true;

        LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
        RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

        //Get level number from build index
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        //Make sure Fader is black
        Fader.color = Color.black;

        //Make sure level isn't ending
        EndingLevel = false;

        //Get Level Audio Controller
        AudioControl = FindObjectOfType<AudioManager>();

        //Used same in LevelMissionBuilder but will correct AudioControl references of not found.
        if (AudioControl == null)
        {
            //If no audio controller found check if Audio Control Game Object exists
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            // Only the instance's name is set here. The calls below go through the static
            // AudioManager.AudioControl, so they depend on the new instance having assigned it by
            // the time Awake ends.
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        //Update AudioManager Refs
        AudioManager.AudioControl.UpdateAudioManagerAudioSources();
        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(14);


        //Objective Support
        if (ObjectiveControl == null)
        {
            // The null check never skips this lookup, because nothing has assigned the field yet.
            ObjectiveControl = FindObjectOfType<ObjectiveController>();
        }
        //Turn off slider at start
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false); 
    }



    // Use this for initialization
    void Start()
    {
        // The main hub begins as not hackable: wrong icon, and the hack script and collider are
        // off until CanHackMainHub turns them on.
        MainHubCenter.GetComponent<OnScreenIndicator>().ThisIndicatorImage.sprite = CannotHackImg;
        RestartingLevel = false;
        PullHammerShip = false;
        HubHackBeam = HammerShipHackBeam.GetComponent<LineRenderer>();

        //Loop through objective descriptions
        for (int i = 0; i < ObjectivesDescription.Count; i++)
        {
            // Indexes into the controller's existing array, so it must have at least as many slots
            // as ObjectivesDescription. Any extra slots keep their old text.
            ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
        }

        //Updat Objective Descriptions
        ObjectiveControl.UpdateNewObjectiveDescriptions();

        //Flowchart ref
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        MainHubCenter.GetComponent<HackableObjectController>().enabled = false;
        MainHubCenter.GetComponent<SphereCollider>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        //Check if level is ending
        if (EndingLevel == false && Fader.color != Color.clear)
        {
            // The fade-in eases toward clear by a fraction of the remaining distance each frame,
            // so it never reaches zero alpha on its own; the snap below ends it.
            Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);
            if(Fader.color.a <= .5f)
            {
                // FadeInRate stays at 1 after this, so the faster opening rate only covers the
                // first half of the fade. With rate 3 at 60 fps each frame removes about 5% of the
                // remaining alpha.
                FadeInRate = 1f; //Slows fader once most of screen is clear
            }

            // Without this snap the lerp would approach clear forever and keep the fader check
            // true every frame.
            if (Fader.color.a < 0.05f)
            {
                Fader.color = Color.clear;
            }

        }

        //Check if level is ending
        if (EndingLevel == true && Fader.color != Color.black)
        {
            // The fade-out ends only once alpha passes 0.95. Each branch below loads a scene, so
            // the load is requested while the screen is almost black.
            Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);

            //Check for full fade
            if (Fader.color.a > 0.95f)
            {
                //Check for restart level
                if(RestartingLevel == true)
                {
                    // A restart throws away what was picked up this run by putting back the
                    // inventory held at level start, then reloads this same build index through
                    // the loading screen.
                    PlayerInventoryControl.ReinstateInitialInventory();

                    //Reload this level
                    GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
                    SceneManager.LoadScene("LoadingScreenScene");
                }

                //Check for succesful level complete
                if (RestartingLevel == false && PlayerHealthControl.isDead == false && PlayerControl.OOB == false)
                {
                    //Check for game progress
                    if(GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
                    {
                        //Update Game Controller
                        GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
                    }

                    //Check for next level to show
                    if(GameData.GameManager.NextLevelToShow < (ThisLevelsMissionNumber + 1))
                    {
                        // Progress only moves forward: replaying an earlier mission never lowers
                        // LastLevelFinished or NextLevelToShow.
                        GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
                    }

                    //Update Player Inventory
                    PlayerInventoryControl.UpdateGameDataInventory();

                    //Load Mission Prints
                    GameData.GameManager.NextSceneForLoadingScene = 3;
                    SceneManager.LoadScene("LoadingScreenScene");

                }//End if succesful level complete

                //Check for player dead or OOB
                if(RestartingLevel == false)
                {
                    // This branch is exclusive with the success branch above, because that one
                    // needs the player both alive and in bounds.
                    if(PlayerHealthControl.isDead == true || PlayerControl.OOB == true)
                    {
                        PlayerInventoryControl.ReinstateInitialInventory();

                        //Load Mission Prints
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                }

                //Make sure level keeps black screen while loading next level
                Fader.color = Color.black;

            } // Color

        } //End if End level

        if(PullHammerShip == true)
        {
            // The pull has two phases. Beyond 500 units the ship slides toward the hub box at 300
            // units per second. Inside 500 it only turns.
            float distance = Vector3.Distance(HammerShip.transform.position, MainHubBox.transform.position);

            //Update Beam to follow Hammership
            HubHackBeam.SetPosition(1, HammerShip.transform.position);

            //Move towards hacker
            if(distance >= 500)
            {
                // MoveTowards never overshoots, so the ship stops at the hub position and does not
                // oscillate around it.
                HammerShip.transform.position = Vector3.MoveTowards(HammerShip.transform.position, MainHubBox.transform.position, 300 * Time.deltaTime);
            }
            //Start rotation to be headed to bring to main hub
            if(distance < 500)
            {
                // The look direction points from the hub out to the ship, so the ship ends up
                // facing away from the hub.
                var targetRotation = Quaternion.LookRotation(HammerShip.transform.position - MainHubBox.transform.position);
                // At 40 degrees per second a 180 degree turn takes about 4.5 seconds.
                HammerShip.transform.rotation = Quaternion.RotateTowards(HammerShip.transform.rotation, targetRotation, 40 * Time.deltaTime);

                //Once done then let go
                if(HammerShip.transform.rotation == targetRotation)
                {
                    // RotateTowards lands exactly on the target when the remaining angle is
                    // smaller than the step, so this equality check does become true.
                    PullHammerShip = false;
                }
            }
        }

    }//End Update





    //FLOWCHART CALLABLES
    public void FadeOutLevel()
    {
        // Switches Update from fading in to fading out. The scene is then chosen from
        // RestartingLevel, death and out-of-bounds state once the fade is nearly complete.
        EndingLevel = true;
    }

    /// <summary>
    /// Only objects tagged Enemy that are active right now are found. Enemies spawned after this
    /// call are not paused.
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
                // Pausing works through each script's DialogueOn flag. The objects themselves stay
                // active.
                GameObjectWithTags[i].GetComponent<EnemyScoutController>().DialogueOn = true;
            }

            //Pasue Enemy Weapon Script
            if (GameObjectWithTags[i].GetComponent<EnemyWeaponController>())
            {
                GameObjectWithTags[i].GetComponent<EnemyWeaponController>().DialogueOn = true;
            }

            //Pasue Enemy Turret Scripts
            if (GameObjectWithTags[i].GetComponent<TurretWeaponController>())
            {
                GameObjectWithTags[i].GetComponent<TurretWeaponController>().DialogueOn = true;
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

            //Resume Enemy Turret Scripts
            if (GameObjectWithTags[i].GetComponent<TurretWeaponController>())
            {
                GameObjectWithTags[i].GetComponent<TurretWeaponController>().DialogueOn = false;
            }
        }
    }

    public void CheckForAllHubsDestroyed()
    {
        //Check for all four booleans
        if(ThisLevelFlowChart.GetBooleanVariable("RightHubHacked") && ThisLevelFlowChart.GetBooleanVariable("LeftHubHacked") && ThisLevelFlowChart.GetBooleanVariable("UpperHubHacked") && ThisLevelFlowChart.GetBooleanVariable("LowerHubHacked"))
        {
            // This fires only when all four hubs are hacked, so a Fungus block can call it after
            // every single hack.
            ThisLevelFlowChart.ExecuteBlock("AllHubsDestroyed");
        }
    }

    public void HackHammerShip()
    {
        // The beam object is aimed at the ship. Its line endpoints are world positions, and Update
        // moves endpoint 1 to follow the ship.
        HammerShipHackBeam.transform.LookAt(HammerShip.transform);

        //Turn on Hack Beam
        HubHackBeam.SetPosition(0, MainHubCenter.transform.position); //Start Point
        HubHackBeam.SetPosition(1, HammerShip.transform.position); //End Point
        HammerShipHackBeam.SetActive(true);


        //Let Hammership Patrol Script know that it is hacked
        HammerShip.GetComponent<HammerShipPatrolPerimeter>().HammerShipHacked = true;

        //Stop Velocity for now
        HammerShip.GetComponent<Rigidbody>().velocity = Vector3.zero;


        //Start to pull Hammership in
        HammerShipTractorBubble.SetActive(true);

        // Update now drives the pull until the ship faces directly away from the hub.
        PullHammerShip = true;
    }

    /// <summary>
    /// Only the visuals are turned off here. The pull stops by itself in Update.
    /// </summary>
    public void HackHammerShipDone()
    {
        //Turn off Hack Beam
        HammerShipHackBeam.SetActive(false);
        HammerShipTractorBubble.SetActive(false);
    }

    public void InitialDronesEliminated()
    {
        //Check for enemy flying count 
        if (LevelCounters.FlyingEnemyCounter <= 0)
        {
            //Run Flowchar block
            ThisLevelFlowChart.ExecuteBlock("InitialDronesEliminated");
        }

        //Debug
        Debug.Log("After Check " + LevelCounters.FlyingEnemyCounter);
    }

    public void CanHackMainHub()
    {
        // All three must be enabled together. The collider gives the hack something to detect, and
        // the icon shows that hacking is now possible.
        MainHubCenter.GetComponent<HackableObjectController>().enabled = true;
        MainHubCenter.GetComponent<OnScreenIndicator>().ThisIndicatorImage.sprite = HackImg;
        MainHubCenter.GetComponent<SphereCollider>().enabled = true;
    }


   

}//End DisruptedController
