/*
 * Steers a ship straight at the Devon target and, on contact, sacrifices it. A pooled large
 * explosion plays at the impact point, damage is pushed into Devon's health component, Devon's
 * shields are dropped and the Fungus block named by DeathBlockToCall runs before this object
 * disables itself. Start caches every collaborator, so Devon must be assigned and carry
 * EnemyHealthController, OnScreenIndicator and DevonFightController, and objects tagged
 * PooledObjects and FlowChart must exist. Update does the homing each frame, while
 * OnCollisionEnter and SendDamageToDevon handle the one-shot impact.
 */
using UnityEngine;
using Fungus;

public class EndlessSacrificeController : MonoBehaviour
{
    private Rigidbody rb;
    public float FlySpeed;
    public Transform Devon;
    private EnemyHealthController DevonHealthControl;
    private OnScreenIndicator DevonOnScreenInd;
    private DevonFightController DevonShieldControl;



    private PooledExplosionController PooledExplosionControl;
    private GameObject LargeExplosion;
    private ExplosionsParticleSystemScaler ExplosionScaler;
    private ParticleSystem ShipExplosionPS;
    private AudioSource ShipExplosionAS;
    public float ShipExplosionScaler;

    public int AmountDamageToDevon;
    private Flowchart ThisLevelFlowChart;
    public string DeathBlockToCall;
    public bool DamageApplied;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        PooledExplosionControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledExplosionController>();
        DevonHealthControl = Devon.gameObject.GetComponent<EnemyHealthController>();
        DevonOnScreenInd = Devon.gameObject.GetComponent<OnScreenIndicator>();
        DevonShieldControl = Devon.gameObject.GetComponent<DevonFightController>();
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
    }

    private void FixedUpdate()
    {

    }

    private void Update()
    {
        // Velocity is rebuilt from the current facing every frame, so the path bends only as fast
        // as the rotation below turns the ship.
        rb.velocity = transform.forward * FlySpeed * Time.deltaTime;

        Quaternion Lookatdestination = Quaternion.LookRotation(Devon.position - transform.position);
        // Turns at most 100 degrees per second toward Devon; at 60 frames per second that is about
        // 1.67 degrees per frame.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Lookatdestination, 100f * Time.deltaTime);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Devon"))
        {
            FlySpeed = 0;
            // The explosion is moved into place before SetActive so that it appears at the impact
            // point.
            LargeExplosion = PooledExplosionControl.GetPooledLargeExplosionInstance(PooledExplosionControl.LargeShipExplosions);
            ExplosionScaler = LargeExplosion.GetComponent<ExplosionsParticleSystemScaler>();
            ShipExplosionPS = LargeExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = LargeExplosion.GetComponent<AudioSource>();
            LargeExplosion.transform.position = this.transform.position;
            LargeExplosion.SetActive(true);
            ExplosionScaler.AdjustScale(ShipExplosionScaler);
            ShipExplosionPS.Play();
            ShipExplosionAS.Play();
            SendDamageToDevon();

            DevonShieldControl.HitByEndless = true;
            DevonShieldControl.ShieldsDown();
            ThisLevelFlowChart.ExecuteBlock(DeathBlockToCall);
            // Disabling comes last, after every call that still reads this component's fields.
            this.gameObject.SetActive(false);
        }
    }

    public void SendDamageToDevon()
    {

        // DamageApplied guards the whole method. The branches are tried in order, and each branch
        // that returns refreshes Devon's on-screen bars and damage visuals.
        if (!DamageApplied)
        {
            if (DevonHealthControl.ShieldHealth > AmountDamageToDevon)
            {

                DevonHealthControl.ShieldHealth = 0;
                DevonOnScreenInd.UpdateHealthUI(DevonHealthControl.ShieldHealth, DevonHealthControl.HullHealth);
                DevonHealthControl.UpdateVisualDamage();
                return;

            }
            else if (DevonHealthControl.ShieldHealth <= AmountDamageToDevon && DevonHealthControl.ShieldHealth > 0)
            {

                // The shield absorbs part of the hit and the remainder reaches the hull: shield 30
                // against damage 100 leaves the shield at 0 and takes 70 off the hull.
                float TempDamage = AmountDamageToDevon - DevonHealthControl.ShieldHealth;

                DevonHealthControl.ShieldHealth = 0;

                DevonHealthControl.HullHealth -= TempDamage;
                DevonOnScreenInd.UpdateHealthUI(DevonHealthControl.ShieldHealth, DevonHealthControl.HullHealth);
                DevonHealthControl.UpdateVisualDamage();
                return;

            }
            else if (DevonHealthControl.HullHealth > AmountDamageToDevon)
            {

                // Reached only with the shield at zero or below, so the full amount comes off the
                // hull.
                DevonHealthControl.HullHealth -= AmountDamageToDevon;
                DevonOnScreenInd.UpdateHealthUI(DevonHealthControl.ShieldHealth, DevonHealthControl.HullHealth);
                DevonHealthControl.UpdateVisualDamage();
                return;

            }
            else if (DevonHealthControl.HullHealth <= AmountDamageToDevon && DevonHealthControl.HullHealth > 0)
            {

                // A hit that meets or exceeds the remaining hull empties it and marks Devon dead;
                // in this branch the UI update follows the flag.
                DevonHealthControl.HullHealth = 0;
                DevonHealthControl.UpdateVisualDamage();
                DevonHealthControl.isDead = true;
                DevonOnScreenInd.UpdateHealthUI(DevonHealthControl.ShieldHealth, DevonHealthControl.HullHealth);
                return;
            }

            DamageApplied = true;
        }
    }

}
