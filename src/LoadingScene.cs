/*
 * Shows a loading screen that reads the target build index from GameData and starts loading it in
 * the background with activation held back. Meanwhile it fills a timed progress bar over a random
 * background and tip. When the bar is full it shows READY and waits for submit, a click or 1.5
 * seconds, then fades to black and lets the loaded scene activate. The ready state is reached only
 * after LoadNewScene has created the async operation that the fade-out uses.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour {

    public int PlayerID;
    Player PlayerInput;

    bool loadScene;
    public int scene;

    public Sprite[] BGs;
    public Image BGArea;
    public Slider LoadingBar;
    public Text LoadingBarValueText;
    AsyncOperation async;

    public bool NextSceneReady;

    public Text StatusText;

    public Text TipTextArea;
    public List<string> TipText = new List<string>();

    public bool BeginLoadingNextScene;

    public Image CanvasFader;
    public float FadeInRate = 1.0f;

    public bool EndingLevel;

    float BarCounter;
    public float LoadingBarValueAdjustment;

    float ProceedToNextLevelTimer;

    AudioManager AudioControl;
    GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;

    void Awake()
    {
        // Read in Awake so the index is fixed before Start schedules the load.
        scene = GameData.GameManager.NextSceneForLoadingScene;
    }

    void GetAudioControl()
    {
        //Find Audio Control Script Object -> If no AudioControl found -> Instantiate New AudioMAnagerGO
        AudioControl = FindObjectOfType<AudioManager>();

        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab) as GameObject;

            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }

        AudioManager.AudioControl.LevelFinishing();
    }

    void Start()
    {

        GetAudioControl();

        ProceedToNextLevelTimer = 0f;

        LoadingBarValueAdjustment = Random.Range(15f, 30f);

        // BGs and TipText each need at least one entry; the int form of Random.Range excludes the
        // upper bound, so any valid index can be picked.
        BGArea.sprite = BGs[Random.Range(0, BGs.Length)];
        TipTextArea.text = TipText[Random.Range(0, TipText.Count)];

        LoadingBar.value = 0f;
        LoadingBar.maxValue = 10f;

        //PlayerID is the Player Number in the Rewired Input Mapper
        PlayerInput = ReInput.players.GetPlayer(PlayerID);

        BeginLoadingNextScene = false;
        NextSceneReady = false;

        StatusText.text = "LOADING...";

        EndingLevel = false;

        // The load starts 0.1 s later through Invoke; until then async is null.
        Invoke("LoadNewScene", 0.1f);
    }

    void Update()
    {

        //Changing 3D Loading Ship
        Camera.main.transform.Rotate(0, 2.0f * Time.deltaTime, 0);


        // The bar tracks time, not load progress: BarCounter grows by 1.5–2 per second and the
        // slider shows its whole part, so reaching 10 takes about 5 to 6.7 seconds. The text is
        // value × 10, e.g. 4 shows 40%; at 0 the ### format gives no digits.
        if (LoadingBar.value < LoadingBar.maxValue)
        {
            float RandomBarReturn = Random.Range(1.5f, 2.0f);
            BarCounter += (Time.deltaTime * RandomBarReturn);

            LoadingBar.value = (int)BarCounter;
            LoadingBarValueText.text = (LoadingBar.value * 10).ToString("###") + "%";
        }

        if(EndingLevel == false && CanvasFader.color != Color.clear)
        {
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.clear, Time.deltaTime * FadeInRate);

            //Fader alpha not clearing from 0.5 to ZERO -> Hard Code Exact CLEAR for Alpha
            if(CanvasFader.color.a < 0.05f)
            {
                CanvasFader.color = Color.clear;
            }
        }

        if (EndingLevel == true && CanvasFader.color != Color.black)
        {
            CanvasFader.color = Color.Lerp(CanvasFader.color, Color.black, Time.deltaTime * FadeInRate);

            StatusText.color = Color.white;
            StatusText.text = "ENTERING SYSTEM";

            // Past 0.98 alpha the screen is snapped to black and the held scene is allowed to
            // activate.
            if (CanvasFader.color.a > 0.98f)
            {
                CanvasFader.color = Color.black;
                async.allowSceneActivation = true;
            }
        }

        if (BeginLoadingNextScene == true)
        {
            // Ready is signalled by the bar filling, independent of how far the async load has
            // got.
            if (LoadingBar.value >= LoadingBar.maxValue)
            {
                NextSceneReady = true;
                BeginLoadingNextScene = false;            
            }

            if (async.progress >= 0.89f)
            {
            }

        }

        if (NextSceneReady == true)
        {
            StatusText.color = new Color(StatusText.color.r, StatusText.color.g, StatusText.color.b, Mathf.PingPong(Time.time, 1));
            StatusText.text = "READY...";
            LoadingBarValueText.text = "100%";
            LoadingBar.value = LoadingBar.maxValue;

            ProceedToNextLevelTimer += Time.deltaTime;

            // Any of the three ends the wait; clearing NextSceneReady makes this block run only
            // once.
            if (PlayerInput.GetButtonDown("UISubmit") || Input.GetMouseButtonDown(0) || ProceedToNextLevelTimer >= 1.5f)
            {
                EndingLevel = true;
                NextSceneReady = false;
            }
        }

    }

    void LoadNewScene()
    {
        async = SceneManager.LoadSceneAsync(scene);
        // With activation held back, Unity keeps the new scene loaded but inactive until Update
        // sets allowSceneActivation to true.
        async.allowSceneActivation = false;
        BeginLoadingNextScene = true;
    }
}
