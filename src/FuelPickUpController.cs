/*
 * Pulls a fuel pickup toward the player and, on touching the object tagged Player, adds one to
 * FuelBoostAmount, raises the inventory notice and plays a pickup sound. Update ages and
 * billboards the item and refreshes the cached player distance, which FixedUpdate uses for the
 * attraction within AttractDistance. An item left uncollected for ItemDeathTimer seconds disables
 * itself.
 */
using UnityEngine;

public class FuelPickUpController : MonoBehaviour {

    private GameObject Player;
    private InventoryController PlayerInventoryControl;
    private AudioSource AS;
    private float PlayerDistance;
    public float AttractDistance = 100;
    public float MaxMoveSpeed = 50;
    public float MoveSpeed;
    public float MinMoveSpeed;
    public float ItemDeathTimer = 300;
    private float AliveTime;
    public AudioClip PickUpSound;

    private void Awake()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        AS = GameObject.FindGameObjectWithTag("2DAudioSource").GetComponent<AudioSource>();
    }

    // Use this for initialization
    void OnEnable ()
    {
        MoveSpeed = MaxMoveSpeed;

    }

    void OnDisable()
    {
        AliveTime = 0;
    }

    // Update is called once per frame
    void Update () {

        AliveTime += Time.deltaTime;

        if (AliveTime >= ItemDeathTimer)
        {
            this.gameObject.SetActive(false);
        }

        transform.LookAt(Camera.main.transform);
        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);
    }

    private void FixedUpdate()
    {
        if (PlayerDistance <= AttractDistance)
        {
            transform.position = Vector3.MoveTowards(transform.position, Player.transform.position, Time.deltaTime * MoveSpeed);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            PlayerInventoryControl.NotifyPlayer = true;
            PlayerInventoryControl.PlusInventoryIndicator.text = "+1 FUEL BOOST";
            PlayerInventoryControl.FuelBoostAmount++;
            // PlayOneShot runs on the shared 2D source found in Awake rather than on this object,
            // so the sound keeps playing after the pickup disables itself on the next line.
            AS.PlayOneShot(PickUpSound);
            this.gameObject.SetActive(false);
        }
    }
}
