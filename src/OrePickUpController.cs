/*
 * Moves an ore chunk toward the player or toward a freighter target and credits it to whichever
 * takes it. Update can run three movement modes in one frame: attraction to the player within
 * AttractDistance, travel to Target when MoveToTarget is set, and a double-speed pull to the
 * player while Spawned lasts. OnEnable links an optional on-screen indicator to this object;
 * OnDisable unlinks it and restores the movement flags, so a pooled chunk comes back in
 * player-collect mode.
 */
using UnityEngine;

public class OrePickUpController : MonoBehaviour {

    public PlayerManager PlayerManagerSO;
    private GameObject Player;
    private float PlayerDistance;
    private PlayerStatsManager PlayerStats;
    private GameObject PickUpCanvas;

    public bool Spawned;

    private float SpawnTimer;
    public float MaxSpawnTimer = 2f;
    public float AttractDistance = 100;
    public float MoveSpeed = 50;
    public float ItemDeathTimer = 300;
    private float AliveTime;

    private PooledObjectController PooledObjectControl;

    public GameObject OnScreenIndicator;

    public bool MoveToTarget;
    public bool MoveToPlayer = true;
    public GameObject Target;
    private float TargetDistance;

    private void Awake()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        PickUpCanvas = GameObject.FindGameObjectWithTag("PickUpCanvas");
    }

    // Use this for initialization
    void Start ()
    {
        
        Spawned = false;
        PlayerStats = FindObjectOfType<PlayerStatsManager>();

    }

    void OnEnable ()
    {

        // The PooledObjectController lookup happens only on the first enable and is kept across
        // later ones.
        if (PooledObjectControl == null)
        {
            PooledObjectControl = FindObjectOfType<PooledObjectController>();
        }

        if (OnScreenIndicator != null)
        {
            OnScreenIndicator.GetComponent<PickUpIndicator>().PickUpGo = gameObject;
            OnScreenIndicator.GetComponent<PickUpIndicator>().ThisIndcatorCanvas = PickUpCanvas.GetComponent<RectTransform>();
            OnScreenIndicator.SetActive(true);
        }

        Spawned = false;
    }

    void OnDisable ()
    {
        if (OnScreenIndicator != null)
        {
            OnScreenIndicator.SetActive(false);
            OnScreenIndicator.GetComponent<PickUpIndicator>().PickUpGo = null;
        }
        AliveTime = 0;
        // The indicator link is dropped on disable so a pooled indicator is not shared; pooled
        // ore (crystal drops) comes back without one.
        OnScreenIndicator = null;
        // Restoring these defaults makes a reused chunk head for the player again instead of an
        // old target.
        MoveToTarget = false;
        MoveToPlayer = true;
        Target = null;
    }

    // Update is called once per frame
    void Update ()
    {

        AliveTime += Time.deltaTime;

        if(AliveTime >= ItemDeathTimer)
        {
            this.gameObject.SetActive(false);
        }

        // Spins 4 degrees per second about each axis, scaled by frame time.
        transform.Rotate(Time.deltaTime * 4, Time.deltaTime * 4, Time.deltaTime * 4);

        if (MoveToPlayer)
        {
            PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);

            if (PlayerDistance <= AttractDistance)
            {
                transform.position = Vector3.MoveTowards(transform.position, Player.transform.position, Time.deltaTime * MoveSpeed);
            }
        }

        if (MoveToTarget)
        {
            TargetDistance = Vector3.Distance(transform.position, Target.transform.position);

            transform.position = Vector3.MoveTowards(transform.localPosition, Target.transform.localPosition, Time.deltaTime * MoveSpeed);

            // Within 20 units of a Target that carries AIFrieghterController, the chunk is counted
            // into that target's CurrentOreEventScript and disabled; once OreCurrentlyCollected
            // reaches 10 it is not counted, stays active and keeps heading to the target.
            if(TargetDistance <= 20f && Target != null && Target.GetComponent<AIFrieghterController>())
            {
                var FreighterCont = Target.GetComponent<AIFrieghterController>().CurrentOreEventScript;

                if (FreighterCont.OreCurrentlyCollected < 10)
                {
                    FreighterCont.OreCurrentlyCollected += 1;
                    this.gameObject.SetActive(false);
                }
            }
        }

        if (Spawned)
        {
            // While Spawned, the chunk moves at twice MoveSpeed toward the player regardless of
            // distance: with the default 50 that is 100 units per second, until SpawnTimer reaches
            // MaxSpawnTimer (2 seconds by default).
            transform.position = Vector3.MoveTowards(transform.position, Player.transform.position, Time.deltaTime * MoveSpeed * 2);

            SpawnTimer += Time.deltaTime;

            if (SpawnTimer >= MaxSpawnTimer)
            {
                Spawned = false;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only chunks in player mode are collected; one sent to a target with MoveToPlayer cleared
        // passes through the player untouched.
        if (MoveToPlayer)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                other.gameObject.GetComponent<InventoryController>().NotifyPlayer = true;
                other.gameObject.GetComponent<InventoryController>().PlusInventoryIndicator.text = "+1 ORE";
                other.gameObject.GetComponent<InventoryController>().OreAmount += 1;
                this.gameObject.SetActive(false);
            }
        }
    }
}
