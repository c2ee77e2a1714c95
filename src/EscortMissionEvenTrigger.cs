/*
 * Makes a trigger volume into one stage of the escort. When a collider on layer 14 enters, the
 * trigger can halt the freighter, asks EscortMissionController.SpawnEnemies for a wave and starts
 * watching. Each frame it then gathers that many Enemy-tagged objects into its list, and once all
 * of them are gone it runs the configured Flowchart block if HaltFrieghterTrigger is set. The
 * collider disables itself on first entry, so each trigger fires only once. A LastLevelTrigger
 * skips spawning and runs its block at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
public class EscortMissionEvenTrigger : MonoBehaviour
{
    public EscortMissionController EscortMissionControl;

    public Flowchart ThisLevelFlowChart;

    public string FlowChartBlockName;

    PlayerHealth PlayerHealthControl;

    List<GameObject> Enemies = new List<GameObject>();

    public int NumEnemiesToSpawn;

    public Transform ThisTriggerRespawnPos;

    public GameObject Frieghter;
    AIFrieghterController FrieghterControl;

    float InitialFrieghterMoveSpeed;

    public bool CheckForEnemies;

    public bool HaltFrieghterTrigger;
    public bool LastLevelTrigger;

    // Use this for initialization
    void Start()
    {
        CheckForEnemies = false;
        FrieghterControl = Frieghter.GetComponent<AIFrieghterController>();
        PlayerHealthControl = FindObjectOfType(typeof(PlayerHealth)) as PlayerHealth;

    }



    /// <summary>
    /// Returns true only when every slot is null, which includes the empty list and slots that were
    /// filled while no unlisted enemy existed; Unity's null check also treats destroyed objects as
    /// null.
    /// </summary>
    public bool AreAllEnemiesDestroyed()
    {

        for (int i = 0; i < Enemies.Count; i++)
        {
            if (Enemies[i] != null)
            {

                return false;

            }

        }

        return true;
    }

    // Update is called once per frame
    void Update()
    {

        if (CheckForEnemies)
        {

            // Fills one slot per frame with an object tagged Enemy that is not listed yet; if none
            // exists the slot holds null.
            if (Enemies.Count < NumEnemiesToSpawn)
            {
                //Populate the list with the enemies to check for. At least 1. 

                GameObject EnemyInterator = null;
                foreach (GameObject TaggedEnemy in GameObject.FindGameObjectsWithTag("Enemy"))
                {
                    if (!Enemies.Contains(TaggedEnemy))
                    {
                        EnemyInterator = TaggedEnemy;
                        break;
                    }
                }

                Enemies.Add(EnemyInterator);



            }
            else
            {
                // Removing an entry inside this foreach would break the enumeration, so the method
                // returns right after one removal. The shorter list then drops below
                // NumEnemiesToSpawn, and the next frames refill that slot.
                foreach (GameObject Enemy in Enemies)
                {
                    if (Enemy != null)
                    {
                        if (!Enemy.activeInHierarchy)
                        {
                            Enemies.Remove(Enemy);
                            return;
                        }
                    }

                }


                AreAllEnemiesDestroyed();

                if (AreAllEnemiesDestroyed())
                {

                    //Execute flowchart block. 

                    if (HaltFrieghterTrigger)
                    {
                        ThisLevelFlowChart.ExecuteBlock(FlowChartBlockName);

                    }
                    CheckForEnemies = false;
                }


            }

        }



    }

    void OnTriggerEnter(Collider other)
    {

        // Only colliders on layer 14 start this stage; all other colliders are ignored.
        if (other.gameObject.layer == 14)
        {
            if (!LastLevelTrigger)
            {
                if (HaltFrieghterTrigger)
                {
                    FrieghterControl.FrieghterHalt();

                }

                //If more than 0 to spawn, spawn them and initiate an enemies destroyed check. 
                if (NumEnemiesToSpawn > 0)
                {

                    EscortMissionControl.SpawnEnemies(NumEnemiesToSpawn);


                }


                // The watch starts even when nothing was spawned. With NumEnemiesToSpawn 0 the
                // list stays empty and AreAllEnemiesDestroyed returns true on the next frame.
                CheckForEnemies = true;

                //Disable collider
                GetComponent<Collider>().enabled = false;
            }

            if (LastLevelTrigger)
            {
                ThisLevelFlowChart.ExecuteBlock(FlowChartBlockName);
                GetComponent<Collider>().enabled = false;

            }

        }
    }
}
