/*
 * Slides a ship from its spawn point to WarpToPos at WarpInSpeed, then hands control to the
 * movement component and, if present, the action component. Disabling returns the ship to its
 * spawn point, ready to warp in again.
 */
using UnityEngine;

public class ShipWarpInFromDistance : MonoBehaviour {

    public TerranScoutMoveController MoveControl;
    private FrendlyFighterActionController ActionControl;
    public Transform WarpToPos;
    public float WarpInSpeed = 4000;
    Vector3 InitialSpawnPos;
    private float Distance;
    public bool InWarp = true;

    // Use this for initialization
    void Start () {
        // Captured once in Start; every later enable reuses this point.
        InitialSpawnPos = this.transform.position;
        ActionControl = GetComponent<FrendlyFighterActionController>();
    }

    // Update is called once per frame
    void Update () {
        if (InWarp)
        {
            // MoveTowards never overshoots, so even at 4000 units per second (about 67 per frame
            // at 60 frames) the ship ends within the 25-unit threshold.
            this.transform.position = Vector3.MoveTowards(this.transform.position, WarpToPos.position, WarpInSpeed * Time.deltaTime);

            Distance = Vector3.Distance(this.transform.position, WarpToPos.position);

            if (Distance < 25)
            {
                MoveControl.InWarp = false;
                MoveControl.enabled = true;
                if (ActionControl)
                {
                    ActionControl.WaypointsAfterWarpIn();
                }
                InWarp = false;
            }
        }
    }

    private void OnDisable()
    {
        this.transform.position = InitialSpawnPos;
        InWarp = true;
    }

}
