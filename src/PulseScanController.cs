/*
 * Runs an expanding scan sphere from the player. A key press, accepted only when no scan is
 * running, places it at the player facing the main camera. Update then grows it until it nears
 * ScanRange and resets it to zero scale. While it overlaps asteroids that carry ore, they are
 * marked as scanned.
 */
using UnityEngine;

public class PulseScanController : MonoBehaviour {

    bool StartScan;
    public KeyCode ScanButton;
    Color ScanColor;
    public float ScanRange = 100.0f;
    public float ScanMoveSpeed = 1.0f;
    GameObject Player;

    // Use this for initialization
    void Start () {
        Player = GameObject.FindGameObjectWithTag("Player");
        transform.localScale = Vector3.zero;
        StartScan = false;
	}
	
	// Update is called once per frame
	void Update () {
        if(StartScan)
        {
            // Growth is linear at ScanMoveSpeed units per second on every axis: with ScanRange 100
            // and speed 1, the 95-unit stop point is reached after about 95 seconds.
            transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(ScanRange, ScanRange, ScanRange), ScanMoveSpeed * Time.deltaTime);
            // The scan ends 5 units short of ScanRange.
            if(transform.localScale.z >= ScanRange - 5.0f)
            {
                StartScan = false; transform.localScale = Vector3.zero;
            }
        }
		
        // This check runs after the growth step, so a scan started this frame first grows on the
        // next frame.
        if(Input.GetKeyDown(ScanButton) && !StartScan)
        {
            transform.position = Player.transform.position;
            transform.rotation = Camera.main.transform.rotation;
            StartScan = true;
        }
	}

    private void OnTriggerStay(Collider other)
    {
        if(other.gameObject.GetComponent<AsteroidController>() && other.gameObject.GetComponent<AsteroidController>().HasOre)
        {
            other.gameObject.GetComponent<AsteroidController>().Scanned = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        
    }
}
