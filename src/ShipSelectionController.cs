/*
 * Drives a hangar screen where the player browses eight ship types, sees each one's base stats on
 * sliders, and picks one optional module. Ship types are identified by a number from 0 to 7, which
 * indexes ShipsToSelect and picks which stat object the long if-chains read. Browsing changes only
 * CurrentSelectedShipPlaceInList, while SaveShipIntoGameManager and UpdateAvailableModules read
 * the ship number held in GameData.GameManager.CurrentShip. Each module button calls one Select
 * method, and that method writes a full set of module values into GameData.GameManager, so only
 * the last module chosen is in effect. Start shows the stored ship and resets the module choice to
 * none; later calls come from UI buttons and hover events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Expects ScrollRectUpdate, MissionBriefController and ShipLoadOutController on the same
/// GameObject, a main camera with an AudioSource, and an object tagged "EventSystem" in the scene.
/// </summary>
public class ShipSelectionController : MonoBehaviour
{
    ShipLoadOutController ShipLoadOutControl;
    //Ship Types
    UlexShip UlexBaseShipStats = new UlexShip();
    /// <summary>
    /// These per-type stat objects, with the Ulex one above, are the only stat source that
    /// SaveShipIntoGameManager and SetDescriptionText read. The ship number picks the object: 0
    /// Ulex, 1 Nox, 2 Hotham, 3 Raith, 4 Ajax, 5 FoxFire, 6 Gladius, 7 Revenant.
    /// </summary>
    NoxShip NoxBaseShipStats = new NoxShip();
    HothamShip HothamBaseShipStats = new HothamShip();
    RaithShip RaithBaseShipStats = new RaithShip();
    AjaxShip AjaxBaseShipStats = new AjaxShip();
    FoxFireShip FoxFireBaseShipStats = new FoxFireShip();
    GladiusShip GladiusBaseShipStats = new GladiusShip();
    RevenantShip RevenantBaseShipStats = new RevenantShip();

    public UlexShip UlexStats;
    public NoxShip NoxStats;
    public HothamShip HothamStats;
    public RaithShip RaithStats;
    public AjaxShip AjaxStats;
    public FoxFireShip FoxFireStats;
    public GladiusShip GladiusStats;
    public RevenantShip RevenantStats;

    //Ship Stats Sliders
    //Weapons
    public Slider EnergyDamageSlider;
    /// <summary>
    /// Each Text next to a slider shows that slider's value as a string. SetDescriptionText
    /// refreshes these texts after it sets the sliders.
    /// </summary>
    public Text EnergyDamageChangeText;
    public Slider EnergyROFSlider;
    public Text EnergyROFChangeText;
    public Slider CannonDamageSlider;
    public Text CannonDamageChangeText;
    public Slider CannonROFSlider;
    public Text CannonROFChangeText;

    //Ship Maintenance
    public Slider ShieldCapacitySlider;
    public Text ShieldCapacityChangeText;
    public Slider ShieldRechargeSlider;
    public Text ShieldRechargeChangeText;
    public Slider HullStrengthSlider;
    public Text HullStrengthChangeText;

    //Ship Utility
    public Slider MaxSpeedSlider;
    public Text MaxSpeedChangeText;
    public Slider FuelRechargeSlider;
    public Text FuelRechargeChangeText;

    public AudioClip ChargeShipBoosters;
    public AudioClip BlastOut;
    /// <summary>
    /// Assigned in Start from the main camera, so a scene whose main camera has no AudioSource
    /// leaves this null.
    /// </summary>
    AudioSource AS;

    //Values Output
    public float MaxSpeed;
    /// <summary>
    /// These fields are written only by SaveShipIntoGameManager and hold the values it last copied
    /// out, so they are stale until that method runs.
    /// </summary>
    public float EnergyROF;
    public float CannonROF;
    public float EnergyDamage;
    public float CannonDamage;
    public float FuelRecharge;
    public float MaxShield;
    public float ShieldRecharge;
    public float MaxHull;

    //Ship Selection code
    MissionBriefController MissionBriefControl;
    public List<Button> PurchasedShips = new List<Button>();
    /// <summary>
    /// Indexed by ship number, so it needs at least eight entries in the 0–7 order above, or Start
    /// and the Select methods throw an index-out-of-range exception.
    /// </summary>
    public List<GameObject> ShipsToSelect = new List<GameObject>();
    public List<GameObject> ShipsInHangar = new List<GameObject>();
    public float ShipChangeSpeed = 10f;
    public GameObject CurrentSelectedShip;
    ScrollRectUpdate ScrollUpdate;
    public Transform SelectedShipTransformPos;
    public Transform UnSelectedShipTransformPos;
    public List<ParticleSystem> SelectedShipsBurners = new List<ParticleSystem>();
    public bool NextShip;
    public bool PreviousShip;
    public int CurrentSelectedShipPlaceInList;
    /// <summary>
    /// ShipButtons and ShipScrollValues are parallel lists. ShipScrollValues must have at least as
    /// many entries as ShipButtons, because Update indexes both with the same i.
    /// </summary>
    public List<Button> ShipButtons = new List<Button>();
    public List<float> ShipScrollValues = new List<float>();
    /// <summary>
    /// ShipChosen is reset to false in Start and set to true only when SaveShipIntoGameManager
    /// finishes.
    /// </summary>
    public bool CheckStatus;
    public Text SelectedObjectDescription;
    public Text SelectedObjectName;
    public Text SelectedObjectStats;
    public bool ShipChosen;
    EventSystem es;



    //Ships descriptions
    [Multiline(10)]
    public string UlexDescription;
    /// <summary>
    /// Shown in SelectedObjectDescription when the matching ship number is browsed.
    /// </summary>
    [Multiline(10)]
    public string NoxDescription;
    [Multiline(10)]
    public string HothamDescription;
    [Multiline(10)]
    public string RaithDescription;
    [Multiline(10)]
    public string AjaxDescription;
    [Multiline(10)]
    public string FoxFireDescription;
    [Multiline(10)]
    public string GladiusDescription;
    [Multiline(10)]
    public string RevenantDescription;

    //Module descriptions
    public Button ShieldCapacityButton;
    [Multiline(3)]
    public string ShieldCapDescription;
    public Button HullCapacityButton;
    [Multiline(3)]
    public string HullCapDescription;
    public Button FuelCapactiyButton;
    [Multiline(3)]
    public string FuelCapDescription;
    public Button WeaponCoolantButton;
    [Multiline(3)]
    public string WeaponCoolantModDescription;
    public Button WeaponROFButton;
    [Multiline(3)]
    public string WeaponROFModDescription;
    public Button WeaponDamageButton;
    [Multiline(3)]
    public string WeaponDamageModDescription;
    public Button MissileCapacityButton;
    [Multiline(3)]
    public string MissileCapModDescription;
    public Button ShipSpeedIncreaseButton;
    [Multiline(3)]
    public string ShipSpeedModDescription;
    public Button NoModButton;
    [Multiline(3)]
    public string NoModDescription;
    /// <summary>
    /// Shows either the committed module's description or a hover preview from SetModDescription.
    /// ReturnModDescription switches it back to the committed one.
    /// </summary>
    public Text ModDescriptionTextBox;
    /// <summary>
    /// Holds the description of the module most recently committed through a Select method, so the
    /// text can be restored after a hover preview.
    /// </summary>
    public string CurrentSelectedModDescription;
    /// <summary>
    /// The order matters: index i here matches case i in SetModDescription, ModAnims[i], and the
    /// unlock rule in UpdateAvailableModules, which enables a prefix of this list by ship number.
    /// </summary>
    public List<Button> AllModules = new List<Button>();
    /// <summary>
    /// Slots 0–7 mark the eight modules and slot 8 marks "no module". If the array has fewer than
    /// nine entries, choosing no module lights no marker.
    /// </summary>
    public Image[] ModSelectedImages;
    /// <summary>
    /// Parallel to AllModules, so it must be at least as long. Each animator needs a "Pulse"
    /// trigger.
    /// </summary>
    public Animator[] ModAnims;

    /// <summary>
    /// Fetches sibling components in Awake, so they exist before any Start method on this object
    /// runs.
    /// </summary>
    void Awake()
    {
        ScrollUpdate = GetComponent<ScrollRectUpdate>();
        MissionBriefControl = GetComponent<MissionBriefController>();
    }
    /// <summary>
    /// The order is required here. The ship index must be set before CurrentSelectedShip is looked
    /// up and before SetDescriptionText reads it.
    /// </summary>
    void Start()
    {
        AS = Camera.main.GetComponent<AudioSource>();

        ShipLoadOutControl = GetComponent<ShipLoadOutController>();
        // Starts on the ship stored in the game manager, so the screen opens on the previously
        // chosen ship.
        CurrentSelectedShipPlaceInList = GameData.GameManager.CurrentShip;
        // Throws if no GameObject carries the "EventSystem" tag, or if that object has no
        // EventSystem component.
        es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();
        ShipChosen = false;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();

        // All module markers are hidden first. SelectNoMod then lights slot 8 and writes all-zero
        // module values, so any earlier module choice in GameData.GameManager is cleared when the
        // screen opens.
        for(int i = 0; i < ModSelectedImages.Length; i++)
        {
            ModSelectedImages[i].enabled = false;
        }
        SelectNoMod();
    }

    /// <summary>
    /// Checks UI focus every frame, so the scroll view follows whichever ship button is focused,
    /// however the focus got there. Nothing happens when focus is on a non-ship object or on
    /// nothing.
    /// </summary>
    void Update()
    {
        for(int i = 0; i < ShipButtons.Count;i++)
        {
            if (es.currentSelectedGameObject == ShipButtons[i].gameObject)
            {
                // The scroll target comes from the same index in ShipScrollValues, so button 2
                // scrolls to ShipScrollValues[2].
                ScrollUpdate.SetScrollValueForShip(ShipScrollValues[i]);
            }
        }
    }
    ////ShipLoadOut
    public void UpdateAvailableModules()
    {
        //Set available modules
        SelectNoMod();
        //Re-enable all modules
        for (int i = 0; i < AllModules.Count; i++)
        {
            // Every module is unlocked first so a lock left by the previous ship cannot carry
            // over. SelectNoMod, called just before this, drops any module the new ship might not
            // allow.
            AllModules[i].interactable = true;

        }

        // The ship number from the game manager decides how many leading modules stay usable: ship
        // 0 keeps indices 0–1, ships 1–2 keep 0–2, ship 3 keeps 0–3, ships 4–5 keep 0–4, ship 6
        // keeps 0–5, and ship 7 keeps all. For example, with CurrentShip 3 and eight modules,
        // indices 4–7 become non-interactable. A number outside 0–7 matches no branch and leaves
        // every module enabled.
        for (int i = 0; i < AllModules.Count; i++)
        {
            if (GameData.GameManager.CurrentShip==0)
            {
                if (i > 1)
                {
                    AllModules[i].interactable = false;
                }
            }
            else if (GameData.GameManager.CurrentShip == 1 || GameData.GameManager.CurrentShip == 2)
            {
                if (i > 2)
                {
                    AllModules[i].interactable = false;
                }
            }
            else if (GameData.GameManager.CurrentShip == 3)
            {
                if (i > 3)
                {
                    AllModules[i].interactable = false;
                }
            }
            else if (GameData.GameManager.CurrentShip == 4 || GameData.GameManager.CurrentShip == 5)
            {
                if (i > 4)
                {
                    AllModules[i].interactable = false;
                }
            }
            else if (GameData.GameManager.CurrentShip == 6)
            {
                if (i > 5)
                {
                    AllModules[i].interactable = false;
                }
            }
            else if (GameData.GameManager.CurrentShip == 7)
            {
                AllModules[i].interactable = true;
            }
        }
        // Runs after the lock pass so that only modules left usable play the pulse animation.
        for (int i = 0; i < AllModules.Count; i++)
        {
            if (AllModules[i].interactable)
            {
                ModAnims[i].SetTrigger("Pulse");
            }
        }
        //Always Leave No Mod as option
        if (NoModButton.interactable == false)
        {
            // Runs after the lock loop, so NoModButton ends up usable even if the prefix rule
            // disabled it. It does not get a pulse from the loop above when that happens.
            NoModButton.interactable = true;
        }
    }




    /// <summary>
    /// Reads the ship number from GameData.GameManager.CurrentShip, not the browsed index. It
    /// copies that ship type's base stats into the output fields and writes the five chassis values
    /// back for levels to use. If the number is outside 0–7, no branch runs and the previous output
    /// values are written back. Module increases are not applied here; they stay in their own
    /// game-manager fields.
    /// </summary>
    public void SaveShipIntoGameManager()
    {
        if (GameData.GameManager.CurrentShip == 0) //Ulex
        {
            MaxSpeed = UlexBaseShipStats.BaseMaxSpeed;
            MaxShield = UlexBaseShipStats.BaseMaxShield;
            MaxHull = UlexBaseShipStats.BaseMaxHull;
            FuelRecharge = UlexBaseShipStats.FuelRecharge;
            ShieldRecharge = UlexBaseShipStats.ShieldRecharge;
        }
        if (GameData.GameManager.CurrentShip == 1) //Nox
        {
            MaxSpeed = NoxBaseShipStats.BaseMaxSpeed;
            MaxShield = NoxBaseShipStats.BaseMaxShield;
            MaxHull = NoxBaseShipStats.BaseMaxHull;
            FuelRecharge = NoxBaseShipStats.FuelRecharge;
            ShieldRecharge = NoxBaseShipStats.ShieldRecharge;
        }
        if (GameData.GameManager.CurrentShip == 2) //Hotham
        {
            MaxSpeed = HothamBaseShipStats.BaseMaxSpeed;
            MaxShield = HothamBaseShipStats.BaseMaxShield;
            MaxHull = HothamBaseShipStats.BaseMaxHull;
            FuelRecharge = HothamBaseShipStats.FuelRecharge;
            ShieldRecharge = HothamBaseShipStats.ShieldRecharge;
        }
        if (GameData.GameManager.CurrentShip == 3) //Raith
        {
            MaxSpeed = RaithBaseShipStats.BaseMaxSpeed;
            MaxShield = RaithBaseShipStats.BaseMaxShield;
            MaxHull = RaithBaseShipStats.BaseMaxHull;
            FuelRecharge = RaithBaseShipStats.FuelRecharge;
            ShieldRecharge = RaithBaseShipStats.ShieldRecharge;
        }
        if (GameData.GameManager.CurrentShip == 4) //Ajax
        {
            MaxSpeed = AjaxBaseShipStats.BaseMaxSpeed;
            MaxShield = AjaxBaseShipStats.BaseMaxShield;
            MaxHull = AjaxBaseShipStats.BaseMaxHull;
            FuelRecharge = AjaxBaseShipStats.FuelRecharge;
            ShieldRecharge = AjaxBaseShipStats.ShieldRecharge;
        }
        if (GameData.GameManager.CurrentShip == 5) //FoxFire
        {
            MaxSpeed = FoxFireBaseShipStats.BaseMaxSpeed;
            MaxShield = FoxFireBaseShipStats.BaseMaxShield;
            MaxHull = FoxFireBaseShipStats.BaseMaxHull;
            FuelRecharge = FoxFireBaseShipStats.FuelRecharge;
            ShieldRecharge = FoxFireBaseShipStats.ShieldRecharge;
        }
        if (GameData.GameManager.CurrentShip == 6) //Gladius
        {
            MaxSpeed = GladiusBaseShipStats.BaseMaxSpeed;
            MaxShield = GladiusBaseShipStats.BaseMaxShield;
            MaxHull = GladiusBaseShipStats.BaseMaxHull;
            FuelRecharge = GladiusBaseShipStats.FuelRecharge;
            ShieldRecharge = GladiusBaseShipStats.ShieldRecharge;
        }
        if (GameData.GameManager.CurrentShip == 7) //Revenant
        {
            MaxSpeed = RevenantBaseShipStats.BaseMaxSpeed;
            MaxShield = RevenantBaseShipStats.BaseMaxShield;
            MaxHull = RevenantBaseShipStats.BaseMaxHull;
            FuelRecharge = RevenantBaseShipStats.FuelRecharge;
            ShieldRecharge = RevenantBaseShipStats.ShieldRecharge;
        }
        //Weapons
        EnergyROF = GameData.GameManager.EnergyWeaponROF;
        // The weapon values come from the game manager, not from the ship type. They are copied
        // into the output fields only and are not written back below.
        EnergyDamage = GameData.GameManager.EnergyWeaponDamage;
        CannonROF = GameData.GameManager.CannonWeaponROF;
        CannonDamage = GameData.GameManager.CannonWeaponDamage;
        ////Save Values back into game manager for level use
        GameData.GameManager.ShipMaxSpeed = MaxSpeed;
        // Only the five chassis stats are written back, and ShipChosen is set last.
        GameData.GameManager.FuelRecharge = FuelRecharge;
        GameData.GameManager.ShipShieldCapacity = MaxShield;
        GameData.GameManager.ShieldRecharge = ShieldRecharge;
        GameData.GameManager.ShipHullCapacity = MaxHull;
        ShipChosen = true;
    }

    //Displaying Description Text
    public void SetDescriptionText()
    {
        // Uses the browsed index, not GameManager.CurrentShip, so browsing updates the panel
        // without committing a ship. A Unity Slider clamps an assigned value to its min/max range,
        // so each slider's range in the inspector must cover the stat values, or both the slider
        // and its text show the clamped number.
        if (CurrentSelectedShipPlaceInList == 0)
        {
            SelectedObjectDescription.text = UlexDescription;
            SelectedObjectName.text = "ULEX";
            ShieldCapacitySlider.value = UlexBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = UlexBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = UlexBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = UlexBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = UlexBaseShipStats.FuelRecharge;
        }
        if (CurrentSelectedShipPlaceInList == 1)
        {
            SelectedObjectDescription.text = NoxDescription;
            SelectedObjectName.text = "NOX";
            ShieldCapacitySlider.value = NoxBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = NoxBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = NoxBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = NoxBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = NoxBaseShipStats.FuelRecharge;
        }
        if (CurrentSelectedShipPlaceInList == 2)
        {
            SelectedObjectDescription.text = HothamDescription;
            SelectedObjectName.text = "HOTHAM";
            ShieldCapacitySlider.value = HothamBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = HothamBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = HothamBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = HothamBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = HothamBaseShipStats.FuelRecharge;
        }
        if (CurrentSelectedShipPlaceInList == 3)
        {
            SelectedObjectDescription.text = RaithDescription;
            SelectedObjectName.text = "RAITH";
            ShieldCapacitySlider.value = RaithBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = RaithBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = RaithBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = RaithBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = RaithBaseShipStats.FuelRecharge;
        }
        if (CurrentSelectedShipPlaceInList == 4)
        {
            SelectedObjectDescription.text = AjaxDescription;
            SelectedObjectName.text = "AJAX";
            ShieldCapacitySlider.value = AjaxBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = AjaxBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = AjaxBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = AjaxBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = AjaxBaseShipStats.FuelRecharge;
        }
        if (CurrentSelectedShipPlaceInList == 5)
        {
            SelectedObjectDescription.text = FoxFireDescription;
            SelectedObjectName.text = "FOX FIRE";
            ShieldCapacitySlider.value = FoxFireBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = FoxFireBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = FoxFireBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = FoxFireBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = FoxFireBaseShipStats.FuelRecharge;
        }
        if (CurrentSelectedShipPlaceInList == 6)
        {
            SelectedObjectDescription.text = GladiusDescription;
            SelectedObjectName.text = "GLADIUS";
            ShieldCapacitySlider.value = GladiusBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = GladiusBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = GladiusBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = GladiusBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = GladiusBaseShipStats.FuelRecharge;
        }
        if (CurrentSelectedShipPlaceInList == 7)
        {
            SelectedObjectDescription.text = RevenantDescription;
            SelectedObjectName.text = "REVENANT";
            ShieldCapacitySlider.value = RevenantBaseShipStats.BaseMaxShield;
            ShieldRechargeSlider.value = RevenantBaseShipStats.ShieldRecharge;
            HullStrengthSlider.value = RevenantBaseShipStats.BaseMaxHull;
            MaxSpeedSlider.value = RevenantBaseShipStats.BaseMaxSpeed;
            FuelRechargeSlider.value = RevenantBaseShipStats.FuelRecharge;
        }
        // The texts are built from the slider values rather than the stats. For example, a shield
        // stat of 150 on a slider with max 100 is displayed as 100. The energy-damage and
        // cannon-ROF texts echo whatever those sliders already hold, because this method does not
        // set them.
        MaxSpeedChangeText.text = MaxSpeedSlider.value.ToString();
        FuelRechargeChangeText.text = FuelRechargeSlider.value.ToString();
        ShieldCapacityChangeText.text = ShieldCapacitySlider.value.ToString();
        ShieldRechargeChangeText.text = ShieldRechargeSlider.value.ToString();
        EnergyDamageChangeText.text = EnergyDamageSlider.value.ToString();
        CannonROFChangeText.text = CannonROFSlider.value.ToString();
        HullStrengthChangeText.text = HullStrengthSlider.value.ToString();
    }

    /// <summary>
    /// Discards the browsed choice and shows the ship stored in the game manager again.
    /// </summary>
    public void ReturnToLockedInShip()
    {
        CurrentSelectedShipPlaceInList = GameData.GameManager.CurrentShip;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }

    /// <summary>
    /// Each Select method sets the browsed index and refreshes the panel. None of them changes
    /// GameData.GameManager.CurrentShip, which SaveShipIntoGameManager and UpdateAvailableModules
    /// read.
    /// </summary>
    public void SelectUlex()
    {
        CurrentSelectedShipPlaceInList = 0;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }
    public void SelectNox()
    {
        CurrentSelectedShipPlaceInList = 1;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }
    public void SelectHotham()
    {
        CurrentSelectedShipPlaceInList = 2;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }
    public void SelectRaith()
    {
        CurrentSelectedShipPlaceInList = 3;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }
    public void SelectAjax()
    {
        CurrentSelectedShipPlaceInList = 4;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }
    public void SelectFoxFire()
    {
        CurrentSelectedShipPlaceInList = 5;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }
    public void SelectGladius()
    {
        CurrentSelectedShipPlaceInList = 6;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }
    public void SelectRevenant()
    {
        CurrentSelectedShipPlaceInList = 7;
        CurrentSelectedShip = ShipsToSelect[CurrentSelectedShipPlaceInList];
        SetDescriptionText();
    }




    /////ModuleShipSelect
    public void SelectShieldCapMod()
    {
        // Module values are passed in a fixed argument order: shield, hull, fuel, coolant, rate of
        // fire, damage, missiles, speed, then name. 0.25 is a fraction, not a percentage number,
        // and every other slot is zero, so picking this module cancels any other module.
        float IncreaseValue = 0.25f; //25% Increase
        CurrentSelectedModDescription = ShieldCapDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(IncreaseValue, 0f, 0f, 0f, 0f, 0f, 0, 0f, "SHEILD CORE UPGRADE");
        UpdateModSelectedIcon(0);
    }

    public void SelectHullCapMod()
    {
        // Goes in the second (hull) slot. Marker 1 matches index 1 in AllModules.
        float IncreaseValue = 0.25f; //25% Increase
        CurrentSelectedModDescription = HullCapDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(0f, IncreaseValue, 0f, 0f, 0f, 0f, 0, 0f, "QUAD HULL PLATING");
        UpdateModSelectedIcon(1);
    }

    public void SelectFuelCapMod()
    {
        // Goes in the third (fuel) slot. Marker 2 matches index 2 in AllModules.
        float IncreaseValue = 0.25f; //25% Increase
        CurrentSelectedModDescription = FuelCapDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(0f, 0f, IncreaseValue, 0f, 0f, 0f, 0, 0f, "FUEL CAPACITY RELAY");
        UpdateModSelectedIcon(2);
    }

    public void SelectWeaponCoolantMod()
    {
        // Goes in the coolant slot, which UpdateGameManagerWithNewMod stores as
        // WeaponCoolantModDecrease, so this positive 0.25 is a reduction amount.
        float IncreaseValue = 0.25f; //25% Increase
        CurrentSelectedModDescription = WeaponCoolantModDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(0f, 0f, 0f, IncreaseValue, 0f, 0f, 0, 0f, "COOLANT INJECTOR CELL");
        UpdateModSelectedIcon(3);
    }

    public void SelectWeaponROFMod()
    {
        // This module uses 0.10 in the rate-of-fire slot, smaller than the 0.25 of the other
        // percentage modules.
        float IncreaseValue = 0.10f; //10% Increase
        CurrentSelectedModDescription = WeaponROFModDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(0f, 0f, 0f, 0f, IncreaseValue, 0f, 0, 0f, "WEAPON RELAY UPGRADE");
        UpdateModSelectedIcon(4);
    }

    public void SelectWeaponDamageMod()
    {
        float IncreaseValue = 0.10f; //10%Increase
        float DecreaseValue = 0.10f; //10% Decrease
        CurrentSelectedModDescription = WeaponDamageModDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        // A trade-off: rate of fire gets -0.10 and damage gets +0.10, so WeaponROFModIncrease is
        // stored as a negative number for this module.
        UpdateGameManagerWithNewMod(0f, 0f, 0f, 0f, -DecreaseValue, IncreaseValue, 0, 0f, "PAYLOAD COMPRESSION");
        UpdateModSelectedIcon(5);
    }

    public void SelectMissileCapMod()
    {
        // An absolute count of extra missiles passed in the int slot, not a fraction like the
        // other modules.
        int IncreaseValue = 2;
        CurrentSelectedModDescription = MissileCapModDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(0f, 0f, 0f, 0f, 0f, 0f, IncreaseValue, 0f, "MISSILE BAY RACK");
        UpdateModSelectedIcon(6);
    }

    /// <summary>
    /// Goes in the last numeric (speed) slot. Marker 7 matches index 7 in AllModules.
    /// </summary>
    public void SelectSpeedMod()
    {
        float IncreaseValue = 0.25f; //25% Increase
        CurrentSelectedModDescription = ShipSpeedModDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(0f, 0f, 0f, 0f, 0f, 0f, 0, IncreaseValue, "FUEL COMPRESSION");
        UpdateModSelectedIcon(7);
    }

    /// <summary>
    /// Zeroes every module field and lights marker slot 8. Start and UpdateAvailableModules both
    /// call this to reset the choice.
    /// </summary>
    public void SelectNoMod()
    {
        CurrentSelectedModDescription = NoModDescription;
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
        UpdateGameManagerWithNewMod(0f, 0f, 0f, 0f, 0f, 0f, 0, 0f, "NO MODULE INSTALLED");
        UpdateModSelectedIcon(8);

    }

    /// <summary>
    /// Lights exactly the marker at ModSelected and hides the rest. An index outside the array
    /// hides all markers without throwing.
    /// </summary>
    void UpdateModSelectedIcon(int ModSelected)
    {
        for (int i = 0; i < ModSelectedImages.Length; i++)
        {
            if (i == ModSelected)
            {
                ModSelectedImages[i].enabled = true;
            }
            else
            {
                ModSelectedImages[i].enabled = false;
            }

        }
    }

    /// <summary>
    /// Meant for pointer-exit events after SetModDescription has shown a preview.
    /// </summary>
    public void ReturnModDescription()
    {
        ModDescriptionTextBox.text = CurrentSelectedModDescription;
    }

    /// <summary>
    /// Shows a preview without committing anything. A locked module shows the fixed "not available"
    /// text instead of its description. Values other than 0–7 leave the text unchanged. The index
    /// must exist in AllModules or the lookup throws.
    /// </summary>
    public void SetModDescription(int ModButton)
    {
        switch (ModButton)
        {
            case 0:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = ShieldCapDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
            case 1:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = HullCapDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
            case 2:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = FuelCapDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
            case 3:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = WeaponCoolantModDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
            case 4:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = WeaponROFModDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
            case 5:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = WeaponDamageModDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
            case 6:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = MissileCapModDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
            case 7:
                if (AllModules[ModButton].interactable)
                {
                    ModDescriptionTextBox.text = ShipSpeedModDescription;
                }
                else
                {
                    ModDescriptionTextBox.text = "MODULE NOT AVAILABLE FOR SHIP TYPE";
                }
                break;
        }
    }


    /// <summary>
    /// Overwrites all nine module fields on every call, so modules are exclusive. For example,
    /// SelectHullCapMod followed by SelectShieldCapMod leaves HullCapModIncrease at 0 and
    /// ShieldCapModIncrease at 0.25. The values are only stored here; this class does not apply
    /// them to any stat.
    /// </summary>
    public void UpdateGameManagerWithNewMod(float ShieldCapIncrease, float HullCapIncrease, float FuelCapIncrease, float WeaponHeatReduction, float WeaponROFIncrease, float WeaponDamageIncrease, int MissileCapIncrease, float SpeedIncrease, string ModuleName)
    {
        GameData.GameManager.ShieldCapModIncrease = ShieldCapIncrease;
        GameData.GameManager.HullCapModIncrease = HullCapIncrease;
        GameData.GameManager.FuelCapModincrease = FuelCapIncrease;
        GameData.GameManager.WeaponCoolantModDecrease = WeaponHeatReduction;
        GameData.GameManager.WeaponROFModIncrease = WeaponROFIncrease;
        GameData.GameManager.WeaponDamageModIncrease = WeaponDamageIncrease;
        GameData.GameManager.MissileCapModIncrease = MissileCapIncrease;
        GameData.GameManager.ShipSpeedModIncrease = SpeedIncrease;
        GameData.GameManager.CurrentModuleName = ModuleName;
    }
}
