/*
 * Switches Devon between a shielded state and a timed shields-down window. StartShieldsDownEvent
 * drops the shield, exposes the turrets and power couplings, and resets the death ray. Update
 * times the window, and after MaxShieldDownTime it raises the shields, which restarts the
 * death-ray charge and runs two flowchart blocks. CutSceneMethodsToCall also drops the shields but
 * sets HitByEndless, which stops the timer, so the shields stay down until ShieldsUp is called.
 */
using UnityEngine;
using TMPro;
using Rewired;
using Fungus;

public class DevonFightController : MonoBehaviour {

    public GameObject DevonShield;

    public GameObject TurretsHolder;
    public GameObject[] Turrets;

    public GameObject PowerCouplings;

    public SacrificeController LevelControl;

    public StructureSupportController SupportGameObjectControl;

    public DevonDeathRayController DeathRayControl;

    public EnemyHealthController DevonHealthControl;
    private EnemyHealthController TurretHeathControl;

    public Flowchart ThisLevelFlowChart;
    public string SpawnSatProtectorsBlock;
    public string DeathRayShorterChargeBlock;

    private float ShieldsDownTimer;
    public float MaxShieldDownTime = 20;
    public bool ShieldsAreDown;

    public bool HitByEndless;


	void Start ()
    {
        ShieldsUp();
        ShieldsAreDown = false;
    }


    private void Update ()
    {

        if (ShieldsAreDown == true && HitByEndless == false)
        {
            // ShieldsDownTimer is reset only here, at expiry. With the default of 20, the shields
            // return 20 s after going down.
            ShieldsDownTimer += Time.deltaTime;

            if (ShieldsDownTimer >= MaxShieldDownTime)
            {
                ShieldsUp();
                ThisLevelFlowChart.ExecuteBlock(DeathRayShorterChargeBlock);
                ShieldsDownTimer = 0;
                ShieldsAreDown = false;
            }

        }
    }

    public void StartShieldsDownEvent()
    {
        ShieldsAreDown = true;
        ShieldsDown();
        DeathRayControl.ResetDeathRay();
    }

    public void CutSceneMethodsToCall()
    {
        HitByEndless = true;
        ShieldsDown();
    }

    public void ShieldsDown()
    {
        for (int u = 0; u < Turrets.Length; u++)
        {
            TurretHeathControl = Turrets[u].GetComponent<EnemyHealthController>();

            // Only turrets that are inactive and not dead are re-enabled, so destroyed turrets
            // stay gone across cycles.
            if (Turrets[u].activeInHierarchy == false && TurretHeathControl.isDead == false)
            {
                Turrets[u].SetActive(true);
            }
        }

        DevonHealthControl.ShieldHealth = 0;
        DevonHealthControl.UpdateHealthUI();

        DevonShield.SetActive(false);

        TurretsHolder.SetActive(true);

        PowerCouplings.SetActive(true);

    }

    public void ShieldsUp()
    {
        DevonShield.SetActive(true);
        TurretsHolder.SetActive(false);

        PowerCouplings.SetActive(false);

        // Restores the shield to full, while ShieldsDown sets it to 0. Both then refresh the
        // health UI.
        DevonHealthControl.ShieldHealth = DevonHealthControl.MaxShieldHealth;
        DevonHealthControl.UpdateHealthUI();

        LevelControl.MonitorSatComPlacements = true;
        DeathRayControl.CanUseDeathRay();
        ThisLevelFlowChart.ExecuteBlock(SpawnSatProtectorsBlock);
    }

}
