using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fungus;
using Rewired;

/// <summary>
/// Drives the third boss phase: the body tracks the player while the ship roams waypoints, charges
/// and fires a beam, and raises one gun tower at a time. Nothing runs until StartPhaseThree sets
/// StartFight, and everything stops once GunTowers is empty.
/// </summary>
public class PlanetKillerPhaseThree : MonoBehaviour
{
	Flowchart ThisLevelFlowChart;			// Our 'Flowchart'.
	public string BossDefeatedBlockName;	// The name of the execute block.

	private FinalHorizonController LevelControl;

	// Health and enemy counter control
	private EnemyHealthController EnemyHealthControl;

	// Body objects and Rigidbody
	Rigidbody rb;	// The Rigidbody of the PlanetKiller
	Collider[] cols;	// The Colliders of the main body

	// Our players object, health and damage impacts
	GameObject Player;	// The Player's game Object
	PlayerHealth PlayerHealthControl;	// The Player's health controller script

	// Body Objects and movement speed
	public GameObject Body;	// The main body of the Planet Killer
	public float MoveSpeed;		// The speed the P.K moves at
	public float RotateSpeed;	// The speed the P.K rotates at
	public float AimSpeed;		// The speed the main body lerps to face the Player

	// Stats check for starting charge
	public bool StartFight = false; 	// Start the fight

	// Main laser objects and charge
	public float ChargeUpTimer;		// The timer used before firing the beam
	public float MainLaserOnTimer;		// The timer for how long our main laser lasts
	public float MainLaserTurnOffTime = 5f;	// The time before our main laser shuts off
	public bool MainLaserFired;		// Check if the main laser is on
	public bool StartCharging;		// Start our charging timer
	public GameObject[] WayPoints;		// Our waypoints we assign the P.K to at the start of the level
	public Transform CurrentWayPoint;	// The way point we are currently assigned
	public float WayPointDistance;		// How far we are from our current way point
	public LineRenderer[] PointLasers;	// The lasers which get assigned to the player
	public Transform LaserPinPoint;		// The P.K's laser point
	private LineRenderer MainLaser;		// The P.K main beam
	private AudioSource MainLaserAS;	// The P.K main laser audio source
	public GameObject LaserHit;		// Our laser hit Prefab
	public Vector3 PlayerLockPos;		// Save our Player pos to LookAt
	public float SphereCastRadius = 20f;	// SphereCast radius size for our laser
	public bool GetPlayerPos;		// Check if we have the player pos
	public bool GoGunTower;			// Push a gun tower
	public float GunTowerGoTimer;	// Timer for moving towers
	public List<GameObject> GunTowers = new List<GameObject>(); // List of all our gun towers
	public GameObject ChosenGunTower;	// The chosen gun tower
	public int GunTowerNum;			// The current tower number
	Vector3 GunTowerInitialPos;		// The gun towers initial position
	Vector3 GunTowerEndPos;			// Our gun towers end position
	public bool StartGoTowerTimer;	// Check if we start our move tower timer
	public float GunTowerMoveSpeed = 1000f;	// The movespeed for our gun towers

	public float HoldTowerTimer;	// The timer for the length of time the tower stays in position
	public float LaserDamage = 500f;	// The amount of damage the Players shield takes per second

	OnScreenIndicator OnScreenInd;	// The on Screen Indicator
	AddOffScreenIndicator OffScreenInd;	// The off screen indicator
	TargetLeadIndicator TargetLeadInd;	// The Target Lead indicator


	// Start is called before the first frame update
	void Start()
	{
		// Get our On screen and Off screen indicators and turn them off
		OnScreenInd = GetComponent<OnScreenIndicator>();
		OffScreenInd = GetComponent<AddOffScreenIndicator>();
		TargetLeadInd = GetComponent<TargetLeadIndicator>();
		GetPlayerPos = false;

		OnScreenInd.enabled = false;
		OffScreenInd.enabled = false;
		TargetLeadInd.enabled = false;

		// Find the flowchart and the level controller
		ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
		LevelControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<FinalHorizonController>();

		// Get the player object
		Player = GameObject.FindGameObjectWithTag("Player");
		PlayerHealthControl = Player.GetComponent<PlayerHealth>();

		cols = GetComponentsInChildren<MeshCollider>();
		rb = GetComponent<Rigidbody>();
		StartFight = false;

		MainLaser = LaserPinPoint.GetComponent<LineRenderer>();

		MainLaserAS = LaserPinPoint.GetComponent<AudioSource>();

		EnemyHealthControl = GetComponent<EnemyHealthController>();

		// Find the way point objects
		WayPoints = GameObject.FindGameObjectsWithTag("EnemyWayPoints");

		// Get a random waypoint at the start
		CurrentWayPoint = WayPoints[Random.Range(0, WayPoints.Length)].transform;

		// Set the Main laser to false on start
		MainLaserFired = false;
		GunTowerNum = 0;
		GoGunTower = false;
		StartGoTowerTimer = false;

		if (LaserHit.activeInHierarchy)
		{
			LaserHit.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (StartFight && GunTowers.Count > 0)
		{
			// The body turns toward the player separately from the root, which turns toward the
			// waypoint, so the beam aims at the player while the ship roams.
			Quaternion TargetBodyRot = Quaternion.LookRotation(Player.transform.position - Body.transform.position);
			Body.transform.rotation = Quaternion.RotateTowards(Body.transform.rotation, TargetBodyRot, RotateSpeed);

			// Rotate to face our way point
			Quaternion TargetRot = Quaternion.LookRotation(CurrentWayPoint.position - this.transform.position);
			// Rotate em to face our way point
			this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, TargetRot, RotateSpeed);

			// Get our distance from our way point
			WayPointDistance = Vector3.Distance(this.transform.position, CurrentWayPoint.position);

			// If we get close, find a random new one
			if (WayPointDistance < 100)
			{
				// A new waypoint is drawn at random and can be the same one again; the 100 unit
				// radius keeps the pick from repeating every frame only if the ship moves away.
				CurrentWayPoint = WayPoints[Random.Range(0, WayPoints.Length)].transform;
			}

			if (StartCharging)
			{
				// Start our charge up timer
				ChargeUpTimer += Time.deltaTime;
			}

			// Charge sequence: from 15 seconds the point lasers converge on the pin point as a
			// warning, and at 25 seconds the main beam fires and the charge resets to zero.
			if (ChargeUpTimer > 0)
			{
				// If the charge time = 15f, turn the point lasers on and point them at the Player
				if (ChargeUpTimer >= 15f)
				{
					// For each on the the flower points
					foreach (LineRenderer PointLaser in PointLasers)
					{
						// If the lasers are off
						if (PointLaser.enabled == false)
						{
							// Turn em on
							PointLaser.enabled = true;
						}

						// Set the Position to the point and the point hit
						PointLaser.SetPosition(0, PointLaser.transform.position);
						PointLaser.SetPosition(1, LaserPinPoint.transform.position);
					}

					// If the charge is more than 25, turn on the main laser and stop the charging
					if (ChargeUpTimer >= 25f)
					{
						MainLaserFired = true;
						ChargeUpTimer = 0;
						StartCharging = false;

					}
				}
			}

			// Fire our Main laser and engage countdown
			if (MainLaserFired == true)
			{
				// Forcing GoGunTower while the beam is on keeps the chosen tower raised or pushes
				// it back up for the whole firing window.
				GoGunTower = true;

				// Rotation is slowed to 0.1 degrees per frame while firing so the beam sweeps
				// slowly and the player can outrun it; 0.75 is restored when it stops.
				RotateSpeed = 0.1f;

				// If the laser is off
				if (MainLaser.enabled == false)
				{
					// Fire em up
					MainLaser.enabled = true;
					MainLaserAS.Play();
				}

				// For each on the the flower points
				foreach (LineRenderer PointLaser in PointLasers)
				{
					// If the lasers are off
					if (PointLaser.enabled == false)
					{
						// Turn em on
						PointLaser.enabled = true;
					}

					// Set the Position to the point and the point hit
					PointLaser.SetPosition(0, PointLaser.transform.position);
					PointLaser.SetPosition(1, LaserPinPoint.transform.position);
				}

				MainLaser.SetPosition(0, LaserPinPoint.transform.position);

				// Start our countdown for when it turns off
				MainLaserOnTimer += Time.deltaTime;

				RaycastHit MainLaserHit;
				// The sphere cast gives the beam a 20 unit radius of hit area, so near misses
				// still count. The cast reaches 25000 units while the drawn miss length is 20000.
				if (Physics.SphereCast(LaserPinPoint.transform.position, SphereCastRadius, LaserPinPoint.transform.forward, out MainLaserHit, 25000f))	
				{
					// If it hits the player, damage them
					if (MainLaserHit.transform == Player.transform)
					{
						// Damage the Player
						PlayerHealthControl.TakeLaserDamage(LaserDamage);

						LaserHit.transform.position = MainLaserHit.point;
						MainLaser.SetPosition(1, MainLaserHit.point);

						// Turn the laser on if it isn't in the scene yet
						if (!LaserHit.activeInHierarchy)
						{
							LaserHit.SetActive(true);
						}
					}
					else
					{
						if (LaserHit.activeInHierarchy)
						{
							LaserHit.SetActive(false);
						}

						// A miss is drawn as a fixed 20000 unit line along the beam's facing.
						MainLaser.SetPosition(1, MainLaser.transform.position + (MainLaser.transform.forward * 20000));
					}
				}
				else
				{
					if (LaserHit.activeInHierarchy)
					{
						LaserHit.SetActive(false);
					}

					MainLaser.SetPosition(1, MainLaser.transform.position + (MainLaser.transform.forward * 20000));
				}

				// Turn the laser off once the turn off time has elapsed
				if (MainLaserOnTimer >= MainLaserTurnOffTime)
				{
					// For each on the the flower points
					foreach (LineRenderer PointLaser in PointLasers)
					{
						// Turn em off
						PointLaser.enabled = false;
					}

					// Turn em off
					MainLaser.enabled = false;
					MainLaserAS.Stop();

					// Resetting here lets the next firing window run the full MainLaserTurnOffTime
					// again.
					MainLaserOnTimer = 0;

					// Spawn in some flying enemies
					if (LevelCounters.FlyingEnemyCounter < 2)
					{
						Vector3 SpawnPos = this.transform.position + (this.transform.forward * 2000);
						LevelControl.SpawnEnemies(0, 2, SpawnPos, true, true, true, null, string.Empty);
						LevelControl.SpawnEnemies(1, 1, SpawnPos, true, true, true, null, string.Empty);
					}

					// Start cheraging again and no get look pos
					StartCharging = true;
					GetPlayerPos = false;
					MainLaserFired = false;
				}
			}
			else
			{
				// Turn the Hit prefab off if it's on
				if (LaserHit.activeInHierarchy)
				{
					LaserHit.SetActive(false);
				}

				// Restores the normal turn rate after a firing window; this runs every frame the
				// beam is off.
				RotateSpeed = 0.75f;
			}

			// Do the gun tower logic
			if (StartGoTowerTimer)
			{
				GunTowerGoTimer += Time.deltaTime;
			}

			// If we hit the time, pick a random tower and move it up, then back down
			if (GunTowerGoTimer >= 1f && GunTowers.Count != 0)
			{
				// Removing from the list while iterating, so i is stepped back to avoid skipping
				// the element that slides into the gap.
				for (int i = 0; i < GunTowers.Count; i++)
				{
					if (!GunTowers[i].activeInHierarchy)
					{
						GunTowers.Remove(GunTowers[i]);
						i--;

                        // Add a couple seconds on to our planekiller laser turn off time to ensure we get at least one tower added
                        MainLaserTurnOffTime += 2;
					}
				}

				// Now that we've removed the inactive towers, pick our gun toewr to go up
				if (GunTowers.Count == 0) return;
				GunTowerNum = Random.Range(0, GunTowers.Count);

				ChosenGunTower = GunTowers[GunTowerNum];

				// Get the initial tower position
				GunTowerInitialPos = ChosenGunTower.transform.position;

				// Our gun tower and it's end position
				GunTowerEndPos = ChosenGunTower.transform.position + ChosenGunTower.transform.up * 5000f;

				// Start the tower moving up
				GoGunTower = true;
				StartGoTowerTimer = false;
				GunTowerGoTimer = 0;
			}

			// IF our gun tower go is true, push them up and down
			if (GoGunTower)
			{
				ChosenGunTower.transform.position = Vector3.MoveTowards(ChosenGunTower.transform.position, GunTowerEndPos,
					GunTowerMoveSpeed * Time.deltaTime);

				float GunPosEndDistance = Vector3.Distance(ChosenGunTower.transform.position, GunTowerEndPos);
				// Within 1 unit the tower snaps onto the target and then holds for 10 seconds
				// before GoGunTower drops and the return below takes over.
				if (GunPosEndDistance <= 1f)
				{
					ChosenGunTower.transform.position = GunTowerEndPos;

					// Hold it for a couple seconds
					HoldTowerTimer += Time.deltaTime;

					if (HoldTowerTimer >= 10f)
					{
						// Do the tower return sequence in the next if statement
						HoldTowerTimer = 0;

						GoGunTower = false;
					}
				}
			}

			// IF we've turned our tower off, return it to it's initial position
			if (GoGunTower == false && ChosenGunTower != null)
			{
				ChosenGunTower.transform.position = Vector3.MoveTowards(ChosenGunTower.transform.position, GunTowerInitialPos,
					GunTowerMoveSpeed * Time.deltaTime);

				float GunPosInitialPos = Vector3.Distance(ChosenGunTower.transform.position, GunTowerInitialPos);
				if (GunPosInitialPos <= 1f)
				{
					ChosenGunTower.transform.position = GunTowerInitialPos;

					// Reset our gun tower logic timer
					HoldTowerTimer += Time.deltaTime;

					// HoldTowerTimer is shared with the raised hold; it is zeroed before each use,
					// so the two timings don't leak into each other.
					if (HoldTowerTimer >= 0.1f)
					{
						HoldTowerTimer = 0;

						// Call off the away and start from here
						StartGoTowerTimer = true;
					}
				}
			}

		}
	}

	/// <summary>
	/// Any disable, not only death, runs the defeat block, so deactivating this object for other
	/// reasons also ends the fight.
	/// </summary>
	private void OnDisable()
	{
		// Call to our event that marks the boss as defeated
		ThisLevelFlowChart.ExecuteBlock(BossDefeatedBlockName);
		
	}

	public void PlanetKillerDeath()
	{
		// Mark the enemy as dead
		EnemyHealthControl.isDead = true;
	}

	public void StartPhaseThree()
	{
		// Start the Fight
		StartFight = true;
		StartCharging = true;

		// Start the impacter tower game in a couple of seconds so the player has time to get their bearings
		Invoke("DelayGunTowerGo", 5f);

		foreach (GameObject GunTower in GunTowers)
		{
			// Turn on the escort indicators
			GunTower.GetComponent<BossGunTowerController>().ScreenIndON();
		}
			
		OnScreenInd.enabled = true;
		OffScreenInd.enabled = true;
		TargetLeadInd.enabled = true;
	}

	void DelayGunTowerGo()
	{
		// Start the gun tower game
		StartGoTowerTimer = true;

		// Spawn in a couple of flying ships to help us out
		if (LevelCounters.FlyingEnemyCounter <= 2)
		{
			Vector3 SpawnPos = this.transform.position + (this.transform.forward * 2000);
			LevelControl.SpawnEnemies(0, 2, SpawnPos, true, true, true, null, string.Empty);
			LevelControl.SpawnEnemies(1, 1, SpawnPos, true, true, true, null, string.Empty);
		}
	}

}
