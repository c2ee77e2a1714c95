using UnityEngine;

public class EnemyShipWarpIn : MonoBehaviour
{
    public float WarpInSpeed;
    public Transform WarpInPos;
    public float WarpInDistance;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        WarpInDistance = Vector3.Distance(transform.position, WarpInPos.position);

        // Stops moving within 10 units of WarpInPos and switches itself off for good.
        if (WarpInDistance >= 10)
        {
            transform.position = Vector3.MoveTowards(transform.position, WarpInPos.position, Time.deltaTime * WarpInSpeed);
        }

        else
        {
            GetComponent<EnemyShipWarpIn>().enabled = false;
        }
    }
}
