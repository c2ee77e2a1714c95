/*
 * Draws a lead marker for the enemy it sits on, showing where the player must aim for a shot to
 * meet it. Start takes one icon out of the shared pool for good and caches the player, camera,
 * canvas and cursor. FixedUpdate solves for the intercept point, moves the icon there and turns
 * its Image on or off by selection, facing and range. Update shows the icon's colour only while
 * this enemy is selected, and it makes this enemy the weapon's CurrentLeadTarget when the cursor
 * is near the icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetLeadIndicator : MonoBehaviour {

    public float PlayerShotSpeed;
    private PooledObjectController PooledObjectControl;
    private GameObject Player;
    private PlayerWeaponController PlayerWeaponControl;
    private float PlayerDistance;
    private EnemyHealthController EnemyHealth;
    private Rigidbody Rb;
    private Rigidbody PlayerRigidBody;
    public Vector3 interceptPoint;
    private float isBehindPlayerCheck;
    public GameObject TargetLeadIndicatorIcon;
    private RectTransform TargetLeadIndicatorIconRectPos;
    private Image TargetLeadIndicatorIconImage;
    private RectTransform OnScreenIndicatorCanvas;
    private CursorController CursorControl;
    private CurrentTargetController PlayerCurrentTarget;
    private GameObject LeadIndicatorGameObject;
    private bool ReceivedIndicator;
    private Vector3 shooterPosition;
    private Vector3 targetPosition;
    private Vector3 shooterVelocity;
    private Vector3 targetVelocity;
    private Vector2 ViewportPosition;
    private Vector2 intercept_ScreenPosition;
    private Vector3 PlayerDirection;
    private Vector3 PlayertoAreaOffset;
    private Camera MainCamera;
    private float IndicatorDistance;
    private Color DesiredIndicatorColor;

    private void Start() {

        if (PooledObjectControl == null) {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        MainCamera = Camera.main;

        if (!ReceivedIndicator) { 

            // Removing the icon from the pool list keeps other enemies from taking it.
            TargetLeadIndicatorIcon = PooledObjectControl.GetPooledInstance(PooledObjectControl.TargetLeadIndicators);
            PooledObjectControl.TargetLeadIndicators.Remove(TargetLeadIndicatorIcon);

            // With no free icon the component disables itself, so neither Update nor FixedUpdate
            // runs with an unset icon.
            if (TargetLeadIndicatorIcon == null) {
                Debug.Log("No Target Indicator to pull");
                enabled = false;
                return;
            }

            TargetLeadIndicatorIcon.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

            TargetLeadIndicatorIconImage = TargetLeadIndicatorIcon.gameObject.GetComponent<Image>();

            // The pooled icon's own colour is saved here because Start then clears it, and Update
            // switches between this colour and Color.clear.
            DesiredIndicatorColor = TargetLeadIndicatorIconImage.color;
            TargetLeadIndicatorIconRectPos = TargetLeadIndicatorIcon.GetComponent<RectTransform>();
            ReceivedIndicator = true;
        }

        if (Player == null) {
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerRigidBody = Player.GetComponent<Rigidbody>();
            PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
            PlayerCurrentTarget = Player.GetComponent<CurrentTargetController>();
        }

        if (Rb == null) {
            Rb = GetComponent<Rigidbody>();
        }

        if (EnemyHealth == null) {
            EnemyHealth = GetComponent<EnemyHealthController>();
        }

        if (OnScreenIndicatorCanvas == null) {
            OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas").GetComponent<RectTransform>();
        }

        if (LeadIndicatorGameObject == null) {
            LeadIndicatorGameObject = this.gameObject;
        }

        if (CursorControl == null) {
            CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();
        }

        TargetLeadIndicatorIconImage.color = Color.clear;
        ChangeOnOffScreenIndicatorState(true);
    }

    private void OnEnable() {

        // On the first enable Start has not run yet, so Start activates the icon itself; this
        // branch handles later re-enables.
        if (ReceivedIndicator) { 
            ChangeOnOffScreenIndicatorState(true);
        }
    }

    /// <summary>
    /// Clears the player's lead target and selected target while they still point at this enemy, so
    /// neither keeps referring to a disabled object.
    /// </summary>
    private void OnDisable() {

        if (ReceivedIndicator) { 
            if (TargetLeadIndicatorIcon.gameObject && TargetLeadIndicatorIcon.gameObject.activeInHierarchy) {
                ChangeOnOffScreenIndicatorState(false);
            }

            if (PlayerWeaponControl.CurrentLeadTarget == this.gameObject) {
                PlayerWeaponControl.CurrentLeadTarget = null;
            }
        }

        if (PlayerCurrentTarget != null && PlayerCurrentTarget.CurrentSelectedTarget == this.gameObject) {
            PlayerCurrentTarget.CurrentSelectedTarget = null;
        }
    }

    public void ChangeOnOffScreenIndicatorState(bool On) {
        TargetLeadIndicatorIcon.gameObject.SetActive(On);
    }

    private void FixedUpdate() {

        // A dead enemy stops updating, so the icon stays where it was last placed.
        if (!EnemyHealth.isDead) { 

             shooterPosition = Player.transform.position;
             targetPosition = transform.position;
             shooterVelocity = PlayerRigidBody.velocity;
             targetVelocity = Rb.velocity;

            interceptPoint = FirstOrderIntercept(shooterPosition, shooterVelocity, PlayerShotSpeed, targetPosition, targetVelocity);
            UpdateLeadIndicatorLocation();
        }
        
    }


    private void Update() {

        if (EnemyHealth.isDead) {
            if (TargetLeadIndicatorIcon.gameObject.activeInHierarchy) { 
                ChangeOnOffScreenIndicatorState(false);
            }

            if (PlayerCurrentTarget.CurrentSelectedTarget == this.gameObject) {
                PlayerCurrentTarget.CurrentSelectedTarget = null;
            }
        }

        // Two switches govern the icon: the Image's enabled flag is set from facing and range in
        // FixedUpdate, and its colour from selection here. The lead check runs only when both
        // allow the icon to show.
        if (PlayerCurrentTarget.CurrentSelectedTarget == this.gameObject && TargetLeadIndicatorIconImage.enabled) {

            if (TargetLeadIndicatorIconImage.color != DesiredIndicatorColor) {
                TargetLeadIndicatorIconImage.color = DesiredIndicatorColor;
            }

            NearLeadIndicatorCheck();

        } else if (PlayerCurrentTarget.CurrentSelectedTarget != this.gameObject && TargetLeadIndicatorIconImage.color != Color.clear) {
                TargetLeadIndicatorIconImage.color = Color.clear;
        }
    }

    /// <summary>
    /// Measures the distance from the cursor sprite to the icon against a radius of 50, or 120 with
    /// aim assist. For example, a gap of 80 sets CurrentLeadTarget only when aim assist is on;
    /// otherwise it clears the lead target if it was this enemy.
    /// </summary>
    public void NearLeadIndicatorCheck() {

        IndicatorDistance = Vector2.Distance(CursorControl.MouseCursorSprite.position, TargetLeadIndicatorIcon.transform.position);

        if (CursorControl.AimAssist == false) {

            if (IndicatorDistance < 50f) {

                if (PlayerWeaponControl.CurrentLeadTarget != this.gameObject) {
                    PlayerWeaponControl.CurrentLeadTarget = this.gameObject;
                }
            } else if (PlayerWeaponControl.CurrentLeadTarget == this.gameObject) {
                PlayerWeaponControl.CurrentLeadTarget = null;
            }
        }

        if (CursorControl.AimAssist == true) {

            if (IndicatorDistance < 120f) {

                if (PlayerWeaponControl.CurrentLeadTarget != this.gameObject) {
                    PlayerWeaponControl.CurrentLeadTarget = this.gameObject;
                }

            } else if (PlayerWeaponControl.CurrentLeadTarget == this.gameObject) {
                PlayerWeaponControl.CurrentLeadTarget = null;
            }
        }

    }


    private void UpdateLeadIndicatorLocation() {

        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);
        ViewportPosition = MainCamera.WorldToViewportPoint(interceptPoint);
        // Viewport coordinates run from 0 to 1, and half the canvas size is subtracted to measure
        // from the centre. On a 1920-wide canvas, viewport x 0.75 gives 1440 − 960 = 480.
        intercept_ScreenPosition = new Vector2((ViewportPosition.x * OnScreenIndicatorCanvas.sizeDelta.x) - (OnScreenIndicatorCanvas.sizeDelta.x * 0.5f), (ViewportPosition.y * OnScreenIndicatorCanvas.sizeDelta.y) - (OnScreenIndicatorCanvas.sizeDelta.y * 0.5f));
        TargetLeadIndicatorIconRectPos.anchoredPosition = intercept_ScreenPosition;
        PlayerDirection = Player.transform.TransformDirection(Vector3.forward);
        PlayertoAreaOffset = Player.transform.position - transform.position;
        // A positive value means the enemy is behind the player. With the player at the origin
        // facing +z and the enemy at z = 100, the offset is (0, 0, −100) and the dot is −100, so
        // the enemy is in front.
        isBehindPlayerCheck = Vector3.Dot(PlayerDirection, PlayertoAreaOffset);

        // Hides the icon when this enemy is not selected, is behind the player, is within 10
        // units, or is beyond WeaponShotRange.
        if (PlayerCurrentTarget.CurrentSelectedTarget != this.gameObject || isBehindPlayerCheck > 0 || PlayerDistance <= 10f || PlayerDistance > PlayerWeaponControl.WeaponShotRange) {
            MakeIndicatorInvisible();
        } else if (PlayerCurrentTarget.CurrentSelectedTarget == this.gameObject) {

            if (PlayerDistance <= PlayerWeaponControl.WeaponShotRange) {
                MakeIndicatorVisible();

            } else {
                MakeIndicatorInvisible();
            }
        }
    }

    private void MakeIndicatorInvisible() {
        if (TargetLeadIndicatorIconImage.enabled) {
            TargetLeadIndicatorIconImage.enabled = false;
        }
    }

    private void MakeIndicatorVisible() {

        // The marker stays off while the Ion Laser energy weapon is in use, even in range.
        if (PlayerWeaponControl.EnergyWeaponType == PlayerWeaponController.EnergyWeapon.IonLaser && PlayerWeaponControl.UsingEnergyWeapon == true) {

            if (TargetLeadIndicatorIconImage.enabled) {
                TargetLeadIndicatorIconImage.enabled = false;
            }
        } else if (!TargetLeadIndicatorIconImage.enabled) {
            TargetLeadIndicatorIconImage.enabled = true;
        }
    }

    /// <summary>
    /// Works from the target's position and velocity relative to the shooter. The result is
    /// targetPosition plus t times the relative velocity, so t = 0 puts the point on the target
    /// itself.
    /// </summary>
    public static Vector3 FirstOrderIntercept(Vector3 shooterPosition, Vector3 shooterVelocity, float shotSpeed, Vector3 targetPosition, Vector3 targetVelocity) {

        Vector3 targetRelativePosition = targetPosition - shooterPosition;
        Vector3 targetRelativeVelocity = targetVelocity - shooterVelocity;
        float t = FirstOrderInterceptTime(shotSpeed, targetRelativePosition, targetRelativeVelocity);
        return targetPosition + t * (targetRelativeVelocity);
    }

    /// <summary>
    /// Solves |P + Vt| = s·t as the quadratic (V·V − s²)t² + 2(V·P)t + P·P = 0, where P and V are
    /// relative to the shooter. The time returned is never negative.
    /// </summary>
    public static float FirstOrderInterceptTime(float shotSpeed, Vector3 targetRelativePosition, Vector3 targetRelativeVelocity) {

        float velocitySquared = targetRelativeVelocity.sqrMagnitude;

        if (velocitySquared < 0.001f)
            return 0f;

        // Example: P = (100, 0, 0), V = (−20, 0, 0) and s = 30 give a = −500, b = −4000, c = 10000
        // and a determinant of 36,000,000. The roots are −10 and 2, so 2 is returned, and a shot
        // travelling 60 units meets the target at x = 60.
        float a = velocitySquared - shotSpeed * shotSpeed;

        float t;
        //handle similar velocities
        if (Mathf.Abs(a) < 0.001f) 
        {
            // With a near zero the equation becomes linear, t = −c / b. P = (100, 0, 0), V = (−30,
            // 0, 0) and s = 30 give 10000 / 6000 ≈ 1.67, while a receding target gives a negative
            // t that is clamped to 0.
            t = -targetRelativePosition.sqrMagnitude /
                (2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition));

            return Mathf.Max(t, 0f);
        }


        float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
        float c = targetRelativePosition.sqrMagnitude;
        float determinant = b * b - 4f * a * c;

        if (determinant > 0f) { 
            float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a);
            float t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);

            // The smaller positive root is the earliest meeting; otherwise the second root is used
            // if positive, or 0 if it is not.
            if (t1 > 0f) {
                if (t2 > 0f) {
                    return Mathf.Min(t1, t2);
                } else {
                    return t1;
                }
            } else {
                return Mathf.Max(t2, 0f);
            }
        } else if (determinant < 0f) {
            // A negative determinant means the shot can never catch the target, so the point falls
            // on the target.
            return 0f;
        } else {
            return Mathf.Max(-b / (2f * a), 0f);
        }
    }
}
