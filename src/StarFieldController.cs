using UnityEngine;

/// <summary>
/// Drifts the star field at Speed degrees a second; once ExitMission is set (warping out of the
/// mission) it decelerates to a stop.
/// </summary>
public class StarFieldController : MonoBehaviour
{
    public float Speed = 2f;
    public float Deceleration = 1f;
    public bool ExitMission;

    void Update()
    {
        if (ExitMission)
        {
            Speed = Mathf.MoveTowards(Speed, 0f, Deceleration * Time.deltaTime);
        }
        transform.Rotate(0f, Speed * Time.deltaTime, 0f);
    }
}
