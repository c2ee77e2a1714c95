/*
 * Moves an escort ship along a list of waypoint Transforms, easing its speed toward a target value
 * and turning toward the current waypoint, then runs a Fungus block once the last waypoint is
 * reached. Update picks the speed and checks for arrival, and FixedUpdate applies velocity and
 * rotation; both stop while Paused or after arrival. CheckSpeed and ChangeMaxSpeed are called from
 * outside to set the target speed.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;

public class EscortTargetController : MonoBehaviour
{
    public float MaxMoveSpeed = 50f;
    public float MinMoveSpeed = 10f;
    public float TurnSpeed = 15;
    public float SetSpeed;
    public float CurrentMoveSpeed;

    private Flowchart ThisLevelFlowchart;
    public string ArrivedBlock;


    private Rigidbody rb;
    public Transform CurrentDestination;
    private float WayPointDistance;
    private int CurrentWayPointIndex;
    public List<Transform> WayPoints = new List<Transform>();

    public bool Paused;

    public bool ArrivedAtStation;
    public ParticleSystem[] Burners;


    void Start()
    {
        rb = GetComponent<Rigidbody>();
        CurrentWayPointIndex = 0;
        // WayPoints needs at least one entry here.
        CurrentDestination = WayPoints[CurrentWayPointIndex];
        ArrivedAtStation = false;

        ThisLevelFlowchart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        Paused = false;

        SetSpeed = MaxMoveSpeed;

    }

    public void CheckSpeed()
    {
        // Slows to MinMoveSpeed while any flying enemy is counted, and cruises at MaxMoveSpeed
        // otherwise.
        if (LevelCounters.FlyingEnemyCounter > 0)
        {
            SetSpeed = MinMoveSpeed;
        }
        else
        {
            SetSpeed = MaxMoveSpeed;
        }
    }

    public void ChangeMaxSpeed(int NewSpeed)
    {
        // Only MaxMoveSpeed changes; SetSpeed keeps its old value until CheckSpeed runs again.
        MaxMoveSpeed = NewSpeed;
    }

    void FixedUpdate()
    {
        if (!ArrivedAtStation && !Paused)
        {
            rb.velocity = transform.forward * CurrentMoveSpeed;

            Quaternion Lookatdestination = Quaternion.LookRotation(CurrentDestination.position - transform.position);
            // Turns at most TurnSpeed degrees per second, which is 15 by default.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Lookatdestination, Time.deltaTime * TurnSpeed);
        }

    }

    void Update()
    {
        if (!ArrivedAtStation && !Paused)
        {
            // Speed changes by 5 units per second, so rising from 0 to the default 50 takes 10
            // seconds.
            CurrentMoveSpeed = Mathf.MoveTowards(CurrentMoveSpeed, SetSpeed, Time.deltaTime * 5);

            WayPointDistance = Vector3.Distance(transform.position, CurrentDestination.position);
        }

        // This check is skipped while paused, since the distance is only updated while moving.
        if (WayPointDistance < 30f && !ArrivedAtStation && !Paused)
        {
            // The last waypoint is recognised by reference. Reaching it runs ArrivedBlock and sets
            // ArrivedAtStation, which halts all further movement updates.
            if (CurrentDestination != WayPoints[WayPoints.Count - 1])
            {
                // The post-increment reads the index before raising it. The first arrival
                // reassigns WayPoints[0] and sets the index to 1; on the next frame, still within
                // 30 units, the ship moves on to WayPoints[1].
                CurrentDestination = WayPoints[CurrentWayPointIndex++];

            }
            else
            {
                ThisLevelFlowchart.ExecuteBlock(ArrivedBlock);
                ArrivedAtStation = true;
            }
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions with anything outside layers 12, 9 and 14 clear the spin that the impact
        // added.
        if (collision.gameObject.layer != 12 && collision.gameObject.layer != 9 && collision.gameObject.layer != 14)
        {
            rb.angularVelocity = Vector3.zero;
        }
    }

    public void TogglePauseShip()
    {


        // Speed resets on every toggle, so a resumed ship accelerates from rest through Update.
        CurrentMoveSpeed = 0;
        Paused = !Paused;
        if (Paused)
        {
            rb.velocity = Vector3.zero;

            for (int i = 0; i < Burners.Length; i++)
            {
                Burners[i].Stop();
            }
        }
        else
        {

            for (int i = 0; i < Burners.Length; i++)
            {
                Burners[i].Play();
            }
        }
    }

}
