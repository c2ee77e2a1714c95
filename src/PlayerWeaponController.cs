/*
 * Drives the player ship's two weapon groups every frame. It aims each turret at a world point
 * under the cursor, switches between the energy group and the cannon group, and spawns pooled
 * shots or draws a continuous beam while the fire button is held. Start must run first: it gathers
 * the turret transforms for the ship index stored in GameData, finds the HUD objects by tag, and
 * derives damage, rate and heat cost from GameData stats. Firing is limited by a
 * seconds-since-last-volley counter for each group and by one heat value on
 * EnergyIndicationController; while heat is at or above 1, both fire rates are halved.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Rewired;
using UnityEngine.UI;

/// <summary>
/// Start fetches ShipMovement, PlayerHealth and CurrentTargetController with GetComponent, so all
/// three must sit on this GameObject. The main camera must also carry ShipCamFollow.
/// </summary>
public class PlayerWeaponController : MonoBehaviour
{
    // Player Input
    private Player PlayerInput;
    // Ship control input reference.
    private ShipMovement ShipControl;
    // player health control
    private PlayerHealth PlayerHealthControl;
    // energy indicator
    private EnergyIndicationController EnergyIndicator;
    // current lead target
    public GameObject CurrentLeadTarget;
    // weapon prefabs
    private GameObject EnergyShot;
    /// <summary>
    /// These pooled shot fields hold an instance only while it is being spawned. Each spawn
    /// overwrites the field with the next instance from the pool, so nothing here keeps track of
    /// shots already in flight.
    /// </summary>
    private GameObject ParticleBlaster;
    private GameObject PlasmaLaser;
    private GameObject GunShot;
    private GameObject RailGunShot;
    private GameObject ThermalCannon;
    private GameObject RipperShot;
    // gun shot control
    private PlayerGunShotController GunShotController;
    // plasma shot control
    private PlayerPlasmaShotController EnergyShotController;
    // laser position vector
    private Vector3 LaserPos;
    // ray for ion beam
    private Ray BeamRay;
    // Mouse position if no laser hit.
    private Vector3 NoHitLaserMousePos;
    // hit for RiseOfIon laser beam
    private RaycastHit BeamHit;
    // control for lasers
    private LineRenderer Laser;
    // armoury weapons
    public enum CannonWeapon { Vulcan, Ripper, ThermalCannon, RailGun };
    /// <summary>
    /// Mirrors the GameData enums by member name. SetupWeaponsPos copies the chosen GameData value
    /// across one member at a time, so a member added to only one of the two enums is never
    /// selected here.
    /// </summary>
    public enum EnergyWeapon { PlasmaBolt, IonLaser, ParticleBlaster, PlasmaCutter };

    /// <summary>
    /// Space and Header only change how the inspector lays out the fields below; they have no
    /// effect at runtime.
    /// </summary>
    [Space(20)]
    [Header("UI References")]
    [Space(10)]
    // weapon names
    public string EnergyWeaponName;
    /// <summary>
    /// UpdateWeaponStats fills this from GameData. Shooting shows it upper-cased in both name texts
    /// when the player switches to the cannon group.
    /// </summary>
    public string CannonWeaponName;
    public string CurrentWeaponName;
    // curret weapon text area.
    [HideInInspector]
    public TextMeshProUGUI CurrentWeaponNameText;
    // lock indicator text area.
    public TextMeshProUGUI LockIndicatorText;
    // text indicator for if target is in range.
    public TextMeshProUGUI RangeIndicatorText;
    // current target control
    private CurrentTargetController CurrentTargetControl;
    // cockpit weapon name area
    public TextMeshProUGUI CockPitCurrentWeaponNameText;
    // overheat text area
    private TextMeshProUGUI OverHeatTextArea;
    // module name text area
    private TextMeshProUGUI ModuleName;
    // overheat text area cockpit
    public Text CockPitOverHeatTextArea;
    // coolant cell count
    public Text CoolantCellCountText;
    // coolant cell count cockpit
    public Text CockPitCoolantCellCountText;

    // armoury weapons
    public EnergyWeapon EnergyWeaponType;
    /// <summary>
    /// SetupWeaponsPos sets this from GameData. If the GameData value matches none of its four
    /// checks, the inspector value stays in place.
    /// </summary>
    public CannonWeapon CannonWeaponType;

    // ROF related stuff
    public float EnergyROF;
    /// <summary>
    /// Like EnergyRof above it, this holds seconds since the last cannon volley, not a rate.
    /// Shooting compares it with 1 / CurrentCannonROF and zeroes it after each volley. Start seeds
    /// it with one full interval so the first press fires at once.
    /// </summary>
    public float CannonROF;
    // aate managers
    private bool PlasmaLeftShotFired;
    /// <summary>
    /// Side flag shared by Vulcan, RailGun and ThermalCannon: false means the next volley comes
    /// from the left projectile turrets. Ripper neither reads nor flips it. PlasmaLeftShotFired
    /// does the same job for PlasmaBolt, ParticleBlaster and PlasmaCutter.
    /// </summary>
    private bool GunLeftShotFired;
    // damage values
    public float EnergyDamage;
    /// <summary>
    /// Base cannon damage scaled up by the damage mod, e.g. base 20 with WeaponDamageModIncrease
    /// 0.1 gives 22. Every cannon shot gets this value as ShotDamage when it spawns.
    /// </summary>
    public float CannonDamage;

    // particle effect for ion laser
    public GameObject IonLaserHitEffect;

    // pooled object controller
    private PooledObjectController PooledObjectControl;

    // dialogue bool
    public bool DialogueOn;

    // palyer dead bool
    public bool isDead;

    // audio source
    public AudioSource WeaponAudioSource;
    // plasmabolt
    public AudioClip[] PlasmaBoltSfx;
    // particle twin blaster
    public AudioClip[] ParticleBlasterSfx;
    // railgun sfx
    public AudioClip[] RailGunSfx;
    // vulcan sfx
    public AudioClip[] VulcanSfx;
    // ripper sfx
    public AudioClip[] RipperSfx;
    // thermal cannon
    public AudioClip[] ThermalCannonSfx;
    // ion beam audio source
    public AudioSource IonBeamAS;

    // weapon check timer
    public float WeaponCheckTimer;
    // max time
    public float MaxTimeWeaponCheck = 2;
    // weapon switch timer
    private float WeaponSwitchTimer;
    // reload timer max
    public float MaxWeaponSwitchTimer = 0.5f;

    // weapon switched
    public bool WeaponSwitched;

    // switch clip
    public AudioClip WeaponSwitchClip;


    // gun muzzles flashes
    public List<GameObject> EnergyMuzzleFlash = new List<GameObject>();
    /// <summary>
    /// Index s here must line up with index s of CannonMuzzleFlashControl. Start builds that list
    /// from this one in the same order, and the firing loops move CannonMuzzleFlash[s] after
    /// checking CannonMuzzleFlashControl[s].
    /// </summary>
    public List<GameObject> CannonMuzzleFlash = new List<GameObject>();
    // control for muzzle flashes
    public List<MuzzleFlashRandomize> EnergyMuzzleFlashControl = new List<MuzzleFlashRandomize>();
    /// <summary>
    /// Start fills this once. The firing loops look for the first entry whose FlashShown is false
    /// and reuse that flash object, so at most Count flashes show at a time.
    /// </summary>
    public List<MuzzleFlashRandomize> CannonMuzzleFlashControl = new List<MuzzleFlashRandomize>();

    // current ROF
    public float CurrentEnergyROF = 0.5f;
    /// <summary>
    /// Shots per second; the volley interval is 1 / rate. UpdateWeaponStats overwrites both
    /// defaults. Shooting halves both while overheated and doubles them back afterwards, so e.g. 4
    /// per second (0.25 s apart) becomes 2 per second (0.5 s apart).
    /// </summary>
    public float CurrentCannonROF = 0.5f;

    // energy weapon energy costs.
    public float EnergyShotEnergyUse = 0.0075f;
    /// <summary>
    /// Heat added per projectile volley. Start replaces both defaults with values derived from the
    /// fire rate and the coolant mod.
    /// </summary>
    public float CannonShotEnergyUse = 0.0075f;
    /// <summary>
    /// Heat per second of beam time; it is multiplied by Time.deltaTime while the ion laser fires.
    /// Start reduces the inspector value once by the coolant mod, e.g. 0.005 with a 0.2 decrease
    /// becomes 0.004, so the beam alone takes 250 seconds to raise heat from 0 to 1.
    /// </summary>
    public float LaserEnergyUse = 0.005f;

    // weapon shot range and speed
    public float WeaponShotRange = 1000;
    /// <summary>
    /// Copied to every spawned shot. WeaponShotRange above is also the ion beam's sphere-cast
    /// length and the distance past which the range indicator flashes.
    /// </summary>
    public float WeaponShotSpeed = 1000;

    // bools related to weapon control

    // using energy weapon?
    public bool UsingEnergyWeapon = true;
    // can fire?
    public bool CanFire = true;

    // ion laser size of Raycast.
    public float IonLaserSphereCastSize;

    // bool if weapon is overheated.
    public bool WeaponOverheat;

    // muzzle effects
    public List<GameObject> LaserMuzzleEffects = new List<GameObject>();

    /// <summary>
    /// Makes the muzzle-flash setup in Start run only once. Without it, a second Start call would
    /// append duplicate controls and break the index pairing with the flash object lists.
    /// </summary>
    private bool LogMuzzleFlashes;

    /// <summary>
    /// Cached Camera.main. Both cursor rays in Shooting are built from it.
    /// </summary>
    private Camera MainCam;

    // mouse position for shooting
    public Vector3 MousePos;

    // distance to current target.
    private float TargetDistance;
    // camera follow ref
    private ShipCamFollow CameraFollow;
    // cursor control.
    private CursorController CursorControl;

    /// <summary>
    /// Turret transforms for each ship, one block of four lists for each CurrentShip value from 0
    /// to 7. Every energy turret needs a LineRenderer for the beam and a first child that serves as
    /// its laser muzzle effect.
    /// </summary>
    public List<Transform> UlexLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> UlexRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> UlexLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> UlexRightProjectileWeaponPos = new List<Transform>();

    public List<Transform> NoxLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> NoxRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> NoxLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> NoxRightProjectileWeaponPos = new List<Transform>();

    public List<Transform> HothamLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> HothamRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> HothamLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> HothamRightProjectileWeaponPos = new List<Transform>();

    public List<Transform> RaithLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> RaithRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> RaithLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> RaithRightProjectileWeaponPos = new List<Transform>();

    public List<Transform> AjaxLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> AjaxRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> AjaxLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> AjaxRightProjectileWeaponPos = new List<Transform>();

    public List<Transform> FoxFireLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> FoxFireRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> FoxFireLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> FoxFireRightProjectileWeaponPos = new List<Transform>();

    public List<Transform> GladiusLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> GladiusRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> GladiusLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> GladiusRightProjectileWeaponPos = new List<Transform>();

    public List<Transform> RevenantLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> RevenantRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> RevenantLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> RevenantRightProjectileWeaponPos = new List<Transform>();

    /// <summary>
    /// Cockpit-view turret transforms. SwitchWeaponPositions reads only element 0 of each list, so
    /// each needs at least one entry before it is called.
    /// </summary>
    public List<Transform> CockPitLeftEnergyWeaponPos = new List<Transform>();
    public List<Transform> CockPitRightEnergyWeaponPos = new List<Transform>();
    public List<Transform> CockPitLeftProjectileWeaponPos = new List<Transform>();
    public List<Transform> CockPitRightProjectileWeaponPos = new List<Transform>();

    /// <summary>
    /// Unchanged copies of the ship's own turret lists, taken in SetupWeaponsPos.
    /// SwitchWeaponPositions uses them to put the ship transforms back into slot 0 after cockpit
    /// view replaced them.
    /// </summary>
    private List<Transform> ThisShipLeftProjectileWeaponPos = new List<Transform>();
    private List<Transform> ThisShipRightProjectileWeaponPos = new List<Transform>();
    private List<Transform> ThisShipLeftEnergyWeaponPos = new List<Transform>();
    private List<Transform> ThisShipRightEnergyWeaponPos = new List<Transform>();

    /// <summary>
    /// Live turret lists used for aiming, firing and drawing the beam. SetupWeaponsPos only appends
    /// to them, so running it twice would list every turret twice and double each volley.
    /// </summary>
    private List<Transform> LeftEnergyTurretsPos = new List<Transform>();
    private List<Transform> RightEnergyTurretsPos = new List<Transform>();
    private List<Transform> LeftProjectileTurretsPos = new List<Transform>();
    private List<Transform> RightProjectileTurretsPos = new List<Transform>();

    // setup weapon pos lists
    public void SetupWeaponsPos()
    {

        // ulex
        int CurrentShip = GameData.GameManager.CurrentShip;

        // Each ship block appends that ship's four lists to the live turret lists. An index
        // outside 0 to 7 matches no block and leaves every live list empty, so no turret aims or
        // fires, and the Ripper, which reads element 0 of both projectile lists, cannot spawn its
        // shot.
        if (CurrentShip == 0)
        {

            foreach (Transform Trans in UlexLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in UlexRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in UlexLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in UlexRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // nox
        if (CurrentShip == 1)
        {

            foreach (Transform Trans in NoxLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }
            foreach (Transform Trans in NoxRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }
            foreach (Transform Trans in NoxLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }
            foreach (Transform Trans in NoxRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // hotham
        if (CurrentShip == 2)
        {

            foreach (Transform Trans in HothamLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in HothamRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in HothamLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in HothamRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // raith
        if (CurrentShip == 3)
        {

            foreach (Transform Trans in RaithLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in RaithRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in RaithLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in RaithRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // ajax
        if (CurrentShip == 4)
        {

            foreach (Transform Trans in AjaxLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in AjaxRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in AjaxLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in AjaxRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // foxfire
        if (CurrentShip == 5)
        {

            foreach (Transform Trans in FoxFireLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }
            foreach (Transform Trans in FoxFireRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }
            foreach (Transform Trans in FoxFireLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }
            foreach (Transform Trans in FoxFireRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // gladius
        if (CurrentShip == 6)
        {

            foreach (Transform Trans in GladiusLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in GladiusRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in GladiusLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in GladiusRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // revenant
        if (CurrentShip == 7)
        {

            foreach (Transform Trans in RevenantLeftEnergyWeaponPos)
            {

                LeftEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in RevenantRightEnergyWeaponPos)
            {

                RightEnergyTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in RevenantLeftProjectileWeaponPos)
            {

                LeftProjectileTurretsPos.Add(Trans);

            }

            foreach (Transform Trans in RevenantRightProjectileWeaponPos)
            {

                RightProjectileTurretsPos.Add(Trans);

            }

        }

        // The copies are taken after the live lists are filled, so they still point at the ship
        // transforms once SwitchWeaponPositions starts swapping slot 0.
        foreach (Transform Trans in LeftProjectileTurretsPos)
        {

            ThisShipLeftProjectileWeaponPos.Add(Trans);

        }

        foreach (Transform Trans in RightProjectileTurretsPos)
        {

            ThisShipRightProjectileWeaponPos.Add(Trans);

        }

        foreach (Transform Trans in LeftEnergyTurretsPos)
        {

            ThisShipLeftEnergyWeaponPos.Add(Trans);

        }

        foreach (Transform Trans in RightEnergyTurretsPos)
        {

            ThisShipRightEnergyWeaponPos.Add(Trans);

        }

        // Each energy turret's first child is stored as a laser muzzle effect and hidden until the
        // beam fires. Right turrets are added first, then left. GetChild(0) throws if an energy
        // turret has no child.
        for (int i = 0; i < RightEnergyTurretsPos.Count; i++)
        {

            GameObject LaserEffect = RightEnergyTurretsPos[i].GetChild(0).gameObject;
            LaserMuzzleEffects.Add(LaserEffect);
            LaserEffect.SetActive(false);

        }

        for (int i = 0; i < LeftEnergyTurretsPos.Count; i++)
        {

            GameObject LaserEffect = LeftEnergyTurretsPos[i].GetChild(0).gameObject;
            LaserMuzzleEffects.Add(LaserEffect);
            LaserEffect.SetActive(false);

        }


        // Four separate checks copy the GameData choice into the local enum. At most one can match
        // because they all test the same value, and UpdateWeaponStats relies on the result when it
        // copies weapon names.
        if (GameData.GameManager.EnergyWeaponType == GameData.EnergyWeapon.PlasmaBolt)
        {

            EnergyWeaponType = EnergyWeapon.PlasmaBolt;

        }

        if (GameData.GameManager.EnergyWeaponType == GameData.EnergyWeapon.ParticleBlaster)
        {

            EnergyWeaponType = EnergyWeapon.ParticleBlaster;

        }

        if (GameData.GameManager.EnergyWeaponType == GameData.EnergyWeapon.IonLaser)
        {

            EnergyWeaponType = EnergyWeapon.IonLaser;

        }

        if (GameData.GameManager.EnergyWeaponType == GameData.EnergyWeapon.PlasmaCutter)
        {

            EnergyWeaponType = EnergyWeapon.PlasmaCutter;

        }

        // now cannon weapons
        if (GameData.GameManager.CannonWeaponType == GameData.CannonWeapon.Vulcan)
        {

            CannonWeaponType = CannonWeapon.Vulcan;

        }

        if (GameData.GameManager.CannonWeaponType == GameData.CannonWeapon.Ripper)
        {

            CannonWeaponType = CannonWeapon.Ripper;

        }

        if (GameData.GameManager.CannonWeaponType == GameData.CannonWeapon.ThermalCannon)
        {

            CannonWeaponType = CannonWeapon.ThermalCannon;

        }

        if (GameData.GameManager.CannonWeaponType == GameData.CannonWeapon.RailGun)
        {

            CannonWeaponType = CannonWeapon.RailGun;

        }

    }

    // Start is called before the first frame update
    void Start()
    {

        // The order of these steps matters. ShipControl is fetched before Rewired is asked for its
        // player. SetupWeaponsPos fills the turret lists and weapon types before UpdateWeaponStats
        // reads them. ModuleName and CurrentWeaponNameText are found before UpdateWeaponStats
        // writes to them.
        MainCam = Camera.main;
        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();
        ShipControl = GetComponent<ShipMovement>();
        PlayerHealthControl = GetComponent<PlayerHealth>();
        // The Rewired player is looked up by the ID that ShipMovement holds, so this ship reads
        // the buttons of whichever player that ID names.
        PlayerInput = ReInput.players.GetPlayer(ShipControl.PlayerID);
        CurrentTargetControl = GetComponent<CurrentTargetController>();
        SetupWeaponsPos();

        // The beam's looping sound should only play while the ion laser fires, so it is stopped
        // here in case it started before the first frame.
        if (IonBeamAS.isPlaying)
        {

            IonBeamAS.Stop();

        }

        isDead = false ;

        DialogueOn = false;

        PlasmaLeftShotFired = false;
        UsingEnergyWeapon = true ;

        GunLeftShotFired = false ;

        CanFire = true;

        // Scene objects are found by tag. If a tag is missing, FindGameObjectWithTag returns null
        // and the GetComponent call throws. EnergyIndicationController is read from the same
        // tagged object as CursorController.
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();
        EnergyIndicator = GameObject.FindGameObjectWithTag("CursorController").GetComponent<EnergyIndicationController>();
        OverHeatTextArea = GameObject.FindGameObjectWithTag("OverHeatText").GetComponent<TextMeshProUGUI>();
        CurrentWeaponNameText = GameObject.FindGameObjectWithTag("CurrentWeaponText").GetComponent<TextMeshProUGUI>();
        LockIndicatorText = GameObject.FindGameObjectWithTag("LockIndicator").GetComponent<TextMeshProUGUI>();
        RangeIndicatorText = GameObject.FindGameObjectWithTag("RangeIndicator").GetComponent<TextMeshProUGUI>();
        ModuleName = GameObject.FindGameObjectWithTag("ModuleName").GetComponent<TextMeshProUGUI>();

        WeaponSwitched = false;

        // Sets CurrentEnergyROF and CurrentCannonROF; the counter seeds and heat costs at the end
        // of Start are computed from them.
        UpdateWeaponStats();

        // Each flash's MuzzleFlashRandomize is stored at the same index as its GameObject and then
        // hidden. The firing loops depend on this pairing of EnergyMuzzleFlash[s] with
        // EnergyMuzzleFlashControl[s].
        if (LogMuzzleFlashes == false)
        {

            for (int i = 0; i < EnergyMuzzleFlash.Count; i++)
            {

                EnergyMuzzleFlashControl.Add(EnergyMuzzleFlash[i].GetComponent<MuzzleFlashRandomize>());

            }

            for (int i = 0; i < EnergyMuzzleFlashControl.Count; i++)
            {

                EnergyMuzzleFlashControl[i].HideFlash();

            }

            for (int i = 0; i < CannonMuzzleFlash.Count; i++)
            {

                CannonMuzzleFlashControl.Add(CannonMuzzleFlash[i].GetComponent<MuzzleFlashRandomize>());

            }

            for (int i = 0; i < CannonMuzzleFlashControl.Count; i++)
            {

                CannonMuzzleFlashControl[i].HideFlash();

            }


            LogMuzzleFlashes = true;

        }

        // laser effects
        for (int i = 0; i < LaserMuzzleEffects.Count; i++)
        {

            // SetupWeaponsPos already hid these effects. This pass only changes something if one
            // was active in the hierarchy by the time Start runs.
            if (LaserMuzzleEffects[i].activeInHierarchy)
            {

                LaserMuzzleEffects[i].SetActive(false);

            }

        }


        // hide the overheat text
        OverHeatTextArea.color = Color.clear;

        // cockpit overheat hud text
        CockPitOverHeatTextArea.color = Color.white;

        // ROF
        EnergyROF = 1 / CurrentEnergyROF;
        // Seeding each counter with one full interval lets the first press fire immediately, e.g.
        // CurrentCannonROF 5 gives 0.2, which already meets the 0.2 s threshold.
        CannonROF = 1 / CurrentCannonROF;

        // weapon coolant mods
        // the shot energy cost is based on the time between shots, reduced by the coolant mod decrease.
        // formula is as follows.
        // (1/CurrentEnergyROF - 1/CurrentEnergyROF * WeaponCoolantModDecrease) / 7.5

        EnergyShotEnergyUse = (1 / CurrentEnergyROF - 1 / CurrentEnergyROF * GameData.GameManager.WeaponCoolantModDecrease) / 7.5f;
        // lasers are always constant between the ships.
        LaserEnergyUse = LaserEnergyUse - LaserEnergyUse * GameData.GameManager.WeaponCoolantModDecrease;
        // Worked example of the formula above: CurrentCannonROF 4 and WeaponCoolantModDecrease 0.2
        // give (0.25 − 0.05) / 7.5 ≈ 0.0267 heat per volley, about 38 volleys from 0 to 1 before
        // any cooling. These costs are computed only here, so a later UpdateWeaponStats call does
        // not change them.
        CannonShotEnergyUse = (1 / CurrentCannonROF - 1 / CurrentCannonROF * GameData.GameManager.WeaponCoolantModDecrease) / 7.5f;

    }

    // Update is called once per frame
    void Update()
    {

        // Shooting, and with it aiming, weapon switching and the HUD indicators, is skipped while
        // warping, during dialogue, or once PlayerHealth reports death. This class's own isDead
        // field is not consulted.
        if (ShipControl.Warping == false && DialogueOn == false && PlayerHealthControl.isDead == false)
        {

            Shooting();

        }


    }

    // switches the turrets positions based on camera view.
    // if cockpit view it will use cockpit positions, if not use ship positions.
    public void SwitchWeaponPositions()
    {

        // Only slot 0 of each live list is swapped, so with several turrets per side the others
        // stay at their ship positions in cockpit view. Every list involved needs at least one
        // entry, and SetupWeaponsPos must have run.
        if (ShipControl.CockPitView == false)
        {

            LeftEnergyTurretsPos[0] = ThisShipLeftEnergyWeaponPos[0];
            RightEnergyTurretsPos[0] = ThisShipRightEnergyWeaponPos[0];
            LeftProjectileTurretsPos[0] = ThisShipLeftProjectileWeaponPos[0];
            RightProjectileTurretsPos[0] = ThisShipRightProjectileWeaponPos[0];

        }
        else
        {

            LeftEnergyTurretsPos[0] = CockPitLeftEnergyWeaponPos[0];
            RightEnergyTurretsPos[0] = CockPitRightEnergyWeaponPos[0];
            LeftProjectileTurretsPos[0] = CockPitLeftProjectileWeaponPos[0];
            RightProjectileTurretsPos[0] = CockPitRightProjectileWeaponPos[0];

        }

    }

    // shooting control
    void Shooting()
    {

        // control for weapon overheat
        if (EnergyIndicator.HeatValue >= 1 && WeaponOverheat == false)
        {

            // The WeaponOverheat flag makes the halving happen once per overheat and the doubling
            // once per recovery, so the rates return to their earlier values, e.g. 6 per second
            // drops to 3 when heat reaches 1 and goes back to 6 when heat falls below 1.
            CurrentEnergyROF /= 2;
            CurrentCannonROF /= 2;

            WeaponOverheat = true;



        }

        if (EnergyIndicator.HeatValue < 1 && WeaponOverheat == true)
        {

            CurrentEnergyROF *= 2;
            CurrentCannonROF *= 2;

            WeaponOverheat = false;

        }

        // increment ROF timers, depending on energy weapon being used.
        if (EnergyWeaponType == EnergyWeapon.PlasmaBolt || EnergyWeaponType == EnergyWeapon.IonLaser || EnergyWeaponType == EnergyWeapon.PlasmaCutter || EnergyWeaponType == EnergyWeapon.ParticleBlaster)
        {

            // Only the selected group's counter advances; the other keeps its last value.
            // Switching back to a group whose counter already passed its interval therefore fires
            // on the next press. The enum test around it is true for every declared member.
            if (UsingEnergyWeapon == true)
            {

                EnergyROF += Time.deltaTime;

            }

        }

        // increment ROF timers, depending on cannon weapon being used.
        if (CannonWeaponType == CannonWeapon.Vulcan || CannonWeaponType == CannonWeapon.Ripper || CannonWeaponType == CannonWeapon.ThermalCannon || CannonWeaponType == CannonWeapon.RailGun)
        {

            if (UsingEnergyWeapon == false)
            {

                CannonROF += Time.deltaTime;

            }

        }

        // GetButton stays true on every frame the button is held. WeaponSwitched blocks further
        // toggles until MaxWeaponSwitchTimer has elapsed, so holding the button switches groups
        // once every 0.5 s by default.
        if (PlayerInput.GetButton("SwitchWeapon") && WeaponSwitched == false)
        {

            UsingEnergyWeapon = !UsingEnergyWeapon;

            // weapon switch sound
            AudioManager.AudioControl.PlayClip(WeaponSwitchClip);

            if (UsingEnergyWeapon == true)
            {

                CurrentWeaponNameText.text = EnergyWeaponName.ToUpper();
                CockPitCurrentWeaponNameText.text = EnergyWeaponName.ToUpper();

            }
            else
            {

                CurrentWeaponNameText.text = CannonWeaponName.ToUpper();
                CockPitCurrentWeaponNameText.text = CannonWeaponName.ToUpper();

            }

            // switch bool
            WeaponSwitched = true;



        }

        // control for weapon switch timer.
        if (WeaponSwitched == true)
        {

            // The switch counter runs only while a switch is pending and goes back to zero when it
            // ends, so each switch waits the full interval.
            WeaponSwitchTimer += Time.deltaTime;

            if (WeaponSwitchTimer >= MaxWeaponSwitchTimer)
            {

                WeaponSwitchTimer = 0;
                WeaponSwitched = false;

            }

        }


        // cursor control.
        float X = CursorControl.MousePosX;
        // The cursor position comes from CursorController in screen pixels, and both this aim ray
        // and the ion beam ray start from it.
        float Y = CursorControl.MousePosY;

        // attempt to shoot shot on target.
        // does this via ray cast from mouse position, if ray hits player then we use distance from camera to set position
        // otherwise use mouse position to raycast to ground.

        Ray CamRay = MainCam.ScreenPointToRay(new Vector3(X, Y, 2000));

        RaycastHit hit;

        // (1 << 11) − 1 sets bits 0 to 10; inverting it leaves only layers 11 and above, so the
        // aim ray ignores the first eleven layers. If the ray hits this ship's own root transform,
        // or hits nothing, the aim point falls back to the spot 2000 units from the camera along
        // the cursor ray.
        if (Physics.Raycast(CamRay, out hit, 2000, ~((1 << 11) - 1)))
        {

            if (hit.transform != transform)
            {

                MousePos = hit.point;

            }
            else
            {

                // otherwise use mouse position.
                MousePos = MainCam.ScreenToWorldPoint(new Vector3(X, Y, 2000));

            }

        }
        else
        {

            // otherwise use mouse position.
            MousePos = MainCam.ScreenToWorldPoint(new Vector3(X, Y, 2000));

        }

        // turret look at mouse.

        // energy
        for (int i = 0; i < LeftEnergyTurretsPos.Count; i++)
        {

            // Every turret is turned to face MousePos each frame. Shots copy their turret's
            // rotation, so volleys from the left and right sides converge on the same aim point.
            LeftEnergyTurretsPos[i].transform.LookAt(MousePos);

        }

        for (int i = 0; i < RightEnergyTurretsPos.Count; i++)
        {

            RightEnergyTurretsPos[i].transform.LookAt(MousePos);

        }

        // projectile
        for (int i = 0; i < LeftProjectileTurretsPos.Count; i++)
        {

            LeftProjectileTurretsPos[i].transform.LookAt(MousePos);

        }

        for (int i = 0; i < RightProjectileTurretsPos.Count; i++)
        {

            RightProjectileTurretsPos[i].transform.LookAt(MousePos);

        }

        // While heat is at or above 1 the overheat text flashes. Otherwise it is blended toward
        // clear each frame, which fades it out once heat drops.
        if (EnergyIndicator.HeatValue >= 1)
        {

            WeaponEnergyGone();

        }
        else
        {

            // weapon energy hud sorting
            if (OverHeatTextArea.color != Color.white)
            {

                // PingPong(Time.time × 3.5, 1) moves from 0 to 1 and back every 2 / 3.5 ≈ 0.57 s.
                // The blend weight therefore changes from frame to frame instead of fading at a
                // fixed rate.
                OverHeatTextArea.color = Color.Lerp(OverHeatTextArea.color, Color.clear, Mathf.PingPong(Time.time * 3.5f, 1));

            }

        }

        // for target lock
        if (PlayerInput.GetButton("FirePrimary"))
        {

            // if pressing fire and current target selected is null

            if (CurrentTargetControl.CurrentSelectedTarget == null)
            {


                // lock indicator text flashing
                LockIndicatorText.color = Color.Lerp(Color.red, Color.clear, Mathf.PingPong(Time.time * 7.5f, 1));

                // With no target selected, the lock text blinks red with a period of 2 / 7.5 ≈
                // 0.27 s, and the distance is set to 0, so the range text is not updated. This
                // indicator block runs whether or not CanFire is set.
                TargetDistance = 0;

            }
            else
            {

                if (LockIndicatorText.color != Color.clear)
                {

                    LockIndicatorText.color = Color.clear;



                }

                // Straight-line distance from this ship to the selected target. Against the
                // default 1000 range, a distance of 1200 makes the range text blink and 800 clears
                // it.
                TargetDistance = Vector3.Distance(transform.position, CurrentTargetControl.CurrentSelectedTarget.transform.position);

                if (TargetDistance > WeaponShotRange)
                {

                    // out of range
                    RangeIndicatorText.color = Color.Lerp(Color.red, Color.clear, Mathf.PingPong(Time.time * 7.5f, 1));

                }
                else
                {

                    if (RangeIndicatorText.color != Color.clear)
                    {

                        RangeIndicatorText.color = Color.clear;

                    }

                }

            }


        }
        else
        {

            // hide lock indicator if released.
            if (LockIndicatorText.color != Color.clear)
            {

                LockIndicatorText.color = Color.clear;

            }

            // hide range indicator if released.
            if (RangeIndicatorText.color != Color.clear)
            {


                RangeIndicatorText.color = Color.clear;

            }

        }

        // main weapon control.
        if (PlayerInput.GetButton("FirePrimary") && CanFire == true)
        {

            // energy weapons shot mangement.
            if (EnergyWeaponType == EnergyWeapon.PlasmaBolt && UsingEnergyWeapon == true)
            {

                // A volley fires once the counter reaches the interval, e.g. CurrentEnergyROF 4
                // needs EnergyROF of at least 0.25 s. The counter is set to zero afterwards rather
                // than reduced by the interval, so any time left over from a long frame is lost.
                if (EnergyROF >= (1 / CurrentEnergyROF))
                {

                    // if the shooting stopped then set it back.
                    if (EnergyIndicator.EnergyShootingStopped == true)
                    {

                        // The branch taken when the fire button is not pressed sets this flag
                        // every frame; it is cleared here each time a volley actually fires.
                        EnergyIndicator.EnergyShootingStopped = false;

                    }

                    // if energy value is less than 100% then add on energy level
                    if (EnergyIndicator.HeatValue < 1)
                    {

                        // Heat is added only while it is below 1, so one volley can push it past 1
                        // by at most one shot's cost. At full heat volleys still fire at the
                        // halved rate but add no more heat.
                        EnergyIndicator.HeatValue += EnergyShotEnergyUse;

                    }

                    // fire bools for shots, ensures it alternates shots.

                    // fire left shot
                    if (PlasmaLeftShotFired == false)
                    {

                        // One volley fires the whole left side, one pooled shot per turret, and
                        // the next volley uses the right side. PlasmaBolt, ParticleBlaster and
                        // PlasmaCutter share PlasmaLeftShotFired, so the left-right order carries
                        // over if the energy weapon type changes.
                        for (int i = 0; i < LeftEnergyTurretsPos.Count; i++)
                        {

                            // shot in pool
                            EnergyShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlayerPlasmaShots);

                            // shot control
                            EnergyShotController = EnergyShot.GetComponent<PlayerPlasmaShotController>();

                            // give reference to pooled object controller
                            EnergyShotController.PooledObjectControl = PooledObjectControl;

                            // Pooled instances are reused, so every value the shot uses is set
                            // again here, and only then is the shot activated with
                            // SetActive(true).
                            EnergyShotController.ShotRange = WeaponShotRange;
                            EnergyShotController.ShotSpeed = WeaponShotSpeed;
                            EnergyShotController.ShotDamage = EnergyDamage;

                            // rename shot 
                            EnergyShot.name = "PlasmaBolt";

                            // shot equals position
                            EnergyShot.transform.position = LeftEnergyTurretsPos[i].position;
                            // The shot copies the turret's rotation, and the turret was turned
                            // toward MousePos earlier this frame.
                            EnergyShot.transform.rotation = LeftEnergyTurretsPos[i].rotation;

                            // current fire position of this shot.
                            EnergyShotController.InitialFirePos = LeftEnergyTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                // A null lead target also sets Target to null, so a reused shot
                                // does not keep the target from its previous flight.
                                EnergyShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                EnergyShotController.Target = null;

                            }

                            EnergyShot.SetActive(true);

                            // muzzle flash

                            for (int s = 0; s < EnergyMuzzleFlashControl.Count; s++)
                            {


                                // The first free flash is used and break stops the search, so each
                                // turret takes at most one flash. If every flash is already
                                // showing, this turret fires without one.
                                if (EnergyMuzzleFlashControl[s].FlashShown == false)
                                {

                                    EnergyMuzzleFlash[s].transform.position = LeftEnergyTurretsPos[i].position;
                                    EnergyMuzzleFlash[s].transform.rotation = LeftEnergyTurretsPos[i].transform.rotation;
                                    EnergyMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }




                        }

                        // One sound plays per volley, not one per turret, with its pitch
                        // randomised by PlayClip. The clip array must hold at least one clip or
                        // the index throws.
                        PlayClip(PlasmaBoltSfx[Random.Range(0, PlasmaBoltSfx.Length)], true);
                        PlasmaLeftShotFired = true;

                    }

                    // fire right shot.
                    else
                    {

                        for (int i = 0; i < RightEnergyTurretsPos.Count; i++)
                        {

                            // shot in pool
                            EnergyShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlayerPlasmaShots);

                            // shot control
                            EnergyShotController = EnergyShot.GetComponent<PlayerPlasmaShotController>();

                            EnergyShotController.PooledObjectControl = PooledObjectControl;

                            EnergyShotController.ShotRange = WeaponShotRange;
                            EnergyShotController.ShotSpeed = WeaponShotSpeed;
                            EnergyShotController.ShotDamage = EnergyDamage;

                            // rename shot 
                            EnergyShot.name = "PlasmaBolt";

                            // shot equals position
                            EnergyShot.transform.position = RightEnergyTurretsPos[i].position;
                            EnergyShot.transform.rotation = RightEnergyTurretsPos[i].rotation;

                            // InitialFirePos records the turret position at the moment of firing,
                            // separate from the transform the shot will move afterwards.
                            EnergyShotController.InitialFirePos = RightEnergyTurretsPos[i].position;

                            if (CurrentLeadTarget != null)
                            {

                                EnergyShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                EnergyShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < EnergyMuzzleFlashControl.Count; s++)
                            {


                                if (EnergyMuzzleFlashControl[s].FlashShown == false)
                                {

                                    EnergyMuzzleFlash[s].transform.position = RightEnergyTurretsPos[i].position;
                                    EnergyMuzzleFlash[s].transform.rotation = RightEnergyTurretsPos[i].transform.rotation;
                                    EnergyMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }


                            // On the right side the shot is activated after its muzzle flash
                            // rather than before; it is fully set up either way.
                            EnergyShot.SetActive(true);

                        }

                        PlayClip(PlasmaBoltSfx[Random.Range(0, PlasmaBoltSfx.Length)], true);
                        PlasmaLeftShotFired = false;

                    }

                    EnergyROF = 0;

                }
            }

            // energy weapons shot management

            if (EnergyWeaponType == EnergyWeapon.ParticleBlaster && UsingEnergyWeapon == true)
            {

                // ParticleBlaster uses the same timing, heat and left-right alternation as
                // PlasmaBolt, but takes its shots from the ParticleBlaster pool and plays
                // ParticleBlasterSfx.
                if (EnergyROF >= (1 / CurrentEnergyROF))
                {

                    // if the shooting stopped then set it back.
                    if (EnergyIndicator.EnergyShootingStopped == true)
                    {

                        EnergyIndicator.EnergyShootingStopped = false;

                    }

                    // if energy value is less than 100% then add on energy level
                    if (EnergyIndicator.HeatValue < 1)
                    {

                        EnergyIndicator.HeatValue += EnergyShotEnergyUse;

                    }

                    // fire bools for shots, ensures it alternates shots.

                    // fire left shot
                    if (PlasmaLeftShotFired == false)
                    {

                        for (int i = 0; i < LeftEnergyTurretsPos.Count; i++)
                        {

                            // shot in pool
                            ParticleBlaster = PooledObjectControl.GetPooledInstance(PooledObjectControl.ParticleBlaster);

                            // shot control
                            EnergyShotController = ParticleBlaster.GetComponent<PlayerPlasmaShotController>();

                            // give reference to pooled object controller
                            EnergyShotController.PooledObjectControl = PooledObjectControl;

                            EnergyShotController.ShotRange = WeaponShotRange;
                            EnergyShotController.ShotSpeed = WeaponShotSpeed;
                            EnergyShotController.ShotDamage = EnergyDamage;

                            // rename shot 
                            ParticleBlaster.name = "ParticleBlaster";

                            // shot equals position
                            ParticleBlaster.transform.position = LeftEnergyTurretsPos[i].position;
                            ParticleBlaster.transform.rotation = LeftEnergyTurretsPos[i].rotation;

                            // current fire position of this shot.
                            EnergyShotController.InitialFirePos = LeftEnergyTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                EnergyShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                EnergyShotController.Target = null;

                            }

                            ParticleBlaster.SetActive(true);

                            // muzzle flash

                            for (int s = 0; s < EnergyMuzzleFlashControl.Count; s++)
                            {


                                if (EnergyMuzzleFlashControl[s].FlashShown == false)
                                {

                                    EnergyMuzzleFlash[s].transform.position = LeftEnergyTurretsPos[i].position;
                                    EnergyMuzzleFlash[s].transform.rotation = LeftEnergyTurretsPos[i].transform.rotation;
                                    EnergyMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }



                        }

                        PlayClip(ParticleBlasterSfx[Random.Range(0, ParticleBlasterSfx.Length)], true);
                        PlasmaLeftShotFired = true;

                    }

                    // fire right shot.
                    else
                    {

                        for (int i = 0; i < RightEnergyTurretsPos.Count; i++)
                        {

                            // shot in pool
                            ParticleBlaster = PooledObjectControl.GetPooledInstance(PooledObjectControl.ParticleBlaster);

                            // shot control
                            EnergyShotController = ParticleBlaster.GetComponent<PlayerPlasmaShotController>();

                            EnergyShotController.PooledObjectControl = PooledObjectControl;

                            EnergyShotController.ShotRange = WeaponShotRange;
                            EnergyShotController.ShotSpeed = WeaponShotSpeed;
                            EnergyShotController.ShotDamage = EnergyDamage;

                            // rename shot 
                            ParticleBlaster.name = "ParticleBlaster";

                            // shot equals position
                            ParticleBlaster.transform.position = RightEnergyTurretsPos[i].position;
                            ParticleBlaster.transform.rotation = RightEnergyTurretsPos[i].rotation;

                            EnergyShotController.InitialFirePos = RightEnergyTurretsPos[i].position;

                            if (CurrentLeadTarget != null)
                            {

                                EnergyShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                EnergyShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < EnergyMuzzleFlashControl.Count; s++)
                            {


                                if (EnergyMuzzleFlashControl[s].FlashShown == false)
                                {

                                    EnergyMuzzleFlash[s].transform.position = RightEnergyTurretsPos[i].position;
                                    EnergyMuzzleFlash[s].transform.rotation = RightEnergyTurretsPos[i].transform.rotation;
                                    EnergyMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }


                            ParticleBlaster.SetActive(true);

                        }

                        PlayClip(ParticleBlasterSfx[Random.Range(0, ParticleBlasterSfx.Length)], true);
                        PlasmaLeftShotFired = false;

                    }

                    EnergyROF = 0;

                }
            }

            // energy weapons shot management

            if (EnergyWeaponType == EnergyWeapon.PlasmaCutter && UsingEnergyWeapon == true)
            {

                // PlasmaCutter follows the same volley flow, taking its shots from the PlasmaLaser
                // pool.
                if (EnergyROF >= (1 / CurrentEnergyROF))
                {

                    // if the shooting stopped then set it back.
                    if (EnergyIndicator.EnergyShootingStopped == true)
                    {

                        EnergyIndicator.EnergyShootingStopped = false;

                    }

                    // if energy value is less than 100% then add on energy level
                    if (EnergyIndicator.HeatValue < 1)
                    {

                        EnergyIndicator.HeatValue += EnergyShotEnergyUse;

                    }

                    // fire bools for shots, ensures it alternates shots.

                    // fire left shot
                    if (PlasmaLeftShotFired == false)
                    {

                        for (int i = 0; i < LeftEnergyTurretsPos.Count; i++)
                        {

                            // shot in pool
                            PlasmaLaser = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlasmaLaser);

                            // shot control
                            EnergyShotController = PlasmaLaser.GetComponent<PlayerPlasmaShotController>();

                            // give reference to pooled object controller
                            EnergyShotController.PooledObjectControl = PooledObjectControl;

                            EnergyShotController.ShotRange = WeaponShotRange;
                            EnergyShotController.ShotSpeed = WeaponShotSpeed;
                            EnergyShotController.ShotDamage = EnergyDamage;

                            // rename shot 
                            PlasmaLaser.name = "PlasmaLaser";

                            // shot equals position
                            PlasmaLaser.transform.position = LeftEnergyTurretsPos[i].position;
                            PlasmaLaser.transform.rotation = LeftEnergyTurretsPos[i].rotation;

                            // current fire position of this shot.
                            EnergyShotController.InitialFirePos = LeftEnergyTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                EnergyShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                EnergyShotController.Target = null;

                            }

                            PlasmaLaser.SetActive(true);

                            // muzzle flash

                            for (int s = 0; s < EnergyMuzzleFlashControl.Count; s++)
                            {


                                if (EnergyMuzzleFlashControl[s].FlashShown == false)
                                {

                                    EnergyMuzzleFlash[s].transform.position = LeftEnergyTurretsPos[i].position;
                                    EnergyMuzzleFlash[s].transform.rotation = LeftEnergyTurretsPos[i].transform.rotation;
                                    EnergyMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }


                        }

                        PlayClip(ParticleBlasterSfx[Random.Range(0, ParticleBlasterSfx.Length)], true);
                        PlasmaLeftShotFired = true;

                    }

                    // fire right shot.
                    else
                    {

                        for (int i = 0; i < RightEnergyTurretsPos.Count; i++)
                        {

                            // shot in pool
                            PlasmaLaser = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlasmaLaser);

                            // shot control
                            EnergyShotController = PlasmaLaser.GetComponent<PlayerPlasmaShotController>();

                            EnergyShotController.PooledObjectControl = PooledObjectControl;

                            EnergyShotController.ShotRange = WeaponShotRange;
                            EnergyShotController.ShotSpeed = WeaponShotSpeed;
                            EnergyShotController.ShotDamage = EnergyDamage;

                            // rename shot 
                            PlasmaLaser.name = "PlasmaLaser";

                            // shot equals position
                            PlasmaLaser.transform.position = RightEnergyTurretsPos[i].position;
                            PlasmaLaser.transform.rotation = RightEnergyTurretsPos[i].rotation;

                            EnergyShotController.InitialFirePos = RightEnergyTurretsPos[i].position;

                            if (CurrentLeadTarget != null)
                            {

                                EnergyShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                EnergyShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < EnergyMuzzleFlashControl.Count; s++)
                            {


                                if (EnergyMuzzleFlashControl[s].FlashShown == false)
                                {

                                    EnergyMuzzleFlash[s].transform.position = RightEnergyTurretsPos[i].position;
                                    EnergyMuzzleFlash[s].transform.rotation = RightEnergyTurretsPos[i].transform.rotation;
                                    EnergyMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }


                            PlasmaLaser.SetActive(true);

                        }

                        PlayClip(ParticleBlasterSfx[Random.Range(0, ParticleBlasterSfx.Length)], true);
                        PlasmaLeftShotFired = false;

                    }

                    EnergyROF = 0;

                }
            }

            // ion laser
            if (EnergyWeaponType == EnergyWeapon.IonLaser && UsingEnergyWeapon == true && EnergyIndicator.HeatValue < 1)
            {

                // if the shooting stopped then set it back.
                if (EnergyIndicator.EnergyShootingStopped == true)
                {

                    // The ion beam has no volley counter. It draws on every frame the button is
                    // held while heat is below 1, and the else branch below turns it off once heat
                    // reaches 1. That else branch also runs every frame for any other weapon
                    // selection, so the beam lines stay hidden.
                    EnergyIndicator.EnergyShootingStopped = false;

                }

                // play audio
                if (IonBeamAS.isPlaying == false)
                {

                    // The looping sound is started only if it is not already playing, so holding
                    // the button does not restart it every frame.
                    IonBeamAS.Play();

                }

                // ScreenPointToRay ignores z, so LaserPos only supplies the cursor pixel.
                // NewMousePos gives the point 750 units from the camera along the same ray, which
                // the beam uses when the cast finds nothing.
                LaserPos = new Vector3(X, Y, 0);

                Vector3 NewMousePos = new Vector3(X, Y, 750);

                BeamRay = MainCam.ScreenPointToRay(LaserPos);
                NoHitLaserMousePos = MainCam.ScreenToWorldPoint(NewMousePos);

                // Sphere cast with radius IonLaserSphereCastSize, up to WeaponShotRange, ignoring
                // layers 0, 1, 10 and 19. A larger radius lets the beam end on colliders that lie
                // near the cursor ray but not on it.
                if (Physics.SphereCast(BeamRay, IonLaserSphereCastSize, out BeamHit, WeaponShotRange, ~(1 << 0 | 1 << 1 | 1 << 10 | 1 << 19)))
                {

                    // A hit on this ship's own root transform is replaced with the 750-unit
                    // fallback point, so the beam does not end on the ship that fires it.
                    if (BeamHit.transform != transform)
                    {

                        // if the raycast hits something in the scene then draw the laser to that position.
                        FireLaser(BeamHit.point);

                    }
                    else
                    {

                        // the ray hit this ship, draw from mouse position instead.
                        FireLaser(NoHitLaserMousePos);

                    }

                }
                else
                {

                    // otherwise we need to draw from mouse position with the offset increased a little.
                    FireLaser(NoHitLaserMousePos);

                }

                // energy management.
                EnergyIndicator.HeatValue += LaserEnergyUse * Time.deltaTime;

            }
            else
            {

                TurnOffLasers();

            }

            // cannon weapons shot management

            if (CannonWeaponType == CannonWeapon.Vulcan && UsingEnergyWeapon == false)
            {

                // Cannon volleys follow the energy pattern but use CannonROF, CurrentCannonROF,
                // CannonShotEnergyUse and GunLeftShotFired. Vulcan takes its shots from the
                // PlayerGunShots pool.
                if (CannonROF >= (1 / CurrentCannonROF))
                {

                    // if the shooting stopped then set it back.
                    if (EnergyIndicator.EnergyShootingStopped == true)
                    {

                        EnergyIndicator.EnergyShootingStopped = false;

                    }

                    // if energy value is less than 100% then add on energy level
                    if (EnergyIndicator.HeatValue < 1)
                    {

                        // Cannon volleys add to the same HeatValue as energy weapons, so heat from
                        // either group slows both groups when it reaches 1.
                        EnergyIndicator.HeatValue += CannonShotEnergyUse;


                    }

                    // fire bools for shots, ensures it alternates shots.

                    // fire left shot
                    if (GunLeftShotFired == false)
                    {

                        for (int i = 0; i < LeftProjectileTurretsPos.Count; i++)
                        {

                            // shot in pool
                            GunShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlayerGunShots);

                            // shot control
                            GunShotController = GunShot.GetComponent<PlayerGunShotController>();

                            GunShotController.PooledObjectControl = PooledObjectControl;

                            // rename shot 
                            GunShot.name = "Vulcan";

                            // Damage comes from CannonDamage; range and speed are the same values
                            // the energy shots use.
                            GunShotController.ShotRange = WeaponShotRange;
                            GunShotController.ShotSpeed = WeaponShotSpeed;
                            GunShotController.ShotDamage = CannonDamage;

                            GunShot.transform.position = LeftProjectileTurretsPos[i].position;
                            GunShot.transform.rotation = LeftProjectileTurretsPos[i].rotation;

                            GunShotController.InitialFirePos = LeftProjectileTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                GunShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                GunShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                            {


                                if (CannonMuzzleFlashControl[s].FlashShown == false)
                                {

                                    CannonMuzzleFlash[s].transform.position = LeftProjectileTurretsPos[i].position;
                                    CannonMuzzleFlash[s].transform.rotation = LeftProjectileTurretsPos[i].transform.rotation;
                                    CannonMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }

                            GunShot.SetActive(true);


                        }

                        PlayClip(VulcanSfx[Random.Range(0, VulcanSfx.Length)], true);
                        GunLeftShotFired = true;

                    }

                    // right shot
                    else
                    {

                        for (int i = 0; i < RightProjectileTurretsPos.Count; i++)
                        {

                            // The right-side volley repeats the left-side steps with the right
                            // turret list and then sets the flag back to false.
                            GunShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.PlayerGunShots);

                            // shot control
                            GunShotController = GunShot.GetComponent<PlayerGunShotController>();

                            GunShotController.PooledObjectControl = PooledObjectControl;

                            // rename shot 
                            GunShot.name = "Vulcan";

                            GunShotController.ShotRange = WeaponShotRange;
                            GunShotController.ShotSpeed = WeaponShotSpeed;
                            GunShotController.ShotDamage = CannonDamage;

                            GunShot.transform.position = RightProjectileTurretsPos[i].position;
                            GunShot.transform.rotation = RightProjectileTurretsPos[i].rotation;

                            GunShotController.InitialFirePos = RightProjectileTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                GunShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                GunShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                            {


                                if (CannonMuzzleFlashControl[s].FlashShown == false)
                                {

                                    CannonMuzzleFlash[s].transform.position = RightProjectileTurretsPos[i].position;
                                    CannonMuzzleFlash[s].transform.rotation = RightProjectileTurretsPos[i].transform.rotation;
                                    CannonMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }


                            GunShot.SetActive(true);

                        }

                        PlayClip(VulcanSfx[Random.Range(0, VulcanSfx.Length)], true);
                        GunLeftShotFired = false;

                    }

                    CannonROF = 0;

                }
            }

            // rail gun
            if (CannonWeaponType == CannonWeapon.RailGun && UsingEnergyWeapon == false)
            {

                // RailGun follows the same flow as Vulcan, apart from the RailGunShot pool, the
                // shot name and RailGunSfx.
                if (CannonROF >= (1 / CurrentCannonROF))
                {

                    // if the shooting stopped then set it back.
                    if (EnergyIndicator.EnergyShootingStopped == true)
                    {

                        EnergyIndicator.EnergyShootingStopped = false;

                    }

                    // if energy value is less than 100% then add on energy level
                    if (EnergyIndicator.HeatValue < 1)
                    {

                        EnergyIndicator.HeatValue += CannonShotEnergyUse;

                    }

                    // fire bools for shots, ensures it alternates shots.

                    // fire left shot
                    if (GunLeftShotFired == false)
                    {

                        for (int i = 0; i < LeftProjectileTurretsPos.Count; i++)
                        {

                            // shot in pool
                            RailGunShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.RailGunShot);

                            // shot control
                            GunShotController = RailGunShot.GetComponent<PlayerGunShotController>();

                            GunShotController.PooledObjectControl = PooledObjectControl;

                            // rename shot 
                            RailGunShot.name = "RailGun";

                            GunShotController.ShotRange = WeaponShotRange;
                            GunShotController.ShotSpeed = WeaponShotSpeed;
                            GunShotController.ShotDamage = CannonDamage;

                            RailGunShot.transform.position = LeftProjectileTurretsPos[i].position;
                            RailGunShot.transform.rotation = LeftProjectileTurretsPos[i].rotation;

                            GunShotController.InitialFirePos = LeftProjectileTurretsPos[i].position;

                            if (CurrentLeadTarget != null)
                            {

                                GunShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                GunShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                            {


                                if (CannonMuzzleFlashControl[s].FlashShown == false)
                                {

                                    CannonMuzzleFlash[s].transform.position = LeftProjectileTurretsPos[i].position;
                                    CannonMuzzleFlash[s].transform.rotation = LeftProjectileTurretsPos[i].transform.rotation;
                                    CannonMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }




                            RailGunShot.SetActive(true);


                        }

                        PlayClip(RailGunSfx[Random.Range(0, RailGunSfx.Length)], true);
                        GunLeftShotFired = true;

                    }

                    // right shot
                    else
                    {

                        for (int i = 0; i < RightProjectileTurretsPos.Count; i++)
                        {

                            RailGunShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.RailGunShot);

                            // shot control
                            GunShotController = RailGunShot.GetComponent<PlayerGunShotController>();

                            GunShotController.PooledObjectControl = PooledObjectControl;

                            // rename shot 
                            RailGunShot.name = "RailGun";

                            GunShotController.ShotRange = WeaponShotRange;
                            GunShotController.ShotSpeed = WeaponShotSpeed;
                            GunShotController.ShotDamage = CannonDamage;

                            RailGunShot.transform.position = RightProjectileTurretsPos[i].position;
                            RailGunShot.transform.rotation = RightProjectileTurretsPos[i].rotation;

                            GunShotController.InitialFirePos = RightProjectileTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                GunShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                GunShotController.Target = null;

                            }


                            // muzzle flash

                            for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                            {


                                if (CannonMuzzleFlashControl[s].FlashShown == false)
                                {

                                    CannonMuzzleFlash[s].transform.position = RightProjectileTurretsPos[i].position;
                                    CannonMuzzleFlash[s].transform.rotation = RightProjectileTurretsPos[i].transform.rotation;
                                    CannonMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }

                            RailGunShot.SetActive(true);

                        }

                        PlayClip(RailGunSfx[Random.Range(0, RailGunSfx.Length)], true);
                        GunLeftShotFired = false;

                    }

                    CannonROF = 0;

                }
            }

            // thermal cannon

            if (CannonWeaponType == CannonWeapon.ThermalCannon && UsingEnergyWeapon == false)
            {

                // ThermalCannon follows the same flow as Vulcan, apart from the ThermalCannonShot
                // pool, the shot name and ThermalCannonSfx.
                if (CannonROF >= (1 / CurrentCannonROF))
                {

                    // if the shooting stopped then set it back.
                    if (EnergyIndicator.EnergyShootingStopped == true)
                    {

                        EnergyIndicator.EnergyShootingStopped = false;

                    }

                    // if energy value is less than 100% then add on energy level
                    if (EnergyIndicator.HeatValue < 1)
                    {

                        EnergyIndicator.HeatValue += CannonShotEnergyUse;

                    }

                    // fire bools for shots, ensures it alternates shots.

                    // fire left shot
                    if (GunLeftShotFired == false)
                    {

                        for (int i = 0; i < LeftProjectileTurretsPos.Count; i++)
                        {

                            // shot in pool
                            ThermalCannon = PooledObjectControl.GetPooledInstance(PooledObjectControl.ThermalCannonShot);

                            // shot control
                            GunShotController = ThermalCannon.GetComponent<PlayerGunShotController>();

                            GunShotController.PooledObjectControl = PooledObjectControl;

                            // rename shot 
                            ThermalCannon.name = "ThermalCannon";

                            GunShotController.ShotRange = WeaponShotRange;
                            GunShotController.ShotSpeed = WeaponShotSpeed;
                            GunShotController.ShotDamage = CannonDamage;

                            ThermalCannon.transform.position = LeftProjectileTurretsPos[i].position;
                            ThermalCannon.transform.rotation = LeftProjectileTurretsPos[i].rotation;

                            GunShotController.InitialFirePos = LeftProjectileTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                GunShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                GunShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                            {


                                if (CannonMuzzleFlashControl[s].FlashShown == false)
                                {

                                    CannonMuzzleFlash[s].transform.position = LeftProjectileTurretsPos[i].position;
                                    CannonMuzzleFlash[s].transform.rotation = LeftProjectileTurretsPos[i].transform.rotation;
                                    CannonMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }



                            ThermalCannon.SetActive(true);


                        }

                        PlayClip(ThermalCannonSfx[Random.Range(0, ThermalCannonSfx.Length)], true);
                        GunLeftShotFired = true;

                    }

                    // right shot
                    else
                    {

                        for (int i = 0; i < RightProjectileTurretsPos.Count; i++)
                        {

                            ThermalCannon = PooledObjectControl.GetPooledInstance(PooledObjectControl.ThermalCannonShot);

                            // shot control
                            GunShotController = ThermalCannon.GetComponent<PlayerGunShotController>();

                            GunShotController.PooledObjectControl = PooledObjectControl;

                            // rename shot 
                            ThermalCannon.name = "ThermalCannon";

                            GunShotController.ShotRange = WeaponShotRange;
                            GunShotController.ShotSpeed = WeaponShotSpeed;
                            GunShotController.ShotDamage = CannonDamage;

                            ThermalCannon.transform.position = RightProjectileTurretsPos[i].position;
                            ThermalCannon.transform.rotation = RightProjectileTurretsPos[i].rotation;

                            GunShotController.InitialFirePos = RightProjectileTurretsPos[i].position;

                            // targeting system
                            if (CurrentLeadTarget != null)
                            {

                                GunShotController.Target = CurrentLeadTarget.transform;

                            }
                            else
                            {

                                GunShotController.Target = null;

                            }

                            // muzzle flash

                            for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                            {


                                if (CannonMuzzleFlashControl[s].FlashShown == false)
                                {

                                    CannonMuzzleFlash[s].transform.position = RightProjectileTurretsPos[i].position;
                                    CannonMuzzleFlash[s].transform.rotation = RightProjectileTurretsPos[i].transform.rotation;
                                    CannonMuzzleFlashControl[s].ShowFlash();

                                    break;

                                }

                            }


                            ThermalCannon.SetActive(true);

                        }

                        PlayClip(ThermalCannonSfx[Random.Range(0, ThermalCannonSfx.Length)], true);
                        GunLeftShotFired = false;

                    }

                    CannonROF = 0;

                }
            }

            // ripper.
            // fires single ripper big shot, similar to a sniper.

            if (CannonWeaponType == CannonWeapon.Ripper && UsingEnergyWeapon == false)
            {

                // Ripper fires one shot per volley instead of one per turret, and leaves
                // GunLeftShotFired unchanged.
                if (CannonROF >= (1 / CurrentCannonROF))
                {

                    // if the shooting stopped then set it back.
                    if (EnergyIndicator.EnergyShootingStopped == true)
                    {

                        EnergyIndicator.EnergyShootingStopped = false;

                    }

                    // if energy value is less than 100% then add on energy level
                    if (EnergyIndicator.HeatValue < 1)
                    {

                        EnergyIndicator.HeatValue += CannonShotEnergyUse;

                    }

                    // shot in pool, placed between the two projectile turrets
                    RipperShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.RipperShot);

                    // The shot spawns at the midpoint of element 0 of the two projectile lists,
                    // e.g. turrets at (−2, 0, 5) and (2, 0, 5) give (0, 0, 5). Both lists need at
                    // least one entry. The midpoint is not an aimed turret, so after copying the
                    // right turret's rotation, LookAt turns the shot toward MousePos.
                    RipperShot.transform.position = (RightProjectileTurretsPos[0].position + LeftProjectileTurretsPos[0].position) / 2.0f;
                    RipperShot.transform.rotation = RightProjectileTurretsPos[0].rotation;
                    RipperShot.transform.LookAt(MousePos);

                    // shot control
                    PlayerGunShotController RipperShotControl = RipperShot.GetComponent<PlayerGunShotController>();

                    RipperShotControl.PooledObjectControl = PooledObjectControl;

                    // rename shot 
                    RipperShot.name = "RipperShot";

                    RipperShotControl.ShotRange = WeaponShotRange;
                    RipperShotControl.ShotSpeed = WeaponShotSpeed;
                    RipperShotControl.ShotDamage = CannonDamage;

                    // InitialFirePos is the midpoint spawn position, not either turret's position.
                    RipperShotControl.InitialFirePos = RipperShot.transform.position;

                    if (CurrentLeadTarget != null)
                    {

                        // Same lead-target rule as the other weapons: a missing lead target clears
                        // Target on the reused shot.
                        RipperShotControl.Target = CurrentLeadTarget.transform;

                    }
                    else
                    {

                        RipperShotControl.Target = null;

                    }

                    RipperShot.SetActive(true);

                    // muzzle flash


                    for (int i = 0; i < RightProjectileTurretsPos.Count; i++)
                    {


                        // Every projectile turret on both sides takes a free flash for this one
                        // shot, right side first. If there are too few free flashes, the left
                        // turrets are the ones left without.
                        for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                        {


                            if (CannonMuzzleFlashControl[s].FlashShown == false)
                            {

                                CannonMuzzleFlash[s].transform.position = RightProjectileTurretsPos[i].position;
                                CannonMuzzleFlash[s].transform.rotation = RightProjectileTurretsPos[i].transform.rotation;
                                CannonMuzzleFlashControl[s].ShowFlash();

                                break;

                            }

                        }


                    }

                    for (int i = 0; i < LeftProjectileTurretsPos.Count; i++)
                    {


                        for (int s = 0; s < CannonMuzzleFlashControl.Count; s++)
                        {


                            if (CannonMuzzleFlashControl[s].FlashShown == false)
                            {

                                CannonMuzzleFlash[s].transform.position = LeftProjectileTurretsPos[i].position;
                                CannonMuzzleFlash[s].transform.rotation = LeftProjectileTurretsPos[i].transform.rotation;
                                CannonMuzzleFlashControl[s].ShowFlash();

                                break;

                            }

                        }


                    }



                    // One sound plays per shot, with randomised pitch; RipperSfx must not be
                    // empty.
                    PlayClip(RipperSfx[Random.Range(0, RipperSfx.Length)], true);

                    CannonROF = 0;

                }

            }

        }
        else
        {

            // energy usage stopped.
            EnergyIndicator.EnergyShootingStopped = true;

            // When the fire button is not pressed, or CanFire is false, EnergyShootingStopped is
            // set every frame and any beam is torn down.
            TurnOffLasers();

        }

    }

    /// <summary>
    /// Each energy turret's LineRenderer is disabled and collapsed to a zero-length segment at the
    /// turret, so an old endpoint does not show before FireLaser sets a new one. A turret without a
    /// LineRenderer makes GetComponent return null and the access throw. This runs every frame the
    /// beam is not drawing, so each step checks the current state first.
    /// </summary>
    public void TurnOffLasers()
    {

        for (int i = 0; i < RightEnergyTurretsPos.Count; i++)
        {

            Laser = RightEnergyTurretsPos[i].GetComponent<LineRenderer>();

            if (Laser.enabled == true)
            {

                Laser.enabled = false;

            }

            Laser.SetPosition(0, Laser.transform.position);
            Laser.SetPosition(1, Laser.transform.position);

        }

        for (int i = 0; i < LeftEnergyTurretsPos.Count; i++)
        {

            Laser = LeftEnergyTurretsPos[i].GetComponent<LineRenderer>();

            if (Laser.enabled == true)
            {

                Laser.enabled = false;

            }

            Laser.SetPosition(0, Laser.transform.position);
            Laser.SetPosition(1, Laser.transform.position);

        }

        // The hit effect, the muzzle effects and the looping sound are stopped together with the
        // lines.
        if (IonLaserHitEffect.activeInHierarchy == true)
        {

            IonLaserHitEffect.SetActive(false);

        }

        foreach (GameObject LaserEffects in LaserMuzzleEffects)
        {

            if (LaserEffects.activeInHierarchy == true)
            {

                LaserEffects.SetActive(false);

            }

        }


        if (IonBeamAS.isPlaying == true)
        {

            IonBeamAS.Stop();

        }

    }


    // draws the lasers and places position for hit effect.
    public void FireLaser(Vector3 AimPoint)
    {

        // Unlike projectile volleys, the beam draws from every energy turret on both sides at
        // once, each line ending at the same AimPoint.
        for (int i = 0; i < RightEnergyTurretsPos.Count; i++)
        {

            Laser = RightEnergyTurretsPos[i].GetComponent<LineRenderer>();

            if (Laser.enabled == false)
            {

                Laser.enabled = true;

            }

            // The line's start point is read from the turret every frame, so the beam follows the
            // turret as the ship moves.
            Laser.SetPosition(0, Laser.transform.position);
            Laser.SetPosition(1, AimPoint);

        }

        for (int i = 0; i < LeftEnergyTurretsPos.Count; i++)
        {

            Laser = LeftEnergyTurretsPos[i].GetComponent<LineRenderer>();

            if (Laser.enabled == false)
            {

                Laser.enabled = true;

            }

            Laser.SetPosition(0, Laser.transform.position);
            Laser.SetPosition(1, AimPoint);

        }

        // don't show ion effects in cockpit view.
        if (ShipControl.CockPitView == false)
        {

            // Muzzle effects are switched on only outside cockpit view. This method only ever
            // turns them on; TurnOffLasers is what turns them off.
            foreach (GameObject LaserEffects in LaserMuzzleEffects)
            {

                if (LaserEffects.activeInHierarchy == false)
                {

                    LaserEffects.SetActive(true);

                }

            }

        }

        if (IonLaserHitEffect.activeInHierarchy == false)
        {

            IonLaserHitEffect.SetActive(true);

        }

        // The hit effect moves to AimPoint even when that is the 750-unit fallback, so it also
        // appears in empty space when the cast finds nothing.
        IonLaserHitEffect.transform.position = AimPoint;


    }

    // if the weapon has been overheated then flash in other spot.
    public void WeaponEnergyGone()
    {

        // Shooting calls this every frame while heat is at or above 1. PingPong with a factor of
        // 3.5 blends the text between red and clear over a cycle of about 0.57 s.
        OverHeatTextArea.color = Color.Lerp(Color.red, Color.clear, Mathf.PingPong(Time.time * 3.5f, 1));

    }

    /// <summary>
    /// Each stat is base plus base times its mod, e.g. energy damage 10 with
    /// WeaponDamageModIncrease 0.25 gives 12.5, and energy rate 4 with WeaponROFModIncrease 0.5
    /// gives 6 shots per second. Start computes heat costs and counter seeds from these rates only
    /// once, so a later call changes damage and rate but not heat per volley.
    /// </summary>
    public void UpdateWeaponStats()
    {

        EnergyDamage = GameData.GameManager.EnergyWeaponDamage + GameData.GameManager.EnergyWeaponDamage * GameData.GameManager.WeaponDamageModIncrease;
        CannonDamage = GameData.GameManager.CannonWeaponDamage + GameData.GameManager.CannonWeaponDamage * GameData.GameManager.WeaponDamageModIncrease;

        CurrentEnergyROF = GameData.GameManager.EnergyWeaponROF + GameData.GameManager.EnergyWeaponROF * GameData.GameManager.WeaponROFModIncrease;
        CurrentCannonROF = GameData.GameManager.CannonWeaponROF + GameData.GameManager.CannonWeaponROF * GameData.GameManager.WeaponROFModIncrease;

        // fill in string names

        if (EnergyWeaponType == EnergyWeapon.IonLaser || EnergyWeaponType == EnergyWeapon.PlasmaBolt || EnergyWeaponType == EnergyWeapon.ParticleBlaster || EnergyWeaponType == EnergyWeapon.PlasmaCutter)
        {

            // The enum test is true for every declared member, so the name is copied from GameData
            // whenever the type holds a defined value.
            EnergyWeaponName = GameData.GameManager.EnergyWeaponName;

        }


        if (CannonWeaponType == CannonWeapon.Vulcan || CannonWeaponType == CannonWeapon.Ripper || CannonWeaponType == CannonWeapon.ThermalCannon || CannonWeaponType == CannonWeapon.RailGun)
        {

            CannonWeaponName = GameData.GameManager.CannonWeaponName;

        }

        // Both weapon name texts are set to the energy weapon name whichever group is selected.
        // Start pairs this with UsingEnergyWeapon = true so the text matches.
        ModuleName.text = GameData.GameManager.CurrentModuleName;

        CurrentWeaponNameText.text = EnergyWeaponName.ToUpper();
        CockPitCurrentWeaponNameText.text = EnergyWeaponName.ToUpper();

    }

    /// <summary>
    /// All weapon sounds go through WeaponAudioSource. PlayOneShot lets the clips of successive
    /// volleys overlap instead of one stopping the other, and plays at volume scale 1.
    /// </summary>
    public void PlayClip(AudioClip Clip, bool RandomPitch)
    {

        if (RandomPitch == true)
        {

            // Pitch is picked between 0.9 and 1.1, so repeated volleys of the same clip sound
            // slightly different.
            WeaponAudioSource.pitch = Random.Range(0.9f, 1.1f);

        }
        else
        {

            WeaponAudioSource.pitch = 1.0f;


        }

        WeaponAudioSource.PlayOneShot(Clip, 1);



    }

}
