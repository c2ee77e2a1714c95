/*
 * Moves a pooled enemy projectile straight along its forward axis, retires it after a set distance
 * or lifetime, and spawns a pooled explosion where it hits something. The code that fires it sets
 * the public fields and then activates it. OnEnable resets motion and scale, FixedUpdate drives
 * it, and deactivation runs OnDisable, which clears the scale factor before the object is reused.
 */
using UnityEngine;

public class EnemyCapShotController : MonoBehaviour {

    private Rigidbody rb;
    public float ShotSpeed = 1000f;
    [HideInInspector]
    public PooledObjectController PooledObjectControl;
    public bool isEnergyShot;
    public float ShotRange;
    public float ShotDamage = 1f;
    private float ShotTravelled;
    public Vector3 InitialPos;
    public float ShotScaleFactor;
    private Vector3 DefaultScale = new Vector3 (.5f, .5f, 1f);
    private float LifeCounter;
    private GameObject CollidedGO;
    private float ViewDistance;
    private GameObject Collision;
    private ParticleSystem CollisionPS;
    private Transform MainCamera;
    private float MaxLife = 2f;
    public ParticleSystem CollisionImpact;
    private AudioSource CollisionAS;
    private GameObject CollisionGO;



    void OnEnable(){

        if (rb == null) {
            rb = GetComponent<Rigidbody> ();
        }
        if (MainCamera == null) {
            MainCamera = Camera.main.transform;
        }

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        ShotTravelled = 0;
        LifeCounter = 0;

        // ShotScaleFactor is read here, so it must be set before activation. OnDisable restored
        // DefaultScale, so a factor of 20 gives a scale of (10, 10, 20).
        if (ShotScaleFactor > 1) {
            transform.localScale *= ShotScaleFactor; 
        } else {
            transform.localScale = DefaultScale;
        }

    }

    void FixedUpdate()
    {
        // Velocity is rewritten on every physics step, so the shot holds ShotSpeed along its
        // forward axis. At 1000 it covers about 2000 units within MaxLife.
        rb.velocity = transform.forward * ShotSpeed;
    }

    void Update()
    {
        LifeCounter += Time.deltaTime;

        ShotTravelled = Vector3.Distance (InitialPos, transform.localPosition);

        if (ShotTravelled >= ShotRange || LifeCounter >= MaxLife) {
            gameObject.SetActive (false);
        }

    }

    void OnDisable(){
        ShotScaleFactor = 0;
        transform.localScale = DefaultScale;
    }

    void OnCollisionEnter(Collision collision){

        ViewDistance = Vector3.Distance (transform.position, MainCamera.position);

        CollisionGO = PooledObjectControl.GetPooledInstance (PooledObjectControl.MissileExplosions);
        // The explosion is placed at the first contact point of the hit.
        CollisionGO.transform.position = collision.contacts [0].point;
        CollisionImpact = CollisionGO.GetComponent<ParticleSystem> ();
        CollisionAS = CollisionGO.GetComponent<AudioSource> ();
        CollisionGO.SetActive (true);
        CollisionImpact.Play ();
        CollisionAS.Play ();

        // Deactivating ends the shot and runs OnDisable.
        gameObject.SetActive (false);


    }
}
