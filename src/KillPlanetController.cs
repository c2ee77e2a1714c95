/*
 * Drives one cannon sequence against a fracturable planet: charging, firing, a single planet
 * explosion, then shutdown. Start arms the charge phase, in which Update spins this object, raises
 * the looping base sound's pitch and counts ChargeUpTime up to TimeToFireLaser. Firing then
 * raycasts toward the planet each frame, parks the hit particles on the hit point, explodes the
 * planet on the first hit and disables whatever collider was hit. After TimeToTurnLaserOff seconds
 * of firing, StopLaserActivity silences every effect; StartThePlanetKillEvent can rearm charging,
 * but nothing here resets ExplodePlanet, so a second cycle never explodes the planet again.
 */
using UnityEngine;

public class KillPlanetController : MonoBehaviour
{
    public ParticleSystem LaserChargeUp;
    public ParticleSystem LaserBeam;
    public ParticleSystem[] LaserHits;

    public Transform RaycastStartPos;
    private RaycastHit hit;
    public FracturedObject FracturePlanet;

    public ParticleSystem HeatDistortion;

    public Light ExplosionLight;

    public bool StartLaserTimer;
    public bool FireLaser;
    public bool ExplodePlanet;

    /// <summary>
    /// Seconds spent charging so far; it is set back to zero on the frame the laser fires.
    /// </summary>
    public float ChargeUpTime;
    public float TimeToFireLaser = 300f;
    private ShipCamFollow CameraControl;
    public float LaserOnTime;
    public float TimeToTurnLaserOff = 10f;
    public float PlanetExplosionForce = 1000f;

    // Cannon audio components
    public AudioClip CannonInitialFire;
    public AudioSource CannonBaseAS;
    public AudioSource CannonLaserFire;

    public RaedenSecretsController LevelController;

	// Use this for initialization
	void Start ()
    {
        StartLaserTimer = true;
        ExplodePlanet = false;
        FireLaser = false;
	}

    // Update is called once per frame
    float t;
    public float RotateSpeed;
	void Update ()
    {
        // Charge up first for target, constant or until LaserChargeUp Hierarchy is false and LaserBeam hierarchy is true
        if (StartLaserTimer == true)
        {
            if (LaserChargeUp.isPlaying == false)
            {
                LaserChargeUp.Play();
                CannonBaseAS.Play();
                CannonBaseAS.loop = true;
            }

            // The step is not scaled by frame time and grows with charge progress: halfway through
            // the default 300 seconds it is 0.5 / 500 = 0.001 pitch per frame, and the pitch stops
            // at 3.
            CannonBaseAS.pitch = Mathf.MoveTowards(CannonBaseAS.pitch, 3f, (ChargeUpTime/TimeToFireLaser)/500f);
           
            // Both terms accumulate, so the spin keeps speeding up: after 10 seconds t is about
            // 0.08 and RotateSpeed about 2, giving roughly 2.08 degrees per frame. Neither value
            // is reset after firing.
            t += Time.deltaTime / 120f;
            RotateSpeed += Time.deltaTime / 5;
            transform.Rotate(0f, t+RotateSpeed, 0f);

            ChargeUpTime += Time.deltaTime;

            if ((ChargeUpTime) >= TimeToFireLaser)
            {
                LaserBeam.loop = true;
                LaserBeam.Play();

                CannonBaseAS.Stop();
                CannonBaseAS.loop = false;
                CannonBaseAS.PlayOneShot(CannonInitialFire, 1f);

                CannonLaserFire.Play();

                FireLaser = true;
                ChargeUpTime = 0f;
                StartLaserTimer = false;
            }
        }

        // While activated, Fire Laser
        if (FireLaser == true)
        {
            // Aims from the muzzle at the planet's pivot with an effectively unlimited range; once
            // the hit collider is disabled below, later rays pass through it.
            if (Physics.Raycast(RaycastStartPos.position, FracturePlanet.transform.position - RaycastStartPos.position, out hit, 100000000000000))
            {
                if (hit.collider)
                {
                    // Show laserhit
                    foreach (ParticleSystem hitpart in LaserHits)
                    {
                        hitpart.transform.position = hit.point;
                        if (hitpart.isPlaying == false)
                        {
                            hitpart.loop = true;
                            hitpart.Play();
                        }
                    }

                    // If planet is not destroyed, explode it after timer with hit on chargeuptime == maxchargeuptime
                    if (ExplodePlanet == false)
                    {
                        // Runs only on the first frame the ray hits anything while firing, because
                        // ExplodePlanet is set straight after.
                        FracturePlanet.Explode(FracturePlanet.transform.position, PlanetExplosionForce);

                        if(ExplosionLight.enabled == false)
                        {
                            ExplosionLight.enabled = true;
                        }

                        if(HeatDistortion.isPlaying == false)
                        {
                            HeatDistortion.Play();
                        }

                        ExplodePlanet = true;
                    }

                    // Turn off Collider on FracturedObject planet so it does not continue to be raycasted
                    hit.collider.enabled = false;
                }
            }

            // Increase LaserOnTime until max reached, then turn laser off, stop logic
            LaserOnTime += Time.deltaTime;
            // Firing time is counted even on frames where the ray hits nothing.
            if (LaserOnTime >= TimeToTurnLaserOff)
            {
                FireLaser = false;
                StopLaserActivity();
                LaserOnTime = 0f;
            }
        }
    }

    /// <summary>
    /// Rearms the charge phase; ChargeUpTime was already zeroed when the previous shot fired.
    /// </summary>
    public void StartThePlanetKillEvent()
    {
        StartLaserTimer = true;
    }

    // This stops the laser and associated particlaeffects
    public void StopLaserActivity()
    {
        LaserChargeUp.Stop();
        LaserBeam.Stop();
        CannonLaserFire.Stop();
        CannonBaseAS.Stop();

        foreach(ParticleSystem Hit in LaserHits)
        {
            if(Hit.isPlaying == true)
            {
                Hit.Stop();
            }
        }
    }
}
