/*
 * Tracks the player ship's shield and hull, lowers them on lasers, bombs and collisions, regrows
 * the shield after a delay and runs the death sequence once the hull empties. Start picks the
 * current ship's spark, fire and recharge-animator set and reads capacities from
 * GameData.GameManager. Update then eases the HUD and cockpit bars toward the live values, clamps
 * them, and drives damage effects, regen, shield boosts and the camera glitch. The damage methods
 * only lower ShieldHealthValue and HullHealthValue and restart the regen delay. Death is detected
 * in the next Update, which calls PlayerDeath once and sets isDead here and on ShipMovement and
 * PlayerWeaponController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PlayerHealth : MonoBehaviour {
    Rewired.Player PlayerInput;

    /// <summary>
    /// Awake sets this to false, so a value set in the inspector does not carry into play.
    /// </summary>
    public bool GodMode;

    //Animator Public Stuff

    public Animator UlexRechargeAnim;
    public Animator NoxRechargeAnim;
    public Animator HothamRechargeAnim;
    public Animator RaithRechargeAnim;
    public Animator AjaxRechargeAnim;
    public Animator FoxFireRechargeAnim;
    public Animator GladiusRechargeAnim;
    public Animator RevanentRechargeAnim;
    
    public GameObject ShipCockPit;

    //UI References
    [Space(20)]
    [Header("UI References")]
    [Space(10)]
    public Slider PlayerShieldHealthSlider;
    public Slider CockPitPlayerShieldHealthSlider;

    public Slider PlayerHullHealthSlider;
    Image ShieldImg;
    Image HullImg;
    public Slider CockPitPlayerHullHealthSlider;

    //Accessible stuff
    [Space(10)]
    public float ShieldHealthValue;
    public float HullHealthValue;

    public GameObject CollisionGrind;

    public List<ParticleSystem> UlexHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> UlexHullDamageFire = new List<ParticleSystem>();

    public List<ParticleSystem> NoxHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> NoxHullDamageFire = new List<ParticleSystem>();

     public List<ParticleSystem> HothamHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> HothamHullDamageFire = new List<ParticleSystem>();

    public List<ParticleSystem> RaithHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> RaithHullDamageFire = new List<ParticleSystem>();


    public List<ParticleSystem> AjaxHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> AjaxHullDamageFire = new List<ParticleSystem>();

    public List<ParticleSystem> FoxFireHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> FoxFireHullDamageFire = new List<ParticleSystem>();

    public List<ParticleSystem> GladiusHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> GladiusHullDamageFire = new List<ParticleSystem>();

    public List<ParticleSystem> RevenantHullDamageSparks = new List<ParticleSystem>();
    public List<ParticleSystem> RevenantHullDamageFire = new List<ParticleSystem>();

    /// <summary>
    /// The active ship's spark and fire emitters, filled by SetupHealthScript from one pair of the
    /// per-ship lists above. Update needs at least one spark entry and three fire entries once the
    /// hull drops below half.
    /// </summary>
    private List<ParticleSystem> DamageSparks = new List<ParticleSystem>();
    private List<ParticleSystem> DamageFire = new List<ParticleSystem>();


    public float PlayerShieldHealthMax;
    public float PlayerHullHealthMax;
    public float ShieldRegenPerSec = 4.0f;

    /// <summary>
    /// Seconds counted since the last hit while regen is paused. Every damage path resets it to 0,
    /// and regen resumes once it reaches ShieldRegenStart.
    /// </summary>
    public float ShieldRegenStartTimer;
    public float ShieldRegenStart;
    public bool CanRegenShields = true;

    /// <summary>
    /// One-shot request: the next Update adds ShieldBoostAmount (half the shield max, set in Start)
    /// and clears the flag.
    /// </summary>
    public bool BoostShields;
    public float ShieldBoostAmount;
    public bool isDead;

    /// <summary>
    /// Points at the current ship's recharge animator. It stays null if CurrentShip is not 0
    /// through 7, yet Start and Update call it without a check.
    /// </summary>
    Animator ShieldRechargingAnim;

    List<ParticleSystem> ShipExplosionPS = new List<ParticleSystem>();
    public GameObject[] ShipExplosions;
    

    public List<MeshRenderer> PlayerMeshes = new List<MeshRenderer>();

    ShipMovement PlayerControl;
    PlayerWeaponController PlayerWeaponControl;
    InventoryController PlayerInventoryControl;
    Fungus.Flowchart ThisLevelFlowchart;

    Vector3 ContactHitPoint;

    public AudioClip[] PlayerGetHit;
    public AudioClip[] PlayerCollideWithObject;
    AudioSource PlayerAudioSource;
    public AudioSource CollisionAudioSource;

    public float GlitchOnTimer;
    public bool Glitch;
    GlitchCameraShader[] GlitchCameras;
    /// <summary>
    /// SparkTimer counts up each frame and fires a spark when it reaches SparkOnTimer, the
    /// interval.
    /// </summary>
    float SparkTimer;
    float SparkOnTimer;

    ShipCamFollow CameraFollow;
    
    /// <summary>
    /// Appends the chosen ship's emitters to DamageSparks and DamageFire, so a second call lists
    /// each emitter twice. The order within each per-ship fire list matters because Update uses
    /// fire entries 0, 1 and 2 as the half, 35% and 25% hull stages.
    /// </summary>
    public void SetupHealthScript()
    {
        // Ship index 0 through 7 selects one block below. Any other value leaves both lists empty
        // and ShieldRechargingAnim unset.
        int CurrentShip = GameData.GameManager.CurrentShip;

        if(CurrentShip == 0)
        {
            //Ulex
            foreach (ParticleSystem PhysPS in UlexHullDamageSparks)
            {
                DamageSparks.Add(PhysPS);
            }

            foreach (ParticleSystem PhysPS in UlexHullDamageFire)
            {
                DamageFire.Add(PhysPS);
            }

            ShieldRechargingAnim = UlexRechargeAnim;
        }

        if (CurrentShip == 1)
        {
            //Nox
            foreach (ParticleSystem PhysPs in NoxHullDamageSparks)
            {
                DamageSparks.Add(PhysPs);
            }

            foreach (ParticleSystem PhysPs in NoxHullDamageFire)
            {
                DamageFire.Add(PhysPs);
            }

            ShieldRechargingAnim = NoxRechargeAnim;
        }

        if (CurrentShip == 2)
        {
            //Hotham
            foreach (ParticleSystem PhysPS in HothamHullDamageSparks)
            {
                DamageSparks.Add(PhysPS);
            }

            foreach (ParticleSystem PhysPS in HothamHullDamageFire)
            {
                DamageFire.Add(PhysPS);
            }

            ShieldRechargingAnim = HothamRechargeAnim;
        }

        if (CurrentShip == 3)
        {
            //raith
            foreach (ParticleSystem PhysPs in RaithHullDamageSparks)
            {
                DamageSparks.Add(PhysPs);
            }

            foreach (ParticleSystem PhysPs in RaithHullDamageFire)
            {
                DamageFire.Add(PhysPs);
            }

            ShieldRechargingAnim = RaithRechargeAnim;
        }

        if (CurrentShip == 4)
        {
            //Ajax
            foreach (ParticleSystem PhysPS in AjaxHullDamageSparks)
            {
                DamageSparks.Add(PhysPS);
            }

            foreach (ParticleSystem PhysPS in AjaxHullDamageFire)
            {
                DamageFire.Add(PhysPS);
            }

            ShieldRechargingAnim = AjaxRechargeAnim;
        }

        if (CurrentShip == 5)
        {
            //FoxFire
            foreach (ParticleSystem PhysPS in FoxFireHullDamageSparks)
            {
                DamageSparks.Add(PhysPS);
            }

            foreach (ParticleSystem PhysPS in FoxFireHullDamageFire)
            {
                DamageFire.Add(PhysPS);
            }

            ShieldRechargingAnim = FoxFireRechargeAnim;
        }

        if (CurrentShip == 6)
        {
            //Gladius
            foreach (ParticleSystem PhysPS in GladiusHullDamageSparks)
            {
                DamageSparks.Add(PhysPS);
            }

            foreach (ParticleSystem PhysPS in GladiusHullDamageFire)
            {
                DamageFire.Add(PhysPS);
            }
            ShieldRechargingAnim = GladiusRechargeAnim;
        }

        if (CurrentShip == 7)
        {
            //Revenant
            foreach (ParticleSystem PhysPS in RevenantHullDamageSparks)
            {
                DamageSparks.Add(PhysPS);
            }

            foreach (ParticleSystem PhysPS in RevenantHullDamageFire)
            {
                DamageFire.Add(PhysPS);
            }
            ShieldRechargingAnim = RevanentRechargeAnim;
        }

    }

    /// <summary>
    /// Adds every MeshRenderer under the ship body, children included, to PlayerMeshes and
    /// re-enables those on active objects, so PlayerDeath can hide them later. Entries already in
    /// the list stay, and a repeat call adds duplicates. The whole step is skipped when ShipBody is
    /// null or destroyed.
    /// </summary>
    public void CollectShipMeshes()
    {
        if (PlayerControl.ShipBody)
        {
            foreach (MeshRenderer smr in PlayerControl.ShipBody.gameObject.GetComponentsInChildren<MeshRenderer>())
            {
                PlayerMeshes.Add(smr);
            }

            for (int i = 0; i < PlayerMeshes.Count; i++)
            {
                if (PlayerMeshes[i].gameObject.activeInHierarchy)
                {
                    if (PlayerMeshes[i].enabled == false)
                    {
                        PlayerMeshes[i].enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Caches sibling components. ShipMovement must be on the same GameObject because its PlayerID
    /// picks the Rewired player. A GameObject tagged FlowChart carrying a Fungus Flowchart must
    /// also exist in the scene.
    /// </summary>
    private void Awake()
    {
        PlayerControl = GetComponent<ShipMovement>();
        PlayerWeaponControl = GetComponent<PlayerWeaponController>();
        PlayerInventoryControl = GetComponent<InventoryController>();

        PlayerInput = ReInput.players.GetPlayer(PlayerControl.PlayerID);

        ThisLevelFlowchart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();

        GodMode = false;
    }


    // Use this for initialization
    void Start () {
        
        // Runs first because ShieldRechargingAnim, used a few lines down, is only set here.
        SetupHealthScript();
        PlayerAudioSource = GameObject.FindGameObjectWithTag("PlayerAudioSource").GetComponent<AudioSource>();
        // The fill images must be found before UpdateHealthCapacities, which writes their
        // fillAmount.
        ShieldImg = GameObject.FindGameObjectWithTag("ShieldImg").GetComponent<Image>();
        HullImg = GameObject.FindGameObjectWithTag("HullImg").GetComponent<Image>();        

        isDead = false;
        GlitchCameras = FindObjectsOfType<GlitchCameraShader>();

        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();

        // Clears the death flags on movement and weapons that Update sets when the hull empties.
        PlayerControl.isDead = false;
        PlayerWeaponControl.isDead = false;
        // Fills both pools to capacity. ShieldBoostAmount below depends on the max set here, e.g.
        // a 100 max gives a 50 boost.
        UpdateHealthCapacities();

        if(!ShieldRechargingAnim.enabled)
        {
            ShieldRechargingAnim.enabled = true;
        }

        // The recharge indicator starts off because the shield has just been filled.
        ShieldRechargingAnim.SetTrigger("RechargeOff");

        ShieldRegenStartTimer = 0;
        CanRegenShields = true;
        BoostShields = false;

        ShieldBoostAmount = PlayerShieldHealthMax / 2;

        // Hides the explosion objects so they appear only when PlayerDeath activates them.
        for (int i = 0; i < ShipExplosions.Length; i++)
        {
            if (ShipExplosions[i].activeInHierarchy)
            {
                ShipExplosions[i].SetActive(false);
            }
        }

        // Initial spark interval, which Update replaces from the hull fraction before it is ever
        // compared.
        SparkOnTimer = UnityEngine.Random.Range(0.5f, 1.5f);
        
	}
	
	// Update is called once per frame
	void Update () {

        // Bars glide at 75 units per second rather than snapping, e.g. the hull slider going from
        // 100 to 40 takes 0.8 s. The fill images use the same rate on a 0–1 scale, so at 60 fps
        // one step (1.25) covers the whole range and they settle within a frame.
        if (PlayerShieldHealthSlider.value != ShieldHealthValue)
        {
            PlayerShieldHealthSlider.value = Mathf.MoveTowards(PlayerShieldHealthSlider.value, ShieldHealthValue, 75f * Time.deltaTime);
        }
        
        if(ShieldImg.fillAmount != (ShieldHealthValue / PlayerShieldHealthMax))
        {
            ShieldImg.fillAmount = Mathf.MoveTowards(ShieldImg.fillAmount, ShieldHealthValue / PlayerShieldHealthMax, 75f * Time.deltaTime);
        }
         
        if (CockPitPlayerShieldHealthSlider.value != ShieldHealthValue)
        {
            CockPitPlayerShieldHealthSlider.value = Mathf.MoveTowards(CockPitPlayerShieldHealthSlider.value, ShieldHealthValue, 75f * Time.deltaTime);
        }

        if (PlayerHullHealthSlider.value != HullHealthValue)
        {
            PlayerHullHealthSlider.value = Mathf.MoveTowards(PlayerHullHealthSlider.value, HullHealthValue, 75f * Time.deltaTime);
        }

        if(HullImg.fillAmount != (HullHealthValue / PlayerHullHealthMax))
        {
            HullImg.fillAmount = Mathf.MoveTowards(HullImg.fillAmount, HullHealthValue / PlayerHullHealthMax, 75f * Time.deltaTime);
        }

        if (CockPitPlayerHullHealthSlider.value != HullHealthValue)
        {
            CockPitPlayerHullHealthSlider.value = Mathf.MoveTowards(CockPitPlayerHullHealthSlider.value, HullHealthValue, 75f * Time.deltaTime);
        }


        // Clamps run after the bars move. An overshoot, such as from a shield boost, is therefore
        // shown for one frame before being pulled back to the max.
        if (ShieldHealthValue >= PlayerShieldHealthMax)
        {
            ShieldHealthValue = PlayerShieldHealthMax;
        }

        if (ShieldHealthValue <= 0)
        {
            ShieldHealthValue = 0;
        }

        if (HullHealthValue >= PlayerHullHealthMax)
        {
            HullHealthValue = PlayerHullHealthMax;
        }

        // isDead makes this run once. The hull is pinned to 0 and PlayerDeath runs before the
        // flags are set.
        if (HullHealthValue <= 0 && !isDead)
        {
            HullHealthValue = 0;
            PlayerDeath();
            PlayerControl.isDead = true;
            PlayerWeaponControl.isDead = true;
            isDead = true;
        }

        //Hull Damage States
        if (HullHealthValue < PlayerHullHealthMax * 0.5f && !isDead)
        {
            //Toggle sparks based on healthmax
            SparkOnTimer = (HullHealthValue / PlayerHullHealthMax) * 2;
            SparkTimer += Time.deltaTime;
            if (SparkTimer >= SparkOnTimer)
            {
                int a = UnityEngine.Random.Range(0, DamageSparks.Count);

                DamageSparks[a].Play();
                SparkTimer = 0;
            }

            // Fires stack by stage: entry 0 below half hull, entry 1 at 35% or less, entry 2 at
            // 25% or less. Nothing here stops them if the hull rises again; only PlayerDeath does.
            if (HullHealthValue <= PlayerHullHealthMax * 0.5f)
            {
                if (!DamageFire[0].isPlaying)
                {
                    DamageFire[0].Play();
                }
            }

            if (HullHealthValue <= PlayerHullHealthMax * 0.35f)
            {
                if (!DamageFire[1].isPlaying)
                {
                    DamageFire[1].Play();
                }
            }

            if (HullHealthValue <= PlayerHullHealthMax * 0.25f)
            {
                if (!DamageFire[2].isPlaying)
                {
                    DamageFire[2].Play();
                }
            }
        }
        if (!isDead) {
            // Regen moves the shield toward max at ShieldRegenPerSec, e.g. 4 per second refills 20
            // missing points in 5 s. Reaching max turns the indicator off and drops back into the
            // waiting branch.
            if (CanRegenShields)
            {
                if (ShieldHealthValue < PlayerShieldHealthMax)
                {
                    ShieldHealthValue = Mathf.MoveTowards(ShieldHealthValue, PlayerShieldHealthMax, Time.deltaTime * ShieldRegenPerSec);
                    ShieldRechargingAnim.SetTrigger("Recharge");
                }
                if (ShieldHealthValue >= PlayerShieldHealthMax)
                {
                    ShieldRechargingAnim.SetTrigger("RechargeOff");
                    CanRegenShields = false;
                }
            }
            else
            {
                // Waiting branch: counts up to ShieldRegenStart seconds after the last hit (each
                // damage path zeroes the timer), then re-enables regen. The timer is not reset
                // when the shield fills. So after a full refill, regen is re-enabled on the next
                // frame and switched off again the frame after, while the shield stays full.
                if (ShieldRegenStartTimer < ShieldRegenStart)
                {
                    ShieldRegenStartTimer += Time.deltaTime;
                }

                if (ShieldRegenStartTimer >= ShieldRegenStart)
                {
                    CanRegenShields = true;
                }
                ShieldRechargingAnim.SetTrigger("RechargeOff");
            }

            // The boost can push the shield past its max; the clamp near the top of the next
            // Update pulls it back.
            if (BoostShields)
            {
                ShieldRechargingAnim.SetTrigger("Recharge");
                ShieldHealthValue += ShieldBoostAmount;
                BoostShields = false;
            }

            // Turns on every GlitchCameraShader found in Start for TurnGlitchOff seconds, then
            // turns them off and clears the flag. None of this runs once the player is dead.
            if (Glitch)
            {
                for (int i = 0; i < GlitchCameras.Length; i++)
                {
                    if (!GlitchCameras[i].enabled)
                    {
                        GlitchCameras[i].enabled = true;
                    }
                }

                GlitchOnTimer += Time.deltaTime;
                if (GlitchOnTimer >= TurnGlitchOff)
                {
                    for (int i = 0; i < GlitchCameras.Length; i++)
                    {
                        if (GlitchCameras[i].enabled)
                        {
                            GlitchCameras[i].enabled = false;
                        }
                    }
                    GlitchOnTimer = 0;
                    Glitch = false;
                }
            }
        }
    }

    /// <summary>
    /// Called once from Update when the hull empties. It shows every explosion object, stops all
    /// damage effects, and hides the meshes collected by CollectShipMeshes and the cockpit. It then
    /// shuts off the lasers and the recharge animator, ends any running flowchart blocks and starts
    /// the PlayerDead block.
    /// </summary>
    public void PlayerDeath()
    {
        foreach(GameObject E in ShipExplosions)
        {
            E.SetActive(true);
        }

        foreach(ParticleSystem PS in DamageFire)
        {
            PS.Stop();
        }

        foreach(ParticleSystem PS in DamageSparks)
        {
            PS.Stop();
        }

        for (int i = 0; i < PlayerMeshes.Count; i++)
        {
            if (PlayerMeshes[i].gameObject.activeInHierarchy)
            {
                if (PlayerMeshes[i].enabled)
                {
                    PlayerMeshes[i].enabled = false;
                }
            }
        }

        ShipCockPit.SetActive(false);
        PlayerWeaponControl.TurnOffLasers();
        if (ShieldRechargingAnim.enabled)
        {
            ShieldRechargingAnim.SetTrigger("RechargeOff");
            ShieldRechargingAnim.enabled = false;
        }

        ThisLevelFlowchart.StopAllBlocks();
        ThisLevelFlowchart.ExecuteBlock("PlayerDead");
    }

    /// <summary>
    /// Capacity = base × (1 + modifier), e.g. base 100 with modifier 0.25 gives 125. Both pools are
    /// refilled to the new max and the main sliders snap to full. The cockpit sliders only get the
    /// new range and ease up through Update.
    /// </summary>
    public void UpdateHealthCapacities()
    {
        PlayerShieldHealthMax = GameData.GameManager.ShipShieldCapacity + (GameData.GameManager.ShipShieldCapacity * GameData.GameManager.ShieldCapModIncrease);
        PlayerShieldHealthSlider.maxValue = PlayerShieldHealthMax;
        ShieldImg.fillAmount = 1;
        CockPitPlayerShieldHealthSlider.maxValue = PlayerShieldHealthMax;
        ShieldHealthValue = PlayerShieldHealthMax;
        PlayerShieldHealthSlider.value = PlayerShieldHealthSlider.maxValue;

        PlayerHullHealthMax = GameData.GameManager.ShipHullCapacity + (GameData.GameManager.ShipHullCapacity * GameData.GameManager.HullCapModIncrease);
        PlayerHullHealthSlider.maxValue = PlayerHullHealthMax;
        HullImg.fillAmount = 1;
        CockPitPlayerHullHealthSlider.maxValue = PlayerHullHealthMax;
        HullHealthValue = PlayerHullHealthMax;
        PlayerHullHealthSlider.value = PlayerHullHealthSlider.maxValue;

        // Overrides the inspector default for ShieldRegenPerSec with the value from GameData.
        ShieldRegenPerSec = GameData.GameManager.ShieldRecharge;
    }

    /// <summary>
    /// Damage is multiplied by Time.deltaTime, so DamageValue is a rate per second of contact
    /// rather than per call. Inside the trigger callbacks deltaTime is the fixed timestep, so a
    /// value of 3 costs about 3 points per second.
    /// </summary>
    public void TakeLaserDamage(float DamageValue)
    {
        if (ShieldHealthValue > 0)
        {
            ShieldHealthValue -= DamageValue * Time.deltaTime;
        }

        // Checked after the shield subtraction, so the call that takes the shield to zero or below
        // also hits the hull with the same amount. The shield may sit slightly negative until
        // Update clamps it.
        if(ShieldHealthValue <= 0 && HullHealthValue > 0)
        {
            HullHealthValue -= DamageValue * Time.deltaTime;
        }

        CanRegenShields = false;
        ShieldRegenStartTimer = 0;

        // Integer Random.Range excludes 100 and returns 0–99, so the ≤ 5 test sets Glitch on about
        // 6 of every 100 calls.
        float RandVal = UnityEngine.Random.Range(0, 100);

        if(RandVal <= 5)
        {
            Glitch = true;
        }
    }

    /// <summary>
    /// Bombs apply the full amount at once, shield first, with any overflow carried to the hull.
    /// Shield 20 and damage 50 leaves the shield at 0 and takes 30 off the hull. With the shield
    /// already empty, the hull takes all of it and bottoms out at 0. Death itself is left to the
    /// next Update.
    /// </summary>
    public void TakeBombDamage(float DamageValue)
    {
        if (ShieldHealthValue > DamageValue)
        {
            ShieldHealthValue -= DamageValue;

            CanRegenShields = false;
            ShieldRegenStartTimer = 0;
            return;
        }

        if (ShieldHealthValue <= DamageValue && ShieldHealthValue > 0)
        {
            float TempDamageValue = DamageValue - ShieldHealthValue;

            ShieldHealthValue = 0;
            HullHealthValue -= TempDamageValue;

            if (HullHealthValue <= 0)
            {
                HullHealthValue = 0;
            }

            CanRegenShields = false;
            ShieldRegenStartTimer = 0;
            return;
        }

        if (HullHealthValue > DamageValue)
        {
            HullHealthValue -= DamageValue;

            if (HullHealthValue <= 0)
            {
                HullHealthValue = 0;
            }

            CanRegenShields = false;
            ShieldRegenStartTimer = 0;
            return;
        }

        if (HullHealthValue <= DamageValue)
        {
            HullHealthValue = 0;

            CanRegenShields = false;
            ShieldRegenStartTimer = 0;
            return;
        }
        Glitch = true;

        if (GodMode)
        {
            HullHealthValue = PlayerHullHealthMax;
            ShieldHealthValue = PlayerShieldHealthMax;
        }

    }

    /// <summary>
    /// Collision damage is the relative speed divided by 10, e.g. a 50 units/s impact costs 5
    /// points. It is drawn from the shield and then the hull, as on the laser path. Objects tagged
    /// PickUp and those on layers 12, 14 and 16 are excluded from this branch.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag != "PickUp" && collision.gameObject.layer != 12 && collision.gameObject.layer != 16 && collision.gameObject.layer != 14)
        {
            if (ShieldHealthValue > 0)
            {
                ShieldHealthValue = ShieldHealthValue - (collision.relativeVelocity.magnitude / 10);
            }

            if (ShieldHealthValue <= 0 && HullHealthValue > 0)
            {
                HullHealthValue = HullHealthValue - (collision.relativeVelocity.magnitude / 10);
            }

            // Speed / 5 < 100 means impacts under 500 units/s play clip 0 and faster ones play
            // clip 1, so PlayerCollideWithObject needs at least two clips.
            if (collision.relativeVelocity.magnitude / 5 < 100)
            {
                CollisionAudioSource.PlayOneShot(PlayerCollideWithObject[0], 1.0f);
            }
            else
            {
                CollisionAudioSource.PlayOneShot(PlayerCollideWithObject[1], 1.0f);
            }

            CanRegenShields = false;
            ShieldRegenStartTimer = 0;
        }

        // Layer 14 uses a much gentler divisor of 150, e.g. 300 units/s costs 2 points, and plays
        // no sound. A PickUp-tagged object on layer 14 still lands here because this test ignores
        // the tag.
        if(collision.gameObject.layer == 14)
        {
            if (ShieldHealthValue > 0)
            {
                ShieldHealthValue = ShieldHealthValue - (collision.relativeVelocity.magnitude / 150);
            }

            if (ShieldHealthValue <= 0 && HullHealthValue > 0)
            {
                HullHealthValue = HullHealthValue - (collision.relativeVelocity.magnitude / 150);
            }

            CanRegenShields = false;
            ShieldRegenStartTimer = 0;
        }
        
    }

    /// <summary>
    /// The entry step and every following stay step each apply the laser rate, so damage begins on
    /// the physics step where contact starts.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("LaserHit"))
        {
            TakeLaserDamage(3);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("LaserHit"))
        {
            TakeLaserDamage(3);
        }
    }

    /// <summary>
    /// Seconds the glitch effect stays on before Update switches it off.
    /// </summary>
    public float TurnGlitchOff = 0.5f;
}
