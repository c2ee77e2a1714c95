using UnityEngine;

/// <summary>
/// Shield and hull of an AI ship such as the escorted freighter: enemy shots, missiles and bombs
/// wear the shield, then the hull; at zero hull it is dead.
/// </summary>
public class AITargetHealthController : MonoBehaviour
{
    public float MaxShieldHealth = 100f;
    public float MaxHullHealth = 100f;
    public float ShieldHealthValue;
    public float HullHealthValue;
    public bool isDead;

    void OnEnable()
    {
        ShieldHealthValue = MaxShieldHealth;
        HullHealthValue = MaxHullHealth;
        isDead = false;
    }

    // CarpetBombController lowers the values directly, so death is checked every frame as well.
    void Update()
    {
        CheckDeath();
    }

    /// <summary>
    /// Sent by CloakBombController; damage beyond the shield goes into the hull.
    /// </summary>
    public void TakeBombDamage(float DamageValue)
    {
        float OverFlow = Mathf.Max(0f, DamageValue - ShieldHealthValue);
        ShieldHealthValue = Mathf.Max(0f, ShieldHealthValue - DamageValue);
        HullHealthValue -= OverFlow;
        CheckDeath();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (isDead) return;
        GameObject Hit = collision.gameObject;

        // Layer 12 is enemy weapons: energy shots hit shields fully and hull by a fifth, cannon
        // shots the reverse, capital ship shots fully on both.
        if (Hit.layer == 12 && Hit.GetComponent<EnemyShotController>())
        {
            EnemyShotController Shot = Hit.GetComponent<EnemyShotController>();
            if (Shot.isEnergyShot) Damage(Shot.ShotDamage, Shot.ShotDamage / 5);
            else Damage(Shot.ShotDamage / 5, Shot.ShotDamage);
        }
        else if (Hit.layer == 12 && Hit.GetComponent<EnemyCapShotController>())
        {
            float ShotDamage = Hit.GetComponent<EnemyCapShotController>().ShotDamage;
            Damage(ShotDamage, ShotDamage);
        }
        else if (Hit.layer == 27 && Hit.GetComponent<EnemyMissileController>()) // missiles
        {
            TakeBombDamage(Hit.GetComponent<EnemyMissileController>().MissileDamage);
        }
    }

    // A hit that empties the shield also reaches the hull, as in the other health controllers.
    void Damage(float ShieldDamage, float HullDamage)
    {
        if (ShieldHealthValue > 0) ShieldHealthValue = Mathf.Max(0f, ShieldHealthValue - ShieldDamage);
        if (ShieldHealthValue <= 0) HullHealthValue -= HullDamage;
        CheckDeath();
    }

    void CheckDeath()
    {
        if (HullHealthValue > 0) return;
        HullHealthValue = 0;
        isDead = true;
    }
}
