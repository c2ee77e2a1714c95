/*
 * Runs Devon's particle cannon through a repeating cycle of charging, initiating and firing, timed
 * in Update, and drives its status text, charge effects and beam. CanUseDeathRay starts charging.
 * After DeathRayChargeUpTime the cannon is DeathRayReady, after DeathRayInitiationTime it is
 * DeathRayOn, and after MaxDeathRayOnTime it returns to charging. While firing, a raycast from the
 * upper or lower emitter kills the player outright or marks a fracturable asteroid, which explodes
 * at the start of the next charge. ResetDeathRay clears every phase, and everything is hidden
 * while Devon's health controller reports death.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using Fungus;

public class DevonDeathRayController : MonoBehaviour {

    private Flowchart ThisLevelFlowChart;

    /// <summary>
    /// This is captured once in Start, so the choice between the upper and lower emitter compares
    /// against Devon's starting height.
    /// </summary>
    private Vector3 DevonPos;

    public Transform DeathRayInitialAbove;
    public ParticleSystem AboveChargeEffect;

    public Transform DeathRayInitialBelow;
    public ParticleSystem BelowChargeEffect;

    public ParticleSystem DeathRayHitPointEffect;

    private float DeathRayTimer;
    public float MaxDeathRayOnTime = 5;
    public bool DeathRayOn;

    //Set this to 60 Seconds
    public float DeathRayChargeUpTime = 60;
    private float DeathRayChargeTimer;
    public bool ChargeDeathRay;

    public float DeathRayInitiationTime = 5;
    private float DeathRayInitiationTimer;
    public bool DeathRayReady;

    private Vector3 PlayerPos;

    private GameObject Player;
    private PlayerHealth PlayerHealthControl;

    private EnemyHealthController EnemyHealth;

    public FractureAsteroid FracturedAsteroidControl;

    public LineRenderer DeathRayBeam;

    private float DeathRayBeamDistance;

    private Vector3[] DeathRayBeamPos = new Vector3[8];

    public Text DeathRayInfoTextBox;

    public bool DeathRayHit;
    public float ExplodeAsteroidForce = 10;
    private Vector3 DeathRayStartPoint;
    private Vector3 DeathRayHitPoint;

    public bool HideTextCalled;
    public string HideTextBlock;

	void Start ()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        EnemyHealth = GetComponent<EnemyHealthController>();
        DevonPos = transform.position;

        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

        DeathRayHitPointEffect.Stop();
        DeathRayHit = false;
        ChargeDeathRay = false;

        if (AboveChargeEffect.isPlaying)
        {
            AboveChargeEffect.Stop();
        }

        if (BelowChargeEffect.isPlaying)
        {
            BelowChargeEffect.Stop();
        }
        // Start ends with ResetDeathRay, so a CanUseDeathRay call that runs before this Start is
        // cleared.
        ResetDeathRay();
	}

    /// <summary>
    /// Point 0 of the line renderer is the emitter and point 1 is the hit point, and the hit effect
    /// follows point 1. Passing two zero vectors collapses the beam.
    /// </summary>
    public void ResizeDeathRayBeam(Vector3 StartPos, Vector3 HitPos)
    {
        DeathRayBeam.SetPosition(0, StartPos);
        DeathRayBeam.SetPosition(1, HitPos);
        DeathRayHitPointEffect.transform.position = HitPos;
    }

    public void ResetDeathRay()
    {
        DeathRayHitPointEffect.Stop();
        DeathRayHit = false;

        DeathRayChargeTimer = 0;
        DeathRayInitiationTimer = 0;
        DeathRayTimer = 0;
        DeathRayOn = false;
        DeathRayReady = false;
        ChargeDeathRay = false;

        if (AboveChargeEffect.isPlaying)
        {
            AboveChargeEffect.Stop();
        }

        if (BelowChargeEffect.isPlaying)
        {
            BelowChargeEffect.Stop();
        }

        if (DeathRayHitPointEffect.isPlaying)
        {
            DeathRayHitPointEffect.Stop();
        }
        
        // Dropping the reference here means a marked asteroid is not exploded after a reset,
        // whereas the charge phase explodes it first.
        if (FracturedAsteroidControl != null)
        {
            FracturedAsteroidControl = null;            
        }

        DeathRayBeam.gameObject.SetActive(false);
        ResizeDeathRayBeam(Vector3.zero, Vector3.zero);

        DeathRayInfoTextBox.text = string.Empty;
    }

    /// <summary>
    /// Lowers the charge time only when it is above 30, with a floor of 30. For example, 60 minus
    /// 20 gives 40, 45 minus 20 gives 25 and is raised to 30, and 30 or less is left unchanged.
    /// </summary>
    public void ShortenRayChargeTime(int TimeToMinus)
    {
        if (DeathRayChargeUpTime > 30)
        {
            DeathRayChargeUpTime -= TimeToMinus;

            if (DeathRayChargeUpTime < 30)
            {
                DeathRayChargeUpTime = 30;
            }

        }
    }

    /// <summary>
    /// Sets the charge time directly, with no floor.
    /// </summary>
    public void SetMinRayChargeTime(int MinTime)
    {
        DeathRayChargeUpTime = MinTime;
    }

    private void Update ()
    {
        // Both emitters track the player every frame, so whichever one fires aims along the
        // current line to the player.
        DeathRayInitialBelow.LookAt(Player.transform);
        DeathRayInitialAbove.LookAt(Player.transform);

        
        if (EnemyHealth.isDead == false)
        {
            // Charging pauses, keeping its progress, while the player is dead.
            if (ChargeDeathRay == true && PlayerHealthControl.isDead == false)
            {
                DeathRayChargeTimer += Time.deltaTime;

                // On completion DeathRayReady becomes true in the same frame, so the initiation
                // block below also runs this frame. Clearing DeathRayHit lets the next firing
                // phase raycast again.
                if (DeathRayChargeTimer >= DeathRayChargeUpTime)
                {
                    ChargeDeathRay = false;
                    DeathRayChargeTimer = 0;
                    DeathRayReady = true;
                    DeathRayHit = false;
                }


                if (AboveChargeEffect.isPlaying)
                {
                    AboveChargeEffect.Stop();
                }

                if (BelowChargeEffect.isPlaying)
                {
                    BelowChargeEffect.Stop();
                }

                if (DeathRayHitPointEffect.isPlaying)
                {
                    DeathRayHitPointEffect.Stop();
                }
                
                // A marked asteroid explodes on the first charging frame after firing, and its
                // reference is then cleared so this happens once.
                if (FracturedAsteroidControl != null)
                {
                    FracturedAsteroidControl.ExplodeAsteroid(ExplodeAsteroidForce);
                    FracturedAsteroidControl = null;
                }

                DeathRayBeam.gameObject.SetActive(false);
                ResizeDeathRayBeam(Vector3.zero, Vector3.zero);

                // Shows charge progress as a percentage. For example, 15 s into a 60 s charge
                // shows 25%. The "##" format prints no digits for a value that rounds to 0.
                DeathRayInfoTextBox.text = "PARTICLE CANNON CHARGING " + ((DeathRayChargeTimer / DeathRayChargeUpTime) * 100).ToString("##") + "%";

                if (DeathRayInfoTextBox.color != Color.red)
                {
                    DeathRayInfoTextBox.color = Color.red;
                }
            }

            if (DeathRayReady == true)
            {
                DeathRayInitiationTimer += Time.deltaTime;

                if (DeathRayInitiationTimer >= DeathRayInitiationTime)
                {
                    DeathRayInitiationTimer = 0;
                    DeathRayOn = true;
                    DeathRayReady = false;
                }

                if (AboveChargeEffect.isPlaying == false)
                {
                    AboveChargeEffect.Play();
                }

                if (BelowChargeEffect.isPlaying == false)
                {
                    BelowChargeEffect.Play();
                }


                DeathRayInfoTextBox.text = "PARTICLE CANNON INITIALING";

                // The flowchart block runs once per initiation phase, and the flag is cleared when
                // firing begins.
                if (HideTextCalled == false)
                {
                    ThisLevelFlowChart.ExecuteBlock(HideTextBlock);
                    HideTextCalled = true;
                }

                

                // PingPong(5t, 1) sweeps from 0 to 1 and back every 0.4 s, which blinks the text
                // between red and transparent. The firing phase uses 10t, a 0.2 s cycle.
                DeathRayInfoTextBox.color = Color.Lerp(Color.red, Color.clear, Mathf.PingPong(5 * Time.time, 1));
            }

            if (DeathRayOn == true)
            {
                if (HideTextCalled == true)
                {
                    HideTextCalled = false;
                }

                DeathRayTimer += Time.deltaTime;

                if (DeathRayBeam.gameObject.activeInHierarchy == false)
                {
                    DeathRayBeam.gameObject.SetActive(true);
                }

                // After MaxDeathRayOnTime of firing (5 s by default), the cycle returns to
                // charging. This frame still raycasts and draws below.
                if (DeathRayTimer >= MaxDeathRayOnTime)
                {
                    ChargeDeathRay = true;
                    DeathRayTimer = 0;
                    DeathRayOn = false;
                }

                DeathRayInfoTextBox.text = "PARTICLE CANNON FIRED";

                DeathRayInfoTextBox.color = Color.Lerp(Color.red, Color.clear, Mathf.PingPong(10 * Time.time, 1));

                PlayerPos = Player.transform.position;



                // Once a raycast hits, DeathRayHit stays true until the next charge completes or a
                // reset. Only the first hit of a firing phase is applied and the beam stays fixed
                // there, while misses retry every frame.
                if (DeathRayHit == false)
                {
                    // Fires from the upper emitter if the player is at or above DevonPos.y,
                    // otherwise from the lower one.
                    if (PlayerPos.y >= DevonPos.y)
                    {
                        RaycastHit hit;
                        DeathRayStartPoint = DeathRayInitialAbove.position;

                        // The ray has a range of 50000 units along the emitter's forward axis,
                        // which LookAt points at the player.
                        if (Physics.Raycast(DeathRayInitialAbove.position, DeathRayInitialAbove.forward, out hit, 50000))
                        {
                            // A player hit sets both health values to 0, sets isDead and calls
                            // PlayerDeath. The isDead check keeps this to one time.
                            if (hit.transform.CompareTag("Player") && PlayerHealthControl.isDead == false)
                            {
                                PlayerHealthControl.ShieldHealthValue = 0;
                                PlayerHealthControl.HullHealthValue = 0;
                                PlayerHealthControl.isDead = true;
                                PlayerHealthControl.PlayerDeath();
                            }

                            else if (hit.transform.parent != null && hit.transform.parent.CompareTag("Asteroid") && (hit.collider.transform.parent.GetComponent<FractureAsteroid>()))
                            {
                                // The collider's parent must be tagged Asteroid and carry
                                // FractureAsteroid. An unexploded asteroid gets BuildLight and
                                // stays referenced for the explosion at the next charge, while an
                                // already exploded one is released.
                                FracturedAsteroidControl = hit.collider.transform.parent.GetComponent<FractureAsteroid>();

                                if (FracturedAsteroidControl.Exploded == false)
                                {
                                    FracturedAsteroidControl.BuildLight = true;
                                }


                                if (FracturedAsteroidControl.Exploded == true)
                                {
                                    FracturedAsteroidControl = null;
                                }
                            }


                            DeathRayHitPointEffect.transform.position = hit.point;

                            if (DeathRayHitPointEffect.isPlaying == false)
                            {
                                DeathRayHitPointEffect.Play();
                            }

                            DeathRayHitPoint = hit.point;
                            DeathRayHit = true;
                        }
                        else
                        {
                            FracturedAsteroidControl = null;
                            // On a miss, the beam end is the emitter's forward direction times
                            // 10000, and DeathRayHit stays false so the next frame tries again.
                            DeathRayHitPoint = DeathRayInitialAbove.forward * 10000;
                        }                        
                    }

                    // The two height checks are exclusive, so exactly one emitter raycasts each
                    // frame.
                    if (PlayerPos.y < DevonPos.y)
                    {
                        RaycastHit hit;
                        DeathRayStartPoint = DeathRayInitialBelow.position;

                        if (Physics.Raycast(DeathRayInitialBelow.position, DeathRayInitialBelow.forward, out hit, 50000))
                        {
                            if (hit.transform.CompareTag("Player") && PlayerHealthControl.isDead == false)
                            {
                                PlayerHealthControl.ShieldHealthValue = 0;
                                PlayerHealthControl.HullHealthValue = 0;
                                PlayerHealthControl.isDead = true;
                                PlayerHealthControl.PlayerDeath();
                            }

                            else if (hit.transform.parent != null && hit.transform.parent.CompareTag("Asteroid") && (hit.collider.transform.parent.GetComponent<FractureAsteroid>()))
                            {
                                FracturedAsteroidControl = hit.collider.transform.parent.GetComponent<FractureAsteroid>();

                                if (FracturedAsteroidControl.Exploded == false)
                                {
                                    FracturedAsteroidControl.BuildLight = true;
                                }

                                if (FracturedAsteroidControl.Exploded == true)
                                {
                                    FracturedAsteroidControl = null;
                                }
                            }


                            DeathRayHitPointEffect.transform.position = hit.point;

                            if (DeathRayHitPointEffect.isPlaying == false)
                            {
                                DeathRayHitPointEffect.Play();
                            }

                            DeathRayHitPoint = hit.point;
                            DeathRayHit = true;
                        }
                        else
                        {
                            FracturedAsteroidControl = null;
                            DeathRayHitPoint = DeathRayInitialBelow.forward * 10000;
                        }                        
                    }

                    // The beam is redrawn only while no hit has landed.
                    ResizeDeathRayBeam(DeathRayStartPoint, DeathRayHitPoint);
                }

                
            }
        }

        else
        {
            // While Devon is dead, the text, effects and beam are cleared every frame and no timer
            // advances.
            if (DeathRayInfoTextBox.text != string.Empty)
            {
                DeathRayInfoTextBox.text = string.Empty;
            }

            if (DeathRayInfoTextBox.color != Color.clear)
            {
                DeathRayInfoTextBox.color = Color.clear;
            }


            if (AboveChargeEffect.isPlaying)
            {
                AboveChargeEffect.Stop();
            }

            if (BelowChargeEffect.isPlaying)
            {
                BelowChargeEffect.Stop();
            }

            if (DeathRayHitPointEffect.isPlaying)
            {
                DeathRayHitPointEffect.Stop();
            }


            if (DeathRayBeam.gameObject.activeInHierarchy == true)
            {
                DeathRayBeam.gameObject.SetActive(false);
            }
        }            
    }
    
    /// <summary>
    /// Starts the charging phase but leaves the other phase flags as they are.
    /// </summary>
    public void CanUseDeathRay()
    {
        ChargeDeathRay = true;
    }
}
