/*
 * Drives a weapon selection screen. OnEnable loads the current weapon stats from
 * GameData.GameManager into fields and sliders, then rebuilds AllWeapons from the primary,
 * secondary and tertiary button lists, in that order. Start calls UpdateAvailableWeapons. That
 * method first equips the first button of each list through SetBaseWeapons, then sets which
 * buttons are interactable from CurrentShip, and finally has every WeaponButton refresh. The
 * Set*Info methods preview another weapon's numbers on the sliders only, and ReturnToEquippedStats
 * restores the stored fields and descriptions. Unity runs OnEnable before Start, so AllWeapons is
 * already filled when SetBaseWeapons walks it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectionController : MonoBehaviour
{
    /// <summary>
    /// The sliders show either the equipped stats or a previewed weapon's stats. The float fields
    /// below keep the equipped values for restoring.
    /// </summary>
    public Slider EnergyDamageSlider;
    public Slider EnergyROFSlider;
    public Slider CannonDamageSlider;
    public Slider CannonROFSlider;
    public Slider TertiaryDamageSlider;
    public Slider TertiaryROFSlider;
    public Slider TertiaryCapacitySlider;
    public float EnergyDamage;
    public float EnergyROF;
    public float CannonDamage;
    public float CannonROF;
    public float TertiaryDamage;
    public float TertiaryROF;
    public float TertiaryCapacity;
    /// <summary>
    /// ReturnToEquippedStats copies these descriptions back into the matching text boxes after a
    /// preview.
    /// </summary>
    public string SelectedPrimaryDesc;
    public string SelectedSecondaryDesc;
    public string SelectedTertiaryDesc;
    public Text SelectedPrimaryTextBox;
    public Text SelectedSecondaryTextBox;
    public Text SelectedTertiaryTextBox;

    /// <summary>
    /// Position in each list sets the unlock order in UpdateAvailableWeapons, and index 0 is the
    /// weapon equipped by default. Each list needs at least one button, or SetBaseWeapons throws.
    /// </summary>
    public List<Button> PrimaryWeaponButtons = new List<Button>();
    public List<Button> SecondaryWeaponButtons = new List<Button>();
    public List<Button> TertiaryWeaponButtons = new List<Button>();
    public List<WeaponButton> AllWeapons = new List<WeaponButton>();

    Weapons WeaponTypeCheck;

    void OnEnable()
    {
        // All seven values are read fresh on every enable, so returning to this screen shows the
        // GameManager's current numbers.
        EnergyDamage = GameData.GameManager.EnergyWeaponDamage;
        CannonDamage = GameData.GameManager.CannonWeaponDamage;
        EnergyROF = GameData.GameManager.EnergyWeaponROF;
        CannonROF = GameData.GameManager.CannonWeaponROF;
        TertiaryDamage = GameData.GameManager.TertiaryWeaponDamage;
        TertiaryROF = GameData.GameManager.TertiaryWeaponROF;
        // Capacity comes from the missile count.
        TertiaryCapacity = GameData.GameManager.Missiles;
        EnergyDamageSlider.value = EnergyDamage;
        CannonDamageSlider.value = CannonDamage;
        CannonROFSlider.value = CannonROF;
        EnergyROFSlider.value = EnergyROF;
        TertiaryDamageSlider.value = TertiaryDamage;
        TertiaryCapacitySlider.value = TertiaryCapacity;
        // Cleared first so a repeated enable rebuilds the list instead of appending duplicates.
        AllWeapons.Clear();

        foreach (var Button in PrimaryWeaponButtons)
        {
            AllWeapons.Add(Button.GetComponent<WeaponButton>());
        }
        foreach (var Button in SecondaryWeaponButtons)
        {
            AllWeapons.Add(Button.GetComponent<WeaponButton>());
        }
        foreach (var Button in TertiaryWeaponButtons)
        {
            AllWeapons.Add(Button.GetComponent<WeaponButton>());
        }
    }

    void Start()
    {
        UpdateAvailableWeapons(false);
    }

    /// <summary>
    /// Enables buttons by index for the ship in GameData.GameManager.CurrentShip. PlayAudio is
    /// passed on to each ChooseWeapon call made by SetBaseWeapons.
    /// </summary>
    public void UpdateAvailableWeapons(bool PlayAudio)
    {
        // The first entries are re-equipped on every call, so any earlier selection is replaced by
        // the defaults.
        SetBaseWeapons(PlayAudio);

        // Ship 0 unlocks only index 0 in all three lists. Ship numbers outside 0–7 match no block
        // below, so the interactable flags stay as they were.
        if (GameData.GameManager.CurrentShip == 0)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i == 0)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i == 0)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i == 0)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }

        // Ship 1 unlocks primary 0, secondary 0 and tertiary 0–1.
        if (GameData.GameManager.CurrentShip == 1)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i == 0)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i == 0)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }

        // Ship 2 unlocks primary 0–1, secondary 0 and tertiary 0–1.
        if (GameData.GameManager.CurrentShip == 2)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i == 0)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }

        // Ship 3 unlocks primary 0–1, secondary 0–1 and tertiary 0–2.
        if (GameData.GameManager.CurrentShip == 3)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i <= 2)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }

        // Ship 4 unlocks primary 0–1, secondary 0–2 and tertiary 0–1. With four tertiary buttons,
        // indices 0 and 1 become interactable and 2 and 3 do not.
        if (GameData.GameManager.CurrentShip == 4)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i <= 2)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }

        // Ship 5 unlocks primary 0–2, secondary 0–2 and tertiary 0–1.
        if (GameData.GameManager.CurrentShip == 5)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i <= 2)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i <= 2)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i <= 1)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }

        // Ship 6 unlocks primary 0–2, secondary 0–3 and tertiary 0–2.
        if (GameData.GameManager.CurrentShip == 6)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i <= 2)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i <= 3)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i <= 2)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }

        // Ship 7 unlocks indices 0–3 in all three lists.
        if (GameData.GameManager.CurrentShip == 7)
        {
            for (int i = 0; i < PrimaryWeaponButtons.Count; i++)
            {
                if (i <= 3)
                {
                    PrimaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    PrimaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < SecondaryWeaponButtons.Count; i++)
            {
                if (i <= 3)
                {
                    SecondaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    SecondaryWeaponButtons[i].interactable = false;
                }
            }
            for (int i = 0; i < TertiaryWeaponButtons.Count; i++)
            {
                if (i <= 3)
                {
                    TertiaryWeaponButtons[i].interactable = true;
                }
                else
                {
                    TertiaryWeaponButtons[i].interactable = false;
                }
            }
        }
        // Runs after the interactable flags are set, so each button refreshes against its new
        // availability.
        foreach (var Dude in AllWeapons)
        {
            Dude.UpdateState();
        }
    }

    /// <summary>
    /// Clears the equipped marker on every entry in AllWeapons. Then, for index 0 of each list in
    /// turn, it shows the marker, sets the description, previews the stats and chooses the weapon.
    /// AllWeapons must already be built, or the stale markers are not cleared.
    /// </summary>
    public void SetBaseWeapons(bool PlayAudio)
    {
        foreach (WeaponButton i in AllWeapons)
        {
            i.EquipedImage.enabled = false;
        }
        // Description, preview and choice run in that order for each default weapon.
        PrimaryWeaponButtons[0].GetComponent<WeaponButton>().EquipedImage.enabled = true;
        PrimaryWeaponButtons[0].GetComponent<WeaponButton>().SetDescText();
        PrimaryWeaponButtons[0].GetComponent<WeaponButton>().PreviewWeaponStats();
        PrimaryWeaponButtons[0].GetComponent<WeaponButton>().ChooseWeapon(PlayAudio);
        SecondaryWeaponButtons[0].GetComponent<WeaponButton>().EquipedImage.enabled = true;
        SecondaryWeaponButtons[0].GetComponent<WeaponButton>().SetDescText();
        SecondaryWeaponButtons[0].GetComponent<WeaponButton>().PreviewWeaponStats();
        SecondaryWeaponButtons[0].GetComponent<WeaponButton>().ChooseWeapon(PlayAudio);
        TertiaryWeaponButtons[0].GetComponent<WeaponButton>().EquipedImage.enabled = true;
        TertiaryWeaponButtons[0].GetComponent<WeaponButton>().SetDescText();
        TertiaryWeaponButtons[0].GetComponent<WeaponButton>().PreviewWeaponStats();
        TertiaryWeaponButtons[0].GetComponent<WeaponButton>().ChooseWeapon(PlayAudio);

        // Only the first camera audio source is unmuted, and only if it was muted.
        if (AudioManager.AudioControl.CameraAS[0].mute)
        {
            AudioManager.AudioControl.CameraAS[0].mute = false;
        }
    }

    /// <summary>
    /// This changes only the sliders, not EnergyDamage or EnergyROF, so ReturnToEquippedStats can
    /// undo the preview.
    /// </summary>
    public void SetEnergyInfo(float NewEnergyDamage, float NewEnergyROF)
    {
        EnergyDamageSlider.value = NewEnergyDamage;
        EnergyROFSlider.value = NewEnergyROF;
    }

    /// <summary>
    /// Preview only: the stored cannon fields stay unchanged.
    /// </summary>
    public void SetCannonInfo(float NewCannonDamage, float NewCannonROF)
    {
        CannonDamageSlider.value = NewCannonDamage;
        CannonROFSlider.value = NewCannonROF;
    }

    /// <summary>
    /// Preview only: the stored tertiary fields and TertiaryCapacity stay unchanged.
    /// </summary>
    public void SetTertiaryInfo(float NewDamage, float NewROF, float NewCapacity)
    {
        TertiaryDamageSlider.value = NewDamage;
        TertiaryROFSlider.value = NewROF;
        TertiaryCapacitySlider.value = NewCapacity;
    }

    /// <summary>
    /// Puts every slider and description box back to the stored equipped values, undoing any
    /// Set*Info preview.
    /// </summary>
    public void ReturnToEquippedStats()
    {
        EnergyDamageSlider.value = EnergyDamage;
        EnergyROFSlider.value = EnergyROF;
        SelectedPrimaryTextBox.text = SelectedPrimaryDesc;
        CannonDamageSlider.value = CannonDamage;
        CannonROFSlider.value = CannonROF;
        SelectedSecondaryTextBox.text = SelectedSecondaryDesc;
        TertiaryDamageSlider.value = TertiaryDamage;
        TertiaryROFSlider.value = TertiaryROF;
        SelectedTertiaryTextBox.text = SelectedTertiaryDesc;
    }


    /// <summary>
    /// Names twelve weapons with the explicit values 0 to 11.
    /// </summary>
    private enum Weapons
    {
        PlasmaBolt = 0,
        IonLaser = 1,
        ParticleBlaster = 2,
        PlasmaLaser = 3,
        Vulcan = 4,
        Ripper = 5,
        ThermalCannon = 6,
        RailGun = 7,
        StandardMissile = 8,
        StasisMissile = 9,
        ThermalMissile = 10,
        HeavyMissile = 11

    }

}
