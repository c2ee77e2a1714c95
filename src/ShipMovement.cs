/*
 * Drives a player ship from Rewired input. Each physics step, held buttons ease signed speeds for
 * forward, strafe, hover and roll. FixedUpdate then writes those speeds into a Rigidbody velocity
 * and slerps the ship toward the world point under the cursor. Update works on the frame loop: it
 * ends barrel rolls, eases camera field of view, times collision knockback, drains fuel while
 * boosting, works out the cursor offset that tilts the visible hull, steers warps toward WarpToPos
 * and sizes the burner particles. The flags Warping, DialogueOn, isDead and PlayerCollision decide
 * which of these paths run. Start picks the hull and, if MissionStartPos is set, begins a warp
 * there before normal flight.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using static GameData;
using UnityEngine.UI;
using Rewired;

public class ShipMovement : MonoBehaviour
{
    //muh variables
    /*
      	Yaw = Rotation about the Z axis
        Pitch = Rotation about the X axis
        Roll = Rotation about the Y axis
    */
    public GameObject WarpTube;
    public int CurrentSelectedShipPlace;
    /// <summary>
    /// Indexed by GameData.GameManager.CurrentShip; the chosen entry becomes ShipBody and is
    /// activated in SetupSelectedShip.
    /// </summary>
    public List<GameObject> PlayerShips = new List<GameObject>();
    /// <summary>
    /// One animator list per hull; only the list matching the current ship number is copied into
    /// Boosters.
    /// </summary>
    public List<Animator> UlexBoosters = new List<Animator>();
    public List<Animator> NoxBoosters = new List<Animator>();
    public List<Animator> HothamBoosters = new List<Animator>();
    public List<Animator> RaithBoosters = new List<Animator>();
    public List<Animator> AjaxBoosters = new List<Animator>();
    public List<Animator> FoxFireBoosters = new List<Animator>();
    public List<Animator> GladiusBoosters = new List<Animator>();
    public List<Animator> RevenantBoosters = new List<Animator>();
    /// <summary>
    /// Filled by SetupSelectedShip; Update sets each animator's "Boosting" bool when a boost starts
    /// or stops.
    /// </summary>
    private List<Animator> Boosters = new List<Animator>();
    public int PlayerID;
    /// <summary>
    /// Fetched in Awake from PlayerID, so PlayerID must be set before Awake runs; every input query
    /// goes through it.
    /// </summary>
    private Player PlayerInput;
    public float XSensitivity = 1f, YSensitivity = 1f;
    /// <summary>
    /// Start overwrites MaxFlySpeed from GameData. BoostSpeed is a live extra forward speed, not a
    /// cap: Update eases it toward 2.5 × MaxFlySpeed while boosting and back to 0 otherwise.
    /// SpeedChange scales nearly every easing rate.
    /// </summary>
    public float MaxFlySpeed = 50, BoostSpeed = 100f, StrafeMaxSpeed = 100f, HoverMaxSpeed = 100f, MaxWarpSpeed = 75f, SpeedChange = 50, RollSpeed = 10f;
    public PostProcessingProfile SpaceEffects;
    public bool OOB;

    public AudioSource PlayerAudioSource;

    [Header("Movement Settings")]
    public Rigidbody rb;
    /// <summary>
    /// Replaced by SetupSelectedShip; only this child hull is banked and barrel-rolled, while the
    /// Rigidbody turns the root.
    /// </summary>
    public Transform ShipBody;
    public GameObject ShipCockPit;
    public List<ParticleSystem> UlexBurners = new List<ParticleSystem>();
    public List<ParticleSystem> NoxBurners = new List<ParticleSystem>();
    public List<ParticleSystem> HothamBurners = new List<ParticleSystem>();
    public List<ParticleSystem> RaithBurners = new List<ParticleSystem>();
    public List<ParticleSystem> AjaxBurners = new List<ParticleSystem>();
    public List<ParticleSystem> FoxFireBurners = new List<ParticleSystem>();
    public List<ParticleSystem> GladiusBurners = new List<ParticleSystem>();
    public List<ParticleSystem> RevenantBurners = new List<ParticleSystem>();
    /// <summary>
    /// Combined burner list for the selected hull, resized or stopped in Update.
    /// </summary>
    private List<ParticleSystem> Burners = new List<ParticleSystem>();
    /// <summary>
    /// Signed speeds along transform.forward, right and up; FixedUpdate sums them into rb.velocity.
    /// </summary>
    public float FlySpeed, StrafeMoveSpeed, HoverMoveSpeed;
    /// <summary>
    /// World point at the camera's far clip plane under the cursor; the ship turns to face it.
    /// </summary>
    public Vector3 MousePos;

    [Header("Warp Settings")]
    public bool Warping;
    public Vector3 WarpToPos;
    /// <summary>
    /// FixedUpdate multiplies WarpSpeed by deltaTime and 150: at 75 with a 0.02 s step the body
    /// moves 225 units per step.
    /// </summary>
    public float WarpSpeed, DistanceToWarpPos;

    private Collider[] PlayerColliders;

    [Header("Hopping settings")]
    public float TorqueSpeed = 75f;

    [Header("Ship Rotation Settings")]
    public float bank;
    /// <summary>
    /// Kept between -MaxYaw and MaxYaw and applied as torque about local Z.
    /// </summary>
    public float Yaw;
    public bool Boosting, BarrelRoll;
    float HorRot;
    /// <summary>
    /// Update adds frame time while rolling and ends the roll once it reaches BarrelRollMaxTime (1
    /// s).
    /// </summary>
    float BarrelRollTime, BarrelRollMaxTime = 1f;
    /// <summary>
    /// Degrees per second of hull spin, ±750, so a full 1 s roll turns about two revolutions.
    /// </summary>
    public float BarrelRollAmount, MaxYaw = 1f;
    /// <summary>
    /// If assigned, Start begins a warp to its position.
    /// </summary>
    public Transform MissionStartPos;
    public float ShipPointToSpeed = 5f;

    [Header("DialogueMode")]
    public bool DialogueOn, isDead;

    //release controller
    PlayerWeaponController PlayerWeaponControl;
    ShipCamFollow CameraFollowControl;
    CurrentTargetController CurrentTargetControl;
    PlayerMissileFiringController PlayerMissileFireControl;
    CursorController CursorControl;
    PlayerWarpFuel PlayerWarpFuelScript;
    PlayerHealth PlayerHealthControl;

    float CurrentSpeed;
    /// <summary>
    /// Set by a hit. For 0.5 s FixedUpdate leaves the knockback velocity alone, and Update holds
    /// FlySpeed and BoostSpeed at 0.
    /// </summary>
    public bool PlayerCollision;
    float CollisionTimer;

    //Cockpit Stuff

    Quaternion InitialRot;
    Quaternion ShipInitialRot;
    public float MotionBlurBlending;
    /// <summary>
    /// When true, the cursor offset keeps its clamp but loses the ±3 dead zone.
    /// </summary>
    public bool CockPitView;
    public AudioClip FlyingSound, InWarpSound;
    public AudioClip PlayerBoostClip;
    Vector3 MoveDirection;
    public ParticleSystem BoostShockWave, SpeedBoostParticleEffect;
    public GameObject CameraBoosterEffectAnim;
    /// <summary>
    /// Captured once in Awake; cameras created later are not eased.
    /// </summary>
    Camera[] SceneCameras;
    /// <summary>
    /// Ramps toward 1 as warp audio volume while far from the warp target.
    /// </summary>
    float FlyingVolume;
    /// <summary>
    /// Cursor offset from screen centre, or stick input × 45 with aim assist; used as pitch and yaw
    /// degrees for the hull tilt.
    /// </summary>
    Vector3 deltaMouse = Vector3.zero;

    public bool PlayerIsHacking;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        PlayerHealthControl = GetComponent<PlayerHealth>();
        rb = GetComponent<Rigidbody>();
        // Needs a main camera carrying ShipCamFollow; PlayerShipPause and PlayerShipGo write its
        // DialogueOn.
        CameraFollowControl = Camera.main.GetComponent<ShipCamFollow>();
        PlayerWeaponControl = GetComponent<PlayerWeaponController>();
        PlayerMissileFireControl = GetComponent<PlayerMissileFiringController>();
        CurrentTargetControl = GetComponent<CurrentTargetController>();
        // Needs a scene object tagged "CursorController"; its cursor position and AimAssist flag
        // are read every frame.
        CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();
        PlayerWarpFuelScript = GetComponent<PlayerWarpFuel>();
        PlayerInput = ReInput.players.GetPlayer(PlayerID);
        // Every camera present now gets its field of view eased during and after boosts.
        SceneCameras = FindObjectsOfType<Camera>();
        // Found by tag; FixedUpdate tilts it by a tenth of the bank.
        PlayerCanvasHealthInfo = GameObject.FindGameObjectWithTag("PlayerHealthCanvas");
        PlayerIsHacking = false;
    }

    // Use this for initialization
    void Start()
    {
        // Must run before ShipBody's rotation is read below, because it replaces ShipBody with the
        // selected hull.
        SetupSelectedShip();
        OOB = false;
        // For example, ShipMaxSpeed 50 with a modifier of 0.2 gives 50 + 10 = 60.
        MaxFlySpeed = GameData.GameManager.ShipMaxSpeed + (GameData.GameManager.ShipMaxSpeed * GameData.GameManager.ShipSpeedModIncrease);
        // Runs after SetupSelectedShip has activated the chosen hull.
        PlayerHealthControl.CollectShipMeshes();
        // Audio starts silent; PlayerFlying sets the volume once the ship moves.
        PlayerAudioSource.volume = 0;
        CockPitView = false;
        InitialRot = transform.rotation;
        ShipInitialRot = ShipBody.transform.rotation;
        PlayerCollision = false;
        CameraBoosterEffectAnim.SetActive(false);
        DialogueOn = false;
        isDead = false;

        // A missing or destroyed Transform tests false, so the ship starts in normal flight at its
        // own position.
        if (MissionStartPos){ 
        	WarpToPos = MissionStartPos.position;
        	Warping = true;
        } else {
        		Warping = false;
        		WarpToPos = transform.position;
        	}

        Boosting = false;
    }

    /// <summary>
    /// Selects the hull by GameData.GameManager.CurrentShip (0 to 7) and adds that ship's booster animators
    /// and burners. The lists are never cleared, so calling this again appends a second set. A
    /// number outside the PlayerShips range throws.
    /// </summary>
    public void SetupSelectedShip()
    {
        // Each value 0–7 selects one hull's booster and burner lists below.
        int ShipNum = GameData.GameManager.CurrentShip;
        ShipBody = PlayerShips[ShipNum].transform;

        // The branches are independent ifs; a number above 7 that is still inside PlayerShips adds
        // no boosters or burners.
        if (ShipNum == 0)
        {
            foreach (Animator anim in UlexBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in UlexBurners)
            {
                Burners.Add(particle);
            }
        }

        if (ShipNum == 1)
        {
            foreach (Animator anim in NoxBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in NoxBurners)
            {
                Burners.Add(particle);
            }
        }

        if (ShipNum == 2)
        {
            foreach (Animator anim in HothamBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in HothamBurners)
            {
                Burners.Add(particle);
            }
        }

        if (ShipNum == 3)
        {
            foreach (Animator anim in RaithBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in RaithBurners)
            {
                Burners.Add(particle);
            }
        }

        if (ShipNum == 4)
        {
            foreach (Animator anim in AjaxBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in AjaxBurners)
            {
                Burners.Add(particle);
            }
        }

        if (ShipNum == 5)
        {
            foreach (Animator anim in FoxFireBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in FoxFireBurners)
            {
                Burners.Add(particle);
            }
        }

        if (ShipNum == 6)
        {
            foreach (Animator anim in GladiusBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in GladiusBurners)
            {
                Burners.Add(particle);
            }
        }

        if (ShipNum == 7)
        {
            foreach (Animator anim in RevenantBoosters)
            {
                Boosters.Add(anim);
            }
            foreach (ParticleSystem particle in RevenantBurners)
            {
                Burners.Add(particle);
            }
        }
            
        // Only the chosen hull is activated; other hulls keep their current active state.
        ShipBody.gameObject.SetActive(true);
    }



    void FixedUpdate()
    {
        //No Warping && Dead
        if (!Warping && !isDead)
        {
            //Dialogue Talking
            if (DialogueOn == true && FlySpeed == 0 && CockPitView == false)
            {
            }

            // Input, aiming and hull tilt run only outside dialogue.
            if (DialogueOn == false)
            {
                float MousePosX = CursorControl.MousePosX;
                float MousePosY = CursorControl.MousePosY;

                // The speed updates run before the velocity write below, so this step's input
                // takes effect in the same step.
                UpdateRoll();
                UpdateStrafe();
                UpdateHover();
                UpdateMovement();
                UpdateBarrelRoll();

                // Projecting onto the far clip plane gives a distant aim point, so small cursor
                // moves turn the ship gently.
                MousePos = Camera.main.ScreenToWorldPoint(new Vector3(MousePosX, MousePosY, Camera.main.farClipPlane));

                // Passing transform.up keeps the roll that the torque has built up instead of
                // levelling the ship.
                Quaternion LookAtRotation = Quaternion.LookRotation(MousePos - rb.position, transform.up);

                // The rate is deltaTime × 5: at 0.02 s each step closes about 10% of the remaining
                // angle.
                rb.rotation = Quaternion.Slerp(rb.rotation, LookAtRotation, Time.deltaTime * ShipPointToSpeed);

                if (BarrelRoll)
                {
                    // At 750 degrees per second and 0.02 s per step, the hull spins 15 degrees per
                    // step about its local Z axis.
                    ShipBody.transform.Rotate(0, 0, BarrelRollAmount * Time.deltaTime);
                }

                else
                {

                    // Tilts the hull by the cursor offset (±10 degrees, or up to ±45 with aim
                    // assist) and by bank, easing at twice deltaTime per step.
                    ShipBody.transform.localRotation = Quaternion.Slerp(ShipBody.transform.localRotation, Quaternion.Euler(-deltaMouse.y, deltaMouse.x, bank), Time.deltaTime * 2);
                    // The cockpit copies the root rotation, so it takes no hull tilt.
                    ShipCockPit.transform.rotation = rb.rotation;
                    // Tilts by one tenth of bank, so at most ±3 degrees.
                    PlayerCanvasHealthInfo.transform.localRotation = Quaternion.Slerp(PlayerCanvasHealthInfo.transform.localRotation, Quaternion.Euler(0,0, bank / 10f), Time.deltaTime * 2);
                }
            }


            // Skipped during collision recovery so the knockback velocity set in OnCollisionEnter
            // is not overwritten.
            if (!PlayerCollision && !DialogueOn)
            {
                // For example, FlySpeed 50 plus BoostSpeed 125 gives 175 forward, with strafe and
                // hover added sideways and up.
                MoveDirection = (transform.forward * (FlySpeed + BoostSpeed) + transform.right * StrafeMoveSpeed + transform.up * HoverMoveSpeed);
                rb.velocity = MoveDirection;
            }
        }

        //Warping
        if (Warping && !DialogueOn)
        {
            // MoveTowards never overshoots, so the body lands exactly on WarpToPos once a step
            // covers the remaining distance.
            rb.MovePosition(Vector3.MoveTowards(rb.position, WarpToPos, WarpSpeed * Time.deltaTime * 150f));
        }
    }

    void UpdateBarrelRoll()
    {
        // A double tap starts a roll if at least 0.1 fuel remains, and spends that 0.1.
        if (PlayerInput.GetButtonDoublePressDown("StrafeLeft") && !BarrelRoll && PlayerWarpFuelScript.FuelValue >= .1f)
        {
            BarrelRoll = true;
            PlayerWarpFuelScript.FuelValue -= 0.1f;
            BarrelRollAmount = 750f;
        }

        // Releasing the tapped strafe button ends the roll early and levels the bank; otherwise
        // Update ends it after BarrelRollMaxTime.
        if (PlayerInput.GetButtonUp("StrafeLeft") && BarrelRoll)
        {
            bank = 0; BarrelRollTime = 0; BarrelRoll = false;
        }

        if (PlayerInput.GetButtonDoublePressDown("StrafeRight") && !BarrelRoll && PlayerWarpFuelScript.FuelValue >= .1f)
        {
            BarrelRoll = true;
            PlayerWarpFuelScript.FuelValue -= 0.1f;
            // The negative rate spins the hull the opposite way to a left roll.
            BarrelRollAmount = -750f;
        }

        if (PlayerInput.GetButtonUp("StrafeRight") && BarrelRoll)
        {
            bank = 0; BarrelRollTime = 0; BarrelRoll = false;
        }
    }

    void UpdateRoll()
    {
        // Keyboard RollLeft eases Yaw toward -MaxYaw, while joystick RollLeft eases it toward
        // +MaxYaw.
        if (PlayerInput.IsCurrentInputSource("RollLeft", ControllerType.Keyboard) && PlayerInput.GetButton("RollLeft"))
        {
            // The step is SpeedChange × 2 × deltaTime × RollSpeed: 50 × 2 × 0.02 × 10 = 20, so
            // with MaxYaw 1 Yaw reaches its limit in one step.
            Yaw = Mathf.MoveTowards(Yaw, -MaxYaw, SpeedChange * 2 * Time.deltaTime * RollSpeed);

        }

        if (PlayerInput.IsCurrentInputSource("RollRight", ControllerType.Keyboard) && PlayerInput.GetButton("RollRight"))
        {

            Yaw = Mathf.MoveTowards(Yaw, MaxYaw, SpeedChange * 2 * Time.deltaTime * RollSpeed);

        }

        if (PlayerInput.IsCurrentInputSource("RollLeft", ControllerType.Joystick) && PlayerInput.GetButton("RollLeft"))
        {
            Yaw = Mathf.MoveTowards(Yaw, MaxYaw, SpeedChange * 2 * Time.deltaTime * RollSpeed);

        }

        if (PlayerInput.IsCurrentInputSource("RollRight", ControllerType.Joystick) && PlayerInput.GetButton("RollRight"))
        {
            Yaw = Mathf.MoveTowards(Yaw, -MaxYaw, SpeedChange * 2 * Time.deltaTime * RollSpeed);
        }

        // With neither roll button held, Yaw eases back to 0 and the torque fades.
        if (PlayerInput.GetButton("RollRight") == false && PlayerInput.GetButton("RollLeft") == false)
        {
            Yaw = Mathf.MoveTowards(Yaw, 0f, SpeedChange * 2 * Time.deltaTime * RollSpeed);
        }

        // Applied every physics step: full Yaw of 1 with TorqueSpeed 75 gives 75 torque, with the
        // sign flipped.
        rb.AddRelativeTorque(0f, 0f, -Yaw * TorqueSpeed);
    }

    void UpdateHover()
    {
        if (PlayerInput.GetButton("Hover"))
        {
            // Rising eases at 2 × SpeedChange and lowering at 1.5 × SpeedChange; if both buttons
            // are held, both steps run in turn.
            HoverMoveSpeed = Mathf.MoveTowards(HoverMoveSpeed, HoverMaxSpeed, SpeedChange * 2 * Time.deltaTime);
        }

        if (PlayerInput.GetButton("Lower"))
        {
            HoverMoveSpeed = Mathf.MoveTowards(HoverMoveSpeed, -HoverMaxSpeed, SpeedChange * 1.5f * Time.deltaTime);
        }

        // Released: the hover speed eases back to 0.
        if (PlayerInput.GetButton("Lower") == false && PlayerInput.GetButton("Hover") == false)
        {
            HoverMoveSpeed = Mathf.MoveTowards(HoverMoveSpeed, 0, SpeedChange * 2 * Time.deltaTime);
        }
    }

    void UpdateStrafe()
    {
        // Normal strafe eases toward StrafeMaxSpeed and banks the hull toward -30 degrees.
        if (PlayerInput.GetButton("StrafeRight") && !BarrelRoll)
        {
            StrafeMoveSpeed = Mathf.MoveTowards(StrafeMoveSpeed, StrafeMaxSpeed, SpeedChange * 2 * Time.deltaTime);
            bank = Mathf.MoveTowards(bank, -30, SpeedChange * 2 * Time.deltaTime);
        }

        if (PlayerInput.GetButton("StrafeRight") && BarrelRoll)
        {
            // During a barrel roll the target triples and the rate is five times faster (10
            // against 2), with no banking.
            StrafeMoveSpeed = Mathf.MoveTowards(StrafeMoveSpeed, StrafeMaxSpeed * 3, SpeedChange * 10 * Time.deltaTime);
        }

        if (PlayerInput.GetButton("StrafeLeft") && !BarrelRoll)
        {
            StrafeMoveSpeed = Mathf.MoveTowards(StrafeMoveSpeed, -StrafeMaxSpeed, SpeedChange * 2 * Time.deltaTime);
            bank = Mathf.MoveTowards(bank, 30, SpeedChange * 2 * Time.deltaTime);
        }

        if (PlayerInput.GetButton("StrafeLeft") && BarrelRoll)
        {
            StrafeMoveSpeed = Mathf.MoveTowards(StrafeMoveSpeed, -StrafeMaxSpeed * 3, SpeedChange * 10 * Time.deltaTime);
        }

        // On release, strafe decays at half the acceleration rate, while bank returns at the full
        // rate.
        if (PlayerInput.GetButton("StrafeLeft") == false && PlayerInput.GetButton("StrafeRight") == false)
        {
            StrafeMoveSpeed = Mathf.MoveTowards(StrafeMoveSpeed, 0, SpeedChange * Time.deltaTime);
            bank = Mathf.MoveTowards(bank, 0, SpeedChange * 2 * Time.deltaTime);
        }
    }

    void UpdateMovement()
    {
        if (PlayerInput.GetButton("Forward"))
        {
            // Accelerates at SpeedChange per second: with 50 the ship reaches a MaxFlySpeed of 50
            // in about a second.
            FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, SpeedChange * Time.deltaTime);
            if (!Boosting)
            {
                // Engine volume is half the speed ratio, so at most 0.5 outside a boost.
                PlayerFlying(FlyingSound, true, (FlySpeed / MaxFlySpeed) / 2);
            }

            // Snaps to the cap once within 1 unit.
            if (FlySpeed >= MaxFlySpeed - 1)
            {
                FlySpeed = MaxFlySpeed;
            }
        }

        if (PlayerInput.GetButton("Backward"))
        {
            // Reverse eases toward -MaxFlySpeed at twice the forward rate and drops any boost
            // speed.
            FlySpeed = Mathf.MoveTowards(FlySpeed, -MaxFlySpeed, (SpeedChange * 2) * Time.deltaTime);
            BoostSpeed = 0;
            if (!Boosting)
            {
                PlayerFlying(FlyingSound, true, (FlySpeed / MaxFlySpeed) / 2);
            }

            if (FlySpeed <= -MaxFlySpeed + 1)
            {
                FlySpeed = -MaxFlySpeed;
            }
        }

        // Coasting brakes at 6 × SpeedChange: with 50, that is 300 per second, stopping from 50 in
        // about 0.17 s.
        if (PlayerInput.GetButton("Forward") == false && PlayerInput.GetButton("Backward") == false && !Boosting)
        {
            FlySpeed = Mathf.MoveTowards(FlySpeed, 0f, (SpeedChange * 2) * Time.deltaTime * 3);
            BoostSpeed = 0f;

            if (FlySpeed > 0)
            {
                // A null clip is applied only when the source is not looping; a looping clip just
                // has its volume lowered.
                PlayerFlying(null, false, FlySpeed / MaxFlySpeed);
            }

            // Clearing clip and loop lets the next PlayerFlying call install and start a clip.
            if (FlySpeed == 0)
            {
                PlayerAudioSource.clip = null;
                PlayerAudioSource.loop = false;
            }
        }
    }

    public void PlayerFlying(AudioClip Clip, bool Looping, float volume)
    {
        // The clip is replaced and restarted only when the source is not looping. A looping clip
        // keeps playing and only its volume changes, which is why callers clear loop before
        // switching sounds.
        if (PlayerAudioSource.loop == false)
        {
            PlayerAudioSource.clip = Clip;
            PlayerAudioSource.loop = Looping;
            PlayerAudioSource.Play();
        }

        PlayerAudioSource.volume = volume;
    }

    // Update is called once per frame
    void Update()
    {
        //Barrel Roll Timer
        if (BarrelRoll)
        {
            BarrelRollTime += Time.deltaTime;

            if (BarrelRollTime >= BarrelRollMaxTime)
            {
                BarrelRollTime = 0f;
                BarrelRoll = false;
            }
        }

        // Each listed camera eases toward 75 degrees while boosting (50 per second) and toward 60
        // otherwise (30 per second), stepping from the main camera's current value.
        if (Boosting)
        {
            foreach(Camera cam in SceneCameras)
            {
                if (cam.fieldOfView != 75)
                {
                    cam.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, 75, Time.deltaTime * 50);
                }
            }
        }

        else if (!Boosting)
        {
            foreach (Camera cam in SceneCameras)
            {
                if (cam.fieldOfView != 60)
                {
                    cam.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, 60, Time.deltaTime * 30);
                }
            }
        }

        // Collision recovery lasts 0.5 s, holding the speeds at 0 so the ship restarts from rest.
        if (PlayerCollision)
        {
            CollisionTimer += Time.deltaTime;
            FlySpeed = 0;
            BoostSpeed = 0;

            if (CollisionTimer > .5f)
            {
                CollisionTimer = 0f;
                PlayerCollision = false;
            }
        }

        if (!PlayerCollision)
        {
            if (!Boosting)
            {
                // Boost speed decays at 6 × SpeedChange and builds at 5 ×: with MaxFlySpeed 50 the
                // target is 125, at 250 per second, so it takes about 0.5 s.
                BoostSpeed = Mathf.MoveTowards(BoostSpeed, 0f, Time.deltaTime * SpeedChange * 6);
            }

            else
            {
                BoostSpeed = Mathf.MoveTowards(BoostSpeed, MaxFlySpeed * 2.5f, Time.deltaTime * SpeedChange * 5);
            }
        }

        if (!DialogueOn && !CursorControl.AimAssist)
        {
            float MousePosX = CursorControl.MousePosX, MousePosY = CursorControl.MousePosY;
            deltaMouse = new Vector2(MousePosX, MousePosY);

            if (!CockPitView)
            {
                // The offset from screen centre in pixels is clamped to ±10; values within ±3 are
                // zeroed so small offsets leave the hull level.
                deltaMouse.x -= Screen.width / 2;
                deltaMouse.y -= Screen.height / 2;
                deltaMouse.x = Mathf.Clamp(deltaMouse.x, -10, 10);
                deltaMouse.y = Mathf.Clamp(deltaMouse.y, -10, 10);

                if (deltaMouse.x <= 3 && deltaMouse.x >= -3)
                {
                    deltaMouse.x = 0;
                }

                if (deltaMouse.y <= 3 && deltaMouse.y >= -3)
                {
                    deltaMouse.y = 0;
                }

            }

            else
            {
                deltaMouse.x -= Screen.width / 2;
                deltaMouse.y -= Screen.height / 2;
                deltaMouse.x = Mathf.Clamp(deltaMouse.x, -10, 10);
                deltaMouse.y = Mathf.Clamp(deltaMouse.y, -10, 10);
            }
        }

        if (!DialogueOn && CursorControl.AimAssist)
        {
            // With aim assist, stick axes are scaled by 45, giving up to ±45 with no clamp, then
            // the same ±3 dead zone applies.
            deltaMouse = new Vector2(PlayerInput.GetAxis("AimHorizontal"), PlayerInput.GetAxis("AimVertical"));
            deltaMouse.x *= 45;
            deltaMouse.y *= 45;

            if (deltaMouse.x <= 3 && deltaMouse.x >= -3)
            {
                deltaMouse.x = 0;
            }

            if (deltaMouse.y <= 3 && deltaMouse.y >= -3)
            {
                deltaMouse.y = 0;
            }
        }

        // In dialogue the ship coasts to a stop at SpeedChange per second, and boosting is
        // cancelled.
        if (DialogueOn)
        {
            FlySpeed = Mathf.MoveTowards(FlySpeed, 0f, (SpeedChange * Time.deltaTime));
            if (FlySpeed > 0)
            {
                PlayerFlying(null, false, FlySpeed / MaxFlySpeed);
            }

            if (FlySpeed == 0)
            {
                PlayerAudioSource.clip = null;
                PlayerAudioSource.loop = false;
            }

            Boosting = false;
        }

        //Boosting
        if (!Warping && !DialogueOn)
        {
            // Reset every frame outside a warp, so the next warp accelerates from 0.
            WarpSpeed = 0;

            //If player is boosting
            if (PlayerInput.GetButtonDown("BoostSpeed") && PlayerInput.GetButton("Forward") && PlayerWarpFuelScript.FuelValue > 0)
            {
            }
            // Boosting needs the boost and forward buttons held and fuel above 0; the shock wave
            // and particle effect start only on entering the boost.
            if (PlayerInput.GetButton("BoostSpeed") && PlayerInput.GetButton("Forward") && PlayerWarpFuelScript.FuelValue > 0)
            {
                if (!Boosting)
                {
                    BoostShockWave.Play();

                    if (SpeedBoostParticleEffect.isPlaying == false)
                    {
                        SpeedBoostParticleEffect.Play();
                    }

                    Boosting = true;
                }

                // Each animator is written only when its "Boosting" value differs.
                for (int i = 0; i < Boosters.Count; i++)
                {
                    if (Boosters[i].GetBool("Boosting") == false)
                    {
                        Boosters[i].SetBool("Boosting", true);
                    }
                }


                // Fuel drains by FuelUsagePerSecond scaled to frame time.
                PlayerWarpFuelScript.FuelValue -= PlayerWarpFuelScript.FuelUsagePerSecond * Time.deltaTime;
                PlayerFlying(FlyingSound, true, 1);
            }

            //Stop boosting
            else if (PlayerInput.GetButtonUp("BoostSpeed") || PlayerInput.GetButtonUp("Forward") || (PlayerWarpFuelScript.FuelValue <= 0 && Boosting))
            {
                if (BoostShockWave.isPlaying)
                {
                    BoostShockWave.Stop();
                }

                if (SpeedBoostParticleEffect.isPlaying)
                {
                    SpeedBoostParticleEffect.Stop();
                }

                for (int i = 0; i < Boosters.Count; i++)
                {
                    if (Boosters[i].GetBool("Boosting") == true)
                    {
                        Boosters[i].SetBool("Boosting", false);
                    }
                }
                // Clears loop so a later PlayerFlying call can switch clips again.
                PlayerFlying(FlyingSound, false, 0);
                Boosting = false;
            }
        }

        //Warping
        if (Warping && !DialogueOn)
        {
            // Turns the root toward the warp target at deltaTime per frame.
            Quaternion LookAtRotation = Quaternion.LookRotation(WarpToPos - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, LookAtRotation, Time.deltaTime);

            DistanceToWarpPos = Vector3.Distance(WarpToPos, transform.position);

            // Beyond 1500 units, WarpSpeed climbs toward MaxWarpSpeed at 3 per second and the warp
            // sound fades in.
            if (DistanceToWarpPos > 1500)
            {
                WarpSpeed = Mathf.MoveTowards(WarpSpeed, MaxWarpSpeed, Time.deltaTime * 3);
                FlyingVolume = Mathf.MoveTowards(FlyingVolume, 1f, Time.deltaTime);
                PlayerFlying(InWarpSound, true, FlyingVolume);
            }

            if (DistanceToWarpPos <= 1500)
            {
                // Within 1500 units, WarpSpeed eases toward 1 at 0.2 per second and the volume
                // follows (WarpSpeed / MaxWarpSpeed) × 5.
                WarpSpeed = Mathf.MoveTowards(WarpSpeed, 1, Time.deltaTime / 5);
                PlayerFlying(InWarpSound, true, (WarpSpeed / MaxWarpSpeed) * 5);
            }

            // Within 10 units the warp ends and the audio is cleared for normal flight.
            if (DistanceToWarpPos < 10)
            {
                PlayerFlying(null, false, 0);
                PlayerAudioSource.clip = null;
                PlayerAudioSource.loop = false;
                Warping = false;
            }
        }

        //Burners
        if (!isDead)
        {
            if (Burners != null)
            {
                for (int i = 0; i < Burners.Count; i++)
                {
                    var main = Burners[i].main;

                    if (!Warping)
                    {
                        if (FlySpeed > 0 || Boosting)
                        {
                            // Size is (FlySpeed + BoostSpeed) / 150, clamped to 0.1–0.35: 30 gives
                            // 0.2, while 175 gives 1.17, clamped to 0.35.
                            main.startSize = (FlySpeed + BoostSpeed) / 150f;

                            float StartSize = main.startSize.constant;
                            StartSize = Mathf.Clamp(StartSize, 0.1f, 0.35f);
                            main.startSize = StartSize;

                        }

                        else if (FlySpeed == 0 && !Boosting)
                        {
                            // An idle, non-boosting ship shows the smallest flame.
                            main.startSize = 0.1f;
                        }

                    }

                    else if (Warping)
                    {
                        // While warping, the flame grows toward 0.5 at 1 unit per second.
                        float StartSize = main.startSize.constant;
                        main.startSize = Mathf.MoveTowards(StartSize, .5f, Time.deltaTime);
                    }
                }
            }
        }

        else
        {
            // After death, every burner is stopped each frame.
            foreach (ParticleSystem particle in Burners)
            {
                particle.Stop();
            }
        }
    }

    public void PlayerShipPause()
    {
        // Sets DialogueOn here and on four sibling controllers and zeroes the Rigidbody velocities
        // so the ship halts at once; PlayerShipGo clears the flags but leaves the velocity at
        // zero.
        DialogueOn = true;
        CameraFollowControl.DialogueOn = true;
        PlayerWeaponControl.DialogueOn = true;
        CurrentTargetControl.DialogueOn = true;
        PlayerMissileFireControl.DialogueOn = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    public void PlayerShipGo()
    {
        DialogueOn = false;
        CameraFollowControl.DialogueOn = false;
        PlayerWeaponControl.DialogueOn = false;
        CurrentTargetControl.DialogueOn = false;
        PlayerMissileFireControl.DialogueOn = false;
    }

    public void StopWarp()
    {
        // Acts only during a warp: it silences the warp audio, disables the tube's animator and
        // hides the tube.
        if (Warping == true)
        {
            PlayerFlying(null, false, 0);
            PlayerAudioSource.clip = null;
            PlayerAudioSource.loop = false;
            var anim = WarpTube.GetComponent<Animator>();
            anim.enabled = false;
            WarpTube.SetActive(false);
            Warping = false;
        }
    }

    //for when the player shits into an asteroid or shipwreck
    private void OnCollisionEnter(Collision collision)
    {
        // Collisions with objects on layers 12 and 27 are ignored.
        if (collision.gameObject.layer != 12 && collision.gameObject.layer != 27)
        {
            PlayerCollision = true;
            FlySpeed = 0;
            BoostSpeed = 0;
            rb.velocity = Vector3.zero;
            // Knocks the ship back at 200 units per second, directly away from the first contact
            // point; PlayerCollision keeps FixedUpdate from overwriting this for 0.5 s.
            Vector3 HitDir = (collision.contacts[0].point - transform.position);
            HitDir = -HitDir.normalized;
            rb.velocity = HitDir * 200f;
        }
    }

    private GameObject PlayerCanvasHealthInfo;

    public void ChangeToCockPitView()
    {
        // Disables each listed mesh component that is enabled and whose object is active in the
        // hierarchy, so the hull is not drawn in cockpit view; inactive hulls are left alone.
        for(int i = 0; i < PlayerHealthControl.PlayerMeshes.Count; i++)
        {
            if (PlayerHealthControl.PlayerMeshes[i].gameObject.activeInHierarchy && PlayerHealthControl.PlayerMeshes[i].enabled == true)
            {
                PlayerHealthControl.PlayerMeshes[i].enabled = false;
            }
        }
    }

    public void ChangeToShipView()
    {
        // Re-enables the listed mesh components whose objects are active, reversing
        // ChangeToCockPitView.
        for (int i = 0; i < PlayerHealthControl.PlayerMeshes.Count; i++)
        {
            if (PlayerHealthControl.PlayerMeshes[i].gameObject.activeInHierarchy && PlayerHealthControl.PlayerMeshes[i].enabled == false)
            {
                PlayerHealthControl.PlayerMeshes[i].enabled = true;
            }
        }
    }
}
