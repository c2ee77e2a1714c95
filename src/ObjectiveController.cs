/*
 * Drives a level's objective display: it fades a notification text in and out, writes upper-cased
 * objective descriptions into their text boxes, and checks toggle-based objective flags. Callers
 * set the message with UpdateNotificationText and then call NotifyPlayerOfNewObjective. Update
 * then fades the text to white for MaxTimeToShowNotification seconds, and afterwards slides it
 * toward the objectives panel while fading it to clear. StartMonitoringObjectiveStatus starts a
 * two-second poll of CheckObjectivesFinished. Once every active toggle is on, the poll runs the
 * Fungus flowchart block "LevelFinish" and stops itself.
 */
using System.Collections.Generic;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveController : MonoBehaviour
{

    public TextMeshProUGUI NewObjectiveNotificationText;
    public Vector2 ObjectiveInitialPos;
    public GameObject ObjectivesCanvasPos;
    public Vector2 ObjectiveTextPos;
    public bool ShowNotification;
    public string NotificationMessage;
    public float MaxTimeToShowNotification = 3f;
    public float ShowNotificationTime;
    public List<TextMeshProUGUI> LevelObjectivesTextBox = new List<TextMeshProUGUI>();
    public List<string> ObjectiveDescription = new List<string>();
    public List<Toggle> ObjectiveStatus = new List<Toggle>();
    public bool MonitorObjectives;
    Flowchart ThisLevelFlowChart;

    // Use this for initialization
    void OnEnable()
    {
        ShowNotificationTime = 0f;
        ShowNotification = false;
        // Captures the notification's resting spot so NotifyPlayerOfNewObjective can snap the text
        // back there after each slide-away.
        ObjectiveInitialPos = NewObjectiveNotificationText.transform.localPosition;
        // This is the target of the slide in Update, and it is read only once here.
        ObjectiveTextPos = ObjectivesCanvasPos.transform.localPosition;
        // Starts invisible; Update animates only while the colour differs from its current goal.
        NewObjectiveNotificationText.color = Color.clear;
        MonitorObjectives = false;
    }


    private void Start()
    {
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
    }

    public void UpdateNewObjectiveDescriptions()
    {
        // The loop runs over the text boxes, so ObjectiveDescription needs at least as many
        // entries or indexing throws; each description is stored back upper-cased.
        for (int i = 0; i < LevelObjectivesTextBox.Count; i++)
        {
            ObjectiveDescription[i] = ObjectiveDescription[i].ToUpper();
            LevelObjectivesTextBox[i].text = ObjectiveDescription[i];
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (ShowNotification)
        {
            ShowNotificationTime += Time.deltaTime;

            // UpdateNotificationText upper-cases NotificationMessage, so after one write the two
            // match and the write stops; a mixed-case value put straight into the field would be
            // rewritten every frame.
            if (NewObjectiveNotificationText.text != NotificationMessage)
            {
                NewObjectiveNotificationText.text = NotificationMessage.ToUpper();
            }
            
            if (NewObjectiveNotificationText.color != Color.white)
            {
                // Each frame closes a fraction of the remaining gap, so the colour approaches
                // white gradually; at 60 fps that is about 3.3% of what is left per frame.
                NewObjectiveNotificationText.color = Color.Lerp(NewObjectiveNotificationText.color, Color.white, Time.deltaTime * 2f);
            }
           

            // The timer covers the whole showing period including the fade-in; with the default 3
            // seconds, the else branch takes over after 3 s and starts the fade-out.
            if (ShowNotificationTime >= MaxTimeToShowNotification)
            {
                ShowNotificationTime = 0;
                ShowNotification = false;
            }

        }
        else
        {
            if (NewObjectiveNotificationText.color != Color.clear)
            {
                // Moves at 750 units per second toward ObjectiveTextPos; the Vector2 result sets
                // the local z to 0.
                NewObjectiveNotificationText.transform.localPosition = (Vector2.MoveTowards(NewObjectiveNotificationText.transform.localPosition, ObjectiveTextPos, Time.deltaTime * 750f));

                NewObjectiveNotificationText.color = Color.Lerp(NewObjectiveNotificationText.color, Color.clear, Time.deltaTime * 3.5f);

            }

        }
    }

    public void NotifyPlayerOfNewObjective()
    {
        // Every new notification starts again from the captured resting spot, even if the previous
        // slide had not finished.
        NewObjectiveNotificationText.transform.localPosition = ObjectiveInitialPos;
        ShowNotification = true;

    }

    public void UpdateNotificationText(string NewMessage)
    {
        NotificationMessage = NewMessage;
        NotificationMessage = NotificationMessage.ToUpper();

    }

    /// <summary>
    /// Returns true when every toggle whose GameObject is active in the hierarchy is on; inactive
    /// toggles are ignored, and an empty list gives true.
    /// </summary>
    public bool CheckObjectivesFinished()
    {
        bool AllObjectivesMet = true;

        //Checks if Player has finished certain objective shown within level
        for (int i = 0; i < ObjectiveStatus.Count; i++)
        {
            // This first pass runs over all toggles, including inactive ones, and shows the
            // checkmark graphic only on those that are on.
            if (!ObjectiveStatus[i].isOn)
            {
                ObjectiveStatus[i].graphic.enabled = false;
            }

            else if (ObjectiveStatus[i].isOn)
            {
                ObjectiveStatus[i].graphic.enabled = true;
            }
        }
        //Check objective textbox which is turned on
        for (int i = 0; i < ObjectiveStatus.Count; i++)
        {
            if (ObjectiveStatus[i].gameObject.activeInHierarchy)
            {
                if (!ObjectiveStatus[i].isOn)
                {
                    AllObjectivesMet = false;
                    break;
                }
            }

        }

        return AllObjectivesMet;
    }

    //Monitoring objectives status using flowchart - execute whenever the objectives are met
    public void StartMonitoringObjectiveStatus()
    {
        MonitorObjectives = true;
        // The first poll runs after 0.1 s and then every 2 s; each call adds another repeat, and
        // CancelInvoke by name stops them all.
        InvokeRepeating("MonitoringAllObjectives", 0.1f, 2f);

    }

    public void MonitoringAllObjectives()
    {
        if (MonitorObjectives)
        {
            CheckObjectivesFinished();
            if (CheckObjectivesFinished())
            {
                // The block runs once, because the repeat is cancelled and MonitorObjectives is
                // cleared straight afterwards.
                ThisLevelFlowChart.ExecuteBlock("LevelFinish");
                CancelInvoke("MonitoringAllObjectives");
                MonitorObjectives = false;
            }
        }
    }
}
