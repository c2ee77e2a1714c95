using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Single purpose indicator that determines a distance away, and positions the starfarer pickups on the Navigation / off screen canvas in relation to their positon in relation to the player
/// </summary>
public class PickUpIndicator : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public GameObject PickUpGo; //the pickup this indicator is for

    //Mover
    public RectTransform ThisIndcatorCanvas; //the navigation canvas
    public RectTransform PickUpIndicatorTrans; //the transform of this indicator

    //Player
    private float isBehindPlayerCheck; //determines if a pickup is behind the player in relation to the players direction
    private GameObject Player; //player object
    private float PlayerDistance; //distance from player

    //Misc
    private bool OnIcon; //Tracking if this indicator is being hovered over
    public int HideIndicatorDistanceRange = 2000;

    public Text DistanceText; //distance text away
    public Text Name; //name text
    public Color IndicatorColor; //defauls color of the indicator

    private CursorController CursorControl;

    private void OnEnable()
    {
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        if (CursorControl == null)
        {
            CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();
        }

        OnIcon = false;
        DistanceText.enabled = false;
        GetComponent<Image>().color = Color.clear;
        // Places the marker immediately on enable so it does not appear for a frame at its old
        // position.
        UpdateIndicatorLocation(); //force update the indicator location upon "spawning" the indicator
    }

    // Update is called once per frame
    void Update()
    {
        // Bails out while the pickup is unassigned or destroyed, before any distance or position
        // use.
        if (!PickUpGo) return;
        UpdateIndicatorLocation();

        // Hover is taken from the cursor controller's hit list each frame, overriding the pointer
        // enter/exit flags.
        if (CursorControl.GoResults.Contains(gameObject))
        {
            OnIcon = true;
        }
        else
        {
            OnIcon = false;
        }

        // Hidden when behind the ship, within 10 units, or at HideIndicatorDistanceRange or
        // beyond.
        if (isBehindPlayerCheck > 0 || PlayerDistance <= 10 || PlayerDistance >= HideIndicatorDistanceRange) // if the pickup is within a certain distance to hide
        {
            MakeIndicatorInvisible();
        }

        else if (isBehindPlayerCheck <= 0 || PlayerDistance > 10 || PlayerDistance < HideIndicatorDistanceRange) // otherwise show it
        {
            MakeIndicatorVisible();
        }

        if (OnIcon == true)
        {
            Color FlashColor = Color.Lerp(IndicatorColor, Color.clear, Mathf.PingPong(Time.time * 5f, 1f));
            GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, FlashColor, 5 * Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1f, 1f, 1f), 5 * Time.deltaTime);

            if (!DistanceText.enabled)
            {
                DistanceText.enabled = true;
            }

            // "####" drops the fraction; under 0.5 the text is just " m".
            DistanceText.text = PlayerDistance.ToString("####") + " m";
        }

        else
        {
            GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, IndicatorColor, 5 * Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(.5f, .5f, .5f), 5 * Time.deltaTime);
            // Distance text shows only while hovered.
            DistanceText.enabled = false;
        }

    }

    /// <summary>
    /// prevents the pickup from showing up on screen if 1.) its already behind the player or 2.) its super close to the player or 3. It's 2k away
    /// </summary>
    private void MakeIndicatorInvisible()
    {
        if (GetComponent<Image>().enabled)
        {
            GetComponent<Image>().enabled = false;
        }

        // MakeIndicatorVisible re-enables the first child Text, which must be Name for the two to
        // stay in step.
        if ( Name.enabled)
        {
            Name.enabled = false;
        }

        if (DistanceText.enabled)
        {
            DistanceText.enabled = false;
        }
    }

    /// <summary>
    /// make the indicator visible
    /// </summary>
    private void MakeIndicatorVisible()
    {
        if (GetComponent<Image>().enabled == false)
        {
            GetComponent<Image>().enabled = true;
        }
        if (GetComponentInChildren<Text>().enabled == false)
        {
            GetComponentInChildren<Text>().enabled = true;
        }
    }

    /// <summary>
    /// Update the pickup's indicator postion on the navigation canvas in reltaion to hte player ship. Update the indicator's distance for determining visibility
    /// </summary>
    private void UpdateIndicatorLocation()
    {
        PlayerDistance = Vector3.Distance(PickUpGo.transform.position, Player.transform.position); //assign the distance from the player to this indicator

        Vector2 ScreenPos = Camera.main.WorldToViewportPoint(PickUpGo.transform.position); //find the vector2 of the pickup in relation to the main camera
        Vector2 IndicatorPos = new Vector2((ScreenPos.x * ThisIndcatorCanvas.sizeDelta.x) - ThisIndcatorCanvas.sizeDelta.x * 0.5f, (ScreenPos.y * ThisIndcatorCanvas.sizeDelta.y) - ThisIndcatorCanvas.sizeDelta.y * 0.5f); //place the indicator vector2 in relation to the camera view
        PickUpIndicatorTrans.anchoredPosition = IndicatorPos;

        Vector3 PlayerDirection = Player.transform.TransformDirection(Vector3.forward); //determines the forward direction of the player
        Vector3 PickUpDirection = Player.transform.position - PickUpGo.transform.position; //determines the direction of the pickup in relation to the player
        // Positive when the pickup is behind the ship, since the vector points from pickup to
        // player.
        isBehindPlayerCheck = Vector3.Dot(PlayerDirection, PickUpDirection); //determines if the pickup direction is within 90 degrees of the player (dot product, --)

    }

    #region EventHandlers
    //mouse event handlers
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
        }
        else if (eventData.button == PointerEventData.InputButton.Middle)
        {
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
        }
    }

    //on mouse hover (Enter)
    public void OnPointerEnter(PointerEventData eventdata)
    {
        OnIcon = true;
    }

    //on mouse hover (Exit)
    public void OnPointerExit(PointerEventData eventdata)
    {
        OnIcon = false;
    }

    //on mouse click up
    public void OnPointerUp(PointerEventData eventdata)
    {

    }

    //on mouse click down
    public void OnPointerDown(PointerEventData eventdata)
    {
    }
    #endregion
}
