/*
 * Drives the weapons of an AI-controlled friendly ship in Unity. Each frame, Update predicts where
 * the tracked target will be when a shot arrives, from positions and velocities relative to this
 * ship. Once any shot counter reaches its cap, it runs a shared reload. When the firing target
 * matches the one the action controller is tracking, and it is inside range and angle, Update
 * picks plasma against shields, guns against bare hull, or missiles, depending on WeaponClass. The
 * fire methods alternate sides on each volley and take one pooled projectile per mount on that
 * side, aiming it at the lead point plus random jitter. OnEnable must cache the sibling components
 * first; TrackTargetRb and Target are assigned from outside.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendlyFighterWeaponController : MonoBehaviour
{
    /// <summary>
    /// Read only in OnEnable, where it sets UsesMissiles, so a change made at runtime takes effect
    /// on the next enable.
    /// </summary>
    public WeaponType WeaponClass;
    public enum WeaponType
    {
        Guns,
        Missiles
    }

    public bool UsesMissiles;

    /// <summary>
    /// Projectile speed passed to the intercept solver; it should match the speed the pooled shots
    /// actually travel at, or the lead point will be off.
    /// </summary>
    public float ShotSpeed;
    /// <summary>
    /// Picks which side's mounts fire the next volley; every fire method flips it after a volley,
    /// so consecutive volleys alternate left and right.
    /// </summary>
    public bool LeftSideShot;

    TerranScoutMoveController MoveControl;
    FrendlyFighterActionController ActionControl;
    Rigidbody ThisRigidbody;

    Vector3 PlayerPos;
    public GameObject Player;
    Rigidbody PlayerRigidbody;
    public GameObject Target;
    /// <summary>
    /// This value and TargetHullValue are refreshed each frame from the target's
    /// EnemyHealthController and stay 0 when it has none, so no weapon branch fires at such a
    /// target. ShootAI also reads the cached values.
    /// </summary>
    float TargetShieldValue;
    float TargetHullValue;

    /// <summary>
    /// Seconds since the last plasma volley; each fire method resets its own timer to 0 for every
    /// projectile it spawns.
    /// </summary>
    public float PlasmaROF;
    public float ShipEnergyDamage;

    public float GunROF;
    public float ShipCannonDamage;

    /// <summary>
    /// Set while a reload is in progress; it blocks all firing in Update, but not direct calls to
    /// the fire methods.
    /// </summary>
    public bool Reloading;
    public float ReloadTimer;

    public int PlasmaShotCount;
    public int MissileShotCount;
    public float MissileROF;
    /// <summary>
    /// Half-width of the per-axis random offset, in world units, added to the aim point; 0.1 gives
    /// x, y and z each in the range -0.1 to 0.1.
    /// </summary>
    public float FighterAccuracy = 0.1f;

    public int GunShotCount;

    public float MaxPlasmaROF = 0.05f;
    public float MaxGunROF = 0.025f;
    public float MaxReloadTime = 2f;
    /// <summary>
    /// The caps count projectiles, not volleys, because counters rise once per mount. With two
    /// mounts per side and a cap of 5, the counts go 2, 4, 6, so reload starts after the third
    /// volley.
    /// </summary>
    public int MaxPlasmaShotCount = 5;
    public int MaxMissileShotCount = 5;
    public float MaxMissileROF = 0.5f;
    public float MissileScale = 1f;
    public int MaxGunShotCount = 15;
    /// <summary>
    /// Compared against ActionControl.TargetDistance, not a distance measured here.
    /// </summary>
    public float ShotRange = 750f;
    public int ShotScale = 1;
    /// <summary>
    /// Degrees between the forward of AngleCheckPos (or of this transform) and the direction to the
    /// target; the default 90 allows the whole front hemisphere.
    /// </summary>
    public float MaxFiringAngle = 90f;

    PlayerHealth PlayerHealthControl;
    PooledObjectController PooledObjectControl;

    public Transform PooledEnemyEnergyShotsHolder;


    public float PlayerAngle;
    public float TargetAngle;
    /// <summary>
    /// Optional reference point for the angle test, for ships whose guns don't face along the root
    /// transform's forward.
    /// </summary>
    public Transform AngleCheckPos;
    public Vector3 TargetDir;

    public AudioClip[] EnergyWeaponAudio;
    public AudioClip[] CannonWeaponAudio;
    public AudioSource WeaponAudioSource;

    FriendlyFighterHealthController HealthControl;

    /// <summary>
    /// Spawn points for every weapon type, including missiles and cannons; a side with an empty
    /// list fires nothing on its turn.
    /// </summary>
    public List<Transform> LeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> RightEnergyWeaponPos = new List<Transform>();

    /// <summary>
    /// Each pool of flash objects is paired index for index with its Control list, which is filled
    /// from it in OnEnable.
    /// </summary>
    public List<GameObject> EnergyMuzzleFlash = new List<GameObject>();
    public List<GameObject> CannonMuzzleFlash = new List<GameObject>();

    public List<MuzzleFlashRandomize> EnergyMuzzleFlashControl = new List<MuzzleFlashRandomize>();
    public List<MuzzleFlashRandomize> CannonMuzzleFlashControl = new List<MuzzleFlashRandomize>();

    public bool DialogueOn;
    /// <summary>
    /// Makes sure the Control lists are filled only once per object lifetime: Awake clears it, and
    /// the first OnEnable fills the lists and sets it, so re-enabling a pooled ship doesn't append
    /// duplicates.
    /// </summary>
    bool LogMuzzleFlashes;

    public bool HaveWeaponsPlacementsTrackTarget;
    /// <summary>
    /// Transforms turned each frame toward the jittered lead point when
    /// HaveWeaponsPlacementsTrackTarget is on.
    /// </summary>
    public Transform[] WeaponPlacements;


    /// <summary>
    /// World-space aim point recomputed every Update; the fire methods aim at it.
    /// </summary>
    public Vector3 InterceptPoint;
    /// <summary>
    /// These keep their last values whenever there is no target or no TrackTargetRb, so the lead
    /// point then refers to the last known target state.
    /// </summary>
    private Vector3 targetVelocity;
    private Vector3 targetPosition;
    private Vector3 shooterPosition;
    private Vector3 shooterVelocity;
    [HideInInspector]
    public Rigidbody TrackTargetRb;

    /// <summary>
    /// Throws if no object carries the PooledObjects tag or it lacks the controller.
    /// </summary>
    void Awake()
    {
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        LogMuzzleFlashes = false;
    }

    private void OnEnable()
    {
        // Repeats the Awake lookup in case OnEnable runs before the reference is set.
        if (PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        // One null check on MoveControl guards all three lookups, so the rigidbody and action
        // controller are fetched only together with it.
        if (MoveControl == null)
        {
            MoveControl = GetComponent<TerranScoutMoveController>();
            ThisRigidbody = GetComponent<Rigidbody>();
            ActionControl = GetComponent<FrendlyFighterActionController>();
        }

        if (HealthControl == null)
        {
            HealthControl = GetComponent<FriendlyFighterHealthController>();
        }

        if (Player == null)
        {
            // Requires an object tagged Player; Player.GetComponent would throw if none exists.
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerRigidbody = Player.GetComponent<Rigidbody>();
            PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        }

        if (WeaponClass == WeaponType.Guns)
        {
            UsesMissiles = false;
        }
        else
        {
            UsesMissiles = true;
        }

        if (MainCam == null)
        {
            MainCam = Camera.main;
        }

        // Clears per-life state so that a recycled ship starts with the left side, no reload
        // pending and no dialogue pause.
        LeftSideShot = false;
        Reloading = false;
        DialogueOn = false;
        // Fetches each flash's MuzzleFlashRandomize and hides every flash before any firing.
        if (!LogMuzzleFlashes)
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

    /// <summary>
    /// Drops the firing target so a pooled ship that is enabled again doesn't resume shooting its
    /// previous target.
    /// </summary>
    void OnDisable()
    {
        Target = null;
    }

    /// <summary>
    /// Solves |P + V t| = s t for time t, which expands to (V·V − s²)t² + 2(V·P)t + P·P = 0. It
    /// returns the smallest positive root, or 0 when there isn't one; a result of 0 makes the
    /// caller aim at the target's current position.
    /// </summary>
    public static float FirstOrderInterceptTime(
     float shotSpeed,
     Vector3 targetRelativePosition,
     Vector3 targetRelativeVelocity)
    {
        float velocitySquared = targetRelativeVelocity.sqrMagnitude;
        // A target nearly at rest relative to the shooter needs no lead.
        if (velocitySquared < 0.001f)
            return 0f;

        float a = velocitySquared - shotSpeed * shotSpeed;
        float t;
        // When the shot and the target have equal speed the equation becomes linear. For example,
        // P=(100,0,0), V=(-10,0,0) and s=10 give t = -10000/(2·-1000) = 5. The target moves to 50
        // while the shot also covers 50. A receding target gives a negative t, which is clamped to
        // 0.
        if (Mathf.Abs(a) < 0.001f)
        {
            t = -targetRelativePosition.sqrMagnitude /
                (2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition));
            t = Mathf.Max(t, 0f);
        }
        else
        {
            float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
            float c = targetRelativePosition.sqrMagnitude;
            float determinant = b * b - 4f * a * c;

            // Two real roots: the smaller positive one is the earliest hit. For example,
            // P=(100,0,0), V=(0,10,0) and s=20 give a=-300, b=0 and c=10000. The roots are ±5.77,
            // so t=5.77, when the target is at (100,57.7), 115.5 away, which equals 20·5.77.
            if (determinant > 0f)
            {
                float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a);
                float t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);
                if (t1 > 0f)
                {
                    if (t2 > 0f)
                        t = Mathf.Min(t1, t2);
                    else
                        t = t1;
                }
                else
                {
                    t = Mathf.Max(t2, 0f);
                }
            }
            else if (determinant < 0f)
            {
                t = 0f;
            }
            else
            {
                t = Mathf.Max(-b / (2f * a), 0f);
            }
        }

        return t;
    }

    /// <summary>
    /// Adds relative velocity times t to the target's current world position, which builds the
    /// shooter's own motion into the lead.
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
        return targetPosition + t * (targetRelativeVelocity);
    }

    /// <summary>
    /// A fresh value on each call, so every projectile and placement gets its own offset.
    /// </summary>
    public Vector3 Accuracy() // apply random "inaccuracy" to shots
    {
        float x = Random.Range(-FighterAccuracy, FighterAccuracy);
        float y = Random.Range(-FighterAccuracy, FighterAccuracy);
        float z = Random.Range(-FighterAccuracy, FighterAccuracy);
        Vector3 randomAccuracy = new Vector3(x,y,z);

        return randomAccuracy;
    }

    void Update()
    {
        // Tracking data comes from ActionControl.Target, while the firing gate below uses this
        // component's Target field; the two are linked only by the TrackingThis check.
        if (ActionControl.Target && TrackTargetRb != null)
        {
            targetVelocity = TrackTargetRb.velocity;
            targetPosition = ActionControl.Target.transform.position;
        }

        shooterPosition = transform.position;
        shooterVelocity = ThisRigidbody.velocity;

        InterceptPoint = FirstOrderIntercept(
        shooterPosition,
        shooterVelocity,
        ShotSpeed,
        targetPosition,
        targetVelocity);

        if (HaveWeaponsPlacementsTrackTarget)
        {
            foreach (var point in WeaponPlacements)
            {
                point.transform.LookAt(InterceptPoint + Accuracy());
            }
        }
        // Any one counter at its cap starts a reload. The timer advances only while no dialogue is
        // on. After MaxReloadTime seconds (2 by default) all three counters reset together.
        if (PlasmaShotCount >= MaxPlasmaShotCount || GunShotCount >= MaxGunShotCount || MissileShotCount >= MaxMissileShotCount)
        {
            if (!DialogueOn)
            {
                Reloading = true;
                ReloadTimer += Time.deltaTime;
                if (ReloadTimer >= MaxReloadTime)
                {
                    PlasmaShotCount = 0;
                    GunShotCount = 0;
                    MissileShotCount = 0;
                    ReloadTimer = 0;
                    Reloading = false;
                }
            }

        }

        // Firing also stops while the ship is dead, during dialogue, or when the target is
        // inactive in the hierarchy.
        if (!Reloading && !HealthControl.isDead && !DialogueOn && Target && Target.activeInHierarchy)
        {
            TargetShieldValue = 0;
            TargetHullValue = 0;
            // A target without EnemyHealthController keeps both values at 0.
            if (Target.GetComponent<EnemyHealthController>())
            {
                EnemyHealthController TargetHealthControl = Target.GetComponent<EnemyHealthController>();

                TargetShieldValue = TargetHealthControl.ShieldHealth;
                TargetHullValue = TargetHealthControl.HullHealth;
            }
            
             // Fires only at the object the action controller is currently steering toward.
             if (ActionControl.TrackingThis == Target)
             {
                if (AngleCheckPos == null)
                 {
                     TargetDir = Target.transform.position - transform.position;
                     TargetAngle = Vector3.Angle(transform.forward, TargetDir);
                 }

                 else 
                 {
                     TargetDir = Target.transform.position - AngleCheckPos.position;
                     TargetAngle = Vector3.Angle(AngleCheckPos.forward, TargetDir);
                 }

                if (!UsesMissiles)
                {
                    if (TargetShieldValue > 0)
                    {
                        PlasmaROF += Time.deltaTime;
                        if (PlasmaROF >= MaxPlasmaROF && TargetAngle <= MaxFiringAngle)
                        {
                            if (ActionControl.TargetDistance < ShotRange)
                            {
                                // The timer is pinned at the cap before the fire method resets it
                                // to 0 for each projectile. If the side's mount list is empty, the
                                // timer stays at the cap, so the other side fires on the next
                                // frame.
                                PlasmaROF = MaxPlasmaROF;
                                FireEnergyShot();
                            }
                        }
                    }
                    // This condition excludes the plasma one, so at most one weapon type fires in
                    // a frame.
                    if (TargetShieldValue <= 0 && TargetHullValue > 0) // Only use guns if they have no shields
                    {
                        GunROF += Time.deltaTime;
                        if (GunROF >= MaxGunROF && TargetAngle <= MaxFiringAngle)
                        {
                            if (ActionControl.TargetDistance < ShotRange)
                            {
                                GunROF = MaxGunROF;
                                FireCannonShot();
                            }
                        }
                    }
                }

                if (UsesMissiles)
                {
                    // Missiles fire at anything with shields or hull left.
                    if (TargetShieldValue > 0 || TargetHullValue > 0)
                    {
                        MissileROF += Time.deltaTime;
                        if (MissileROF >= MaxMissileROF && TargetAngle <= MaxFiringAngle)
                        {
                            if (ActionControl.TargetDistance < ShotRange)
                            {
                                MissileROF = MaxMissileROF;
                                FireMissile();
                            }
                        }
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Missiles spawn from the same mount lists as the energy weapons and use the energy muzzle
    /// flashes. Each missile is handed ActionControl.Target to follow and is marked as not fired by
    /// the player.
    /// </summary>
    public void FireMissile()
    {
        if (!LeftSideShot)
        {

            for (int j = 0; j < LeftEnergyWeaponPos.Count; ++j)
            {
                MissileShotCount++;
                // The missile is placed and configured before SetActive, so its own enable logic
                // sees the final values.
                MissileShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlayerMissiles);
                MissileShotControl = MissileShot.GetComponent<MissileController>();
                MissileShotControl.InitialFiredPos = LeftEnergyWeaponPos[j].position;

                MissileShotControl.FiredByPlayer = false;
                MissileShotControl.Target = ActionControl.Target;

                MissileShotControl.MissileScale = MissileScale;

                MissileShot.transform.position = LeftEnergyWeaponPos[j].position;

                // Uses the first flash that isn't already showing; if every flash is showing, this
                // projectile gets none.
                for (int i = 0; i < EnergyMuzzleFlashControl.Count; ++i)
                {
                    if (!EnergyMuzzleFlashControl[i].FlashShown)
                    {
                        EnergyMuzzleFlash[i].transform.position = LeftEnergyWeaponPos[j].position;
                        EnergyMuzzleFlash[i].transform.rotation = MissileShot.transform.rotation;
                        EnergyMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }

                MissileROF = 0;
                MissileShot.SetActive(true);
            }
            LeftSideShot = true;
        }
        else if (LeftSideShot)
        {

            for (int j = 0; j < RightEnergyWeaponPos.Count; ++j)
            {
                MissileShotCount++;

                MissileShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlayerMissiles);
                MissileShotControl = MissileShot.GetComponent<MissileController>();
                MissileShotControl.InitialFiredPos = RightEnergyWeaponPos[j].position;

                MissileShotControl.FiredByPlayer = false;
                MissileShotControl.Target = ActionControl.Target;

                MissileShotControl.MissileScale = MissileScale;

                MissileShot.transform.position = RightEnergyWeaponPos[j].position;

                for (int i = 0; i < EnergyMuzzleFlashControl.Count; ++i)
                {
                    if (!EnergyMuzzleFlashControl[i].FlashShown)
                    {
                        EnergyMuzzleFlash[i].transform.position = RightEnergyWeaponPos[j].position;
                        EnergyMuzzleFlash[i].transform.rotation = MissileShot.transform.rotation;
                        EnergyMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                MissileShot.SetActive(true);
                MissileROF = 0;
            }
            LeftSideShot = false;
        }
    }

    /// <summary>
    /// Fires one plasma projectile per mount on the current side. Capital ships draw from their own
    /// pool, while other ships share the player's plasma pool and pass this controller to it.
    /// </summary>
    public void FireEnergyShot()
    {
        if (!LeftSideShot)
        {
            for (int j = 0; j < LeftEnergyWeaponPos.Count; ++j)
            {
                PlasmaShotCount++;

                // Sound is played only when the main camera is within 750 units, checked
                // separately for each mount.
                CamDistance = Vector3.Distance(transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {
                    PlayClip(EnergyWeaponAudio[Random.Range(0, EnergyWeaponAudio.Length)], true);

                }
                if (HealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                {

                    PlasmaShot = PooledObjectControl.GetPooledFriendlyAIPlasmaShotInstance(PooledObjectControl.PlayerPlasmaShots, this, LeftEnergyWeaponPos[j].position);
                }
                else
                {
                    PlasmaShot = PooledObjectControl.GetPooledTerranCapPlasmaShotInstance(PooledObjectControl.TerranCapShots, this, LeftEnergyWeaponPos[j].position);
                }
                PlasmaShot.transform.position = LeftEnergyWeaponPos[j].position;
                // Every projectile gets its own random offset around the shared lead point.
                PlasmaShot.transform.LookAt(InterceptPoint + Accuracy());
                for (int i = 0; i < EnergyMuzzleFlashControl.Count; ++i)
                {
                    if (!EnergyMuzzleFlashControl[i].FlashShown)
                    {
                        EnergyMuzzleFlash[i].transform.position = LeftEnergyWeaponPos[j].position;
                        EnergyMuzzleFlash[i].transform.rotation = PlasmaShot.transform.rotation;
                        EnergyMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                PlasmaROF = 0;
                // Activated last so that the projectile starts with its final position and
                // orientation.
                PlasmaShot.SetActive(true);
            }
            LeftSideShot = true;
        }
        else if (LeftSideShot)
        {
            for (int j = 0; j < RightEnergyWeaponPos.Count; ++j)
            {
                PlasmaShotCount++;

                CamDistance = Vector3.Distance(transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {
                    PlayClip(EnergyWeaponAudio[Random.Range(0, EnergyWeaponAudio.Length)], true);
                }
                if (HealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                {
                    PlasmaShot = PooledObjectControl.GetPooledFriendlyAIPlasmaShotInstance(PooledObjectControl.PlayerPlasmaShots, this, RightEnergyWeaponPos[j].position);
                }
                else
                {
                    PlasmaShot = PooledObjectControl.GetPooledTerranCapPlasmaShotInstance(PooledObjectControl.TerranCapShots, this, RightEnergyWeaponPos[j].position);
                }
                PlasmaShot.transform.position = RightEnergyWeaponPos[j].position;
                PlasmaShot.transform.LookAt(InterceptPoint + Accuracy());
                for (int i = 0; i < EnergyMuzzleFlashControl.Count; ++i)
                {
                    if (!EnergyMuzzleFlashControl[i].FlashShown)
                    {
                        EnergyMuzzleFlash[i].transform.position = RightEnergyWeaponPos[j].position;
                        EnergyMuzzleFlash[i].transform.rotation = PlasmaShot.transform.rotation;
                        EnergyMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                PlasmaShot.SetActive(true);
                PlasmaROF = 0;
            }
            LeftSideShot = false;
        }

    }


    /// <summary>
    /// Matches FireEnergyShot, but uses the gun pools, the cannon audio, the cannon flash lists and
    /// GunShotCount. It still spawns from the energy mount lists.
    /// </summary>
    public void FireCannonShot() // Version using object pooling
    {
        if (!LeftSideShot)
        {
            for (int j = 0; j < LeftEnergyWeaponPos.Count; ++j)
            {
                GunShotCount++;

                CamDistance = Vector3.Distance(transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {

                    PlayClip(CannonWeaponAudio[Random.Range(0, CannonWeaponAudio.Length)], true);
                }
                if (HealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                {
                    GunShot = PooledObjectControl.GetPooledFriendlyAIGunShotInstance(PooledObjectControl.PlayerGunShots, this, LeftEnergyWeaponPos[j].position);
                }
                else
                {
                    GunShot = PooledObjectControl.GetPooledTerranCapGunShotInstance(PooledObjectControl.TerranCapGun, this, LeftEnergyWeaponPos[j].position);
                }
                GunShot.transform.position = LeftEnergyWeaponPos[j].position;
                GunShot.transform.LookAt(InterceptPoint + Accuracy());
                for (int i = 0; i < CannonMuzzleFlashControl.Count; ++i)
                {
                    if (!CannonMuzzleFlashControl[i].FlashShown)
                    {
                        CannonMuzzleFlash[i].transform.position = LeftEnergyWeaponPos[j].position;
                        CannonMuzzleFlash[i].transform.rotation = GunShot.transform.rotation;
                        CannonMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                GunShot.SetActive(true);
                GunROF = 0;
            }
            LeftSideShot = true;
        }
        else if (LeftSideShot)
        {
            for (int j = 0; j < RightEnergyWeaponPos.Count; ++j)
            {
                GunShotCount++;

                CamDistance = Vector3.Distance(transform.position, MainCam.transform.position);
                if (CamDistance < 750)
                {

                    PlayClip(CannonWeaponAudio[Random.Range(0, CannonWeaponAudio.Length)], true);
                }
                if (HealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                {
                    GunShot = PooledObjectControl.GetPooledFriendlyAIGunShotInstance(PooledObjectControl.PlayerGunShots, this, RightEnergyWeaponPos[j].position);
                }
                else
                {
                    GunShot = PooledObjectControl.GetPooledTerranCapGunShotInstance(PooledObjectControl.TerranCapGun, this, RightEnergyWeaponPos[j].position);
                }
                GunShot.transform.position = RightEnergyWeaponPos[j].position;
                GunShot.transform.LookAt(InterceptPoint + Accuracy());
                for (int i = 0; i < CannonMuzzleFlashControl.Count; ++i)
                {
                    if (!CannonMuzzleFlashControl[i].FlashShown)
                    {
                        CannonMuzzleFlash[i].transform.position = RightEnergyWeaponPos[j].position;
                        CannonMuzzleFlash[i].transform.rotation = GunShot.transform.rotation;
                        CannonMuzzleFlashControl[i].ShowFlash();
                        break;
                    }
                }
                GunShot.SetActive(true);
                GunROF = 0;
            }
            LeftSideShot = false;
        }

    }

    /// <summary>
    /// Chooses a weapon from the values cached by the most recent Update, skipping the range,
    /// angle, reload and dialogue checks that Update applies.
    /// </summary>
    public void ShootAI()
    {
        if (TargetShieldValue > 0 && PlasmaROF > 0)
        {
            // Fire  plasma energy weapons To damage enemy shields

            FireEnergyShot();
        }
        if (TargetShieldValue <= 0 && GunROF > 0 && TargetHullValue > 0) // Only use guns if they have no shields
                                                                         // Fire projectile cannon weapons to damage enemy hull
        {
            FireCannonShot();
        }
    }

    /// <summary>
    /// Random pitch varies between 0.9 and 1.1. The pitch is set on the shared source, so it
    /// affects any clip played through that source, not just this one.
    /// </summary>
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
    /// Scratch references that are overwritten for each projectile spawned.
    /// </summary>
    GameObject PlasmaShot;
    GameObject GunShot;
    GameObject MissileShot;

    PlayerGunShotController GunShotControl;

    TerranCapShotController CapEnergyShotControl;
    TerranCapShotController CapGunShotControl;

    PlayerPlasmaShotController EnergyShotControl;
    MissileController MissileShotControl;

    /// <summary>
    /// Set in OnEnable from Camera.main; used only for the audio distance check.
    /// </summary>
    Camera MainCam;
    float CamDistance;

}
