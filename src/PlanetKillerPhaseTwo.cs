using System.Linq;
using UnityEngine;
using Fungus;

/// <summary>
/// Second boss phase: the ship undocks by backing away, flies to its fighting spot, then roams
/// waypoints while spinning up and down in cycles. Each instance counts itself in a shared counter
/// so phase three starts when the last one is disabled.
/// </summary>
public class PlanetKillerPhaseTwo : MonoBehaviour
{
    Flowchart ThisLevelFlowChart;			// Our 'Flowchart'.
    public string PhaseThreeStartBlockName;	// The name of the execute block which starts the planetKillers phase three


    private FinalHorizonController LevelControl;	 // The main level controller

    GameObject Player;
    PlayerHealth PlayerHealthControl;
    
    private Rigidbody rb;
    public Transform FightingPos;
    public Transform UnDockPos;
    public GameObject ShipBody;
    private Collider col;

    public float UnDockPosDistance;
    public float FightingPosDistance;
    public float WayPointDistance;

    public bool StartUndock;
    public bool GoToFightPos;
    public bool StartFight;

    public float MoveSpeed;
    public float MaxMoveSpeed;
    public float RotateSpeed;
    public float SpinSpeed;
    public float MaxSpinSpeed;
    public GameObject[] WayPoints;
    public Transform CurrentWayPoint;
    float StopSpinTimer;
    public float StopSpinTime;
    float HoldPosTimer;
    public float HoldPosTime;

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

        OnScreenInd.enabled = false;
        OffScreenInd.enabled = false;
        TargetLeadInd.enabled = false;

        rb = GetComponent<Rigidbody>();
        col = ShipBody.GetComponent<MeshCollider>();

        CurrentWayPoint = WayPoints[Random.Range(0, WayPoints.Length)].transform;

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        LevelControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<FinalHorizonController>();

        // Set a counter for the phase two ships left alive
        LevelCounters.EpisodeFivePhaseTwoShipCounter += 1;

        HoldPosTimer = 0f;
        StopSpinTimer = 0f;
    }

    // Movement is updated on the physics step
    private void FixedUpdate()
    {
        // The ship undocks it's tow lines
        if (StartUndock == true)
        {
            // Get the distance from our undocking point
            UnDockPosDistance = Vector3.Distance(this.transform.position, UnDockPos.position);

            // Reverse away at MoveSpeed while the root turns to face away from the undock point.
            // The 10 unit threshold hands over to the fighting position leg.
            if (UnDockPosDistance >= 10f)
            {
                // Push us backwards a bit
                rb.velocity = -this.transform.forward * MoveSpeed;

                // Turn us to face away from the undock point
                Quaternion TargetRot = Quaternion.LookRotation(this.transform.position - UnDockPos.position);
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, TargetRot, RotateSpeed);
            }

            if (UnDockPosDistance < 10f)
            {
                StartUndock = false;

                GoToFightPos = true;
            }
        }

        // Goto our fighting position
        if (GoToFightPos == true)
        {
            // Get the distance from our fighting point
            FightingPosDistance = Vector3.Distance(this.transform.position, FightingPos.position);

            if (FightingPosDistance >= 10f)
            {
                // Push us forwards
                rb.velocity = this.transform.forward * MoveSpeed;

                // Turn us to face the fighting position
                Quaternion TargetRot = Quaternion.LookRotation(FightingPos.position - this.transform.position);
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, TargetRot, RotateSpeed);
            }

            if (FightingPosDistance < 10f)
            {
                GoToFightPos = false;
                StartFight = true;

                // Fixed cruise values for the fight phase replace the inspector speeds used for
                // the approach.
                MoveSpeed = 1000f;
                RotateSpeed = 1.5f;

                // MAke it so we can collide with obstacles
                col.enabled = true;
            }
        }

        // Chase our way point
        if (StartFight == true)
        {

            WayPointDistance = Vector3.Distance(this.transform.position, CurrentWayPoint.position);

            if (WayPointDistance < 100)
            {
                CurrentWayPoint = WayPoints[Random.Range(0, WayPoints.Length)].transform;
            }

            // Push us forwards
            rb.velocity = this.transform.forward * MoveSpeed;

            // Turn us to face our way point
            Quaternion TargetRot = Quaternion.LookRotation(CurrentWayPoint.position - this.transform.position);
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, TargetRot, RotateSpeed);
        }
    }

    void Update()
    {
        // Check that we are don tgetting our fighting position
        if (StartFight == true)
        {
            // StartFight our spin timer
            StopSpinTimer += Time.deltaTime;

            // Spin-up: move speed ramps 50 units per second toward MaxMoveSpeed while the spin
            // eases toward MaxSpinSpeed; after StopSpinTime both wind down toward zero.
            if (StopSpinTimer < StopSpinTime)
            {
                // StartFight our spin towards max speed
                MoveSpeed = Mathf.MoveTowards(MoveSpeed, MaxMoveSpeed, 50f * Time.deltaTime);
                SpinSpeed = Mathf.Lerp(SpinSpeed, MaxSpinSpeed, Time.deltaTime * 5f);
            }

            if (StopSpinTimer >= StopSpinTime)
            {
                // Slow down our spint and start our StartFight down timer
                SpinSpeed = Mathf.Lerp(SpinSpeed, 0f, Time.deltaTime * 5f);
                MoveSpeed = Mathf.MoveTowards(MoveSpeed, 0f, 50f * Time.deltaTime);

                HoldPosTimer += Time.deltaTime;

                if (HoldPosTimer >= HoldPosTime)
                {
                    // Spawn in some defence ships to help the player if they need it
                    if (LevelCounters.FlyingEnemyCounter == 0)
                    {
                        int ShipCount =  LevelCounters.EpisodeFivePhaseTwoShipCounter;
                        LevelControl.SpawnEnemies(0, ShipCount, FightingPos.position + FightingPos.forward * 1500f, true, true, true, null, string.Empty);
                        LevelControl.SpawnEnemies(1, 1, FightingPos.position + FightingPos.forward * 1500f, true, true, true, null, string.Empty);
                    }

                    // Reset our timers
                    StopSpinTimer = 0;
                    HoldPosTimer = 0;
                }
            }

            // Only the child body spins; the root's heading, which sets the velocity direction, is
            // unaffected.
            ShipBody.transform.Rotate(0f, SpinSpeed * Time.deltaTime, 0f);
        }
	}

	private void OnDisable()
	{
        // Reduce our counter
        LevelCounters.EpisodeFivePhaseTwoShipCounter -= 1;

        // Once all the ships are dead, call to our event that starts planetKillers phase three
        if (LevelCounters.EpisodeFivePhaseTwoShipCounter == 0)
        {
            ThisLevelFlowChart.ExecuteBlock(PhaseThreeStartBlockName);
        }

        
    }

    public void StartPhaseTwo()
    {
        // Turn on the camera indicators
        OnScreenInd.enabled = true;
        OffScreenInd.enabled = true;
        TargetLeadInd.enabled = true;

        // Get the ship to undock from it's tow cables
        StartUndock = true;
    }
    
}
