/*
 * Draws a screen-space marker over one enemy. Each frame it projects the enemy onto the indicator
 * canvas and hides the marker when the enemy is behind the player or within 10 units. Otherwise it
 * shows the name, health bars and selection frame. When the marker is under the cursor it pulses
 * and shows the distance, and pressing TargetLock then makes that enemy the player's selected
 * target. Colour and scale ease toward values chosen by hover state and distance, and OnDisable
 * restores the colour captured at OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class EnemyIndicator : MonoBehaviour {

    private Rewired.Player PlayerInput;
    public GameObject ThisEnemy;
    private AddOffScreenIndicator ThisEnemyOffScreenIndicator;
    public RectTransform OnScreenIndicatorCanvas;
    public RectTransform EnemyIndicatorTrans;
    private float isBehindPlayerCheck;
    private GameObject Player;
    private ShipMovement ShipControl;
    private CurrentTargetController PlayerCurrentTarget;
    private float PlayerDistance;
    private bool OnIcon;
    public Image TargetSelectedImage;
    public Color IndicatorColor;
    private Color ResetColor;
    private Color initialIndicatorColor;
    private Color IndicatorColorFaded;
    public Slider ShieldHealthSlider, HullHealthSlider;
    public Text DistanceText, Name;
    public float IndicatorViewDistance = 1500f;
    public Image[] HealthImg;
    private EnemyHealthController EnemyHealth;
    private CarpetBombHealthController CarpetBombHealth;
    private CursorController CursorControl;
    private Image ThisIndicatorImage;


    void OnEnable(){

        OnIcon = false;
        // ResetColor keeps the colour in force when the marker is enabled. OnDisable passes it
        // back to ColorReset, so colour changes made while active don't carry into the next
        // activation.
        ResetColor = IndicatorColor;
        DistanceText.enabled = false;
        TargetSelectedImage.gameObject.SetActive (false);
        if (Player == null) {
            Player = GameObject.FindGameObjectWithTag ("Player");
            ShipControl = Player.GetComponent<ShipMovement> ();
            PlayerCurrentTarget = Player.GetComponent<CurrentTargetController> ();
        }
        if (CursorControl == null) {
            CursorControl = GameObject.FindGameObjectWithTag ("CursorController").GetComponent<CursorController> ();
        }

        if (PlayerInput == null) {
            // The Rewired player is chosen by the ship's PlayerID, so ShipControl must already be
            // set by the lookup above.
            PlayerInput = PlayerInput = ReInput.players.GetPlayer (ShipControl.PlayerID);
        }

        if (OnScreenIndicatorCanvas == null) {
            OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag ("OnScreenIndicatorCanvas").GetComponent<RectTransform> ();
        }

        if (ThisIndicatorImage == null) {
            ThisIndicatorImage = GetComponent<Image> ();
        }

        if (EnemyHealth == null) {
            EnemyHealth = ThisEnemy.GetComponent<EnemyHealthController> ();
        }

        if (ThisEnemyOffScreenIndicator == null) {
            if (ThisEnemy.GetComponent<AddOffScreenIndicator> ()) {
                ThisEnemyOffScreenIndicator = ThisEnemy.GetComponent<AddOffScreenIndicator> ();
            }
        }
        // Starting from clear makes the marker fade in, because Update eases initialIndicatorColor
        // toward its target colour.
        initialIndicatorColor = Color.clear;
        // This fills PlayerDistance and isBehindPlayerCheck before the first Update. Later frames
        // make their visibility checks from the values left by the call at the end of the previous
        // Update.
        UpdateIndicatorLocation ();
    }

    /// <summary>
    /// Sets both slider ranges to the enemy's maximum health and fills them. Update then moves the
    /// values to the current health each frame, so each bar shows current over maximum.
    /// </summary>
    public void UpdateIndicatorType(){

        if (ThisEnemy.GetComponent<EnemyHealthController> ()) {
            EnemyHealth = ThisEnemy.GetComponent<EnemyHealthController> ();
            ShieldHealthSlider.maxValue = EnemyHealth.MaxShieldHealth;
            ShieldHealthSlider.value = EnemyHealth.MaxShieldHealth;

            HullHealthSlider.maxValue = EnemyHealth.MaxHullHealth;
            HullHealthSlider.value = EnemyHealth.MaxHullHealth;
        }

    }


    void Update(){

        // A destroyed or unset enemy leaves the marker untouched, and its health and position are
        // not read.
        if (!ThisEnemy) {
            
        } else {
            
            ShieldHealthSlider.value = EnemyHealth.ShieldHealth;
            HullHealthSlider.value = EnemyHealth.HullHealth;

            // The marker counts as hovered when it is in the cursor controller's GoResults.
            if (CursorControl.GoResults.Contains (gameObject)) {
                OnIcon = true;
            } else {
                OnIcon = false;
            }

            // Pressing TargetLock while hovered selects this enemy and flashes its off-screen
            // indicator if it has one. Pressing TargetLock anywhere else stops the flash.
            if (CursorControl.GoResults.Contains (gameObject) && PlayerInput.GetButtonDown("TargetLock")) {
                PlayerCurrentTarget.CurrentSelectedTarget = null;
                PlayerCurrentTarget.CurrentSelectedTarget = ThisEnemy;
                if (ThisEnemyOffScreenIndicator != null) {
                    ThisEnemyOffScreenIndicator.FlashOffscreenIndicator = true;
                }
            }else if (!CursorControl.GoResults.Contains (gameObject) && PlayerInput.GetButtonDown("TargetLock")) {
                if (ThisEnemyOffScreenIndicator != null) {
                    ThisEnemyOffScreenIndicator.FlashOffscreenIndicator = false;
                }
            }




            // isBehindPlayerCheck is positive when the enemy lies behind the direction the player
            // faces.
            if (isBehindPlayerCheck > 0 || PlayerDistance <= 10f) {
                MakeIndicatorInvisible ();
            } else {
                MakeIndicatorVisible ();
            }


            if (OnIcon == true) {

                // PingPong of Time.time * 5 runs from 0 to 1 and back every 0.4 seconds, so the
                // hovered marker blinks between IndicatorColor and clear.
                var noAlpha = Color.Lerp (IndicatorColor, Color.clear, Mathf.PingPong (Time.time * 5f, 1f));
                // The colour is computed and eased here and written to the Image later in
                // this method.
                initialIndicatorColor = Color.Lerp (initialIndicatorColor, noAlpha, 5f * Time.deltaTime);

                // Lerping by 5 * deltaTime closes about a twelfth of the remaining gap each frame
                // at 60 fps, so the change is smooth rather than a jump.
                if (PlayerDistance < IndicatorViewDistance) {

                    transform.localScale = Vector3.Lerp (transform.localScale, new Vector3 (.4f, .4f, .4f), 5f * Time.deltaTime);

                }
                if (PlayerDistance >= IndicatorViewDistance) {

                    transform.localScale = Vector3.Lerp (transform.localScale, new Vector3 (.25f, .25f, .25f), 5f * Time.deltaTime);

                }
                if (DistanceText.enabled == false) {
                    DistanceText.enabled = true;
                }

                // The custom format rounds to whole metres, so 1234.6 becomes "1235 m".
                DistanceText.text = PlayerDistance.ToString ("####") + " m";
            } else {

                // Markers that are not hovered shrink when far away and take the faded colour with
                // alpha 0.8. Nearer ones return to normal size and full colour.
                if (PlayerDistance >= IndicatorViewDistance) {

                    transform.localScale = Vector3.Lerp (transform.localScale, new Vector3 (.1f, .1f, .1f), 5f * Time.deltaTime);
                    initialIndicatorColor = Color.Lerp (initialIndicatorColor, IndicatorColorFaded, 5f * Time.deltaTime);

                } else {
                    transform.localScale = Vector3.Lerp (transform.localScale, new Vector3 (.25f, .25f, .25f), 5f * Time.deltaTime);
                    initialIndicatorColor = Color.Lerp (initialIndicatorColor, IndicatorColor, 5f * Time.deltaTime);

                }


                    // Without hover, the distance stays shown only for the selected target, and
                    // only while the marker image is visible.
                    if (PlayerCurrentTarget.CurrentSelectedTarget == ThisEnemy) {
                        if (DistanceText.enabled == false && ThisIndicatorImage.enabled) {
                            DistanceText.enabled = true;
                        }

                    } else {
                        DistanceText.enabled = false;
                    }
            

            }


            // The eased colour is written once here, after every branch has chosen it.
            ThisIndicatorImage.color = initialIndicatorColor;

            UpdateIndicatorLocation ();
        
        }
    }


    private void MakeIndicatorInvisible(){
        if (ThisIndicatorImage.enabled == true) {
            ThisIndicatorImage.enabled = false;
        }
        if (Name.enabled == true) {
            Name.enabled = false;
        }
        if (DistanceText.enabled == true) {
            DistanceText.enabled = false;
        }
        if (TargetSelectedImage.gameObject.activeInHierarchy == true) {
            TargetSelectedImage.gameObject.SetActive(false);
        }
        for (int i = 0; i < HealthImg.Length; i++) {

            if (HealthImg [i].enabled == true) {
                HealthImg [i].enabled = false;
            }

        }
    }
 
    private void MakeIndicatorVisible(){
        if (ThisIndicatorImage.enabled == false) {
            ThisIndicatorImage.enabled = true;
        }
        if (Name.enabled == false) {
            Name.enabled = true;
        }

        if (PlayerCurrentTarget.CurrentSelectedTarget != ThisEnemy) {
            if (TargetSelectedImage.gameObject.activeInHierarchy == true) {
                TargetSelectedImage.gameObject.SetActive (false);
            }
        } else if (PlayerCurrentTarget.CurrentSelectedTarget == ThisEnemy && TargetSelectedImage.gameObject.activeInHierarchy == false) {

            TargetSelectedImage.gameObject.SetActive (true);
        }

        for (int i = 0; i < HealthImg.Length; i++) {

            if (HealthImg [i].enabled == false) {
                HealthImg [i].enabled = true;
            }

        }
    }

    private void UpdateIndicatorLocation(){

        PlayerDistance = Vector3.Distance (ThisEnemy.transform.position, Player.transform.position);

        // Viewport coordinates run from 0 to 1, and scaling by the canvas size and subtracting
        // half centres them. On a canvas 1920 wide, x = 0.75 gives 1440 − 960 = 480.
        Vector2 ViewPos = (Vector2)Camera.main.WorldToViewportPoint (ThisEnemy.transform.position);
        Vector2 WorldIndicatorPos = new Vector2 (
            ((ViewPos.x * OnScreenIndicatorCanvas.sizeDelta.x) - (OnScreenIndicatorCanvas.sizeDelta.x * 0.5f)),
            ((ViewPos.y * OnScreenIndicatorCanvas.sizeDelta.y) - (OnScreenIndicatorCanvas.sizeDelta.y * 0.5f))
        );
        EnemyIndicatorTrans.anchoredPosition = WorldIndicatorPos;

            // The dot product of the player's forward with the vector from enemy to player is
            // negative for an enemy ahead and positive for one behind.
            Vector3 fwd = Player.transform.TransformDirection (Vector3.forward);
            Vector3 toOther = Player.transform.position - ThisEnemy.transform.position;
            isBehindPlayerCheck = Vector3.Dot (fwd, toOther);

    }

    /// <summary>
    /// Clears the player's selection only when it is this enemy, leaving other selections alone.
    /// </summary>
    public void ReleaseFromTarget(){
        if (PlayerCurrentTarget.CurrentSelectedTarget == ThisEnemy) {
            PlayerCurrentTarget.CurrentSelectedTarget = null;
        }
    }

    void OnDisable(){
        ColorReset (ResetColor);
    }

    /// <summary>
    /// Sets the base colour, the eased colour and a faded copy with alpha 0.8, then paints the
    /// image at once. ColorReset does the same.
    /// </summary>
    public void IndicatorColorChange(Color BaseColor){
        IndicatorColor = BaseColor;
        initialIndicatorColor = IndicatorColor;
        IndicatorColorFaded = IndicatorColor;
        IndicatorColorFaded.a = 0.8f;
        GetComponent<Image> ().color = IndicatorColor;

    }

    public void ColorReset(Color BaseColor){
        IndicatorColor = BaseColor;
        initialIndicatorColor = IndicatorColor;
        IndicatorColorFaded = IndicatorColor;
        IndicatorColorFaded.a = 0.8f;
        GetComponent<Image> ().color = IndicatorColor;
    }

}
