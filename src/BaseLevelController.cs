/*
 * Sets up a level scene and ends it with a fade to black and a scene load. Awake disables every
 * AddOffScreenIndicator and makes sure a PlayerStatsManager exists, instantiating the prefab when
 * none is found. It then sends the "Player"-tagged ship warping toward PlayerWarpInStartPos and
 * starts the camera fader fully black. Each frame, Update copies EndingLevel from
 * SolarSystemNavigation and lerps the fader toward clear, or toward black while the level ends.
 * Once the fader's alpha passes 0.95 it saves player stats and loads NextSceneName. Awake throws
 * unless both the tagged player and a SolarSystemNavigation exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseLevelController : MonoBehaviour
{
    GameObject Player;
    public Transform PlayerWarpInStartPos;


    SolarSystemNavigation SolarSystemNavigationControl;
    public bool EndingLevel;
    public SpriteRenderer CameraFader;


    GameObject PlayerStatsGO;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;
    public GameObject PlayerStatsGOPrefab;
    PlayerStatsManager PlayerStats;

    AddOffScreenIndicator[] AddOffScreenIndicatorControl;
    
    public GameObject[] Missions;

    public bool LevelStart;

    public AudioClip[] ThisLevelBackGroundMusic;

    private bool FadeOutMusic;

    void Awake()
    {
        // The indicators stay off during the warp-in and are switched back on by the first Update
        // that sees the ship warping.
        AddOffScreenIndicatorControl = FindObjectsOfType<AddOffScreenIndicator>();
        foreach (AddOffScreenIndicator i in AddOffScreenIndicatorControl)
        {
            i.enabled = false;
        }
        PlayerStats = FindObjectOfType<PlayerStatsManager>();
        if (PlayerStats == null)
        {
            PlayerStatsGO = (GameObject)Instantiate(PlayerStatsGOPrefab);
            PlayerStats = PlayerStatsGO.GetComponent<PlayerStatsManager>();
            PlayerStatsGO.name = "PlayerStatsGO - DDOL";
        }
        Player = GameObject.FindGameObjectWithTag("Player");
        Player.GetComponent<ShipMovement>().MissionStartPos = PlayerWarpInStartPos;
        Player.GetComponent<ShipMovement>().Warping = true;
        SolarSystemNavigationControl = FindObjectOfType<SolarSystemNavigation>();
        EndingLevel = SolarSystemNavigationControl.EndingLevel;
        CameraFader.color = Color.black;
    }

    // Use this for initialization
    void Start()
    {
        FadeOutMusic = false;
        LevelStart = false;
        AudioManager.AudioControl.FadeInNewMusic(0);
    }
	
    // Update is called once per frame
    void Update()
    {
	// LevelStart latches, so the indicators are re-enabled only once; Start resets it to false
	// before the first Update.
	if (Player.GetComponent<ShipMovement>().Warping && !LevelStart)
        {
            foreach (AddOffScreenIndicator i in AddOffScreenIndicatorControl)
            {
                i.enabled = true;
            }

            LevelStart = true;
        }

        EndingLevel = SolarSystemNavigationControl.EndingLevel;
        if(EndingLevel)
        {
            // t = deltaTime/2 closes a fixed fraction of the remaining gap each frame. At 60 fps t
            // ≈ 0.0083, so alpha climbing from 0 crosses 0.95 after about 358 frames, roughly six
            // seconds.
            CameraFader.color = Color.Lerp(CameraFader.color, Color.black, Time.deltaTime / 2f);
            // FadeOutMusic makes LevelFinishing run once per level, though this branch runs every
            // frame while ending.
            if(!FadeOutMusic)
            {
                AudioManager.AudioControl.LevelFinishing();
                FadeOutMusic = true;
            }
            if (CameraFader.color.a > .95)
            {
                // Snaps to solid black so the last frame before the load has no partial
                // transparency.
                CameraFader.color = Color.black;
                PlayerStats.UpdatePlayerStats();
                SceneManager.LoadScene(SolarSystemNavigationControl.NextSceneName);
            }
        }
        else
        {
            CameraFader.color = Color.Lerp(CameraFader.color, Color.clear, Time.deltaTime / 2f);
        }

    }

    public void DisplayAvailableMissions(int CurrentOpenMission)
    {
        // The loop bound is inclusive: CurrentOpenMission 2 activates Missions[0], [1] and [2].
        // Values at or above Missions.Length throw.
        for (int i = 0; i < CurrentOpenMission + 1; i++)
        {
            Missions[i].SetActive(true);
        }
    }


}
