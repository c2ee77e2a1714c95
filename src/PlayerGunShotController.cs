/*
 * Drives a pooled player projectile that flies along its forward axis and can home on a target. It
 * switches itself off after two seconds, once it is beyond its range from InitialFirePos, or on
 * any collision. OnEnable and OnDisable reset the rigidbody, scale, target and trails so each
 * reuse starts from rest. Hits near the camera play a shared impact effect, plus an asteroid
 * effect when the tag matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerGunShotController : MonoBehaviour {

    private Rigidbody rb;
    private Vector3 HitPoint;
    public Transform Target;
    public float ShotSpeed;
    public float ShotDamage;
    public float ShotRange = 750;
    private GameObject AsteroidCollisionGO;
    private ParticleSystem AsteroidCollisionPS;
    private AudioSource AsteroidCollisionAS;
    public Vector3 InitialFirePos;
    public float ShotScaleFactor;
    private  Vector3 DefaultScale = Vector3.one;
    private float LifeCounter;
    private float MaxLifeTime = 2.0f;
    private float ViewDistance;
    private Transform MainCamera;
    List<TrailRenderer> TR = new List<TrailRenderer>();
    Vector3 TargetTrajectory;
    Quaternion rotTo;

    GameObject Collision;
    ParticleSystem CollisionPS;
    public ParticleSystem CollisionImpact;

    public PooledObjectController PooledObjectControl;

    void Start () {
        AsteroidCollisionGO = GameObject.FindGameObjectWithTag("AsteroidHit");
        AsteroidCollisionPS = AsteroidCollisionGO.GetComponent<ParticleSystem>();
        AsteroidCollisionAS = AsteroidCollisionGO.GetComponent<AudioSource>();
    }

    /// <summary>
    /// ShotScaleFactor is read here, so it takes effect only if set before the shot is activated.
    /// Above 1 it multiplies the scale: a factor of 2 on the default (1,1,1) gives (2,2,2). Because
    /// OnDisable restores the default, the scaling does not compound across reuses.
    /// </summary>
    void OnEnable()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        if (ShotScaleFactor > 1)
        {
            this.transform.localScale *= ShotScaleFactor;
        }
        else
        {
            this.transform.localScale = DefaultScale;
        }

        if(MainCamera == null)
        {
            MainCamera = Camera.main.transform;
        }

        // Trail renderers are gathered once, on the first activation, and kept for clearing in
        // OnDisable.
        if (TR.Count == 0)
        {
            for (int i = 0; i < GetComponentsInChildren<TrailRenderer>().Length; i++)
            {
                TR.Add(GetComponentsInChildren<TrailRenderer>()[i]);
            }
        }
    }

    

    private void FixedUpdate()
    {
        // Velocity is reset from the facing each physics step, so the homing rotation in Update
        // steers the shot.
        rb.velocity = transform.forward * ShotSpeed;

    }

    // Update is called once per frame
    void Update () {

        LifeCounter += Time.deltaTime;
        if (LifeCounter >= MaxLifeTime)
        {

            this.gameObject.SetActive(false);
        }
        if (Target != null && !Target.gameObject.activeInHierarchy)
        {
            Target = null;
        }

        if(Target != null)
        {
            TargetTrajectory = Target.transform.position - transform.position;
            rotTo = Quaternion.LookRotation(TargetTrajectory,transform.up);
            // Homing turns at up to 1440 degrees per second, which is four full turns.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotTo, 1440 * Time.deltaTime);
        }

        if (Vector3.Distance(InitialFirePos, this.transform.position) > ShotRange)
        {
           
            this.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        LifeCounter = 0;
        Target = null;
        // Trails are cleared so a reused shot does not draw a streak from where it was last
        // disabled.
        for (int i = 0; i < TR.Count; i++)
        {
            TR[i].Clear();
        }
        Collision = null;
        ShotScaleFactor = 0;
        this.transform.localScale = DefaultScale;
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        ViewDistance = Vector3.Distance(this.transform.position, MainCamera.position);
        // Impact effects play only within 750 units of the main camera; the shot is disabled
        // either way.
        if (ViewDistance <= 750)
        {
            // The impact effect is moved under the pool holder so it keeps playing after this shot
            // is deactivated.
            CollisionImpact.transform.parent = PooledObjectControl.PooledGunShotCollisionsHolder;
            CollisionImpact.transform.position = collision.contacts[0].point;
            if (!CollisionImpact.gameObject.activeInHierarchy)
            {
                CollisionImpact.gameObject.SetActive(true);
            }
            CollisionImpact.transform.LookAt(MainCamera.transform);
            CollisionImpact.Play();

            if (collision.gameObject.tag == "Asteroid")
            {
                AsteroidCollisionGO.transform.position = collision.contacts[0].point;
                ParticleSystem.MainModule mainModule = AsteroidCollisionPS.main;
                mainModule.startSize = Random.Range(0.5f, 1.0f);
                AsteroidCollisionPS.Play();
                AsteroidCollisionAS.pitch = Random.Range(0.9f, 1.1f);
                AsteroidCollisionAS.Play();

            }

        }

        this.gameObject.SetActive(false);
        
        
         

    }



}
