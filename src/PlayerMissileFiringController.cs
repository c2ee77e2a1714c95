/*
 * Fires missiles from two alternating launch points when the fire button is pressed. Firing is
 * limited by a rate timer and by the missile count held in GameData.GameManager. Start finds the
 * HUD elements by tag, sets the reload cap, and copies the weapon type, rate, damage and name from
 * game data. When DialogueOn is false, each Update advances the fire timer, aims the launch points
 * at the weapon controller's mouse position, configures a pooled missile and lowers the shared
 * count. At zero missiles it plays a sound, triggers the reload animation and starts a five-second
 * timer that ends in ReloadMissiles, which refills to the cap; UpdateMissileInfo mirrors the count
 * into both HUD texts after each change.
 */
using UnityEngine;
using TMPro;

public class PlayerMissileFiringController : MonoBehaviour
{
    private Rewired.Player PlayerInput;
    private InventoryController PlayerInventory;
    private PlayerWeaponController PlayerWeaponControl;
    private ShipMovement ShipControl;
    private PooledObjectController PooledObjectControl;
    private CurrentTargetController CurrentSelectedTarget;
    public TertiaryWeapon TertiaryWeaponType;
    public Transform[] MissileFiringLocations;
    /// <summary>
    /// Flips after every shot: false sends the next missile from index 0, true from index 1, so
    /// MissileFiringLocations needs at least two entries.
    /// </summary>
    private bool LeftFired;

    public TextMeshProUGUI MissileCountArea,CockPitMissileCountArea;
    [HideInInspector]
    public TextMeshProUGUI MissileNameArea;
    public TextMeshProUGUI CockpitMissileNameArea;
    /// <summary>
    /// Seconds since the last shot, compared against 1 / MissileFireROF; it stops growing once it
    /// reaches that interval.
    /// </summary>
    private float MissileFireTimer;
    /// <summary>
    /// MissileFireROF is shots per second, so 2 gives a 0.5 s gap; with 0 the interval is infinite
    /// in float math and firing never unlocks.
    /// </summary>
    public float MissileFireROF, MissileDamage, MissileSpeed;
    public string MissileName;
    public bool CanFireMissile,DialogueOn;
    private WeaponType CurrentTertiaryWeaponType;
    private GameObject Missile;
    private MissileController MissileControl;

    private TextMeshProUGUI NoMissilesTextBox;
    /// <summary>
    /// Latch so the empty sound, reload animation and reload timer start once per empty spell; only
    /// ReloadMissiles clears it.
    /// </summary>
    public bool NoMissiles;
    private float NoMissileNotificationTimer;
    public AudioClip NoMissilesSFX,MissilesReloadedSFX;

    public enum TertiaryWeapon{StandardMissile,StasisMissile,ThermalMissile,HeavyMissile}

    /// <summary>
    /// Count that ReloadMissiles writes back into the shared store.
    /// </summary>
    private int MaxMissilesAllowed;
    public Animator MissileReloadImageAnim;
    private float ReloadTimer,ReloadTime = 5f;
    private bool StartReloadTimer;

    private void Start()
    {
        // Each lookup needs an object with that tag in the scene; if one is missing, the
        // GetComponent call on null throws.
        PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        MissileReloadImageAnim = GameObject.FindGameObjectWithTag("MissileReloadImg").GetComponent<Animator>();
        NoMissilesTextBox = GameObject.FindGameObjectWithTag("NoMissilesText").GetComponent<TextMeshProUGUI>();
        MissileNameArea = GameObject.FindGameObjectWithTag("CurrentMissileText").GetComponent<TextMeshProUGUI>();
        MissileCountArea = GameObject.FindGameObjectWithTag("CurrentMissileCountText").GetComponent<TextMeshProUGUI>();

        // The saved count doubles as the reload cap: an empty store starts at 3, otherwise the cap
        // modifier raises the cap above it, e.g. 10 saved plus a modifier of 2 reloads to 12. The
        // saved count itself is left as it is, so it does not grow with every level loaded.
        if(GameData.GameManager.Missiles == 0)
        {
            GameData.GameManager.Missiles += 3;
            MaxMissilesAllowed = GameData.GameManager.Missiles;
        }
        else
        {
            MaxMissilesAllowed = GameData.GameManager.Missiles + (int)GameData.GameManager.MissileCapModIncrease;
        }

        StartReloadTimer = false;

        NoMissilesTextBox.color = Color.clear;
        NoMissiles = false;

        PlayerInventory = GetComponent<InventoryController>();
        ShipControl = GetComponent<ShipMovement>();
        // Input comes from ShipMovement's PlayerID, so ShipMovement must sit on the same object.
        PlayerInput = Rewired.ReInput.players.GetPlayer(ShipControl.PlayerID);
        CurrentSelectedTarget = GetComponent<CurrentTargetController>();
        PlayerWeaponControl = GetComponent<PlayerWeaponController>();
        CanFireMissile = false;
        // Runs after the cap setup, so the HUD already shows the three missiles given to an empty
        // store.
        UpdateMissileInfo();
        DialogueOn = false;

        // Maps GameData's enum onto the local one; the zero comparison matches whichever GameData
        // member has the underlying value 0, and if no branch matches, the inspector value stays.
        if(GameData.GameManager.TertiaryWeaponType == 0)
        {
            TertiaryWeaponType = TertiaryWeapon.StandardMissile;
        }
        if(GameData.GameManager.TertiaryWeaponType == GameData.TertiaryWeapon.HeavyMissile)
        {
            TertiaryWeaponType = TertiaryWeapon.HeavyMissile;
        }
        if(GameData.GameManager.TertiaryWeaponType == GameData.TertiaryWeapon.StasisMissile)
        {
            TertiaryWeaponType = TertiaryWeapon.StasisMissile;
        }
        if(GameData.GameManager.TertiaryWeaponType == GameData.TertiaryWeapon.ThermalMissile)
        {
            TertiaryWeaponType = TertiaryWeapon.ThermalMissile;
        }
        // These overwrite any inspector values for rate, damage and name.
        MissileFireROF = GameData.GameManager.TertiaryWeaponROF;
        MissileDamage = GameData.GameManager.TertiaryWeaponDamage;
        MissileName = GameData.GameManager.TertiaryWeaponName;

        MissileNameArea.text = MissileName.ToUpper();
        CockpitMissileNameArea.text = MissileName.ToUpper();
    }

    /// <summary>
    /// Writes the shared count into both the HUD and cockpit texts; call it after any change to
    /// GameData.GameManager.Missiles.
    /// </summary>
    public void UpdateMissileInfo()
    {
        MissileCountArea.text = GameData.GameManager.Missiles.ToString();
        CockPitMissileCountArea.text = GameData.GameManager.Missiles.ToString();

    }

    void Update()
    {
        // With a dialogue open, nothing below runs, so the fire timer, the reload timer and the
        // blinking all pause.
        if(DialogueOn == false)
        {
            // Example: ROF 2 gives a 0.5 s interval; after 0.5 s CanFireMissile turns true and
            // stays true until a shot resets the timer.
            if (MissileFireTimer < 1 / MissileFireROF)
            {
                MissileFireTimer += Time.deltaTime;
                CanFireMissile = false;
            }
            else if (MissileFireTimer >= 1 / MissileFireROF)
            {
                CanFireMissile = true;
            }
            // Re-aimed every frame so the rotation copied onto a new missile points at the mouse
            // position.
            for (int i = 0; i < MissileFiringLocations.Length; i++)
            {
                MissileFiringLocations[i].transform.LookAt(PlayerWeaponControl.MousePos);
            }
            if (PlayerInput.GetButtonDown("FireMissile") && CanFireMissile)
            {
                if(GameData.GameManager.Missiles > 0)
                {
                    // Each enum value picks its own pool list.
                    if(TertiaryWeaponType == TertiaryWeapon.StandardMissile)
                    {
                        Missile = PooledObjectControl.GetPooledInstance(PooledObjectControl.StandardMissiles);
                    }
                    if(TertiaryWeaponType == TertiaryWeapon.HeavyMissile)
                    {  
                        Missile = PooledObjectControl.GetPooledInstance(PooledObjectControl.HeavyMissiles);
                    }
                    if(TertiaryWeaponType == TertiaryWeapon.StasisMissile)
                    {
                        Missile = PooledObjectControl.GetPooledInstance(PooledObjectControl.StasisMissiles);
                    }
                    if(TertiaryWeaponType == TertiaryWeapon.ThermalMissile)
                    {
                        Missile = PooledObjectControl.GetPooledInstance(PooledObjectControl.ThermalMissiles);
                    }
                    // The pooled object must carry a MissileController, or the field writes below
                    // throw.
                    MissileControl = Missile.GetComponent<MissileController>();
                    MissileControl.MissileDamage = MissileDamage;
                    MissileControl.MissileSpeed = MissileSpeed;
                    MissileControl.MissileRange = PlayerWeaponControl.WeaponShotRange;
                    MissileControl.FiredByPlayer = true;

                    // Example: the first shot finds LeftFired false and uses index 0, the second
                    // uses index 1, then back to 0.
                    if(LeftFired)
                    {
                        MissileControl.InitialFiredPos = MissileFiringLocations[1].position;
                        Missile.transform.position = MissileFiringLocations[1].position;
                        Missile.transform.rotation = MissileFiringLocations[1].rotation;
                    }
                    else
                    {
                        MissileControl.InitialFiredPos = MissileFiringLocations[0].position;
                        Missile.transform.position = MissileFiringLocations[0].position;
                        Missile.transform.rotation = MissileFiringLocations[0].rotation;
                    }
                    LeftFired = !LeftFired;
                    // Position and rotation are set before activation so the missile appears at
                    // the launch point.
                    Missile.SetActive(true);
                    // A target is handed over only when one is currently selected.
                    if(CurrentSelectedTarget.CurrentSelectedTarget != null)
                    {
                        MissileControl.Target = CurrentSelectedTarget.CurrentSelectedTarget;
                    }
                    // The timer reset makes the next shot wait a full interval.
                    GameData.GameManager.Missiles -= 1;
                    UpdateMissileInfo();
                    MissileFireTimer = 0;
                }
                else if(GameData.GameManager.Missiles <= 0)
                {
                    if(NoMissiles == false)
                    {
                        NoMissiles = true;
                        AudioManager.AudioControl.PlayClip(NoMissilesSFX);
                        MissileReloadImageAnim.SetTrigger("Reload");
                        StartReloadTimer = true;
                    }
                }
            } 
            else if(GameData.GameManager.Missiles <= 0 && NoMissiles == false)
            {
                NoMissiles = true;
                AudioManager.AudioControl.PlayClip(NoMissilesSFX);
                MissileReloadImageAnim.SetTrigger("Reload");
                StartReloadTimer = true;
            }

            // PingPong(Time.time * 5, 1) sweeps 0→1→0 every 0.4 s; the three-second counter forces
            // one clear frame and then the blinking continues until ReloadMissiles clears
            // NoMissiles.
            if(NoMissiles == true)
            {
                NoMissilesTextBox.color = Color.Lerp(Color.clear, Color.red, Mathf.PingPong(Time.time * 5, 1));
                NoMissileNotificationTimer += Time.deltaTime;
                if(NoMissileNotificationTimer >= 3)
                {
                    NoMissileNotificationTimer = 0;
                    NoMissilesTextBox.color = Color.clear;
                }
            }
            // Five seconds after the empty latch, the store refills and the timer resets for the
            // next time.
            if(StartReloadTimer == true)
            {
                ReloadTimer += Time.deltaTime;
                if(ReloadTimer >= ReloadTime)
                {
                    ReloadMissiles();
                    ReloadTimer = 0;
                    StartReloadTimer = false;
                }
            }
        }
    }

    /// <summary>
    /// Sets the count to the cap rather than adding to it. Calling it directly does not clear
    /// StartReloadTimer, so a reload timer already running will still refill again when it ends.
    /// </summary>
    public void ReloadMissiles()
    {
        GameData.GameManager.Missiles = MaxMissilesAllowed;
        AudioManager.AudioControl.PlayClip(MissilesReloadedSFX);
        NoMissilesTextBox.color = Color.clear;
        NoMissiles = false;
        UpdateMissileInfo();
    }
}
