using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Attach to an enemy or objective; it takes one arrow from the shared pool on first Start and
/// keeps it for its lifetime, steering that arrow toward the screen edge whenever this object is
/// off-screen.
/// </summary>
public class AddOffScreenIndicator : MonoBehaviour
{
    //The icon this Off Screen Indicator uses
    public Sprite ThisIconToUse;

    //This specific indicator - the indictor for the enemy in the same place in the enemy list
    public GameObject ThisOffScreenIndicator;
    /// <summary>
    /// Resting scale the arrow returns to when near; the distance bands in Update shrink it from
    /// here to 0.6 and then toward zero.
    /// </summary>
    private Vector3 ThisOffScreenIndicatorInitialScale = new Vector3(0.75f, 0.75f, 0.75f);

    //Pooled Object reference
    private PooledObjectController PooledObjectControl;

    //the image component on this indicator
    public Image ThisIndicatorImage;

    //This indicators Distance Text
    public GameObject ThisOffScreenIndicatorDistanceTextGO;
    private TextMeshProUGUI ThisOffScreenIndicatorDistanceText;

    /// <summary>
    /// Working color written to the image each frame; the distance and flash branches in Update
    /// blend it toward initialIndicatorColor or its faded copy.
    /// </summary>
    public Color IndicatorColor;
    /// <summary>
    /// Captured from initialIndicatorColor in Start, so later IndicatorColorChange calls do not
    /// alter what ColorReset restores on enable or disable.
    /// </summary>
    private Color ResetColor;
    public Color initialIndicatorColor;
    private Color IndicatorColorFaded;

    //Player Stuff
    //Playerobject
    private GameObject Player;
    public float PlayerDistance;
    private Vector2 InitialSizeDelta;

    //Ability to flash an indcator off screen - ie. if it is selected or other.
    public bool FlashOffscreenIndicator;

    //Game Objects that to live on the main game canvas
    private GameObject OnScreenIndicatorCanvas;

    //Stuff For Indicators
    private float realBorder;
    private float screenScaleX; 
    private float screenScaleY;
    public bool screenScaled;

    /// <summary>
    /// Must stay below DistanceToHidIndicator, or the shrink-to-0.6 band in Update is empty and the
    /// arrow jumps straight from full size to vanishing.
    /// </summary>
    public float DistanceToReduceIndicator = 1250f; //distance at which the indicator should become smaller, and does become smaller
    public float DistanceToHidIndicator = 1500f; //distance at which the indicator should become really tiny, and eventually delete itself
    public float CanvasBorder = 150f;
    public float indicatorSize = 50f;

    public bool behindCamera;

    private Quaternion TextRoTo;
    private bool ActiveIndicator;

    private GameObject ThisEnemy; //the enemy of this indicator

    public bool isObjective; //is this an indicator for an objective

    //ResetColor is separate for potentially adding color changes

    //Position of the Indicator before changes are made to it for positoning on the screen, ie. out of screen
    private Vector3 v2DPos;

    private float angle;

    private Vector3 heading;
    private float xCut = 0f;
    private float yCut = 0f;
    private float xScaled = 0f;
    private float yScaled = 0f;

    public GameObject ThisIndicatorsParent;

    private Camera MainCam;

    /// <summary>
    /// Guards against taking a second pooled arrow when this object is disabled and re-enabled; the
    /// first one is reused.
    /// </summary>
    private bool ReceivedIndicator;

    private void Awake()
    {
        ReceivedIndicator = false;
        indicatorSize = 50f;
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so the arrow only exists to turn on
        // after Start has fetched it.
        if (ReceivedIndicator == true)
        {
            TurnOnOffScreenIndicator();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // With no enemy assigned, the object carrying this script is the one tracked.
        if (ThisEnemy == null)
        {
            ThisEnemy = gameObject;
        }

        if (PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        ResetColor = initialIndicatorColor;

        if (ReceivedIndicator == false) //if it has not been recieved, then 
        {
            // Removing the arrow from the pool list right after fetching keeps any other caller
            // from getting the same arrow.
            ThisOffScreenIndicator = PooledObjectControl.GetPooledInstance(PooledObjectControl.OffScreenIndicators);
            PooledObjectControl.OffScreenIndicators.Remove(ThisOffScreenIndicator);

            if (ThisOffScreenIndicator == null)
            {
                enabled = false;
                return;
            }

            ThisOffScreenIndicator.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

            ThisIndicatorImage = ThisOffScreenIndicator.GetComponent<Image>();

            if (ThisIconToUse != null)
            {
                ThisIndicatorImage.sprite = ThisIconToUse;
            }
            
            ThisOffScreenIndicatorDistanceTextGO = ThisOffScreenIndicator.transform.GetChild(0).gameObject;
            ThisOffScreenIndicatorDistanceText = ThisOffScreenIndicatorDistanceTextGO.GetComponent<TextMeshProUGUI>();
            ThisOffScreenIndicatorDistanceTextGO.transform.localScale = new Vector3(1f, 1f, 1f);
            // Text rotation is captured before any arrow rotation, so UpdateIndicatorPosition can
            // restore it each step and the distance label stays upright while its parent turns.
            TextRoTo = ThisOffScreenIndicatorDistanceTextGO.transform.rotation;
            ThisOffScreenIndicatorDistanceTextGO.SetActive(false);

            InitialSizeDelta = ThisOffScreenIndicator.GetComponent<RectTransform>().sizeDelta;
            ReceivedIndicator = true;

        }
        else
        {
            ThisOffScreenIndicator.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            ThisOffScreenIndicatorDistanceTextGO.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        
        ThisIndicatorImage.color = initialIndicatorColor;

        if (MainCam == null)
        {
            MainCam = Camera.main;
        }
        if (OnScreenIndicatorCanvas == null)
        {
            OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas");
        }
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        FlashOffscreenIndicator = false;

        IndicatorColor = initialIndicatorColor;

        IndicatorColorFaded = initialIndicatorColor;
        // Alpha 0.8 is the dimmed look used in the far bands; RGB stays equal to the initial
        // color.
        IndicatorColorFaded.a = .8f;

        ActiveIndicator = true;

        // Must run after the arrow, canvas and text references are set above, since it reads all
        // of them.
        ResizeIndicator();
    }

    // Update is called once per frame
    void Update()
    {
        PlayerDistance = (Vector3.Distance(transform.position, Player.transform.position));

        if (isObjective == false) //if this is not an objective, it acts normally
        {
            if (PlayerDistance >= DistanceToReduceIndicator && PlayerDistance < DistanceToHidIndicator)
            {
                if (ThisOffScreenIndicator != null)
                {
                    // Lerp with factor deltaTime*5 eases about 5/60 of the remaining gap per frame
                    // at 60 fps, so the scale settles over a fraction of a second instead of
                    // snapping.
                    ThisOffScreenIndicator.transform.localScale = Vector3.Lerp(ThisOffScreenIndicator.transform.localScale, new Vector3(0.6f, 0.6f, 0.6f), Time.deltaTime * 5f);
                    ThisOffScreenIndicatorDistanceTextGO.transform.localScale = Vector3.Lerp(ThisOffScreenIndicatorDistanceTextGO.transform.localScale, new Vector3(0.85f, 0.85f, 0.85f), Time.deltaTime * 5f);
                    // Always lerps from the initial color with a small factor, so the result stays
                    // close to the initial color rather than accumulating toward the faded one.
                    IndicatorColor = Color.Lerp(initialIndicatorColor, IndicatorColorFaded, Time.deltaTime * 5f);
                }
            }

            if (PlayerDistance >= DistanceToHidIndicator)
            {
                if (ThisOffScreenIndicator != null)
                {
                    ThisOffScreenIndicator.transform.localScale = Vector3.Lerp(ThisOffScreenIndicator.transform.localScale, new Vector3(0f, 0f, 0f), Time.deltaTime * 5f);
                    ThisOffScreenIndicatorDistanceTextGO.transform.localScale = Vector3.Lerp(ThisOffScreenIndicatorDistanceTextGO.transform.localScale, new Vector3(0f, 0f, 0f), Time.deltaTime * 5f);
                    IndicatorColor = Color.Lerp(initialIndicatorColor, IndicatorColorFaded, Time.deltaTime * 5f);
                }
            }



            // At exactly DistanceToReduceIndicator both this band and the shrink band run in the
            // same frame, pulling the scale in opposite directions.
            if (PlayerDistance <= DistanceToReduceIndicator)
            {
                if (ThisOffScreenIndicator != null)
                {
                    ThisOffScreenIndicator.transform.localScale = Vector3.Lerp(ThisOffScreenIndicator.transform.localScale, ThisOffScreenIndicatorInitialScale, Time.deltaTime * 5f);
                    ThisOffScreenIndicatorDistanceTextGO.transform.localScale = Vector3.Lerp(ThisOffScreenIndicatorDistanceTextGO.transform.localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 5f);
                }
            }

            if (PlayerDistance < DistanceToHidIndicator && ThisOffScreenIndicator != null)
            {
                if (FlashOffscreenIndicator == false)
                {
                    IndicatorColor = Color.Lerp(IndicatorColor, initialIndicatorColor, Time.deltaTime * 5f);

                    if (ThisOffScreenIndicatorDistanceTextGO.activeInHierarchy)
                    {
                        ThisOffScreenIndicatorDistanceTextGO.SetActive(false);
                    }
                }

                else if (FlashOffscreenIndicator == true)
                {
                    // PingPong over Time.time*3.5 cycles the arrow between its color and clear,
                    // about 3.5 half-swings per second.
                    IndicatorColor = Color.Lerp(initialIndicatorColor, Color.clear, Mathf.PingPong(Time.time * 3.5f, 1f));

                    if (ThisOffScreenIndicatorDistanceTextGO.activeInHierarchy == false)
                    {
                        ThisOffScreenIndicatorDistanceTextGO.SetActive(true);
                    }

                    // The "####m" format drops the fraction and prints nothing before "m" for a
                    // distance under 0.5.
                    ThisOffScreenIndicatorDistanceText.text = PlayerDistance.ToString("####m");
                }
            }
        }

        // Objectives skip the distance bands entirely: always full size, always flashing, always
        // showing distance.
        if(isObjective == true)
        {
            ThisOffScreenIndicator.transform.localScale = Vector3.Lerp(ThisOffScreenIndicator.transform.localScale, ThisOffScreenIndicatorInitialScale, Time.deltaTime * 5f);
            ThisOffScreenIndicatorDistanceTextGO.transform.localScale = Vector3.Lerp(ThisOffScreenIndicatorDistanceTextGO.transform.localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 5f);
            IndicatorColor = Color.Lerp(initialIndicatorColor, Color.clear, Mathf.PingPong(Time.time * 3.5f, 1f));

            if (ThisOffScreenIndicatorDistanceTextGO.activeInHierarchy == false)
            {
                ThisOffScreenIndicatorDistanceTextGO.SetActive(true);
            }

            ThisOffScreenIndicatorDistanceText.text = PlayerDistance.ToString("####m");
        }

        if (ThisOffScreenIndicator != null)
        {
            ThisIndicatorImage.color = IndicatorColor;
        }  
    }

    private void FixedUpdate()
    {
        // Positioning runs in FixedUpdate, so the arrow updates on the physics step, not per
        // rendered frame.
        if (ActiveIndicator == true)
        {
            UpdateIndicatorPosition();
        }
        
    }

    //resize the indciator based on the screen size of the device (affects the amount of pixiels per inch)
    public void ResizeIndicator()
    {
        // Restoring the original size first makes repeated calls start from the same base instead
        // of compounding the scale.
        ThisOffScreenIndicator.GetComponent<RectTransform>().sizeDelta = InitialSizeDelta;
        indicatorSize = 50f; //indicator starts with a set size

        if (OnScreenIndicatorCanvas ==  null)
        {
            OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas");
        }

        // Only ScaleWithScreenSize scales the canvas with the screen, so only then are screen pixels
        // converted to canvas units.
        if (OnScreenIndicatorCanvas.GetComponent<CanvasScaler> ().uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
        {
            // The canvas applies one uniform scale to both axes, so both use the canvas scale factor.
            screenScaleX = OnScreenIndicatorCanvas.GetComponent<Canvas>().scaleFactor;
            screenScaleY = screenScaleX;

            screenScaled = true;
        }

        else
        {
            screenScaled = false; //if the canvas is not scaling with the screen size, it doesnt need to be scaled.
        }

        if (screenScaled)
        {
            // Example: reference width 1920 on a 3840 pixel screen gives scale 2, so 50 becomes
            // 100 and realBorder becomes 50 + 150 = 200 screen pixels.
            indicatorSize = Mathf.RoundToInt(indicatorSize * screenScaleX); //resize the indicator based on the indicator size and the device scale
        }

        // Half the arrow plus the margin is the screen-pixel inset the arrow centre is clamped to,
        // so the whole arrow stays inside CanvasBorder.
        realBorder = (indicatorSize / 2) + CanvasBorder; //determines where the indicator should stop preventing it from leaving the screen
        ThisOffScreenIndicator.GetComponent<RectTransform>().transform.position = Vector3.zero; //set the position back to zear to prevent the indicator placement from looking weird after distance calculations etc.
        ThisOffScreenIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(indicatorSize, indicatorSize); //set new size of indicator
        ThisOffScreenIndicator.transform.localScale = ThisOffScreenIndicatorInitialScale;
        ThisOffScreenIndicatorDistanceTextGO.transform.localScale = new Vector3(1f, 1f, 1f);

        ThisOffScreenIndicatorDistanceText = ThisOffScreenIndicatorDistanceTextGO.GetComponent<TextMeshProUGUI>();
        TextRoTo = ThisOffScreenIndicatorDistanceTextGO.transform.rotation;
        ThisOffScreenIndicatorDistanceTextGO.SetActive(false);
    }

    //when the game "despawns" the enemy, deactivate its associated indicator
    private void OnDisable()
    {
        ActiveIndicator = false;

        // Restores the color captured in Start so a selection highlight does not carry over to the
        // next time this object shows.
        ColorReset(ResetColor);

        if (ThisOffScreenIndicator != null && ThisOffScreenIndicator.activeInHierarchy == true)
        {
            ThisOffScreenIndicator.SetActive(false);
        }
    }
    public void RemoveOffScreenIndicator()
    {
        ActiveIndicator = false;

        ColorReset(ResetColor);

        if (ThisOffScreenIndicator != null && ThisOffScreenIndicator.activeInHierarchy == true)
        {
            ThisOffScreenIndicator.SetActive(false);
        }
    }

    //Turn on the indicator
    public void TurnOnOffScreenIndicator()
    {
        ActiveIndicator = true;

        ColorReset(ResetColor);

        if (ThisOffScreenIndicator != null && ThisOffScreenIndicator.activeInHierarchy == false)
        {
            ThisOffScreenIndicator.SetActive(true);
        }
    }

    //move the indicator to the correct spot on the screen
    public void UpdateIndicatorPosition()
    {
        // Screen-space result; for points behind the camera x and y come out mirrored, which the
        // behindCamera flips below undo.
        v2DPos = MainCam.WorldToScreenPoint(transform.position); //find the position of the enemy
        heading = transform.position - MainCam.transform.position; //ensure the player is infront of the object and not behind
        behindCamera = Vector3.Dot(MainCam.transform.forward, heading) < 0; //assign a boolean to determine if the object is behind the camera

        // The shown/hidden test uses the inset border, so the arrow appears slightly before the
        // object actually leaves the screen.
        if (v2DPos.x > (Screen.width - realBorder) || v2DPos.x < realBorder || v2DPos.y > (Screen.height - realBorder) || v2DPos.y < realBorder || behindCamera == true) //if the indicator is outside the designated area it will appear on screen.
        {
            if (ThisOffScreenIndicator.activeInHierarchy == false && ActiveIndicator == true)
            {
                ThisOffScreenIndicator.SetActive(true);
            }
            
            // Angle of the object from the screen centre, in radians, used to project it onto the
            // inset rectangle.
            angle = Mathf.Atan2((v2DPos.y - Screen.height / 2), (v2DPos.x - Screen.width / 2)); //Determine the angle that the object is outside the border in relation to the screen

            if ((v2DPos.x - Screen.width / 2) > 0) //if it is to the right of the center point
            {
                xCut = Screen.width / 2 - realBorder;
                // Projects onto the left or right edge first; e.g. half-width 960, border 200,
                // angle 30 degrees gives xCut 760, yCut about 439.
                yCut = xCut * Mathf.Tan(angle);
            }

            else //if it is to the left of the center point
            {
                xCut = -Screen.width / 2 + realBorder;
                yCut = xCut * Mathf.Tan(angle);
            }

            // If the side projection overshoots the top or bottom, re-project onto that edge
            // instead, so the point lies on the nearest rectangle edge.
            if (yCut > Screen.height/2 - realBorder) //above the screen y values
            {
                yCut = Screen.height / 2 - realBorder;
                xCut = yCut / Mathf.Tan(angle);
            }

            if (yCut < -Screen.height / 2 + realBorder) //below the screen y value
            {
                yCut = -Screen.height / 2 + realBorder;
                xCut = yCut / Mathf.Tan(angle);
            }

            if (behindCamera)
            {
                // Mirrors through the centre because projected coordinates of objects behind the
                // camera point the wrong way.
                xCut = -xCut;
                yCut = -yCut;
            }

            if (screenScaled)
            {
                // Screen pixels are divided back into canvas units, since localPosition is in the
                // scaled canvas space.
                xCut = xCut / screenScaleX;
                yCut = yCut / screenScaleY;
            }
            ThisOffScreenIndicator.transform.localPosition = new Vector3(xCut, yCut, 0);

        }

        else//if the indicator is within the range of the screen
        {
            // Inside the border the arrow is hidden, but ActiveIndicator is checked so a removed
            // arrow is not toggled here.
            if (ThisOffScreenIndicator.activeInHierarchy == true && ActiveIndicator == true)
            {
                ThisOffScreenIndicator.SetActive(false);
            }

            xScaled = v2DPos.x - Screen.width / 2;
            yScaled = v2DPos.y - Screen.height / 2;

            if (screenScaled)
            {
                xScaled = xScaled / screenScaleX;
                yScaled = yScaled / screenScaleY;
            }
            ThisOffScreenIndicator.transform.localPosition = new Vector3(xScaled, yScaled, 0);
        }


        if (behindCamera) //if the object is behind the camera
        {
            angle = Mathf.Atan2(-(v2DPos.y - Screen.height / 2), -(v2DPos.x - Screen.width / 2));
        }

        else
        {
            angle = Mathf.Atan2(v2DPos.y - Screen.height / 2, v2DPos.x - Screen.width / 2);
        }


        // 57.29578 converts radians to degrees; the -90 turns a sprite drawn pointing up so it
        // points along the angle.
        ThisOffScreenIndicator.transform.localEulerAngles = new Vector3(0, 0, angle * 57.29578f - 90f);
        ThisOffScreenIndicatorDistanceTextGO.transform.rotation = TextRoTo;

    }

    //change the indicator color when it is targeting / selected etc.
    public void IndicatorColorChange(Color BaseColor)
    {
        if (ThisIndicatorImage != null)
        {
            IndicatorColor = BaseColor;
            // Overwrites the base color that the distance bands and flashing lerp toward, so the
            // change persists until ColorReset.
            initialIndicatorColor = IndicatorColor;

            IndicatorColorFaded = IndicatorColor;
            IndicatorColorFaded.a = .8f;

            ThisIndicatorImage.color = IndicatorColor;

            // A clear base color also hides the distance text; any other color forces the text
            // white.
            if (BaseColor == Color.clear)
            {
                ThisOffScreenIndicatorDistanceText.color = BaseColor;
            }

            else
            {
                ThisOffScreenIndicatorDistanceText.color = Color.white;
            }

        }

    }

    //reset color in case the off screen indicator changes color based on being inside or outside camera view, but the enemy is no longer selected
    public void ColorReset(Color BaseColor)
    {
        if (ThisIndicatorImage != null)
        {
            IndicatorColor = BaseColor;
            initialIndicatorColor = BaseColor;

            IndicatorColorFaded = BaseColor;
            IndicatorColorFaded.a = .8f;

            ThisIndicatorImage.color = IndicatorColor;
        }
    }

    /// <summary>
    /// Objective mode bypasses all distance-based shrinking and fading in Update.
    /// </summary>
    public void ObjectiveStatus(bool Status)
    {
        isObjective = Status; //change the objective state based on the input status
    }

}
