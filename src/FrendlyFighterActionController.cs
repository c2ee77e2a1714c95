/*
 * Steers a friendly fighter's AI by setting a Destination each frame, either an enemy to chase or
 * a patrol waypoint, and passes the chosen target to the FriendlyFighterWeaponController on the
 * same object. OnEnable caches the sibling move, health and weapon components and builds
 * waypoints, unless an enabled ShipWarpInFromDistance is present; in that case
 * WaypointsAfterWarpIn does the same setup. Update refreshes distances and, while the health
 * controller reports the ship alive, runs ChooseTarget. ChooseTarget drops stale targets, searches
 * the scene through FindSceneEnemies, then calls TrackTarget or PatrolAndProtect. OnDisable clears
 * waypoints and the target, so a pooled ship starts fresh when it is enabled again.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

public class FrendlyFighterActionController : MonoBehaviour
{
    /// <summary>
    /// Point the ship is steered towards. TrackTarget and PatrolAndProtect set it, and
    /// PatrolAndProtect and Protect read it back to measure DestinationDistance.
    /// </summary>
    public Vector3 Destination;
    private GameObject Player;
    public float PlayerDistance;
    public GameObject Target;
    public float TargetDistance;
    public GameObject TrackingThis;
    private Vector3 ProtectPosition;
    private Vector3 ProtectPosOffset;
    private float ProtectTimer;
    public float MaxProtectTime = 10.0f;
    /// <summary>
    /// Seconds spent on the current overshoot pass. TrackTarget resets it when the pass ends.
    /// </summary>
    private float OverShootTimer;
    /// <summary>
    /// Copied from AIOverShootTimerLimit at the start of every TrackTarget call.
    /// </summary>
    private float OverShootTimerLimit;
    public float PlayerOverShootTimerLimit;
    public float AIOverShootTimerLimit;
    public bool OverShootTarget;
    public float DestinationDistance;
    public string CurrentAction;
    public List<GameObject> WayPoints = new List<GameObject>();
    /// <summary>
    /// Patrol positions that PatrolAndProtect actually uses, filled either from scene waypoint
    /// objects or from generated points.
    /// </summary>
    public List<Vector3> WayPointVector3 = new List<Vector3>();
    public bool CreateOwnWayPoints;
    private bool AddRandomPointAroundPlayer;
    private Vector3 RandomPointAroundPlayer;
    public List<GameObject> Enemies = new List<GameObject>();
    public bool DebugMode;
    public bool TargetCaptialShips;
    public int NumWayPointsToCreate = 6;
    /// <summary>
    /// When true, PatrolAndProtect picks a fresh random waypoint on its next call. It is set again
    /// when the ship arrives.
    /// </summary>
    private bool GetNewPatrolPoint = true;
    private TerranScoutMoveController MoveControl;
    private FriendlyFighterHealthController HealthControl;
    private FriendlyFighterWeaponController WeaponControl;
    /// <summary>
    /// Scratch distance shared by the nearest-enemy and farthest-enemy loops in FindSceneEnemies.
    /// </summary>
    private float Distance;
    private Vector3 NewWayPoint;


    void OnEnable()
    {
        if (MoveControl == null)
        {
            MoveControl = GetComponent<TerranScoutMoveController>();
        }

        if (HealthControl == null)
        {
            HealthControl = GetComponent<FriendlyFighterHealthController>();
        }

        if (WeaponControl == null)
        {
            WeaponControl = GetComponent<FriendlyFighterWeaponController>();
        }

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        // An enabled ShipWarpInFromDistance defers waypoint setup to WaypointsAfterWarpIn.
        // Generated points are centred on wherever the ship is when setup runs.
        if (GetComponent<ShipWarpInFromDistance>() == null || GetComponent<ShipWarpInFromDistance>().enabled == false)
        {
            // Scene waypoints are used only when the ship isn't set to create its own and has none
            // yet. Otherwise a fresh set of generated points replaces any existing ones.
            if (!CreateOwnWayPoints && WayPoints.Count == 0)
            {
                GetSceneEnemyWayPoints();
            }
            else
            {
                CreateAndSaveWayPoints(NumWayPointsToCreate);
            }
        }
        OverShootTarget = false;
        OverShootTimer = 0;
        ProtectTimer = 0;

        AddRandomPointAroundPlayer = false;

        GetNewPatrolPoint = true;

        // Integer Random.Range excludes the upper bound, so randomX1 lies in -100..-76 and
        // randomX2 in 75..99. The x and y offsets are then drawn between those two values.
        float randomX1 = Random.Range(-100, -75);
        float randomX2 = Random.Range(75, 100);

        ProtectPosOffset = new Vector3(Random.Range(randomX1, randomX2), Random.Range(randomX1, randomX2), Random.Range(-10, 10));

        // A target assigned before enabling is passed to the weapon controller together with its
        // Rigidbody.
        if (Target)
        {
            TargetDistance = Vector3.Distance(transform.position, Target.transform.position);
            if (WeaponControl.Target != Target)
            {
                WeaponControl.Target = Target;
                if (WeaponControl.TrackTargetRb != Target.GetComponent<Rigidbody>())
                {
                    WeaponControl.TrackTargetRb = Target.GetComponent<Rigidbody>();
                }
            }
        }
    }

    void Update()
    {
        // Player is looked up in OnEnable, so an object tagged Player must exist in the scene for
        // this to run.
        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);

        if (Target)
        {
            TargetDistance = Vector3.Distance(transform.position, Target.transform.position);

            // Keeps the weapon controller aimed at whatever Target holds, including a target
            // assigned from outside this class. The Rigidbody isn't refreshed here.
            if (WeaponControl.Target != Target)
            {
                WeaponControl.Target = Target;
            }
        }
        
        // Dead ships stop choosing targets and patrolling, so Destination keeps its last value.
        if (HealthControl.isDead == false)
        {
            ChooseTarget();
        }
    }

    // Helper function to see what all the enemies are
    public void FindSceneEnemies()
    {
        // Enemies is rebuilt on every search from active objects tagged Enemy that carry an
        // EnemyHealthController.
        Enemies.Clear();
        foreach (GameObject Enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            if (Enemy.activeInHierarchy)
            {
                if (Enemy.GetComponent<EnemyHealthController>())
                {
                    EnemyHealthController EnemyHealthContorlLevel = Enemy.GetComponent<EnemyHealthController>();
                    // With TargetCaptialShips set, the two opposite checks together add every
                    // enemy of any class. Without it, capital ships are left out.
                    if (TargetCaptialShips)
                    {
                        if (EnemyHealthContorlLevel.EnemyType == EnemyHealthController.EnemyClass.CapitalShip)
                        {
                            Enemies.Add(Enemy);
                        }
                        if (EnemyHealthContorlLevel.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                        {
                            Enemies.Add(Enemy);
                        }
                    }
                    else
                    {
                        if (EnemyHealthContorlLevel.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                        {
                            Enemies.Add(Enemy);
                        }
                    }
                }
            }
        }

        // A new target is chosen only when none is held. Ordinary ships take the nearest enemy:
        // enemies at 300 and 120 units give the one at 120.
        if (Target == null)
        {
            if (HealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
            { 
                if (Enemies.Count != 0)
                {
                    TargetDistance = Mathf.Infinity;
                    for (int x = 0; x < Enemies.Count; x++)
                    {
                        Distance = Vector3.Distance(transform.position, Enemies[x].transform.position);
                        if (Distance < TargetDistance)
                        {
                            TargetDistance = Distance;
                            Target = Enemies[x];
                        }
                    }
                }
            }
            else
            {
                // Capital ships instead take the farthest enemy. The search starts from 0, so any
                // enemy beats the initial value.
                if (HealthControl.TerranType == FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                {
                    if (Enemies.Count != 0)
                    {
                        TargetDistance = 0;
                        for (int x = 0; x < Enemies.Count; x++)
                        {
                            Distance = Vector3.Distance(transform.position, Enemies[x].transform.position);
                            if (Distance > TargetDistance)
                            {
                                TargetDistance = Distance;
                                Target = Enemies[x];
                            }
                        }
                    }
                }
            }
        }

        // The weapon controller ends up mirroring Target, and is cleared to null when the search
        // found nothing.
        if (Target != null)
        {
            if (WeaponControl.Target != Target)
            {
                WeaponControl.Target = Target;
                if (WeaponControl.TrackTargetRb != Target.GetComponent<Rigidbody>())
                {
                    WeaponControl.TrackTargetRb = Target.GetComponent<Rigidbody>();
                }
            }
        }
        else
        {
            WeaponControl.Target = null;
        }
    }

    public void ChooseTarget()
    {
        // A capital ship drops any target within 500 units, so the search below chooses again
        // using its farthest-enemy rule.
        if ((HealthControl.TerranType == FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip) && (Target) && (TargetDistance <= 500f))
        {
            Target = null;
        }

        if (Target != null)
        {
            // Deactivated objects count as gone, so pooled enemies that were switched off are
            // dropped.
            if (!Target.activeInHierarchy)
            {
                Target = null;
            }
        }
        

        if (Target == null)
        {
            FindSceneEnemies();
        }

        if (Target)
        {
            TrackTarget(Target);
        }
        else
        {
            // With no target the ship patrols, but not while the move controller reports it is in
            // warp.
            if ((MoveControl != null) && (MoveControl.InWarp == false))
            {
                PatrolAndProtect();
            }
        }        
    }

    public void CreateAndSaveWayPoints(int NumWayPointsToCreate)
    {
        // The parameter shadows the field of the same name. Both lists are emptied first, so scene
        // waypoint objects are discarded in favour of generated points.
        if (WayPoints.Count > 0)
        {
            WayPoints.Clear();
        }

        if (WayPointVector3.Count > 0)
        {
            WayPointVector3.Clear();
        }

        // With zero requested, both lists stay empty and PatrolAndProtect then returns early.
        if (NumWayPointsToCreate != 0)
        {
            for (int i = 0; i < NumWayPointsToCreate; i++)
            {
                // Each point lies on a sphere of radius 750 around the ship's position at the
                // moment of the call.
                NewWayPoint = transform.position + Random.onUnitSphere * 750;
                WayPointVector3.Add(NewWayPoint);
            }
        }

    }

    /// <summary>
    /// Performs the same waypoint setup as OnEnable, for ships whose ShipWarpInFromDistance
    /// component deferred it.
    /// </summary>
    public void WaypointsAfterWarpIn()
    {
        if (!CreateOwnWayPoints && WayPoints.Count == 0)
        {
            GetSceneEnemyWayPoints();
        }
        else
        {
            CreateAndSaveWayPoints(NumWayPointsToCreate);
        }
    }

    // Helper function for getting all of the WayPoint locations in the scene
    public void GetSceneEnemyWayPoints()
    {
        // Appends without clearing. The calls in this class happen only when WayPoints is empty,
        // and OnDisable empties both lists between uses.
        foreach (GameObject Point in GameObject.FindGameObjectsWithTag("FriendlyFighterWayPoints"))
        {
            WayPoints.Add(Point);
        }
        for (int i = 0; i < WayPoints.Count; i++)
        {
            WayPointVector3.Add(WayPoints[i].transform.position);
        }

        if (DebugMode)
        {
            if (WayPoints.Count == 0)
            {
                Debug.Log("Didnt find any Waypoints in EnemyScout");
            }
            if (WayPointVector3.Count == 0)
            {
                Debug.Log("No WayPointVector3 to go to in EnemyScout");
            }
        }
    }

    void OnDisable()
    {
        // Cleared so the next OnEnable rebuilds waypoints for the ship's new position and searches
        // for a new target.
        WayPoints.Clear();
        WayPointVector3.Clear();
        Target = null;

    }

    public void TrackTarget(GameObject Target)
    {

        // The parameter shadows the Target field, while the distance checks below read the
        // TargetDistance field computed in Update.
        if (TrackingThis != Target)
        {
            TrackingThis = Target;
        }

        if (OverShootTimerLimit != AIOverShootTimerLimit)
        {
            OverShootTimerLimit = AIOverShootTimerLimit;
        }

        // Beyond 200 units the ship heads straight at the target, unless an overshoot pass is
        // under way.
        if (TargetDistance > 200)
        {
            if (!OverShootTarget)
            {
                {
                    Destination = (Target.transform.position);
                }
            }
        }

        // Within 200 units the ship picks one point 500 units behind the target's facing, jittered
        // by up to 50, and holds it for the overshoot pass. A target at the origin facing +z gives
        // a point near (0, 0, -500). At exactly 200 units neither branch changes Destination.
        if (TargetDistance < 200)
        {
            if (!OverShootTarget)
            {
                int tempX = Random.Range(-50, 50);
                int tempY = Random.Range(-50, 50);
                Vector3 ToPlayer = new Vector3(tempX, tempY, -10000);

                Vector3 newPos = Target.transform.position;
                newPos -= (Target.transform.forward * 500);

                {
                    Destination = (newPos + Random.insideUnitSphere * 50);
                }
                OverShootTarget = true;
            }
        }

        // Once the pass has lasted OverShootTimerLimit seconds, the ship turns back toward the
        // target. The next pass length is drawn from 1.5 to 4 seconds.
        if (OverShootTarget == true)
        {
            OverShootTimer += Time.deltaTime;

            if (OverShootTimer >= OverShootTimerLimit)
            {
                AddRandomPointAroundPlayer = false;
                {
                    Destination = (Target.transform.position);
                }
                OverShootTimer = 0;
                AIOverShootTimerLimit = Random.Range(1.5f, 4f);
                OverShootTarget = false;
            }
        }

    }

    public void PatrolAndProtect()
    {
        if (TrackingThis != null)
        {
            TrackingThis = null;
        }

        // Waypoints are picked at random, so consecutive picks may repeat. An empty list is first
        // regenerated around the ship's current position.
        if (GetNewPatrolPoint && NumWayPointsToCreate != 0)
        {
            if (WayPointVector3.Count == 0)
            {
                CreateAndSaveWayPoints(NumWayPointsToCreate);
            }
            Destination = WayPointVector3[Random.Range(0, WayPointVector3.Count)];
            GetNewPatrolPoint = false;
        }
        else if (NumWayPointsToCreate == 0)
        {
            return;
        }

        DestinationDistance = Vector3.Distance(transform.position, Destination);

        // Arriving within 10 units requests a new waypoint on the next call.
        if (DestinationDistance <= 10)
        {
            GetNewPatrolPoint = true;
        }
    }

    public void Protect()
    {
        // Eases FlySpeed toward 0 within 20 units of Destination and toward MaxFlySpeed otherwise.
        // The Lerp factor of deltaTime × 5 closes about 8% of the remaining gap per frame at 60
        // fps.
        if (TrackingThis != null)
        {
            TrackingThis = null;
        }

        DestinationDistance = Vector3.Distance(transform.position, Destination);

        if (DestinationDistance <= 20f) //Around points distance
        {
            if (MoveControl != null)
            {
                MoveControl.FlySpeed = Mathf.Lerp(MoveControl.FlySpeed, 0, Time.deltaTime * 5);
            }
        }
        else
        {
            if (MoveControl != null)
            {
                MoveControl.FlySpeed = Mathf.Lerp(MoveControl.FlySpeed, MoveControl.MaxFlySpeed, Time.deltaTime * 5);
            }
        }
    }
}
