/*
 * Spawns an enemy wave ahead of the player when the player enters this trigger, but only while the
 * DataThievesMissionController reports CanStartEnemyWaveSpawnEvents. After firing, the collider
 * stays off until ResetColliderStateTime seconds have built up in Update. OnEnable clears that
 * timer, so a re-enabled object starts its cooldown from zero.
 */
using UnityEngine;

public class EnemyWaveTriggerControllerDataThieves : MonoBehaviour
{
    DataThievesMissionController DataThievesMissionControl;
    int NumEnemiesToSpawn;
    GameObject Player;
    Collider ThisCollider;
    public float ResetColliderTimer;
    public float ResetColliderStateTime = 60f;

    // Use this for initialization
    void Start ()
    {
        DataThievesMissionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<DataThievesMissionController>();
        Player = GameObject.FindGameObjectWithTag("Player");

        ThisCollider = GetComponent<Collider>();
        // Integer Random.Range excludes the maximum, so every wave from this trigger has 1 or 2
        // enemies, fixed once Start has run.
        NumEnemiesToSpawn = Random.Range(1, 3);
    }

    private void OnEnable()
    {
        ResetColliderTimer = 0f;
    }

    // Update is called once per frame
    void Update ()
    {
        if (!ThisCollider.enabled)
        {
            ResetColliderTimer += Time.deltaTime;

            if(ResetColliderTimer >= ResetColliderStateTime)
            {
                ThisCollider.enabled = true;
                ResetColliderTimer = 0f;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player") && DataThievesMissionControl.CanStartEnemyWaveSpawnEvents)
        {
            Vector3 PlayerPos = Player.transform.position;
            Vector3 PlayerForwardDir = Player.transform.forward;

            // The wave centre is 500 to 749 units ahead of the player plus up to 250 units of
            // random scatter.
            Vector3 WaveSpawnPos = PlayerPos + PlayerForwardDir * Random.Range(500, 750) + Random.insideUnitSphere * 250f;

            DataThievesMissionControl.NewEnemyWaveFromTrigger(NumEnemiesToSpawn, WaveSpawnPos);

            ThisCollider.enabled = false;
        }
    }
}
