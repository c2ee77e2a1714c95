/*
 * Warps a support ship to WarpInPos with its main mesh collider and weapons off, then enables
 * them. After the warp it runs a named Fungus flowchart block once. It then keeps turning the ship
 * toward the weapon controller's AI target, or back to its starting facing when there is none.
 */
using UnityEngine;

using Fungus;

public class EnemySupportShipMoveController : MonoBehaviour
{
    public float TurnSpeed = 2;
    public Transform WarpInPos;
    EnemyWeaponController WeaponControl;
    Rigidbody rb;
    public float WarpInSpeed;

    public bool InWarp = true;

    Quaternion DefaultFaceRotation;

    public MeshCollider MainMesh;
    Flowchart ThisLevelFlowChart;
    public string BlockToCallOnWarpIn;

    public bool WarpInBlockCalled;

    // Start is called before the first frame update
    void Start()
    {
        InWarp = true;

        rb = GetComponent<Rigidbody>();

        WeaponControl = GetComponent<EnemyWeaponController>();

        WeaponControl.enabled = false;

        DefaultFaceRotation = transform.rotation;

        MainMesh.enabled = false;

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        WarpInBlockCalled = false;
    }

    private void FixedUpdate()
    {
        if (InWarp)
        {

            // MoveTowards ends exactly on the target position, so this equality test is met and
            // the warp ends.
            if (rb.position != WarpInPos.position)
            {
                rb.position = Vector3.MoveTowards(rb.position, WarpInPos.position, WarpInSpeed * Time.deltaTime);
            }
        

            else
            {
                InWarp = false;
                if (MainMesh.enabled == false)
                {
                    MainMesh.enabled = true;
                }

                WeaponControl.enabled = true;
            }
        }

        if (!InWarp)
        {

            if (!WarpInBlockCalled)
            {

                // An empty block name skips the call, but WarpInBlockCalled is still set, so this
                // check runs only once.
                if (BlockToCallOnWarpIn != string.Empty)
                {
                    ThisLevelFlowChart.ExecuteBlock(BlockToCallOnWarpIn);
                }

                WarpInBlockCalled = true;

            }

            if (WeaponControl.AITarget != null)
            {
                // TurnSpeed is in degrees per second, so the default 2 turns 90 degrees in 45 s.
                Quaternion Target2Rotation = Quaternion.LookRotation(WeaponControl.AITarget.transform.position - rb.position);
                rb.rotation = Quaternion.RotateTowards(rb.rotation, Target2Rotation, TurnSpeed * Time.deltaTime);
            }
            else
            {
                rb.rotation = Quaternion.RotateTowards(rb.rotation, DefaultFaceRotation, TurnSpeed * Time.deltaTime);

            }


        }

    }

}
