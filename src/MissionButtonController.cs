/*
 * Represents one mission entry in the briefing menu. Start shows it as locked or open based on the
 * interactable state MissionBriefController.Awake set earlier. PassInfo makes it the loaded
 * mission: it updates the brief controller's scene index, chosen marker and LevelLoaded flag. It
 * then stops running dialog, starts this mission's description block after a short delay, and
 * loops this mission's video clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using Rewired.UI.ControlMapper;
public class MissionButtonController : MonoBehaviour
{
    private List<VideoPlayer> VidPlayers = new List<VideoPlayer>();
    private EventSystem Es;
    private ControlMapper ControlMap;
    private bool ControlMapperOpen;
    private Flowchart ThisLevelFlowchart;

    public string MissionDescBlockName;
    public int MissionSceneIndex;
    public int ThisSceneMovClip;
    public string MissionTitle;

    public Text MissionNameTextBox;
    public Text MissionNameToShowInLauchText;
    public Text SceneLoadedText;

    public MissionBriefController MissionBriefControl;
    public GameObject ThisButtonVidPlayer;
    private Button ThisButton;
    public VideoPlayer MissionVideoPlayer;
    private VideoPlayer VidPlayer;
    public VideoClip ThisMissionsVidClip;
    public Text LevelStatusText;

    private RawImage RTImage;

    private bool ClearedText;

    public Image LockedImage;

    public int MissionNum;

    private void Awake()
    {
        Es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();
        ThisLevelFlowchart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        ControlMap = GameObject.FindGameObjectWithTag("ControlMapper").GetComponent<ControlMapper>();
    }
    /// <summary>
    /// Start runs after every Awake, so the interactable flag set in MissionBriefController.Awake
    /// is already final here.
    /// </summary>
    void Start()
    {
        ClearedText = false;
        ThisButton = GetComponent<Button>();
        RTImage = GetComponentInChildren<RawImage>();

        if (ThisButton.interactable)
        {
            LockedImage.enabled = false;
        }
        else
        {
            MissionNameTextBox.text = "CLASSIFIED";
            LockedImage.enabled = true;
        }
    }

    public void PassInfo()
    {
        // Setting LevelLoaded unlocks MoveScreen, StartMission and ship navigation in
        // MissionBriefController.
        MissionBriefControl.NextLevelSceneIndex = MissionSceneIndex;
        MissionBriefControl.SetMissionChosenIndication(this.MissionNum);
        MissionBriefControl.LevelLoaded = true;
        SceneLoadedText.text = null;
        SceneLoadedText.text = this.MissionNameToShowInLauchText.text;
        if (ControlMap != null && ControlMap.isOpen)
        {
            ControlMap.Close(false);
        }
        // Dialogs and blocks are stopped before the new block is scheduled, so a previous
        // mission's description cannot keep writing over this one.
        for (int i = 0; i < MissionBriefControl.AllCharacterSayDialogues.Length; i++)
        {
            MissionBriefControl.AllCharacterSayDialogues[i].Stop();
            MissionBriefControl.AllCharacterSayDialogues[i].Clear();
        }
        ThisLevelFlowchart.StopAllBlocks();
        // The description block starts 0.25 seconds later, after the stop calls above have run.
        Invoke("StartMissionBlock", 0.25f);
        MissionVideoPlayer.Stop();
        MissionVideoPlayer.clip = ThisMissionsVidClip;
        MissionVideoPlayer.playOnAwake = false;
        MissionVideoPlayer.isLooping = true;
        MissionVideoPlayer.Play();
    }

    private void StartMissionBlock()
    {
        ThisLevelFlowchart.ExecuteBlock(MissionDescBlockName);
    }

}
