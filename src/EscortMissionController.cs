using UnityEngine;
using TMPro;

using UnityEngine.UI;

using UnityEngine.SceneManagement;

//This class is intended to control the overall level behaviour of the first level of the game, from the intial level object
//setup, to the completion of primary and sencondary level objectives.


public class EscortMissionController : MonoBehaviour
{

    //Frieghter Object and control vars

    public GameObject Frieghter; //Actual object
    AITargetHealthController FrieghterHealthControl; //AIHealth control



    //Player Specific object and Control variables.

    GameObject Player; //Players object
    ShipMovement PlayerControl; //Var Holding Movement script
    PlayerHealth PlayerHealthControl; //Var holding Player health script
    InventoryController PlayerInventoryControl; //var holding Ship inventory script

    ObjectiveController ObjectiveControl;

    //End of Player vars


    //Enemy specific vars.
    public GameObject EnemyGOHolder; //Gameobnject that will hold enemy obejcts when spawned by pooled object manager.

    public bool MissionStart;


    public Transform PlayerWarpInStartPos; //Location the player will warp in to at the beginning of the level. Created as child of EscortLevelController GO.

    public PooledObjectController PooledObjectControl;


    SolarSystemNavigation SolarSystemNavigationControl;

    //Level Changing control vars
    public bool EndingLevel;

    public SpriteRenderer CameraFader;

    PlayerStatsManager PlayerStats;

    public Toggle OreCollectedObjective;

    public Text OreCollectionObjectiveText;

    public Toggle FrieghterHullStrengthObjective;

    float PlayerInitialOreAmount;

    GameObject PlayerStatsGO;

    public GameObject PlayerStatsGOPrefab;

    public GameObject[] EnemyWayPoints;

    bool FinalObjectivesCheck;

    public float LoadDeathSceneTimer;

    public bool PlayerIsDead;

    GameObject AudioManagerGO;

    public GameObject AudioManagerGOPrefab;

    bool FadeOutMusic;

    public bool ExploreMode;

    public GameObject LevelBoundary;

    public bool FrieghterObjectiveFailed;

    Image[] AllUI;

    Text[] AllText;

    bool CollectUI;

    private void Awake()
    {


        // Resets the time scale in case the previous scene left the game paused or slowed.
        Time.timeScale = 1.0f;

        //Get Player Components on start of scene. 

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        // The player warps in to this transform, so it has to be assigned before Warping is set.
        PlayerControl.MissionStartPos = PlayerWarpInStartPos;
        PlayerControl.Warping = true;

        LevelBoundary.SetActive(false);


        ObjectiveControl = FindObjectOfType(typeof(ObjectiveController)) as ObjectiveController;

        SolarSystemNavigationControl = FindObjectOfType(typeof(SolarSystemNavigation)) as SolarSystemNavigation;

        // Copied here once and then re-read every frame in Update, so the navigation object's flag
        // drives level ending.
        EndingLevel = SolarSystemNavigationControl.EndingLevel;




        // Kept inactive until Start, which fetches its health controller and only then reactivates
        // it.
        Frieghter.SetActive(false);


        // The scene opens fully black; Update lerps the fader towards clear while the level is not
        // ending and the player is alive.
        CameraFader.color = Color.black;


        //Test for playserstatsmanager and either retrieve the existing one, or setup a new one. 
        PlayerStats = FindObjectOfType<PlayerStatsManager>();

        // Reuses a persisting stats manager when one exists; otherwise a new one is created from
        // the prefab, so there is always one to update before leaving.
        if (PlayerStats == null)
        {
            PlayerStatsGO = Instantiate(PlayerStatsGOPrefab) as GameObject;
            PlayerStats = PlayerStatsGO.GetComponent<PlayerStatsManager>();
            PlayerStatsGO.name = "PlayerStatsGO - DDOL";
        }

        AudioManager.AudioControl.UpdateAudioManagerAudioSources();


    }



    // Use this for initialization
    void Start()
    {

        CollectUI = false;
        FadeOutMusic = false;
        //Get frieghter health script.
        FrieghterHealthControl = Frieghter.GetComponent<AITargetHealthController>();
        // Snapshot of the ore held when the mission begins.
        PlayerInitialOreAmount = PlayerStats.OreAmount;
        FinalObjectivesCheck = false;
        // Non-empty only if waypoints are tagged; SpawnEnemies picks from this array before the
        // mission starts and cannot do so if it is empty.
        EnemyWayPoints = GameObject.FindGameObjectsWithTag("EnemyWayPoints");

        FrieghterObjectiveFailed = false;




        AudioManager.AudioControl.FadeInNewMusic(1);

        Frieghter.SetActive(true);
        MissionStart = false;
        PlayerIsDead = false;
        ExploreMode = false;


    }



    // Update is called once per frame
    void Update()
    {

        EndingLevel = SolarSystemNavigationControl.EndingLevel;

        //check for frieghter health

        if (FrieghterHealthControl.isDead)

        {
            // A destroyed freighter ends the escort phase, so later waves spawn at waypoints and
            // no longer target it.
            MissionStart = false;
        }


        // Any hull damage at all fails the secondary objective; the flag makes the notice fire
        // only once.
        if (FrieghterHealthControl.HullHealthValue < FrieghterHealthControl.MaxHullHealth && !FrieghterObjectiveFailed)
        {
            //If we havent got an objective controller instance, try and get one. If still not found, skip notification. 
            if (ObjectiveControl == null) { ObjectiveControl = FindObjectOfType<ObjectiveController>(); }

            if (ObjectiveControl != null)
            {
                FrieghterHullStrengthObjective.isOn = false;
                ObjectiveControl.NotifyPlayerOfNewObjective();
                ObjectiveControl.NotificationMessage = "Secondary Mission Failed\nFrieghter Hull Below 100%";
            }

            FrieghterObjectiveFailed = true;

        }

        if (EndingLevel)
        {

            // UI elements are gathered once, on the first ending frame, rather than searched for
            // every frame.
            if (!CollectUI)
            {

                AllUI = FindObjectsOfType<Image>();
                AllText = FindObjectsOfType<Text>();

                CollectUI = true;

            }

            for (int i = 0; i < AllUI.Length; i++)
            {

                if (AllUI[i] != null)
                {
                    // Destroyed elements are skipped by the null check above; each one fades to
                    // zero alpha over one second.
                    AllUI[i].CrossFadeAlpha(0, 1, false);

                }

            }
            for (int i = 0; i < AllText.Length; i++)
            {

                if (AllText[i] != null)
                {
                    AllText[i].CrossFadeAlpha(0, 1, false);

                }

            }

            if (!FinalObjectivesCheck)
            {

                //Set check to true so we dont toggle UI again when returning from outer scenes. 

                FinalObjectivesCheck = true;

            }
            // The music fade is started once only, even though this branch runs every frame.
            if (!FadeOutMusic)
            {
                AudioManager.AudioControl.LevelFinishing();
                FadeOutMusic = true;
            }
            //Player Has Completed level
            //Fade out screen to black and open new scene. 
            CameraFader.color = Color.Lerp(CameraFader.color, Color.black, Time.deltaTime / 2);

            //Get a reference to the cameraFader color so we can check its state. If it is 100% Black, then open new level.
            Color colIterator = CameraFader.color;

            //If the alpha channel is nearly full, then we are black, so let's open a new scene.
            if (colIterator.a > 0.95)
            {
                // Snaps to full black so the last frame before the load is fully covered.
                CameraFader.color = Color.black;


                // Stats are saved before the scene changes, since the scene load ends this
                // controller.
                PlayerStats.UpdatePlayerStats();

                SceneManager.LoadScene("MainMenu");

            }



        }
        else if (!PlayerHealthControl.isDead)
        {

            // Fades in only while the player is alive, so a death fade is not undone.
            CameraFader.color = Color.Lerp(CameraFader.color, Color.clear, Time.deltaTime / 2);
        }

        if (PlayerIsDead)
        {

            LoadDeathSceneTimer += Time.deltaTime;

            // Waits four seconds after death before the fade to black and return to menu begins.
            if (LoadDeathSceneTimer >= 4f)
            {
                CameraFader.color = Color.Lerp(CameraFader.color, Color.black, Time.deltaTime / 2);

                // Unlike the level-ending branch, this runs every frame once the delay has passed.
                AudioManager.AudioControl.LevelFinishing();

                if (!CollectUI)
                {

                    AllUI = FindObjectsOfType<Image>();
                    AllText = FindObjectsOfType<Text>();

                    CollectUI = true;

                }

                for (int i = 0; i < AllUI.Length; i++)
                {

                    if (AllUI[i] != null)
                    {
                        AllUI[i].CrossFadeAlpha(0, 1, false);

                    }

                }
                for (int i = 0; i < AllText.Length; i++)
                {

                    if (AllText[i] != null)
                    {
                        AllText[i].CrossFadeAlpha(0, 1, false);

                    }

                }
                if (CameraFader.color.a > 0.95)
                {

                    CameraFader.color = Color.black;

                    PlayerStats.UpdatePlayerStats();

                    SceneManager.LoadScene("MainMenu");

                }
            }

        }


    }

    /// <summary>
    /// Spawns NumEnemies scouts from the pool. During the escort they appear within 750 units of
    /// the freighter and target it; otherwise they appear at a random tagged waypoint with no
    /// target.
    /// </summary>
    public void SpawnEnemies(int NumEnemies)
    {


        // A slot stays null whenever the pool has no free instance.
        GameObject[] Enemies = new GameObject[NumEnemies];

        for (int i = 0; i < Enemies.Length; i++)
        {

            Vector3 RandomPos;

            if (MissionStart)
            {
                RandomPos = Frieghter.gameObject.transform.position + Random.insideUnitSphere * 750;

            }
            else
            {
                RandomPos = EnemyWayPoints[Random.Range(0, EnemyWayPoints.Length)].gameObject.transform.position;
            }

            GameObject NewEnemyGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);

            if (NewEnemyGO != null)
            {

                NewEnemyGO.gameObject.transform.position = RandomPos;

                // Clears a target left over from the pooled instance's previous use.
                NewEnemyGO.GetComponent<ActionController>().AITarget = null;

                NewEnemyGO.gameObject.transform.SetParent(EnemyGOHolder.transform);
                NewEnemyGO.SetActive(true);

                // Only scouts are sent after the freighter, and only while the escort is running
                // and the freighter still lives.
                if (NewEnemyGO.GetComponent<EnemyScoutController>() && MissionStart && !FrieghterHealthControl.isDead)
                {
                    NewEnemyGO.GetComponent<ActionController>().AITarget = Frieghter;

                }

                Enemies[i] = NewEnemyGO;

            }

        }

        //If we havent got an objective controller instance, try and get one. If still not found, skip notification. 
        if (ObjectiveControl == null) { ObjectiveControl = FindObjectOfType<ObjectiveController>(); }

        // The "Enemies Inbound" notice is shown even when the pool returned no enemies.
        if (ObjectiveControl != null)
        {
            ObjectiveControl.NotifyPlayerOfNewObjective();
            ObjectiveControl.NotificationMessage = "Enemies Inbound";
        }


    }

    public void CheckSecondaryObjectives()
    {

        if (FrieghterHealthControl.HullHealthValue >= FrieghterHealthControl.MaxHullHealth)
        {
            FrieghterHullStrengthObjective.isOn = true;
        }
    }

    /// <summary>
    /// Awards 1000 credits when the hull is full, but only if an objective controller can be found.
    /// </summary>
    public void CheckFrieghterObjective()
    {
        if (FrieghterHealthControl.HullHealthValue >= FrieghterHealthControl.MaxHullHealth)
        {
            //If we havent got an objective controller instance, try and get one. If still not found, skip notification. 
            if (ObjectiveControl == null) { ObjectiveControl = FindObjectOfType<ObjectiveController>(); }

            if (ObjectiveControl != null)
            {
                FrieghterHullStrengthObjective.isOn = true;
                ObjectiveControl.NotifyPlayerOfNewObjective();
                ObjectiveControl.NotificationMessage = "Frieghter Hull undamaged";
                AwardCredits(1000);
            
                Debug.Log("Frieghter hull at 100");
            }
        }
    }

    public void PlayerDead()
    {

        PlayerIsDead = true;


    }

    public void MainMissionComplete()
    {

        MissionStart = false;

    }

    public void MainMissionStart()
    {
        MissionStart = true;
        LevelBoundary.SetActive(true);

    }

    public void ExploreModeOn()
    {



        ExploreMode = true;



    }

    /// <summary>
    /// Credits go into the player's inventory count; the inventory shows the notification itself.
    /// </summary>
    public void AwardCredits(int Credits)
    {

        InventoryController PlayerInventory = Player.GetComponent<InventoryController>();

        PlayerInventory.NotifyPlayer = true;

        PlayerInventory.PlusInventoryIndicator.text = "+" + Credits.ToString() + " Credits";

        PlayerInventory.PlayerCredits += Credits;


    }


}
