using UnityEngine;
using UnityEngine.Experimental.PlayerLoop;
using Fungus;

/// <summary>
/// Runs a timed laser on an enemy ship: it aims for FireLaserTime minus 3 seconds, then freezes its
/// aim and shows a charge effect with one warning, then fires for 5 seconds and repeats.
/// </summary>
public class PlanetKillerShipLaserController : MonoBehaviour
{
    Flowchart ThisLevelFlowChart;			// Our 'Flowchart'.
    public string LaserFireNotificationBlock;   // The name of the execute block which warns us the laser is about to fire

    public bool NotifyLaserReadyToFire = false; // Have we notified the Player our ship is about to fire

    EnemyScoutController EnemyScoutControl; // The enemy scout controller script
    float InitialFlySpeed;  // Our intiial flying speed
    float InitialTurnSpeed; // Our initial turn speed

    // Main laser
    public ParticleSystem StartCharge;  // The laser charge up prefab
    public LineRenderer Laser;          // The line renderer our laser fires
    public ParticleSystem LaserHitPoint;    // Our particle system hit point
    public Transform LaserRayCastPos;   // Out position from which the laser shoots
    RaycastHit hit;                     // Our laser raycast
    public bool FireLaser = false;      // Are we firing our laser?
    public float SphereCastRadius = 1;  // Our laser beams width
    GameObject Player;                  // The Player's game Object
    public float FireLaserTimer;        // The timer for our laser charge up
    public float FireLaserTime = 10f;   // The time before our ship fires it's laser
    

    // Start is called before the first frame update
    void Start()
    {
        // Find the Player
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        Player = GameObject.FindGameObjectWithTag("Player");

        EnemyScoutControl = GetComponent<EnemyScoutController>();

        if (EnemyScoutControl != null)
        {
            InitialFlySpeed = EnemyScoutControl.FlySpeed;
            InitialTurnSpeed = EnemyScoutControl.TurnTowardsSpeed;
        }

        NotifyLaserReadyToFire = false;
    }

    // Update is called once per frame
    void FixedUpdate()
    {   
        // If we are not firing our laser
        if (FireLaser == false)
        {
            // Set our main timer going
            FireLaserTimer += Time.deltaTime;

            // Turn on our charge up effect shortly before the laser fires
            if (FireLaserTimer > FireLaserTime - 3f)
            {
                if (!StartCharge.gameObject.activeInHierarchy)
                {
                    StartCharge.gameObject.SetActive(true);
                }

                // Notify the Player our laser is about to fire
                if (NotifyLaserReadyToFire == false)
                {
                    // An empty block name skips the warning, so the ship can fire without a
                    // flowchart notification.
                    if (LaserFireNotificationBlock != string.Empty)
                    {
                        ThisLevelFlowChart.ExecuteBlock(LaserFireNotificationBlock);
                    }

                    // Stop the enemy from turning
                    if (EnemyScoutControl != null)
                    {
                        // Turning is zeroed for the charge and firing, then restored to the speed
                        // read at Start, so aim stays fixed after the lock.
                        EnemyScoutControl.TurnTowardsSpeed = 0f;
                    }

                    NotifyLaserReadyToFire = true;
                }
            }

            // Keep aiming at the Player
            if (FireLaserTimer < FireLaserTime - 3f)
            {
                // Aim stops 3 seconds before firing, so the player can dodge the locked line.
                LaserRayCastPos.transform.LookAt(Player.transform);

                this.transform.LookAt(Player.transform);
            }

            // Once the timer is finished, turn on the laser
            if (FireLaserTimer >= FireLaserTime)
            {
                // Turn the laser on
                Laser.enabled = true;
                LaserHitPoint.gameObject.SetActive(true);

                // Turn off our charge up time
                FireLaserTimer = 0f;

                FireLaser = true;
            }
        }

        // Fire the laser    
        if (FireLaser == true)
        {
            // Fire our Line Renderer and Raycast
            if (Physics.SphereCast(LaserRayCastPos.position, SphereCastRadius, LaserRayCastPos.transform.forward, out hit, 20000f))
            {
                // If the laser hits the targeting object, don't hit the player
                if (hit.collider.gameObject.GetComponent<PlanetKillerEngineMonitor>())
                {
                    // A hit on an engine monitor snaps the beam to that object's centre instead of
                    // the surface hit point.
                    SetLaserInfo(hit.collider.transform.position);
                }
                else
                {
                    SetLaserInfo(hit.point);
                }
            }
            else
            {
                SetLaserInfo(LaserRayCastPos.position + (LaserRayCastPos.transform.forward * 20000));
            }

            // After five seconds, turn off our main laser
            FireLaserTimer += Time.deltaTime;
            if (FireLaserTimer > 5f)
            {
                // Return the ships turn speed back to normal
                if (EnemyScoutControl != null)
                {
                    EnemyScoutControl.TurnTowardsSpeed = InitialTurnSpeed;
                }

                // Turn off our charge effect and laser
                StartCharge.gameObject.SetActive(false);

                Laser.enabled = false;
                LaserHitPoint.gameObject.SetActive(false);
                FireLaserTimer = 0f;

                NotifyLaserReadyToFire = false;
                FireLaser = false;
            }
        }
    }

    public void SetLaserInfo(Vector3 HitPos)
    {
        // The beam is drawn from the charge effect's position, not from LaserRayCastPos where the
        // cast starts.
        Laser.SetPosition(0, StartCharge.transform.position);
        Laser.SetPosition(1, HitPos);

        LaserHitPoint.transform.position = HitPos;
    }
}
