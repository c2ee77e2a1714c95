/*
 * Runs one hackable beacon. Each frame it measures the player's distance and facing, beeps on a
 * timer and fills two hack sliders while the player stays close and aims at it. A finished hack
 * can explode the beacon and can ask the level's DataThievesMissionController to spawn a guard
 * batch. That batch is copied into BeaconsEnemies and watched until every member is inactive, and
 * then BeaconFinished runs a Fungus block and removes the indicators. Entering the trigger while
 * ApproachSpawn is set spawns a first batch early and blocks hacking until that batch is gone.
 * OnEnable looks up shared scene objects by tag and resets the progress flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using UnityStandardAssets.ImageEffects;

public class PatrolBeaconController : MonoBehaviour {

    private GameObject ShipExplosion;
    private PooledExplosionController PooledExplosionControl;
    private ParticleSystem ShipExplosionPS;
    private AudioSource ShipExplosionAS;
    public string FungusBlockToCall;
    private Flowchart ThisLevelFlowChart;
    public AudioClip BeepSound;
    private AudioSource AS;
    /// <summary>
    /// Seconds between beeps: PlayTimer adds up frame time and goes back to zero on each beep, so
    /// the default of 1 beeps once a second.
    /// </summary>
    public float MaxPlayTimer = 1;
    private float PlayTimer;
    private GameObject Player;
    private PlayerHealth PlayerHealthControl;
    public float PlayerDistance;
    /// <summary>
    /// Degrees between the player's forward axis and the direction from the player to the beacon;
    /// the hack only fills while this is under 60.
    /// </summary>
    public float PlayerAngle;
    public LineRenderer HackBeam;

    public Sprite CanHackImg;
    public Sprite CannotHackImg;

    /// <summary>
    /// Set once a hack completes, whether or not a batch was spawned, and it stops any further
    /// hacking.
    /// </summary>
    public bool EnemiesSpawned;
    /// <summary>
    /// Becomes true only once BeaconsEnemies holds exactly NumEnemiesToSpawn entries; until then
    /// the list is copied again every frame.
    /// </summary>
    public bool CollectedSpawnedEnemies;
    private DataThievesMissionController DataThievesMissionControl;
    public bool BeaconCleared;
    public GameObject BeaconEnemyWayPoints;
    /// <summary>
    /// Size of the batch spawned when the hack completes; OnTriggerEnter overwrites it after the
    /// approach batch with 0 or NumHackedEnemiesToSpawn.
    /// </summary>
    public int NumEnemiesToSpawn = 3;
    public List<GameObject> BeaconsEnemies = new List<GameObject>();

    [Space(20)]
    [Header("UI References")]
    [Space(10)]
    public Slider HackSlider;
    public Slider CockPitHackSlider;
    public Text HackSliderText;
    public Text CockPitHackSliderText;
    public AudioSource HackSliderAS;

    [Space(10)]
    public bool WillSpawnEnemy = true;
    public bool ApproachSpawn;
    /// <summary>
    /// True while the approach batch is alive; it blocks hacking and switches the indicator to
    /// CannotHackImg.
    /// </summary>
    private bool ApproachEnemiesSpawned;
    public bool WillSpawnEnemiesAfterHack;
    public int NumHackedEnemiesToSpawn;

    public bool WillExplode;
    public float ShipExplosionScaler = 10;
    private OnScreenIndicator OnScreenIndicatorControl;
    private AddOffScreenIndicator OffScreenIndicatorControl;
    private GameObject HackHitEffect;

    private void OnEnable()
    {
        // Cached references are only looked up when missing, so re-enabling reuses them; an object
        // tagged ShipExplosionEffect must exist or the component lookups throw.
        if (ShipExplosion == null)
        {
            ShipExplosion = GameObject.FindGameObjectWithTag("ShipExplosionEffect");
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();
        }

        PooledExplosionControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledExplosionController>();

        if (ThisLevelFlowChart == null)
        {
            ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
        }

        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        }

        if (DataThievesMissionControl == null)
        {
            DataThievesMissionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<DataThievesMissionController>();
        }

        if (AS == null)
        {
            AS = GetComponentInChildren<AudioSource>();
        }

        if(OnScreenIndicatorControl == null)
        {
            OnScreenIndicatorControl = GetComponent<OnScreenIndicator>();
        }
        if(OffScreenIndicatorControl == null)
        {
            OffScreenIndicatorControl = GetComponent<AddOffScreenIndicator>();
        }

        // The beam belongs to the player and is fetched again on every enable.
        HackBeam = GameObject.FindGameObjectWithTag("PlayerHackPE").GetComponent<LineRenderer>();

        // Progress flags go back to their starting values on every enable, while cached references
        // are kept.
        ApproachEnemiesSpawned = false;
        BeaconCleared = false;
        BeaconEnemyWayPoints.SetActive(false);

        EnemiesSpawned = false;
        CollectedSpawnedEnemies = false;
    }
	
	// Update is called once per frame
	void Update () {
        PlayerDistance = Vector3.Distance(Player.transform.position, transform.position);

        Vector3 forward = transform.position - Player.transform.position;
        PlayerAngle = Vector3.Angle(forward, Player.transform.forward);

        // The timer stops growing once the beacon is cleared, and that is what silences the beeps.
        if (!BeaconCleared)
        {
            PlayTimer += Time.deltaTime;
        }

        if (PlayTimer >= MaxPlayTimer)
        {
            AS.PlayOneShot(BeepSound);
            PlayTimer = 0;
        }

        // The sprite is only assigned when it differs, so the image is not touched every frame.
        if(ApproachEnemiesSpawned)
        {
            if(OnScreenIndicatorControl.ThisIndicatorImage.sprite != CannotHackImg)
            {
                OnScreenIndicatorControl.ThisIndicatorImage.sprite = CannotHackImg;
            }
        }
        else if(OnScreenIndicatorControl.ThisIndicatorImage.sprite != CanHackImg)
        {
            OnScreenIndicatorControl.ThisIndicatorImage.sprite = CanHackImg;
        }

        if (EnemiesSpawned == false)
        {
            // Hacking needs the player within 100 units, alive, no approach batch alive and the
            // beacon within 60 degrees of where the player faces; for example, 80 units away at 45
            // degrees keeps filling, while the same distance at 70 degrees resets progress.
            if (PlayerDistance <= 100 && (EnemiesSpawned == false) && (ApproachEnemiesSpawned == false) && (PlayerHealthControl.isDead == false) && PlayerAngle < 60)
            {
                if (HackSlider.gameObject.activeInHierarchy == false)
                {
                    HackSlider.gameObject.SetActive(true);
                }

                if(CockPitHackSlider.gameObject.activeInHierarchy == false)
                {
                    CockPitHackSlider.gameObject.SetActive(true);
                }


                if (HackBeam.enabled == false)
                {
                    HackBeam.enabled = true;
                }

                // The beam is redrawn each frame from the player's emitter to the beacon.
                HackBeam.transform.LookAt(gameObject.transform.position);
                HackBeam.SetPosition(0, HackBeam.transform.position);
                HackBeam.SetPosition(1, gameObject.transform.position);

                // Each slider rises a quarter unit per second, so a maxValue of 1 needs four
                // seconds of unbroken hacking.
                HackSlider.value += Time.deltaTime/4;
                CockPitHackSlider.value += Time.deltaTime / 4;

                if (HackSliderAS.isPlaying == false)
                {
                    HackSliderAS.Play();
                }

                // Either slider reaching its max completes the hack: first the optional explosion,
                // then the optional spawn with wave triggers switched off so a triggered wave does
                // not join the guards, then the UI is reset.
                if (HackSlider.value >= HackSlider.maxValue || CockPitHackSlider.value >= CockPitHackSlider.maxValue)
                {
                    if(WillExplode)
                    {
                        Death();
                    }

                    if(WillSpawnEnemy)
                    {
                        DataThievesMissionControl.SpawnEnemies(NumEnemiesToSpawn, this.transform.position, true, false, null);
                        DataThievesMissionControl.ChangeEnemyWaveTriggersState(false);
                    }

                    // The beacon's collider is switched off once the hack is done.
                    GetComponent<Collider>().enabled = false;
                    HackBeam.enabled = false;
                    HackSlider.value = 0;
                    CockPitHackSlider.value = 0;
                    HackSlider.gameObject.SetActive(false);
                    CockPitHackSlider.gameObject.SetActive(false);
                    HackSliderAS.Stop();


                    // With no guard batch there is nothing to wait for, so the beacon finishes at
                    // once.
                    if(WillSpawnEnemy == false)
                    {
                        BeaconFinished();
                    }

                    EnemiesSpawned = true;
                }
            }
            else
            {
                // Leaving range, turning away or dying drops progress to zero instead of pausing
                // it.
                HackBeam.enabled = false;
                HackSlider.value = 0;
                CockPitHackSlider.value = 0;
                HackSlider.gameObject.SetActive(false);
                CockPitHackSlider.gameObject.SetActive(false);
                HackSliderAS.Stop();
            }
        }

        // Only hacks that spawned a batch collect it.
        if(EnemiesSpawned && CollectedSpawnedEnemies == false && WillSpawnEnemy)
        {
            SaveListOfCurrentSpawnedEnemies();

            if(BeaconsEnemies.Count == NumEnemiesToSpawn)
            {
                CollectedSpawnedEnemies = true;
            }
        }

        // Once every member of the approach batch is inactive, the list is emptied and hacking
        // unlocks again.
        if(ApproachEnemiesSpawned)
        {
            EnemiesActiveCheck();

            if (EnemiesActiveCheck() == false)
            {
                BeaconsEnemies.Clear();
                ApproachEnemiesSpawned = false;
            }
        }

        // After a guarded hack, the beacon finishes once every collected enemy is inactive;
        // BeaconCleared keeps this from running twice.
        if (EnemiesSpawned && CollectedSpawnedEnemies && BeaconCleared == false)
        {
            EnemiesActiveCheck();

            if (EnemiesActiveCheck() == false)
            {
                BeaconsEnemies.Clear();
                BeaconFinished();
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one listed enemy is active in the hierarchy; an empty list gives
    /// false.
    /// </summary>
    public bool EnemiesActiveCheck()
    {
        bool tempBool = false;
        foreach (GameObject go in BeaconsEnemies)
        {
            if (go.activeInHierarchy)
            {
                tempBool = true;
                break;
            }
        }
        return tempBool;
    }

    /// <summary>
    /// Steps run in this order: hide the waypoints, freeze the animators, run the Fungus block,
    /// turn wave triggers back on only if the mission allows them, then hide the indicators and
    /// destroy their components; the null checks skip indicators that are already gone.
    /// </summary>
    public void BeaconFinished()
    {
        BeaconEnemyWayPoints.SetActive(false);
        TurnOffBlinking();
        ThisLevelFlowChart.ExecuteBlock(FungusBlockToCall);

        if(DataThievesMissionControl.CanStartEnemyWaveSpawnEvents)
        {
            DataThievesMissionControl.ChangeEnemyWaveTriggersState(true);
        }

        BeaconCleared = true;

        if(OnScreenIndicatorControl != null)
        {
            OnScreenIndicatorControl.OnScreenIndicatorGameObject.SetActive(false);
            Destroy(OnScreenIndicatorControl);
        }
        if(OffScreenIndicatorControl != null)
        {
            OffScreenIndicatorControl.ThisOffScreenIndicator.SetActive(false);
            Destroy(OffScreenIndicatorControl);
        }
    }

    public void TurnOffBlinking()
    {
        // NoFlash is set on every child animator before it is disabled, so the animator stops
        // updating the object.
        Animator[] TheseAnimators = GetComponentsInChildren<Animator>();

        for (int i = 0; i < TheseAnimators.Length; i++)
        {
            TheseAnimators[i].SetBool("NoFlash", true);
            TheseAnimators[i].enabled = false;
        }
    }

    public void Death()
    {
        // A small pooled explosion is placed on the beacon and scaled by ShipExplosionScaler, then
        // the beacon is hidden by disabling its colliders and renderers; the GameObject stays
        // active, so Update keeps running.
        GameObject GO = PooledExplosionControl.GetPooledRandomSmallExplosionInstance(PooledExplosionControl.SmallShipExplosions);
        ExplosionsParticleSystemScaler PSS = GO.GetComponent<ExplosionsParticleSystemScaler>();
        ShipExplosionPS = GO.GetComponent<ParticleSystem>();
        ShipExplosionAS = GO.GetComponent<AudioSource>();

        GO.transform.position = transform.position;
        GO.SetActive(true);
        PSS.AdjustScale(ShipExplosionScaler);
        ShipExplosionPS.Play();
        ShipExplosionAS.Play();

        Collider[] thisColliders = this.GetComponentsInChildren<Collider>();
        MeshRenderer[] thisMeshRenderers = this.GetComponentsInChildren<MeshRenderer>();

        // Disable this Ship so it can no longer take damage.
        for (int ii = 0; ii < thisColliders.Length; ii++)
        {
            thisColliders[ii].enabled = false;
        }

        // Disable Each of this ship's parts so that it disappears.
        for (int jj = 0; jj < thisMeshRenderers.Length; jj++)
        {
            thisMeshRenderers[jj].enabled = false;
        }

        OnScreenIndicatorControl.OnScreenIndicatorGameObject.SetActive(false);
        Destroy(OnScreenIndicatorControl);

        OffScreenIndicatorControl.ThisOffScreenIndicator.SetActive(false);
        Destroy(OffScreenIndicatorControl);
    }

    public void SaveListOfCurrentSpawnedEnemies()
    {
        // Clearing first makes each call an exact copy of the mission controller's current list,
        // not a growing one.
        BeaconsEnemies.Clear();

        for(int i = 0; i < DataThievesMissionControl.CurrentSpawnedEnemies.Count; i++)
        {
            BeaconsEnemies.Add(DataThievesMissionControl.CurrentSpawnedEnemies[i]);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the first player contact counts, because ApproachSpawn is cleared and the sphere
        // collider is switched off below.
        if(other.gameObject.CompareTag("Player") && ApproachSpawn)
        {
            BeaconEnemyWayPoints.SetActive(true);

            // Wave triggers go off before the spawn so no triggered wave joins the approach batch.
            DataThievesMissionControl.ChangeEnemyWaveTriggersState(false);
            DataThievesMissionControl.SpawnEnemies(NumEnemiesToSpawn, transform.position, true, false, null);

            // The batch is copied right away so the approach check watches these instances.
            SaveListOfCurrentSpawnedEnemies();

            ApproachEnemiesSpawned = true;

            GetComponent<SphereCollider>().enabled = false;

            // From here NumEnemiesToSpawn sets the post-hack batch: for example, 3 on approach and
            // then NumHackedEnemiesToSpawn of 2 after the hack, or 0 when
            // WillSpawnEnemiesAfterHack is off.
            if (WillSpawnEnemiesAfterHack == false)
            {
                NumEnemiesToSpawn = 0;
            }
            else
            {
                NumEnemiesToSpawn = NumHackedEnemiesToSpawn;
            }

            ApproachSpawn = false;
        }
    }
}
