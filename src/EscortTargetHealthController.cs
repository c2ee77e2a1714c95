/*
 * Tracks shield and hull health for an escorted ship, applies damage from shots, missiles, lasers
 * and bombs, drives the damage smoke and on-screen bars, and plays the death sequence. Damage
 * drains the shield before the hull and sets isDead when the hull reaches zero. Update then waits
 * DeathTime and calls Death once, guarded by DeathCalled. Death plays a pooled explosion, shakes
 * the camera according to the player's distance, stops the Fungus flowchart and dialogs, runs
 * TransportDeathBlock and swaps in a fractured model. OnEnable restores full health and the flags.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;

public class EscortTargetHealthController : MonoBehaviour
{
    public string ShipName;
    private ShipCamFollow CameraFollowControl;

    private Flowchart ThisLevelFlowchart;
    public string TransportDeathBlock;

    public float MaxShieldHealth = 100f;
    public float MaxHullHealth = 100f;
    public List<float> DamageParticleEffectsInitialSize = new List<float>();
    public float ShieldHealth;
    public float HullHealth;

    public GameObject ChosenShipExplosion;
    private ParticleSystem ShipExplosionPS;
    private AudioSource ShipExplosionAS;
    private ExplosionsParticleSystemScaler ShipParticleSystemScaler;
    public float ShipExplosionScaler;
    public bool isDead;

    private TrailRenderer[] Burners;
    private GameObject Player;
    private float TimeUntilExplosion;

    public float DeathCameraShakeIntensity = 5f;
    public float DeathCameraShakeFrequency = 2f;
    public ParticleSystem[] DamageParticleEffects;



    private float PlayerDistance;
    private float DeathTime;
    private OnScreenIndicator OnScreenIndicatorControl;
    private bool DeathCalled;
    public GameObject ThisFracturedShip;
    public float ExplosionForce = 50f;
    public Transform FracturedShipOffSetPos;

    private PooledExplosionController PooledExplosionControl;

    public SayDialog[] AllCharacterSayDialogues;



    /// <summary>
    /// Restores each effect's start size from the list that OnEnable filled, index for index, so
    /// that list must already have been built by an earlier OnEnable.
    /// </summary>
    private void OnDisable()
    {
        if (DamageParticleEffects.Length > 0)
        {
            for (int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ParticleSystem effect = DamageParticleEffects[i];
                ParticleSystem.MainModule main = effect.main;
                main.startSize = DamageParticleEffectsInitialSize[i];
                DamageParticleEffects[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        DeathCalled = false;
        isDead = false;
        // Death follows 0.1 seconds after the hull empties; see Update.
        DeathTime = 0.1f;

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        if (ThisLevelFlowchart == null)
        {
            ThisLevelFlowchart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        }

        if (PooledExplosionControl == null)
        {
            PooledExplosionControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledExplosionController>();
        }


        // Health is refilled on every enable, not only the first.
        ShieldHealth = MaxShieldHealth;
        HullHealth = MaxHullHealth;

        if (GetComponent<OnScreenIndicator>())
        {
            if (OnScreenIndicatorControl == null)
            {
                OnScreenIndicatorControl = GetComponent<OnScreenIndicator>();

            }
            // On the first enable the marker's bars are found in its Start, after this; a hit fills them.
            else UpdateHealthUI();
        }


        // Clears trail points recorded before the object was disabled.
        foreach (TrailRenderer t in GetComponentsInChildren<TrailRenderer>())
            t.Clear();

        DamageParticleEffectsInitialSize.Clear();
        if (DamageParticleEffects.Length > 0)
        {

            for (int i = 0; i < DamageParticleEffects.Length; i++)

            {
                ParticleSystem effect = DamageParticleEffects[i];
                ParticleSystem.MainModule main = effect.main;
                // The constant start size is recorded and then zeroed, so the smoke is invisible
                // at full hull and grows through UpdateVisualDamage.
                DamageParticleEffectsInitialSize.Add(main.startSize.constant);
                main.startSize = 0f;
                DamageParticleEffects[i].gameObject.SetActive(true);
            }
        }

        if (CameraFollowControl == null)
        {
            CameraFollowControl = Camera.main.GetComponent<ShipCamFollow>();
        }

    }

    void Update()
    {
        if (isDead && !DeathCalled)
        {
            // The timer and the indicator shut-off run each frame until Death fires.
            // TimeUntilExplosion is then reset, so a later death counts from zero.
            TimeUntilExplosion += Time.deltaTime;
            // OnScreenIndicatorControl is fetched only when the object has an OnScreenIndicator.
            if (OnScreenIndicatorControl != null)
                OnScreenIndicatorControl.TurnOffOnScreenIndicator();
            if (TimeUntilExplosion > DeathTime)
            {
                Death();
                DeathCalled = true;
                TimeUntilExplosion = 0f;
            }

        }
    }

    public void UpdateVisualDamage()
    {

        if (DamageParticleEffects.Length > 0)
        {
            for (int i = 0; i < DamageParticleEffects.Length; i++)
            {
                ParticleSystem effect = DamageParticleEffects[i];
                ParticleSystem.MainModule main = effect.main;
                // Size scales with missing hull: an initial size of 2 with hull 25 of 100 gives 2
                // × 0.75 = 1.5, and a full hull gives 0.
                main.startSize = DamageParticleEffectsInitialSize[i] * (1f - (HullHealth / MaxHullHealth));
                if (!effect.isPlaying)
                {
                    effect.Play();
                }
            }
        }
    }

    public void Death()
    {
        // The pooled explosion is positioned before activation so that it appears at the ship.
        GameObject explosionGameObject = PooledExplosionControl.GetPooledLargeExplosionInstance(PooledExplosionControl.LargeShipExplosions);
        ExplosionsParticleSystemScaler explosionScaler = explosionGameObject.GetComponent<ExplosionsParticleSystemScaler>();
        ShipExplosionPS = explosionGameObject.GetComponent<ParticleSystem>();
        ShipExplosionAS = explosionGameObject.GetComponent<AudioSource>();
        explosionGameObject.transform.position = this.transform.position;
        explosionGameObject.SetActive(true);
        explosionScaler.AdjustScale(ShipExplosionScaler);
        ShipExplosionPS.Play();
        ShipExplosionAS.Play();


        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);
        CameraFollowControl.Frequency = DeathCameraShakeFrequency;
        // Shake fades linearly to zero at 500 units from the player: with intensity 5 at 250
        // units, (1 − 250/500) × 5 = 2.5. At 500 units or beyond, the result is zero or negative
        // and the 0.1 floor is used instead.
        float TempShake = ((1f - (PlayerDistance / 1000f * 2f)) * DeathCameraShakeIntensity);
        if (TempShake > 0f)
        {
            CameraFollowControl.ShakeIntensity = TempShake;
        }
        else
        {
            CameraFollowControl.ShakeIntensity = 0.1f;
        }

        // The flowchart is stopped both before and after each SayDialog is cleared and stopped,
        // and only then is TransportDeathBlock started.
        ThisLevelFlowchart.StopAllBlocks();

        for (int i = 0; i < AllCharacterSayDialogues.Length; i++)
        {
            AllCharacterSayDialogues[i].Clear();
            AllCharacterSayDialogues[i].Stop();
        }
        ThisLevelFlowchart.StopAllBlocks();


        ThisLevelFlowchart.ExecuteBlock(TransportDeathBlock);

       

        if (ThisFracturedShip == null)
        {
            // Without a fractured model, the object is disabled after 0.05 seconds through Invoke.
            // Invoke finds TurnOffGameObject by its name string, so renaming that method breaks
            // this path.
            Invoke("TurnOffGameObject", 0.05f);
            return;
        }
        else
        {
            if (FracturedShipOffSetPos == null)
            {
                ThisFracturedShip.transform.position = this.transform.position;
            }
            else
            {
                ThisFracturedShip.transform.position = FracturedShipOffSetPos.position;
            }

            ThisFracturedShip.transform.rotation = this.transform.rotation;
            // Detaching the fractured model keeps it active after this object is disabled, in case
            // it was a child of this ship.
            ThisFracturedShip.transform.parent = null;
            ThisFracturedShip.SetActive(true);
            // Explode receives the model's new position as the explosion centre.
            ThisFracturedShip.GetComponent<FracturedObject>().Explode(ThisFracturedShip.transform.position, ExplosionForce);
            TurnOffGameObject();
        }
     
    }

    public void TurnOffGameObject()
    {
        this.gameObject.SetActive(false);
    }

    
    public void TakeBombDamage(float DamageValue)
    {
        // Bomb damage drains the shield first; only the part beyond the shield reaches the hull.
        if (ShieldHealth > DamageValue)
        {
            ShieldHealth -= DamageValue;
            UpdateHealthUI();
            return;
        }

        if (ShieldHealth <= DamageValue && ShieldHealth > 0f)
        {
            // Overflow example: shield 20 against 50 damage leaves the shield at 0 and takes 30
            // off the hull.
            float TempDamage = DamageValue - ShieldHealth;

            ShieldHealth = 0f;

            HullHealth -= TempDamage;

            if (HullHealth <= 0)
            {
                HullHealth = 0;
                isDead = true;
            }
            UpdateHealthUI();
            return;

        }

        // Reached only when the shield is empty or below zero, so the full damage hits the hull.
        if (HullHealth > DamageValue)
        {
            HullHealth -= DamageValue;

            if (HullHealth <= 0)
            {
                HullHealth = 0;
                isDead = true;
            }
            UpdateHealthUI();
            return;
        }

        // Damage that meets or exceeds the remaining hull empties it and marks the ship dead.
        if (HullHealth <= DamageValue)
        {
            HullHealth = 0;
            UpdateHealthUI();
            isDead = true;
            return;

        }

              
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The shot branches are skipped once the ship is dead, which lets an asteroid hit reach
        // its own check.
        if (collision.gameObject.GetComponent<PlayerPlasmaShotController>() && !isDead)
        {


            float DamageToGiveTo = collision.gameObject.GetComponent<PlayerPlasmaShotController>().ShotDamage;

            if (ShieldHealth > 0)
            {
                ShieldHealth -= DamageToGiveTo;

                if (ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }

            // This check follows the shield step within the same hit, so a shot that empties the
            // shield also reaches the hull. For example, shield 10 against a plasma shot of 40
            // leaves the shield at 0 and then takes 40 / 5 = 8 off the hull.
            if (ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= DamageToGiveTo / 5;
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

            return;
        }
        else if (collision.gameObject.GetComponent<PlayerGunShotController>() && !isDead)
        {


            float DamageToGiveTo = collision.gameObject.GetComponent<PlayerGunShotController>().ShotDamage;

            // Gun shots split damage the other way: a 20-damage shot takes 4 off the shield but
            // the full 20 off the hull.
            if (ShieldHealth > 0)
            {
                ShieldHealth -= DamageToGiveTo / 5;

                if (ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }

            if (ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= DamageToGiveTo;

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

            return;
        }
        else if (collision.gameObject.layer == 12)
        {
            // Anything on layer 12 must carry EnemyShotController. Its damage is split as for
            // plasma shots, with the full amount going to the shield and one fifth to the hull.
            float DamageToGiveTo = collision.gameObject.GetComponent<EnemyShotController>().ShotDamage;

            if (ShieldHealth > 0)
            {
                ShieldHealth -= DamageToGiveTo;

                if (ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }

            if (ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= DamageToGiveTo / 5;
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

            return;
        }
        else if (collision.gameObject.tag == "Asteroid" && isDead && !DeathCalled)
        {
            // An asteroid hit after the hull has emptied, but before Update's delay runs out,
            // triggers Death at once; DeathCalled stops Update from calling it again.
            Death();
            DeathCalled = true;
        }

        // Missiles are checked outside the else-if chain and follow the same shield-first overflow
        // rules as TakeBombDamage.
        if (collision.gameObject.CompareTag("PlayerMissile"))
        {
            float TempDamage;
            float DamageAmount = collision.gameObject.GetComponent<MissileController>().MissileDamage;

            if (this.ShieldHealth > DamageAmount)
            {
                ShieldHealth -= DamageAmount;
                UpdateHealthUI();
                return;
            }
            else if (this.ShieldHealth <= DamageAmount && ShieldHealth > 0)
            {
                TempDamage = DamageAmount - ShieldHealth;
                this.ShieldHealth = 0;
                HullHealth -= TempDamage;

                if (HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
                UpdateHealthUI();
                return;
            }
            else if (this.HullHealth > DamageAmount)
            {
                HullHealth -= DamageAmount;
                if (HullHealth <= 0)
                {
                    HullHealth = 0;
                    isDead = true;
                }
                UpdateHealthUI();
                return;
            }
            else if (this.HullHealth <= DamageAmount)
            {
                HullHealth = 0;
                isDead = true;
                UpdateHealthUI();
                return;
            }


        }
    }



    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PlayerLaserHit"))
        {
            // OnTriggerStay runs every physics step while the laser overlaps, so this damage is
            // applied on each step rather than once. Once the shield is empty, the hull takes a
            // tenth of it.
            float DamageToGiveTo = GameData.GameManager.EnergyWeaponDamage;

            if (ShieldHealth > 0)
            {
                ShieldHealth -= DamageToGiveTo;
                if (ShieldHealth <= 0)
                {
                    ShieldHealth = 0;
                }
            }

            if (ShieldHealth <= 0 && HullHealth > 0)
            {
                HullHealth -= DamageToGiveTo / 10;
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
            return;
        }
    }

    public void UpdateHealthUI()
    {
        if (OnScreenIndicatorControl != null)
        {
            // The slider maxima are reset only when they differ from this ship's maxima, and this
            // happens before the current values are written.
            if (OnScreenIndicatorControl.ShieldHealthSlider.maxValue != MaxShieldHealth || OnScreenIndicatorControl.HullHealthSlider.maxValue != MaxHullHealth)
            {
                OnScreenIndicatorControl.SetNewHealthMax(MaxShieldHealth, MaxHullHealth);
            }
            OnScreenIndicatorControl.UpdateHealthUI(ShieldHealth, HullHealth);

        }
    }


}
