/*
 * Drives an enemy ship's guns each frame. It picks the tracked target (the player or an AI
 * target), predicts where that target will be when a shot arrives, and fires pooled projectiles
 * from left and right muzzle positions, alternating sides. Plasma shots are used while the
 * target's shield is above zero and cannon shots once only hull remains, each gated by its own
 * rate-of-fire timer, a firing cone and a range. Every shot adds to a counter that triggers a
 * timed reload, and each shot's aim gets a random spread that tightens shot by shot and is reset
 * by a reload, thermal-hit expiry or disable. Update refreshes InterceptPoint with the static
 * intercept solver before any firing happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyWeaponController : MonoBehaviour
{
    /// <summary>
    /// Projectile speed, used only by the intercept calculation in Update to decide how far ahead
    /// of the target to aim.
    /// </summary>
    public float EnemyShotSpeed;
    /// <summary>
    /// Per-axis half-width of the random aim offset. Accuracy() shrinks it by 0.005 per shot, so
    /// from 0.1 it reaches zero after about 20 shots.
    /// </summary>
    public float EnemyAccuracy = 0.1f;
    /// <summary>
    /// Spread captured in OnEnable and restored after a reload, after a thermal hit expires and on
    /// disable.
    /// </summary>
    float InitialAccuracy;
    /// <summary>
    /// Seconds that must accumulate on PlasmaROF and GunROF between volleys.
    /// </summary>
    public float MaxPlasmaROF = 0.05f;
    public float MaxGunROF = 0.025f;
    /// <summary>
    /// Length in seconds of the reload pause once either shot counter reaches its cap.
    /// </summary>
    public float MaxReloadTime = 2.0f;
    /// <summary>
    /// Shot caps that trigger a reload. Every muzzle position fired adds one, so a side with three
    /// positions adds three per volley.
    /// </summary>
    public int MaxPlasmaShotCount = 5;
    public int MaxGunShotCount = 15;
    public int ShotScale = 1;
    /// <summary>
    /// Side that fires next; each Fire method flips it after a volley.
    /// </summary>
    public bool LeftSideShot;
    EnemyScoutController EnemyScoutControl;
    ActionController EnemyActionControl;

    /// <summary>
    /// Muzzle positions per side, shared by energy and cannon shots.
    /// </summary>
    public List<Transform> LeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> RightEnergyWeaponPos = new List<Transform>();

    Rigidbody ThisEnemyRigidbody;

    Vector3 PlayerPos;
    public GameObject Player;
    ShipMovement PlayerShipControl;
    Rigidbody PlayerRigidbody;

    /// <summary>
    /// Non-player target, cleared on disable so a reused pooled ship starts without an old target.
    /// </summary>
    public GameObject AITarget;
    /// <summary>
    /// Shield and hull of AITarget, refreshed in Update and reused by ShootAI. Both stay zero when
    /// no health component is assigned, which blocks firing at it.
    /// </summary>
    float AITargetShieldValue;
    float AITargetHullValue;
    public float EnemyShotRange = 750.0f;
    /// <summary>
    /// Half-angle in degrees of the firing cone around the ship's forward axis.
    /// </summary>
    public float MaxFiringAngle = 90.0f;

    /// <summary>
    /// Rate-of-fire timers. Each grows by deltaTime while its weapon is the one selected and is set
    /// to 0 by every shot.
    /// </summary>
    public float PlasmaROF;
    public float ShipEnergyDamage;
    public float GunROF;
    public float ShipCannonDamage;

    /// <summary>
    /// Reload state, set while either counter is at its cap. ReloadTimer advances only while no
    /// dialogue is running.
    /// </summary>
    public bool Reloading;
    public float ReloadTimer;
    public int PlasmaShotCount;
    public int GunShotCount;

    /// <summary>
    /// Muzzle flash pools. Each Control list is filled in OnEnable in the same order, so index i in
    /// a Control list belongs to the object at index i here.
    /// </summary>
    public List<GameObject> EnergyMuzzleFlash = new List<GameObject>();
    public List<GameObject> CannonMuzzleFlash = new List<GameObject>();
    public List<MuzzleFlashRandomize> EnergyMuzzleFlashControl = new List<MuzzleFlashRandomize>();
    public List<MuzzleFlashRandomize> CannonMuzzleFlashControl = new List<MuzzleFlashRandomize>();

    PlayerHealth PlayerHealthControl;
    PooledObjectController PooledObjectControl;
    public Transform PooledEnemyEnergyShotsHolder;

    /// <summary>
    /// Angles in degrees between this ship's forward axis and the direction to each target,
    /// measured from AngleCheckPos when one is set.
    /// </summary>
    public float PlayerAngle;
    public float AITargetAngle;
    public Transform AngleCheckPos;
    public Vector3 AITargetDir;

    //NEW GUN SOUND
    public AudioClip[] EnergyWeaponAudio;
    public AudioClip[] CannonWeaponAudio;
    public AudioSource WeaponAudioSource;

    EnemyHealthController EnemyHealthControl;
    /// <summary>
    /// While true, Update neither fires nor advances the reload timer.
    /// </summary>
    public bool DialogueOn;

    GameObject EnemyPlasmaShot;
    GameObject EnemyGunShot;
    EnemyShotController EnemyShotControl;

    private void Awake()
    {
        // Looked up again in OnEnable if still missing; needs an object tagged PooledObjects in
        // the scene.
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        LogMuzzleFlashes = false;
    }

    private void OnEnable()
    {
        // Per-spawn state is reset here because the component lives on pooled ships that are
        // disabled and re-enabled. The spread captured here is the value OnDisable restored.
        ThermalHit = false;
        InitialAccuracy = EnemyAccuracy;

        if (PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }
        // These lookups run only on the first enable; later enables of the same pooled object
        // reuse them.
        if (EnemyScoutControl == null)
        {
            EnemyScoutControl = GetComponent<EnemyScoutController>();
            ThisEnemyRigidbody = GetComponent<Rigidbody>();
            EnemyActionControl = GetComponent<ActionController>();
        }
        if (EnemyHealthControl == null)
        {
            EnemyHealthControl = GetComponent<EnemyHealthController>();
        }
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerRigidbody = Player.GetComponent<Rigidbody>();
            PlayerShipControl = Player.GetComponent<ShipMovement>();
            PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        }
        LeftSideShot = false;
        Reloading = false;
        DialogueOn = false;
        if (MainCam == null)
        {
            MainCam = Camera.main;
        }
        // Fills the flash control lists and hides every flash once per object. Without the flag,
        // each re-enable would append duplicates, making the control lists longer than the flash
        // lists they index into.
        if(!LogMuzzleFlashes)
        {
            for (int i = 0; i < EnergyMuzzleFlash.Count; i++)
            {
                EnergyMuzzleFlashControl.Add(EnergyMuzzleFlash[i].GetComponent<MuzzleFlashRandomize>());
            }
            for (int i = 0; i < EnergyMuzzleFlashControl.Count; i++)
            {
                EnergyMuzzleFlashControl[i].HideFlash();
            }
            for (int i = 0; i < CannonMuzzleFlash.Count; i++)
            {
                CannonMuzzleFlashControl.Add(CannonMuzzleFlash[i].GetComponent<MuzzleFlashRandomize>());
            }
            for (int i = 0; i < CannonMuzzleFlashControl.Count; i++)
            {
                CannonMuzzleFlashControl[i].HideFlash();
            }
            LogMuzzleFlashes = true;
        }
        if (WeaponAudioSource == null)
        {
            WeaponAudioSource = GetComponent<AudioSource>();
        }
    }

    private void OnDisable()
    {
        // Clears targets and undoes spread changes so the next activation from the pool starts
        // fresh.
        AITarget = null;
        TrackTargetRb = null;
        EnemyAccuracy = InitialAccuracy;
    }

    /// <summary>
    /// Returns a random offset added to the intercept point when a shot is aimed. Each component is
    /// drawn from [-EnemyAccuracy, EnemyAccuracy], then the spread shrinks by 0.005 and is floored
    /// at 0, so consecutive shots get tighter until a reload or thermal-hit expiry restores it.
    /// </summary>
    public Vector3 Accuracy()
    {
        float x = Random.Range(-EnemyAccuracy, EnemyAccuracy);
        float y = Random.Range(-EnemyAccuracy, EnemyAccuracy);
        float z = Random.Range(-EnemyAccuracy, EnemyAccuracy);

        Vector3 Accuracy = new Vector3(x, y, z);
        if (EnemyAccuracy > 0.0f)
        {
            EnemyAccuracy -= 0.005f;
        }

        if (EnemyAccuracy <= 0.0f)
        {
            EnemyAccuracy = 0.0f;
        }

        // While the player barrel-rolls, the offset is whole numbers from -5 to 4 per axis
        // (Unity's int Random.Range excludes the max), yet the spread above still decays.
        if (PlayerShipControl.BarrelRoll)
        {
            return new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
        }
        else
        {
            return Accuracy;
        }
    }

    // Update is called once per frame
    public bool ThermalHit;
    public float MaxThermalHitTime = 8.0f;
    public float ThermalHitTimer;
    /// <summary>
    /// Per-frame steps in order: thermal-hit spread, target choice and intercept refresh, reload
    /// countdown, then firing at the player and/or the AI target. InterceptPoint is refreshed
    /// before any Fire call so shots aim at this frame's prediction.
    /// </summary>
    void Update()
    {
        // A thermal hit forces the spread to 5 every frame, overriding Accuracy()'s decay, and
        // restores InitialAccuracy after MaxThermalHitTime seconds.
        if (ThermalHit == true)
        {
            if (EnemyAccuracy != 5.0f)
            {
                EnemyAccuracy = 5.0f;
            }
            ThermalHitTimer += Time.deltaTime;
            if (ThermalHitTimer >= MaxThermalHitTime)
            {
                ThermalHitTimer = 0.0f;
                EnemyAccuracy = InitialAccuracy;
                ThermalHit = false;
            }
        }
        // Chooses the motion to lead. The AI branch takes its position from the action
        // controller's AITarget. When neither branch matches, targetPosition and targetVelocity
        // keep the previous frame's values.
        if (EnemyActionControl.EnemyIsTrackingThis == AITarget && TrackTargetRb != null)
        {
            targetVelocity = TrackTargetRb.velocity;
            targetPosition = EnemyActionControl.AITarget.transform.position;
        }
        else if (EnemyActionControl.EnemyIsTrackingThis == Player)
        {
            targetVelocity = PlayerRigidbody.velocity;
            targetPosition = Player.transform.position;
        }
        shooterPosition = this.transform.position;
        shooterVelocity = ThisEnemyRigidbody.velocity;

        InterceptPoint = FirstOrderIntercept(shooterPosition, shooterVelocity, EnemyShotSpeed, targetPosition, targetVelocity);

        // A reload starts as soon as either counter reaches its cap, for example after 5 plasma
        // shots with the defaults. Nothing fires for MaxReloadTime seconds, then both counters and
        // the spread reset.
        if (PlasmaShotCount >= MaxPlasmaShotCount || GunShotCount >= MaxGunShotCount)
        {
            if (DialogueOn == false)
            {
                if (Reloading == false)
                {
                    Reloading = true;
                }

                ReloadTimer += Time.deltaTime;

                if (ReloadTimer >= MaxReloadTime)
                {
                    PlasmaShotCount = 0;
                    GunShotCount = 0;
                    ReloadTimer = 0.0f;
                    EnemyAccuracy = InitialAccuracy;
                    Reloading = false;
                }
            }
        }

        // Firing is skipped while reloading, dead or in dialogue.
        if (!Reloading && !EnemyHealthControl.isDead && !DialogueOn)
        {
            if (EnemyActionControl.EnemyIsTrackingThis == Player)
            {
                if (AngleCheckPos == null)
                {
                    Vector3 dir = Player.transform.position - transform.position;
                    PlayerAngle = Vector3.Angle(transform.forward, dir);
                }
                else
                {
                    Vector3 dir = Player.transform.position - AngleCheckPos.position;
                    PlayerAngle = Vector3.Angle(transform.forward, dir);
                }

                // Weapon choice follows the target's defences: plasma while shields remain, cannon
                // once shields are gone but hull remains, and nothing once both are zero.
                if (PlayerHealthControl.ShieldHealthValue > 0)
                {
                    PlasmaROF += Time.deltaTime;

                    // A volley needs the timer elapsed, the player inside the cone and nearer than
                    // EnemyShotRange; at 100° off-axis with the default 90° cone, nothing fires.
                    // The Fire call zeroes the timer, so the next volley waits another full
                    // interval.
                    if (PlasmaROF >= MaxPlasmaROF && PlayerAngle < MaxFiringAngle && EnemyActionControl.PlayerDistance < EnemyShotRange)
                    {
                        PlasmaROF = MaxPlasmaROF;
                        FireEnergyShot();
                    }
                }

                if (PlayerHealthControl.ShieldHealthValue <= 0 && PlayerHealthControl.HullHealthValue > 0)
                {
                    GunROF += Time.deltaTime;

                    if (GunROF >= MaxGunROF && PlayerAngle < MaxFiringAngle && EnemyActionControl.PlayerDistance < EnemyShotRange)
                    {
                        GunROF = MaxGunROF;
                        FireCannonShot();
                    }
                }
            }

            // Health is read from whichever health component is assigned. Both values start at
            // zero, and a later component overrides an earlier one, so FriendlyFighter takes
            // precedence.
            if (AITarget && AITarget.activeInHierarchy)
            {
                AITargetShieldValue = 0.0f;
                AITargetHullValue = 0.0f;

                if (AITargetHealthControl)
                {
                    AITargetShieldValue = AITargetHealthControl.ShieldHealthValue;
                    AITargetHullValue = AITargetHealthControl.HullHealthValue;
                }
                if (EscortTargetHealthControl)
                {
                    AITargetShieldValue = EscortTargetHealthControl.ShieldHealth;
                    AITargetHullValue = EscortTargetHealthControl.HullHealth;
                }
                if (FriendlyFighterHealthControl)
                {
                    AITargetShieldValue = FriendlyFighterHealthControl.ShieldHealth;
                    AITargetHullValue = FriendlyFighterHealthControl.HullHealth;
                }

                // Same cone, range and weapon-choice rules as for the player, using
                // AITargetDistance.
                if (EnemyActionControl.EnemyIsTrackingThis == AITarget)
                {
                    if (AngleCheckPos == null)
                    {
                        AITargetDir = AITarget.transform.position - transform.position;
                        AITargetAngle = Vector3.Angle(transform.forward, AITargetDir);
                    }
                    else
                    {
                        AITargetDir = AITarget.transform.position - AngleCheckPos.position;
                        AITargetAngle = Vector3.Angle(transform.forward, AITargetDir);
                    }

                    if (AITargetShieldValue > 0)
                    {
                        PlasmaROF += Time.deltaTime;

                        if (PlasmaROF >= MaxPlasmaROF && AITargetAngle < MaxFiringAngle && EnemyActionControl.AITargetDistance < EnemyShotRange)
                        {
                            PlasmaROF = (MaxPlasmaROF);
                            FireEnergyShot();
                        }
                    }
                    if (AITargetShieldValue <= 0 && AITargetHullValue > 0)
                    {
                        GunROF += Time.deltaTime;

                        if (GunROF >= MaxGunROF && AITargetAngle < MaxFiringAngle && EnemyActionControl.AITargetDistance < EnemyShotRange)
                        {
                            GunROF = (MaxGunROF);
                            FireCannonShot();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires one plasma shot from every muzzle position on the current side, then flips the side so
    /// volleys alternate. Each shot increments PlasmaShotCount, plays a random clip when the main
    /// camera is within 750 units, and takes a pooled projectile (capital ships use a separate
    /// pool). The shot is aimed at InterceptPoint plus a fresh Accuracy() offset and activated
    /// last. It borrows the first idle energy flash; if every flash is showing, the shot fires
    /// without one.
    /// </summary>
    public void FireEnergyShot()
    {
        if (LeftSideShot == false)
        {
            for (int t = 0; t < LeftEnergyWeaponPos.Count; t++)
            {
                PlasmaShotCount++;
                CamDistance = Vector3.Distance(this.transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {
                    PlayClip(EnergyWeaponAudio[Random.Range(0, EnergyWeaponAudio.Length)], true);
                }
                if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                {
                    EnemyPlasmaShot = PooledObjectControl.GetPooledEnemyPlasmaShotInstance(PooledObjectControl.EnemyPlasmaShots, this, LeftEnergyWeaponPos[t].position);
                }
                else
                {
                    EnemyPlasmaShot = PooledObjectControl.GetPooledEnemyCapPlasmaShotInstance(PooledObjectControl.EnemyCapShots, this, LeftEnergyWeaponPos[t].position);
                }
                EnemyPlasmaShot.transform.position = LeftEnergyWeaponPos[t].position;
                EnemyPlasmaShot.transform.LookAt(InterceptPoint + Accuracy());
                for (int i = 0; i < EnergyMuzzleFlashControl.Count; i++)
                {
                    if (EnergyMuzzleFlashControl[i].FlashShown == false)
                    {
                        EnergyMuzzleFlash[i].transform.position = LeftEnergyWeaponPos[t].position;
                        EnergyMuzzleFlash[i].transform.rotation = EnemyPlasmaShot.transform.rotation;
                        EnergyMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                PlasmaROF = 0.0f;
                EnemyPlasmaShot.SetActive(true);
            }

            LeftSideShot = true;
        }
        else if (LeftSideShot == true)
        {
            for (int t = 0; t < RightEnergyWeaponPos.Count; t++)
            {
                PlasmaShotCount++;
                CamDistance = Vector3.Distance(this.transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {
                    PlayClip(EnergyWeaponAudio[Random.Range(0, EnergyWeaponAudio.Length)], true);
                }
                if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                {
                    EnemyPlasmaShot = PooledObjectControl.GetPooledEnemyPlasmaShotInstance(PooledObjectControl.EnemyPlasmaShots, this, RightEnergyWeaponPos[t].position);
                }
                else
                {
                    EnemyPlasmaShot = PooledObjectControl.GetPooledEnemyCapPlasmaShotInstance(PooledObjectControl.EnemyCapShots, this, RightEnergyWeaponPos[t].position);
                }
                EnemyPlasmaShot.transform.position = RightEnergyWeaponPos[t].position;
                EnemyPlasmaShot.transform.LookAt(InterceptPoint + Accuracy());
                for (int i = 0; i < EnergyMuzzleFlashControl.Count; i++)
                {
                    if (EnergyMuzzleFlashControl[i].FlashShown == false)
                    {
                        EnergyMuzzleFlash[i].transform.position = RightEnergyWeaponPos[t].position;
                        EnergyMuzzleFlash[i].transform.rotation = EnemyPlasmaShot.transform.rotation;
                        EnergyMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                EnemyPlasmaShot.SetActive(true);
                PlasmaROF = 0.0f;
            }

            LeftSideShot = false;
        }
    }

    /// <summary>
    /// Same volley pattern as FireEnergyShot with the cannon pools, clips, flashes and
    /// GunShotCount. The side mapping is the other way round: with LeftSideShot false it fires from
    /// RightEnergyWeaponPos.
    /// </summary>
    public void FireCannonShot()
    {
        if (LeftSideShot == false)
        {
            for (int t = 0; t < RightEnergyWeaponPos.Count; t++)
            {
                GunShotCount++;
                CamDistance = Vector3.Distance(this.transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {
                    PlayClip(CannonWeaponAudio[Random.Range(0, CannonWeaponAudio.Length)], true);
                }
                if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                {
                    EnemyGunShot = PooledObjectControl.GetPooledEnemyGunShotInstance(PooledObjectControl.EnemyGunShots, this, RightEnergyWeaponPos[t].position);
                }
                else
                {
                    EnemyGunShot = PooledObjectControl.GetPooledEnemyCapGunShotInstance(PooledObjectControl.EnemyCapGun, this, RightEnergyWeaponPos[t].position);
                }
                EnemyGunShot.transform.position = RightEnergyWeaponPos[t].position;
                EnemyGunShot.transform.LookAt(InterceptPoint + Accuracy());

                for (int i = 0; i < CannonMuzzleFlashControl.Count; i++)
                {
                    if (CannonMuzzleFlashControl[i].FlashShown == false)
                    {
                        CannonMuzzleFlash[i].transform.position = RightEnergyWeaponPos[t].position;
                        CannonMuzzleFlash[i].transform.rotation = EnemyGunShot.transform.rotation;
                        CannonMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                EnemyGunShot.SetActive(true);
                GunROF = 0.0f;
            }

            LeftSideShot = true;
        }
        else if (LeftSideShot == true)
        {
            for (int t = 0; t < LeftEnergyWeaponPos.Count; t++)
            {
                GunShotCount++;
                CamDistance = Vector3.Distance(this.transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {
                    PlayClip(CannonWeaponAudio[Random.Range(0, CannonWeaponAudio.Length)], true);
                }
                if (EnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
                {
                    EnemyGunShot = PooledObjectControl.GetPooledEnemyGunShotInstance(PooledObjectControl.EnemyGunShots, this, LeftEnergyWeaponPos[t].position);
                }
                else
                {
                    EnemyGunShot = PooledObjectControl.GetPooledEnemyCapGunShotInstance(PooledObjectControl.EnemyCapGun, this, LeftEnergyWeaponPos[t].position);
                }
                EnemyGunShot.transform.position = LeftEnergyWeaponPos[t].position;
                EnemyGunShot.transform.LookAt(InterceptPoint + Accuracy());
                for (int i = 0; i < CannonMuzzleFlashControl.Count; i++)
                {
                    if (CannonMuzzleFlashControl[i].FlashShown == false)
                    {
                        CannonMuzzleFlash[i].transform.position = LeftEnergyWeaponPos[t].position;
                        CannonMuzzleFlash[i].transform.rotation = EnemyGunShot.transform.rotation;
                        CannonMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                EnemyGunShot.SetActive(true);
                GunROF = 0.0f;
            }

            LeftSideShot = false;
        }
    }

    /// <summary>
    /// Fires at once, skipping the cone and range checks in Update. It uses the shield and hull
    /// values cached by the last Update and needs the matching timer above zero, which holds only
    /// after Update has accumulated time since that weapon last fired.
    /// </summary>
    public void ShootAI()
    {
        if (AITargetShieldValue > 0 && PlasmaROF > 0)
        {
            FireEnergyShot();
        }
        if (AITargetShieldValue <= 0 && GunROF > 0 && AITargetHullValue > 0)
        {
            FireCannonShot();
        }
    }

    /// <summary>
    /// Player counterpart of ShootAI, reading the player's health directly rather than cached
    /// values.
    /// </summary>
    public void ShootPlayer()
    {
        if (PlayerHealthControl.ShieldHealthValue > 0 && PlasmaROF > 0)
        {
            FireEnergyShot();
        }
        if (PlayerHealthControl.ShieldHealthValue <= 0 && GunROF > 0 && PlayerHealthControl.HullHealthValue > 0)
        {
            FireCannonShot();
        }
    }

    #region TargetPrediction
    /// <summary>
    /// Predicts the aim point for a shot fired now at a target moving with constant velocity. It
    /// works in the shooter's frame (relative position and velocity), gets the flight time t from
    /// FirstOrderInterceptTime and returns targetPosition + t times the relative velocity; t = 0
    /// means aim at the target's current position.
    /// </summary>
    public static Vector3 FirstOrderIntercept(
        Vector3 shooterPosition,
        Vector3 shooterVelocity,
        float shotSpeed,
        Vector3 targetPosition,
        Vector3 targetVelocity)
    {
        Vector3 targetRelativePosition = targetPosition - shooterPosition;
        Vector3 targetRelativeVelocity = targetVelocity - shooterVelocity;
        float t = FirstOrderInterceptTime(
            shotSpeed,
            targetRelativePosition,
            targetRelativeVelocity);
        // Get target position at time t.
        return targetPosition + t * targetRelativeVelocity;
    }

    /// <summary>
    /// Finds the earliest non-negative t with |P + V t| = s t, i.e. (V·V − s²)t² + 2(V·P)t + P·P =
    /// 0. Example: P = (100,0,0), V = (0,10,0), s = 50 gives a = −2400, b = 0, c = 10000 and roots
    /// ±2.04. So t ≈ 2.04 and the aim point is (100, 20.4, 0), about 102 units away, which the shot
    /// covers in 2.04 s. Returns 0 when there is no solution or the target is nearly still relative
    /// to the shooter.
    /// </summary>
    public static float FirstOrderInterceptTime(
        float shotSpeed,
        Vector3 targetRelativePosition,
        Vector3 targetRelativeVelocity)
    {
        float velocitySquared = targetRelativeVelocity.sqrMagnitude;
        if (velocitySquared < 0.001f)
            return 0f;

        float a = velocitySquared - shotSpeed * shotSpeed;

        // handle similar velocities
        if (Mathf.Abs(a) < 0.001f)
        {
            float t = -targetRelativePosition.sqrMagnitude /
                (2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition));
            return Mathf.Max(t, 0f); // don't shoot back in time
        }
        float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
        float c = targetRelativePosition.sqrMagnitude;
        float determinant = b * b - 4f * a * c;

        if (determinant > 0f)
        { // determinant > 0; two intercept paths (most common)
            float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a);
            float t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);
            if (t1 > 0f)
            {
                if (t2 > 0f)
                    return Mathf.Min(t1, t2); // both are positive
                else
                    return t1; // only t1 is positive
            }
            else
                return Mathf.Max(t2, 0f); // don't shoot back in time
        }
        else if (determinant < 0f) // determinant < 0; no intercept path
            return 0f;
        else // determinant = 0; one intercept path, pretty much never happens
            return Mathf.Max(-b / (2f * a), 0f); // don't shoot back in time
    }
    #endregion

    /// <summary>
    /// Working values written by Update and passed to FirstOrderIntercept; InterceptPoint is the
    /// result every Fire call aims at.
    /// </summary>
    Vector3 targetVelocity;
    Vector3 targetPosition;
    Vector3 shooterPosition;
    Vector3 shooterVelocity;
    public Vector3 InterceptPoint;
    /// <summary>
    /// Velocity source for the AI target, used only while it is non-null and the action controller
    /// is tracking AITarget.
    /// </summary>
    public Rigidbody TrackTargetRb;

    //PlayClip
    public void PlayClip(AudioClip Clip, bool RandomPitch)
    {
        if (RandomPitch)
        {
            WeaponAudioSource.pitch = Random.Range(0.9f, 1.1f);
        }
        else
        {
            WeaponAudioSource.pitch = 1f;
        }
        WeaponAudioSource.PlayOneShot(Clip, 1f);
    }

    /// <summary>
    /// Health sources for AITarget, assigned from outside. Update reads every non-null one, with
    /// later ones winning.
    /// </summary>
    [HideInInspector]
    public EscortTargetHealthController EscortTargetHealthControl;
    [HideInInspector]
    public AITargetHealthController AITargetHealthControl;
    [HideInInspector]
    public FriendlyFighterHealthController FriendlyFighterHealthControl;

    /// <summary>
    /// Guards the one-time fill of the flash control lists in OnEnable.
    /// </summary>
    bool LogMuzzleFlashes;
    /// <summary>
    /// Main camera, whose distance decides whether weapon audio plays.
    /// </summary>
    Camera MainCam;
    float CamDistance;
    EnemyCapShotController CapShotControl;
    EnemyCapShotController EnemyCapGunControl;

    RaycastHit LineOfSightHit;
}
