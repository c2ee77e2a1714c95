/*
 * Moves a boss ship through a fight driven by flags that FixedUpdate checks in turn. BeginPhase
 * sets StartUndock. The ship then backs away to UnDockPos, requests enemies and flies forward to
 * FightingPos. There it stops, enables its mesh collider and starts fighting. In the fight it
 * holds FightingPos's facing, or, after StartSideToSide, drifts between random MovePos points.
 * Every MoveInTime seconds it withdraws to a rest point, pauses and tops up its allies. Update
 * ramps MoveSpeed and runs the laser, which damages the player and slows the ship on a hit. A
 * static counter tracks living ships, and disabling the last one runs the phase two block.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetKillerPhaseOne : MonoBehaviour
{
    //Rigidbody For Movement
    private Rigidbody rb;
    private Fungus.Flowchart ThisLevelFlowChart;
    public string PhaseTwoStartBlockName;

    private FinalHorizonController LevelControl;

    //Player Details
    private GameObject Player;
    private PlayerHealth PlayerHealthControl;

    //Transform Settings
    public Transform FightingPos;
    public Transform UnDockPos;
    public GameObject LaserHit;
    private Collider col;


    //Position Details
    public float UnDockPosDistance;
    public float FightingPosDistance;

    //Bools to determine which state of battle we are in
    public bool StartUndock;
    public bool GoToFightPos;
    public bool StartFight;

    //Movement Speeds
    public float MoveSpeed;
    public float MinMoveSpeed = 750f;
    public float MaxMoveSpeed = 1500f;
    public float RotateSpeed;
    private bool SpeedUp;
    private bool SpeedDown;
    /// <summary>
    /// Divides the side-to-side speed. Update sets it to 1, or to 100 while the laser holds the
    /// player, so 2 only lasts until the first Update.
    /// </summary>
    private float MoveSpeedModifier = 2f;

    //Side To Side Movement for combat
    public bool SideToSide;
    private float NewMoveSpeed;
    public List<Transform> MovePos = new List<Transform>();
    public bool PauseAtMovePos;
    public float PauseTimer;

    //Laser Settings
    public LineRenderer Laser;
    public float SphereCastSize = 20f;
    public float LaserDamage = 400f;
    public Transform CurrentMovePos;
    public float MovePosDistance;
    public float MoveInTime = 30f;
    public float MoveInTimer;
    private Vector3 CurrentVector;
    
    //Indicadors
    private OnScreenIndicator OnScreenInd;
    private AddOffScreenIndicator OffScreenInd;
    private TargetLeadIndicator TargetLeadInd;


    // Start is called before the first frame update
    void Start()
    {
        OnScreenInd = GetComponent<OnScreenIndicator>();
        OffScreenInd = GetComponent<AddOffScreenIndicator>();
        TargetLeadInd = GetComponent<TargetLeadIndicator>();

        // Hidden until BeginPhase so the ship is not marked before it enters the fight.
        OnScreenInd.enabled = false;
        OffScreenInd.enabled = false;
        TargetLeadInd.enabled = false;


        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        rb = GetComponent<Rigidbody>();
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
        LevelControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<FinalHorizonController>();
        col = GetComponent<MeshCollider>();

        //Increment Counter
        LevelCounters.EpisodeFivePhaseOneShipCounter++;

        // Stays off until the ship first reaches a move point in side-to-side mode.
        Laser.gameObject.SetActive(false);

        MoveSpeed = MinMoveSpeed;
        if(LaserHit.activeInHierarchy)
        {
            LaserHit.SetActive(false);
        }
    }

    private void FixedUpdate()
    {

        if(StartUndock)
        {
            UnDockPosDistance = Vector3.Distance(this.transform.position, UnDockPos.position);


            // LookRotation(position minus UnDockPos) points the nose away from the target, so
            // moving along -forward backs the ship onto UnDockPos.
            if (UnDockPosDistance >= 10)
            {
                //Move To Undock POint
                this.rb.velocity = -this.transform.forward * MoveSpeed;

                //Rotate towards the point
                Quaternion QuatToRotateTo = (Quaternion.LookRotation(this.transform.position - UnDockPos.position));

                // RotateSpeed is degrees per physics step, not scaled by time.
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, QuatToRotateTo, RotateSpeed);


            }
            if(UnDockPosDistance < 10)
            {

                // Spawns at a point 1500 units ahead of FightingPos. Clearing StartUndock next
                // keeps this to one call.
                LevelControl.SpawnEnemies(0, 1, FightingPos.position + FightingPos.forward * 1500f, true, true, true, null, string.Empty);
                StartUndock = false;
                GoToFightPos = true;
        }


        }
        if(GoToFightPos)
        {
            FightingPosDistance = Vector3.Distance(this.transform.position, FightingPos.position);

            // MoveSpeed is not written here, so with the defaults the approach speed stays 750 +
            // 20 = 770, capped at MaxMoveSpeed.
            NewMoveSpeed = Mathf.MoveTowards(MoveSpeed, MaxMoveSpeed, 20f);


            if (FightingPosDistance >= 10)
            {
                //Move In To Fighting Position
                this.rb.velocity = this.transform.forward * NewMoveSpeed;

                //Rotate towards the point
                Quaternion QuatToRotateTo = (Quaternion.LookRotation(FightingPos.position - this.transform.position));

                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, QuatToRotateTo, RotateSpeed);


            }
            // Arrival within 10 units stops the ship, enables its collider and hands off to the
            // fight state.
            if(FightingPosDistance < 10)
            {
                GoToFightPos = false;
                this.rb.velocity = Vector3.zero;
                col.enabled = true;
                StartFight = true;
            }
        }
        if(StartFight)
        {

        
            if(!SideToSide)
            {
                //Look In Same Direction As "Fight" Position
                Quaternion QuatToRotateTo = Quaternion.LookRotation(FightingPos.transform.forward);
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, QuatToRotateTo, RotateSpeed);
            }

            if(SideToSide)
            {              
                // Time.deltaTime inside FixedUpdate is the fixed step, so the timer counts real
                // seconds.
                MoveInTimer += Time.deltaTime;


                if (CurrentMovePos == null)
                {
                    // The integer Random.Range excludes its upper bound, so any entry of MovePos
                    // can be picked.
                    CurrentMovePos = MovePos[Random.Range(0, MovePos.Count)];
                    CurrentVector = CurrentMovePos.position;
                }

                int NumOfShipsOnField;
                int NumOfShipsToSpawn;
                // With the default 30 s, every 30 seconds the current target is replaced by a
                // withdrawal point.
                if(MoveInTimer >= MoveInTime)
                {

                    //Set Restplace
                    CurrentVector = this.transform.position + (this.transform.forward*2500f);

                    //Pause At Rest Place
                    PauseAtMovePos = true;

                    // Speed drops back to MinMoveSpeed, and SpeedDown keeps Update from ramping it
                    // up again.
                    MoveSpeed = MinMoveSpeed;
                    SpeedUp = false;
                    SpeedDown = true;

                    if (Laser.gameObject.activeInHierarchy)
                    {
                        Laser.gameObject.SetActive(false);
                    }
                    // Reinforcements come only when two or fewer flying enemies remain. They fill
                    // up to four ships: with 3 alive, 1 spawns; with 4 or more, none.
                    if (LevelCounters.FlyingEnemyCounter <= 2)
                    {
                        //As phase one ship flees call another to come to the fray
                        NumOfShipsOnField = LevelCounters.EpisodeFivePhaseOneShipCounter;//Get Num On Feild
                        NumOfShipsToSpawn = 4 - NumOfShipsOnField;

                        if (NumOfShipsToSpawn > 0)
                        {
                            LevelControl.SpawnEnemies(0, NumOfShipsToSpawn, FightingPos.position + FightingPos.forward * 1500f, true, true, true, null, string.Empty);
                        }
                    }
                    //Reset Move timer
                    MoveInTimer = 0;
                }

                MovePosDistance = Vector3.Distance(this.transform.position, CurrentVector);

                // Velocity points at CurrentVector at MoveSpeed / MoveSpeedModifier. For example,
                // 750 / 1 = 750 normally, or 750 / 100 = 7.5 while the laser holds the player.
                Vector3 Vecto = (CurrentVector - this.transform.position).normalized * (MoveSpeed/ MoveSpeedModifier);
                this.rb.velocity = Vecto;

                // Within 25 units the ship either waits out a pause or picks its next point.
                if (MovePosDistance <= 25)
                {
                    if (PauseAtMovePos)
                    {
                        PauseTimer += Time.deltaTime;

                        SpeedDown = false;
                        SpeedUp = false;
                        // Both ramp flags are cleared, so Update leaves the speed at 0 and the
                        // ship holds still for the 5 second pause.
                        MoveSpeed = 0;

                        if (PauseTimer >= 5)
                        {
                            PauseAtMovePos = false;
                            PauseTimer = 0;
                        }


                    }
                    else
                    {
                        // Runs on the first step after a pause, because the ship is still within
                        // 25 units. The ship then ramps up from 0 toward a new random point with
                        // the laser on.
                        CurrentMovePos = MovePos[Random.Range(0, MovePos.Count)];
                        CurrentVector = CurrentMovePos.position;
                        SpeedUp = true;
                        SpeedDown = false;

                        //Enable Laser
                        if (!Laser.gameObject.activeInHierarchy)
                        {
                            Laser.gameObject.SetActive(true);
                        }

                    }
                }




            }


        }

    }

    private void OnDisable()
    {
        //Decrement Counter
        LevelCounters.EpisodeFivePhaseOneShipCounter--;

        //If counter is 0, all ships are dead, start phase two
        if (LevelCounters.EpisodeFivePhaseOneShipCounter == 0)
        {
            // Runs when the last counted ship is disabled.
            ThisLevelFlowChart.ExecuteBlock(PhaseTwoStartBlockName);
        }

    }

    // Update is called once per frame
    void Update()
    {

        if(SpeedUp && !SpeedDown)
        {
          // The speed ramps at 100 units per second, so going from 750 to 1500 takes 7.5 seconds.
          MoveSpeed = Mathf.MoveTowards(MoveSpeed, MaxMoveSpeed, Time.deltaTime*100f);
     

        }
        if(!SpeedUp && SpeedDown)
        {
            MoveSpeed = Mathf.MoveTowards(MoveSpeed, MinMoveSpeed, Time.deltaTime * 100f);


        }
        //Laser Stuff
        if (Laser.gameObject.activeInHierarchy)
        {
            Laser.SetPosition(0, Laser.transform.position);
            RaycastHit ForwardHit;
            // Casts a sphere of radius SphereCastSize along the laser's forward direction for up
            // to 20000 units. Only a hit on the player's own transform counts as a hit.
            if (Physics.SphereCast(Laser.transform.position, SphereCastSize, Laser.transform.forward, out ForwardHit, 20000f))
            {
                if (ForwardHit.transform == Player.transform)
                {
                    
                    //Take Damage
                    PlayerHealthControl.TakeLaserDamage(LaserDamage);

                    
                    //Put Laser Effect on Player

                    LaserHit.transform.position = ForwardHit.point;

                    //End laser at hit point
                    Laser.SetPosition(1, ForwardHit.point);

                    if(!LaserHit.activeInHierarchy)
                    {
                        LaserHit.SetActive(true);

                    }

                    if(MoveSpeedModifier != 100)
                    {
                        // Dividing by 100 nearly stops the side-to-side drift while the beam stays
                        // on the player.
                        MoveSpeedModifier = 100;
                    }
                }
                else
                {
                    if (LaserHit.activeInHierarchy)
                    {
                        LaserHit.SetActive(false);

                    }

                    if (MoveSpeedModifier != 1)
                    {
                        MoveSpeedModifier = 1;
                    }
                    // When the beam misses the player, it is drawn to its full 20000 length even
                    // if something else was hit.
                    Laser.SetPosition(1,Laser.transform.position + (Laser.transform.forward*20000f));
                }



            }
            else
            {
                if (LaserHit.activeInHierarchy)
                {
                    LaserHit.SetActive(false);

                }

                if (MoveSpeedModifier != 1)
                {
                    MoveSpeedModifier = 1;
                }
                Laser.SetPosition(1, Laser.transform.position + (Laser.transform.forward * 20000f));
            }
        }
        else
        {
            // With the beam off, the hit effect is hidden and the ship moves at full speed.
            if (LaserHit.activeInHierarchy)
            {
                LaserHit.SetActive(false);

            }
            if(MoveSpeedModifier != 1)
            {
                MoveSpeedModifier = 1;
            }
        }
    }

    /// <summary>
    /// Called to start the fight. It shows the indicators hidden in Start and begins the undock
    /// state.
    /// </summary>
    public void BeginPhase()
    {
        //Enable Indicators for phase one
        OnScreenInd.enabled = true;
        OffScreenInd.enabled = true;
        TargetLeadInd.enabled = true;

        StartUndock = true;
    }

    /// <summary>
    /// Switches the fight to side-to-side movement. MoveInTimer starts counting from the next
    /// physics step.
    /// </summary>
    public void StartSideToSide()
    {
        SideToSide = true;

        if(!LaserHit.activeInHierarchy)
        {
            LaserHit.SetActive(true);
        }
    }
}
