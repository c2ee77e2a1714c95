/*
 * Flies a ship toward whichever patrol waypoint lies closest to the player, slows to a stop near
 * it and turns to face the player. Update chooses the waypoint and sets speed. ObstaleHitCheck
 * runs every 0.1 seconds and picks an avoidance push from nearby hits. FixedUpdate applies speed
 * and steering from those shared fields. HammerShipHacked stops this steering, and WarpOff sends
 * the ship forward at WarpOutSpeed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class HammerShipPatrolPerimeter : MonoBehaviour {

    public List<Transform> PatrolWayPoints = new List<Transform>();
    public float TargetDistance;
    public int WayPointNum;
    public float WarpOutSpeed = 50;
    GameObject Player;
    Rigidbody rb;
    public float FlySpeed;
    public float MaxFlySpeed = 10;
    public float Acceleration = 2;
    public float TurnSpeed = 2;
    public float SphereCastRadius = 2;
    public float ForwardRayLength = 50;
    public float HorizontalRayLength = 20;
    public float VerticalRayLength = 20;
    Vector3 AvoidanceDirection;
    Vector3 Destination;
    public Transform RayCastForwardPos;
    public Transform RayCastUpPos;
    public Transform RayCastDownPos;
    public Transform RayCastLeftPos;
    public Transform RayCastRightPos;

    AudioSource FlyingAudioSource;
    public AudioClip FlyingSound;

    public Transform ClosestPatrolWayPoint;

    public bool HammerShipHacked;

    public bool WarpOut;

    /// <summary>
    /// Needs at least one waypoint and a Player-tagged object; the looping flight sound and the
    /// obstacle checks start on each enable.
    /// </summary>
    private void OnEnable()
    {
        rb = GetComponent<Rigidbody>();
        HammerShipHacked = false;
        Player = GameObject.FindGameObjectWithTag("Player");
        FlyingAudioSource = GetComponent<AudioSource>();
        FlyingAudioSource.loop = true;
        FlyingAudioSource.clip = FlyingSound;
        FlyingAudioSource.volume = 1;
        FlyingAudioSource.pitch = 1;
        FlyingAudioSource.Play();
        InvokeRepeating("ObstaleHitCheck", 0, 0.1f);

        WayPointNum = 0;
        Destination = PatrolWayPoints[WayPointNum].position;
    }

    private void Update()
    {
        if (!HammerShipHacked)
        {
            List<float> TargetDistances = new List<float>();
            for (int i = 0; i < PatrolWayPoints.Count; i++)
            {
                float dist = Vector3.Distance(Player.transform.position, PatrolWayPoints[i].position);
                TargetDistances.Add(dist);
            }

            // On ties the first waypoint in the list wins, since IndexOf returns the first match
            // of the minimum.
            int MinCheck = TargetDistances.IndexOf(TargetDistances.Min());

            Destination = PatrolWayPoints[MinCheck].position;


            TargetDistance = Vector3.Distance(transform.position, Destination);

            // Inside 100 units the ship brakes fifty times faster than it accelerates. With
            // Acceleration 2 it loses 100 units per second each second and stops from 10 in a
            // tenth of a second, while reaching 10 from rest takes five seconds.
            if (TargetDistance <= 100)
            {
                if (FlySpeed != 0)
                {
                    FlySpeed = Mathf.MoveTowards(FlySpeed, 0, Acceleration * Time.deltaTime * 50);
                }
            }
            else
            {
                if (FlySpeed != MaxFlySpeed)
                {
                    FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, Acceleration * Time.deltaTime);
                }
            }
        }

        if (WarpOut)
        {
            // This forward move runs whether or not the ship is hacked.
            this.transform.position += this.transform.forward * WarpOutSpeed * Time.deltaTime;
        }

    }

    /// <summary>
    /// Hits on the ship's own root transform are ignored; distances are measured from the ship's
    /// center, not from the cast origin.
    /// </summary>
    public void ObstaleHitCheck()
    {
        AvoidanceDirection = Vector3.zero;
        RaycastHit Hit;
        List<float> HitDistances = new List<float>();
        List<Vector3> HitNormals = new List<Vector3>();

        if (Physics.SphereCast(RayCastForwardPos.position, SphereCastRadius, transform.forward, out Hit, ForwardRayLength))
        {
            if (Hit.transform != transform)
            {
                HitDistances.Add(Vector3.Distance(transform.position, Hit.point));
                HitNormals.Add(Hit.normal);
            }
        }

        if (Physics.Raycast(RayCastLeftPos.position, -transform.right, out Hit, HorizontalRayLength))
        {
            if (Hit.transform != transform)
            {
                HitDistances.Add(Vector3.Distance(transform.position, Hit.point));
                HitNormals.Add(Hit.normal);
            }
        }

        if (Physics.Raycast(RayCastRightPos.position, transform.right, out Hit, HorizontalRayLength))
        {
            if (Hit.transform != transform)
            {
                HitDistances.Add(Vector3.Distance(transform.position, Hit.point));
                HitNormals.Add(Hit.normal);
            }
        }

        if (Physics.Raycast(RayCastDownPos.position, -transform.up, out Hit, VerticalRayLength))
        {
            if (Hit.transform != transform)
            {
                HitDistances.Add(Vector3.Distance(transform.position, Hit.point));
                HitNormals.Add(Hit.normal);
            }
        }

        if (Physics.Raycast(RayCastUpPos.position, transform.up, out Hit, VerticalRayLength))
        {
            if (Hit.transform != transform)
            {
                HitDistances.Add(Vector3.Distance(transform.position, Hit.point));
                HitNormals.Add(Hit.normal);
            }
        }



        // The push comes from the farthest hit, not the nearest; on equal distances the later cast
        // wins, and with no hits it stays zero.
        if (HitDistances.Count != 0)
        {
            float MaxCheck = Mathf.Max(HitDistances.ToArray());

            for (int i = 0; i < HitDistances.Count; i++)
            {
                if (HitDistances[i] == MaxCheck)
                {
                    AvoidanceDirection = HitNormals[i] * 400;
                }
            }


        }
    }


    public void WarpOff()
    {
        WarpOut = true;
    }
    /// <summary>
    /// Update resets Destination from the waypoint, so the avoidance offset added here builds up
    /// over the physics steps between two frames and then starts over.
    /// </summary>
    public void FixedUpdate()
    {
        if (!HammerShipHacked)
        {
            // Velocity always points along the current facing, so direction changes come only from
            // rotating the transform.
            rb.velocity = transform.forward * FlySpeed;
            Destination += AvoidanceDirection;
            // Far from the waypoint the ship steers toward the shifted destination; within 100
            // units it turns toward the player, at most TurnSpeed degrees per physics step.
            if (TargetDistance > 100)
            {
                Quaternion TargetLookRotation = Quaternion.LookRotation(Destination - transform.position);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, TargetLookRotation, TurnSpeed);
            }
            else
            {
                Quaternion TargetLookRotation = Quaternion.LookRotation(Player.transform.position - transform.position);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, TargetLookRotation, TurnSpeed);
            }
        }
    }


}
