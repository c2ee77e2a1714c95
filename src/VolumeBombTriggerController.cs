using UnityEngine;


public class VolumeBombTriggerController : MonoBehaviour
{
    Fungus.Flowchart LevelFlowChart;
    public string VolumeBombBlockToExecute;
    public string VolumeBombBlockForFinish;
    public GameObject[] VolumeBombs;
    public bool EventStarted;
    private bool allDestroyed;
    // Use this for initialization
    void Start()
    {
        EventStarted = false;
        // Needs an object tagged FlowChart with a Fungus Flowchart. Every VolumeBombs entry must
        // be non-null.
        LevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
        //disable all volume bombs found in array on start
        for (int x = 0; x < VolumeBombs.Length; x++)
        {
            if (VolumeBombs[x].activeInHierarchy)
            {
                VolumeBombs[x].SetActive(false);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (EventStarted)
        {
            AreAllbombsDestroyed();
        }
        // Clearing both flags after running the finish block makes it run once per started event.
        if (allDestroyed)
        {
            LevelFlowChart.ExecuteBlock(VolumeBombBlockForFinish);
            EventStarted = false;
            allDestroyed = false;
        }

    }
    /// <summary>
    /// With an empty VolumeBombs array this returns true, so the finish block runs on the first
    /// frame.
    /// </summary>
    public bool AreAllbombsDestroyed()
    {
        //is all destoyed but theres no way to set it to false so if a single bomb is found active we must set it back to false so it doesnt trigger this event again
        allDestroyed = true;
        for (int x = 0; x < VolumeBombs.Length; x++)
        {
            if (VolumeBombs[x].activeInHierarchy)
            {
                allDestroyed = false;
                break;
            }
        }
        return allDestroyed;
    }

    public void StartBombEvent()
    {
        for (int x = 0; x < VolumeBombs.Length; x++)
        {
            // Bombs already active are left as they are.
            if (!VolumeBombs[x].activeInHierarchy)
            {
                VolumeBombs[x].SetActive(true);
            }
        }
        EventStarted = true;
    }


    private void OnTriggerEnter(Collider other)
    {
        // Only layer 14 starts the event, and disabling the collider keeps it from starting twice.
        if (other.gameObject.layer == 14)
        {
            LevelFlowChart.ExecuteBlock(VolumeBombBlockToExecute);
            GetComponent<Collider>().enabled = false;
        }

    }



}
