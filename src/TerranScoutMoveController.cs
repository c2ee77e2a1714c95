/*
 * Flies a friendly scout with a Rigidbody. Each physics step sets its velocity along its facing
 * and turns it toward the action controller's destination, or toward an avoidance direction while
 * an obstacle is flagged. A repeating probe every 0.1 s casts one sphere forward and rays
 * backward, left, right, down and up from tagged child points, and adds the hit normals into
 * AvoidanceDirection. Update runs the timers that clear the obstacle, out-of-bounds and
 * leaving-hangar states, and sets FlySpeed from the distance to the destination. During a warp-in,
 * OnEnable hands control to ShipWarpInFromDistance and disables itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerranScoutMoveController : MonoBehaviour
{

    public float MaxFlySpeed = 10f;
    public float FlySpeed;
    public float Acceleration = 2f;
    public float TargetDistance;
    FriendlyFighterHealthController HealthController;
    FrendlyFighterActionController ActionControl;
    FriendlyFighterWeaponController WeaponControl;
    GameObject Player;
    Rigidbody rb;
    public Transform Target;
    public Vector3 Destination;
    AudioSource FlyingAudioSource;
    public AudioClip FlyingSound;

    public Vector3 AvoidanceDirection;
    Transform RayCastForwardPos, RayCastBackwardPos, RayCastUpPos, RayCastDownPos, RayCastLeftPos, RayCastRightPos;
    public float SphereCastRadius = 2f;
    public float ForwardRayLength = 50f;
    public float HorizontalRayLength = 20f;
    public float VerticalRayLength = 20f;
    public List<float> Distances = new List<float>();
    public List<Vector3> ObstacleVectors = new List<Vector3>();
    public bool ObstacleHit;

    public float TurnTowardsSpeed = 2.5f;

    public float ObstacleHitMaxTime = 3f;

    public bool DialogueOn;
    public bool OutOfHangar;

    Quaternion RotTo;
    float FlyStraightTimer;

    public bool InWarp;

    public bool DebugObstacleDetection;
    float NewDistance;
    Vector3 NewVector3;
    float MaxDistance;

    public bool isOutOfBounds;
    float OutOfBoundsTimer;
    public float MaxFlyBackInBoundsTime = 5f;

    private void Awake()
    {
        // GetComponentsInChildren also returns this object's own transform, and if two children
        // share a tag the last one found wins. All six tags must be present, or ObstacleHitCheck
        // reads a null transform.
        foreach (Transform ChildRayPosition in GetComponentsInChildren<Transform>())
        {
            if (ChildRayPosition.CompareTag("FwdRCPos"))
            {
                RayCastForwardPos = ChildRayPosition.transform;
            }
            if (ChildRayPosition.CompareTag("BwdRCPos"))
            {
                RayCastBackwardPos = ChildRayPosition.transform;
            }
            if (ChildRayPosition.CompareTag("LeftRCPos"))
            {
                RayCastLeftPos = ChildRayPosition.transform;
            }
            if (ChildRayPosition.CompareTag("RightRCPos"))
            {
                RayCastRightPos = ChildRayPosition.transform; 
            }
            if (ChildRayPosition.CompareTag("UpRCPos"))
            {
                RayCastUpPos = ChildRayPosition.transform;
            }
            if (ChildRayPosition.CompareTag("DownRCPos"))
            {
                RayCastDownPos = ChildRayPosition.transform;
            }
        }
    }
    
    void OnEnable()
    {
        // While a warp-in is active, this controller registers itself as that component's
        // MoveControl and switches itself off before the audio and the probe are set up.
        if (GetComponent<ShipWarpInFromDistance>() && GetComponent<ShipWarpInFromDistance>().enabled && InWarp)
        {
            GetComponent<ShipWarpInFromDistance>().MoveControl = GetComponent<TerranScoutMoveController>();
            enabled = false;
            return;
        }

        // Components are looked up only once and reused on later re-enables.
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        if (HealthController == null)
        {
            HealthController = GetComponent<FriendlyFighterHealthController>();
        }

        if (ActionControl == null)
        {
            ActionControl = GetComponent<FrendlyFighterActionController>();
        }

        if (FlyingAudioSource == null)
        {
            FlyingAudioSource = GetComponent<AudioSource>();
        }

        if (WeaponControl == null)
        {
            WeaponControl = GetComponent<FriendlyFighterWeaponController>();

        }

        // The looping flight sound restarts from the beginning on every enable.
        FlyingAudioSource.loop = true;
        FlyingAudioSource.clip = FlyingSound;
        FlyingAudioSource.volume = 1f;
        FlyingAudioSource.pitch = 1f;
        FlyingAudioSource.Play();

        if (OutOfHangar)
        {
            // Collisions between layers 17 and 10 are ignored while leaving the hangar; Update
            // restores them after 4 seconds, or OnDisable restores them earlier.
            Physics.IgnoreLayerCollision(17, 10);
        }


        // The probe starts at once and repeats every 0.1 s until OnDisable cancels it.
        InvokeRepeating("ObstacleHitCheck", 0f, 0.1f);
    }

   //Checks if there is any obstacle and avoid it
    void ObstacleHitCheck()
    {
        // A dead ship stops probing, and AvoidanceDirection keeps its last value.
        if (!HealthController.isDead)
        {
            RaycastHit hit;
            // Only the forward probe is a sphere, with a default radius of 2 over 50 units; the
            // other five are thin rays.
            if (Physics.SphereCast(RayCastForwardPos.position, SphereCastRadius, transform.forward, out hit, ForwardRayLength))
            {
                ObstacleHit = true;
                // Hit normals point away from surfaces, so their sum points away from obstacles; a
                // wall ahead with normal (0,0,-1) and a floor below with normal (0,1,0) add up to
                // (0,1,-1).
                AvoidanceDirection += hit.normal;
            }

            if (Physics.Raycast(RayCastBackwardPos.position, -transform.forward, out hit, ForwardRayLength))
            {
                ObstacleHit = true;
                AvoidanceDirection += hit.normal;
            }

            if (Physics.Raycast(RayCastLeftPos.position, -transform.right, out hit, HorizontalRayLength))
            {
                ObstacleHit = true;
                AvoidanceDirection += hit.normal;
            }

            if (Physics.Raycast(RayCastRightPos.position, transform.right, out hit, HorizontalRayLength))
            {
                ObstacleHit = true;
                AvoidanceDirection += hit.normal;
            }


            if (Physics.Raycast(RayCastDownPos.position, -transform.up, out hit, VerticalRayLength))
            {
                ObstacleHit = true;
                AvoidanceDirection += hit.normal;
            }

            if (Physics.Raycast(RayCastUpPos.position, transform.up, out hit, VerticalRayLength))
            {
                ObstacleHit = true; ;
                AvoidanceDirection += hit.normal;
            }    
            
            // A zero vector has no direction, so it is left as is. Otherwise the result is unit
            // length, and the next probe adds its normals onto this carried-over value.
            if (AvoidanceDirection != Vector3.zero)
            {
                AvoidanceDirection *= 50f * 20f; 
                AvoidanceDirection = AvoidanceDirection.normalized;
            }

        }
    }

    void FixedUpdate()
    {
        if (!DialogueOn && !isOutOfBounds)
        {
            // Velocity is overwritten every step, so the ship moves at exactly FlySpeed along its
            // nose.
            rb.velocity = transform.forward * FlySpeed;

        }
        else if (!DialogueOn && isOutOfBounds)
        {
            // This step is not scaled by time: the ship jumps MaxFlySpeed units per physics step,
            // which is 10 units, or 500 units per second at a 0.02 s step.
            rb.position = Vector3.MoveTowards(rb.position, Destination, MaxFlySpeed);
        }

        // While leaving the hangar the ship is not steered, so it keeps flying straight ahead.
        if (!OutOfHangar && !isOutOfBounds)
        {
            if (!ObstacleHit)
            {
                Destination = ActionControl.Destination;
                RotTo = Quaternion.LookRotation(Destination - rb.position, transform.up);
                // The turn is capped at TurnTowardsSpeed degrees per physics step, 2.5° by
                // default, and is not scaled by time.
                rb.rotation = Quaternion.RotateTowards(rb.rotation, RotTo, TurnTowardsSpeed);
   
            }
            else
            {
                // AvoidanceDirection is a direction rather than a point, so it goes straight into
                // LookRotation without subtracting the position.
                Destination = AvoidanceDirection;
                RotTo = Quaternion.LookRotation(Destination, transform.up);
                rb.rotation = Quaternion.RotateTowards(rb.rotation, RotTo, TurnTowardsSpeed);

            }
        }
        else if (!OutOfHangar && isOutOfBounds)
        {
            // When out of bounds, the ship heads back to the world origin and turns five times
            // faster, 12.5° per step by default, using the Player's up axis from WeaponControl.
            Destination = Vector3.zero;
            RotTo = Quaternion.LookRotation(Destination - rb.position, WeaponControl.Player.transform.up);
            rb.rotation = Quaternion.RotateTowards(rb.rotation, RotTo, TurnTowardsSpeed * 5f);
        }
    }

    private void OnDisable()
    {
        // Stops the repeating probe so a re-enable does not start a second copy next to the first,
        // and lifts the hangar's layer ignore that Update would have lifted after four seconds.
        CancelInvoke("ObstacleHitCheck");
        FlyStraightTimer = 0f;
        if (OutOfHangar) Physics.IgnoreLayerCollision(17, 10, false);
        // Clearing the flag means a later re-enable ignores the layers again only if OutOfHangar
        // has been set anew.
        OutOfHangar = false;
    }

    public void UpdateDestination()
    {
        Destination = ActionControl.Destination;
    }


    float ObstacleHitTimer;
    private void Update()
    {
        // This class only ever clears isOutOfBounds, after MaxFlyBackInBoundsTime seconds, which
        // is 5 by default.
        if (isOutOfBounds)
        {
            OutOfBoundsTimer += Time.deltaTime;
            if (OutOfBoundsTimer >= MaxFlyBackInBoundsTime)
            {
                OutOfBoundsTimer = 0f;
                isOutOfBounds = false;
            }
        }

        if (OutOfHangar)
        {
            FlyStraightTimer += Time.deltaTime;
            if (FlyStraightTimer > 4f)
            {
                FlyStraightTimer = 0f;
                Physics.IgnoreLayerCollision(17, 10, false);
                OutOfHangar = false;
            }
        }

        // The timer is not restarted by new hits, so ObstacleHit clears 3 s after it was first
        // set; the next probe can raise it again 0.1 s later.
        if (ObstacleHit)
        {
            ObstacleHitTimer += Time.deltaTime;
            if (ObstacleHitTimer >= ObstacleHitMaxTime)
            {
                ObstacleHit = false;
                ObstacleHitTimer = 0f;
            }
        }

        TargetDistance = Vector3.Distance(transform.position, Destination);

        if (FlySpeed != MaxFlySpeed)
        {
            // Both this step and the distance-based step below change FlySpeed in the same frame,
            // so their effects add up.
            FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, Acceleration * Time.deltaTime);
        }

        if (DebugObstacleDetection)
        {
                Debug.DrawRay(transform.position, Destination, Color.blue);
                Debug.DrawRay(transform.position, AvoidanceDirection, Color.magenta);
                Debug.DrawRay(transform.position, Destination - transform.position, Color.yellow);

                Debug.DrawRay(transform.position, transform.forward * ForwardRayLength, Color.red);
                Debug.DrawRay(transform.position, -transform.forward * ForwardRayLength, Color.red);

                Debug.DrawRay(transform.position, -transform.right * HorizontalRayLength, Color.red);
                Debug.DrawRay(transform.position, transform.right * HorizontalRayLength, Color.red);

                Debug.DrawRay(transform.position, -transform.up * VerticalRayLength, Color.red);
                Debug.DrawRay(transform.position, transform.up * VerticalRayLength, Color.red);
            
        }
            
        
        // Within 50 units the speed eases toward zero. Beyond ShotRange it aims at twice
        // MaxFlySpeed with twice the acceleration: with the defaults, that means a target of 20 at
        // 4 units/s². In between, it aims at MaxFlySpeed.
        if (TargetDistance <= 50f)
        {
            FlySpeed = Mathf.MoveTowards(FlySpeed, 0f, Acceleration * Time.deltaTime);
        }
        else
        {
            if (TargetDistance > WeaponControl.ShotRange)
            {
                FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed * 2f, (Acceleration * 2f) * Time.deltaTime);
           
            }
            else
            {
                FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, Acceleration * Time.deltaTime);
            }
        }
    }
}
