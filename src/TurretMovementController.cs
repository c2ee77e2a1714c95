using UnityEngine;

/// <summary>
/// Turns the turret toward the point TurretTrackingController sets, at TurnSpeed degrees a second.
/// </summary>
public class TurretMovementController : MonoBehaviour
{
    public float TurnSpeed = 90f;

    Vector3 Target;
    bool HasTarget;

    public void SetNewTarget(Vector3 NewTarget)
    {
        Target = NewTarget;
        HasTarget = true;
    }

    void Update()
    {
        if (!HasTarget || Target == transform.position) return;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(Target - transform.position), TurnSpeed * Time.deltaTime);
    }
}
