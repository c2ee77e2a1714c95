/*
 * Makes a pooled credit pickup that faces the camera, drifts toward the player once close, expires
 * after a set lifetime, and adds its credits to the player's inventory on contact. OnEnable points
 * its on-screen indicator at this object and shows it. OnDisable hides and releases the indicator,
 * whether the pickup was collected or timed out.
 */
using UnityEngine;

public class CreditPickUpController : MonoBehaviour {

    /// <summary>
    /// Within this distance FixedUpdate moves the pickup toward the player.
    /// </summary>
    public float AttractDistance = 100;
    /// <summary>
    /// Units per second, since it is multiplied by the frame time in FixedUpdate.
    /// </summary>
    public float MoveSpeed = 0.25f;
    public float PlayerDistance;

    /// <summary>
    /// Seconds the pickup stays active before it deactivates itself.
    /// </summary>
    public float ItemDeathTimer = 300;

    GameObject Player;

    public int CreditAmount;

    SpriteRenderer CreditSprite;

    public bool IndicatorAssigned;


    public GameObject OnScreenIndicator;

    GameObject PickUpCanvas;

    float AliveTime;

    PooledObjectController PooledObjectControl;
    InventoryController PlayerInventoryControl;
    // Use this for initialization
    void Awake () {
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PickUpCanvas = GameObject.FindGameObjectWithTag("PickUpCanvas");
    }

    private void Start() {
        CreditSprite = GetComponentInChildren<SpriteRenderer>();


    }

    void OnEnable() {
        if (PooledObjectControl == null) {
            PooledObjectControl = FindObjectOfType<PooledObjectController>();
        }
        if (OnScreenIndicator != null) {
            OnScreenIndicator.GetComponent<PickUpIndicator>().PickUpGo = this.gameObject;
            OnScreenIndicator.GetComponent<PickUpIndicator>().ThisIndcatorCanvas = PickUpCanvas.GetComponent<RectTransform>();
        }
        // OnScreenIndicator must be assigned before each enable, because OnDisable clears it.
        OnScreenIndicator.SetActive(true);
    }

    void OnDisable() {
        OnScreenIndicator.SetActive(false);
        AliveTime = 0;
        OnScreenIndicator.GetComponent<PickUpIndicator>().PickUpGo = null;
        OnScreenIndicator = null;
    }
    // Update is called once per frame
    void Update () {
        AliveTime += Time.deltaTime;
        if (AliveTime >= ItemDeathTimer) {
            gameObject.SetActive(false);
        }
        // Turns the sprite toward the main camera so it always faces the view.
        CreditSprite.transform.LookAt(Camera.main.transform);

        // Stored for FixedUpdate, so attraction uses the distance from the latest Update.
        PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);
    }

    private void FixedUpdate() {
        if (PlayerDistance <= AttractDistance) {
            transform.position = Vector3.MoveTowards(transform.position, Player.transform.position, Time.deltaTime * MoveSpeed);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player") {
            PlayerInventoryControl.PlayerCredits += CreditAmount;
            // Deactivation triggers OnDisable, which hides and releases the indicator.
            gameObject.SetActive(false);
        }
    }
}
