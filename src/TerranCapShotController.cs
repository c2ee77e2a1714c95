/*
 * Moves a pooled projectile along its forward axis at ShotSpeed, turning toward Target when one is
 * set. The projectile switches itself off after two seconds, once it is farther than ShotRange
 * from InitialFirePos, or on any collision. OnEnable and OnDisable reset its motion, scale and
 * target between uses. A collision takes an explosion from the pool's MissileExplosions list,
 * places it at the first contact point, plays its particles and sound, and then disables the shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerranCapShotController : MonoBehaviour {

    private Rigidbody rb;
    private Vector3 HitPoint;
    public float ShotRange = 750;
    public Transform Target;
    public float ShotSpeed;
    public float ShotDamage;
    public Vector3 InitialFirePos;
    public float ShotScaleFactor;
    private float LifeCounter;
    private Transform MainCamera;
    private Vector3 DefaultScale = Vector3.one;
    private Vector3 TargetTrajectory;
    private Quaternion rotTo;
    private float MaxLifeTime = 2;
    private List<TrailRenderer> TR = new List<TrailRenderer>();
    private float ViewDistance;
    private GameObject Collision;
    public PooledObjectController PooledObjectControl;
    private ParticleSystem CollisionPS;
    public ParticleSystem CollisionImpact;
    private AudioSource CollisionAS;
    private GameObject CollisionGO;
    public bool isEnergyShot;

    void OnEnable() {

        if (rb == null) {
            rb = this.GetComponent<Rigidbody>();
        }

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        // Multiplies the scale that OnDisable reset to one, so a factor of 2 gives (2, 2, 2), and
        // a factor of 1 or below keeps the default.
        if (ShotScaleFactor > 1f) {
            transform.localScale *= ShotScaleFactor;
        } else {
            transform.localScale = DefaultScale;
        }

        if (MainCamera == null) {
            MainCamera = Camera.main.transform;
        }
    }

    void FixedUpdate() {
        // Velocity is reassigned every physics step, so turning the transform in Update changes
        // the flight direction on the next step.
        rb.velocity = transform.forward * ShotSpeed;
    }

    void Update() {

        LifeCounter += Time.deltaTime;

        if (LifeCounter >= MaxLifeTime) {
            this.gameObject.SetActive(false);
        }

        if (Target != null && !Target.gameObject.activeInHierarchy) {
            Target = null;
        }

        if (Target != null) {
            TargetTrajectory = Target.transform.position - transform.position;
            rotTo = Quaternion.LookRotation(TargetTrajectory, transform.up);
            // Turns at most 1440 degrees per second, which is 24 degrees per frame at 60 fps.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotTo, 1440 * Time.deltaTime);
        }

        if (Vector3.Distance(InitialFirePos, transform.position) > ShotRange) {
            this.gameObject.SetActive(false);
        }
    }

    void OnDisable() {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        LifeCounter = 0;
        Target = null;
        Collision = null;
        // ShotScaleFactor returns to 0, so it must be set again before the next activation or the
        // shot stays at default size.
        ShotScaleFactor = 0;
        transform.localScale = DefaultScale;
    }

    void OnCollisionEnter(Collision collision) {
        ViewDistance = Vector3.Distance(transform.position, MainCamera.position);
        CollisionGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.MissileExplosions);
        CollisionGO.transform.position = collision.contacts[0].point;
        CollisionImpact = CollisionGO.GetComponent<ParticleSystem>();
        CollisionAS = CollisionGO.GetComponent<AudioSource>();
        CollisionGO.SetActive(true);
        CollisionImpact.Play();
        CollisionAS.Play();
        this.gameObject.SetActive(false);
        return;
    }
}
