/*
 * Tracks shield and hull health for a friendly ship, applies damage from colliding shots and
 * missiles, and runs a delayed death using pooled objects. OnEnable resets health to the maximums,
 * finds the level, pool, flash and camera objects by tag, and zeroes the damage particles while
 * remembering their authored sizes. OnCollisionEnter subtracts damage with ratios that depend on
 * the weapon, refreshes the on-screen indicator, and sets isDead when hull reaches 0. Update then
 * waits DeathTime seconds before calling Death. Death spawns a pooled explosion, flashes the
 * screen and shakes the camera according to distance from the player, and ends in
 * TurnOffGameObject, which may run a Fungus block before deactivating the ship.
 */
using Fungus;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendlyFighterHealthController : MonoBehaviour
{
    private LevelCounters LevelCountControl;
    private Flowchart ThisLevelFlowchart;
    private ShipCamFollow CameraFollowControl;

    /// <summary>
    /// Chooses the explosion size and death delay, and whether the flying-friendly counter is
    /// changed.
    /// </summary>
    public FriendlyTerranClass TerranType;

    public float ShieldHealth;
    public float MaxShieldHealth = 100;
    public float HullHealth;
    public float MaxHullHealth = 100;
    private ParticleSystem ShipExplosionPS;
    private AudioSource ShipExplosionAS;
    private ExplosionsParticleSystemScaler ShipParticleSystemScaler;
    public float ShipExplosionScaler;
    public bool isDead = false;
    private PooledObjectController PooledObjectControl;
    private PooledExplosionController PooledExplosionControl;
    private Transform PooledIndicatorHolder;
    private Transform PooledHolder;
    private TrailRenderer[] Burners;
    private GameObject Player;
    /// <summary>
    /// Seconds accumulated since isDead was set; Update compares it with DeathTime.
    /// </summary>
    private float TimeUntilExplosion = 0;
    public ParticleSystem[] DamageParticleEffects;
    /// <summary>
    /// Authored start size of each entry in DamageParticleEffects, index-aligned with that array
    /// and refilled on every OnEnable.
    /// </summary>
    public List<float> DamageParticleEffectsInitialSize = new List<float>();
    private float PlayerDistance;
    /// <summary>
    /// Delay between hull reaching 0 and the explosion, drawn in OnEnable according to ship class.
    /// </summary>
    private float DeathTime;
    /// <summary>
    /// Guards Death so it runs once per life, whether reached through Update or through an asteroid
    /// collision.
    /// </summary>
    private bool DeathCalled;

    private OnScreenIndicator OnScreenIndicatorControl;
    public bool CallBlockOnDeath;
    public string BlockNameToCallOnDeath;
    public float DeathCameraShakeIntensity = 5;
    public float DeathCameraShakeFrequency = 2;
    /// <summary>
    /// Its alpha is overwritten on each death from the distance to the player.
    /// </summary>
    Color FlashColor = Color.white;
    private Image ExplosionFlashImage;

    public GameObject ThisFracturedShip;
    public Transform[] FractureExplosionPos;
    public float ExplosionForce = 50;

    public enum FriendlyTerranClass
    {
        Scout,
        Destroyer,
        CapitalShip,
        Turret
    }

    /// <summary>
    /// Scratch values reused by the collision branches.
    /// </summary>
    private float NewDamage;
    private float LeftOverDamage;
    private float NewMissileDamage;

    private float Intensity;

    void OnDisable()
    {
        // Puts each damage particle back to its authored size and hides it. It indexes
        // DamageParticleEffectsInitialSize, so it relies on OnEnable having filled that list for
        // the same array.
        if (DamageParticleEffects.Length > 0)
        {
            for (int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ParticleSystem Particle = DamageParticleEffects[i];
                var Holder = Particle.main;
                Holder.startSize = DamageParticleEffectsInitialSize[i];
                DamageParticleEffects[i].gameObject.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        isDead = false;
        DeathCalled = false;

        //######### Fungus Set up
        if (CallBlockOnDeath)
        {
            // The flowchart is needed only when a block will run on death; otherwise the block
            // name is cleared.
            ThisLevelFlowchart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        }
        else
        {
            BlockNameToCallOnDeath = string.Empty;
        }

        if (LevelCountControl == null)
        {
            LevelCountControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelCounters>();
        }


        // Scouts and destroyers raise the static flying-friendly count here and Death lowers it,
        // so each such ship is counted from enabling until its explosion.
        if (TerranType == FriendlyTerranClass.Scout || TerranType == FriendlyTerranClass.Destroyer)
        {
            DeathTime = Random.Range(0f, 3f);
            LevelCounters.FlyingFriendlyCounter++;
        }

        // Turrets explode 0.1 s after dying; the other classes wait a random 0 to 3 seconds.
        if (TerranType == FriendlyTerranClass.Turret)
        {
            DeathTime = 0.1f;
        }

        if (TerranType == FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
        {
            DeathTime = Random.Range(0f, 3f);
        }

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        if (PooledObjectControl == null)
        {
            // These tagged scene objects must exist, because GetComponent is called directly on
            // the lookup result.
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        if (PooledExplosionControl == null)
        {
            PooledExplosionControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledExplosionController>();
        }

        if (ExplosionFlashImage == null)
        {
            ExplosionFlashImage = GameObject.FindGameObjectWithTag("ExplosionFlash").GetComponent<Image>();
        }

        // Every enable starts a fresh life: shield and hull are refilled to their maximums before
        // the indicator is told about them.
        ShieldHealth = MaxShieldHealth;
        HullHealth = MaxHullHealth;

        if (GetComponent<OnScreenIndicator>())
        {
            if (OnScreenIndicatorControl == null)
            {
                OnScreenIndicatorControl = GetComponent<OnScreenIndicator>();
            }
            OnScreenIndicatorControl.SetNewHealthMax(MaxShieldHealth, MaxHullHealth);
            OnScreenIndicatorControl.UpdateHealthUI(ShieldHealth, HullHealth);
        }

        // Clears trails so a reused ship doesn't draw a streak from where it was last active.
        foreach (var Trail in GetComponentsInChildren<TrailRenderer>())
        {
            Trail.Clear();
        }

        // Each authored size is read as a constant before being zeroed, so the effects start
        // invisible and grow only through UpdateVisualDamage.
        DamageParticleEffectsInitialSize.Clear();
        if (DamageParticleEffects.Length > 0)
        {
            for (int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ParticleSystem Particle = DamageParticleEffects[i];
                var Holder = Particle.main;
                DamageParticleEffectsInitialSize.Add(Holder.startSize.constant);
                Holder.startSize = 0;
                DamageParticleEffects[i].gameObject.SetActive(true);
            }
        }


        if (CameraFollowControl == null)
        {
            // Camera.main must carry a ShipCamFollow for the camera shake in Death.
            CameraFollowControl = Camera.main.GetComponent<ShipCamFollow>();
        }

    }

    private void Update()
    {

        // While dead but not yet exploded, the indicator is switched off each frame and the delay
        // counts up. With DeathTime 1.8, the explosion comes about 1.8 seconds after hull hit 0.
        if (isDead)
        {
            if (!DeathCalled)
            {
                TimeUntilExplosion += Time.deltaTime;

                if (OnScreenIndicatorControl)
                {
                    OnScreenIndicatorControl.TurnOffOnScreenIndicator();
                }

                if (TimeUntilExplosion > DeathTime)
                {
                    Death();
                    TimeUntilExplosion = 0;
                    DeathCalled = true;
                }
            }
        }
    }

    public void UpdateVisualDamage()
    {
        // Scales each damage effect by the fraction of hull lost and starts any effect that isn't
        // playing. An authored size of 4 at 25 of 100 hull gives 4 × 0.75 = 3.
        if (DamageParticleEffects.Length > 0)
        {
            for (int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ParticleSystem Particle = DamageParticleEffects[i];
                var Holder = Particle.main;
                Holder.startSize = DamageParticleEffectsInitialSize[i] * (1 - HullHealth / MaxHullHealth); 
                if (Particle.isPlaying == false)
                {
                    Particle.Play();
                }
            }
        }
    }

    public void Death()
    {
        // Scouts, destroyers and turrets take a random small explosion from the pool, and capital
        // ships a large one. Either explosion is moved to the ship, scaled by ShipExplosionScaler,
        // and played with its sound.
        if (TerranType == FriendlyTerranClass.Scout || TerranType == FriendlyTerranClass.Destroyer || TerranType == FriendlyTerranClass.Turret)
        {
            GameObject ShipExplosion = PooledExplosionControl.GetPooledRandomSmallExplosionInstance(PooledExplosionControl.SmallShipExplosions);
            ExplosionsParticleSystemScaler ExplosionScaler = ShipExplosion.GetComponent<ExplosionsParticleSystemScaler>(); 
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();
            ShipExplosion.transform.position = gameObject.transform.position;
            ShipExplosion.SetActive(true);
            ExplosionScaler.AdjustScale(ShipExplosionScaler);
            ShipExplosionPS.Play();
            ShipExplosionAS.Play();
        }

            // Matches the increment in OnEnable for the same two classes.
            if (TerranType == FriendlyTerranClass.Scout || TerranType == FriendlyTerranClass.Destroyer)
        {
            LevelCounters.FlyingFriendlyCounter--;
        }

        if (TerranType == FriendlyTerranClass.CapitalShip)
        {
            GameObject ShipExplosion = PooledExplosionControl.GetPooledLargeExplosionInstance(PooledExplosionControl.LargeShipExplosions);
            ExplosionsParticleSystemScaler ExplosionScaler = ShipExplosion.GetComponent<ExplosionsParticleSystemScaler>();
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();
            ShipExplosion.transform.position = gameObject.transform.position;
            ShipExplosion.SetActive(true);
            ExplosionScaler.AdjustScale(ShipExplosionScaler);
            ShipExplosionPS.Play();
            ShipExplosionAS.Play();
        }

        // With worldPositionStays false, the ship keeps its local transform values under
        // PooledHolder rather than its world pose, and the distance below is measured afterwards.
        gameObject.transform.SetParent(PooledHolder, false);


        //##### Setting up Flash

        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);

        // Flash opacity falls off linearly with distance: 1 at the player, 0.6 at 300 units, 0 at
        // 750.
        FlashColor.a = (1 - (PlayerDistance / 750)); //0 - 1, Opacity of Flash

        if (FlashColor.a > 1)
        {
            FlashColor.a = 1;
        }

        ExplosionFlashImage.color = FlashColor;




        //########## CameraShake

        CameraFollowControl.Frequency = DeathCameraShakeFrequency;

        // Shake strength falls to 0 at 500 units: 250 units with intensity 5 gives (1 − 0.5) × 5 =
        // 2.5. From 500 units on, only a fixed 0.1 is added. Shake is added to the camera's
        // current value, so nearby deaths stack.
        Intensity = (1 - PlayerDistance / 1000 * 2) * DeathCameraShakeIntensity;

        if (Intensity > 0)
        {
            CameraFollowControl.ShakeIntensity += Intensity;
        }
        else
        {
            CameraFollowControl.ShakeIntensity += 0.1f;
        }

        // Smaller ships are switched off after 0.05 s through Invoke. A capital ship is replaced
        // at once by its fractured model, which is moved to the ship, detached so it stays active
        // when the ship is disabled, and blown apart with ExplosionForce.
        if (TerranType != FriendlyTerranClass.CapitalShip)
        {
            Invoke("TurnOffGameObject", 0.05f);
        }
        else
        {
            if (ThisFracturedShip)
            {
                ThisFracturedShip.transform.position = gameObject.transform.position;
                ThisFracturedShip.transform.rotation = gameObject.transform.rotation;

                ThisFracturedShip.transform.parent = null;
                ThisFracturedShip.SetActive(true);
                ThisFracturedShip.GetComponent<FracturedObject>().Explode(ThisFracturedShip.transform.position, ExplosionForce);
            }

            TurnOffGameObject();
        }        
    }

    public void RemoveDeathBlockCall()
    {
        // Lets other code cancel the death block before the ship dies.
        BlockNameToCallOnDeath = string.Empty;
        CallBlockOnDeath = false;
    }

    public void TurnOffGameObject()
    {
        // Runs the death block at most once and clears the request. A pooled ship reused later
        // won't repeat the block unless CallBlockOnDeath is set again.
        if (CallBlockOnDeath)
        {
            if (BlockNameToCallOnDeath != string.Empty)
            {
                ThisLevelFlowchart.ExecuteBlock(BlockNameToCallOnDeath);
            }
            BlockNameToCallOnDeath = string.Empty;
            CallBlockOnDeath = false;
        }

        gameObject.SetActive(false);
    }

    void OnCollisionEnter(Collision collision)
    {
        //###################################################################
        //############################ PLAYER WEAPONS
        //###################################################################

        // ########################PLASMA
        if (collision.gameObject.GetComponent<PlayerPlasmaShotController>() && isDead == false)
        {
            // Player weapon hits are ignored once isDead is set. Plasma does full damage to
            // shields and a fifth to hull. Shield damage doesn't carry over, but a hit that
            // empties the shield also reaches the hull in the same call: plasma 20 against 10
            // shield leaves shield 0 and removes 4 hull.
            float PlasmaShotDamage = collision.gameObject.GetComponent<PlayerPlasmaShotController>().ShotDamage;

            if (ShieldHealth > 0)
            {
                ShieldHealth -= PlasmaShotDamage;
                if (ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }

            if (ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= PlasmaShotDamage / 5;
                if (HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
            }

            UpdateHealthUI();

            if (HullHealth < MaxHullHealth)
            {
                UpdateVisualDamage();
            }

            if (OnScreenIndicatorControl)
            {
                OnScreenIndicatorControl.FlashIndicatorColor();
            }
            PlasmaShotDamage = 0;
            return;
        }

        //########################GUN
        if (collision.gameObject.GetComponent<PlayerGunShotController>() && isDead == false)
        {
            // Follows the same order as plasma with the ratios swapped: gun 20 against 2 shield
            // removes 4 shield, clamped to 0, then 20 hull.
            float GunShotDamage = collision.gameObject.GetComponent<PlayerGunShotController>().ShotDamage;

            if (ShieldHealth > 0)
            {
                ShieldHealth -= GunShotDamage / 5;
                if (ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }

            if (ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= GunShotDamage;
                if (HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
            }

            UpdateHealthUI();

            if (HullHealth < MaxHullHealth)
            {
                UpdateVisualDamage();
            }

            if (OnScreenIndicatorControl)
            {
                OnScreenIndicatorControl.FlashIndicatorColor();
            }
            GunShotDamage = 0;
            return;
        }

        //###################################################################
        //############################ ENEMY WEAPONS
        //###################################################################
        if (collision.gameObject.layer == 12) //EnemyWeapons layer number
        {
            //##### Regular Weapons
            if (collision.gameObject.GetComponent<EnemyShotController>())
            {
                EnemyShotController ShotControl = collision.gameObject.GetComponent<EnemyShotController>();

                // Energy shots follow the plasma ratios and other shots follow the gun ratios.
                NewDamage = ShotControl.ShotDamage;

                if (ShotControl.isEnergyShot == true)
                {
                    if (ShieldHealth > 0)
                    {
                        ShieldHealth -= NewDamage;
                        if (ShieldHealth <= 0)
                        {
                            ShieldHealth = 0;
                        }
                    }

                    if (ShieldHealth <= 0 && HullHealth > 0)
                    {
                        HullHealth -= NewDamage / 5;
                        if (HullHealth <= 0)
                        {
                            HullHealth = 0;
                            isDead = true;
                        }
                    }

                    UpdateHealthUI();

                    if (HullHealth < MaxHullHealth)
                    {
                        UpdateVisualDamage();
                    }

                    if (OnScreenIndicatorControl)
                    {
                        OnScreenIndicatorControl.FlashIndicatorColor();
                    }
                    NewDamage = 0;
                }
                else
                {
                    if (ShieldHealth > 0)
                    {
                        ShieldHealth -= NewDamage / 5;
                        if (ShieldHealth <= 0)
                        {
                            ShieldHealth = 0;
                        }
                    }

                    if (ShieldHealth <= 0 && HullHealth > 0)
                    {
                        HullHealth -= NewDamage;
                        if (HullHealth <= 0)
                        {
                            HullHealth = 0;
                            isDead = true;
                        }
                    }

                    UpdateHealthUI();

                    if (HullHealth < MaxHullHealth)
                    {
                        UpdateVisualDamage();
                    }

                    if (OnScreenIndicatorControl)
                    {
                        OnScreenIndicatorControl.FlashIndicatorColor();
                    }
                    NewDamage = 0;
                }
                return;
            }

            //##### Capital Ship Weapons 
            if (collision.gameObject.GetComponent<EnemyCapShotController>())
            {
                EnemyCapShotController CapShotControl = collision.gameObject.GetComponent<EnemyCapShotController>();

                // Capital ship shots do full damage to both shield and hull, so a hit that empties
                // the shield can remove the same amount again from hull.
                NewDamage = CapShotControl.ShotDamage;


                if (ShieldHealth > 0)
                {
                    ShieldHealth -= NewDamage;
                    if (ShieldHealth <= 0)
                    {
                        ShieldHealth = 0;
                    }
                }

                if (ShieldHealth <= 0 && HullHealth > 0)
                {
                    HullHealth -= NewDamage;
                    if (HullHealth <= 0)
                    {
                        HullHealth = 0;
                        isDead = true;
                    }
                }

                if (OnScreenIndicatorControl)
                {
                    OnScreenIndicatorControl.FlashIndicatorColor();
                }
                UpdateHealthUI();

                if (HullHealth < MaxHullHealth)
                {
                    UpdateVisualDamage();
                }

                NewDamage = 0;
                return;
            }
        }

        //###################################################################
        //############################ ENEMY MISSILES
        //###################################################################
        if (collision.gameObject.layer == 27) //Missiles layer number
        {
            // Missiles carry leftover damage through the shield: shield 30 hit by 50 leaves shield
            // 0 and removes 20 hull. Every object on this layer is expected to carry an
            // EnemyMissileController. A hit the shield absorbs entirely doesn't flash the
            // indicator.
            NewMissileDamage = collision.gameObject.GetComponent<EnemyMissileController>().MissileDamage;

            if (ShieldHealth > NewMissileDamage)
            {
                ShieldHealth -= NewMissileDamage;
                UpdateHealthUI();
                return;
            }
            else if (ShieldHealth <= NewMissileDamage && ShieldHealth > 0)
            {
                LeftOverDamage = NewMissileDamage - ShieldHealth;
                ShieldHealth = 0;
                HullHealth -= LeftOverDamage;
                if (HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
                if (OnScreenIndicatorControl)
                {
                    OnScreenIndicatorControl.FlashIndicatorColor();
                }
                UpdateHealthUI();
                return;
            }
            else
            {
                // With the shield already empty, the full missile damage goes to hull, and damage
                // at least equal to the remaining hull kills outright.
                if (HullHealth > NewMissileDamage)
                {
                    HullHealth -= NewMissileDamage;
                    if (HullHealth <= 0)
                    {
                        HullHealth = 0;
                        isDead = true;
                    }
                    if (OnScreenIndicatorControl)
                    {
                        OnScreenIndicatorControl.FlashIndicatorColor();
                    }
                    UpdateHealthUI();
                    return;
                }
                else if (HullHealth <= NewMissileDamage)
                {
                    HullHealth = 0;
                    isDead = true;
                    if (OnScreenIndicatorControl)
                    {
                        OnScreenIndicatorControl.FlashIndicatorColor();
                    }
                    UpdateHealthUI();
                    return;
                }
            }

            NewMissileDamage = 0;
        }

        // A ship already marked dead that hits an asteroid explodes immediately, skipping the
        // remaining delay, once.
        if (collision.gameObject.tag == "Asteroid")
        {
            if (isDead == true && !DeathCalled)
            {
                Death();
                DeathCalled = true;
            }
        }

        if (collision.gameObject.CompareTag("PlayerMissile"))
        {
            // Player missiles use the same overflow rule as enemy missiles, but also flash the
            // indicator when the shield absorbs the whole hit.
            NewMissileDamage = collision.gameObject.GetComponent<MissileController>().MissileDamage;

            if (ShieldHealth > NewMissileDamage)
            {
                ShieldHealth -= NewMissileDamage;
                if (OnScreenIndicatorControl)
                {
                    OnScreenIndicatorControl.FlashIndicatorColor();
                }
                UpdateHealthUI();
                return;
            }
            else if (ShieldHealth <= NewMissileDamage && ShieldHealth > 0)
            {
                LeftOverDamage = NewMissileDamage - ShieldHealth;
                ShieldHealth = 0;
                HullHealth -= LeftOverDamage;
                if (HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
                if (OnScreenIndicatorControl)
                {
                    OnScreenIndicatorControl.FlashIndicatorColor();
                }
                UpdateHealthUI();
                return;
            }
            else
            {
                if (HullHealth > NewMissileDamage)
                {
                    HullHealth -= NewMissileDamage;
                    if (HullHealth <= 0)
                    {
                        HullHealth = 0;
                        isDead = true;
                    }
                    if (OnScreenIndicatorControl)
                    {
                        OnScreenIndicatorControl.FlashIndicatorColor();
                    }
                    UpdateHealthUI();
                    return;
                }
                else if (HullHealth <= NewMissileDamage)
                {
                    HullHealth = 0;
                    isDead = true;
                    if (OnScreenIndicatorControl)
                    {
                        OnScreenIndicatorControl.FlashIndicatorColor();
                    }
                    UpdateHealthUI();
                    return;
                }
            }

            NewMissileDamage = 0;
        }

    }

    public void UpdateHealthUI()
    {


        // Sends only what changed. Maxima are re-sent when either slider's maxValue differs, and
        // values are re-sent when either slider differs from current health.
        if (OnScreenIndicatorControl != null)
        {
            if (OnScreenIndicatorControl.ShieldHealthSlider.maxValue != MaxShieldHealth ||
                OnScreenIndicatorControl.HullHealthSlider.maxValue != MaxHullHealth)
            {
                OnScreenIndicatorControl.SetNewHealthMax(MaxShieldHealth, MaxHullHealth);
            }

            if (OnScreenIndicatorControl.ShieldHealthSlider.value != ShieldHealth ||
                OnScreenIndicatorControl.HullHealthSlider.value != HullHealth)
            {
                OnScreenIndicatorControl.UpdateHealthUI(ShieldHealth, HullHealth);
            }
        }
    }
}
