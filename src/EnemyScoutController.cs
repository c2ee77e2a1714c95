using UnityEngine;
using Fungus;
using System.Collections.Generic;

/// <summary>
/// Steering picks one of three aims each physics step: the ActionController destination, the
/// obstacle avoidance direction, or the world origin while out of bounds.
/// </summary>
public class EnemyScoutController : MonoBehaviour {
	
	Flowchart ThisLevelFlowChart;
	Rigidbody rb;   
	[HideInInspector]
	public float BoostFlySpeed;
	public float FlySpeed = 100f;
	public float SpeedChangeModifier = 5f;
	public float MaxFlySpeed = 100f;
	public bool ObstacleHit;
	public Vector3 Destination;
	public Vector3 NewVector3;
	public float NewDistance;
	public float SphereCastRadius = 2f;
    public float TurnTowardsSpeed = 5f;
    public float ForwardRayLength = 50f;
	public float HorizontalRayLength = 20f;
	public float VerticalRayLength = 20f;
	public float MaxStasisTime = 3f;
	AudioSource EnemyAudioSource;
	public AudioClip EnemyFlyingSound;
	EnemyHealthController EnemyHealthControl;
	ActionController ActionControl;
	EnemyWeaponController WeaponControl;
	public bool DialogueOn;
	Quaternion RotTo;
	Vector3 dir;
	Transform RayCastForwardPos;
	Transform RayCastBackwardPos;
	Transform RayCastUpPos;
	Transform RayCastDownPos;
	Transform RayCastLeftPos;
	Transform RayCastRightPos;
	public List<float> Distances = new List<float>();
	public List<Vector3> ObstacleVectors = new List<Vector3>();
	public bool StasisHit = false;
	public float StasisTimer = 0;
	float EnemyShotRange;
	public Vector3 AvoidanceDirection;
	public GameObject VectorVisualization;
	public bool OutOfHangar = false;
	float FlyStraightTimer = 0f;
	public bool InWarp = false;
	float MaxDistance = 0f;
	public float MaxFlyBackInBoundsTime = 5f;
	public bool isOutOfBounds = false;
	float OutOfBoundsTimer = 0;
	public bool DebugObstacleDetection;
	float ObstacleHitTimer = 0f;
	public float ObstacleHitMaxTime = 3f;
    /// <summary>
    /// All six probe tags must exist on child transforms, because ObstacleHitCheck reads every one
    /// of these positions.
    /// </summary>
    void Awake() {        
		//Child Transforms with RayCast Tags
		foreach(Transform T in GetComponentsInChildren<Transform>())
			{
				if(T.CompareTag("FwdRCPos"))
				RayCastForwardPos = T;
				if(T.CompareTag("BwdRCPos"))
				RayCastBackwardPos = T;
				if(T.CompareTag("LeftRCPos"))
				RayCastLeftPos = T;
				if(T.CompareTag("RightRCPos"))
				RayCastRightPos = T;
				if(T.CompareTag("UpRCPos"))
				RayCastUpPos = T;
				if(T.CompareTag("DownRCPos"))
				RayCastDownPos = T;
			}       
    }
	
	void OnEnable() {
		//Ships from Warp Start wait until being in range of player
		if(GetComponent<EnemyShipWarpInFromDistance>() && GetComponent<EnemyShipWarpInFromDistance>().enabled && InWarp == true)
		{
			// Ships warping in pass this controller to the warp-in component and switch themselves
			// off.
			GetComponent<EnemyShipWarpInFromDistance>().MoveControl = GetComponent<EnemyScoutController>();
			this.enabled = false;
			return;
		}
		//OutOfBounds Check
		isOutOfBounds = false;
		//Stasis Field
		StasisHit = false;
		//Health Control
		if(EnemyHealthControl == null)
		EnemyHealthControl = GetComponent<EnemyHealthController>();
		//Audio Setup
		if(EnemyAudioSource == null)
		EnemyAudioSource = GetComponent<AudioSource> ();
		//Current Action Setup
		if(ActionControl == null) 
		ActionControl = GetComponent<ActionController> ();
		//Weapon Control Setup & Range
		if(WeaponControl == null) {
		WeaponControl = GetComponent<EnemyWeaponController>();
			// The shot range is read only on the first enable. Without a weapon controller it
			// falls back to 750.
			if(WeaponControl)
			EnemyShotRange = WeaponControl.EnemyShotRange;
			else
			EnemyShotRange = 750f;
		}
		//RigidBody Setup
		if(rb == null)
        rb = GetComponent<Rigidbody>();
		//Flowchart Setup for dialogue
		if(ThisLevelFlowChart == null)
		ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
		//Sound Setup & Start
		EnemyAudioSource.loop = true;
		EnemyAudioSource.clip = EnemyFlyingSound;
		EnemyAudioSource.volume = 1f;
		EnemyAudioSource.pitch = 1;
		EnemyAudioSource.Play();
		//Speed Settings
		BoostFlySpeed = MaxFlySpeed * 2;
		//Anti-Collision Setup
		ObstacleHit = false;
		//Dialogue Setup
		DialogueOn = false;
		//Out of hangar ignore enemies in hanger layer
		if(OutOfHangar)
		Physics.IgnoreLayerCollision(13, 10);
		//Invoke Repeat for Obstacle detection
		InvokeRepeating("ObstacleHitCheck", 0.0f, 0.075f);
	}
	
	/// <summary>
	/// Runs about 13 times a second. AvoidanceDirection is never cleared, so new surface normals
	/// are blended into the last unit direction rather than replacing it.
	/// </summary>
	void ObstacleHitCheck() {
		//Obstacle Check
		if(EnemyHealthControl.isDead == false)
		{
		RaycastHit hit;
			//Forward check
			if(Physics.SphereCast(RayCastForwardPos.position, SphereCastRadius, transform.forward, out hit, ForwardRayLength))
			{
				ObstacleHit = true;
				AvoidanceDirection += hit.normal;
			}
			//Backwards check
			if(Physics.Raycast(RayCastBackwardPos.position, -transform.forward, out hit, ForwardRayLength))
			{
				ObstacleHit = true;
				AvoidanceDirection += hit.normal;
			}
			//Leftwards check
			if(Physics.Raycast(RayCastLeftPos.position, -transform.right, out hit, HorizontalRayLength))
			{
				ObstacleHit = true;
				AvoidanceDirection += hit.normal;
			}
			//Rightwards check
			if(Physics.Raycast(RayCastRightPos.position, transform.right, out hit, HorizontalRayLength))
			{
				ObstacleHit = true;
				AvoidanceDirection += hit.normal;
			}
			//Downwards check
			if(Physics.Raycast(RayCastDownPos.position, -transform.up, out hit, VerticalRayLength))
			{
				ObstacleHit = true;
				AvoidanceDirection += hit.normal;
			}
			//Upwards check
			if(Physics.Raycast(RayCastUpPos.position, transform.up, out hit, VerticalRayLength))
			{
				ObstacleHit = true;
				AvoidanceDirection += hit.normal;
			}
			
			//Adjust the combined avoidance direction to get away from terrain
			if(AvoidanceDirection != Vector3.zero)
			{
				AvoidanceDirection = AvoidanceDirection*1000;
				AvoidanceDirection = AvoidanceDirection.normalized;	
			}
		}
	}		
	
	void FixedUpdate () {
		//Velocity
		if(DialogueOn == false)
		{
			if(isOutOfBounds == false)               
            rb.velocity = transform.forward * FlySpeed;
			else if(isOutOfBounds)
			{
			// Moves up to MaxFlySpeed units per physics step. For example, 100 at a 0.02 s step is
			// 5000 units per second. Velocity is not set here, so the body keeps its last
			// velocity.
			rb.position = Vector3.MoveTowards(rb.position, Destination, MaxFlySpeed);
			}
		}
		//Not when pushed out of hangar
		if(OutOfHangar == false)
		{
			//Turns keep the player's up, or the ship's own when it has no weapon controller
			Vector3 UpVector = WeaponControl ? WeaponControl.Player.transform.up : transform.up;
			//Regular destination calculation			
			if(ObstacleHit == false && isOutOfBounds == false)
			{
				//New Destination from ActionController	
				Destination = ActionControl.Destination;
				//AI is turning Towards the new player destination position  
				RotTo = Quaternion.LookRotation(Destination - transform.position, UpVector);
				// Turns by TurnTowardsSpeed degrees per physics step, not per second. For example,
				// 5 at 50 steps a second is 250 degrees per second.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotTo, TurnTowardsSpeed);
			}
            //Terrain hit destination calculation 
            else if(ObstacleHit == true && isOutOfBounds == false)
			{          		
				//New Destination if terrain is hit 
				Destination = AvoidanceDirection;
				//AI is turning Towards the new destination position  
				RotTo = Quaternion.LookRotation(Destination, UpVector);
				// Here Destination holds a direction, not a position, so it is not offset by
				// transform.position.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotTo, TurnTowardsSpeed);
			}
			else if(isOutOfBounds == true)
			{          		
				//New Destination if Out Of Bounds hit 
				Destination = Vector3.zero;
				//AI is turning Towards the new destination position  
				RotTo = Quaternion.LookRotation(Destination - transform.position, UpVector);
				// Flying back turns five times faster than normal steering.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, RotTo, TurnTowardsSpeed*5f);
			}
			
			if(VectorVisualization)
			VectorVisualization.transform.position = Destination;
			

		}
	}
	
	void Update() {
		
		//OutofBounds flyback timer
		if(isOutOfBounds)
		{
			// Flyback lasts MaxFlyBackInBoundsTime seconds, then normal steering resumes whether
			// or not the ship is back in bounds.
			OutOfBoundsTimer += Time.deltaTime;
			if(OutOfBoundsTimer >= MaxFlyBackInBoundsTime)
			{
				OutOfBoundsTimer = 0;
				isOutOfBounds = false;
			}
		}
		//Time Out of hangar then back to default layer
		if(OutOfHangar) {
		FlyStraightTimer += Time.deltaTime;
		if(FlyStraightTimer > 4f) {
		FlyStraightTimer = 0f;
		// This restores collisions for the whole layer pair, including for other ships still
		// leaving the hangar.
		Physics.IgnoreLayerCollision(13, 10, false);
		OutOfHangar = false;
		}
		}		
		
		//If Obstacle is hit, reset timer
		if(ObstacleHit) {
		ObstacleHitTimer += Time.deltaTime;
			// Avoidance ends after ObstacleHitMaxTime. The immediate recheck puts the ship back
			// into avoidance at once if it is still near an obstacle.
			if(ObstacleHitTimer >= ObstacleHitMaxTime) {
			ObstacleHit = false;
			ObstacleHitCheck();
			ObstacleHitTimer = 0;
			}		
		}
		
		//Death 
		if(EnemyHealthControl.isDead) {
			//Tumbles if Scout or Destroyer
			if(EnemyHealthControl.EnemyType == EnemyHealthController.EnemyClass.Destroyer ||
			   EnemyHealthControl.EnemyType == EnemyHealthController.EnemyClass.Scout)
			transform.Rotate (0, 0, 270f*Time.deltaTime);
		}
		
		//Debug Visual Raycasts
		if(DebugObstacleDetection) {
		Debug.DrawRay (transform.position, AvoidanceDirection, Color.magenta);		
		Debug.DrawRay (transform.position, transform.forward*ForwardRayLength, Color.red);
		Debug.DrawRay (transform.position, -transform.forward*ForwardRayLength, Color.red);
		Debug.DrawRay (transform.position, -transform.right*HorizontalRayLength, Color.red);
		Debug.DrawRay (transform.position, transform.right*HorizontalRayLength, Color.red);
		Debug.DrawRay (transform.position, -transform.up*VerticalRayLength, Color.red);
		Debug.DrawRay (transform.position, transform.up*VerticalRayLength, Color.red);
		}

		//Changing Speed if hunting player		
		if(StasisHit == false && ObstacleHit == false && OutOfHangar == false)
		{
			// Within 1000 units of its target the ship eases to MaxFlySpeed. For example,
			// SpeedChangeModifier 5 gives 5 units per second each second.
			if(ActionControl.HuntPlayer == false || (ActionControl.HuntPlayer == true && ActionControl.PlayerDistance <= 1000f ||
			   ActionControl.AITarget && ActionControl.AITargetDistance <= 1000f))
			FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed, Time.deltaTime * SpeedChangeModifier);

			// Beyond 1000 units it eases to boost speed five times faster. If both tests pass in
			// one frame, this step runs last and wins.
			if((ActionControl.HuntPlayer == true && ActionControl.PlayerDistance > 1000f) || (ActionControl.AITarget && ActionControl.AITargetDistance > 1000f))
			FlySpeed = Mathf.MoveTowards(FlySpeed, BoostFlySpeed, Time.deltaTime * SpeedChangeModifier * 5f);
		}
		//Freeze if Stasis Field Hit
		else if(StasisHit == true && OutOfHangar == false)
		{			
			// Speed is held at zero for MaxStasisTime, then eases up from zero.
			FlySpeed = 0f;
			StasisTimer += Time.deltaTime;
			if(StasisTimer >= MaxStasisTime)
			{
				StasisTimer = 0f;
				StasisHit = false;
			}
		}
		
		//Booststart out of hangar
		else if(OutOfHangar) {
			FlySpeed = BoostFlySpeed;
		}
		
		else if(ObstacleHit) {
			// Near obstacles the ship slows to half of MaxFlySpeed, 7.5 times faster than normal.
			// For example, 100 drops toward 50 at 37.5 per second.
			FlySpeed = Mathf.MoveTowards(FlySpeed, MaxFlySpeed/2f, Time.deltaTime * SpeedChangeModifier * 7.5f);
		}
	}	
	//Called by ActionController at set interval if using determinstic pathfinding over random
	public void UpdateDestination() {
		//New Destination from ActionController	
		Destination = ActionControl.Destination;
	}
	
	void OnDisable() {
		// Stops the probe timer so a disabled ship does no raycasts. Stasis and hangar states are
		// cleared for reuse.
		CancelInvoke("ObstacleHitCheck");
		//Stasis Timeout
		StasisTimer = 0f;
		StasisHit = false;
		//Out Of Hanger Timeout, lifting the layer ignore that Update would have lifted
		FlyStraightTimer = 0f;
		if(OutOfHangar)
		Physics.IgnoreLayerCollision(13, 10, false);
		OutOfHangar = false;
	}
}
