/*
 * Moves a scout from its spawn point to WarpToPos at WarpInSpeed. Within 25 units it enables
 * EnemyScoutController and, if present, starts the ActionController waypoints. Disabling it
 * returns the ship to its spawn point, ready to warp again.
 */
using UnityEngine;

public class EnemyShipWarpInFromDistance : MonoBehaviour
{
    public EnemyScoutController MoveControl;

    public float WarpInSpeed = 4000;
    public bool InWarp = true;
    public Transform WarpToPos;

    Vector3 InitialSpawnPos;
    // Start is called before the first frame update
    void Start()
    {
        InitialSpawnPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (InWarp)
        {
            transform.position = Vector3.MoveTowards(transform.position, WarpToPos.position, WarpInSpeed * Time.deltaTime);

            float Distance = Vector3.Distance(transform.position, WarpToPos.position);

            // At 4000 units per second a 0.02 s frame covers 80 units, and MoveTowards stops
            // exactly on the point, so this check is met.
            if( Distance < 25)
            {
                MoveControl.InWarp = false;
                MoveControl.enabled = true;

                if (GetComponent<ActionController>())
                {
                    GetComponent<ActionController>().WaypointsAfterWarpIn();
                }

                InWarp = false;
            }
        }
    }

    private void OnDisable()
    {
        transform.position = InitialSpawnPos;
        InWarp = true;
    }
}
