using Rewired;
using UnityEngine; // Namespace
using Fungus;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ACTIOutroController : MonoBehaviour
{
    public Flowchart ThisLevelFlowChart;
    public FracturedObject ObjectToExplode;

    public float FadeInRate = 3f;
    public float FadeOutRate = 1f;
    private Player PlayerInput; // The Rewired Player
    /// <summary>
    /// Never assigned, so the default 0 is used.
    /// </summary>
    private int PlayerID; // The Rewired player id of this character

    public bool EndingLevel;
    public bool LoadCredits;

    int ThisEpisodeNumber;

    public Image CanvasFader;

    AudioManager AudioControl;
    public int LevelAudioTrackNum;

    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;


    void Awake()
    {
        CanvasFader.gameObject.SetActive(true);
    }

    void Start()
    {
        // ADDED DELAY SO AUDIO MIXER IS PICKED UP BEFORE OBJECT EXPLODES
        Invoke("ExplodeObject", 1f);
        
        PlayerInput = ReInput.players.GetPlayer(PlayerID);

        EndingLevel = false;

        // IS THIS THE ENDING EPISODE?
        ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;

        // Cache the instance of the audio manager
        AudioControl = FindObjectOfType<AudioManager>();

        // IF THE AUDIOMANAGER GAMEOBJECT ISN'T COMING FROM PREVIOUS SCENES, INSTANTIATE ONE HERE
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        AudioManager.AudioControl.UpdateAudioManagerAudioSources();

        AudioManager.AudioControl.MainMenuActive = false;
        AudioManager.AudioControl.LoadedNewLevel(LevelAudioTrackNum);
    }

    void ExplodeObject()
    {
        if(ObjectToExplode != null)
            ObjectToExplode.Explode(ObjectToExplode.transform.position, 1500000f);
    }

    // Update is called once per frame
    void Update ()
    {
        // Skip is ignored once the fade-out has begun, so it cannot restart the cutscene flow
        // mid-exit.
        if (PlayerInput.GetButtonDown("UICancel") && EndingLevel == false)
        {
            ThisLevelFlowChart.StopAllBlocks();
            ThisLevelFlowChart.ExecuteBlock("SkipCutScene");
        }

        // Fades the canvas to clear
        if(EndingLevel == false)
        {
            if (CanvasFader.color != Color.clear)
            {
                CanvasFader.color = Color.Lerp(CanvasFader.color, Color.clear, Time.deltaTime * FadeInRate);
                Color CanvasColorTest = CanvasFader.color;
                // Lerp approaches clear asymptotically, so below 5% alpha it snaps to clear and
                // the branch stops running.
                if (CanvasColorTest.a < 0.05f)
                {
                    CanvasFader.color = Color.clear;
                }
            }
        }

        // Start ending level
        if (EndingLevel == true)
        {
            if (CanvasFader.color != Color.black)
            {
                CanvasFader.color = Color.Lerp(CanvasFader.color, Color.black, Time.deltaTime * FadeOutRate);

                // Finally, load credits scene
                if(CanvasFader.color.a > 0.95f)
                {
                    CanvasFader.color = Color.black;

                    if (!LoadCredits)
                    {
                        // The loading scene reads this index to know what to open after it.
                        GameData.GameManager.NextSceneForLoadingScene = 3;
                        SceneManager.LoadScene("LoadingScreenScene");
                    }
                    else
                    {
                        SceneManager.LoadScene(23);
                    }
                }
            }
        }
	}
    
    // Starts the ending level sequence
    public void FadeOutScene()
    {
        // Called from outside, e.g. a Fungus block, to start the fade to black and scene load.
        EndingLevel = true;
    }
}
