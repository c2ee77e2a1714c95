using UnityEngine;

/// <summary>
/// Steers a turret to lead its target: each frame it computes where a shot at ShotSpeed would meet
/// the target and hands that point, plus an aim error, to the movement controller.
/// </summary>
public class TurretTrackingController : MonoBehaviour
{
    Vector3 targetVelocity;
    Vector3 targetPosition;
    TurretMovementController TurretMovementControl;
    TurretWeaponController TurretWeaponControl;
    FriendlyTurretWeaponController FriendlyTurretWeaponControl;
    Rigidbody TurretRigidbody;
    float ShotSpeed;
    public Vector3 InterceptPoint;
    GameObject Player;
    Rigidbody PlayerRigidbody;
    ShipMovement PlayerShipControl;
    public GameObject AITarget;
    public Rigidbody AITargetRb;
    public float EnemyAccuracy;
    float RandomValue;
    float PlayerDistance;
    public bool CalledInCombat;

    // Use this for initialization
    void Start ()
    {
        TurretMovementControl = GetComponent<TurretMovementController>();

        // When both weapon controllers are present the friendly one is read last, so its ShotSpeed
        // wins.
        if (GetComponent<TurretWeaponController>())
        {
            TurretWeaponControl = GetComponent<TurretWeaponController>();
            ShotSpeed = TurretWeaponControl.ShotSpeed;
        }

        if (GetComponent<FriendlyTurretWeaponController>())
        {
            FriendlyTurretWeaponControl = GetComponent<FriendlyTurretWeaponController>();
            ShotSpeed = FriendlyTurretWeaponControl.ShotSpeed;
        }
            
        Player = GameObject.FindGameObjectWithTag("Player");

        PlayerShipControl = Player.GetComponent<ShipMovement>();
        PlayerRigidbody = Player.GetComponent<Rigidbody>();

        TurretRigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Returns the aim error added to the intercept point; the same random value goes on all three
    /// axes, so the error lies along one diagonal.
    /// </summary>
    public Vector3 Accuracy()
    {
        RandomValue = Random.Range(-EnemyAccuracy, EnemyAccuracy);

        Vector3 TargetOffset = new Vector3(RandomValue, RandomValue, RandomValue);

        // Every call narrows the error by 0.025, so a turret gets more accurate the longer it
        // tracks; at one call per frame a spread of 5 reaches zero after 200 frames.
        if (EnemyAccuracy > 0f)
        {
            EnemyAccuracy -= 0.025f;
        }

        // Clamps at zero so the Random.Range bounds never swap sign.
        if (EnemyAccuracy <= 0f)
        {
            EnemyAccuracy = 0f;
        }

        // A barrel roll overrides the decaying accuracy with a fresh integer offset from -5 to 4
        // per axis, since the int overload of Random.Range excludes the upper bound.
        if (PlayerShipControl.BarrelRoll)
        {
            return new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5));
        }

        return TargetOffset;

    }

    // Update is called once per frame
    void Update ()
    {
        // The weapon controller's AITarget decides whether to lead the AI target or the player,
        // but the velocity and position are read from this class's own AITarget and AITargetRb, so
        // both must be set together.
        if (TurretWeaponControl)
        {
            if (TurretWeaponControl.AITarget)
            {
                targetVelocity = AITargetRb.velocity;
                targetPosition = AITarget.transform.position;
            }
            else
            {
                targetVelocity = PlayerRigidbody.velocity;
                targetPosition = Player.transform.position;
            }

            shooterPosition = TurretWeaponControl.WeaponPos.position;
        }
        else if (FriendlyTurretWeaponControl)
        {
            if (FriendlyTurretWeaponControl.AITarget)
            {
                targetVelocity = AITargetRb.velocity;
                targetPosition = AITarget.transform.position;
            }
            else
            {
                targetVelocity = PlayerRigidbody.velocity;
                targetPosition = Player.transform.position;
            }

            shooterPosition = FriendlyTurretWeaponControl.WeaponPos.position;
        }

        shooterVelocity = TurretRigidbody.velocity;

        // Relative velocity uses the turret's own Rigidbody, so a moving turret leads correctly.
        InterceptPoint = FirstOrderIntercept(shooterPosition, shooterVelocity, ShotSpeed, targetPosition, targetVelocity);

        TurretMovementControl.SetNewTarget(InterceptPoint + Accuracy());
    }

    /// <summary>
    /// Cleared so a pooled turret does not come back still flagged as in combat.
    /// </summary>
    private void OnDisable()
    {
        CalledInCombat = false;
    }

    /// <summary>
    /// Gets the intercept point of a projectile with a target.
    /// </summary>
    /// <param name="shooterPosition">Position of the shooter.</param>
    /// <param name="shooterVelocity">Velocity of the shooter.</param>
    /// <param name="shotSpeed">Speed of the projectile.</param>
    /// <param name="targetPosition">Position of the target.</param>
    /// <param name="targetVelocity">Velocity of the target.</param>
    /// <returns>The point where a shot will intercept the target.</returns>
    public static Vector3 FirstOrderIntercept(
    Vector3 shooterPosition,
    Vector3 shooterVelocity,
    float shotSpeed,
    Vector3 targetPosition,
    Vector3 targetVelocity)
    {
        // Works in the shooter's frame: the target's position and velocity relative to the gun.
        Vector3 targetRelativePosition = targetPosition - shooterPosition;
        Vector3 targetRelativeVelocity = targetVelocity - shooterVelocity;
        float t = FirstOrderInterceptTime(
            shotSpeed,
            targetRelativePosition,
            targetRelativeVelocity);
        // Extrapolates from the target's absolute position using relative velocity; a t of 0 gives
        // the target's current position, i.e. aim straight at it.
        return targetPosition + t * (targetRelativeVelocity);
    }

    /// <summary>
    /// Gets the first-order intercept time of a shot and a target.
    /// </summary>
    /// <param name="shotSpeed">Speed of the projectile.</param>
    /// <param name="targetRelativePosition">Position of the target relative to the shot.</param>
    /// <param name="targetRelativeVelocity">Velocity of the target relative to the shot.</param>
    /// <returns>The time at which the shot and target will collide, if a collision
    /// is possible. Will return 0 if a collision isn't possible.</returns>
    public static float FirstOrderInterceptTime(
        float shotSpeed,
        Vector3 targetRelativePosition,
        Vector3 targetRelativeVelocity)
    {
        // A target with almost no relative motion needs no lead, so zero time is returned.
        float velocitySquared = targetRelativeVelocity.sqrMagnitude;
        if (velocitySquared < 0.001f)
            return 0f;

        // Coefficient of t² in |P + V t|² = (s t)². For example, |V| = 100 and s = 1000 give a =
        // 10000 - 1000000 = -990000.
        float a = velocitySquared - shotSpeed * shotSpeed;

        //handle similar velocities
        if (Mathf.Abs(a) < 0.001f)
        {
            float t = -targetRelativePosition.sqrMagnitude /
                (
                    2f * Vector3.Dot(
                        targetRelativeVelocity,
                        targetRelativePosition
                    )
                );
            return Mathf.Max(t, 0f); //don't shoot back in time
        }

        float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
        float c = targetRelativePosition.sqrMagnitude;
        // Discriminant of a t² + b t + c = 0; with a negative, as when the shot is faster, c > 0
        // makes it positive, so a faster shot always has a solution.
        float determinant = b * b - 4f * a * c;

        // Prefers the earliest positive root; negative roots would mean firing into the past.
        if (determinant > 0f)
        { //determinant > 0; two intercept paths (most common)
            float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a);
            float t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);
            if (t1 > 0f)
            {
                if (t2 > 0f)
                    return Mathf.Min(t1, t2); //both are positive
                else
                    return t1; //only t1 is positive
            }
            else
                return Mathf.Max(t2, 0f); //don't shoot back in time
        }
        else if (determinant < 0f) //determinant < 0; no intercept path
            return 0f;
        else //determinant = 0; one intercept path, pretty much never happens
            return Mathf.Max(-b / (2f * a), 0f); //don't shoot back in time
    }
    Vector3 shooterPosition;
    Vector3 shooterVelocity;
}
