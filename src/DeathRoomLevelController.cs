/*
 * Runs the death-room screen. It makes sure a player stats object exists, fades an upgrade menu in
 * a quarter second after start, and fades the camera in from its fader colour. Calling NextLevel
 * starts the menu fade-out and the fade to black. Once the fader is nearly opaque, the stats are
 * marked respawned, inventory counts are cleared and the base scene loads. AlphaUpTimer,
 * OpenUpgradeMenu and EndLevel are the shared state Update reads to pick each fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeathRoomLevelController : MonoBehaviour
{
    public GameObject UpgradeMenu;
    public SpriteRenderer CameraFader;
    public Image[] UpgradeMenuImages;
    public Text[] UpgradeMenuTexts;

    private float AlphaUpTimer;
    private PlayerStatsManager PlayerStats;

    public GameObject PlayerStatsGOPrefab;
    private GameObject PlayerStatsGO;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    public bool EndLevel;
    public bool OpenUpgradeMenu = true;

    private void Awake()
    {
        // Reuses any stats object already present and only instantiates the prefab when none is
        // found.
        PlayerStats = FindObjectOfType<PlayerStatsManager>();

        if(PlayerStats == null)
        {
            PlayerStatsGO = Instantiate(PlayerStatsGOPrefab);
            PlayerStats = PlayerStatsGO.GetComponent<PlayerStatsManager>();
            PlayerStatsGO.name = "PlayerStatsGO - DDOL";
        }
    }

    private void Start()
    {
        // The name string must match the method exactly, or Invoke silently calls nothing.
        Invoke("OpenUpGradeMenu", 0.25f);

        EndLevel = false;
        Cursor.visible = true;
    }

    public void OpenUpGradeMenu()
    {
        UpgradeMenu.SetActive(true);

        UpgradeMenuImages = UpgradeMenu.GetComponentsInChildren<UnityEngine.UI.Image>();
        UpgradeMenuTexts = UpgradeMenu.GetComponentsInChildren<Text>();

        foreach (Image image in UpgradeMenuImages)
        {
            // Zero duration makes every graphic fully transparent at once, so the fade-in in
            // Update starts from nothing.
            image.CrossFadeAlpha(0, 0, false);
        }

        foreach (Text text in UpgradeMenuTexts)
        {
            text.CrossFadeAlpha(0, 0, false);
        }

        OpenUpgradeMenu = true;
    }

    private void Update()
    {
        if(OpenUpgradeMenu)
        {
            AlphaUpTimer += Time.deltaTime;

            // Re-issues the one-second fade every frame for three seconds; after that the timer
            // jumps to 5, which also keeps the fade-out branch from running until NextLevel resets
            // it.
            if (AlphaUpTimer <= 3)
            {
                foreach (Image image in UpgradeMenuImages)
                {
                    image.CrossFadeAlpha(1, 1f, false);
                }

                foreach (Text text in UpgradeMenuTexts)
                {
                    text.CrossFadeAlpha(1, 1f, false);
                }
            }
            else
            {
                AlphaUpTimer = 5;
            }
        }

        else
        {
            // Reached after NextLevel resets the timer to 0: the three-second fade-out is reissued
            // each frame until the timer passes 5.
            AlphaUpTimer += Time.deltaTime;

            if (AlphaUpTimer <= 5)
            {
                foreach (Image image in UpgradeMenuImages)
                {
                    image.CrossFadeAlpha(0, 3f, false);
                }

                foreach (Text text in UpgradeMenuTexts)
                {
                    text.CrossFadeAlpha(0, 3f, false);
                }
            }
            else
            {
                AlphaUpTimer = 5;
            }
        }

        if (EndLevel)
        {
            // With t = deltaTime / 2 at 60 frames a second, each frame closes about 0.8% of the
            // remaining gap to black, so a clear fader passes 0.95 alpha after roughly six
            // seconds.
            CameraFader.color = Color.Lerp(CameraFader.color, Color.black, Time.deltaTime / 2);

            if (CameraFader.color.a > .95)
            {
                CameraFader.color = Color.black;

                PlayerStats.Respawned = true;
                PlayerStats.UpdatePlayerStats();

                // These counts are cleared only after UpdatePlayerStats, so that call still sees
                // the current amounts.
                PlayerStats.OreAmount = 0;
                PlayerStats.CurrentShieldBoostsInInventory = 0;
                PlayerStats.CurrentFuelBoostsInInventory = 0;
                PlayerStats.CurrentCoolantBoostsInInventory = 0;

                SceneManager.LoadScene("TRIBase");
            }
        }
        else
        {
            CameraFader.color = Color.Lerp(CameraFader.color, Color.clear, Time.deltaTime / 2);
        }

    }

    public void NextLevel()
    {
        PlayerStats.UpdatePlayerStats();
        AlphaUpTimer = 0;
        OpenUpgradeMenu = false;
        EndLevel = true;
    }
}
