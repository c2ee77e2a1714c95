/*
 * Flies a boss ship through physics toward a Destination that alternates between the player and
 * random "EnemyWayPoints" objects. Each FixedUpdate sets the ship's velocity along its forward
 * axis and rotates it toward Destination. When a sphere cast ahead hits an obstacle, the player or
 * an asteroid, the ship slows and turns away from the hit point for a fixed time instead. Update
 * chooses Destination: the player while farther than 200 units, otherwise a random waypoint for a
 * while. BossPause and BossGo freeze and resume both this controller and the
 * CaeliIBossWeaponController on the same object.
 */
using UnityEngine;

public class CaeliIBossController : MonoBehaviour
{
    Rigidbody rb;
    public float FlySpeed = 2;
    float MaxFlySpeed;
    public float SphereCastRadius = 2;
    public float TurnTowardsSpeed = 5f;
    public bool ObstacleHit;

    public GameObject[] WayPoints;
    public Transform Destination;
    public float DestinationDistance;
    GameObject Player;
    public float PlayerDistance;
    public float AITargetDistance;
    public float OverShootTimerLimit = 3f;
    float OverShootTimer;
    public bool OverShootTarget;
    public GameObject EnemyIsAttackingThis;

    AudioSource EnemyAudioSource;
    public AudioClip EnemyFlyingSound;

    public bool DialogueOn;

    Vector3 ObstacleHitVector3;

    public float MaxObstacleHitTimer = 3f;
    float ObstacleHitTimer;

    // Use this for initialization
    void Start()
    {
        DialogueOn = false;
        EnemyAudioSource = GetComponent<AudioSource>();
        EnemyAudioSource.loop = true;
        EnemyAudioSource.clip = EnemyFlyingSound;
        EnemyAudioSource.volume = 1;
        EnemyAudioSource.pitch = 1;
        EnemyAudioSource.Play();
        // The inspector FlySpeed becomes the cruising cap that speed recovers toward after an
        // avoidance turn.
        MaxFlySpeed = FlySpeed;
        Player = GameObject.FindGameObjectWithTag("Player");
        rb = GetComponent<Rigidbody>();
        ObstacleHit = false;
        OverShootTarget = false;
        WayPoints = GameObject.FindGameObjectsWithTag("EnemyWayPoints");
        // At least one object must be tagged "EnemyWayPoints".
        Destination = WayPoints[Random.Range(0, WayPoints.Length)].transform;

    }

    void FixedUpdate()
    {
        if (!DialogueOn)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so FlySpeed 2 with a 0.02 s
            // step gives a velocity of 0.04 units per second.
            rb.velocity = transform.forward * FlySpeed * Time.deltaTime;
           
            if (!ObstacleHit)
            {
                // Speed recovers only while not avoiding, easing back toward MaxFlySpeed after the
                // quarter-speed dodge.
                if(FlySpeed < MaxFlySpeed)
                {
                    FlySpeed = Mathf.Lerp(FlySpeed, MaxFlySpeed, Time.deltaTime * 3);
                }
                Quaternion LookTowards = Quaternion.LookRotation(Destination.position - transform.position);
                // The slerp closes TurnTowardsSpeed*dt/2 of the remaining angle per step: with 5
                // and a 0.02 s step, that is 5% per physics step.
                rb.MoveRotation(Quaternion.Slerp(transform.rotation, LookTowards, TurnTowardsSpeed * Time.deltaTime / 2));
            }
            if (ObstacleHit)
            {
                ObstacleHitTimer += Time.deltaTime;
                // Eases toward 25% of cruising speed, so the ship slows while it turns away.
                FlySpeed = Mathf.Lerp(FlySpeed, MaxFlySpeed * .25f, Time.deltaTime);
                Vector3 RelativeLookAt = ObstacleHitVector3 - transform.position;
              
                // The vector from ship to hit point is negated, so the ship turns to face directly
                // away from what it hit.
                RelativeLookAt = -RelativeLookAt.normalized;
                Quaternion LookTowards = Quaternion.LookRotation(RelativeLookAt);
                rb.MoveRotation(Quaternion.Slerp(transform.rotation, LookTowards, TurnTowardsSpeed * Time.deltaTime / 2));
                // Avoidance lasts MaxObstacleHitTimer seconds, 3 by default, then normal steering
                // resumes and the timer restarts from zero.
                if (ObstacleHitTimer >= MaxObstacleHitTimer)
                {
                    ObstacleHitTimer = 0;
                    ObstacleHit = false;
                }
            }

            Debug.DrawRay(transform.position, transform.forward * 100, Color.yellow);

            RaycastHit hit;
            // The cast runs only while not avoiding, so a new hit cannot replace the stored hit
            // point in the middle of a turn. Its range is 100 units.
            if (!ObstacleHit && Physics.SphereCast(transform.position, SphereCastRadius, transform.forward, out hit, 100))
            {
                if (hit.collider.gameObject.tag == "Obstacle" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "Asteroid")
                {
                    ObstacleHitVector3 = hit.point;
                    ObstacleHit = true;
                }
            }
        }
    }
    public void BossPause()
    {
        DialogueOn = true;
        GetComponent<CaeliIBossWeaponController>().DialogueOn = true;
    }

    public void BossGo()
    {
        DialogueOn = false;
        GetComponent<CaeliIBossWeaponController>().DialogueOn = false;
    }

    void Update()
    {
        // Uses PlayerDistance as last computed, which stops updating while avoiding or paused. For
        // example, 100 units with maxDistance 500 gives volume 0.8.
        EnemyAudioSource.volume = 1 - (PlayerDistance / EnemyAudioSource.maxDistance);
        if (!ObstacleHit && !DialogueOn)
        {
            PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);
            AttackPlayer();
            EnemyIsAttackingThis = Player;
        }
    }

    /// <summary>
    /// Trace with the default 3 s limit: at 250 units Destination is the player. Once within 200
    /// units, a random waypoint is chosen and OverShootTarget is set. The player is not chased
    /// again until the timer reaches 3 s, whatever the distance is then.
    /// </summary>
    public void AttackPlayer()
    {
        if(PlayerDistance > 200 && !OverShootTarget)
        {
            Destination = Player.transform;
        }
        if(PlayerDistance <= 200 && !OverShootTarget)
        {
            Destination = WayPoints[Random.Range(0, WayPoints.Length)].transform;
            OverShootTarget = true;
        }
        if(OverShootTarget)
        {
            // Update calls this method only when not avoiding and not paused, so the overshoot
            // timer stops during those states.
            OverShootTimer += Time.deltaTime;
            if(OverShootTimer >= OverShootTimerLimit)
            {
                Destination = Player.transform;
                OverShootTimer = 0;
                OverShootTarget = false;
            }
        }
    }
}
