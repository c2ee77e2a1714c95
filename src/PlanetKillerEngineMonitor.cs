/*
 * Runs Fungus flowchart blocks from an engine part's health component and its list of turret
 * objects. Each frame, once shield health is at or below zero or no turrets remain, NoShieldsBlock
 * runs a single time. Turrets that are no longer active in the hierarchy are dropped from the
 * list. A trigger contact tagged LaserHit takes 35000 from hull health, refreshes the health UI
 * and runs EngineHitByLaserBlock if the hull is still above zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetKillerEngineMonitor : MonoBehaviour
{
    //Fungus
    private Fungus.Flowchart ThisLevelFlowChart;
    public string NoShieldsBlock;
    public string EngineHitByLaserBlock;

    //Health
    private EnemyHealthController EngineHealthControl;

    /// <summary>
    /// Latch that keeps NoShieldsBlock to one run, because Update checks the condition every frame.
    /// </summary>
    private bool NoShieldBlockCalled;

    public List<GameObject> EngineTurrets = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        EngineHealthControl = GetComponent<EnemyHealthController>();
        NoShieldBlockCalled = false;
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();

    }

    // Update is called once per frame
    void Update()
    {
        // Either condition is enough: shields at 0 with two turrets left still triggers, and an
        // empty turret list triggers with shields intact.
        if(EngineHealthControl.ShieldHealth <= 0 || EngineTurrets.Count == 0)
        {
            if (!NoShieldBlockCalled)
            {
                ThisLevelFlowChart.ExecuteBlock(NoShieldsBlock);
                NoShieldBlockCalled = true;
            }
        }
        if (EngineTurrets.Count > 0)
        {
            for (int i = 0; i < EngineTurrets.Count; i++)
            {
                // A turret that is deactivated, or whose parent is, counts as gone.
                if (!EngineTurrets[i].activeInHierarchy)
                {
                    EngineTurrets.Remove(EngineTurrets[i]);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("LaserHit"))
        {
            EngineHealthControl.HullHealth -= 35000f;
            EngineHealthControl.UpdateHealthUI();
            // A hit that takes the hull to zero or below skips the block.
            if (EngineHealthControl.HullHealth > 0)
            {
                ThisLevelFlowChart.ExecuteBlock(EngineHitByLaserBlock);
                Debug.Log("Hit By Laser Block Called");

            }
        }
    }



}
