/*
 * Drives an automated turret that gathers nearby enemies through a sphere trigger, locks onto the
 * closest one in range and fires pooled projectiles at it. OnTriggerEnter and OnTriggerExit keep
 * the Enemies list up to date. Update calls FindSceneEnemies when no target is held, and drops the
 * target once it leaves range or deactivates. FindSceneEnemies also passes the target to the
 * tracking component on the same object. A cannon turret fires energy shots while the target's
 * shield is up and gun shots once it is gone; a missile turret fires on its own timer. Energy and
 * gun shots count toward a shared reload that pauses all firing.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendlyTurretWeaponController : MonoBehaviour {

    public enum TurretType
    {
        Cannon,
        Missile
    }

    /// <summary>
    /// Muzzle point that sets the spawn position, rotation and flash placement for every projectile
    /// type.
    /// </summary>
    public Transform WeaponPos;
    public GameObject AITarget;
    /// <summary>
    /// Refreshed each frame while a target is held; compared against TurretShotRange both to drop
    /// the target and to gate every weapon.
    /// </summary>
    public float AITargetDistance;
    public float PlasmaROF; //Rate of fire for instaling new plasma shot game obejcts
    public float GunROF; //Rate of fire for instaling new player shot game objects
    /// <summary>
    /// Missile cadence: accumulates only while a missile turret is able to fire, and a missile
    /// leaves when it reaches MaxMissileROFTime.
    /// </summary>
    public float MissileROFTimer;
    public float MaxMissileROFTime;
    public bool Reloading;
    public float ReloadTimer;
    /// <summary>
    /// Reaching either maximum starts the reload, and the reload clears both counters together;
    /// missiles are never counted.
    /// </summary>
    public int PlasmaShotCount;
    public int GunShotCount;

    public TurretType Type;

    public float EnergyDamage = 1;
    public float MaxPlasmaROF = 0.05f;
    public float GunDamage = 1;
    public float MaxGunROF = 0.025f;
    public float MaxReloadTime = 2;
    public int MaxPlasmaShotCount = 5;
    public int MaxGunShotCount = 15;
    public float TurretShotRange = 750.0f;
    public float ShotSpeed = 1000.0f;
    public float AITargetAngle;
    public Vector3 AITargetDir;
    /// <summary>
    /// Filled by the trigger callbacks; it may hold destroyed or inactive objects until
    /// FindSceneEnemies prunes them.
    /// </summary>
    public List<GameObject> Enemies = new List<GameObject>();
    List<GameObject> CollectAllEnemies = new List<GameObject>();
    public float ShotScale = 1f;

    /// <summary>
    /// Starts as this object's own health component from OnEnable. FindSceneEnemies replaces it
    /// with the target's, so the firing checks in Update read the target's shield and hull.
    /// </summary>
    EnemyHealthController EnemyHealthControl;
    EnemyHealthController NewEnemyHealthControl;
    PooledObjectController PooledObjectControl;

    public Transform PooledEnergyShotsHolder;

    public AudioClip[] EnergyWeaponAudio;
    public AudioClip[] CannonWeaponAudio;
    public AudioSource WeaponAudioSource;

    public bool DialogueOn;

    public GameObject EnergyMuzzleFlash;
    public GameObject CannonMuzzleFlash;
    TurretTrackingController TurretTrackingControl;

    private SphereCollider EnemyFindTrigger;
    GameObject GunShot;
    GameObject PlayerMissile;
    GameObject EnergyShot;
    private float Distance;
    private float TargetDistance;
    Vector3 PreviousPos;

    MuzzleFlashRandomize EnergyMuzzleFlashControl;
    MuzzleFlashRandomize CannonMuzzleFlashControl;

    //store shot controllers to save on get component calls every time a shot is created
    PlayerGunShotController ShotControl;
    PlayerPlasmaShotController EnergyShotControl;
    MissileController MissileControl;


    /// <summary>
    /// Clearing the target makes a reused turret search afresh on its next enable instead of
    /// keeping an old lock.
    /// </summary>
    private void OnDisable()
    {        AITarget = null;

    }

    private void OnEnable()
    {
        // Each lookup sits behind a null check because OnEnable runs on every re-enable while the
        // cached references are kept.
        if (PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        if (EnemyHealthControl == null)
        {
            EnemyHealthControl = GetComponent<EnemyHealthController>();
        }

        if (TurretTrackingControl == null)
        {
            TurretTrackingControl = GetComponent<TurretTrackingController>();
        }

        if (EnemyFindTrigger == null)
        {
            EnemyFindTrigger = GetComponent<SphereCollider>();
        }

        // Only the reload and dialogue flags reset on enable; the shot counters and reload timer
        // keep their values.
        Reloading = false;

        DialogueOn = false;
        if (EnergyMuzzleFlashControl == null)
        {
            EnergyMuzzleFlashControl = EnergyMuzzleFlash.GetComponent<MuzzleFlashRandomize>();
        }

        if (CannonMuzzleFlashControl == null)
        {
            CannonMuzzleFlashControl = CannonMuzzleFlash.GetComponent<MuzzleFlashRandomize>();
        }
    }
    

    // Update is called once per frame
    void Update() {
        //the enemy find trigger is only active while stationary to conserve resources
        if (transform.position != PreviousPos && EnemyFindTrigger != null && EnemyFindTrigger.enabled) //if I'm moving then turn off
        {
            EnemyFindTrigger.enabled = false;
        }

        if (transform.position == PreviousPos && EnemyFindTrigger != null && !EnemyFindTrigger.enabled) //if I'm not fmoving then leave on
        {
            EnemyFindTrigger.enabled = true;
        }
                
        // PreviousPos is updated after both checks, so they always compare against last frame's
        // position. The trigger is off in any frame the turret moved and back on in the first
        // frame it holds still.
        if (PreviousPos != this.transform.position)
        {
            PreviousPos = this.transform.position;
        }

        // Search only when nothing is locked; a held target stays until it leaves range or
        // deactivates, even if a closer enemy appears.
        if (AITarget == null && Enemies.Count != 0) //finding the enemy to target
        {
            FindSceneEnemies();
        }

        if (AITarget)
        {
            AITargetDistance = Vector3.Distance(transform.position, AITarget.transform.position);

            // activeInHierarchy catches pooled enemies that were switched off rather than
            // destroyed.
            if (AITargetDistance > TurretShotRange || !AITarget.activeInHierarchy)
            {
                AITarget = null;

                if (Enemies.Count != 0)
                {
                    FindSceneEnemies();
                }
            }
        }

        // Example: with MaxGunShotCount 15 and MaxGunROF 0.025 at 60 frames per second, a gun shot
        // leaves every second frame. After about half a second of fire, a two-second reload
        // follows before any weapon fires again.
        if (PlasmaShotCount >= MaxPlasmaShotCount || GunShotCount >= MaxGunShotCount)
        {
            // The reload timer stands still while dialogue is on.
            if (!DialogueOn)
            {
                Reloading = true;
                ReloadTimer += Time.deltaTime;

                if (ReloadTimer >= MaxReloadTime)
                {
                    PlasmaShotCount = 0;
                    GunShotCount = 0;
                    ReloadTimer = 0;
                    Reloading = false;
                }
            }
        }

        if (AITarget != null)
        {
            if (Type == TurretType.Cannon && !Reloading && !EnemyHealthControl.isDead && !DialogueOn)
            {
                // Weapon choice follows the target's state: energy shots while its shield is above
                // zero, cannon shots once the shield is gone and hull remains.
                if (EnemyHealthControl.ShieldHealth > 0)
                {
                    //increment plasma rate of firefor plasma shot object creation
                    PlasmaROF += Time.deltaTime;
                    if (PlasmaROF >= MaxPlasmaROF && AITargetDistance < TurretShotRange)
                    {
                        PlasmaROF = MaxPlasmaROF; //creates a delay between creating each new player shot bullet
                        FireEnergyShot();
                        // The timer restarts at zero after each shot, so leftover time is dropped
                        // and at most one shot leaves per frame.
                        PlasmaROF = 0;
                    }
                }

                if (EnemyHealthControl.ShieldHealth <= 0 && EnemyHealthControl.HullHealth > 0 && !DialogueOn)
                {
                    //increment gun rate of firefor plasma shot object creation
                    GunROF += Time.deltaTime;
                    if (GunROF >= MaxGunROF && AITargetDistance < TurretShotRange)
                    {
                        GunROF = MaxGunROF; //creates a delay between creating each new player shot bullet
                        FireCannonShot();
                        GunROF = 0;
                    }
                }
            }

            // Missiles skip the shield check and the shot counters; only their own timer and the
            // shared Reloading flag limit them.
            if (Type == TurretType.Missile && !Reloading && !EnemyHealthControl.isDead && !DialogueOn && EnemyHealthControl.HullHealth > 0)
            {
                MissileROFTimer += Time.deltaTime;
                if (MissileROFTimer >= MaxMissileROFTime && AITargetDistance < TurretShotRange)
                {
                    MissileROFTimer = MaxMissileROFTime;
                    FireMissile();
                    MissileROFTimer = 0;
                }
            }
        }
    }

    /// <summary>
    /// Starts from TurretShotRange, so only enemies inside range can be chosen; on equal distances
    /// the later list entry wins because the test is &lt;=. If none qualifies, AITarget keeps its
    /// previous value, which is null at both Update call sites.
    /// </summary>
    public void FindSceneEnemies()
    {
        //Find enemy within range
        if (Enemies.Count != 0)
        {
            TargetDistance = TurretShotRange;
            // Pruning first keeps destroyed or deactivated entries from being measured or picked.
            Enemies.RemoveAll(e => e == null || !e.activeInHierarchy);
            for (int i = 0; i < Enemies.Count; i++)
            {
                Distance = Vector3.Distance(transform.position, Enemies[i].transform.position);
                if (Distance <= TargetDistance)
                {
                    TargetDistance = Distance;
                    AITarget = Enemies[i];
                }
            }
        }

        // The tracking component gets the same target and its Rigidbody; all three references are
        // cleared when no enemy qualifies.
        if (AITarget != null)
        {
            EnemyHealthControl = AITarget.GetComponent<EnemyHealthController>();
            TurretTrackingControl.AITarget = AITarget;
            TurretTrackingControl.AITargetRb = AITarget.GetComponent<Rigidbody>();
        }
        else
        {
            EnemyHealthControl = null;
            TurretTrackingControl.AITarget = null;
            TurretTrackingControl.AITargetRb = null;
        }
    }


    /// <summary>
    /// Counts toward the reload, plays a random energy clip at varied pitch, takes a pooled shot
    /// tied to this turret and aligns it and the flash with the muzzle.
    /// </summary>
    public void FireEnergyShot()
    {
        PlasmaShotCount++;
        PlayClip(EnergyWeaponAudio[Random.Range(0, EnergyWeaponAudio.Length)], true);

        EnergyShot = PooledObjectControl.GetPooledFriendlyTurretPlasmaShotInstance(PooledObjectControl.PlayerPlasmaShots, this, this.WeaponPos.transform.position);
        EnergyShot.transform.position = WeaponPos.transform.position;
        EnergyShot.transform.rotation = WeaponPos.transform.rotation;

        EnergyMuzzleFlash.transform.position = WeaponPos.position;
        EnergyMuzzleFlash.transform.rotation = WeaponPos.transform.rotation;
        EnergyMuzzleFlashControl.ShowFlash();        


        // Activation comes last so the shot is already at the muzzle position and rotation when it
        // becomes active.
        EnergyShot.SetActive(true);
    }

    /// <summary>
    /// The missile gets its launch point and the current target before activation; its controller
    /// is fetched on every shot rather than cached.
    /// </summary>
    public void FireMissile()
    {
        PlayerMissile = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlayerMissiles);
        MissileControl = PlayerMissile.GetComponent<MissileController>();
        MissileControl.InitialFiredPos = this.WeaponPos.transform.position;
        MissileControl.Target = AITarget;
        PlayerMissile.transform.position = WeaponPos.transform.position;
        PlayerMissile.transform.rotation = WeaponPos.transform.rotation;
        
        CannonMuzzleFlash.transform.position = WeaponPos.position;
        CannonMuzzleFlash.transform.rotation = WeaponPos.transform.rotation;
        CannonMuzzleFlashControl.ShowFlash();

        PlayerMissile.SetActive(true);
    }

    /// <summary>
    /// Same sequence as FireEnergyShot using the gun pool, cannon clips and cannon flash,
    /// incrementing GunShotCount instead.
    /// </summary>
    public void FireCannonShot()
    {
        GunShotCount++;
        PlayClip(CannonWeaponAudio[Random.Range(0, CannonWeaponAudio.Length)], true);

        GunShot = PooledObjectControl.GetPooledFriendlytTurretGunShotInstance(PooledObjectControl.PlayerGunShots, this, this.WeaponPos.transform.position);
        GunShot.transform.position = WeaponPos.transform.position;
        GunShot.transform.rotation = WeaponPos.transform.rotation;

        CannonMuzzleFlash.transform.position = WeaponPos.position;
        CannonMuzzleFlash.transform.rotation = WeaponPos.transform.rotation;
        CannonMuzzleFlashControl.ShowFlash();

        GunShot.SetActive(true);
    }
    

    /// <summary>
    /// RandomPitch varies pitch by up to ten percent either way; PlayOneShot lets overlapping shots
    /// play without cutting each other off.
    /// </summary>
    public void PlayClip(AudioClip Clip, bool RandomPitch)
    {
        if (RandomPitch == true)
        {
            WeaponAudioSource.pitch = Random.Range(0.9f, 1.1f); //fine to use random. Not for player as wild pitch doesn't sound good
        }
        else
        {
            WeaponAudioSource.pitch = 1;
        }

        WeaponAudioSource.PlayOneShot(Clip, 1f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Accepts only Enemy-tagged objects that carry an EnemyHealthController and are not
        // capital ships; Contains prevents duplicates when an enemy re-enters.
        if (other.gameObject.CompareTag("Enemy") && other.gameObject.GetComponent<EnemyHealthController>())
        {
            NewEnemyHealthControl = other.gameObject.GetComponent<EnemyHealthController>();
            if (NewEnemyHealthControl.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
            {
                if (!Enemies.Contains(other.gameObject))
                {
                    Enemies.Add(other.gameObject);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Removal here happens even for the current target; the lock itself is dropped only by the
        // range and activity checks in Update.
        if (other.gameObject.CompareTag("Enemy") && Enemies.Contains(other.gameObject))
        {
            Enemies.Remove(other.gameObject);
        }
    }

    }
