/*
 * Flies an enemy drone between random asteroid-tagged objects and beams each one for a while, and
 * attacks the player with a laser whenever they are within 750 units. Update picks the mode each
 * frame and lets Mining or Attack set speed, target, laser and the avoidance offset TempVector3.
 * It then turns the drone toward the target plus that offset, while FixedUpdate moves it forward
 * at FlySpeed. Both modes share the sphere cast result in hit and the laser line, and any
 * collision holds the drone still for a pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyMiningDroneController : MonoBehaviour
{
    [Space(20)]
    [Header("Mining Info")]
    [Space(10)]
    public float MiningTimer;
    public float MiningTimeComplete = 10f;
    public bool MiningMode = true;

    /// <summary>
    /// Filled once in Start from the Asteroid tag, so at least one asteroid must exist then, and
    /// every later mining target is drawn from this array.
    /// </summary>
    GameObject[] Asteroids;

    [Space(20)]
    [Header("Attack Info")]
    [Space(10)]
    public float AttackTimer;
    /// <summary>
    /// AttackTimer adds up only frames that fire and is not reset when the player leaves the cone,
    /// so short bursts count toward overheating.
    /// </summary>
    public float MaxAttackTime = 5f;
    public bool LaserOverHeat = false;
    /// <summary>
    /// LaserCoolDownTimer advances only inside Attack, so an overheated laser does not cool while
    /// the drone is mining.
    /// </summary>
    public float LaserCoolDownTime = 5f;
    public float LaserCoolDownTimer = 0;

    /// <summary>
    /// Vector3Lerp is the aim offset from the player's position; it drifts between the two random
    /// points, and SwitchDir says which one it is heading for.
    /// </summary>
    Vector3 RandomPoint01, RandomPoint02, Vector3Lerp;
    bool SwitchDir = false;

    //Choosing Target
    [Space(20)]
    [Header("Target Info")]
    [Space(10)]
    public Transform CurrentTarget;
    public Vector3 CurrentTargetPos;
    /// <summary>
    /// Offset added to the look point in Update. Mining adds 400 times the surface normal each
    /// frame its cast hits something other than the target, and zeroes it when the cast misses.
    /// Attack zeroes it unless its cast hits the player.
    /// </summary>
    public Vector3 TempVector3;
    GameObject Player;
    PlayerHealth PlayerHealthControl;
    public float PlayerDistance;
    public float PlayerAngle;
    public bool AtTarget = false;

    //Movement Mining
    [Space(20)]
    [Header("Movement Info")]
    [Space(10)]
    public float FlySpeed;
    public float MaxSpeed = 100f;
    public float MinSpeed = 0f;
    public float TurnSpeed = 20f;
    public float SpeedChange = 40f;
    Rigidbody rb;
    //Lazering Stuff
    public Transform RayCastForwardPos;
    public Transform LaserPos;
    LineRenderer Laser;
    public GameObject LaserMuzzleEffect, LaserHitEffect;
    Vector3 LaserHitPoint;
    /// <summary>
    /// Shared by Mining, Attack and RandomPointAroundPlayer; Mining fires at hit.point before it
    /// casts, so its beam uses the previous frame's hit.
    /// </summary>
    RaycastHit hit;

    [Header("Laser Info")]
    [Space(10)]
    public float RayCastDistance = 50f;
    public float SphereCastRadius = 3f;
    public float LaserDamage = 2f;

    [Space(20)]
    public bool CollisionDetected;
    public float CollisionTime = 2f;

    public float HasTargetTime = 120f;

    EnemyHealthController EnemyHealthControl;
    OnScreenIndicator OnScreenIndicatorControl;
    AddOffScreenIndicator OffScreenIndicatorControl;
    Image OffScreenIndicatorImage, OnScreenIndicatorImage;

    Color AttackIndicatorColor, MiningColor;
    TargetLeadIndicator TargetLeadControl;

    Quaternion RoTo;

    private void Start()
    {
        AttackIndicatorColor = Color.red;
        MiningColor = Color.white;

        MiningMode = true;

        rb = GetComponent<Rigidbody>();

        EnemyHealthControl = GetComponent<EnemyHealthController>();

        OnScreenIndicatorControl = GetComponent<OnScreenIndicator>();
        OnScreenIndicatorImage = OnScreenIndicatorControl.ThisIndicatorImage;

        OffScreenIndicatorControl = GetComponent<AddOffScreenIndicator>();
        OffScreenIndicatorImage = OffScreenIndicatorControl.ThisIndicatorImage;

        TargetLeadControl = GetComponent<TargetLeadIndicator>();

        Asteroids = GameObject.FindGameObjectsWithTag("Asteroid");

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();

        CurrentTarget = Asteroids[Random.Range(0, Asteroids.Length)].transform;

        CurrentTargetPos = CurrentTarget.position;
        AtTarget = false;
        CollisionDetected = false;

        Laser = LaserPos.GetComponent<LineRenderer>();
        Laser.gameObject.SetActive(false);
        Laser.SetPosition(0, LaserPos.position);
        LaserMuzzleEffect.transform.position = Laser.transform.position;
        LaserHitEffect.transform.position = Laser.transform.position;

        LaserOverHeat = false;

        // Each component is an integer from 0 to 4 here; later rerolls use -5 to 4.
        RandomPoint01 = new Vector3(Random.Range(0, 5), Random.Range(0, 5), Random.Range(0, 5));
        RandomPoint02 = new Vector3(Random.Range(0, 5), Random.Range(0, 5), Random.Range(0, 5));

    }

    /// <summary>
    /// During a collision pause velocity is left to Update, which zeroes it; otherwise speed is
    /// always along the nose, so rotating the transform is what steers the drone.
    /// </summary>
    private void FixedUpdate()
    {
        if (!CollisionDetected)
        {
            rb.velocity = transform.forward * FlySpeed;
        }
    }

    void Update()
    {
        if (EnemyHealthControl.isDead == false)
        {
            if (CollisionDetected)
            {


                rb.angularVelocity = Vector3.zero;
                rb.velocity = Vector3.zero;

                CollisionTime -= Time.deltaTime;

                if (CollisionTime <= 0)
                {
                    CollisionDetected = false;
                    CollisionTime = 2f;
                }
            }

            PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);

            if (PlayerDistance >= 750f)
            {
                MiningMode = true;
                Mining();
                // RotateTowards caps the turn at TurnSpeed degrees per second; 20 gives 1 degree
                // in a 0.05 s frame.
                RoTo = Quaternion.LookRotation((CurrentTargetPos) + TempVector3 - transform.position);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, RoTo, TurnSpeed * Time.deltaTime);
            }

            else
            {
                MiningMode = false;
                Attack();
                RoTo = Quaternion.LookRotation((Player.transform.position) + TempVector3 - transform.position);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, RoTo, TurnSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Called every frame the beam should show, so both line ends follow the muzzle and the aim
    /// point; the object is activated only when hidden.
    /// </summary>
    public void FireLaser(Vector3 AimPoint)
    {
        if (Laser.gameObject.activeInHierarchy == false)
        {
            if (!Laser.enabled)
            {

                Laser.enabled = true;
            }
            Laser.gameObject.SetActive(true);
        }

        Laser.SetPosition(0, LaserPos.position);
        Laser.SetPosition(1, AimPoint);
        LaserHitEffect.transform.position = AimPoint;




    }

    private void OnCollisionEnter(Collision collision)
    {

        CollisionDetected = true;

    }

    private void OnCollisionExit(Collision collision)
    {

        rb.angularVelocity = Vector3.zero;
        rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Ends with the forward cast, so the AtTarget and TempVector3 values set there drive the speed
    /// and beam decisions of the next frame.
    /// </summary>
    public void Mining()
    {
        if (OnScreenIndicatorImage.color != MiningColor)
        {
            OnScreenIndicatorControl.IndicatorColorChange(MiningColor);
        }

        if (OffScreenIndicatorImage.color != Color.clear)
        {
            OffScreenIndicatorControl.IndicatorColorChange(Color.clear);
        }

        if (TargetLeadControl.TargetLeadIndicatorIcon.activeInHierarchy == true)
        {
            TargetLeadControl.ChangeOnOffScreenIndicatorState(false);
        }



        HasTargetTime -= Time.deltaTime;

        // Returning from attack mode the target is still the player, so a random asteroid is
        // drawn; HasTargetTime and MiningTimer keep their values.
        if (CurrentTarget == Player.transform)
        {
            CurrentTarget = Asteroids[Random.Range(0, Asteroids.Length)].transform;
            CurrentTargetPos = CurrentTarget.position;
        }

        // After 120 s on one target, reached or not, a new asteroid is chosen and both timers
        // restart.
        if (HasTargetTime <= 0)
        {
            CurrentTarget = Asteroids[Random.Range(0, Asteroids.Length)].transform;
            CurrentTargetPos = CurrentTarget.position;
            MiningTimer = 0f;
            HasTargetTime = 120f;
        }

        if (AtTarget)
        {

            // Braking runs at three times SpeedChange: with 40 and a 0.02 s frame FlySpeed drops
            // 2.4 per frame, so 100 reaches 0 in about 0.83 s.
            if (FlySpeed != 0 && MiningTimer < MiningTimeComplete)
            {
                FlySpeed = Mathf.MoveTowards(FlySpeed, 0, SpeedChange * Time.deltaTime * 3);
            }

            MiningTimer += Time.deltaTime;



            if (MiningTimer >= MiningTimeComplete)
            {
                CurrentTarget = Asteroids[Random.Range(0, Asteroids.Length)].transform;
                CurrentTargetPos = CurrentTarget.position;
                MiningTimer = 0;


            }

            FireLaser(hit.point);

        }

        if (!AtTarget)
        {

            if (Laser.gameObject.activeInHierarchy == true)
            {
                Laser.gameObject.SetActive(false);
            }

            // With no avoidance offset the drone speeds up toward MaxSpeed, e.g. 40 per second
            // takes 2.5 s from 0 to 100; while avoiding, it slows toward MinSpeed.
            if (TempVector3 == Vector3.zero)
            {

                if (FlySpeed != MaxSpeed)
                {
                    FlySpeed = Mathf.MoveTowards(FlySpeed, MaxSpeed, SpeedChange * Time.deltaTime);
                }

            }

            else
            {
                if (FlySpeed != MinSpeed)
                {
                    FlySpeed = Mathf.MoveTowards(FlySpeed, MinSpeed, SpeedChange * Time.deltaTime);
                }
            }
        }



        if (Physics.SphereCast(RayCastForwardPos.position, SphereCastRadius, RayCastForwardPos.transform.forward, out hit, RayCastDistance))
        {

            if (hit.transform == CurrentTarget)
            {

                AtTarget = true;

            }

            if (hit.transform != CurrentTarget)
            {

                // Each frame the cast still hits an obstacle pushes the look point another 400
                // units along its normal, until a miss zeroes the offset.
                TempVector3 += (hit.normal) * 400;

                LaserHitPoint = LaserMuzzleEffect.transform.position;

                AtTarget = false;
            }

        }

        else
        {

            AtTarget = false;

            LaserHitPoint = LaserMuzzleEffect.transform.position;

            TempVector3 = Vector3.zero;

        }
    }

    /// <summary>
    /// Sweeps the aim offset between two random points while the last cast misses the player, and
    /// pulls it back to zero at 5 units per second once the cast hits them.
    /// </summary>
    public void RandomPointAroundPlayer()
    {
        if (hit.transform != Player.transform)
        {
            if (!SwitchDir)
            {
                // The step is PingPong of 2.5 times game time, so 0 to 1 units per frame.
                // MoveTowards lands exactly on the point, so reaching an end flips SwitchDir and
                // rerolls that end.
                Vector3Lerp = Vector3.MoveTowards(Vector3Lerp, RandomPoint02, Mathf.PingPong(2.5f * Time.time, 1));
            }

            if (SwitchDir)
            {
                Vector3Lerp = Vector3.MoveTowards(Vector3Lerp, RandomPoint01, Mathf.PingPong(2.5f * Time.time, 1));
            }

            if (Vector3Lerp == RandomPoint01)
            {
                SwitchDir = false;
                RandomPoint01 = new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
            }

            if (Vector3Lerp == RandomPoint02)
            {
                SwitchDir = true;
                RandomPoint02 = new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
            }
        }

        if (hit.transform == Player.transform)
        {
            Vector3Lerp = Vector3.MoveTowards(Vector3Lerp, new Vector3(0, 0, 0), 5 * Time.deltaTime);
        }

    }

    /// <summary>
    /// Sets red indicators and the player as target, cools an overheated laser, sets speed from
    /// distance and avoidance, and fires when the player is within 45 degrees of the nose.
    /// </summary>
    public void Attack()
    {
        if (OnScreenIndicatorImage.color != AttackIndicatorColor)
        {
            OnScreenIndicatorControl.IndicatorColorChange(AttackIndicatorColor);
        }

        if (OffScreenIndicatorImage.color != AttackIndicatorColor)
        {
            OffScreenIndicatorControl.IndicatorColorChange(AttackIndicatorColor);
        }

        if (TargetLeadControl.TargetLeadIndicatorIcon.activeInHierarchy == false)
        {
            TargetLeadControl.ChangeOnOffScreenIndicatorState(true);
        }





        if (CurrentTarget != Player.transform)
        {
            CurrentTarget = Player.transform;

            // Clearing AtTarget keeps Mining from beaming at a stale hit if the drone goes back to
            // mining.
            AtTarget = false;
        }

        // With both times at 5 the laser fires for 5 s, rests 5 s, and repeats while the player
        // stays in the cone.
        if (LaserOverHeat)
        {
            LaserCoolDownTimer += Time.deltaTime;

            if (LaserCoolDownTimer >= LaserCoolDownTime)
            {
                LaserCoolDownTimer = 0;
                LaserOverHeat = false;
            }
        }

        Vector3 DirectionToPlayer = Player.transform.position - transform.position;
        PlayerAngle = Vector3.Angle(transform.forward, DirectionToPlayer);

        if (TempVector3 != Vector3.zero)
        {
            if (FlySpeed != MinSpeed)
            {
                FlySpeed = Mathf.MoveTowards(FlySpeed, MinSpeed, SpeedChange * Time.deltaTime);
            }

        }





        // Beyond laser range the drone closes in at up to MaxSpeed and inside it brakes to 0; at
        // exactly RayCastDistance the speed is left as it is.
        if (PlayerDistance > RayCastDistance)
        {

            if (TempVector3 == Vector3.zero)
            {

                if (FlySpeed != MaxSpeed)
                {
                    FlySpeed = Mathf.MoveTowards(FlySpeed, MaxSpeed, SpeedChange * Time.deltaTime);
                }
            }
        }

        else
        {
            if (PlayerDistance < RayCastDistance)
            {
                if (TempVector3 == Vector3.zero)
                {
                    if (FlySpeed != 0)
                    {
                        FlySpeed = Mathf.MoveTowards(FlySpeed, 0f, SpeedChange * Time.deltaTime);
                    }
                }
            }

        }

        // Outside the 45 degree cone, or while overheated, the offset is cleared and the laser
        // hidden.
        if (PlayerAngle <= 45)
        {
            if (!LaserOverHeat)
            {

                RandomPointAroundPlayer();



                // Here a hit other than the player zeroes TempVector3 instead of adding to it.
                if (Physics.SphereCast(RayCastForwardPos.position, SphereCastRadius, RayCastForwardPos.transform.forward, out hit, RayCastDistance))
                {
                    if (hit.transform == Player.transform)
                    {

                        // Damage is applied every frame the cast hits; TakeLaserDamage scales it by
                        // the frame time, so LaserDamage 2 takes 2 per second at any frame rate.
                        PlayerHealthControl.TakeLaserDamage(LaserDamage);

                    }

                    if (hit.transform != Player.transform)
                    {

                        TempVector3 = Vector3.zero;
                    }


                }

                else
                {
                    TempVector3 = Vector3.zero;
                }

                if (Vector3Lerp == Vector3.zero)
                {
                    FireLaser( Player.transform.position + Vector3Lerp);
                }

                else
                {
                    // A nonzero offset aims from the drone along the direction to the offset player
                    // position, 500 times as far.
                    FireLaser(transform.position + (Player.transform.position + Vector3Lerp - transform.position) * 500);
                }



                AttackTimer += Time.deltaTime;

                if (AttackTimer >= MaxAttackTime)
                {
                    LaserOverHeat = true;
                    AttackTimer = 0;
                }

            }

            else
            {
                TempVector3 = Vector3.zero;

                if (Laser.gameObject.activeInHierarchy == true)
                {
                    Laser.gameObject.SetActive(false);
                }


                LaserHitPoint = LaserMuzzleEffect.transform.position;
            }


        }

        else
        {
            TempVector3 = Vector3.zero;

            if (Laser.gameObject.activeInHierarchy == true)
            {
                Laser.gameObject.SetActive(false);
            }


            LaserHitPoint = LaserMuzzleEffect.transform.position;
        }

    }
}
