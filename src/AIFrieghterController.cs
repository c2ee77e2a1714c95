using UnityEngine;

/// <summary>
/// Flies the freighter straight ahead at MoveSpeed; FrieghterHalt stops it (the level flowchart
/// sets MoveSpeed again to go on). CurrentOreEventScript is the ore event it is waiting on.
/// </summary>
public class AIFrieghterController : MonoBehaviour
{
    public float MoveSpeed = 20f;
    public FindOreEvenTrigger CurrentOreEventScript;

    Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        rb.velocity = transform.forward * MoveSpeed;
    }

    public void FrieghterHalt()
    {
        MoveSpeed = 0;
        rb.velocity = Vector3.zero;
    }
}
