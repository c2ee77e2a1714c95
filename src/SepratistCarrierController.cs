/*
 * Once ExitCarrier sets LeaveArea, the carrier turns toward Destination and ramps its speed up to
 * MaxFlySpeed each frame.
 */
using UnityEngine;

public class SepratistCarrierController : MonoBehaviour {

	public float TurnSpeed = 20f;
	public float MaxFlySpeed = 100f;
	public float Acceleration = 20f;
	float FlySpeed;
	public bool LeaveArea;
	public Transform Destination;

	void Start() {
	LeaveArea = false;
	}
	// Update is called once per frame
	void Update () {
		if(LeaveArea) {
		Quaternion RotTo = Quaternion.LookRotation(Destination.position - transform.position, transform.up);
		// TurnSpeed is in degrees per second, so at 20 with a 0.02 second frame the nose turns at
		// most 0.4 degrees.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, RotTo, TurnSpeed * Time.deltaTime);
		FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, Acceleration * Time.deltaTime);
		transform.Translate(Vector3.forward * FlySpeed, Space.Self);
		}
	}
	//Called by timeline to leave
	public void ExitCarrier() {
	LeaveArea = true;
	}
}
