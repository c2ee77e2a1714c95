/*
 * Tracks an enemy's shield and hull health, applies damage from player shots, missiles and a
 * laser, and destroys the enemy once its hull reaches zero. OnEnable resets health and death
 * flags, caches scene objects found by tag, increments a static per-category counter in
 * LevelCounters, and arms the damage particle effects at zero size. Damage sets isDead, and Update
 * then waits DeathTime seconds before calling Death, which decrements the same counter. Death
 * spawns a pooled explosion, flashes the screen and shakes the camera according to the player's
 * distance, and removes the indicators. It then either activates a fractured model or deactivates
 * the object, running a Fungus flowchart block first when one is set. OnDisable restores the
 * particle start sizes that OnEnable zeroed, so the next enable reads the original sizes again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Needs scene objects tagged FlowChart, ExplosionFlash, LevelController, Player and PooledObjects,
/// and a main camera carrying ShipCamFollow, because the lookups in Start and OnEnable call
/// GetComponent directly on what FindGameObjectWithTag returns.
/// </summary>
public class EnemyHealthController : MonoBehaviour
{
    private LevelCounters LevelCountControl;
    private Fungus.Flowchart ThisLevelFlowchart;
    private ShipCamFollow CameraFollowControl;

    /// <summary>
    /// Chooses the death delay, the camera shake settings, small or large explosion, and which
    /// static LevelCounters counter goes up on enable and down in Death.
    /// </summary>
    public EnemyClass EnemyType;
    /// <summary>
    /// CapitalShip is in neither DeathTime list in OnEnable, so its DeathTime stays at the field's
    /// default of 0.
    /// </summary>
    public enum EnemyClass
    {
        Mine,
        Drone,
        Scout,
        Destroyer,
        Cruiser,
        Turret,
        Structure,
        Transport,
        CapitalShip
    }
    /// <summary>
    /// The maximums are the values OnEnable restores and the maxValue given to the indicator
    /// sliders; the current values below are what damage reduces.
    /// </summary>
    public float MaxShieldHealth = 100;
    public float MaxHullHealth = 100;
    public float ShieldHealth;
    public float HullHealth;

    private ParticleSystem ShipExplosionPS;
    private AudioSource ShipExplosionAS;
    private ExplosionsParticleSystemScaler ShipParticleSystemScaler;
    /// <summary>
    /// Passed to AdjustScale on the pooled explosion; small explosions are rescaled only while
    /// their NewScale is still 1.
    /// </summary>
    public float ShipExplosionScaler;

    /// <summary>
    /// Set once hull reaches zero; the plasma, gun and capital-shot branches ignore hits while it
    /// is true, and Update uses it to start the death countdown.
    /// </summary>
    public bool isDead;
    public string ShipName;

    private PooledObjectController PooledObjectControl;
    private PooledExplosionController PooledExplosionControl;
    private Transform PooledIndicatorHolder;
    private Transform PooledEnemyHolder;

    private TrailRenderer[] Burners;
    private InventoryController PlayerInventory;
    private GameObject Player;

    /// <summary>
    /// Grows by the frame time after death until it passes DeathTime, then returns to 0 for the
    /// next life.
    /// </summary>
    private float TimeUntilExplosion;
    public ParticleSystem[] DamageParticleEffects;
    /// <summary>
    /// Holds one entry per DamageParticleEffects element, matched by index; OnEnable rebuilds it,
    /// and OnDisable and UpdateVisualDamage read it.
    /// </summary>
    public List<float> DamageParticleEffectsInitialSize = new List<float>();
    private float PlayerDistance;

    private float DeathTime;
    public float DeathCameraShakeIntensity = 5;
    public float DeathCameraShakeFrequency = 2;
    /// <summary>
    /// Ensures Death runs only once per enable, whether it is reached from Update or from an
    /// asteroid collision.
    /// </summary>
    private bool DeathCalled;

    private OnScreenIndicator OnScreenIndicatorControl;
    private AddOffScreenIndicator OffScreenIndicator;
    private Image ExplosionFlashImage;

    /// <summary>
    /// When CallBlockOnDeath is true, TurnOffGameObject executes the named flowchart block once
    /// before deactivating the object.
    /// </summary>
    public bool CallBlockOnDeath;
    public string BlockNameToCallOnDeath;

    /// <summary>
    /// In the missile condition, &amp;&amp; binds tighter than ||, so this flag joins only the
    /// EnemyTorpedo comparison.
    /// </summary>
    public bool DamageFromEnemy;

    public int MaxCreditValue = 300;
    public int MinCreditValue = 150;

    /// <summary>
    /// Optional broken-apart model, activated and exploded in Death in place of the short delayed
    /// deactivation.
    /// </summary>
    public GameObject ThisFracturedShip;
    public float ExplosionForce = 50;
    public Transform FracturedShipOffSetPos;
    public Transform[] FractureExplosionPos;

    private PlayerPlasmaShotController PlayerPlasmaShotControl;
    private PlayerGunShotController PlayerGunShotControl;
    /// <summary>
    /// Part of a missile's damage that exceeds the remaining shield and passes on to the hull.
    /// </summary>
    private float LeftOverDamage;
    private float NewDamage;
    private float NewMissileDamage;
    private Color FlashColor = Color.white;

    private float Intensity;

    private int CreditValue;
    private ParticleSystem ps;

    /// <summary>
    /// Sets each effect's start size back to the size recorded in OnEnable and deactivates it. It
    /// relies on DamageParticleEffectsInitialSize still holding one entry per effect.
    /// </summary>
    void OnDisable()
    {

        if(DamageParticleEffects.Length > 0)
        {
            for(int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ps = DamageParticleEffects[i];
                var pm = ps.main;
                pm.startSize = DamageParticleEffectsInitialSize[i];
                DamageParticleEffects[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Start runs once, after the first OnEnable, and overrides the inspector shake values per
    /// class; Drone appears in neither list, so it keeps its inspector values.
    /// </summary>
    void Start()
    {
        ThisLevelFlowchart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();

        if(EnemyType == EnemyClass.Mine || EnemyType == EnemyClass.Turret || EnemyType == EnemyClass.Scout || EnemyType == EnemyClass.Destroyer)
        {
            DeathCameraShakeFrequency = 1;
            DeathCameraShakeIntensity = 5;
        }

        if(EnemyType == EnemyClass.Structure || EnemyType == EnemyClass.Cruiser || EnemyType == EnemyClass.Transport || EnemyType == EnemyClass.CapitalShip)
        {
            DeathCameraShakeFrequency = 1.25f;
            DeathCameraShakeIntensity = 7.5f;
        }
    }

    void OnEnable()
    {
        // Both flags must be cleared on every enable, or an object that died before would skip its
        // death countdown or never call Death again.
        isDead  = false;
        DeathCalled = false;

        // Without the flag, any name set in the inspector is dropped, so TurnOffGameObject has
        // nothing to run.
        if(!CallBlockOnDeath)
        {
            BlockNameToCallOnDeath = string.Empty;
        }

        if(ExplosionFlashImage == null)
        {
            ExplosionFlashImage = GameObject.FindGameObjectWithTag("ExplosionFlash").GetComponent<Image>();
        }

        if(LevelCountControl == null)
        {
            LevelCountControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelCounters>();
        }

        if(EnemyType == EnemyClass.Scout || EnemyType == EnemyClass.Destroyer)
        {
            // Scouts and destroyers explode after a random 0 to 1.5 seconds, so several killed at
            // once do not all blow up in the same frame.
            DeathTime = Random.Range(0f, 1.5f);
        }

        if(EnemyType == EnemyClass.Turret || EnemyType == EnemyClass.Structure || EnemyType == EnemyClass.Drone || EnemyType == EnemyClass.Cruiser || EnemyType == EnemyClass.Transport || EnemyType == EnemyClass.Mine)
        {
            DeathTime = 0.1f;
        }

        // Each increment here is matched by the decrement for the same class in Death.
        if(EnemyType == EnemyClass.Mine)
        {
            ++LevelCounters.EnemyMineCounter;
        }

        if(EnemyType == EnemyClass.Turret)
        {
            ++LevelCounters.EnemyTurretCounter;
        }

        if(EnemyType == EnemyClass.Structure)
        {
            ++LevelCounters.EnemyStructureCounter;
        }

        if(EnemyType == EnemyClass.Drone || EnemyType == EnemyClass.Transport || EnemyType == EnemyClass.Scout || EnemyType == EnemyClass.Destroyer)
        {
            ++LevelCounters.FlyingEnemyCounter;
        }

        if(EnemyType == EnemyClass.Cruiser || EnemyType == EnemyClass.CapitalShip)
        {
            ++LevelCounters.FlyingBossCounter;
        }

        // The player and its inventory are looked up only once and then reused on later enables.
        if(Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerInventory = Player.GetComponent<InventoryController>();
        }

        if(PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        if(PooledExplosionControl == null)
        {
            PooledExplosionControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledExplosionController>();
        }

        
        ShieldHealth = MaxShieldHealth;
        HullHealth = MaxHullHealth;

        if(GetComponent<OnScreenIndicator>())
        {
            if(OnScreenIndicatorControl == null)
            {
                OnScreenIndicatorControl = GetComponent<OnScreenIndicator>();
                OnScreenIndicatorControl.ThisIndicatorsParent = gameObject;
            }
            // On the first enable the marker's Start, which runs after this, finds and fills the bars.
            else UpdateHealthUI();
        }

        if(GetComponent<AddOffScreenIndicator>())
        {
            if(OffScreenIndicator == null)
            {
                OffScreenIndicator = GetComponent<AddOffScreenIndicator>();
                OffScreenIndicator.ThisIndicatorsParent = gameObject;
            }
        }

        // Clears the trail points left from earlier, so trails restart from the current position.
        for(int i = 0; i < GetComponentsInChildren<TrailRenderer>().Length; i++)
        {
            GetComponentsInChildren<TrailRenderer>()[i].Clear();
        }

        // Records each effect's configured start size, then sets it to 0 so no damage smoke shows
        // at full health; UpdateVisualDamage grows it back as the hull drops.
        DamageParticleEffectsInitialSize.Clear();

        if(DamageParticleEffects.Length > 0)
        {
            for(int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ps = DamageParticleEffects[i];
                var pm = ps.main;
                DamageParticleEffectsInitialSize.Add(pm.startSize.constant);
                pm.startSize = 0;
                DamageParticleEffects[i].gameObject.SetActive(true);
            }
        }

        if(CameraFollowControl == null)
        {
            CameraFollowControl = Camera.main.GetComponent<ShipCamFollow>();
        }
    }

    /// <summary>
    /// Treats any hull value at or below zero as death, including values set by other code, then
    /// delays Death by DeathTime. For example, with DeathTime 1.2 and 0.5-second frames, the timer
    /// reads 0.5, 1.0 and 1.5, so Death runs on the third frame.
    /// </summary>
    void Update()
    {
        if(HullHealth <= 0f)
        {
            if(!isDead)
            {
                isDead = true;
            }
        }

        if(isDead)
        {
            if(!DeathCalled)
            {
                TimeUntilExplosion += Time.deltaTime;

                if(TimeUntilExplosion > DeathTime)
                {
                    Death();
                    TimeUntilExplosion = 0;
                    DeathCalled = true;
                }
            }
        }
    }

    /// <summary>
    /// Scales each effect's start size by the fraction of hull lost. For example, an initial size
    /// of 2 with hull at 25 of 100 gives 2 × (1 − 0.25) = 1.5. It starts any effect that is not
    /// already playing.
    /// </summary>
    public void UpdateVisualDamage()
    {
        if(DamageParticleEffects.Length > 0)
        {
            for(int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ps = DamageParticleEffects[i];
                var pm = ps.main;
                pm.startSize = DamageParticleEffectsInitialSize[i] * (1 - (HullHealth/MaxHullHealth));
                if (!ps.isPlaying)
                {
                    ps.Play();
                }
            }
        }
    }

    /// <summary>
    /// Enemies fall into the small or large explosion group by class; each class is in exactly one
    /// group.
    /// </summary>
    public void Death()
    {
        if(EnemyType == EnemyClass.Scout || EnemyType == EnemyClass.Destroyer || EnemyType == EnemyClass.Turret || EnemyType == EnemyClass.Drone || EnemyType == EnemyClass.Mine)
        {
            GameObject ShipExplosion = PooledExplosionControl.GetPooledRandomSmallExplosionInstance(PooledExplosionControl.SmallShipExplosions);
            ExplosionsParticleSystemScaler ExplosionScaler = ShipExplosion.GetComponent<ExplosionsParticleSystemScaler>();
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();

            ShipExplosion.transform.position = transform.position;
            ShipExplosion.SetActive(true);

            // A pooled instance keeps its scale once adjusted, so a small explosion is rescaled
            // only while its NewScale is still 1.
            if(ExplosionScaler.NewScale == 1)
            {
                ExplosionScaler.AdjustScale(ShipExplosionScaler);
            }

            ShipExplosionPS.Play();
            ShipExplosionAS.Play();
        }

        if(EnemyType == EnemyClass.Cruiser || EnemyType == EnemyClass.Transport || EnemyType == EnemyClass.Structure || EnemyType == EnemyClass.CapitalShip)
        {
            GameObject ShipExplosion = PooledExplosionControl.GetPooledLargeExplosionInstance(PooledExplosionControl.LargeShipExplosions);
            ExplosionsParticleSystemScaler ExplosionScaler = ShipExplosion.GetComponent<ExplosionsParticleSystemScaler>();
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();

            ShipExplosion.transform.position = transform.position;
            ShipExplosion.SetActive(true);

            // Large explosions are rescaled every time without that check.
            ExplosionScaler.AdjustScale(ShipExplosionScaler);


            ShipExplosionPS.Play();
            ShipExplosionAS.Play();
        }

        // Decrements the LevelCounters counter that OnEnable incremented for this class.
        if(EnemyType == EnemyClass.Mine)
        {
            --LevelCounters.EnemyMineCounter;
        }

        if(EnemyType == EnemyClass.Turret)
        {
            --LevelCounters.EnemyTurretCounter;
        }

        if(EnemyType == EnemyClass.Structure)
        {
            --LevelCounters.EnemyStructureCounter;
        }

        if(EnemyType == EnemyClass.Drone || EnemyType == EnemyClass.Transport || EnemyType == EnemyClass.Scout || EnemyType == EnemyClass.Destroyer)
        {
            --LevelCounters.FlyingEnemyCounter;
        }

        if(EnemyType == EnemyClass.Cruiser || EnemyType == EnemyClass.CapitalShip)
        {
            --LevelCounters.FlyingBossCounter;
        }

        PlayerDistance = Vector3.Distance(Player.transform.position, transform.position);
        // Flash opacity fades linearly with distance: 300 units away gives 1 − 300/750 = 0.6, and
        // at 750 units or more the alpha is 0 or below.
        FlashColor.a = 1 - (PlayerDistance / 750f);
        if(FlashColor.a > 1)
        {
            FlashColor.a = 1;
        }
        ExplosionFlashImage.color = FlashColor;

        CameraFollowControl.Frequency = DeathCameraShakeFrequency;

        // Equal to (1 − distance/750) × intensity. For example, 300 units with intensity 5 gives
        // 0.6 × 5 = 3. Beyond 750 units the result is not positive, so the current shake is raised
        // by only 0.1 instead.
        Intensity = (1 - PlayerDistance / 1500f * 2) * DeathCameraShakeIntensity;

        if (Intensity > 0)
        {
            CameraFollowControl.ShakeIntensity = Intensity;
        }
        else
        {
            CameraFollowControl.ShakeIntensity += 0.1f;
        }

        if(OnScreenIndicatorControl != null)
        {
            OnScreenIndicatorControl.TurnOffOnScreenIndicator();
        }

        if(OffScreenIndicator != null)
        {
            OffScreenIndicator.RemoveOffScreenIndicator();
        }

        // The fractured model is unparented so it stays active when this object is switched off,
        // and the original is turned off at once. Without a model, deactivation is delayed 0.05
        // seconds through Invoke by method name.
        if(ThisFracturedShip != null)
        {
            if(FracturedShipOffSetPos == null)
            {
                ThisFracturedShip.transform.position = transform.position;
            }
            else
            {
                ThisFracturedShip.transform.position = FracturedShipOffSetPos.position;
            }            
            ThisFracturedShip.transform.rotation = transform.rotation;
            ThisFracturedShip.transform.parent = null;
            ThisFracturedShip.SetActive(true);
            ThisFracturedShip.GetComponent<FracturedObject>().Explode(ThisFracturedShip.transform.position, ExplosionForce);    // Activate Fracture Ship and have it do the explosion function in the fracture ship script.
            TurnOffGameObject();   
        }
        else
        {
            Invoke("TurnOffGameObject",0.05f);
        }
    }

    /// <summary>
    /// Lets other code cancel the flowchart block before this enemy dies.
    /// </summary>
    public void RemoveDeathBlockCall()
    {
        BlockNameToCallOnDeath = string.Empty;
        CallBlockOnDeath = false;
    }

    /// <summary>
    /// Runs the flowchart block, then clears the name and the flag so the block fires once.
    /// Deactivating the object triggers OnDisable.
    /// </summary>
    public void TurnOffGameObject()
    {
        if(CallBlockOnDeath)
        {
            if(BlockNameToCallOnDeath != string.Empty)
            {
                ThisLevelFlowchart.ExecuteBlock(BlockNameToCallOnDeath);
            }

            BlockNameToCallOnDeath = string.Empty;
            CallBlockOnDeath = false;
        }

        gameObject.SetActive(false);
    }


    /// <summary>
    /// Takes a random pooled pickup and places it at a random point up to 10 units from this enemy.
    /// </summary>
    public void DropItem()
    {
        int shield = PlayerInventory.ShieldBoostAmount;
        int coolant = PlayerInventory.CoolantBoostAmount;
        int fuel = PlayerInventory.FuelBoostAmount;

        GameObject PickUp = PooledObjectControl.GetPooledRandomPickUpInstnace(PooledObjectControl.PickUps);
        PickUp.transform.position = transform.position + (Random.insideUnitSphere * 10f);
        PickUp.SetActive(true);
    }

    /// <summary>
    /// Sorts each hit by the component on the hitting object. Plasma deals full damage to the
    /// shield and one fifth to the hull. Gun shots deal one fifth to the shield and full damage to
    /// the hull. Capital shots deal full damage to both. Any other object is checked by tag.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.GetComponent<PlayerPlasmaShotController>() && !isDead)
        {
            NewDamage = collision.gameObject.GetComponent<PlayerPlasmaShotController>().ShotDamage;

            if(ShieldHealth > 0)
            {
                ShieldHealth -= NewDamage;

                if(ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }
            // This test runs after the shield step, so the hit that empties the shield also hits
            // the hull. For example, 50 plasma damage against 20 shield leaves the shield at 0 and
            // then takes 50/5 = 10 off the hull.
            if(ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= NewDamage/5;

                if(HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
            }
            UpdateHealthUI();
            if(HullHealth < MaxHullHealth)
            {
                UpdateVisualDamage();
            }

            // The indicator flashes only while the object is on layer 13.
            if(OnScreenIndicatorControl && gameObject.layer == 13)
            {
                OnScreenIndicatorControl.FlashIndicatorColor();
            }

            NewDamage = 0;
        }

        else if(collision.gameObject.GetComponent<PlayerGunShotController>() && !isDead)
        {
            NewDamage = collision.gameObject.GetComponent<PlayerGunShotController>().ShotDamage;

            if(ShieldHealth > 0)
            {
                ShieldHealth -= NewDamage/5;

                if(ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }
            if(ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= NewDamage;

                if(HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
            }
            UpdateHealthUI();
            if(HullHealth < MaxHullHealth)
            {
                UpdateVisualDamage();
            }

            if(OnScreenIndicatorControl && gameObject.layer == 13)
            {
                OnScreenIndicatorControl.FlashIndicatorColor();
            }

            NewDamage = 0;
        }

        else if(collision.gameObject.GetComponent<TerranCapShotController>() && !isDead)
        {
            NewDamage = collision.gameObject.GetComponent<TerranCapShotController>().ShotDamage;

            if(ShieldHealth > 0)
            {
                ShieldHealth -= NewDamage;

                if(ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }
            if(ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= NewDamage;

                if(HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
            }
            UpdateHealthUI();
            if(HullHealth < MaxHullHealth)
            {
                UpdateVisualDamage();
            }

            if(OnScreenIndicatorControl && gameObject.layer == 13)
            {
                OnScreenIndicatorControl.FlashIndicatorColor();
            }

            NewDamage = 0;
        }

        else
        {
            // An enemy already dead and waiting out its DeathTime explodes at once when it hits an
            // asteroid.
            if(collision.gameObject.tag == "Asteroid" && isDead && !DeathCalled)
            {
                Death();
                DeathCalled = true;
            }

            // Stasis and thermal missiles only set flags on other controllers here; their damage
            // is handled by the missile block below.
            if(collision.gameObject.CompareTag("StasisMissile") && GetComponent<EnemyScoutController>())
            {
                EnemyScoutController TargetingControl = GetComponent<EnemyScoutController>();
                TargetingControl.StasisHit = true;
            }

            if(collision.gameObject.CompareTag("ThermalMissile") && GetComponent<EnemyWeaponController>())
            {
                EnemyWeaponController FireControl = GetComponent<EnemyWeaponController>();
                FireControl.ThermalHit = true;
            }

            // Missiles carry damage through the shield. Whatever the shield cannot absorb goes
            // into the hull. For example, 30 shield against 50 damage leaves 0 shield and takes 20
            // off the hull. Each branch updates the UI; the damage effects and flash follow.
            if(collision.gameObject.CompareTag("StandardMissile") || collision.gameObject.CompareTag("HeavyMissile") || collision.gameObject.CompareTag("ThermalMissile") || collision.gameObject.CompareTag("StasisMissile") || collision.gameObject.CompareTag("EnemyTorpedo") && DamageFromEnemy) 
            {
                NewMissileDamage = collision.gameObject.GetComponent<MissileController>().MissileDamage;

                if (ShieldHealth > NewMissileDamage)
                {
                    ShieldHealth -= NewMissileDamage;
                    UpdateHealthUI();   
                }

                else if(ShieldHealth <= NewMissileDamage && ShieldHealth > 0)
                {
                    LeftOverDamage = NewMissileDamage - ShieldHealth;
                    ShieldHealth = 0;
                    HullHealth -= LeftOverDamage;

                    if(HullHealth <= 0)
                    {
                        HullHealth = 0;
                        isDead = true;
                    }
                    UpdateHealthUI();  
                }

                else if(HullHealth > NewMissileDamage)
                {
                    HullHealth -= NewMissileDamage;

                    if(HullHealth <= 0)
                    {
                        HullHealth = 0;
                        isDead = true;
                    }
                    UpdateHealthUI(); 
                }

                else if(HullHealth <= NewMissileDamage)
                {
                    HullHealth = 0;
                    isDead = true;     
                    UpdateHealthUI();          
                }
                if(OnScreenIndicatorControl && gameObject.layer == 13)
                {
                    OnScreenIndicatorControl.FlashIndicatorColor();
                }

                // Cleared so an overflow value is not left over for the next hit.
                if(LeftOverDamage != 0)
                {
                    LeftOverDamage = 0;
                }
                if(HullHealth < MaxHullHealth)
                {
                    UpdateVisualDamage();
                }
                NewMissileDamage = 0;
            }
        }
    }

    /// <summary>
    /// Multiplying by Time.deltaTime keeps damage per second steady across frame rates when this is
    /// called once a frame. For example, EnergyWeaponDamage 5 removes 100 shield per second, and
    /// once the shield is empty, 10 hull per second.
    /// </summary>
    public void TakeLaserDamage()
    {
        NewDamage = GameData.GameManager.EnergyWeaponDamage * Time.deltaTime * 20f;

        if(ShieldHealth > 0)
        {
            ShieldHealth -= NewDamage;

            if(ShieldHealth <= 0)
            {
                ShieldHealth = 0;
            }
        }
        if(ShieldHealth <= 0 && HullHealth > 0)
        {
            HullHealth -= NewDamage/10;

            if(HullHealth <= 0)
            {
                HullHealth = 0;
                isDead = true;
            }
        }
        UpdateHealthUI();
        if(HullHealth < MaxHullHealth)
        {
            UpdateVisualDamage();
        }

        if(OnScreenIndicatorControl && gameObject.layer == 13)
        {
            OnScreenIndicatorControl.FlashIndicatorColor();
        }

        NewDamage = 0;
    }

    /// <summary>
    /// Keeps the slider maximums in step with this enemy's maximums before passing the current
    /// values. It does nothing without an on-screen indicator.
    /// </summary>
    public void UpdateHealthUI()
    {
        if(OnScreenIndicatorControl != null)
        {
            if(OnScreenIndicatorControl.ShieldHealthSlider.maxValue != MaxShieldHealth)
            {
                OnScreenIndicatorControl.ShieldHealthSlider.maxValue = MaxShieldHealth;
            }
            if(OnScreenIndicatorControl.HullHealthSlider.maxValue != MaxHullHealth)
            {
                OnScreenIndicatorControl.HullHealthSlider.maxValue = MaxHullHealth;
            }
            OnScreenIndicatorControl.UpdateHealthUI(ShieldHealth, HullHealth);
        }
    }





}
