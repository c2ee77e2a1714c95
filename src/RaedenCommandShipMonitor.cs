using UnityEngine;
using Fungus;
using UnityEngine.Scripting;
using UnityEngine.Serialization;

/// <summary>
/// Converts hits from the player's laser into fixed 75000 point chunks of damage, with a 3 second
/// lockout between hits.
/// </summary>
public class RaedenCommandShipMonitor : MonoBehaviour
{
    Flowchart ThisLevelFlowChart;		    // Our 'Flowchart'.
	public string HitByLaserBlock;	        // The name of the execute block.
    EnemyHealthController HealthControl;    // Our ship's health control handler

    public bool HitByLaser;                 // Have we been hit by the player's laser beam

    // Start is called before the first frame update
    void Start()
    {
		HealthControl = GetComponent<EnemyHealthController>();
		ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

		HitByLaser = false;
	}

    // React to our raycast being hit by the players laser
    private void OnTriggerEnter(Collider other)
    {
		// The enabled check matters because Unity still sends trigger messages to disabled
		// components.
		if (other.gameObject.CompareTag("LaserHit") && this.enabled == true)
		{
			if (HitByLaser == false)
			{
				// Turn off for a couple seconds to prevent repeated laser damage hits
				HitByLaser = true;
				Invoke("ResetHit", 3f);

                // Reduce it's shield and hull damage by the Laser fire rate
                if (HealthControl.ShieldHealth > 75000f)
                {
                    HealthControl.ShieldHealth -= 75000f;

                    // Update our health display
                    HealthControl.UpdateHealthUI();

                    ThisLevelFlowChart.ExecuteBlock(HitByLaserBlock);
                    return;
                }
                
                // Overflow carries into the hull: with 20000 shield, the shield goes to 0 and the
                // hull loses 55000.
                if (HealthControl.ShieldHealth <= 75000f)
                {
                    float TotalShieldDamage = 75000f - HealthControl.ShieldHealth;
                    HealthControl.ShieldHealth = 0f;
                    HealthControl.HullHealth -= TotalShieldDamage;

                    // Update our health display
                    HealthControl.UpdateHealthUI();

                    ThisLevelFlowChart.ExecuteBlock(HitByLaserBlock);
                    return;
                }
                
                // Only the hull is left by here; a hull above 75000 loses a full chunk, and below
                // 75000 it drops to zero.
                if (HealthControl.ShieldHealth <= 0f && HealthControl.HullHealth > 75000)
                {
                    HealthControl.HullHealth -= 75000f;

                    // Update our health display
                    HealthControl.UpdateHealthUI();

                    ThisLevelFlowChart.ExecuteBlock(HitByLaserBlock);
                    return;
                }
                
                if (HealthControl.ShieldHealth <= 0f && HealthControl.HullHealth < 75000)
                {
                    HealthControl.HullHealth = 0f;

                    // Update our health display
                    HealthControl.UpdateHealthUI();

                    ThisLevelFlowChart.ExecuteBlock(HitByLaserBlock);
                    return;
                }
			}
		}
	}

    public void ResetHit()
    {
        // Turn off our hit invoke
        HitByLaser = false;
    }
}
