/*
 * Fires a turret's plasma shots, cannon shots or missiles at the player, or at nearby friendly
 * fighters when TargetOtherFighters is set, taking projectiles from the PooledObjectController and
 * placing them at WeaponPos. Each Update refreshes distances, toggles the sphere trigger by
 * movement, reacquires or drops a fighter target, advances the reload, then advances the fire
 * timers. OnTriggerEnter and OnTriggerExit keep the Enemies list that FindSceneEnemies picks from.
 * FindSceneEnemies passes its choice to the TurretTrackingController on the same object, which
 * leads its aim using ShotSpeed.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;

public class TurretWeaponController : MonoBehaviour
{
    
    /// <summary>
    /// Muzzle transform: shots, missiles and muzzle flashes take its position and rotation, and
    /// TurretTrackingController aims from its position.
    /// </summary>
    public Transform WeaponPos;
    Vector3 PlayerPos;
    public GameObject Player;
    public float PlayerDistance;
    Rigidbody PlayerRigidbody;
    public GameObject AITarget;
    public float AITargetDistance;

    public float EnergyDamage = 1f;
    /// <summary>
    /// Accumulating plasma fire timer in seconds; Update adds Time.deltaTime, fires once it reaches
    /// MaxPlasmaROF and resets it to 0.
    /// </summary>
    public float PlasmaROF;
    public float MaxPlasmaROF = 0.05f;
    public bool OverHeated;

    public float GunDamage = 1f;
    public float GunROF;
    /// <summary>
    /// Seconds between cannon shots. At most one shot fires per frame and leftover time is dropped,
    /// so at 60 frames per second (about 0.0167 s each) the timer passes 0.025 on every second
    /// frame, giving about 30 shots per second rather than 40.
    /// </summary>
    public float MaxGunROF = 0.025f;
    /// <summary>
    /// Missile fire timer, compared against MaxMissileROFTime in the same way as the plasma and gun
    /// timers.
    /// </summary>
    public float MissileROFTimer;
    public float MaxMissileROFTime;

    /// <summary>
    /// True while a reload counts down; it blocks every weapon, including missiles, although
    /// missile launches never add to the shot counts.
    /// </summary>
    public bool Reloading;
    public float MaxReloadTime = 2f;
    public float ReloadTimer;
    /// <summary>
    /// Plasma shots since the last reload. This reaching MaxPlasmaShotCount, or GunShotCount
    /// reaching MaxGunShotCount, starts a reload that resets both counters.
    /// </summary>
    public int PlasmaShotCount;
    public int MaxPlasmaShotCount = 5;

    public int GunShotCount;
    public int MaxGunShotCount = 15;

    /// <summary>
    /// Maximum distance for firing at the player or a fighter, for keeping a fighter target and for
    /// choosing one in FindSceneEnemies.
    /// </summary>
    public float EnemyShotRange = 750f;
    /// <summary>
    /// Projectile speed read by TurretTrackingController in its Start to compute the lead point, so
    /// later changes here are not seen by the aim.
    /// </summary>
    public float ShotSpeed = 1000f;
    public int ShotScale = 1;

    public enum TurretType
    {
        Cannon,
        Missile
    }
    public TurretType Type;
    /// <summary>
    /// Numeric copy of Type written in OnEnable (Cannon 0, Missile 1); Update branches on this
    /// number, so a change to Type takes effect only after the component is enabled again.
    /// </summary>
    public int TurretTypeNum;

    PlayerHealth PlayerHealthControl;
    public AITargetHealthController AITargetHealthControl;
    FriendlyFighterHealthController FriendlyFighterHealthControl;
    /// <summary>
    /// Scratch reference used by OnTriggerEnter to check an entering fighter's class before it is
    /// added to Enemies.
    /// </summary>
    FriendlyFighterHealthController NewFriendlyFighterHealthControl;
    PooledObjectController PooledObjectControl;
    public Transform PooledEnemyEnergyShotsHolder;

    public float PlayerAngle;
    public float AITargetAngle;
    public Vector3 AITargetDir;
    float TargetDistance;

    public AudioClip[] EnergyWeaponAudio;
    public AudioClip[] CannonWeaponAudio;
    public AudioSource WeaponAudioSource;
    EnemyHealthController EnemyHealthControl;
    /// <summary>
    /// While true, the fire timers and the reload countdown stop advancing; OnEnable sets it back
    /// to false.
    /// </summary>
    public bool DialogueOn;

    public GameObject EnergyMuzzleFlash;
    public GameObject CannonMuzzleFlash;
    TurretTrackingController TurretTrackingControl;

    /// <summary>
    /// Non-capital friendly fighters inside a trigger on this object, kept free of duplicates by
    /// OnTriggerEnter and OnTriggerExit; FindSceneEnemies prunes destroyed or inactive entries.
    /// </summary>
    public List<GameObject> Enemies = new List<GameObject>();
    List<GameObject> CollectAllEnemies = new List<GameObject>();
    /// <summary>
    /// Selects the fighter-hunting branch in Update; when false the turret fires only at the
    /// player.
    /// </summary>
    public bool TargetOtherFighters;
    /// <summary>
    /// Position at the end of the previous Update, used to tell whether the turret moved this
    /// frame.
    /// </summary>
    Vector3 PreviousPos;
    SphereCollider FriendlyFigherEnemyFindTrigger;
    GameObject EnemyPlasmaShot;
    EnemyShotController EnemyShotControl;
    GameObject EnemyMissile;
    EnemyMissileController EnemyMissileControl;
    GameObject EnemyGunShot;


    private void Awake()
    {
        // Found in Awake so the pool exists before the first shot; OnEnable looks it up again if
        // the reference has been lost.
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
    }

    private void OnDisable()
    {
        // Dropping the target on disable makes a re-enabled turret search again instead of firing
        // at an old fighter.
        AITarget = null;
        AITargetHealthControl = null;
    }

    private void OnEnable()
    {
        // Each reference is looked up only when missing, so repeated enables reuse the cached
        // components.
        if (PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        if (EnemyHealthControl == null)
        {
            EnemyHealthControl = GetComponent<EnemyHealthController>();
        }

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerRigidbody = Player.GetComponent<Rigidbody>();
            PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        }

        if (MainCam == null)
        {
            MainCam = Camera.main;
        }

        if (TurretTrackingControl == null)
        {
            TurretTrackingControl = GetComponent<TurretTrackingController>();
        }

        if (Type == TurretType.Cannon)
        {
            TurretTypeNum = 0;
        }

        if (Type == TurretType.Missile)
        {
            TurretTypeNum = 1;
        }

        if (FriendlyFigherEnemyFindTrigger == null)
        {
            FriendlyFigherEnemyFindTrigger = GetComponent<SphereCollider>();
        }

        // Reloading and DialogueOn are cleared on every enable, but the shot counts, ReloadTimer
        // and fire timers keep their values from before the disable.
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
    void Update ()
    {
        // Computed every frame before any branch, since the player firing checks and the 75
        // percent range test in FindSceneEnemies both read it.
        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);

        if (TargetOtherFighters)
        {
            // The sphere trigger that collects fighters is switched off on any frame the turret
            // has moved and back on once it holds still; Unity's Vector3 equality is approximate,
            // so tiny drift counts as still. While it is off it raises no trigger events, so
            // Enemies is not updated.
            if (transform.position != PreviousPos)
            {
                if (FriendlyFigherEnemyFindTrigger != null)
                {
                    if (FriendlyFigherEnemyFindTrigger.enabled)
                    {
                        FriendlyFigherEnemyFindTrigger.enabled = false;
                    }
                }
            }

            if (transform.position == PreviousPos)
            {
                if(FriendlyFigherEnemyFindTrigger != null)
                {
                    if (!FriendlyFigherEnemyFindTrigger.enabled)
                    {
                        FriendlyFigherEnemyFindTrigger.enabled = true;
                    }
                }
            }

            // Recorded after both checks so the comparisons above use the previous frame's
            // position.
            if(PreviousPos != transform.position)
            {
                PreviousPos = transform.position;
            }
        }

        if (TargetOtherFighters)
        {
            // With no current target, a search runs every frame that Enemies is non-empty;
            // FindSceneEnemies can still leave AITarget null, for example when the player is
            // close.
            if (AITarget == null)
            {
                if(Enemies.Count != 0)
                {
                    FindSceneEnemies();
                }
            }
        }

        if (AITarget)
        {
            AITargetDistance = Vector3.Distance(transform.position, AITarget.transform.position);

            // A target that has left EnemyShotRange or been deactivated is dropped, and a new one
            // is searched for in the same frame.
            if(AITargetDistance > EnemyShotRange || !AITarget.activeInHierarchy)
            {
                AITarget = null;

                if(Enemies.Count != 0)
                {
                    FindSceneEnemies();
                }
            }
        }

        // Either counter at its limit starts the reload. Example with defaults: 5 plasma shots
        // fired 0.05 s apart lock all weapons for 2 s of non-dialogue time, after which both
        // counters and the timer return to zero.
        if (PlasmaShotCount >= MaxPlasmaShotCount || GunShotCount >= MaxGunShotCount)
        {
            if (DialogueOn == false)
            {
                Reloading = true;
                ReloadTimer += Time.deltaTime;

                if (ReloadTimer >= MaxReloadTime)
                {
                    PlasmaShotCount = 0;
                    GunShotCount = 0;
                    ReloadTimer = 0f;
                    Reloading = false;
                }
            }
        }

        /////////////////////////////////////////////// CANNON ROF ////////////////////////////////////////////////////////

        if(!TargetOtherFighters)
        {
            // Player branch for cannon turrets: plasma is used while the player's shield is up and
            // the gun once the shield is down but the hull is not, so at most one of the two fires
            // in a frame.
            if (TurretTypeNum == 0 && Reloading == false && EnemyHealthControl.isDead == false && DialogueOn == false)
            {
                if (PlayerHealthControl.ShieldHealthValue > 0f)
                {
                    PlasmaROF += Time.deltaTime;

                    // The timer keeps accumulating while the player is out of range, so a ready
                    // turret fires on the first frame the player comes within EnemyShotRange.
                    if (PlasmaROF >= MaxPlasmaROF && PlayerDistance < EnemyShotRange)
                    {
                        PlasmaROF = MaxPlasmaROF;
                        FireEnergyShot();
                        PlasmaROF = 0f;
                    }
                }

                /////////////////////////////////////////////// ENERGY WEAPONS (PLASMA) ////////////////////////////////////////////////////////

                /////////////////////////////////////////////// GUN ROF ////////////////////////////////////////////////////////

                if (PlayerHealthControl.ShieldHealthValue <= 0f && PlayerHealthControl.HullHealthValue > 0f)
                {
                    if (DialogueOn == false)
                    {
                        GunROF += Time.deltaTime;

                        if (GunROF >= MaxGunROF && PlayerDistance < EnemyShotRange)
                        {
                            GunROF = MaxGunROF;
                            FireCannonShot();
                            GunROF = 0f;
                        }
                    }
                }
            }

            /////////////////////////////////////////////// MISSILE LAUNCHER ROF ////////////////////////////////////////////////////////

            if (TurretTypeNum == 1)
            {
                /////////////////////////////////////////////// MISSILE LAUNCHER ////////////////////////////////////////////////////////

                if (Reloading == false && EnemyHealthControl.isDead == false && DialogueOn == false && PlayerHealthControl.HullHealthValue > 0f)
                {
                    // Missile turrets fire every MaxMissileROFTime seconds while the player's hull
                    // is above zero, whatever the shield value.
                    MissileROFTimer += Time.deltaTime;

                    if (MissileROFTimer >= MaxMissileROFTime && PlayerDistance < EnemyShotRange)
                    {
                        MissileROFTimer = MaxMissileROFTime;
                        FireMissile();
                        MissileROFTimer = 0f;
                    }
                }
            }
        }
        else if (TargetOtherFighters && TurretTypeNum == 0)
        {
            // Fighter branch for cannon turrets: with a target, the same shield-then-hull choice
            // is made from the fighter's FriendlyFighterHealthController and AITargetDistance;
            // without one, the player rules below apply.
            if (Reloading == false && EnemyHealthControl.isDead == false && DialogueOn == false)
            {
                if (AITarget)
                {
                    // FriendlyFighterHealthControl is assigned by FindSceneEnemies together with
                    // AITarget, so this check expects the target to have been chosen there.
                    if (FriendlyFighterHealthControl.ShieldHealth > 0f)
                    {
                        PlasmaROF += Time.deltaTime;

                        if (PlasmaROF >= MaxPlasmaROF && AITargetDistance < EnemyShotRange)
                        {
                            PlasmaROF = MaxPlasmaROF;
                            FireEnergyShot();
                            PlasmaROF = 0f;
                        }
                    }

                    /////////////////////////////////////////////// ENERGY WEAPONS (PLASMA) ////////////////////////////////////////////////////////

                    /////////////////////////////////////////////// GUN ROF ////////////////////////////////////////////////////////

                    if (FriendlyFighterHealthControl.ShieldHealth <= 0f && FriendlyFighterHealthControl.HullHealth > 0f)
                    {
                        if (DialogueOn == false)
                        {
                            GunROF += Time.deltaTime;

                            if (GunROF >= MaxGunROF && AITargetDistance < EnemyShotRange)
                            {
                                GunROF = MaxGunROF;
                                FireCannonShot();
                                GunROF = 0f;
                            }
                        }
                    }

                }
                else
                {
                    /////////////////////////////////////////////// ENERGY WEAPONS (PLASMA) ////////////////////////////////////////////////////////

                    if (PlayerHealthControl.ShieldHealthValue > 0f)
                    {
                        PlasmaROF += Time.deltaTime;

                        if (PlasmaROF >= MaxPlasmaROF && PlayerDistance < EnemyShotRange)
                        {
                            PlasmaROF = MaxPlasmaROF;
                            FireEnergyShot();
                            PlasmaROF = 0f;
                        }
                    }

                    /////////////////////////////////////////////// GUN ROF ////////////////////////////////////////////////////////

                    if (PlayerHealthControl.ShieldHealthValue <= 0f && PlayerHealthControl.HullHealthValue > 0f)
                    {
                        if (DialogueOn == false)
                        {
                            GunROF += Time.deltaTime;

                            if (GunROF >= MaxGunROF && PlayerDistance < EnemyShotRange)
                            {
                                GunROF = MaxGunROF;
                                FireCannonShot();
                                GunROF = 0f;
                            }
                        }
                    }
                }
            }

            if (TurretTypeNum == 1)
            {
                /////////////////////////////////////////////// MISSILE LAUNCHER ////////////////////////////////////////////////////////

                if (AITarget)
                {
                    if (Reloading == false && EnemyHealthControl.isDead == false && DialogueOn == false && FriendlyFighterHealthControl.HullHealth > 0f)
                    {
                        MissileROFTimer += Time.deltaTime;

                        if (MissileROFTimer >= MaxMissileROFTime && AITargetDistance < EnemyShotRange)
                        {
                            MissileROFTimer = MaxMissileROFTime;
                            FireMissile();
                            MissileROFTimer = 0f;
                        }
                    }
                }
                else
                {
                    if (Reloading == false && EnemyHealthControl.isDead == false && DialogueOn == false && PlayerHealthControl.HullHealthValue > 0f)
                    {
                        MissileROFTimer += Time.deltaTime;

                        if (MissileROFTimer >= MaxMissileROFTime && PlayerDistance < EnemyShotRange)
                        {
                            MissileROFTimer = MaxMissileROFTime;
                            FireMissile();
                            MissileROFTimer = 0f;
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// Chooses the nearest Enemies entry within EnemyShotRange as AITarget and passes it, with its
    /// Rigidbody, to TurretTrackingController. AITarget is not cleared first, so when nothing
    /// qualifies it keeps its previous value; Update calls this only after AITarget has been
    /// cleared.
    /// </summary>
    public void FindSceneEnemies()
    {
        if(Enemies.Count != 0)
        {
            TargetDistance = EnemyShotRange;

            // Destroyed or deactivated fighters are removed before measuring, so the loop reads
            // only live transforms.
            Enemies.RemoveAll(e => e == null || !e.activeInHierarchy);

            for (int i = 0; i < Enemies.Count; i++)
            {
                float newTargetDistance = Vector3.Distance(transform.position, Enemies[i].transform.position);

                // Using <= lets a later fighter at exactly the same distance replace an earlier
                // one. Example: with range 750 and fighters at 800, 400 and 300 units, the 800 one
                // is skipped, 400 is taken and then replaced by 300.
                if (newTargetDistance <= TargetDistance)
                {
                    TargetDistance = newTargetDistance;
                    AITarget = Enemies[i];
                }
            }
        }

        // The health controller is cached here for the fighter-branch firing checks in Update.
        if (AITarget != null)
        {
            FriendlyFighterHealthControl = AITarget.GetComponent<FriendlyFighterHealthController>();

            TurretTrackingControl.AITarget = AITarget;
            TurretTrackingControl.AITargetRb = AITarget.GetComponent<Rigidbody>();
        }
        else
        {
            AITarget = null;

            if (FriendlyFighterHealthControl != null)
            {
                FriendlyFighterHealthControl = null;
            }

            // TurretTrackingController aims at the player whenever this component's AITarget is
            // null, so clearing its copies returns the aim to the player.
            if (TurretTrackingControl.AITarget != null)
            {
                TurretTrackingControl.AITarget = null;
            }

            if (TurretTrackingControl.AITargetRb != null)
            {
                TurretTrackingControl.AITargetRb = null;
            }
        }

        // The player takes priority when close: within 75 percent of EnemyShotRange (562.5 units
        // at the default 750) any fighter target is dropped, even one just chosen, and Update
        // fires at the player.
        if (PlayerDistance < (EnemyShotRange * 0.75f))
        {
            AITarget = null;
            FriendlyFighterHealthControl = null;
            TurretTrackingControl.AITarget = null;
            TurretTrackingControl.AITargetRb = null;
        }
    }

    /// <summary>
    /// Fires one pooled plasma shot from WeaponPos and counts it toward the reload.
    /// </summary>
    public void FireEnergyShot()
    {
        PlasmaShotCount++;

        CamDistance = Vector3.Distance(transform.position, MainCam.transform.position);

        // Sound plays only when the main camera is within 750 units; the clip is picked at random
        // from EnergyWeaponAudio, which must hold at least one entry.
        if(CamDistance < 750f)
        {
            PlayClip(EnergyWeaponAudio[Random.Range(0, EnergyWeaponAudio.Length)], true);
        }

        // The pool receives this controller and the muzzle position; the returned shot is then
        // placed and rotated at WeaponPos.
        EnemyPlasmaShot = PooledObjectControl.GetPooledEnemyTurretPlasmaShotInstance(PooledObjectControl.EnemyPlasmaShots, this, WeaponPos.transform.position);
        EnemyPlasmaShot.transform.position = WeaponPos.transform.position;
        EnemyPlasmaShot.transform.rotation = WeaponPos.transform.rotation;

        EnergyMuzzleFlash.transform.position = WeaponPos.position;
        EnergyMuzzleFlash.transform.rotation = WeaponPos.transform.rotation;
        EnergyMuzzleFlashControl.ShowFlash();

        // Activated last, so the shot becomes live only after its transform is set at the muzzle.
        EnemyPlasmaShot.SetActive(true);
    }

    Camera MainCam;
    float CamDistance;
    MuzzleFlashRandomize EnergyMuzzleFlashControl;
    MuzzleFlashRandomize CannonMuzzleFlashControl;

    /// <summary>
    /// Launches a pooled missile from WeaponPos with the cannon muzzle flash; missiles play no
    /// sound and do not count toward the reload.
    /// </summary>
    public void FireMissile()
    {
        EnemyMissile = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyMissiles);
        EnemyMissileControl = EnemyMissile.GetComponent<EnemyMissileController>();
        EnemyMissileControl.InitialFiredPos = WeaponPos.transform.position;
        // The missile's Target is always the player, even while this turret holds a fighter
        // target.
        EnemyMissileControl.Target = Player;

        EnemyMissile.transform.position = WeaponPos.transform.position;
        EnemyMissile.transform.rotation = WeaponPos.transform.rotation;

        CannonMuzzleFlash.transform.position = WeaponPos.position;
        CannonMuzzleFlash.transform.rotation = WeaponPos.transform.rotation;
        CannonMuzzleFlashControl.ShowFlash();

        EnemyMissile.SetActive(true);
    }

    /// <summary>
    /// Cannon counterpart of FireEnergyShot, counting toward GunShotCount and using
    /// CannonWeaponAudio and the gun-shot pool.
    /// </summary>
    public void FireCannonShot()
    {
        GunShotCount++;

        CamDistance = Vector3.Distance(transform.position, MainCam.transform.position);

        if (CamDistance < 750f)
        {
            PlayClip(CannonWeaponAudio[Random.Range(0, CannonWeaponAudio.Length)], true);
        }

        EnemyGunShot = PooledObjectControl.GetPooledEnemyTurretGunShotInstance(PooledObjectControl.EnemyGunShots, this, WeaponPos.transform.position);
        EnemyGunShot.transform.position = WeaponPos.transform.position;
        EnemyGunShot.transform.rotation = WeaponPos.transform.rotation;

        CannonMuzzleFlash.transform.position = WeaponPos.position;
        CannonMuzzleFlash.transform.rotation = WeaponPos.transform.rotation;
        CannonMuzzleFlashControl.ShowFlash();

        EnemyGunShot.SetActive(true);
    }

    /// <summary>
    /// Plays a clip on WeaponAudioSource, with pitch drawn between 0.9 and 1.1 when RandomPitch is
    /// true and reset to 1 otherwise.
    /// </summary>
    public void PlayClip(AudioClip Clip, bool RandomPitch)
    {
        if (RandomPitch)
        {
            WeaponAudioSource.pitch = Random.Range(0.90f, 1.10f);
        }
        else
        {
            WeaponAudioSource.pitch = 1f;
        }

        // PlayOneShot lets rapid shots overlap on the one source instead of cutting off the
        // previous clip.
        WeaponAudioSource.PlayOneShot(Clip, 1f);
    }

    /// <summary>
    /// Adds an entering object to Enemies when it is tagged FriendlyFighter, has a
    /// FriendlyFighterHealthController and is not a CapitalShip, so capital ships never enter the
    /// target list.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("FriendlyFighter"))
        {
            if (other.gameObject.GetComponent<FriendlyFighterHealthController>())
            {
                NewFriendlyFighterHealthControl = other.gameObject.GetComponent<FriendlyFighterHealthController>();

                if (NewFriendlyFighterHealthControl.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
                {
                    // Duplicate check, so a fighter that leaves and comes back is added again only
                    // after OnTriggerExit has removed it.
                    bool ContainEnemy = false;
                    for (int i = 0; i < Enemies.Count; i++)
                    {
                        if (Enemies[i] == other.gameObject)
                        {
                            ContainEnemy = true;
                            break;
                        }
                    }

                    if (!ContainEnemy)
                    {
                        Enemies.Add(other.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes a FriendlyFighter-tagged object from Enemies when it leaves a trigger on this
    /// object.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("FriendlyFighter"))
        {
            for(int i = 0; i < Enemies.Count; i++)
            {
                if(Enemies[i] == other.gameObject)
                {
                    Enemies.Remove(other.gameObject);
                }
            }
        }
    }
}
