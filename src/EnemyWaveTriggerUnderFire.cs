/*
 * When an object tagged NonPlayerTarget enters this trigger, runs the named Fungus flowchart block
 * and disables the collider; nothing in this class turns it back on. SpawnTriggerEnemies, a public
 * entry point, asks the UnderFireController for NumEnemiesToSpawn enemies one at a time, each at
 * the next entry of EnemySpawnPoints.
 */
using UnityEngine;

public class EnemyWaveTriggerUnderFire : MonoBehaviour
{
    public string BlockToCall;
    UnderFireController LevelControl;
    Fungus.Flowchart ThisLevelFlowChart;
    Collider col;
    public GameObject TerranTransport;
    public string EnemyDeathBlockToCall;
    public int NumEnemiesToSpawn = 3;
    public Transform[] EnemySpawnPoints;
    /// <summary>
    /// Carries over between SpawnTriggerEnemies calls, so a second call continues with the
    /// following spawn points; EnemySpawnPoints needs an entry for every enemy spawned over the
    /// object's life.
    /// </summary>
    int SpawnPointIndex;

    // Use this for initialization
    void Start ()
    {
        LevelControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<UnderFireController>();
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
        col = GetComponent<Collider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("NonPlayerTarget"))
        {
            // An empty BlockToCall skips the flowchart call, but the collider is still disabled.
            if(BlockToCall != string.Empty)
            {
                ThisLevelFlowChart.ExecuteBlock(BlockToCall);
            }

            col.enabled = false;
        }
    }

    public void SpawnTriggerEnemies()
    {
        // Both branches make the same spawn calls and differ only in passing EnemyDeathBlockToCall
        // or an empty block name as the last argument.
        if(EnemyDeathBlockToCall != string.Empty)
        {
            for (int i = 0; i < NumEnemiesToSpawn; i++)
            {
                LevelControl.SpawnEnemies(1, EnemySpawnPoints[SpawnPointIndex].position, false, true, false, TerranTransport, EnemyDeathBlockToCall);
                SpawnPointIndex++;
            }
        }
        else
        {
            for (int i = 0; i < NumEnemiesToSpawn; i++)
            {
                LevelControl.SpawnEnemies(1, EnemySpawnPoints[SpawnPointIndex].position, false, true, false, TerranTransport, string.Empty);
                SpawnPointIndex++;
            }
        }
    }
}
