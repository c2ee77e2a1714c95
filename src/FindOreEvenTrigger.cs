/*
 * Runs the ore-gathering stage of the escort. Entering the trigger on layer 14 runs a Flowchart
 * block, hands this script to the freighter's AIFrieghterController and can halt the freighter.
 * FindOreEventStart arms a single enemy wave after 60 seconds, and OreCollectEventGo opens the
 * hand-in. While CanCollectOre is set, a player within 150 units of the freighter sends one ore
 * per second as a pooled pickup flying to the freighter, up to ten. When the public
 * OreCurrentlyCollected reaches 10, the "OreCollected" block runs and the script disables itself.
 */
using UnityEngine;
using Fungus;

using UnityEngine.UI;

public class FindOreEvenTrigger : MonoBehaviour {

    EscortMissionController EscortMissionControl;

    ObjectiveController ObjectivesControl;

    public Flowchart ThisLevelFlowChart;

    public string BlockToExecute;

    int NumEnemiesToSpawn;

    public int MaxToSpawn = 4;
    public int MinToSpawn = 2;

    public GameObject Frieghter;
    AIFrieghterController FrieghterControl;

    float InitialFrieghterMoveSpeed;

    public bool HaltFrieghterTrigger;

    public bool FindOreEventStarted;

    public float EnemyWaveSpawnTimer;

    bool SpawnTimerSet;

    int SpawnTimerMax;

    public bool CanCollectOre;

    public Text OreCollectionObjectionText;
    public Text OreCollectionBaseDescription;

    public Text OreObjectiveCounterText;

    public string InitialObjectiveDescription;

    public string ObjectiveComplete;

    public string ReturnObjectiveDescription;

    public string TransferingDescription;

    bool BeginOreTransfer;

    float OreTransferTimer;

    public int OreCurrentlyCollected;

    int OreInTransit;

    InventoryController PlayerInventoryControl;

    GameObject Player;

    PooledObjectController PooledObjectControl;

    public float PlayerDistance;

    bool SpawnedEnemyWave;

    private void Start()
    {
        SpawnedEnemyWave = false;

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        ObjectivesControl = FindObjectOfType(typeof(ObjectiveController)) as ObjectiveController;
        EscortMissionControl = FindObjectOfType(typeof(EscortMissionController)) as EscortMissionController;

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        FrieghterControl = Frieghter.GetComponent<AIFrieghterController>();

        FindOreEventStarted = false;

        // Integer Random.Range excludes its maximum, so the defaults 2 and 4 give either 2 or 3
        // enemies.
        NumEnemiesToSpawn = Random.Range(MinToSpawn, MaxToSpawn);
        PooledObjectControl = FindObjectOfType<PooledObjectController>();
        OreCurrentlyCollected = 0;

        OreInTransit = 0;

        CanCollectOre = false;

        BeginOreTransfer = false;

        OreCollectionBaseDescription.text = OreCollectionObjectionText.text;

        OreObjectiveCounterText.text = OreCurrentlyCollected.ToString() + "/10";
    }

    private void Update()
    {

        if (FindOreEventStarted)
        {

            EnemyWaveSpawnTimer += Time.deltaTime;

            // If NumEnemiesToSpawn is 0, SpawnTimerMax stays 0, so the wave check below passes at
            // once but SpawnEventEnemies spawns nothing.
            if (NumEnemiesToSpawn != 0 && !SpawnTimerSet)
            {

                SpawnTimerMax = 60;

                SpawnTimerSet = true;

            }

            // SpawnedEnemyWave is only reset in Start, so one wave spawns per event even though
            // the count is rerolled afterwards.
            if (EnemyWaveSpawnTimer >= SpawnTimerMax && SpawnedEnemyWave == false)
            {
                SpawnEventEnemies();

                NumEnemiesToSpawn = Random.Range(MinToSpawn, MaxToSpawn);
                SpawnTimerSet = false;
                EnemyWaveSpawnTimer = 0f;

                SpawnedEnemyWave = true;

            }

            //Failsafe incase flow doesnt catch this for some reason. Shouldnt be needed, but anyway...
            if (FrieghterControl.MoveSpeed != 0)
            {
                FindOreEventStop();

            }
        }



        if (CanCollectOre)
        {

            //Check if player has ore and when 10 has been collected - i.e. the mission objective has been completed. 

           PlayerDistance = Vector3.Distance(Player.transform.position, Frieghter.transform.position);
            // A transfer needs all three: range of 150 or less, at least one ore aboard, and fewer
            // than ten collected.
            if(PlayerDistance <= 150f && PlayerInventoryControl.OreAmount > 0 && OreCurrentlyCollected != 10)
            {

                OreCollectionObjectionText.text = TransferingDescription;

                OreObjectiveCounterText.text = OreCurrentlyCollected.ToString() + "/10";

                BeginOreTransfer = true;
                OreTransferTimer += Time.deltaTime;

               // The timer only grows while these conditions hold, so one ore leaves per second.
               // OreInTransit caps the total at ten per event, so a player carrying 12 keeps 2.
               if (OreTransferTimer >= 1.0f && OreInTransit < 10)
                    {

                        //Subtract ore and spawn orepickup near ship

                        PlayerInventoryControl.OreAmount--;

                        OreInTransit++;

                    GameObject newOreGO = PooledObjectControl.GetPooledInstance(PooledObjectControl.OrePickUps);

                        // The pickup starts at the player and is retargeted to fly to the
                        // freighter instead of being collected by the player.
                        newOreGO.transform.position = Player.transform.position;
                        newOreGO.GetComponent<OrePickUpController>().MoveToPlayer = false;
                        newOreGO.GetComponent<OrePickUpController>().MoveToTarget = true;
                        newOreGO.GetComponent<OrePickUpController>().Target = Frieghter;

                        newOreGO.SetActive(true);
                    OreTransferTimer = 0;

                }

                // PingPong(Time.time * 3, 1) swings from 0 to 1 and back every two-thirds of a
                // second, which blinks both texts while ore is moving.
                OreCollectionObjectionText.color = Color.Lerp(Color.white, Color.clear, Mathf.PingPong(Time.time * 3, 1));
                OreObjectiveCounterText.color = Color.Lerp(Color.white, Color.clear, Mathf.PingPong(Time.time * 3, 1));
            }
            else if(PlayerDistance > 150f || PlayerInventoryControl.OreAmount <= 0 || OreCurrentlyCollected <10)
            {
                BeginOreTransfer = false;

                //Set to initial Objective

                if (PlayerInventoryControl.OreAmount < 10)
                {
                    OreCollectionObjectionText.text = InitialObjectiveDescription;

                    OreObjectiveCounterText.text = PlayerInventoryControl.OreAmount.ToString() + "/10";

                    OreCollectionObjectionText.color = Color.white;

                    OreObjectiveCounterText.color = Color.white;



                }
                else if (PlayerDistance > 150f && PlayerInventoryControl.OreAmount >= 10)
                {
                    OreCollectionObjectionText.text = ReturnObjectiveDescription;

                    OreObjectiveCounterText.text = PlayerInventoryControl.OreAmount.ToString() + "/10";

                    OreCollectionObjectionText.color = Color.Lerp(Color.white, Color.clear, Mathf.PingPong(Time.time * 3, 1));
                    OreObjectiveCounterText.color = Color.Lerp(Color.white, Color.clear, Mathf.PingPong(Time.time * 3, 1));
                }


                }


            // OreCurrentlyCollected is never raised in this script, so this check waits for an
            // outside change to the public field.
            if (OreCurrentlyCollected == 10)
            {

                //Flow Chart after mission is complete. 
               ThisLevelFlowChart.ExecuteBlock("OreCollected");

              
                   // Clears the reference that OnTriggerEnter gave the freighter, since this event
                   // is ending.
                   FrieghterControl.CurrentOreEventScript = null;

                //Reset UI
                BeginOreTransfer = false;
                OreCollectionObjectionText.text = InitialObjectiveDescription;
                OreObjectiveCounterText.text = string.Empty;

                OreCollectionObjectionText.color = Color.white;
                OreObjectiveCounterText.color = Color.white;

                CanCollectOre = false;

                //Disable this script now that the event is over. i.e. So end explosions dont screw it all up.
                GetComponent<FindOreEvenTrigger>().enabled = false;

            }

        }
    }

    /// <summary>
    /// Collection stays off from Start until this is called; it also zeroes the counters so each
    /// hand-in starts from nothing.
    /// </summary>
    public void OreCollectEventGo()
    {
        OreCurrentlyCollected = 0;
        OreInTransit = 0;
        OreTransferTimer = 0.0f;
        CanCollectOre = true;

    }

    public void SpawnEventEnemies()
    {


        if (NumEnemiesToSpawn > 0)
        {

            EscortMissionControl.SpawnEnemies(NumEnemiesToSpawn);

            
        }

       
    }

    public void FindOreEventStart()
    {

        FindOreEventStarted = true;

    }

    public void FindOreEventStop()
    {
        FindOreEventStarted = false;

    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 14)
        {
            ThisLevelFlowChart.ExecuteBlock(BlockToExecute);

            FrieghterControl.CurrentOreEventScript = GetComponent<FindOreEvenTrigger>();


            if (HaltFrieghterTrigger) {

                FrieghterControl.FrieghterHalt();

            }
           
            // The trigger fires only once.
            GetComponent<Collider>().enabled = false;
           
            }
    }
}
