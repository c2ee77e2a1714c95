/*
 * Moves a pooled enemy shot straight ahead at ShotSpeed and deactivates it after ShotRange, after
 * two seconds, or on any collision. OnEnable and OnDisable reset velocity, trail and scale so a
 * reused shot starts from the defaults. A collision within 750 units of the main camera also
 * places and plays the CollisionImpact particle effect.
 */
using UnityEngine;

public class EnemyShotController : MonoBehaviour
{

    Rigidbody rb;
    TrailRenderer tr;
    [HideInInspector]
    public PooledObjectController PooledObjectControl;

    public bool isEnergyShot;

    public float ShotSpeed = 1000f;
    public float ShotRange;
    public float ShotDamage = 1f;

    
    public float ShotScaleFactor;

    float ShotTravelled;
    public Vector3 InitialPos;

    Vector3 DefaultScale = new Vector3(0.5f, 0.5f, 1f);

    float LifeCounter;
    float MaxLife = 2;

    GameObject CollidedGO;

    float ViewDistance;



    //Particle Collisions
    GameObject Collision;
    public ParticleSystem CollisionImpact;
    ParticleSystem CollisionPS;
    Transform MainCamera;

    private void OnEnable()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if (tr == null)
        {
            tr= GetComponentInChildren<TrailRenderer>();
        }

        if (tr != null)
        {
            tr.Clear();
        }

        if (MainCamera == null)
        {
            MainCamera = Camera.main.transform;
        }

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        ShotTravelled = 0;
        LifeCounter = 0;

        // The factor multiplies the current scale, which is DefaultScale after a disable, so 2
        // gives (1, 1, 2); a factor of 1 or less uses DefaultScale.
        if (ShotScaleFactor > 1)
        {
            transform.localScale *= ShotScaleFactor;
        }

        else
        {
            transform.localScale = DefaultScale;
        }
    }

    void FixedUpdate()
    {
        rb.velocity = transform.forward * ShotSpeed;
    }

    void Update()
    {
        LifeCounter += Time.deltaTime;
        // Distance runs from InitialPos, set by the spawner, to localPosition; e.g. a ShotRange of
        // 500 ends the shot after 0.5 s at the default 1000 speed, before the 2 s life limit.
        ShotTravelled = Vector3.Distance(InitialPos, transform.localPosition);

        if (ShotTravelled >= ShotRange || LifeCounter >= MaxLife)
        {
            gameObject.SetActive(false);
        }


    }

    private void OnDisable()
    {
        if (tr != null)
        {
            tr.Clear();
        }
        // Zeroing the factor means the next enable uses DefaultScale unless the spawner sets a new
        // factor.
        ShotScaleFactor = 0;
        transform.localScale = DefaultScale;

    }

    private void OnCollisionEnter(Collision collision)
    {
        ViewDistance = Vector3.Distance(transform.position, MainCamera.position);

        // Impacts farther than 750 units from the camera are skipped, but the shot is still
        // deactivated below.
        if (ViewDistance <= 750)
        {
            CollidedGO = collision.gameObject;

            // Both branches run the same steps for energy shots and other shots.
            if (isEnergyShot)
            {

                // Reparenting under the pooled holder means deactivating this shot does not
                // deactivate the effect.
                CollisionImpact.transform.parent = PooledObjectControl.PooledGunShotCollisionsHolder;

                CollisionImpact.transform.position = collision.contacts[0].point;

                if (CollisionImpact.gameObject.activeInHierarchy == false)
                {
                    CollisionImpact.gameObject.SetActive(true);
                }

                CollisionImpact.transform.LookAt(MainCamera.transform);
                CollisionImpact.Play();


            }

            else
            {
                CollisionImpact.transform.parent = PooledObjectControl.PooledGunShotCollisionsHolder;

                CollisionImpact.transform.position = collision.contacts[0].point;

                if (CollisionImpact.gameObject.activeInHierarchy == false)
                {
                    CollisionImpact.gameObject.SetActive(true);
                }


                CollisionImpact.transform.LookAt(MainCamera.transform);
                CollisionImpact.Play();


            }
        }

        gameObject.SetActive(false);

    }

}
