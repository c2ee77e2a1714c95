/*
 * Aims a turret at the player and draws its beam with a LineRenderer. Each Update turns the turret
 * toward the player at a capped rate, then sphere casts forward up to 20000 units. The beam is
 * drawn from the turret to the hit point, or to a point 20000 units ahead when nothing is hit.
 * While the cast hits the player, LaserDamage is applied and the beam's end width is halved. Start
 * hides the beam and records its starting width. FireLaser turns the beam back on the first time
 * it is called.
 */
using UnityEngine;

public class PlanetKillerLaserController : MonoBehaviour
{

    //Player Details
    private GameObject Player;
    private PlayerHealth PlayerHealthControl;


    //Laser Details
    public float LaserDamage;
    private float AttackTimer;
    private float MaxAttackTime;
    public LineRenderer Laser;
    public float SphereCastRadius;
    public GameObject LaserHitEffect;
    public GameObject LaserMuzzleEffect;
    private Vector3 FireAtPoint;

    //Rotation speed for the laser
    [Range(0.01f, 5f)]
    public float RotSpeed;

    //Width of line on fire method
    private float EmitLaserWidth;

    //Max values for laser to go to and from
    private Vector3 From = new Vector3(25f, 0f, 0f);
    private Vector3 To = new Vector3(65f, 360f, 0f);

    // Start is called before the first frame update
    void Start()
    {

        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();

        
        // Kept once so the end width can be halved and restored each frame without drifting.
        EmitLaserWidth = Laser.startWidth;

        LaserMuzzleEffect.transform.position = Laser.transform.position;
        LaserHitEffect.transform.position = Laser.transform.position;


        Laser.gameObject.SetActive(false);

    }

    //Fires the laser
    public void FireLaser(Vector3 AimPoint)
    {
        //Check if gameobject is active
        if (Laser.gameObject.activeInHierarchy == false)
        {
            //Check if enabled
            if (Laser.enabled == false)
            {
                Laser.enabled = true;
            }



            // Only reached while the beam is hidden, so later frames just move its end points.
            Laser.gameObject.SetActive(true);



        }
        Laser.SetPosition(0, this.transform.position);
        Laser.SetPosition(1, AimPoint);

        LaserHitEffect.transform.position = AimPoint;
    }
    // Update is called once per frame
    void Update()
    {

        //Rotate Turret towards player
        Quaternion QuatToRotateTo = Quaternion.LookRotation(Player.transform.position - this.transform.position);
        // RotSpeed is degrees per second: with RotSpeed 2 the turret turns at most 2 degrees each
        // second toward the player.
        this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, QuatToRotateTo, Time.deltaTime * RotSpeed);

        RaycastHit ForwardHit;
        if (Physics.SphereCast(this.transform.position, SphereCastRadius, this.transform.forward, out ForwardHit, 20000f))
        {
            if (ForwardHit.transform == Player.transform)
            {
                // Applied every frame the player stays in the cast, so damage builds up per frame.
                PlayerHealthControl.TakeLaserDamage(LaserDamage);
                Laser.endWidth = EmitLaserWidth / 2;
            }
            else
            {
                Laser.endWidth = EmitLaserWidth;
            }
            FireAtPoint = ForwardHit.point;
        }
        else
        {
            FireAtPoint = Vector3.zero;
            Laser.endWidth = EmitLaserWidth;


        }
        Vector3 ForwardPoint = this.transform.position + (this.transform.forward * 20000f);

        // A zero FireAtPoint stands for no hit, so the beam runs to the point 20000 units ahead.
        if (FireAtPoint == Vector3.zero)
        {
            FireLaser(ForwardPoint);
        }
        else
        {
            FireLaser(FireAtPoint);
        }
    }
}
