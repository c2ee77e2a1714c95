/*
 * Turns a set of trigger volumes into a play area with an out-of-bounds countdown. The boundary
 * the player last entered becomes the current one, and entering clears CurrentBoundary on the
 * other entries in Boundaries, so only the current one runs its Update logic. Leaving the current
 * boundary while not warping starts the warning: the fader moves toward half alpha, world-space
 * countdown canvases appear and the timer runs down, while re-entering restores the fader and
 * refills the timer. If the timer reaches zero the flowchart's PlayerOOB block runs and the fail
 * flags stop all further boundary feedback. Enemy scouts and friendly fighters leaving any
 * boundary are flagged on their own controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Fungus;

public class LevelBoundaryController : MonoBehaviour
{
    /// <summary>
    /// Found in Start by the OutOfBoundsText tag, so any value set in the editor is replaced.
    /// </summary>
    [HideInInspector]
    public TextMeshProUGUI OutOfBoundsTextBox;
    public SpriteRenderer OutOfBoundsFader;

    /// <summary>
    /// Every boundary in the play area, including this one; entering this boundary reaches each
    /// other entry's LevelBoundaryController to clear its CurrentBoundary.
    /// </summary>
    public List<Collider> Boundaries = new List<Collider>();
    GameObject Player;
    PlayerHealth PlayerHealthControl;
    ShipMovement PlayerShipControl;
    bool OutOfBounds;

    public float MaxTimerOutOfBoundsAllowed = 10f;
    Color PlayerInBounds;
    Color PlayerOutOfBounds;

    public GameObject[] OOBWorldCanvas;

    Flowchart ThisLevelFlowChart;

    public bool CurrentBoundary;

    public string OutOfBoundsText;
    public string ReturnedToMissionText;

    // Use this for initialization
    void Start()
    {
        // Every child Image gets the shared boundary sprite, keeps its aspect, is tinted white and
        // ignores UI raycasts.
        Panels = GetComponentsInChildren<Image>();
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].sprite = BoundaryPanelImage;
            Panels[i].preserveAspect = true;
            Panels[i].color = Color.white;
            Panels[i].raycastTarget = false;
        }

        // The fader's starting color counts as the in-bounds color; the out-of-bounds color is the
        // same RGB at alpha 0.5.
        PlayerInBounds = OutOfBoundsFader.color;
        PlayerOutOfBounds = new Color(PlayerInBounds.r, PlayerInBounds.g, PlayerInBounds.b, 0.5f);

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        OutOfBoundsTextBox = GameObject.FindGameObjectWithTag("OutOfBoundsText").GetComponent<TextMeshProUGUI>();

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerShipControl = Player.GetComponent<ShipMovement>();
        // The timer starts full and only counts down while the player is out of bounds.
        OutOfBoundsTimer = MaxTimerOutOfBoundsAllowed;
        OutOfBounds = false;
        PlayerOOBFail = false;
        OutOfBoundsTextBox.text = null;
        foreach (GameObject Item in OOBWorldCanvas)
        {
            if (Item.activeInHierarchy)
            {
                Item.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    float OutOfBoundsTimer;
    public bool PlayerOOBFail;

    public Sprite BoundaryPanelImage;
    Image[] Panels;

    // In update, lerp between color of background overlay gameobject to red when outside, when inside, lerp back to original, add time trigger for game over and execute end of level failed
    void Update()
    {
        if (CurrentBoundary == true)
        {
            // If Boundary collider with Player has left Id'ed boundary tag on Player, change colors
            if (OutOfBounds == true && PlayerHealthControl.isDead == false && PlayerOOBFail == false)
            {
                OutOfBoundsFader.color = Color.Lerp(OutOfBoundsFader.color, PlayerOutOfBounds, Time.deltaTime * 5f);
                // The format's leading space is literal and each # drops a leading zero: 7.46
                // shows as " 7.5" and 0.4 as " .4".
                OutOfBoundsTextBox.text = OutOfBoundsText + OutOfBoundsTimer.ToString(" ##.#");
                OutOfBoundsTextBox.CrossFadeAlpha(1f, 0.5f, true);

                // Activate the world space countdown objects
                foreach (GameObject Item in OOBWorldCanvas)
                {
                    if (!Item.activeInHierarchy)
                    {
                        Item.SetActive(true);
                    }
                }

                // Add timer - completes - Player lose
                OutOfBoundsTimer -= Time.deltaTime;

                if (OutOfBoundsTimer <= 0f)
                {
                    // On expiry this boundary's collider is disabled, so its enter and exit events
                    // stop, and PlayerOOBFail blocks both Update branches from then on.
                    OutOfBoundsTimer = MaxTimerOutOfBoundsAllowed;
                    GetComponent<Collider>().enabled = false;
                    OutOfBoundsTextBox.text = string.Empty;
                    OutOfBounds = false;
                    ThisLevelFlowChart.StopAllBlocks();
                    ThisLevelFlowChart.ExecuteBlock("PlayerOOB");
                    PlayerOOBFail = true;
                    PlayerShipControl.OOB = true;
                }
            }

            // If conditions are reversed, back to blue overlay when inside valid boundary, set OutOfBound bool to false
            if (OutOfBounds == false && PlayerHealthControl.isDead == false && PlayerOOBFail == false && OutOfBoundsFader.color != PlayerInBounds)
            {
                // Runs each frame until the fader matches the in-bounds color again, refilling the
                // timer every time, so a partial countdown is forgotten.
                OutOfBoundsFader.color = Color.Lerp(OutOfBoundsFader.color, PlayerInBounds, Time.deltaTime * 5f);
                OutOfBoundsTextBox.text = ReturnedToMissionText;
                OutOfBoundsTextBox.CrossFadeAlpha(0f, 0.5f, true);
                OutOfBoundsTimer = MaxTimerOutOfBoundsAllowed;

                foreach (GameObject Item in OOBWorldCanvas)
                {
                    if (Item.activeInHierarchy)
                    {
                        Item.SetActive(false);
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            CurrentBoundary = true;
            Collider ThisBoundary = GetComponent<Collider>();
            for (int i = 0; i < Boundaries.Count; i++)
            {
                LevelBoundaryController LBC = Boundaries[i].GetComponent<LevelBoundaryController>();
                if (Boundaries[i] != ThisBoundary)
                {
                    LBC.CurrentBoundary = false;
                }
            }
            // While the ship is warping, crossing a boundary neither clears nor sets OutOfBounds.
            if (PlayerShipControl.Warping == false)
            {
                OutOfBounds = false;
            }
        }
    }

    /// <summary>
    /// Clears the flag even during a warp, letting Update's return branch restore the overlay and
    /// refill the timer.
    /// </summary>
    public void SetPlayerInBoundsForCutScene()
    {
        OutOfBounds = false;
    }

    // If Player has left the "out" side of this boundary, tell the controller that player is OOB within this list of boundaries
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Only the current boundary reports the player leaving; exiting an older boundary
            // changes nothing.
            if (CurrentBoundary == true)
            {
                if (PlayerShipControl.Warping == false)
                {
                    OutOfBounds = true;
                }
            }
        }
        // Enemies and friendly fighters are flagged on leaving any boundary, current or not, but
        // only when they carry the matching controller.
        if (other.gameObject.CompareTag("Enemy"))
        {
            if (other.gameObject.GetComponent<EnemyScoutController>())
            {
                other.gameObject.GetComponent<EnemyScoutController>().isOutOfBounds = true;
            }
        }
        if (other.gameObject.CompareTag("FriendlyFighter"))
        {
            if (other.gameObject.GetComponent<TerranScoutMoveController>())
            {
                other.gameObject.GetComponent<TerranScoutMoveController>().isOutOfBounds = true;
            }
        }
    }
}
