/*
 * Homing bomb that flies at Target and damages what it hits. OnEnable caches components, may move
 * the bomb away from nearby colliders, and starts ObstacleHitCheck every 0.1 seconds, which sums
 * hit normals from four short side raycasts into AvoidanceDirection. FixedUpdate aims at Target
 * plus that offset and sets velocity along the bomb's forward axis. A collision deals damage and
 * marks the bomb dead, which stops both the steering and the raycast checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloakBombController : MonoBehaviour
{
    GameObject Player;
    PlayerHealth PlayerHealthControl;
    Rigidbody rb;
    public GameObject Target;
    public float TargetDistance;
    public float Damage;
    EnemyHealthController EnemyHealthControl;
    public float MoveSpeed;
    Collider BombCollider;
    Vector3 Destination;
    public bool CalledInCombat;
    Vector3 AvoidanceDirection;
    public float SphereCastRadius = 2;
    public bool PauseBomb;
    public bool OnEnableCheck = true;

    void OnEnable()
    {
        PauseBomb = false;
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if (BombCollider == null)
        {
            BombCollider = GetComponent<Collider>();
        }

        BombCollider.enabled = true;

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        }

        if (OnEnableCheck == true)
        {
            // When any collider lies within 5 units of the spawn point and a Target is set, the
            // bomb is moved to a random point 350 units from the target.
            if (Physics.CheckSphere(transform.position, 5.0f) && Target != null)
            {
                transform.position = Target.transform.position + Random.onUnitSphere * 350;
            }
        }

        if (EnemyHealthControl == null)
        {
            EnemyHealthControl = GetComponent<EnemyHealthController>();
        }

        // OnDisable cancels this, so each enable leaves exactly one repeat running.
        InvokeRepeating("ObstacleHitCheck", 0, 0.1f);
    }


    void ObstacleHitCheck()
    {
        if (!EnemyHealthControl.isDead && Target != null)
        {
            AvoidanceDirection = Vector3.zero;
            RaycastHit hit; //wall avoidance
            List<float> Distance = new List<float>();
            List<Vector3> VectorDistance = new List<Vector3>();

            Vector3 RaycastPosition1 = transform.position;
            Vector3 RaycastPosition2 = transform.position;
            Vector3 RaycastPosition3 = transform.position;
            Vector3 RaycastPosition4 = transform.position;
            Vector3 RaycastPosition5 = transform.position;
            // The offsets are along world axes, while the rays run along the bomb's local axes.
            RaycastPosition2.x -= 4f;
            RaycastPosition3.x += 4f;
            RaycastPosition4.y -= 4f;
            RaycastPosition5.y += 4f;
            RaycastPosition1.z += 4f;

            // Target.transform is read here, so the check is skipped while Target is null. Hits on
            // the target itself are ignored so the bomb does not steer away from what it is meant
            // to hit.
            if (Physics.Raycast(RaycastPosition2, -transform.right, out hit, 5f) && hit.transform != transform && hit.transform != Target.transform)
            {
                AvoidanceDirection += hit.normal;
            }

            if (Physics.Raycast(RaycastPosition3, transform.right, out hit, 5f) && hit.transform != transform && hit.transform != Target.transform)
            {
                AvoidanceDirection += hit.normal;
            }

            if (Physics.Raycast(RaycastPosition4, -transform.up, out hit, 5f) && hit.transform != transform && hit.transform != Target.transform)
            {
                AvoidanceDirection += hit.normal;
            }

            if (Physics.Raycast(RaycastPosition5, transform.up, out hit, 5f) && hit.transform != transform && hit.transform != Target.transform)
            {
                AvoidanceDirection += hit.normal;
            }

            if (AvoidanceDirection != Vector3.zero)
            {
                // Normalized first, then scaled, so the offset added to Destination is 1000 units
                // away from the walls hit and turns the bomb even when its target is far off.
                AvoidanceDirection = AvoidanceDirection.normalized;
                AvoidanceDirection *= 1000f;
            }
        }
    }


    void FixedUpdate()
    {
        if (Target != null)
        {
            if (EnemyHealthControl.isDead == false)
            {
                if (PauseBomb == false)
                {
                    Destination = (Target.transform.position);
                    TargetDistance = Vector3.Distance(Target.transform.position, transform.position);

                    // Far from the target, the bomb flies at five times MoveSpeed: with MoveSpeed
                    // 20, speed is 100 beyond 350 units and 20 within.
                    if (TargetDistance > 350)
                    {
                        rb.velocity = transform.forward * MoveSpeed * 5;
                    }

                    else
                    {
                        rb.velocity = transform.forward * MoveSpeed;
                    }

                    var rotation = Quaternion.LookRotation((Destination + AvoidanceDirection) - transform.position, transform.up);
                    // 1400 degrees per step is more than any turn needs, so the bomb faces the new
                    // direction at once on each physics step.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, 1400);
                }
            }
        }

    }

    /// <summary>
    /// Gives back the in-combat audio flag if this bomb set it, and stops the obstacle checks.
    /// </summary>
    void OnDisable()
    {
        if (CalledInCombat == true)
        {
            AudioManager.AudioControl.PlayerInCombatCalled = false;
            CalledInCombat = false;
        }

        PauseBomb = false;
        CancelInvoke("ObstacleHitCheck");
    }

    /// <summary>
    /// Any collision ends the bomb: isDead is set and the collider is disabled, so later collisions
    /// deal no damage.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if (!EnemyHealthControl.isDead)
            {
                PlayerHealthControl.TakeBombDamage(Damage);
            }
        }

        if (col.gameObject.CompareTag("NonPlayerTarget"))
        {
            if (!EnemyHealthControl.isDead)
            {
                // A NonPlayerTarget hit sends damage to Target, not to the object struck; objects
                // without a TakeBombDamage receiver are skipped.
                if (Target != null)
                {
                    Target.SendMessage("TakeBombDamage", Damage, SendMessageOptions.DontRequireReceiver);
                }
            }

        }

        EnemyHealthControl.isDead = true;
        BombCollider.enabled = false;
    }

    public void AddTarget(GameObject NewTarget)
    {
        Target = NewTarget;
    }
};
