/*
 * Drives the player camera in a chase view and a cockpit view. Start caches the ship's components
 * and builds the ship-space offset `distance` from the follow height and depth. FixedUpdate turns
 * the camera, and in chase view moves it, through one of four branches chosen by CockPitView and
 * AimAssist. LateUpdate pins the camera to the ship in cockpit view. Update projects the cursor
 * into the world, toggles the view, snaps the camera during warps and pulls the chase depth in
 * when the sphere cast finds an obstacle. Every rotation path multiplies in RoatationShake, which
 * decays the shake values on each call.
 */
using UnityEngine;

public class ShipCamFollow : MonoBehaviour {

    public Transform Player;
    Rigidbody PlayerRb;
    public GameObject ShipCockPit;
    ShipMovement PlayerMovementController;
    PlayerWeaponController PlayerWeaponControl;
    PlayerHealth PlayerHealthControl;
    Rewired.Player PlayerInput;
    public LayerMask PlayersLayer;
    /// <summary>
    /// FollowDistance is the live chase depth that Update adjusts; the Set values are the targets
    /// for the current view.
    /// </summary>
    public float FollowDistance, CockPitFollowDistance, CockPitFollowHeight;
    public float SetFollowDistance, SetFollowHeight, LowerFollowHeight;
    public float FollowHeight = 5f;
    public float Damp = 5f;
    Vector3 distance;
    public float WarpLerpSpeed;
    Vector3 WantedPosition;
    Vector3 MousePos;

    public float ShakeIntensity, Frequency;
    public bool DialogueOn;

    CursorController CursorControl;

    public bool CockPitView;
    Vector3 CurrentPosition;
    public GameObject MainCanvasPlayerUIInfo;
    Vector2 DeltaMouse;

    public Camera CockPitCamera; //Only used when in cockpit mode.

    float shakeAngle;

    // Use this for initialization
    void Start ()
    {
        CockPitView = false;
       
        CockPitCamera.enabled = false;
        PlayerMovementController = Player.GetComponent<ShipMovement>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerRb = Player.GetComponent<Rigidbody>();
        // Input comes from the Rewired player whose ID is held by the ship's movement component.
        PlayerInput = Rewired.ReInput.players.GetPlayer(PlayerMovementController.PlayerID);
        CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();

        DialogueOn = false;

        // distance is (0, height, depth) in ship space; in chase view its depth follows
        // FollowDistance, which Update pulls in when an obstacle is behind the camera.
        distance = new Vector3(0, FollowHeight, FollowDistance);
        SetFollowDistance = FollowDistance;
        SetFollowHeight = FollowHeight;
        LowerFollowHeight = -FollowHeight;
    }
	
	// Update is called once per frame
	void FixedUpdate ()
    {

        
        // Chase view with aim assist.
        if(!CockPitView && CursorControl.AimAssist && !PlayerMovementController.Warping && !DialogueOn && !PlayerHealthControl.isDead)
        {
            // Aim axes add up to 5 degrees per unit of axis input each fixed step, and the slerp
            // below then draws the camera back toward the ship's rotation.
            transform.Rotate(Vector3.up, PlayerInput.GetAxis("AimHorizontal") * 5f);
            transform.Rotate(Vector3.left, PlayerInput.GetAxis("AimVertical") * 5f);

            WantedPosition = Player.position + Player.rotation * distance;
            // In FixedUpdate Time.deltaTime is the fixed step, so with Damp 5 and a 0.02 s step
            // the factor is 5 × 0.02 × 10 = 1 and the camera lands on WantedPosition each step.
            CurrentPosition = Vector3.Lerp(transform.position, WantedPosition, Damp * Time.deltaTime*10.0f);
            transform.position = CurrentPosition;
            // The shaken result becomes the start rotation for the next step's slerp.
            transform.rotation = Quaternion.Slerp(transform.rotation, Player.transform.rotation, 2 * Time.deltaTime) * RoatationShake();
        }


        if(CockPitView && CursorControl.AimAssist)
        {
            //Rotate camera with player mouse movement
            if (!PlayerMovementController.Warping && !DialogueOn && !PlayerHealthControl.isDead)
            {
                if (!PlayerMovementController.BarrelRoll)
                {
                    transform.Rotate(Vector3.up, PlayerInput.GetAxis("AimHorizontal") * 7.5f);
                    transform.Rotate(Vector3.left, PlayerInput.GetAxis("AimVertical") * 7.5f);
                    transform.rotation = Quaternion.Slerp(transform.rotation, Player.rotation, Time.deltaTime * 7.5f) * RoatationShake();
                }
                else
                {
                    // Rolls about the camera's own z axis by BarrelRollAmount degrees per second.
                    transform.Rotate(0.0f, 0.0f, PlayerMovementController.BarrelRollAmount * Time.deltaTime);
                }
            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Player.rotation, Time.deltaTime * 7.5f) * RoatationShake();
            }
        }



        // Chase view without aim assist.
        if (!CockPitView && !CursorControl.AimAssist)
        {
            if (!PlayerMovementController.Warping && !DialogueOn && !PlayerHealthControl.isDead)
            {
                WantedPosition = Player.position + Player.rotation * distance;
                // Without the ×10 factor, Damp 5 and a 0.02 s step give 0.1, so each step closes a
                // tenth of the remaining gap.
                CurrentPosition = Vector3.Lerp(transform.position, WantedPosition, Damp * Time.deltaTime);
                transform.position = CurrentPosition;

                // Turns toward the cursor's world point, which Update computes, keeping the ship's
                // up direction.
                Quaternion targetRotation = Quaternion.LookRotation(MousePos - transform.position, Player.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 3.0f * Time.deltaTime)*RoatationShake();
            }
            else
            {
                WantedPosition = Player.position + Player.rotation * distance;
                CurrentPosition = Vector3.Lerp(transform.position, WantedPosition, Damp * Time.deltaTime);
                transform.position = CurrentPosition;
                // While warping, in dialogue or dead, the camera turns back toward the ship
                // slowly, at half of deltaTime per step.
                transform.rotation = Quaternion.Slerp(transform.rotation, Player.rotation, Time.deltaTime /2.0f)*RoatationShake();
            }
        }





        if (CockPitView && !CursorControl.AimAssist)
        {
            //Rotate camera with player mouse movement
            if (!PlayerMovementController.Warping && !DialogueOn && !PlayerHealthControl.isDead)
            {
                if (!PlayerMovementController.BarrelRoll)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, Player.rotation, Time.deltaTime * 7.5f) * RoatationShake();
                }
                else
                {
                    transform.Rotate(0.0f, 0.0f, PlayerMovementController.BarrelRollAmount * Time.deltaTime);
                }
            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Player.rotation, Time.deltaTime * 7.5f)*RoatationShake();
            }
        }
    }

    void LateUpdate()
    {
        // Runs after all Update and FixedUpdate work, so the cockpit camera sits on the ship's
        // final pose for the frame.
        if(CockPitView)
        {
            //If in cockpit

            if (!PlayerMovementController.Warping && !DialogueOn && !PlayerHealthControl.isDead)
            {
                transform.position = Player.position + Player.rotation * distance;
            }
            else
            {
                WantedPosition = Player.position + Player.rotation * distance;
                // When input is blocked, the position eases in at three times Damp instead of
                // snapping.
                CurrentPosition = Vector3.Lerp(transform.position, WantedPosition, Damp * Time.deltaTime * 3.0f);
                transform.position = CurrentPosition;
            }


        }
    }

   

    void Update ()
    {
       
        if (!PlayerMovementController.PlayerCollision || !PlayerHealthControl.isDead)
        {
            float MousePosX = CursorControl.MousePosX;
            float MousePosY = CursorControl.MousePosY;
            // The cursor is projected at the far clip plane, giving a distant look target for the
            // non-aim-assist chase branch.
            MousePos = Camera.main.ScreenToWorldPoint(new Vector3(MousePosX, MousePosY, Camera.main.farClipPlane));
        }
        else
        {
            // Otherwise the look target is the ship itself.
            MousePos = Player.position;
        }

        if (PlayerInput.GetButtonDown("SwitchView") && !PlayerHealthControl.isDead)
        {
            //if player was in follow view - NOW becomes cockpit camera view!
            if (CockPitView == false)
            {
                // Cockpit view swaps in the cockpit offsets; the chase values stay in
                // FollowDistance and FollowHeight for the return.
                SetFollowDistance = CockPitFollowDistance;
                SetFollowHeight = CockPitFollowHeight;

                if (ShipCockPit.activeInHierarchy == false)
                {
                    ShipCockPit.SetActive(true);
                }

                PlayerMovementController.CockPitView = true;
                PlayerMovementController.ChangeToCockPitView();

                CockPitCamera.enabled = true;
                MainCanvasPlayerUIInfo.SetActive(false);
                CockPitView = true;
            }
            else
            {
                SetFollowHeight = FollowHeight;
                SetFollowDistance = FollowDistance;

                MainCanvasPlayerUIInfo.SetActive(true);
                if (ShipCockPit.activeInHierarchy == true)
                {
                    ShipCockPit.SetActive(false);
                }
                CockPitCamera.enabled = false;

                PlayerMovementController.ChangeToShipView(); //Reset Trail & ect..

                // Snaps to the chase point behind the ship now, so the camera does not glide out
                // from the cockpit position or from where the chase view was left.
                transform.position = WantedPosition = Player.position + Player.rotation * new Vector3(0, SetFollowHeight, SetFollowDistance);

                PlayerMovementController.CockPitView = false;
                CockPitView = false;
            }

            // Weapons are repositioned on every switch, in both directions.
            PlayerWeaponControl.SwitchWeaponPositions();

            // Rebuilding the offset here lets FixedUpdate and LateUpdate use the new view's offset
            // from the next step.
            distance = new Vector3(0, SetFollowHeight, SetFollowDistance);
        }




        // During a warp the camera is set straight onto the offset point every frame, with no
        // easing.
        if (PlayerMovementController.Warping && !DialogueOn)
        {

            WantedPosition = Player.position + Player.rotation * distance;
            transform.position = WantedPosition;

            transform.rotation = Quaternion.Slerp(transform.rotation, Player.transform.rotation, 3 * Time.deltaTime);

        }



        if (!CockPitView)
        {
            //Move the camera in when obsticals are hit.
            RaycastHit hit;
            // The sphere of radius 5 starts 10 units in front of the camera and is cast 70 units
            // backward, testing only PlayersLayer.
            if (Physics.SphereCast(transform.position + transform.forward * (5 * 2), 5 * 1, -transform.forward, out hit, 70, PlayersLayer))
            {
                if (hit.collider)
                    {
                        // This local float hides the `distance` offset field inside this block;
                        // the field is written only at the end.
                        float distance = Vector3.Distance(transform.position, hit.point);
                        // Example: a hit 4 units away clamps to 10, so FollowDistance moves toward
                        // -10 at 10 units per second.
                        distance = Mathf.Clamp(distance, 10, 20);
                        FollowDistance = Mathf.MoveTowards(FollowDistance, -distance, 10 * Time.deltaTime);
                    }
                    else
                    {
                        FollowDistance = Mathf.MoveTowards(FollowDistance, SetFollowDistance, 5 * Time.deltaTime);
                    }
                
            }
            else
            {
                // With nothing hit, the depth relaxes back to the view's target at 5 units per
                // second.
                FollowDistance = Mathf.MoveTowards(FollowDistance, SetFollowDistance, 5 * Time.deltaTime);
            }
            // Only the depth is updated here; the offset's height changes only in Start and on a
            // view switch.
            distance.z = FollowDistance;
        }


    }

    public void UpdateFollowDistance(float NewFollowDistance)
    {
        // Setting both values makes the new depth take effect without the gradual relax.
        FollowDistance = NewFollowDistance;
        SetFollowDistance = FollowDistance;
    }

    public void UpdateFollowHeight(float NewFollowHeight)
    {
        FollowHeight = NewFollowHeight;
        // The height reaches `distance` only when the offset is rebuilt on the next view switch.
        SetFollowHeight = FollowHeight;
    }

    //Make Player Camera shake when colliding - quaternion version
    public Quaternion RoatationShake()
    {
        // Frequency is capped at 2 and intensity at 10 before sampling.
        if (Frequency > 2f)
        {
            Frequency = 2f;
        }

        if (ShakeIntensity > 10f)
        {
            ShakeIntensity = 10f;
        }

        Quaternion results;
        float perlinTimes = Time.time * Frequency;
        // Each Perlin sample is centred to the range -0.5 to 0.5, so at intensity 10 pitch and yaw
        // move by up to 5 degrees.
        result.x = Mathf.Clamp01(Mathf.PerlinNoise(perlinTimes, 0)) - .5f;
        result.y = Mathf.Clamp01(Mathf.PerlinNoise(0, perlinTimes)) - .5f;
        result.z = 0;
        // Each call decays both values by deltaTime: an intensity of 10 fades out over about 10
        // seconds of accumulated time, and at 0 the result is the identity rotation.
        Frequency -= Time.deltaTime;
        Frequency = Mathf.Clamp(Frequency, 0f, 100f);

        ShakeIntensity -= Time.deltaTime;
        ShakeIntensity = Mathf.Clamp(ShakeIntensity, 0f, 100f);

        result *= ShakeIntensity;
        results = Quaternion.Euler(result);

        return results;

    }
    /// <summary>
    /// Kept as a field, so the shake vector persists between calls.
    /// </summary>
    Vector3 result;

    public Vector3 PerlinShake()
    {
        Vector3 results = Vector3.zero;


        return results;
    }

    
    public Vector3 HardShake()
    {
        // A random offset inside a sphere scaled by ShakeIntensity, with depth removed.
        Vector3 results = Random.insideUnitSphere * ShakeIntensity;
        results.z = 0;

        return results;
    }



}
