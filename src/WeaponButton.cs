/*
 * One purchasable weapon button on the loadout screen. Start copies name, rate of fire, damage,
 * cost and description from its WeaponType and shows a locked or unlocked look based on the
 * Button's interactable flag. ChooseWeapon buys the weapon once from GameData.GameManager.Credits
 * and then equips it: it writes its stats and enum into GameData.GameManager, mirrors them into
 * the WeaponSelectionController, and relabels and unmarks the other buttons in the same category
 * list. PreviewWeaponStats and CheckWeaponAgainstCurrentWeapon show hover comparisons against the
 * equipped weapon, and ReturnValuesToCurrent restores them.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameData;
using Rewired;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class WeaponButton : MonoBehaviour {

    /// <summary>
    /// Source of all stats and of WeaponTypeObject, the Primary, Secondary or Tertiary category
    /// that picks the branch in every method below.
    /// </summary>
    public WeaponType ThisWeaponType;
    public Text DescText;
    string ThisWeaponDesc;
    public string WeaponName;
    public float ROF;
    public float Damage;
    public Text PurchaseCostText;

    public Image EquipedImage;
    public Image EnergyWeaponImage;
    public Image CannonWeaponImage;

    /// <summary>
    /// Cached Button whose interactable flag is the lock state these methods check.
    /// </summary>
    Button WeaponButtonGO;

    /// <summary>
    /// Reset to false in Start and set true by the first successful ChooseWeapon; it drives the
    /// LOADED and READY labels.
    /// </summary>
    public bool Purchased;

    public bool IsBaseWeapon;
    /// <summary>
    /// Overwritten from ThisWeaponType in Start and set to 0 after purchase, so later selections
    /// cost nothing and ReturnCostText would then show 0.
    /// </summary>
    public int Cost;

    Image WeaponIcon;

    ShipLoadOutController ShipLoadOutControl;
    ShipSelectionController ShipSelectionControl;
    WeaponSelectionController WeaponSelectionControl;
    PlayerStationInventory PlayerInventory;

    public Image WeaponLockedOutImage;


    void Awake()
    {

        // Assumes the Button sits on this same GameObject.
        WeaponButtonGO = this.gameObject.GetComponent<Button>();

        // All three lookups need one object tagged LevelController that carries each controller.
        // They are done in Awake so the references exist before this button's Start or click
        // handlers run.
        ShipLoadOutControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipLoadOutController>();
        ShipSelectionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipSelectionController>();
        WeaponSelectionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<WeaponSelectionController>();

    }

    // Use this for initialization
    void Start () {

        // Only the Image component is disabled here, so no button shows as equipped until
        // ChooseWeapon; the GameObject's active state is set separately below.
        EquipedImage.enabled = false;

        WeaponName = ThisWeaponType.WeaponName;
        ROF = ThisWeaponType.WeaponROF;
        Damage = ThisWeaponType.WeaponDamage;
        Cost = ThisWeaponType.Cost;

        PurchaseCostText.text = Cost.ToString();


        ThisWeaponDesc = ThisWeaponType.WeaponDesc;

        // Same lock logic as UpdateState; it needs an Animator on this object with Normal and
        // Disabled triggers.
        if (WeaponButtonGO.interactable == true)
        {
            WeaponLockedOutImage.enabled = false;
            EquipedImage.gameObject.SetActive(true);

            WeaponButtonGO.GetComponent<Animator>().SetTrigger("Normal");
        }
        else
        {
            WeaponLockedOutImage.enabled = true;
            EquipedImage.gameObject.SetActive(false);

            WeaponButtonGO.GetComponent<Animator>().SetTrigger("Disabled");
        }

        // Purchase state lives only in this component and starts as unpurchased whenever the
        // component starts.
        Purchased = false;

    }


    /// <summary>
    /// Re-applies the locked or unlocked look after other code changes the Button's interactable
    /// flag.
    /// </summary>
    public void UpdateState()
    {
        if (WeaponButtonGO.interactable == true)
        {
            WeaponLockedOutImage.enabled = false;
            EquipedImage.gameObject.SetActive(true);

            WeaponButtonGO.GetComponent<Animator>().SetTrigger("Normal");
        }
        else
        {
            WeaponLockedOutImage.enabled = true;
            EquipedImage.gameObject.SetActive(false);

            WeaponButtonGO.GetComponent<Animator>().SetTrigger("Disabled");
        }
    }

    //Quickly chnages the damage and rof values to match the weapon that is being hovered/selected
    public void PreviewWeaponStats()
    {
        // Locked buttons never preview; the tertiary branch also passes the missile capacity.
        if (WeaponButtonGO.interactable == true)
        {
            if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Primary)
            {
                WeaponSelectionControl.SetEnergyInfo(Damage, ROF);
            }

            if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Secondary)
            {
                WeaponSelectionControl.SetCannonInfo(Damage, ROF);
            }

            if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Tertiary)
            {
                WeaponSelectionControl.SetTertiaryInfo(Damage, ROF, ThisWeaponType.TertiaryWeaponCapacity);
            }
        }

    }


    /// <summary>
    /// PlayAudio lets callers select a weapon without sound; all other effects are the same either
    /// way.
    /// </summary>
    public void ChooseWeapon(bool PlayAudio)
    {

        SetDescText();


        // Already-owned weapons read LOADED up front; the credit check below then also passes
        // because Cost is 0, as long as Credits is not negative.
        if (Purchased == true)
        {
            PurchaseCostText.text = "LOADED";
        }

        //See if it is a energy weapon
        if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Primary)
        {
            // Other purchased buttons in the same category revert to READY. Entries are compared
            // by Button reference to skip this one, and each entry needs a WeaponButton component.
            for (int o = 0; o < WeaponSelectionControl.PrimaryWeaponButtons.Count; o++)
            {
                if (WeaponSelectionControl.PrimaryWeaponButtons[o] != WeaponButtonGO)
                {
                    WeaponButton OtherWeapon = WeaponSelectionControl.PrimaryWeaponButtons[o].GetComponent<WeaponButton>();

                    if (OtherWeapon.Purchased == true)
                    {
                        OtherWeapon.PurchaseCostText.text = "READY";
                    }
                }
            }
        }

        //See if it is a cannon weapon
        if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Secondary)
        {
            for (int o = 0; o < WeaponSelectionControl.SecondaryWeaponButtons.Count; o++)
            {
                if (WeaponSelectionControl.SecondaryWeaponButtons[o] != WeaponButtonGO)
                {
                    WeaponButton OtherWeapon = WeaponSelectionControl.SecondaryWeaponButtons[o].GetComponent<WeaponButton>();

                    if (OtherWeapon.Purchased == true)
                    {
                        OtherWeapon.PurchaseCostText.text = "READY";
                    }
                }
            }
        }

        if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Tertiary)
        {
            for (int o = 0; o < WeaponSelectionControl.TertiaryWeaponButtons.Count; o++)
            {
                if (WeaponSelectionControl.TertiaryWeaponButtons[o] != WeaponButtonGO)
                {
                    WeaponButton OtherWeapon = WeaponSelectionControl.TertiaryWeaponButtons[o].GetComponent<WeaponButton>();

                    if (OtherWeapon.Purchased == true)
                    {
                        OtherWeapon.PurchaseCostText.text = "READY";
                    }
                }
            }
        }


        // Example: 500 credits and Cost 300 leaves 200 credits, marks the weapon purchased and
        // zeroes Cost; with 200 credits the else branch shows NOT ENOUGH CREDITS instead.
        if (GameData.GameManager.Credits >= Cost)
        {//ENough credits, We can buy
            if (Purchased == false)
            {//First buying of weapon
                // Credits are charged only on the first selection; Purchased and the zeroed Cost
                // keep later selections free.
                GameData.GameManager.Credits = GameData.GameManager.Credits - Cost;

                Purchased = true;
                Cost = 0;

            }

            // Set again here because the earlier LOADED covers only weapons owned before this
            // call.
            PurchaseCostText.text = "LOADED";

            //See if it is a energy weapon
            if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Primary)
            {
                GameData.GameManager.EnergyWeaponROF = ROF;
                GameData.GameManager.EnergyWeaponDamage = Damage;
                GameData.GameManager.EnergyWeaponName = WeaponName;


                // Maps the weapon name onto the EnergyWeapon enum; a name that matches none of
                // these four leaves EnergyWeaponType at its previous value while the stats and
                // name above change.
                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.PlasmaBolt)
                {
                    GameData.GameManager.EnergyWeaponType = EnergyWeapon.PlasmaBolt;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.IonLaser)
                {
                    GameData.GameManager.EnergyWeaponType = EnergyWeapon.IonLaser;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.ParticleBlaster)
                {
                    GameData.GameManager.EnergyWeaponType = EnergyWeapon.ParticleBlaster;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.PlasmaCutter)
                {
                    GameData.GameManager.EnergyWeaponType = EnergyWeapon.PlasmaCutter;
                }


                // Mirrors the equipped values into the selection controller so its panels can show
                // them.
                WeaponSelectionControl.EnergyDamage = Damage;
                WeaponSelectionControl.EnergyROF = ROF;
                WeaponSelectionControl.SelectedPrimaryDesc = ThisWeaponType.WeaponDesc;
                // The mark is visible only if its GameObject is active, which Start and
                // UpdateState arrange for unlocked buttons.
                EquipedImage.enabled = true;

                // Clears the equipped mark on every other button in this category, leaving this
                // one as the only marked entry.
                for (int o = 0; o < WeaponSelectionControl.PrimaryWeaponButtons.Count; o++)
                {
                    if (WeaponSelectionControl.PrimaryWeaponButtons[o] != WeaponButtonGO)
                    {
                        WeaponSelectionControl.PrimaryWeaponButtons[o].GetComponent<WeaponButton>().EquipedImage.enabled = false;
                    }
                }
            }

            //See if it is a cannon weapon
            if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Secondary)
            {
                GameData.GameManager.CannonWeaponROF = ROF;
                GameData.GameManager.CannonWeaponDamage = Damage;
                GameData.GameManager.CannonWeaponName = WeaponName;
               
                // Same mapping for CannonWeapon; an unmatched name keeps the previous
                // CannonWeaponType.
                if(ThisWeaponType.WeaponTypeName == WeaponType.Weapon.Vulcan)
                {
                    GameData.GameManager.CannonWeaponType = CannonWeapon.Vulcan;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.Ripper)
                {
                    GameData.GameManager.CannonWeaponType = CannonWeapon.Ripper;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.ThermalCannon)
                {
                    GameData.GameManager.CannonWeaponType = CannonWeapon.ThermalCannon;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.RailGun)
                {
                    GameData.GameManager.CannonWeaponType = CannonWeapon.RailGun;
                }


                EquipedImage.enabled = true;
                WeaponSelectionControl.CannonDamage = Damage;
                WeaponSelectionControl.CannonROF = ROF;
                WeaponSelectionControl.SelectedSecondaryDesc = ThisWeaponType.WeaponDesc;

                for (int o = 0; o < WeaponSelectionControl.SecondaryWeaponButtons.Count; o++)
                {
                    if (WeaponSelectionControl.SecondaryWeaponButtons[o] != WeaponButtonGO)
                    {
                        WeaponSelectionControl.SecondaryWeaponButtons[o].GetComponent<WeaponButton>().EquipedImage.enabled = false;
                    }
                }

            }

            if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Tertiary)
            {
                GameData.GameManager.TertiaryWeaponROF = ROF;
                GameData.GameManager.TertiaryWeaponDamage = Damage;
                GameData.GameManager.TertiaryWeaponName = WeaponName;

                // Same mapping for TertiaryWeapon; an unmatched name keeps the previous
                // TertiaryWeaponType.
                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.StandardMissile)
                {
                    GameData.GameManager.TertiaryWeaponType = TertiaryWeapon.StandardMissile;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.HeavyMissile)
                {
                    GameData.GameManager.TertiaryWeaponType = TertiaryWeapon.HeavyMissile;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.StasisMissile)
                {
                    GameData.GameManager.TertiaryWeaponType = TertiaryWeapon.StasisMissile;
                }

                if (ThisWeaponType.WeaponTypeName == WeaponType.Weapon.ThermalMissile)
                {
                    GameData.GameManager.TertiaryWeaponType = TertiaryWeapon.ThermalMissile;
                }

                // Choosing a tertiary weapon, even one already owned, sets Missiles to its full
                // capacity.
                GameData.GameManager.Missiles = ThisWeaponType.TertiaryWeaponCapacity;


                EquipedImage.enabled = true;
                WeaponSelectionControl.TertiaryDamage = Damage;
                WeaponSelectionControl.TertiaryROF = ROF;
                WeaponSelectionControl.TertiaryCapacity = ThisWeaponType.TertiaryWeaponCapacity;
                WeaponSelectionControl.SelectedTertiaryDesc = ThisWeaponType.WeaponDesc;

                for (int o = 0; o < WeaponSelectionControl.TertiaryWeaponButtons.Count; o++)
                {
                    if (WeaponSelectionControl.TertiaryWeaponButtons[o] != WeaponButtonGO)
                    {
                        WeaponSelectionControl.TertiaryWeaponButtons[o].GetComponent<WeaponButton>().EquipedImage.enabled = false;
                    }
                }
            }



            if (PlayAudio == true)
            {
                // UIClips index 1 plays on the success path and index 2 on the
                // insufficient-credits path.
                AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[1]);
            }


        }
        else
        {//Not enough credits

            if (PlayAudio == true)
            {
                AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[2]);
            }



            PurchaseCostText.text = "NOT ENOUGH CREDITS";
            // Invoke calls ReturnCostText by name after 2 seconds, so renaming that method would
            // break the restore without a compile error.
            Invoke("ReturnCostText", 2);
        }
    }



    public void ReturnCostText()
    {
        // ChooseWeapon schedules this only after the credit check fails, which for an unpurchased
        // weapon means Cost still holds the full price.
        PurchaseCostText.text = Cost.ToString();
    }



    public void SetDescText()
    {

        // The description is shown only for an unlocked button; a missing Button leaves DescText
        // unchanged.
        if (WeaponButtonGO != null && WeaponButtonGO.interactable == true)
        {
            DescText.text = ThisWeaponType.WeaponDesc;
        }
    }


    /// <summary>
    /// Resets the change texts to white and to the ship selection panel's slider values. Only
    /// energy and cannon weapons are handled, so a tertiary button leaves the texts as they are.
    /// </summary>
    public void ReturnValuesToCurrent()
    {

        //See if it is a energy weapon
        if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Primary)
        {
            ShipSelectionControl.EnergyDamageChangeText.color = Color.white;
            ShipSelectionControl.EnergyDamageChangeText.text = ShipSelectionControl.EnergyDamageSlider.value.ToString();

            ShipSelectionControl.EnergyROFChangeText.color = Color.white;
            ShipSelectionControl.EnergyROFChangeText.text = ShipSelectionControl.EnergyROFSlider.value.ToString();
        }

        //See if it is a cannon weapon
        if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Secondary)
        {
            ShipSelectionControl.CannonDamageChangeText.color = Color.white;
            ShipSelectionControl.CannonDamageChangeText.text = ShipSelectionControl.CannonDamageSlider.value.ToString();

            ShipSelectionControl.CannonROFChangeText.color = Color.white;
            ShipSelectionControl.CannonROFChangeText.text = ShipSelectionControl.CannonROFSlider.value.ToString();
        }
    }


    /// <summary>
    /// Colors each preview by comparison with the equipped weapon in GameData.GameManager: red
    /// shows this weapon's lower value, green its higher value, and white the equal current value.
    /// Example: equipped damage 10 and this weapon 8 gives a red 8. A higher ROF counts as green in
    /// the same way.
    /// </summary>
    public void CheckWeaponAgainstCurrentWeapon()
    {
        //See if it is a energy weapon
        if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Primary)
        {
            // Current values are read from the stored equipped stats, not from the sliders used by
            // ReturnValuesToCurrent.
            float CurrentDamage = GameData.GameManager.EnergyWeaponDamage;
            float CurrentROF = GameData.GameManager.EnergyWeaponROF;

            //Damage

            if (CurrentDamage > Damage)
            {
                ShipSelectionControl.EnergyDamageChangeText.color = Color.red;
                ShipSelectionControl.EnergyDamageChangeText.text = Damage.ToString();
            }
            else if (CurrentDamage < Damage)
            {
                ShipSelectionControl.EnergyDamageChangeText.color = Color.green;
                ShipSelectionControl.EnergyDamageChangeText.text = Damage.ToString();
            }
            else if(CurrentDamage == Damage)
            {
                ShipSelectionControl.EnergyDamageChangeText.color = Color.white;
                ShipSelectionControl.EnergyDamageChangeText.text = CurrentDamage.ToString();
            }


            //ROF

            if(ThisWeaponType.WeaponTypeObject == WeaponType.Type.Primary)
            {
                if (CurrentROF > ROF)
                {
                    ShipSelectionControl.EnergyROFChangeText.color = Color.red;
                    ShipSelectionControl.EnergyROFChangeText.text = ROF.ToString();
                }
                else if (CurrentROF < ROF)
                {
                    ShipSelectionControl.EnergyROFChangeText.color = Color.green;
                    ShipSelectionControl.EnergyROFChangeText.text = ROF.ToString();
                }
                else if (CurrentROF == ROF)
                {
                    ShipSelectionControl.EnergyROFChangeText.color = Color.white;
                    ShipSelectionControl.EnergyROFChangeText.text = CurrentROF.ToString();
                }
            }

        }

        //See if it is a cannon weapon
        if (ThisWeaponType.WeaponTypeObject == WeaponType.Type.Secondary)
        {
            // The cannon branch follows the same color rules using the cannon stats.
            float CurrentDamage = GameData.GameManager.CannonWeaponDamage;
            float CurrentROF = GameData.GameManager.CannonWeaponROF;

            //Damage

            if (CurrentDamage > Damage)
            {
                ShipSelectionControl.CannonDamageChangeText.color = Color.red;
                ShipSelectionControl.CannonDamageChangeText.text = Damage.ToString();
            }
            else if (CurrentDamage < Damage)
            {
                ShipSelectionControl.CannonDamageChangeText.color = Color.green;
                ShipSelectionControl.CannonDamageChangeText.text = Damage.ToString();
            }
            else if (CurrentDamage == Damage)
            {
                ShipSelectionControl.CannonDamageChangeText.color = Color.white;
                ShipSelectionControl.CannonDamageChangeText.text = CurrentDamage.ToString();
            }

            //ROF

            if (CurrentROF > ROF)
            {
                ShipSelectionControl.CannonROFChangeText.color = Color.red;
                ShipSelectionControl.CannonROFChangeText.text = ROF.ToString();
            }
            else if (CurrentROF < ROF)
            {
                ShipSelectionControl.CannonROFChangeText.color = Color.green;
                ShipSelectionControl.CannonROFChangeText.text = ROF.ToString();
            }
            else if (CurrentROF == ROF)
            {
                ShipSelectionControl.CannonROFChangeText.color = Color.white;
                ShipSelectionControl.CannonROFChangeText.text = CurrentROF.ToString();
            }
        }
    }
}
