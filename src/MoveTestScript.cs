using UnityEngine;

/// <summary>
/// Moves the rigidbody toward WarpToPos each physics step.
/// </summary>
public class MoveTestScript : MonoBehaviour
{

    public Rigidbody rb;
    public Vector3 WarpToPos;
    public float WarpSpeed;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        // Speed is WarpSpeed times 150 per second; Time.deltaTime inside FixedUpdate gives the
        // fixed step.
        rb.MovePosition(Vector3.MoveTowards(rb.position, WarpToPos, WarpSpeed * Time.deltaTime * 150));
    }
}
