/*
 * Picks where an enemy ship flies and leaves the result in the public Destination field. Update
 * refreshes the distance to the player and calls ChooseTarget for a living ship; a ship without a
 * scout controller must also be a capital ship. ChooseTarget weighs HuntPlayer, AITarget,
 * TargetOtherFighters and ProtectTarget, then calls TrackTarget, Protect or PatrolAndProtect.
 * FindSceneEnemies rebuilds the Enemies list, fills an empty AITarget and hands the target's
 * health component to EnemyWeaponController; RestartTargetingOtherFighters repeats it every five
 * seconds. Other instances read EnemyIsTrackingThis, so a ship drops the player from its
 * candidates once another ship already tracks it.
 */
using System.Collections.Generic;
using UnityEngine;


public class ActionController : MonoBehaviour
{
    /// <summary>
    /// May be null; then Update only runs ChooseTarget for capital ships, and Protect skips its
    /// speed changes.
    /// </summary>
    EnemyScoutController EnemyMoveControl;
    EnemyHealthController EnemyHealthControl;
    EnemyWeaponController EnemyWeaponControl;
    GameObject Player;
    PlayerHealth PlayerHealthControl;
    /// <summary>
    /// Refreshed at the start of each Update, before ChooseTarget compares it with EnemyShotRange
    /// and AITargetDistance.
    /// </summary>
    [HideInInspector]
    public float PlayerDistance;

    /// <summary>
    /// Set in the Inspector or filled by FindSceneEnemies and the random pick in ChooseTarget;
    /// OnDisable clears it.
    /// </summary>
    [Header("Set ally target")]
    public GameObject AITarget;
    Rigidbody AITargetRb;

    /// <summary>
    /// While set, ChooseTarget holds the ship near this object unless a fighter can reach a living
    /// player; once it goes inactive, HuntPlayer is switched on.
    /// </summary>
    [Header("Set Protected Target")]
    public GameObject ProtectTarget;
    EnemyHealthController ProtectTargetHealth;
    public float MaxProtectTime = 10;
    float ProtectTimer;
    [HideInInspector]
    public float ProtectTargetDistance;
    /// <summary>
    /// Only updated in ChooseTarget while AITarget is active, and used by TrackTarget's 250-unit
    /// overshoot check.
    /// </summary>
    [HideInInspector]
    public float AITargetDistance;

    /// <summary>
    /// Written by TrackTarget and cleared by PatrolAndProtect and Protect; FindSceneEnemies on
    /// other instances reads it to see whether the player is already taken.
    /// </summary>
    public GameObject EnemyIsTrackingThis;
    Vector3 ProtectPosition;
    /// <summary>
    /// A random point on a 300-unit sphere, drawn on each enable, so ships guarding the same
    /// ProtectTarget sit at different spots around it.
    /// </summary>
    Vector3 ProtectPosOffset;
    
    /// <summary>
    /// Seconds spent flying past the target; TrackTarget compares it with OverShootTimerLimit,
    /// which it copies from the player or AI limit depending on the target.
    /// </summary>
    float OverShootTimer;
    float OverShootTimerLimit;
    public float PlayerOverShootTimerLimit;
    public float AIOverShootTimerLimit;
    /// <summary>
    /// True while Destination is a point beyond the target; TrackTarget then leaves Destination
    /// alone until the timer runs out.
    /// </summary>
    public bool OverShootTarget;

    /// <summary>
    /// TrackTarget and PatrolAndProtect write this point; Protect measures the distance to it.
    /// </summary>
    public Vector3 Destination;
    public float DestinationDistance;

    [Header("Attack ships inside select box?")]
    public bool CreateOwnWayPoints;
    public List<GameObject> WayPoints = new List<GameObject>();
    /// <summary>
    /// PatrolAndProtect only draws from this list; WayPoints just feeds it when scene waypoints are
    /// used.
    /// </summary>
    public List<Vector3> WayPointVector3 = new List<Vector3>();
    /// <summary>
    /// Zero turns patrolling off: PatrolAndProtect then returns without touching Destination.
    /// </summary>
    public int NumWayPointsToCreate = 6;
    /// <summary>
    /// Set once the ship is within 10 units of its patrol point, so the next PatrolAndProtect call
    /// picks a new one.
    /// </summary>
    bool GetNewPatrolPoint = true;
    bool AddRandomPointAroundPlayer;
    Vector3 RandomPointAroundPlayer;

    [Header("Attack Player?")] //if false, Player goes after AITarget        
    public bool HuntPlayer;
    public bool DebugMode;
    public bool TargetOtherFighters; //if true, looks for enemies that have been flagged to target this one
    public List<GameObject> Enemies = new List<GameObject>();
    /// <summary>
    /// Taken from EnemyWeaponController on the first enable, or 750 when there is none.
    /// </summary>
    public float EnemyShotRange;
    public bool TargetCapitalShips;
    /// <summary>
    /// Counts ships with TargetCapitalShips set during one FindSceneEnemies call and is reset to
    /// zero at its end.
    /// </summary>
    float NumEnemiesTargetingCapShip;
    float TargetDistance;
    float Distance;

    void OnEnable()
    {

        // Components are fetched only when not cached yet, so re-enabling the object reuses them.
        if (EnemyMoveControl == null)
        {
            EnemyMoveControl = GetComponent<EnemyScoutController>();
        }

        if (EnemyHealthControl == null)
        {
            EnemyHealthControl = GetComponent<EnemyHealthController>();
        }

        if (EnemyWeaponControl == null)
        {
            EnemyWeaponControl = GetComponent<EnemyWeaponController>();
            // This sits inside the null check, so EnemyShotRange is read from the weapon
            // controller only on the first enable.
            if (EnemyWeaponControl)
            {
                EnemyShotRange = EnemyWeaponControl.EnemyShotRange;
            }

            else
            {
                EnemyShotRange = 750;
            }
        }

        if (ProtectTarget)
        {
            ProtectTargetHealth = ProtectTarget.GetComponent<EnemyHealthController>();
        }

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        }

        // Ships with EnemyShipWarpInFromDistance skip waypoint setup here and get it through
        // WaypointsAfterWarpIn.
        if (!GetComponent<EnemyShipWarpInFromDistance>())
        {
            // Scene waypoints are used only when CreateOwnWayPoints is off and no GameObject
            // waypoints exist; every other case, including preset WayPoints, goes to
            // CreateAndSaveWayPoints, which clears both lists and fills random points.
            if (CreateOwnWayPoints == false && WayPoints.Count == 0)
            {
                GetSceneEnemyWayPoints();
            }

            else
            {
                CreateAndSaveWayPoints(NumWayPointsToCreate);
            }
        }
        // Gives the weapon controller the health component of a preset target; the checks run in
        // order, so an EscortTargetHealthController, checked last, wins and clears the other two.
        if (AITarget != null && EnemyWeaponControl)
        {
            AITargetRb = AITarget.GetComponent<Rigidbody>();
            if (AITarget.GetComponent<FriendlyFighterHealthController>())
            {
                EnemyWeaponControl.FriendlyFighterHealthControl = AITarget.GetComponent<FriendlyFighterHealthController>();
                EnemyWeaponControl.AITargetHealthControl = null;
                EnemyWeaponControl.EscortTargetHealthControl = null;
            }

            if (AITarget.GetComponent<AITargetHealthController>())
            {
                EnemyWeaponControl.AITargetHealthControl = AITarget.GetComponent<AITargetHealthController>();
                EnemyWeaponControl.EscortTargetHealthControl = null; 
                EnemyWeaponControl.FriendlyFighterHealthControl = null;
            }

            if (AITarget.GetComponent<AITargetHealthController>())
            {
                EnemyWeaponControl.AITargetHealthControl = AITarget.GetComponent<AITargetHealthController>();
            }

            if (AITarget.GetComponent<EscortTargetHealthController>())
            {
                EnemyWeaponControl.EscortTargetHealthControl = AITarget.GetComponent<EscortTargetHealthController>();
                EnemyWeaponControl.FriendlyFighterHealthControl = null;
                EnemyWeaponControl.AITargetHealthControl = null;
            }
        }

        // OnDisable leaves these values as they were, so they are reset here and each enable
        // starts fresh.
        OverShootTarget = false;
        OverShootTimer = 0;
        ProtectTimer = 0;
        AddRandomPointAroundPlayer = false;
        GetNewPatrolPoint = true;

        int x = Random.Range(-100, -75);
        int y = Random.Range(75, 100);
        ProtectPosOffset = Random.onUnitSphere * 300;

    }

    /// <summary>
    /// Applies the waypoint rule that OnEnable skips for ships with EnemyShipWarpInFromDistance.
    /// </summary>
    public void WaypointsAfterWarpIn()
    {
        if (CreateOwnWayPoints == false && WayPoints.Count == 0)
        {
            GetSceneEnemyWayPoints();
        }

        else
        {
            CreateAndSaveWayPoints(NumWayPointsToCreate);
        }
    }

    void Update()
    {
        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);
        if (ProtectTarget)
        {
            ProtectTargetDistance = Vector3.Distance(transform.position, ProtectTarget.transform.position);
        }


        // A ship with a scout controller only picks targets while alive and not reporting an
        // obstacle hit; without one, only living capital ships run ChooseTarget.
        if(EnemyMoveControl != null)
        {
            if (!EnemyMoveControl.ObstacleHit && !EnemyHealthControl.isDead)
            {
                ChooseTarget();
            }
        }

        else
        {
            if (EnemyHealthControl.EnemyType == EnemyHealthController.EnemyClass.CapitalShip)
            {
                if (!EnemyHealthControl.isDead)
                {
                    ChooseTarget();
                }
            }
        }

    }



    //called from ChooseTarget
    public void FindSceneEnemies()
    {
        // The list is rebuilt from scratch on every call, so entries from earlier calls do not
        // survive.
        Enemies.Clear();
        GameObject[] FFArray = GameObject.FindGameObjectsWithTag("FriendlyFighter");
        foreach (GameObject FF in FFArray)
        {
            //if not activeinhierarchy, it's been destroyed or deactivated. no need to maintain reference
            if (FF.activeInHierarchy)
            {
                if (FF.GetComponent<FriendlyFighterHealthController>())
                {
                    FriendlyFighterHealthController FFHealthControl = FF.GetComponent<FriendlyFighterHealthController>();

                    // With TargetCapitalShips on, friendly capital ships and other friendlies are
                    // both added; with it off, capital ships are left out.
                    if(TargetCapitalShips == true)
                    {
                        if(FFHealthControl.TerranType == FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                        {
                            Enemies.Add(FF);
                        }
                        
                        if(FFHealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                        {
                            Enemies.Add(FF);
                        }
                    }
                    
                    else if(FFHealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                    {
                        Enemies.Add(FF);
                    }                        
                    
                }
            }
        }

        // Capital ships never add the player and never run the capital-ship quota below.
        if(EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
        {
            // Caps how many ships go after capital ships: counting Enemy-tagged ships with the
            // flag set, this ship clears its own flag once the count reaches 10 and falls through
            // to the player block. With 12 flagged ships, for example, the loop stops at the
            // tenth.
            if(TargetCapitalShips == true)
            {
                //find capital ships
                GameObject[] EnemyArray = GameObject.FindGameObjectsWithTag("Enemy");
                for (int i = 0; i < EnemyArray.Length; i++)
                {
                    if (EnemyArray[i].GetComponent<ActionController>())
                    {
                        ActionController EnemyActionControl = EnemyArray[i].GetComponent<ActionController>();

                        if (EnemyActionControl.TargetCapitalShips == true)
                        {
                            NumEnemiesTargetingCapShip++;
                            if (NumEnemiesTargetingCapShip >= 10)
                            {
                                TargetCapitalShips = false;
                                break;
                            }

                            else
                            {
                                TargetCapitalShips = true;
                            }
                        }    
                    }
                    
                }
            }

            // The player is added as a candidate and removed again if any Enemy-tagged ship
            // already tracks it; when this ship is the one tracking, PatrolAndProtect clears
            // EnemyIsTrackingThis and the player is released.
            if(TargetCapitalShips == false)
            {
                //find player as last option
                Enemies.Add(Player);

                //if another enemy is tracking player, swap player for AITarget for this enemy
                GameObject[] EnemyArray = GameObject.FindGameObjectsWithTag("Enemy");
                for (int i = 0; i < EnemyArray.Length; i++)
                {
                    if (EnemyArray[i].GetComponent<ActionController>())
                    {
                        ActionController EnemyActionControl = EnemyArray[i].GetComponent<ActionController>();

                        if (EnemyActionControl.EnemyIsTrackingThis == Player)
                        {
                            Enemies.Remove(Player);

                            if (EnemyIsTrackingThis == Player)
                            {
                                PatrolAndProtect();
                            }

                            break;
                        }
                    }
                }
            }
        }




        //whenever we create this enemy, pre-set the targeted ship
        if (AITarget == null)
        {
            // Fighters take the nearest candidate: TargetDistance starts at infinity, so with
            // distances 400, 120 and 900 the first pass takes 400 and the second takes 120.
            if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
            {
                if (Enemies.Count != 0)
                {
                    TargetDistance = Mathf.Infinity;

                    for (int i = 0; i < Enemies.Count; i++)
                    {
                        Distance = Vector3.Distance(transform.position, Enemies[i].transform.position);

                        if (Distance < TargetDistance)
                        {
                            TargetDistance = Distance;
                            AITarget = Enemies[i];

                        }
                    }
                }
            }

            // Capital ships take the farthest candidate: starting from zero, distances 400, 120
            // and 900 end on 900.
            if(EnemyHealthControl.EnemyType == EnemyHealthController.EnemyClass.CapitalShip)
            {
                if (Enemies.Count != 0)
                {
                    TargetDistance = 0;

                    for (int i = 0; i < Enemies.Count; i++)
                    {
                        Distance = Vector3.Distance(transform.position, Enemies[i].transform.position);

                        if (Distance > TargetDistance)
                        {
                            TargetDistance = Distance;
                            AITarget = Enemies[i];

                        }
                    }
                }
            }


        }       
                
        // Same health hand-off as in OnEnable, now for the target just picked; AITargetRb is
        // refreshed as well.
        if (AITarget != null && EnemyWeaponControl)
        {
            AITargetRb = AITarget.GetComponent<Rigidbody>();
            if (AITarget.GetComponent<FriendlyFighterHealthController>())
            {
                EnemyWeaponControl.FriendlyFighterHealthControl = AITarget.GetComponent<FriendlyFighterHealthController>();
                EnemyWeaponControl.AITargetHealthControl = null;
                EnemyWeaponControl.EscortTargetHealthControl = null;
            }

            if (AITarget.GetComponent<AITargetHealthController>())
            {
                EnemyWeaponControl.AITargetHealthControl = AITarget.GetComponent<AITargetHealthController>();
                EnemyWeaponControl.EscortTargetHealthControl = null;
                EnemyWeaponControl.FriendlyFighterHealthControl = null;
            }

            if (AITarget.GetComponent<AITargetHealthController>())
            {
                EnemyWeaponControl.AITargetHealthControl = AITarget.GetComponent<AITargetHealthController>();
            }

            if (AITarget.GetComponent<EscortTargetHealthController>())
            {
                EnemyWeaponControl.EscortTargetHealthControl = AITarget.GetComponent<EscortTargetHealthController>();
                EnemyWeaponControl.FriendlyFighterHealthControl = null;
                EnemyWeaponControl.AITargetHealthControl = null;
            }
        }

        // Reset here, after the quota loop, so the count starts from zero on the next call.
        NumEnemiesTargetingCapShip = 0;
    }

    //called only from update
    public void ChooseTarget()
    {
        // Without HuntPlayer, the AITarget, TargetOtherFighters and ProtectTarget blocks below run
        // in that order, and several can run in one frame; each may overwrite Destination.
        if(HuntPlayer == false)
        {


            if (AITarget && AITarget.activeInHierarchy)
            {
                AITargetDistance = Vector3.Distance(transform.position, AITarget.transform.position);
                if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                {

                    if (TargetOtherFighters == false)
                    {
                        //target player if within shooting range, over AI
                        if (PlayerDistance <= AITargetDistance && AITargetDistance < EnemyShotRange)
                        {
                            if (!PlayerHealthControl.isDead)
                            {
                                TrackTarget(Player);
                            }

                            else
                            {
                                PatrolAndProtect();
                            }
                        }

                    }

                    if (TargetOtherFighters == true)
                    {
                        // With TargetOtherFighters on, an AI target in range is chased directly.
                        if (AITargetDistance < EnemyShotRange)
                        {
                            if (!PlayerHealthControl.isDead)
                            {
                                TrackTarget(AITarget);
                            }

                            else
                            {
                                PatrolAndProtect();
                            }
                        }

                    }

                    // Covers the remaining cases, a player farther than the AI target or an AI
                    // target out of range; the weapon controller is then pointed at the AI target
                    // and its Rigidbody.
                    if (PlayerDistance > AITargetDistance || AITargetDistance > EnemyShotRange)
                    {
                        TrackTarget(AITarget);

                        if (EnemyWeaponControl)
                        {
                            if (EnemyWeaponControl.AITarget != AITarget)
                            {
                                EnemyWeaponControl.AITarget = AITarget;
                            }

                            if (EnemyWeaponControl.TrackTargetRb != AITargetRb)
                            {
                                EnemyWeaponControl.TrackTargetRb = AITargetRb;
                            }
                        }


                    }
                }

                //target capital ship, unless the player attacks
                if (EnemyHealthControl.EnemyType == EnemyHealthController.EnemyClass.CapitalShip)
                {
                    // Capital ships always follow their AI target and keep the weapon controller
                    // aimed at it.
                    TrackTarget(AITarget);

                    if (EnemyWeaponControl)
                    {
                        if (EnemyWeaponControl.AITarget != AITarget)
                        {
                            EnemyWeaponControl.AITarget = AITarget;
                        }

                        if (EnemyWeaponControl.TrackTargetRb != AITargetRb)
                        {
                            EnemyWeaponControl.TrackTargetRb = AITargetRb;
                        }
                    }
                }

            }


            //look for new target to follow
            if (TargetOtherFighters == true)
            {
                // A missing or deactivated target is replaced by a random surviving entry of
                // Enemies.
                if (AITarget == null || !AITarget.activeInHierarchy)
                {
                    AITarget = null;

                    //first remove unactive enemies
                    for (int i = Enemies.Count - 1; i >= 0; i--)
                    {
                        if (!Enemies[i].activeInHierarchy)
                        {
                            Enemies.Remove(Enemies[i]);
                        }
                    }

                    if (Enemies.Count != 0)
                    {
                        // Random.Range with ints excludes the upper bound, so the index stays
                        // below Enemies.Count.
                        AITarget = Enemies[Random.Range(0, Enemies.Count)];
                    }
                }

                // With no candidate left, the weapon targets are cleared and FindSceneEnemies
                // rebuilds the list, which may assign AITarget by distance again.
                if (AITarget == null)
                {
                    if (EnemyWeaponControl)
                    {
                        EnemyWeaponControl.EscortTargetHealthControl = null;
                        EnemyWeaponControl.FriendlyFighterHealthControl = null;
                        EnemyWeaponControl.AITargetHealthControl = null;
                    }
                    //we will search for more enemies to specifically go after
                    FindSceneEnemies();
                }
            }


            //no target, Patrol and protect player. Or, player is far away so all ships set to patrol
            if (!AITarget && !ProtectTarget)
            {
                //if player is within shooting range, then target
                if (PlayerDistance < EnemyShotRange)
                {
                    // Capital ships never chase the player here; they, and any ship once the
                    // player is dead, patrol instead.
                    if (!PlayerHealthControl.isDead)
                    {
                        if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                        {
                            TrackTarget(Player);
                        }

                        else
                        {
                            PatrolAndProtect();
                        }
                    }

                    else
                    {
                        PatrolAndProtect();
                    }
                }

                // The two range checks are exclusive, so exactly one of them runs.
                if (PlayerDistance >= EnemyShotRange)
                {
                    PatrolAndProtect();
                }
            }

            //stay near the target being protected
            if (ProtectTarget)
            {
                // Fighters break off to a living player in range; capital ships, and any ship once
                // the player is dead or out of range, hold at ProtectTarget plus ProtectPosOffset.
                if (PlayerDistance < EnemyShotRange)
                {
                    if (!PlayerHealthControl.isDead)
                    {
                        if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                        {
                            TrackTarget(Player);
                        }

                        else
                        {
                            TrackTarget(ProtectTarget);
                        }

                    }

                    else
                    {
                        TrackTarget(ProtectTarget);
                    }
                }

                if (PlayerDistance >= EnemyShotRange)
                {
                    TrackTarget(ProtectTarget);
                }


                //if ProtectTarget is dead, set to HuntPlayer
                if (!ProtectTarget.activeInHierarchy)
                {
                    HuntPlayer = true;
                    return;
                }
            }
        }

        else if (HuntPlayer == true)
        {
            // Fighters chase a living player; capital ships, and any ship once the player is dead,
            // patrol.
            if (!PlayerHealthControl.isDead)
            {
                if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                {
                    TrackTarget(Player);
                }

                else
                {
                    PatrolAndProtect();
                }


            }

            else
            {
                PatrolAndProtect();
            }
        }

    }

    /// <summary>
    /// Clears both lists and fills WayPointVector3 with the given number of random points inside a
    /// 750-unit sphere around the ship's current position; WayPoints stays empty. A count of zero
    /// leaves both lists empty.
    /// </summary>
    public void CreateAndSaveWayPoints(int NumWayPointsToCreate)
    {
        if(WayPoints.Count > 0)
        {
            WayPoints.Clear();
        }

        if (WayPointVector3.Count > 0)
        {
            WayPointVector3.Clear();
        }


        for (int i = 0; i < NumWayPointsToCreate; i++)
        {
            Vector3 Center = (transform.position + Random.insideUnitSphere * 750);
            WayPointVector3.Add(Center);
        }
    }

    /// <summary>
    /// Adds every object tagged EnemyWayPoints and copies their positions; it appends without
    /// clearing, and OnEnable and WaypointsAfterWarpIn only call it when WayPoints is empty.
    /// </summary>
    public void GetSceneEnemyWayPoints()
    {
        GameObject[] WayPointGrabber = GameObject.FindGameObjectsWithTag("EnemyWayPoints");
        foreach (GameObject point in WayPointGrabber)
        {
            WayPoints.Add(point);
        }

        for (int i = 0; i < WayPoints.Count; i++)
        {
            WayPointVector3.Add(WayPoints[i].transform.position);
        }

        if (DebugMode == true)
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


    /// <summary>
    /// Clearing waypoints and target makes the next enable rebuild the waypoints and pick a fresh
    /// target; TargetOtherFighters is switched off as well.
    /// </summary>
    void OnDisable()
    {
        WayPoints.Clear();
        WayPointVector3.Clear();
        AITarget = null;
        AITargetRb = null;
        TargetOtherFighters = false;
    }

    /// <summary>
    /// Records the target for other ships and picks Destination by target kind: straight at it when
    /// far, past it when close, and back to it after OverShootTimerLimit seconds.
    /// </summary>
    public void TrackTarget(GameObject Target)
    {
        if(EnemyIsTrackingThis != Target)
        {
            EnemyIsTrackingThis = Target;
        }

        // The player is checked first, so an AITarget that is the player follows the 50-unit
        // player rule.
        if (Target == Player)
        {
            if(OverShootTimerLimit != PlayerOverShootTimerLimit)
            {
                OverShootTimerLimit = PlayerOverShootTimerLimit;
            }

            if(AddRandomPointAroundPlayer == false)
            {
                int x = Random.Range(-5, 5);
                RandomPointAroundPlayer = new Vector3(x, x, x);

                AddRandomPointAroundPlayer = true;
            }




            // Beyond 50 units, Destination follows the player on each call while not overshooting.
            if (PlayerDistance > 50 && OverShootTarget == false)
            {
                Destination = (Target.transform.position);
            }

            // Within 50 units it picks a point 750 units from the player in a random direction and
            // keeps it until the timer ends, so the ship passes the player instead of stopping on
            // it.
            if (PlayerDistance <= 50 && OverShootTarget == false)
            {
                Vector3 RandomOffset = Random.onUnitSphere * 750;
                Destination = Target.transform.position + RandomOffset;
                OverShootTarget = true;
            }


        }

        else if (Target == AITarget)
        {
            if (OverShootTimerLimit != AIOverShootTimerLimit)
            {
                OverShootTimerLimit = AIOverShootTimerLimit;
            }

            // Same pattern for AI targets with a 250-unit threshold.
            if (AITargetDistance > 250 && OverShootTarget == false)
            {
                Destination = (Target.transform.position);
            }

            if (AITargetDistance <= 250 && OverShootTarget == false)
            {
                int x = Random.Range(-50, 50);
                int y = Random.Range(-50, 50);
                Vector3 ZOnlyOffset = new Vector3(x, y, -10000);

                // The overshoot point is 10000 units from the target in a random direction.
                Destination = Target.transform.position + Random.onUnitSphere * 10000;
                OverShootTarget = true;
            }
        }

        else if (Target == ProtectTarget)
        {
            // Protect targets have no overshoot: Destination sits at the fixed offset and Protect
            // adjusts speed.
            Destination = (Target.transform.position + ProtectPosOffset);
            Protect();
        }


        // The timer only grows while TrackTarget keeps being called. With a limit of 2, about two
        // seconds later Destination snaps back to the target, the timer resets, and a new AI limit
        // between 1.5 and 4 seconds is drawn, used the next time an AI target is tracked; the
        // player limit is not redrawn.
        if(OverShootTarget == true)
        {
            OverShootTimer += Time.deltaTime;
            if(OverShootTimer >= OverShootTimerLimit)
            {
                if(Target == Player)
                {
                    AddRandomPointAroundPlayer = false;
                    Destination = (Target.transform.position);
                }

                else
                {
                    Destination = (Target.transform.position);
                }                
                OverShootTimer = 0;
                AIOverShootTimerLimit = Random.Range(1.5f, 4f);
                OverShootTarget = false;
            }
        }
    }

    /// <summary>
    /// Releases any tracked target, then picks a random waypoint when GetNewPatrolPoint is set,
    /// creating random ones if the list is empty; Destination stays fixed until the ship gets
    /// within 10 units.
    /// </summary>
    public void PatrolAndProtect()
    {
        if (EnemyIsTrackingThis != null)
        {
            EnemyIsTrackingThis = null;
        }

        if (GetNewPatrolPoint == true && NumWayPointsToCreate != 0)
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
        // For example, a ship 8 units from its point gets a new point on the next call.
        if (DestinationDistance <= 10)
        {
            GetNewPatrolPoint = true;
        }
    }

    /// <summary>
    /// Lerps FlySpeed toward zero within 20 units of Destination and toward MaxFlySpeed beyond; at
    /// 60 frames per second the factor is about 0.083, closing roughly 8% of the gap each frame.
    /// </summary>
    public void Protect()
    {
        if (EnemyIsTrackingThis != null)
        {
            EnemyIsTrackingThis = null;
        }

        //only slow down when close, because ship is moving to position
        DestinationDistance = Vector3.Distance(transform.position, Destination);

        // DestinationDistance is still updated before this early return for ships without a scout
        // controller.
        if (EnemyMoveControl == null)
        {
            return;
        }

        if (DestinationDistance <= 20)
        {
            EnemyMoveControl.FlySpeed = Mathf.Lerp(EnemyMoveControl.FlySpeed, 0, (Time.deltaTime * 5));
        }

        else
        {
            EnemyMoveControl.FlySpeed = Mathf.Lerp(EnemyMoveControl.FlySpeed, EnemyMoveControl.MaxFlySpeed, (Time.deltaTime * 5));
        }
    }

    /// <summary>
    /// Stops the repeating FindSceneEnemies; TargetOtherFighters is cleared only when a repeat was
    /// pending.
    /// </summary>
    public void StopTargetingOtherFighters()
    {
        if (IsInvoking("FindSceneEnemies"))
        {            
            CancelInvoke("FindSceneEnemies");
            TargetOtherFighters = false;
        }
    }

    /// <summary>
    /// Starts FindSceneEnemies after one second and then every five seconds, and turns
    /// TargetOtherFighters on; nothing happens if it already repeats.
    /// </summary>
    public void RestartTargetingOtherFighters()
    {
        if (!IsInvoking("FindSceneEnemies"))
        {
            InvokeRepeating("FindSceneEnemies", 1, 5);
            TargetOtherFighters = true;
        }
    }

}
