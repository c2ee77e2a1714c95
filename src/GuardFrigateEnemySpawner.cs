/*
 * Spawns guard ships from the object pool around a set of guard spawn points.
 * InitialGuardProtectors starts a half-second repeating spawn that adds one ship per tick until
 * MaxInitialProtectorsNum is reached, and SpawnGuardShipProtectors adds single reinforcements;
 * both share the InitialProtectorsNum counter. SpawnEnemies takes ships from the pool, sets their
 * behaviour, death callback and protect target, then activates and records them.
 */
using Fungus;
using System.Collections.Generic;
using UnityEngine;

public class GuardFrigateEnemySpawner : MonoBehaviour
{
    Flowchart ThisLevelFlowChart;
    PooledObjectController PooledObjectControl;
    public Transform FrigateHangar;
    public int InitialProtectorsNum;
    public int MaxInitialProtectorsNum = 4;
    public int MaxAmountOfGuardShipsToSpawnForFight = 6;
    public Transform[] GuardSpawnPoints;

    public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        // Start looks up the pool and resets the shared counter, so it must run before any
        // spawning.
        InitialProtectorsNum = 0;
    }

    public void InitialGuardProtectors()
    {
        // The first spawn happens immediately, then every 0.5 s until SpawnEnemyProtectors cancels
        // the repeat.
        InvokeRepeating("SpawnEnemyProtectors", 0.0f, 0.5f);
    }

    public void SpawnEnemyProtectors()
    {
        // With the default cap of 4, ships spawn at 0, 0.5, 1.0 and 1.5 s, and the fourth call
        // cancels the repeat.
        if (InitialProtectorsNum < MaxInitialProtectorsNum)
        {
            // Spawns one ship from the destroyer pool near a random guard point; it hunts the
            // player, protects this object and calls the GuardShipDeath block when destroyed.
            SpawnEnemies(1, 1, GuardSpawnPoints[Random.Range(0, GuardSpawnPoints.Length)], true, false, false, null, true, "GuardShipDeath", gameObject);
            InitialProtectorsNum++;
        }
        if (InitialProtectorsNum >= MaxInitialProtectorsNum)
        {
            CancelInvoke("SpawnEnemyProtectors");
        }
    }

    public void SpawnGuardShipProtectors()
    {
        // Uses <= on the shared counter: after the 4 initial guards, the default limit of 6 allows
        // three more calls (counts 4, 5 and 6), seven ships in all.
        if (InitialProtectorsNum <= MaxAmountOfGuardShipsToSpawnForFight)
        {
            SpawnEnemies(1, 1, GuardSpawnPoints[Random.Range(0, GuardSpawnPoints.Length)], true, false, false, null, true, "GuardShipDeath", gameObject);
            InitialProtectorsNum++;
        }
    }

    /// <summary>
    /// Takes up to NumEnemies ships from the scout pool (EnemyType 0) or the destroyer pool (any
    /// other value) and configures each before activation. A null from the pool skips that ship and
    /// leaves its array slot empty. ActionController, EnemyHealthController and
    /// EnemyScoutController are used without null checks.
    /// </summary>
    public void SpawnEnemies(int NumEnemies, int EnemyType, Transform SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints,
        bool OutOfHanger, GameObject AITarget, bool HuntPlayer, string DeathBlockToCall, GameObject ProtectTarget)
    {
        GameObject[] SpawedEnemies = new GameObject[NumEnemies];

        for (int i = 0; i < SpawedEnemies.Length; i++)
        {
            GameObject EnemyShip;
            if (EnemyType == 0)
            {
                EnemyShip = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
            }
            else
            {
                EnemyShip = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
            }

            if (EnemyShip != null)
            {
                ActionController EnemyActionController = EnemyShip.GetComponent<ActionController>();
                AddOffScreenIndicator EnemyOffScreenIndicator = EnemyShip.GetComponent<AddOffScreenIndicator>();
                OnScreenIndicator EnemyOnScreenIndicator = EnemyShip.GetComponent<OnScreenIndicator>();
                EnemyHealthController EnemyHealthControl = EnemyShip.GetComponent<EnemyHealthController>();
                EnemyScoutController EnemyScoutControl = EnemyShip.GetComponent<EnemyScoutController>();
                EnemyShipWarpInFromDistance EnemyWarpInFromDistance = EnemyShip.GetComponent<EnemyShipWarpInFromDistance>();

                if (AddRandomRangeToSpawnLocation)
                {
                    // Picks a random point on a sphere of radius 200 around the spawn point.
                    EnemyShip.transform.position = SpawnLocation.position + Random.onUnitSphere * 200f;
                }
                else
                {
                    EnemyShip.transform.position = SpawnLocation.position;
                }

                if (EnemyCreateOwnWayPoints)
                {
                    EnemyActionController.CreateOwnWayPoints = true;
                }
                else
                {
                    if (EnemyActionController.CreateOwnWayPoints == true)
                    {
                        EnemyActionController.CreateOwnWayPoints = false;
                    }
                }

                // Hangar launches also take the spawn point's rotation; other spawns keep the
                // pooled object's rotation.
                if (OutOfHanger)
                {
                    EnemyScoutControl.OutOfHangar = true;
                    EnemyShip.transform.rotation = SpawnLocation.transform.rotation;
                }
                else
                {
                    EnemyScoutControl.OutOfHangar = false;
                }


                if (AITarget)
                {
                    EnemyActionController.AITarget = AITarget;
                }
                else
                {
                    EnemyActionController.AITarget = null;
                }
                if (HuntPlayer)
                {
                    EnemyActionController.HuntPlayer = true;
                }
                else
                {
                    EnemyActionController.HuntPlayer = false;

                }
                // An empty block name turns the death callback off.
                if (DeathBlockToCall != string.Empty)
                {
                    EnemyHealthControl.CallBlockOnDeath = true;
                    EnemyHealthControl.BlockNameToCallOnDeath = DeathBlockToCall;
                }
                else
                {
                    EnemyHealthControl.CallBlockOnDeath = false;
                    EnemyHealthControl.BlockNameToCallOnDeath = null;
                }
                if (ProtectTarget)
                {
                    EnemyActionController.ProtectTarget = ProtectTarget;
                }
                else
                {
                    EnemyActionController.ProtectTarget = null;
                }


                // Warp-in is disabled and InWarp cleared on every ship spawned here, so a reused
                // ship carries no warp state from an earlier spawn.
                if (EnemyWarpInFromDistance != null && EnemyWarpInFromDistance.enabled)
                {
                    EnemyWarpInFromDistance.enabled = false;
                }
                EnemyScoutControl.InWarp = false;
                // The ship is activated only after all settings are written, so its enable
                // handlers run with this spawn's configuration.
                EnemyShip.SetActive(true);

                SpawedEnemies[i] = EnemyShip;
                // Only ships actually obtained from the pool are recorded.
                CurrentSpawnedEnemies.Add(SpawedEnemies[i]);

            }
        }
    }
}
