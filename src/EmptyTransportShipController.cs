/*
 * Flies a ship along its forward axis each physics step, while sphere casts ahead decide whether
 * it speeds up or brakes. Non-enemy ships keep their heading and deactivate within 1000 units of
 * Destination. Enemy ships turn toward Destination and, within 50 units, run a flowchart block
 * once and stop. FixedUpdate refreshes HitCollider through CheckForObstacles before moving, and
 * Update reads HitCollider to set MoveSpeed.
 */
using UnityEngine;

public class EmptyTransportShipController : MonoBehaviour
{
    private Rigidbody rb;
    private Fungus.Flowchart ThisLevelFlowChart;
    public string BlockToExecuteOnArrival;

    public float Acceleration = 20f;
    public float MaxMoveSpeed = 100f;
    public float MinMoveSpeed = 10f;
    private float MoveSpeed;

    public Vector3 Destination;
    public Transform DestinationTransform;

    public float TurnSpeed;

    public float DestinationDistance;

    public float RayCastLength = 200f;
    public float ForwardRayCastLength = 1000f;
    public float SphereCastRadius = 5f;

    private RaycastHit hit;

    public Collider HitCollider;

    public Transform[] RayCastPositions;

    private Collider ThisCollider;

    public bool isEnemy;

    private bool AtDestination;

    /// <summary>
    /// Destination is refreshed from DestinationTransform on each enable, and AtDestination is
    /// cleared so a reused ship travels again.
    /// </summary>
    private void OnEnable()
    {
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();

        if(ThisCollider == null)
        {
            ThisCollider = GetComponent<Collider>();
        }

        if(rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if(DestinationTransform)
        {
            Destination = DestinationTransform.position;
        }

        AtDestination = false;
    }

    private void FixedUpdate()
    {
        if(!AtDestination)
        {
            CheckForObstacles();

            // MoveSpeed is a distance per physics step, not scaled by time, so with a 0.02 second
            // step a speed of 100 covers 5000 units a second.
            transform.position += transform.forward * MoveSpeed;
        }

    }

    // Update is called once per frame
    void Update()
    {
        DestinationDistance = Vector3.Distance(transform.position, Destination);

        if (!isEnemy)
        {
            if (HitCollider == null && MoveSpeed != MaxMoveSpeed)
            {
                // Example: Acceleration 20 at 50 frames a second raises speed by 0.4 a frame;
                // braking below uses twice that rate.
                MoveSpeed = Mathf.MoveTowards(MoveSpeed, MaxMoveSpeed, Acceleration * Time.deltaTime);
            }

            if (HitCollider != null && MoveSpeed != MinMoveSpeed)
            {
                MoveSpeed = Mathf.MoveTowards(MoveSpeed, MinMoveSpeed, (Acceleration * Time.deltaTime) * 2);
            }

            // Only distance is checked, and this branch never turns the ship, so it only arrives
            // if it already faces Destination.
            if (DestinationDistance <= 1000)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (!AtDestination)
            {
                Quaternion targetRotation = Quaternion.LookRotation(Destination - transform.position);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, TurnSpeed * Time.deltaTime);

                if (HitCollider == null && MoveSpeed != MaxMoveSpeed)
                {
                    MoveSpeed = Mathf.MoveTowards(MoveSpeed, MaxMoveSpeed, Acceleration * Time.deltaTime);
                }

                if (HitCollider != null && MoveSpeed != MinMoveSpeed)
                {
                    MoveSpeed = Mathf.MoveTowards(MoveSpeed, MinMoveSpeed, (Acceleration * Time.deltaTime) * 2);
                }

                // Setting AtDestination stops both the movement in FixedUpdate and this branch, so
                // the block runs once per enable.
                if (DestinationDistance <= 50)
                {
                    ThisLevelFlowChart.ExecuteBlock(BlockToExecuteOnArrival);
                    AtDestination = true;
                }
            }
        }
    }

    public void CheckForObstacles()
    {
        // Needs at least six RayCastPositions. The second cast only runs when the first misses, so
        // hit holds whichever cast succeeded.
        if(Physics.SphereCast(RayCastPositions[4].position, SphereCastRadius, transform.forward, out hit, ForwardRayCastLength, -2048) || Physics.SphereCast(RayCastPositions[5].position, SphereCastRadius, transform.forward, out hit, ForwardRayCastLength, -2048))
        {
            // A hit on the ship's own collider counts as a clear path.
            if (hit.collider != ThisCollider)
            {
                HitCollider = hit.collider;
            }
            else
            {
                HitCollider = null;
            }
        }
        else
        {
            HitCollider = null;
        }
    }


    private void OnDisable()
    {
        // Resetting speed here means a re-enabled ship accelerates from rest.
        DestinationDistance = 0;
        MoveSpeed = 0;
    }

    private void OnCollisionExit(Collision collision)
    {
        // Stops the ship dead whenever it separates from anything it was touching.
        MoveSpeed = 0;
    }

    private void OnCollisionEnter(Collision collision)
    {
        
    }
}
