/*
 * Makes the target bob between two points set YOffset above and below its start, at 3 units a
 * second. It turns back once within 3 units of the end it is heading for. Each frame the camera
 * also moves along its own right axis and then turns to face the target plus BaseOffest, so it
 * circles around the target.
 */
using UnityEngine;

public class MainMenuCameraController : MonoBehaviour
{
    public Transform TargetToOrbit;
    public float OrbitSpeed = 10;
    public Vector3 BaseOffest = new Vector3(-5, 0, -5);
    Vector3 LerpPosPlus;
    Vector3 LerpPosMinus;
    public float YOffset = 20;
    public bool LerpUp = true;

    float Distance;
    // Start is called before the first frame update
    void Start()
    {
        LerpPosPlus = new Vector3(TargetToOrbit.position.x, TargetToOrbit.position.y + YOffset, TargetToOrbit.position.z);
        LerpPosMinus = new Vector3(TargetToOrbit.position.x, TargetToOrbit.position.y - YOffset, TargetToOrbit.position.z);
        LerpUp = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (LerpUp)
        {
            Distance = Vector3.Distance(TargetToOrbit.position, LerpPosPlus);
            TargetToOrbit.position = Vector3.MoveTowards(TargetToOrbit.position, LerpPosPlus, Time.deltaTime * 3f);
            // With YOffset 20 and a start height of 0, the target rises to about 17, then sinks to
            // about -17, and keeps bobbing between those two heights.
            if (Distance <= 3)
            {
                LerpUp = false;
            }
        }

        else if (LerpUp == false)
        {
            Distance = Vector3.Distance(TargetToOrbit.position, LerpPosMinus);
            TargetToOrbit.position = Vector3.MoveTowards(TargetToOrbit.position, LerpPosMinus, Time.deltaTime * 3f);
            if (Distance <= 3)
            {
                LerpUp = true;
            }
        }

        transform.Translate(Vector3.right * OrbitSpeed * Time.deltaTime);
        transform.LookAt(TargetToOrbit.position + BaseOffest);
    }
}
