/*
 * Spawns an enemy wave ahead of the player when the player enters this object's trigger, by
 * calling the ColonyRaidController found on the LevelController-tagged object, then switches its
 * own collider off. Update counts up only while the collider is off and turns it back on after
 * ResetColliderStateTime seconds, so the trigger fires at most once per cooldown.
 */
using UnityEngine;

public class EnemyWaveTriggerControllerColonyRaid : MonoBehaviour {

    ColonyRaidController ColonyRaidControl;
    GameObject Player;
    Collider ThisCollider;
    public float ResetColliderTimer;
    public int NumEnemiesToSpawn = 2;
    public float ResetColliderStateTime = 60f;

    // Use this for initialization
    void Start ()
    {
        ColonyRaidControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ColonyRaidController>();
        Player = GameObject.FindGameObjectWithTag("Player");

        ThisCollider = GetComponent<Collider>();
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
        if(other.gameObject.CompareTag("Player"))
        {
            Vector3 PlayerPos = Player.transform.position;
            Vector3 PlayerForwardDir = Player.transform.forward;

            // Random.Range with int arguments excludes the maximum, so the wave centre lies 500 to
            // 749 units along the player's facing, then is moved up to 250 units in any direction.
            Vector3 WaveSpawnPos = PlayerPos + PlayerForwardDir * Random.Range(500, 750) + Random.insideUnitSphere * 250f;

            ColonyRaidControl.NewEnemyWaveFromTrigger(NumEnemiesToSpawn, WaveSpawnPos);

            ThisCollider.enabled = false;
        }
    }
}
