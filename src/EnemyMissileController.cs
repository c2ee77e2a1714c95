/*
 * Flies a pooled missile forward and, after TrackTimeMax seconds of flight, turns it toward Target
 * with a turn rate that keeps growing. It explodes on any collision, when it passes MissileRange
 * from InitialFiredPos, or when its target goes inactive. Exploding takes an explosion from
 * PooledObjectController and deactivates the missile, and OnDisable then resets it for reuse.
 */
using UnityEngine;

public class EnemyMissileController : MonoBehaviour
{

    GameObject MissileExplosion;
    ParticleSystem MissileExplosionPS;
    AudioSource MissileExplosionAS;

    public float MissileDamage = 50;
    public GameObject Target;
    Rigidbody TargetRb;
    public float MissileSpeed;
    private float TurnSpeed = 10;
    public float MissileRange = 750;
    public float TurnSpeedAcceleration = 500;
    /// <summary>
    /// Set by whoever fires the missile; the range check measures from here, and OnDisable resets
    /// it to zero.
    /// </summary>
    public Vector3 InitialFiredPos;
    Rigidbody MissileRb;

    float TimeToTrack;
    public float TrackTimeMax = 2;

    public bool Locked;

    PooledObjectController PooledObjectControl;
    /// <summary>
    /// Component lookups are cached on the first enable; each later enable from the pool only
    /// resets the lock state and the collider.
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

        Locked = false;
        GetComponent<Collider>().enabled = true;
        // Turn rate starts at zero and, once the missile is locked, grows by TurnSpeedAcceleration
        // per second, e.g. 500 gives about 10 degrees per step 0.02 s after the lock.
        TurnSpeed = 0;

       


    }

    void Update()
    {
        // TimeToTrack stops growing at TrackTimeMax and is reset only in OnDisable, so a missile
        // locks once per launch, 2 s after being enabled by default.
        if (TimeToTrack < TrackTimeMax)
        {
            TimeToTrack += Time.deltaTime;
        }

        if (TimeToTrack >= TrackTimeMax)
        {
            Locked = true;
        
        }
        

        if (Vector3.Distance(InitialFiredPos, transform.position) > MissileRange)
        {

            MissileExplode();
        }



    }

    void FixedUpdate()
    {

        if (Target == null)
        {            
            MissileRb.velocity = transform.forward * MissileSpeed;
        }

        else
        {
            if (TargetRb == null)
            {
                TargetRb = Target.GetComponent<Rigidbody>();
            }

            float MissileExplodeDis = Vector3.Distance(transform.position, Target.transform.position);
            // More than 1000 units from the target the missile flies at double speed, then drops
            // to MissileSpeed.
            if (MissileExplodeDis > 1000)
            {
                MissileRb.velocity = transform.forward * MissileSpeed * 2f;
            }

            else
            {
                MissileRb.velocity = transform.forward * MissileSpeed;
            }
        }

        if (Locked)
        {
            TurnSpeed += Time.deltaTime * TurnSpeedAcceleration;
        }

        if (Target != null)
        {
            if (Locked)
            {
                var targetRotation = (Target.transform.position - transform.position);
                var lookRotation = Quaternion.LookRotation(targetRotation, transform.up);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, TurnSpeed);
            }

        }

        if (Target != null)
        {
            // A deactivated target makes the missile explode where it is.
            if (Target.activeInHierarchy == false)
            {
                MissileExplode();
                Target = null;
            }
        }

    }


    private void OnDisable()
    {
        TimeToTrack = 0;
        Target = null;
        Locked = false;
        MissileRb.velocity = Vector3.zero;
        MissileRb.angularVelocity = Vector3.zero;
        InitialFiredPos = Vector3.zero;
        GetComponent<Collider>().enabled = true;
        // The true argument finds the trail even on an inactive child, and clearing it stops a
        // streak from the old position on reuse.
        GetComponentInChildren<TrailRenderer>(true).Clear();
    }

    public void MissileExplode()
    {

        // The collider is disabled first so that no further collision calls MissileExplode before
        // the object deactivates.
        GetComponent<Collider>().enabled = false;

        GameObject MissileExplosion = PooledObjectControl.GetPooledInstance(PooledObjectControl.MissileExplosions);
        ParticleSystem MissileExplosionPS = MissileExplosion.GetComponent<ParticleSystem>();
        AudioSource MissileExplosionAS = MissileExplosion.GetComponent<AudioSource>();


        MissileExplosion.transform.position = transform.position;

        MissileExplosion.SetActive(true);

        MissileExplosionPS.Play();
        MissileExplosionAS.Play();

        gameObject.SetActive(false);


    }

    private void OnCollisionEnter(Collision collision)
    {
        MissileExplode();
    }


}
