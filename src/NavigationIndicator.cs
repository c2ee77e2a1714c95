using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//the logic behind the indicator on screen that denotes the location of a planet in the solar system map. 
public class NavigationIndicator : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Object that defines the on-screen position of this marker and supplies its displayed name.
    /// </summary>
    public GameObject AreaToTravelTo; //the point in space to warp to
    public RectTransform AreaToTravelTUIoIndicator;
    public RectTransform MainCanvas;
    public Text AreaToTraveToInfo;
    private float AreaToTravelToDistance;//distance away

    //Ship Values
    private GameObject Player;
    private ShipMovement ShipMove;

    //Solar System
    private SolarSystemNavigation SolarSystemNavigationScript;

    public float PlayerToDestinationDistance;

    //Warp indicators
    public Text WarpToNotifier; //the name of the level / warp point being selected
    public float isBehindPlayerCheck; //used to determined if the level / warp point is behind the player

    private bool OnIcon;
    private float WarpEngageTimer;
    public float MaxWarpEngageTimer = 3f;

    public Image WarpTimer;
    public Color WarpTimerFillColor;
    public Text WarpTimerText;

    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        ShipMove = Player.GetComponent<ShipMovement>();
        SolarSystemNavigationScript = FindObjectOfType<SolarSystemNavigation>();
        WarpToNotifier.text = string.Empty;
        OnIcon = false;
        
        WarpTimerText.text = string.Empty;
        WarpEngageTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        //where the indicator needs to be on the screen, it will protrude from the screen away from the player
        Vector2 AreaToTravelToScreenPos = Camera.main.WorldToViewportPoint(AreaToTravelTo.transform.position);
        // Viewport 0..1 is mapped to a centre-anchored canvas; e.g. x 0.75 on an 800 wide canvas
        // gives 600 - 400 = 200.
        Vector2 IndicatorPos = new Vector2((AreaToTravelToScreenPos.x*MainCanvas.sizeDelta.x)- MainCanvas.sizeDelta.x * .5f, (AreaToTravelToScreenPos.y * MainCanvas.sizeDelta.y) - MainCanvas.sizeDelta.y * .5f);
        AreaToTravelTUIoIndicator.anchoredPosition = IndicatorPos;

        // Distance is measured to the warp-out point from NavigationInformation, not to
        // AreaToTravelTo itself.
        AreaToTravelToDistance = Vector3.Distance(Player.transform.position, GetComponent<NavigationInformation>().WarpOutToPos);
        AreaToTraveToInfo.text = AreaToTravelTo.name + " " +AreaToTravelToDistance.ToString("#")+ " km";

        //update data for the warp indicator
        PlayerToDestinationDistance = Vector3.Distance(Player.transform.position, GetComponent<NavigationInformation>().WarpOutToPos);

        // The name is set once within 10000 units and never cleared here, so it stays after the
        // ship moves away.
        if(PlayerToDestinationDistance <= 10000)
        {
            WarpToNotifier.text = AreaToTravelTo.name;
        }

        Vector3 PlayerDirection = Player.transform.TransformDirection(Vector3.forward);
        Vector3 DestinationDirection = Player.transform.position - AreaToTravelTo.transform.position;
        // Positive when the destination lies behind the ship's forward direction, since the vector
        // points from destination to player.
        isBehindPlayerCheck = Vector3.Dot(PlayerDirection, DestinationDirection);

        if (isBehindPlayerCheck > 0 || PlayerToDestinationDistance <= 4000) // if behind player hide origin marker
        {
            GetComponent<Image>().enabled = false;
            GetComponentInChildren<Text>().enabled = false;
        }
        
        else
        {
            GetComponent<Image>().enabled = true;
            GetComponentInChildren<Text>().enabled = true;

        }

        
        // Hovering counts down only while not already warping, so a warp in progress cannot be
        // triggered again.
        if (OnIcon == true && ShipMove.Warping == false)
        {
            GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, new Color(0, 1, 0, Mathf.PingPong(Time.time*5, 1f)), 5*Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1f, 1f, 1f), 5 * Time.deltaTime);
            WarpEngageTimer += Time.deltaTime;

            float WarpTimerDisplayTime = MaxWarpEngageTimer - WarpEngageTimer;
            WarpTimerText.text = WarpTimerDisplayTime.ToString("#.#");

            // Timer resets after firing, so continued hovering would count up again once Warping
            // becomes false.
            if (WarpEngageTimer >= MaxWarpEngageTimer)
            {
                WarpTimer.fillAmount = 0;
                SolarSystemNavigationScript.WarpTo();
                WarpEngageTimer = 0;
                WarpTimerText.text = string.Empty;
            }
            
        }

        else
        {
            GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, Color.white, 5 * Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(.5f, .5f, .5f), 5 * Time.deltaTime);
        }
            

    }

    public void OnPointerEnter(PointerEventData eventdata)
    {
        OnIcon = true;
        // Hovering selects this destination on the shared navigator; the last marker entered wins.
        SolarSystemNavigationScript.TravelToPos = GetComponent<NavigationInformation>().WarpOutToPos;
        SolarSystemNavigationScript.NextSceneName = GetComponent<NavigationInformation>().WarpToLevelSceneName;

    }

    public void OnPointerExit(PointerEventData eventdata)
    {
        OnIcon = false;
        WarpTimer.fillAmount = 0f;
        // Leaving the icon cancels the countdown, so the full MaxWarpEngageTimer must be spent in
        // one hover.
        WarpEngageTimer = 0f;
        WarpTimerText.text = string.Empty;
    }
}
