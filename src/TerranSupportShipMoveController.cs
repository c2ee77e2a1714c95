/*
 * Moves a support ship from where it spawned to WarpInPos while its weapon controller and main
 * collider are off. On arrival it turns both on. From then on it turns toward the weapon
 * controller's current target, or back to its starting rotation when there is none.
 */
using UnityEngine;

public class TerranSupportShipMoveController : MonoBehaviour
{
    public Transform WarpInPos;
    FriendlyFighterWeaponController WeaponControl;
    public float TurnSpeed = 2f;
    public float WarpInSpeed;
    public bool InWarp = true;
    Quaternion DefaultFaceRotation;
    public MeshCollider MainMesh;

    Rigidbody rb;
    // Use this for initialization
    void Start()
    {
        InWarp = true;
        rb = GetComponent<Rigidbody>();
        WeaponControl = GetComponent<FriendlyFighterWeaponController>();
        WeaponControl.enabled = false;
        DefaultFaceRotation = rb.rotation;
        // The collider stays off until arrival, so the ship cannot be hit while it is warping in.
        MainMesh.enabled = false;
       
    }

    // Update is called once per frame
    void Update()
    {
        if (InWarp)
        {
            // MoveTowards lands exactly on the target once the remaining distance fits in one
            // step, so this comparison ends the warp.
            if (rb.position != WarpInPos.position)
            {
                // WarpInSpeed has no default; at zero the ship never moves and the warp never
                // ends.
                rb.position = Vector3.MoveTowards(rb.position, WarpInPos.position, WarpInSpeed * Time.deltaTime);

            }
            else
            {
                InWarp = false;

                if (!MainMesh.enabled)
                {
                    MainMesh.enabled = true;
                }

                WeaponControl.enabled = true;
            }

        }

        // This also runs in the same frame as arrival. The turn rate is in degrees per second, so
        // the default TurnSpeed of 2 gives 2° per second.
        if (!InWarp)
        {
            if (WeaponControl.Target != null)
            {
                Quaternion TurnTo = Quaternion.LookRotation(WeaponControl.Target.transform.position - rb.position);
                rb.rotation = Quaternion.RotateTowards(rb.rotation, TurnTo, TurnSpeed * Time.deltaTime);


            }
            else
            {

                // With no target, the ship returns to the rotation it had in Start.
                rb.rotation = Quaternion.RotateTowards(rb.rotation, DefaultFaceRotation, TurnSpeed * Time.deltaTime);
            }

        }
    }
}
