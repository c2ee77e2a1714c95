/*
 * Flies the ship by setting its Rigidbody velocity along its forward axis every physics step,
 * while Update steers it and sets FlySpeed based on a group of flags. It patrols a looping
 * waypoint list and holds still while Tractored. After SatsFound it flies to StationCenter and
 * runs the "RevealSats" block there, and once DialogueFinished is set it turns toward
 * EscapeVector. After HammerShipEscape it flies to EscapeVector and deactivates itself, and its
 * trails and child particle systems switch with FlySpeed.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;

public class Enemy_HammerShip_Move_Controller : MonoBehaviour {

	public float MaxFlySpeed;
	public float FlySpeed;
	public float SpeedAcceleration = 20;
	
	private Rigidbody rb;

	private Flowchart ThisLevelFlowChart;

	private int WayPointIndex;
	public Transform WaypointDestination;
	public List<Transform> Waypoints = new List<Transform>();

	public float WayPointDistance;

	public bool WaitToRotate;
	public bool InRange;

	public bool Tractored;
	public GameObject TractoredEffect;

	public bool SatsRevealed;

	public bool Escape;


	public bool DialogueFinished;
	public Transform StationCenter;
	public Transform EscapeVector;


	public TrailRenderer[] Trails;


	private void Start ()
    {
		rb = GetComponent<Rigidbody>();
		// Waypoints must hold at least one entry, since index 0 is read here.
		WaypointDestination = Waypoints[WayPointIndex];
		SatsRevealed = false;
		InRange = false;
		Escape = false;
		DialogueFinished = false;

		TractoredEffect.SetActive(false);

		// Replaces any array assigned in the inspector with the trail renderers found under this
		// object.
		Trails = GetComponentsInChildren<TrailRenderer>();
		ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
	}

	private void FixedUpdate ()
    {
		// Velocity is overwritten every step, so other forces never build up, and a FlySpeed of 0
		// stops the ship at once.
		rb.velocity = transform.forward * FlySpeed;
	}

	private void Update ()
    {
		if (Tractored == false && SatsRevealed == false && Escape == false)
		{
			WayPointDistance = Vector3.Distance(transform.position, WaypointDestination.position);


			if (WaitToRotate == false && InRange == false)
			{
				// Speed rises by SpeedAcceleration units per second each second, and turning uses
				// the same number as degrees per second (20 by default).
				FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, Time.deltaTime * SpeedAcceleration);

				Quaternion RotateToTarget = Quaternion.LookRotation(WaypointDestination.position - transform.position);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotateToTarget, Time.deltaTime * SpeedAcceleration);
			}
			else if (InRange == true)
			{
				// In range, speed eases to a quarter of MaxFlySpeed at five times the rate. This
				// branch takes priority over WaitToRotate, so the ship does not stop while InRange
				// is true.
				FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed / 4, Time.deltaTime * SpeedAcceleration * 5);

				Quaternion RotateToTarget = Quaternion.LookRotation(WaypointDestination.position - transform.position);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotateToTarget, Time.deltaTime * SpeedAcceleration);
			}

			else if (WaitToRotate == true)
			{
				FlySpeed = 0;
			}



			// Within 100 units of the waypoint, the ship stops and turns toward the next one at
			// half rate before moving on.
			if (WayPointDistance < 100 && WaitToRotate == false)
			{
				WaitToRotate = true;
			}

			if (WaitToRotate == true)
			{
				int WayPointIndexCount;

				// At the last waypoint it turns toward waypoint 0, otherwise toward the next one.
				if (WayPointIndex >= Waypoints.Count - 1)
				{
					WayPointIndexCount = 0;
				}
				else
					WayPointIndexCount = WayPointIndex + 1;

				Quaternion RotateToTarget = Quaternion.LookRotation(Waypoints[WayPointIndexCount].position - transform.position);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotateToTarget, Time.deltaTime * SpeedAcceleration / 2);


				// The index advances only after the turn completes. With three waypoints, it goes
				// 0 to 1, 1 to 2, and 2 back to 0.
				if (transform.rotation == RotateToTarget)
				{
					if (WayPointIndex >= Waypoints.Count - 1)
						WayPointIndex = 0;
					else if (WayPointIndex < Waypoints.Count - 1)
						WayPointIndex++;

					WaypointDestination = Waypoints[WayPointIndex];

					WaitToRotate = false;
				}
			}


			if (TractoredEffect.activeInHierarchy == true)
			{
				TractoredEffect.SetActive(false);
			}
		}

		else if (Tractored == true && SatsRevealed == false)
		{
			if (TractoredEffect.activeInHierarchy == false)
			{
				TractoredEffect.SetActive(true);
			}

			if (FlySpeed != 0)
			{
				FlySpeed = 0;
			}
		}

		else if (Tractored == false && SatsRevealed == true && DialogueFinished == false && Escape == false)
		{
			float DistanceFromCenter = Vector3.Distance(transform.position, StationCenter.position);
			

			// Beyond 100 units, the ship turns at a tenth of the rate and approaches at a tenth of
			// MaxFlySpeed.
			if (DistanceFromCenter >= 100 && Escape == false)
			{
				Quaternion RotateToTarget = Quaternion.LookRotation(StationCenter.position - transform.position);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotateToTarget, Time.deltaTime * SpeedAcceleration / 10);

				FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed / 10, Time.deltaTime * SpeedAcceleration);
			}

			else if (DistanceFromCenter < 100)
			{
				// Setting DialogueFinished shuts this branch on the next frame, so the block runs
				// once.
				ThisLevelFlowChart.ExecuteBlock("RevealSats");
				DialogueFinished = true;
			}
		}


		if (DialogueFinished == true && Escape == false)
		{
			FlySpeed = 0;

			Quaternion RotateToTarget = Quaternion.LookRotation(EscapeVector.position - transform.position);
			// The ship holds still and turns at a hundredth of SpeedAcceleration, which is 0.2
			// degrees per second with the default of 20. SkipCutSceneCalled enters this state
			// without the approach.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, RotateToTarget, Time.deltaTime * SpeedAcceleration / 100);
		}


		if (Escape == true)
		{
			float EscapeDistance = Vector3.Distance(transform.position, EscapeVector.position);
			
            if (EscapeDistance >= 100)
			{
				Quaternion RotateToTarget = Quaternion.LookRotation(EscapeVector.position - transform.position);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotateToTarget, Time.deltaTime * SpeedAcceleration / 2);

				FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, Time.deltaTime * SpeedAcceleration);
			}

			if (EscapeDistance < 100)
			{
				gameObject.SetActive(false);
			}
		}


		// At 100 or below, trails are disabled and child particles stopped, and above 100 they
		// run. GetComponentsInChildren runs every frame here and by default skips inactive
		// children.
		if (FlySpeed <= 100)
		{
            foreach (TrailRenderer TR in Trails)
            {
				TR.enabled = false;
			}

            foreach (ParticleSystem PE in GetComponentsInChildren<ParticleSystem>())
            {
                if (PE.isPlaying == true)
                {
					PE.Stop();
                }
            }
		}
		else
		{
			foreach (TrailRenderer TR in Trails)
			{
				TR.enabled = true;
			}

			foreach (ParticleSystem PE in GetComponentsInChildren<ParticleSystem>())
			{
				if (PE.isPlaying == false)
				{
					PE.Play();
				}
			}
		}
	}

	public void HammerShipEscape()
    {
        Escape = true;
    }

	public void SatsFound()
	{
        SatsRevealed = true;

        if (TractoredEffect.activeInHierarchy == true)
        {
            TractoredEffect.SetActive(false);
        }
    }

    public void SkipCutSceneCalled()
    {
        DialogueFinished = true;
    }
}
