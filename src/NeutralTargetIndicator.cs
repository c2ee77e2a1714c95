/*
 * Positions a UI marker over an AI target on the overlay canvas and shows the target's shield and
 * hull on two sliders. The marker is hidden when the target is behind the player, closer than 10
 * units or beyond IndicatorViewDistance. While the cursor is over it, as reported by
 * CursorController.GoResults, the marker pulses, grows and shows the distance in metres. OnEnable
 * caches the player, canvas, cursor controller and health component and places the marker once;
 * Update repeats the placement and visibility checks every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NeutralTargetIndicator : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler

{
    public GameObject ThisAITarget;
    public float IndicatorViewDistance = 1500f;
    public RectTransform OnScreenIndicatorCanvas;
    private RectTransform PickUpIndicatorTrans;
    private float isBehindPlayerCheck;

    private GameObject Player;
    private float PlayerDistance;

    private bool OnIcon;
    public Color IndicatorColor;
    public Slider ShieldHealthSlider;
    public Slider HullHealthSlider;
    public Text DistanceText;
    public Text Name;
    private Image[] ShieldHealthImg;

    public AITargetHealthController AITargetHealthControl;

    private CursorController CursorControl;

    private void OnEnable()
    {
        // Starts fully transparent; Update lerps the colour toward IndicatorColor, so the marker
        // fades in.
        GetComponent<Image>().color = Color.clear;

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        OnIcon = false;

        if (OnScreenIndicatorCanvas == null)
        {
            OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas").GetComponent<RectTransform>();
        }

        if (CursorControl == null)
        {
            CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();
        }

        // GetComponentsInChildren also returns this object's own Image, so all marker graphics,
        // slider images included, are toggled together by the visibility methods.
        ShieldHealthImg = GetComponentsInChildren<Image>();
        PickUpIndicatorTrans = gameObject.GetComponent<RectTransform>();

        if (AITargetHealthControl == null)
        {
            // A health component assigned in the inspector is kept; otherwise it is taken from the
            // target, and if the target has none the sliders are left unchanged.
            AITargetHealthControl = ThisAITarget.GetComponent<AITargetHealthController>();
        }

        if (AITargetHealthControl != null)
        {
            ShieldHealthSlider.maxValue = AITargetHealthControl.MaxShieldHealth;
            ShieldHealthSlider.value = AITargetHealthControl.MaxShieldHealth;

            HullHealthSlider.maxValue = AITargetHealthControl.MaxHullHealth;
            HullHealthSlider.value = AITargetHealthControl.MaxHullHealth;
        }

        if (DistanceText.enabled)
        {
            DistanceText.enabled = false;
        }

        UpdateIndicatorLocation();
    }

    private void Update()
    {
        if (AITargetHealthControl != null)
        {
            ShieldHealthSlider.value = AITargetHealthControl.ShieldHealthValue;

            HullHealthSlider.value = AITargetHealthControl.HullHealthValue;
        }

        // A destroyed or unassigned target stops the update after the slider refresh.
        if (!ThisAITarget)
        {
            return;
        }

        UpdateIndicatorLocation();

        // Hover state is recomputed from the cursor's raycast results every frame, overriding
        // whatever the pointer events set.
        if (CursorControl.GoResults.Contains(gameObject))
        {
            OnIcon = true;
        }
        else
        {
            OnIcon = false;
        }


        // A positive dot product from UpdateIndicatorLocation means the target lies behind the
        // player.
        if (isBehindPlayerCheck > 0 || PlayerDistance <= 10f || PlayerDistance >= IndicatorViewDistance)
        {
            MakeIndicatorInvisible();
        }
        else
        {
            MakeIndicatorVisible();
        }

        if (OnIcon)
        {

            // PingPong at five times game time swings from 0 to 1 in 0.2 seconds, so the target
            // colour blinks toward transparent 2.5 times per second.
            var targetcolor = Color.Lerp(IndicatorColor, Color.clear, Mathf.PingPong(Time.time * 5, 1));
            GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, targetcolor, 5 * Time.deltaTime);

            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.75f, 0.75f, 0.75f), 5 * Time.deltaTime);

            if (!DistanceText.enabled)
            {
                DistanceText.enabled = true;
            }

            // The "####" format rounds to a whole number, so a distance of 1234.6 shows as "1235
            // m".
            DistanceText.text = PlayerDistance.ToString("####") + " m";

        }
        else
        {
            GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, IndicatorColor, 5 * Time.deltaTime);

            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.5f, 0.5f, 0.5f), 5 * Time.deltaTime);

            if (DistanceText.enabled)
            {
                DistanceText.enabled = false;
            }
        }



    }

    private void UpdateIndicatorLocation()
    {
        PlayerDistance = Vector3.Distance(ThisAITarget.transform.position, Player.transform.position);

        Vector2 pos = Camera.main.WorldToViewportPoint(ThisAITarget.transform.position);
        // Viewport coordinates run from 0 to 1, and subtracting half the canvas size measures the
        // position from the canvas centre. On a 1920 by 1080 canvas, viewport (0.75, 0.5) gives
        // (480, 0).
        Vector2 UIPos = new Vector2((pos.x * OnScreenIndicatorCanvas.sizeDelta.x) - (OnScreenIndicatorCanvas.sizeDelta.x * 0.5f), (pos.y * OnScreenIndicatorCanvas.sizeDelta.y) - (OnScreenIndicatorCanvas.sizeDelta.y * 0.5f));
        PickUpIndicatorTrans.anchoredPosition = UIPos;

        {
            Vector3 fwd = Player.transform.TransformDirection(Vector3.forward);
            // toOther points from the target to the player, so its dot product with the player's
            // forward direction is positive when the target is behind.
            Vector3 toOther = Player.transform.position - ThisAITarget.transform.position;
            isBehindPlayerCheck = Vector3.Dot(fwd, toOther);
        }
    }

    private void MakeIndicatorInvisible()
    {
        if (GetComponent<Image>().enabled)
        {
            GetComponent<Image>().enabled = false;
        }

        if (this.Name.enabled)
        {
            this.Name.enabled = false;
        }

        if (DistanceText.enabled)
        {
            DistanceText.enabled = false;
        }

        for (int i = 0; i < ShieldHealthImg.Length; i++)
        {
            if (ShieldHealthImg[i].enabled)
            {
                ShieldHealthImg[i].enabled = false;
            }

        }
    }

    private void MakeIndicatorVisible()
    {
        // The distance text is not turned on here; only the hover branch in Update shows it.
        if (!GetComponent<Image>().enabled)
        {
            GetComponent<Image>().enabled = true;
        }

        if (!this.Name.enabled)
        {
            this.Name.enabled = true;
        }


        for (int i = 0; i < ShieldHealthImg.Length; i++)
        {
            if (!ShieldHealthImg[i].enabled)
            {
                ShieldHealthImg[i].enabled = true;
            }

        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Middle)
        {
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Right)
        {

        }
    }

    /// <summary>
    /// Update overwrites OnIcon from GoResults every frame, so these setters and the pointer
    /// handlers take effect only until the next Update.
    /// </summary>
    public void OverIndicator()
    {
        if (!OnIcon)
        {
            OnIcon = true;
        }
    }

    public void NotOverIndicator()
    {
        if (OnIcon)
        {
            OnIcon = false;
        }
    }

    public void OnPointerEnter(PointerEventData eventdata)
    {
        OnIcon = true;

    }

    public void OnPointerExit(PointerEventData eventdata)
    {
        OnIcon = false;

    }

    public void OnPointerUp(PointerEventData eventdata)
    {
    }

    public void OnPointerDown(PointerEventData eventdata)
    {
    }

}
