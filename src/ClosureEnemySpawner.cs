/*
 * Takes enemies from a shared object pool and sets each one up before activating it at this
 * spawner's position. Start finds the pool controller and the player by tag, so SpawnEnemies must
 * not run before Start. Each call loops NumEnemies times and picks a pool by type code. It then
 * resets the behaviour settings that a reused pooled instance may still carry, parents the enemy
 * under EnemyGOHolder and places it, and activates it only after that.
 */
using UnityEngine;
using TMPro;
using Rewired;


public class ClosureEnemySpawner : MonoBehaviour {

    private PooledObjectController PooledObjectControl;
    public Transform EnemyGOHolder;
    private GameObject Player;

    private void Start ()
    {
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        Player = GameObject.FindGameObjectWithTag("Player");
	}

    /// <summary>
    /// Type codes are 0 scouts, 1 destroyers and 2 proximity bombs, and any other code spawns
    /// nothing. NumEnemies of 0 runs no iterations, and a negative count throws when the array is
    /// allocated.
    /// </summary>
    public void SpawnEnemies(int NumEnemies, int EnemyType, bool HuntPlayer, GameObject ProtectTarget, bool EnemyCreateOwnWayPoints, bool AddRandomSpawnPos)
    {
        GameObject[] SpawnedEnemies = new GameObject[NumEnemies];

        for (int u = 0; u < SpawnedEnemies.Length; u++)
        {
            GameObject pooledEnemy;

            switch (EnemyType)
            {
                case 0:
                {
                    pooledEnemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                }
                break;

                case 1:
                {
                    pooledEnemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
                }
                break;

                case 2:
                {
                    pooledEnemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.ProximityBombs);
                }
                break;

                default:
                    pooledEnemy = null;
                    break;
            }
            

            // A null result from the pool skips this iteration, so fewer than NumEnemies enemies
            // may appear.
            if (pooledEnemy != null)
            {
                OnScreenIndicator EnemyOnScreenInidcator = pooledEnemy.GetComponent<OnScreenIndicator>();
                AddOffScreenIndicator EnemyAddOffScreenIndicator = pooledEnemy.GetComponent<AddOffScreenIndicator>();
                EnemyHealthController EnemyHealthControl = pooledEnemy.GetComponent<EnemyHealthController>();
                
                //Enemy Type does not equal 2 or the proximity bomb. Proximity bomb follows a specific script and can not be controled in
                //the normal way.
                if (EnemyType != 2)
                {
                    ActionController EnemyActionControl = pooledEnemy.GetComponent<ActionController>();


                    // Both flags are written on every spawn, in either direction, because a pooled
                    // instance keeps whatever a previous spawn set.
                    if (EnemyCreateOwnWayPoints)
                    {
                        EnemyActionControl.CreateOwnWayPoints = true;
                    }
                    else if (EnemyActionControl.CreateOwnWayPoints == true)
                    {
                        EnemyActionControl.CreateOwnWayPoints = false;
                    }


                    if (HuntPlayer == true)
                    {
                        EnemyActionControl.HuntPlayer = true;
                    }
                    else if (EnemyActionControl.HuntPlayer == true)
                    {
                        EnemyActionControl.HuntPlayer = false;
                    }

                    // A null ProtectTarget clears any target left from an earlier use.
                    if (ProtectTarget != null)
                    {
                        EnemyActionControl.ProtectTarget = ProtectTarget;
                    }
                    else
                        EnemyActionControl.ProtectTarget = null;
                }
                else
                {
                    CloakBombController CloakBombControl = pooledEnemy.GetComponent<CloakBombController>();

                    // Only a true HuntPlayer writes Target, so otherwise the bomb's Target keeps
                    // its earlier value.
                    if (HuntPlayer == true)
                    {
                        CloakBombControl.Target = Player;
                    }
                }


                // Clears the on-death block settings so a reused instance does not carry them over
                // from an earlier spawn.
                EnemyHealthControl.CallBlockOnDeath = false;
                EnemyHealthControl.BlockNameToCallOnDeath = string.Empty;

                pooledEnemy.transform.SetParent(EnemyGOHolder.transform);

                if (AddRandomSpawnPos == true)
                {
                    // Random.onUnitSphere is a unit-length direction, so the enemy lands on a
                    // sphere of radius 75 around the spawner. For example, (0,1,0) puts it 75
                    // units straight above.
                    pooledEnemy.transform.position = transform.position + Random.onUnitSphere * 75;
                }
                else
                    pooledEnemy.transform.position = transform.position;

                // Activation comes after all setup, so the enemy first appears already configured
                // and in place.
                pooledEnemy.SetActive(true);
                
                SpawnedEnemies[u] = pooledEnemy;
                
            }
        }
    }
}
