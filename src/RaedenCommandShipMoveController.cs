using UnityEngine;

/// <summary>
/// Movement reads HitByLaser from the monitor on the same object, which RequireComponent keeps
/// present.
/// </summary>
[RequireComponent(typeof(RaedenCommandShipMonitor))]
public class RaedenCommandShipMoveController : MonoBehaviour
{
	private float InitialStrafeSpeed;      // The ships initial strafe speed
	public float StrafeSpeed;	        // The Ship's strafeing speed

	public Transform[] MovePos; 			// The list of moving positions our ship will get

	RaedenCommandShipMonitor CommandShipMonitor;	// The Command ships Monitor handler
	public Vector3 Destination;				// The ships destination

	// Start is called before the first frame update
	void Start()
    {
        // Find our Monitor controller
        CommandShipMonitor = GetComponent<RaedenCommandShipMonitor>();

        // Grab our initial destination
        Destination = MovePos[Random.Range(0, MovePos.Length)].position;
    }

    // Update is called once per frame
    private void FixedUpdate()
    {
        // IF we aren't rotating as a result of taking laser damage
        if (CommandShipMonitor.HitByLaser == false)
        {
            transform.position = Vector3.MoveTowards(transform.position, Destination, StrafeSpeed * Time.fixedDeltaTime);

            // MoveTowards lands exactly on its target, so once the ship stands on its destination
            // the next one is picked, as Start picks the first.
            if (transform.position == Destination)
            {
                Destination = MovePos[Random.Range(0, MovePos.Length)].position;
            }
		}

		
	}
}
