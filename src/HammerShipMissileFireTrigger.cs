using Rewired;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires pooled torpedoes while in range of a missile fire trigger, and a separate eight-shot
/// volley at the satellites once StartFireOnSatPos is called.
/// </summary>
public class HammerShipMissileFireTrigger : MonoBehaviour
{

    //Private Variables
    private PooledObjectController PooledObjectControl;
    private Fungus.Flowchart ThisLevelFlowChart;

    private GameObject Target;

    //Position to fire missiles from
    public Transform[] MissileFirePos;
    public Transform SatFirePos;
    //List of points that ship can look at and fire at for Missiles
    public List<Transform> TargetPoints = new List<Transform>();
    public List<Transform> SatallitePos = new List<Transform>();

    //Number of missiles fired
    public int MissilesFired;
    public int MissileFirePosNum;
    public bool FireMissiles;
    public int SatMissilesFired;
    private Enemy_HammerShip_Move_Controller MoveController;

    //How long it waits to fire next volley
    public float MissileResetTime = 2f;
    public float MissileFireTimer;

    private GameObject ChosenTarget;
    void Start()
    {
        if (PooledObjectControl == null)
        {
            // Only looked up when unset, so a controller assigned beforehand is kept.
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
        FireMissiles = false;
        MoveController = this.GetComponent<Enemy_HammerShip_Move_Controller>();
        MissileFirePosNum = 0;
        MissilesFired = 0;
        SatMissilesFired = 0;
    }
    void Update()
    {
        //If the bool true stat timer for next volley
        if (FireMissiles)
        {
            MissileFireTimer += Time.deltaTime;
            // The timer is clamped at MissileResetTime, so it only records that the minimum firing
            // time has passed and cannot grow without bound.
            if (MissileFireTimer >= MissileResetTime)
            {
                MissileFireTimer = MissileResetTime;
            }
        }
      
        //If ship tractored stop missile firing
        if (MoveController.Tractored && IsInvoking("FireAllMissiles"))
        {
            MissileFireTimer = 0f;
            CancelInvoke("FireAllMissiles");
            //Set in range to false so ship move contonue
            MoveController.InRange = false;
            FireMissiles = false;

        }
    }

    public void FireAllMissiles()
    {
        // A ship that is escaping keeps its invoke running but fires nothing.
        if (!MoveController.Escape)
            FireVolley();
    }

    //Fires missile at player
    //Is called forwards player is inside capsule collider
    public void FireVolley()
    {

        //Grab instance of missile
        GameObject ShipMissile = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyTorpedos);
        MissileController controller = ShipMissile.GetComponent<MissileController>();

        //Setup missile
        controller.InitialFiredPos = MissileFirePos[MissileFirePosNum].position;
        controller.FiredByPlayer = false;
        controller.MissileSpeed = 45000f;
        controller.MissileRange = 10000f;
        // A pooled torpedo may come back from a satellite shot, so the prefab's damage is restored.
        controller.MissileDamage = PooledObjectControl.EnemyTorpedoPrefab.GetComponent<MissileController>().MissileDamage;

        //Set missile and rocket fire position
        controller.transform.position = MissileFirePos[0].position;

        // Starts at infinity so the first target point always wins; with an empty TargetPoints
        // list ChosenTarget keeps its previous value, or null on the first volley.
        float Dist = float.PositiveInfinity;

        // Picks the target point closest to this ship, not the closest to the missile.
        for (int i = 0; i < TargetPoints.Count; i++)
        {
            float Distance = Vector3.Distance(this.transform.position, TargetPoints[i].transform.position);
            if (Distance< Dist)
            {
                Dist = Distance;
                ChosenTarget = TargetPoints[i].gameObject;

            }
        }

        controller.Target = ChosenTarget;



        ShipMissile.transform.rotation = MissileFirePos[0].rotation;

        //Turns torpedo on
        ShipMissile.SetActive(true);

    }

    public void FireAtSatToReveal()
    {

        //Grab instance of torpedo
        GameObject ShipMissile = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyTorpedos);
        MissileController controller = ShipMissile.GetComponent<MissileController>();

        //Setup torpedo
        controller.InitialFiredPos = MissileFirePos[MissileFirePosNum].position;
        controller.FiredByPlayer = false;
        controller.MissileSpeed = 90000f;
        controller.MissileRange = 20000f;
        // Satellite shots carry their own damage; FireVolley sets the prefab's damage back.
        controller.MissileDamage = 5000f;

        //Set missile and rocket fire position
        controller.transform.position = SatFirePos.position;

        // Shots 0-3 and 4-7 each walk SatallitePos 0-3, so every satellite is targeted twice and
        // at least four entries are required.
        if(SatMissilesFired >= 4)
        {
            controller.Target = SatallitePos[SatMissilesFired-4].gameObject;

        }
        else
        {
            controller.Target = SatallitePos[SatMissilesFired].gameObject;

        }



        ShipMissile.transform.rotation = SatFirePos.rotation;


        SatMissilesFired++;

        //Turns torpedo on
        ShipMissile.SetActive(true);

        // Stops after eight shots, at 0.35 s apart that is about 2.8 s; SatMissilesFired is never
        // reset, so calling StartFireOnSatPos again fires one shot and then cancels.
        if(SatMissilesFired >= 8)
        {
            CancelInvoke("FireAtSatToReveal");

        }


    }
    public void StartFireOnSatPos()
    {
        InvokeRepeating("FireAtSatToReveal", 0f,0.35f);

    }

    //If ship enters missile fire trigger ship fires missiles
    private void OnTriggerEnter(Collider other)
    {
        // FireMissiles guards against stacking a second repeating invoke when another trigger is
        // entered.
        if (other.gameObject.CompareTag("HammerShipMissileFireTrigger") && FireMissiles == false && MoveController.Tractored == false)
        {
            // First volley fires immediately, then one torpedo every 0.35 s.
            InvokeRepeating("FireAllMissiles", 0f, .35f);

            MoveController.InRange = true;
            FireMissiles = true;

        }
    }

    //Method To Stop Firing Missiles
    private void OnTriggerExit(Collider other)
    {
        //When outside of missile fire range cancel missiles
        if (other.gameObject.CompareTag("HammerShipMissileFireTrigger") && MissileFireTimer >= MissileResetTime && MoveController.Tractored == false)
        {

            MissileFireTimer = 0f;
            CancelInvoke("FireAllMissiles");
            MoveController.InRange = false;
            FireMissiles = false;
        }


    }

}
