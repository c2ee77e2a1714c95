using UnityEngine;

/// <summary>
/// A spawned asteroid: it drifts no farther than MaxDistanceAwayFromStart from where it started;
/// HasOre and Scanned are its ore flags (set by AsteroidSpawner and PulseScanController).
/// </summary>
public class AsteroidController : MonoBehaviour
{
    public bool HasOre;
    public bool Scanned;
    public float MaxDistanceAwayFromStart = 1000f;

    Vector3 StartPos;
    Rigidbody rb;

    void Start()
    {
        StartPos = transform.position;
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (Vector3.Distance(transform.position, StartPos) >= MaxDistanceAwayFromStart)
        {
            rb.velocity = Vector3.zero;
        }
    }
}
