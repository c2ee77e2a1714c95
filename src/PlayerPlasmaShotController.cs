/*
 * Moves a pooled plasma shot. OnEnable resets physics and scale, FixedUpdate drives it forward at
 * ShotSpeed, and Update turns it toward Target. It deactivates after two seconds or once it is
 * more than ShotRange from InitialFirePos. On collision within 750 units of the main camera, it
 * plays the shared impact effect at the contact point, plus asteroid dust and sound for objects
 * tagged Asteroid, then deactivates. OnDisable resets velocity, lifetime, target, trails and scale
 * to defaults for the next reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPlasmaShotController : MonoBehaviour {
    Rigidbody rb;

    public Transform Target;

    Vector3 HitPoint;

    public float ShotSpeed, ShotDamage;
    public ParticleSystem CollisionImpact;
    ParticleSystem CollisionPS;
    GameObject AsteroidCollisionGO;
    ParticleSystem AsteroidCollisionPS;
    AudioSource AsteroidCollisionAS;

    public Vector3 InitialFirePos;
    public float ShotRange = 750f;
    public float ShotScaleFactor;

    private Vector3 DefaultScale = Vector3.one;
    private float LifeCounter, MaxLifeTime = 2f;

    /// <summary>
    /// Child trail renderers, gathered once and cleared on every disable so a reused shot does not
    /// streak from its previous position.
    /// </summary>
    List<TrailRenderer> TR = new List<TrailRenderer>();

    Transform MainCamera;

	Vector3 TargetTrajectory;
	Quaternion rotTo;

    float ViewDistance;

    void Start()
    {
        AsteroidCollisionGO = GameObject.FindGameObjectWithTag("AsteroidHit");
        AsteroidCollisionPS = AsteroidCollisionGO.GetComponent<ParticleSystem>();
        AsteroidCollisionAS = AsteroidCollisionGO.GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        if(rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        // OnDisable sets the factor to 0, so it must be set before each activation; a factor of 3
        // scales from one up to (3,3,3), and 1 or less keeps scale one.
        if(ShotScaleFactor > 1)
        {
            transform.localScale = transform.localScale * ShotScaleFactor;
        }
        else
        {
            transform.localScale = DefaultScale;
        }

        if(MainCamera == null)
        {
            MainCamera = Camera.main.transform;
        }

        // Filled only on the first enable, because the list persists across pool reuse.
        if(TR.Count == 0)
        {
            for (int i = 0; i < GetComponentsInChildren<TrailRenderer>().Length; i++)
            {
                TR.Add(GetComponentsInChildren<TrailRenderer>()[i]);
            }
        }
    }

    void FixedUpdate()
    { 
        // Velocity is rebuilt each physics step from the current facing, so turning in Update
        // bends the path.
        rb.velocity = transform.forward * ShotSpeed;
    }

    void Update()
    {
        LifeCounter += Time.deltaTime;
        if(LifeCounter >= MaxLifeTime)
        {
            gameObject.SetActive(false);
        }
        // A deactivated target is dropped so the shot stops chasing an object returned to its
        // pool.
        if (Target != null && !Target.gameObject.activeInHierarchy)
        {
            Target = null;
        }
        if(Target != null)
        {
			TargetTrajectory = (Target.transform.position - this.transform.position);
			rotTo = Quaternion.LookRotation (TargetTrajectory, transform.up);
			// Turns at most 1440 degrees per second, e.g. 24 degrees per frame at 60 fps.
			transform.rotation = Quaternion.RotateTowards (transform.rotation, rotTo, 1440 * Time.deltaTime);
        }
        // Range is measured from InitialFirePos, which the firing code must set before activation.
        if(Vector3.Distance(InitialFirePos,transform.position) > ShotRange)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        LifeCounter = 0;
        Target = null;
        for (int i = 0; i < TR.Count; i++)
        {
            TR[i].Clear();
        }
        Collision = null;
        ShotScaleFactor = 0;
        transform.localScale = DefaultScale;
    }
    GameObject Collision;


	/// <summary>
	/// Must be assigned from outside; OnCollisionEnter uses its holder transform.
	/// </summary>
	public PooledObjectController PooledObjectControl;

    void OnCollisionEnter(Collision collision)
    {
        // Hits farther than 750 units from the camera skip all effects, but the shot still
        // deactivates.
        ViewDistance = Vector3.Distance(transform.position, MainCamera.position);
        if(ViewDistance <= 750)
        {
            // Moving the impact under the pool holder keeps it outside this shot's hierarchy, so
            // deactivating the shot below does not hide it.
            CollisionImpact.transform.parent = PooledObjectControl.PooledGunShotCollisionsHolder;
            CollisionImpact.transform.position = collision.contacts[0].point;
            if(!CollisionImpact.gameObject.activeInHierarchy)
            {
                CollisionImpact.gameObject.SetActive(true);
            }
            CollisionImpact.transform.LookAt(MainCamera);
            CollisionImpact.Play();

            if(collision.gameObject.CompareTag("Asteroid"))
            {
                // One shared asteroid effect object is used, so a newer hit moves it; the random
                // size (0.5–1) and pitch (0.9–1.1) vary repeated impacts.
                AsteroidCollisionGO.transform.position = collision.contacts[0].point;
                var main = AsteroidCollisionPS.main;
                main.startSize = Random.Range(0.5f, 1);
                AsteroidCollisionPS.Play();

                AsteroidCollisionAS.pitch = Random.Range(0.9f, 1.1f);
                AsteroidCollisionAS.Play();
            }
        }
        gameObject.SetActive(false);
    }
}
