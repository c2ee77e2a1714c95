/*
 * Drives a pooled homing missile that flies along its own forward axis and steers toward a target
 * GameObject. OnEnable looks up shared scene objects once, picks the player's selected target for
 * player-fired missiles and resets TurnSpeed to zero; Update then ramps TurnSpeed up, and
 * FixedUpdate uses it to limit how far the missile may rotate each physics step. MissileExplode
 * runs on any collision or when the missile passes MissileRange; it shows a pooled explosion and
 * deactivates the missile, so OnDisable resets its state for reuse.
 */
using UnityEngine;

public class MissileController : MonoBehaviour
{
    public GameObject Target;
    private CurrentTargetController CurrentTargetControl;

    public float MissileSpeed;
    public float MissileDamage = 50; 
    public float MissileRange = 750;
    public Vector3 InitialFiredPos;
    public Vector3 DefaultScale;
    public float TurnSpeed = 10; 
    public float TurnSpeedAcceleration = 500;
    public float MissileScale = 1;
    [Space]
    private Rigidbody MissileRb; 
    private float TimeToTrack;

    public float TrackTimeMax = 2;
    public bool Locked;
    public bool FiredByPlayer = true;

    private GameObject AsteroidCollisionGO;
    private ParticleSystem AsteroidCollisionPS;
    private AudioSource AsteroidCollisionAS;
    private PooledObjectController PooledObjectControl;

    /// <summary>
    /// Component lookups are cached behind null checks because a pooled missile is enabled many
    /// times. A missile fired by an enemy must have FiredByPlayer set false before activation, or
    /// this method takes the player's current selection as its target.
    /// </summary>
    private void OnEnable()
    {
        if (MissileRb == null)
        {
            MissileRb = GetComponent<Rigidbody>();
        }
        if (PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }
        if (AsteroidCollisionGO == null)
        {
            AsteroidCollisionGO = GameObject.FindGameObjectWithTag("AsteroidHit");
            AsteroidCollisionPS = AsteroidCollisionGO.GetComponent<ParticleSystem>();
            AsteroidCollisionAS = AsteroidCollisionGO.GetComponent<AudioSource>();
        }
        if (CurrentTargetControl == null)
        {
            CurrentTargetControl = GameObject.FindGameObjectWithTag("Player").GetComponent<CurrentTargetController>();
        }
        if (FiredByPlayer)
        {
            if (CurrentTargetControl.CurrentSelectedTarget != null)
            {
                Target = CurrentTargetControl.CurrentSelectedTarget;
            }
            else
            {
                Target = null;
            }
        }
        Locked = true;
        GetComponent<Collider>().enabled = true;
        // Starting from zero makes the missile fly nearly straight at first and tighten its turns
        // over time.
        TurnSpeed = 0;
    }
    private void Update()
    {
        // Range is measured from InitialFiredPos, so that field must be set to the launch point
        // for each shot. After MissileExplode the rest of this method still runs for the current
        // frame.
        if (Vector3.Distance(InitialFiredPos, transform.position) > MissileRange)
        {
            MissileExplode();
        }
        MissileRb.velocity = transform.forward * MissileSpeed * Time.deltaTime;
        // With TurnSpeedAcceleration 500, TurnSpeed reaches 250 degrees per second after half a
        // second.
        TurnSpeed += Time.deltaTime * TurnSpeedAcceleration;
        if (FiredByPlayer && CurrentTargetControl.CurrentSelectedTarget == null)
        {
            Target = null;
        }
    }
    void FixedUpdate()
    {
        if (Target != null)
        {
            if (Locked)
            {
                Vector3 LookatTarget = Target.transform.position - transform.position;
                Quaternion LookTowardsTarget = Quaternion.LookRotation(LookatTarget, transform.up);
                // Inside FixedUpdate, Time.deltaTime gives the fixed step, so at 0.02 s and
                // TurnSpeed 250 the missile turns at most 5 degrees per step.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, LookTowardsTarget, (TurnSpeed * Time.deltaTime));
            }
        }
        if (Target != null)
        {
            // When the target is deactivated the missile drops it and aims along its current
            // forward axis, so it keeps flying straight.
            if (!Target.activeInHierarchy)
            {
                Target = null;

                Vector3 LookatTarget = transform.forward;
                Quaternion LookTowardsTarget = Quaternion.LookRotation(LookatTarget, transform.up);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, LookTowardsTarget, (TurnSpeed * Time.deltaTime));

            }
        }
    }
    /// <summary>
    /// Clears everything a reused missile could carry over. The trail is cleared so it does not
    /// streak from the old position to the next launch point.
    /// </summary>
    private void OnDisable()
    {
        TimeToTrack = 0;
        Target = null;
        Locked = false;
        MissileRb.velocity = Vector3.zero;
        MissileRb.angularVelocity = Vector3.zero;
        InitialFiredPos = Vector3.zero;
        GetComponent<Collider>().enabled = true;
        GetComponentInChildren<TrailRenderer>(true).Clear();
        transform.localScale = DefaultScale;
        FiredByPlayer = true;
    }
    public void MissileExplode()
    {
        // The collider is disabled first so no further collisions reach this missile before it is
        // deactivated.
        GetComponent<Collider>().enabled = false;
        GameObject ExplosionToShow = PooledObjectControl.GetPooledInstance(PooledObjectControl.MissileExplosions);
        ParticleSystem PS = ExplosionToShow.GetComponent<ParticleSystem>();
        AudioSource ExplosionAudio = ExplosionToShow.GetComponent<AudioSource>();

        ExplosionToShow.transform.position = transform.position;
        ExplosionToShow.SetActive(true);
        PS.Play();
        ExplosionAudio.Play();

        Target = null;
        gameObject.SetActive(false);
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Asteroid"))
        {
            // The same asteroid-hit effect object is shared by all missiles, so a new hit moves it
            // and restarts it. The integer Random.Range excludes its maximum, giving a start size
            // of 4, 5 or 6.
            AsteroidCollisionGO.transform.position = collision.contacts[0].point;
            var SizeMain = AsteroidCollisionPS.main;
            SizeMain.startSize = Random.Range(4, 7);
            AsteroidCollisionAS.pitch = Random.Range(0.9f, 1.1f);
            AsteroidCollisionPS.Play();
        }
        MissileExplode();
    }
}
