using System.Collections.Generic;
using UnityEngine;
using Fungus;
using UnityEngine.UI;

/// <summary>
/// This script works as the centralized controller for hackable ability mission items.
/// It contains ability specific hacking data that includes gameobjects to deactivate after hack has progressed.
/// Drag in any gameobjects that are duplicates but should be setactive(false) when the original mission item is hacked.
/// </summary>

public class HackableObjectController : MonoBehaviour
{
    // These are private globals for script component access
    private Fungus.Flowchart ThisLevelFlowChart;
    /// <summary>
    /// Start assumes exactly one object tagged "Player", one tagged "FlowChart" and one tagged
    /// "PlayerHackPE" exist; a missing one throws here.
    /// </summary>
    private GameObject Player;
    private ShipMovement PlayerShipMovement;
    private PlayerHealth PlayerHealthControl;
    public LineRenderer HackBeam;
    private AddOffScreenIndicator OffScreenInd;
    private OnScreenIndicator OnScreenInd;
    private Collider Collider;

    // These are publicly accessible variables so you can edit them per mission item and set up the data needed for the level or mission
    public string FungusBlockToExecute;
    public float HackDistance = 100f;
    public float PlayerDistance;
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public AudioSource HackingAudioSource;
    public List<GameObject> CopiesOfMissionItem = new List<GameObject>();
    public bool DeactivateOtherMissionItems;
    public bool ActivateAfterHack;
    public List<GameObject> ToActivate = new List<GameObject>();
    public bool PlayerInRange;
    public bool BlockExecuted;
    public float PlayerAngle;
    public bool DeactivateThisAfterHack;

    // This sets up all the controller script component references
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerShipMovement = Player.GetComponent<ShipMovement>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        HackBeam = GameObject.FindGameObjectWithTag("PlayerHackPE").GetComponent<LineRenderer>();
        Collider = GetComponent<Collider>();

        OffScreenInd = GetComponent<AddOffScreenIndicator>();
        OnScreenInd = GetComponent<OnScreenIndicator>();

        // Starts with sliders hidden, values at zero, beam off and audio stopped, so nothing shows
        // until the player is in range.
        ResetHackData();
    }

    // This is the main hacking logic that activates the hacking UI, progresses hacking and executes a FungusBlock when hacking completes
    void Update()
    {
        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);

        // Direction from player to this item; the angle against the player's forward axis is how
        // far off-nose the item sits.
        Vector3 targetdir = transform.position - Player.transform.position;
        PlayerAngle = Vector3.Angle(targetdir, Player.transform.forward);

        // All five conditions must hold each frame; PlayerInRange comes from the trigger
        // callbacks, so the item also needs a trigger collider the player enters.
        if (PlayerDistance <= HackDistance && PlayerHealthControl.isDead == false && BlockExecuted == false && PlayerAngle < 60f && PlayerInRange == true)
        {
            if (HackSlider.gameObject.activeInHierarchy == false)
            {
                HackSlider.gameObject.SetActive(true);
            }
            if (CockPitHackSlider.gameObject.activeInHierarchy == false)
            {
                CockPitHackSlider.gameObject.SetActive(true);
            }
            if (HackBeam.enabled == false)
            {
                HackBeam.enabled = true;
            }

            // Both beam ends are rewritten every frame so the beam follows the moving ship and
            // stays pinned to this item.
            HackBeam.transform.LookAt(transform.position);
            HackBeam.SetPosition(0, HackBeam.transform.position);
            HackBeam.SetPosition(1, transform.position);

            // Progress is a quarter unit per second, so with a slider maxValue of 1 a hack takes
            // about 4 seconds of continuous facing.
            HackSlider.value += Time.deltaTime / 4f;
            CockPitHackSlider.value += Time.deltaTime / 4f;

            if (HackingAudioSource.isPlaying == false)
            {
                HackingAudioSource.Play();
            }

            // Either slider reaching its maxValue completes the hack, so the two need not share
            // the same range.
            if (HackSlider.value >= HackSlider.maxValue || CockPitHackSlider.value >= CockPitHackSlider.maxValue)
            {
                ThisLevelFlowChart.ExecuteBlock(FungusBlockToExecute);

                if (DeactivateOtherMissionItems == true)
                {
                    DeactivateMissionItemCopies();
                }
                if (ActivateAfterHack == true)
                {
                    foreach (GameObject ToActivateThis in ToActivate)
                    {
                        ToActivateThis.SetActive(true);
                    }
                }

                // Disabling the collider stops further trigger callbacks, so PlayerInRange keeps
                // its last value until ResetToDefault.
                Collider.enabled = false;

                if (OffScreenInd)
                {
                    OffScreenInd.RemoveOffScreenIndicator();
                    OffScreenInd.enabled = false;
                }
                if (OnScreenInd)
                {
                    OnScreenInd.TurnOffOnScreenIndicator();
                    OnScreenInd.enabled = false;
                }

                ResetHackData();
                // Set after ResetHackData so the Update condition fails from the next frame and
                // the Fungus block runs only once per hack.
                BlockExecuted = true;

                if (DeactivateThisAfterHack == true)
                {
                    // Disables this component itself, so Update stops entirely; ResetToDefault
                    // re-enables it.
                    GetComponent<HackableObjectController>().enabled = false;
                }
            }
        }
    }

    // This resets the hacking logic
    public void ResetHackData()
    {
        // The beam can be missing if this is called before Start or after the tagged object was
        // replaced, so it is looked up again.
        if (HackBeam != null)
        {
            HackBeam.enabled = false;
        }
        else
        {
            HackBeam = GameObject.FindGameObjectWithTag("PlayerHackPE").GetComponent<LineRenderer>();
            HackBeam.enabled = false;
        }

        HackSlider.value = 0f;
        CockPitHackSlider.value = 0f;
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
        HackingAudioSource.Stop();
    }

    // This restores the mission item so it can be hacked again
    public void ResetToDefault()
    {
        // Clears BlockExecuted and re-enables collider and indicators; slider progress was already
        // zeroed when the hack completed.
        BlockExecuted = false;
        Collider.enabled = true;
        if (OffScreenInd)
        {
            OffScreenInd.enabled = true;
            OffScreenInd.TurnOnOffScreenIndicator();
        }
        if (OnScreenInd)
        {
            OnScreenInd.enabled = true;
            OnScreenInd.TurnOnOnScreenIndicator();
        }
        if (DeactivateThisAfterHack == true)
        {
            GetComponent<HackableObjectController>().enabled = true;
        }
    }

    // This sets up player range of ability
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerInRange = true;
        }
    }

    // This adds logic for player in range but if player is dead or angle is greater than in front dot product 0.5f or 60 degrees of facing, remove from range
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // PlayerAngle is only refreshed in Update, so this check uses the previous frame's
            // angle.
            if (PlayerAngle > 60f || PlayerHealthControl.isDead == true)
            {
                PlayerInRange = false;
                // Leaving the facing cone or dying drops all progress; hacking restarts from zero.
                ResetHackData();
            }
            else
            {
                PlayerInRange = true;
            }
        }
    }

    // This removes player in range
    void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            PlayerInRange = false;
            ResetHackData();
        }
    }

    // This sets copies of this mission item to indicate player has accomplished their mission / hacked this mission item
    public void DeactivateMissionItemCopies()
    {
        if(CopiesOfMissionItem.Count > 0)
        {
            foreach(GameObject Item in CopiesOfMissionItem)
            {
                // Inactive or destroyed copies are skipped; each active copy must carry a
                // Collider, AddOffScreenIndicator and OnScreenIndicator or this throws.
                if(Item != null && Item.activeInHierarchy)
                {
                    Item.GetComponent<Collider>().enabled = false;
                    Item.GetComponent<AddOffScreenIndicator>().RemoveOffScreenIndicator();
                    Item.GetComponent<AddOffScreenIndicator>().enabled = false;
                    Item.GetComponent<OnScreenIndicator>().TurnOffOnScreenIndicator();
                    Item.GetComponent<OnScreenIndicator>().enabled = false;
                }
            }
        }

        HackSlider.value = 0f;
        CockPitHackSlider.value = 0f;
        HackSlider.gameObject.SetActive(false);
        CockPitHackSlider.gameObject.SetActive(false);
        HackingAudioSource.Stop();
    }
}
