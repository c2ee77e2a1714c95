/*
 * Places a cutscene camera behind a hub object facing a target, turns it smoothly to keep tracking
 * that target, and can hand over to another camera after a countdown.
 */
using UnityEngine;

public class CutSceneCameraPlayerPOV : MonoBehaviour
{
    public GameObject TargetToFollow;
    public GameObject MainHub;
    public GameObject Player;
    public float RotationSpeed;
    public float CameraOffSetValue = 10.0f;
    public float ZOffest = 750f;
    private Quaternion Roto;

    public bool ActivateAnotherCamera;
    public GameObject NextCamera;
    public float NextCameraActivateTime;
    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");

        this.transform.position = MainHub.transform.position;
        this.transform.LookAt(TargetToFollow.transform, MainHub.transform.up);
        // The offsets use the camera's own axes after LookAt: with the defaults it rises 10 units
        // along its up and backs 750 units away from the target.
        this.transform.position = this.transform.position + (this.transform.up * CameraOffSetValue);
        this.transform.position = this.transform.position - (this.transform.forward * ZOffest);
    }

    // Update is called once per frame
    void Update()
    {
        
        Roto = Quaternion.LookRotation(TargetToFollow.transform.position - this.transform.position);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Roto, RotationSpeed * Time.deltaTime);

        if (ActivateAnotherCamera)
        {
            // When the countdown reaches zero, the next camera is switched on before this one
            // switches itself off.
            NextCameraActivateTime -= Time.deltaTime;
            if (NextCameraActivateTime <= 0)
            {
                NextCamera.SetActive(true);
                this.gameObject.SetActive(false);
            }
        }
    }
}
