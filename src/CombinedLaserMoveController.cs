/*
 * Moves this object back and forth between two anchors, and spins it in place as the
 * PlanetKillerShipLaserController on the same object counts toward firing. While FireLaser is
 * true, nothing here moves.
 */
using UnityEngine;
using TMPro;
using Rewired;


public class CombinedLaserMoveController : MonoBehaviour {

    private GameObject Player;


    public float RotationSpeed;

    private float InitialStrafeSpeed;
    public float StrafeSpeed;

    public Transform CombinedLaserShip;

    public Transform MoveLeftPos;
    public Transform MoveRightPos;

    public Vector3 Destination;

    private PlanetKillerShipLaserController LaserController;

    private void Start () {

        LaserController = GetComponent<PlanetKillerShipLaserController>();

        Player = GameObject.FindGameObjectWithTag("Player");

        Destination = MoveRightPos.position;
        InitialStrafeSpeed = StrafeSpeed;
    }

    private void FixedUpdate ()
    {

        if (LaserController.FireLaser == false)
        {
            // With FireLaserTime 10, the object strafes until FireLaserTimer passes 2. After that
            // it spins about its local z axis at RotationSpeed degrees per second.
            if (LaserController.FireLaserTimer > (LaserController.FireLaserTime / 5))
            {
                transform.Rotate(0, 0, RotationSpeed * Time.fixedDeltaTime);

                // A StrafeSpeed of 0 marks that the spin phase has begun, so LookAt toward the
                // player runs once per phase.
                if (StrafeSpeed != 0)
                {
                    StrafeSpeed = 0;

                    transform.LookAt(Player.transform);
                }

            }
            else
            {
                if (StrafeSpeed != InitialStrafeSpeed)
                {
                    StrafeSpeed = InitialStrafeSpeed;
                }

                if (transform.position != Destination)
                {
                    transform.position = Vector3.MoveTowards(transform.position, Destination, StrafeSpeed * Time.fixedDeltaTime);
                }

                // MoveTowards lands exactly on its target, so these equality checks flip
                // Destination on arrival. Destination stores the anchor's position as it was at
                // that moment.
                if (transform.position == MoveRightPos.position)
                {
                    Destination = MoveLeftPos.position;
                }

                if (transform.position == MoveLeftPos.position)
                {

                    Destination = MoveRightPos.position;
                }
            }
        }
    }
}
