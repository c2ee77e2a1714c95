/*
 * Drives one shop button for a shield in the loadout screen: it copies the stats of its
 * ShieldInstance, buys and equips that shield through GameData.GameManager, and shows owned and
 * equipped marks. A button's shield index is its position in ShipLoadOutController.StoreShields,
 * found by comparing Button references, and that index is what PurchasedShields and EquipedShield
 * store. Equipping refreshes every button in that list so only one shows the equipped mark. Hover
 * previews compare this shield's stats with the equipped one on ShipSelectionController's sliders.
 */
using static GameData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShieldButton : MonoBehaviour
{
    private Button ShieldButtonGO;
    public ShieldInstance Shield;
    private Image ShieldIcon;
    public Image CurrentEquippedShield;

    public Text DescText;

    public string ShieldName;
    public float Capacity;
    public float RechargeRate;
    public int Cost;

    public Image PurchasedImage;
    public Image EquipedImage;

    public Text PurchaseCostText;

    private ShipLoadOutController ShipLoadOutControl;
    private ShipSelectionController ShipSelectionControl;
    private PlayerStationInventory PlayerInventory;

	// Use this for initialization
	void Start ()
    {
        // Both controllers are looked up on the object tagged LevelController, which must be
        // present when Start runs.
        ShipLoadOutControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipLoadOutController>();
        ShipSelectionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipSelectionController>();

        ShieldButtonGO = gameObject.GetComponent<Button>();
        ShieldName = Shield.ShieldName;
        Capacity = Shield.ShieldCapactiy;
        RechargeRate = Shield.ShieldRechargeRate;

        Cost = Shield.Cost;
        // Shows the catalog price first; DisplayShieldStatus below replaces it with Owned and sets
        // Cost to 0 when the shield is already bought or equipped.
        PurchaseCostText.text = Cost.ToString();

        PurchasedImage.enabled = false;
        EquipedImage.enabled = false;
        DisplayShieldStatus();
    }

    /// <summary>
    /// Matches this button by reference against the store list to find its index, then shows
    /// equipped and owned marks from GameData.GameManager.
    /// </summary>
    public void DisplayShieldStatus()
    {
        // Clears both marks first so that a refresh after another shield is equipped removes a
        // stale equipped mark.
        PurchasedImage.enabled = false;
        EquipedImage.enabled = false;

        List<Button> AllShields = ShipLoadOutControl.StoreShields;
        List<int> PurchasedShields = GameData.GameManager.PurchasedShields;
        for (int i = 0; i < AllShields.Count; i++)
        {
            if (AllShields[i] == ShieldButtonGO && GameData.GameManager.EquipedShield == i)
            {
                EquipedImage.enabled = true;
                PurchaseCostText.text = "Owned";
                // A Cost of 0 lets PurchaseShield pass its credit check for an owned shield and
                // subtract nothing.
                Cost = 0;

                CurrentEquippedShield.sprite = Shield.ShieldIcon;
            }
            if (AllShields[i] == ShieldButtonGO && PurchasedShields.Contains(i))
            {
                PurchasedImage.enabled = true;
                PurchaseCostText.text = "Owned";
                Cost = 0;
            }
        }
    }

    public void EquipedShield()
    {
        List<Button> AllShields = ShipLoadOutControl.StoreShields;
        List<int> PurchasedShields = GameData.GameManager.PurchasedShields;
        for (int i = 0; i < AllShields.Count; i++)
        {
            // Only a bought shield can be equipped. Clicking an unbought one changes nothing in
            // GameManager but still refreshes the marks and the description.
            if (AllShields[i] == ShieldButtonGO && PurchasedShields.Contains(i))
            {
                GameData.GameManager.EquipedShield = i;
                // The equipped shield's capacity and recharge are stored here, and
                // CheckShieldAgainstCurrentShield uses them as the baseline for previews.
                GameData.GameManager.ShieldAddValue = Capacity;
                GameData.GameManager.ShieldRecharge = RechargeRate;
                AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[1]);
            }
        }

        for(int i = 0; i < AllShields.Count; i++)
        {
            // Every entry in StoreShields is expected to carry a ShieldButton, since
            // GetComponent's result is used without a check.
            ShieldButton MS = AllShields[i].GetComponent<ShieldButton>();
            MS.DisplayShieldStatus();
        }
        
        ShipSelectionControl.SetDescriptionText();
    }

    public void PurchaseShield()
    {
        // Example: with 300 credits and a Cost of 200 the purchase goes through and leaves 100;
        // with a Cost of 0 for an owned shield it just re-equips.
        if(GameData.GameManager.Credits >= Cost)
        {
            int FoundShield = 0;
            List<Button> AllShields = ShipLoadOutControl.StoreShields;
            List<int> PurchasedShields = GameData.GameManager.PurchasedShields;
            for (int i = 0; i < AllShields.Count; i++)
            {
                if (AllShields[i] == ShieldButtonGO)
                {
                    // The Contains check keeps an index from being added twice.
                    if (!PurchasedShields.Contains(i))
                    {
                        FoundShield = i;
                        GameData.GameManager.PurchasedShields.Add(FoundShield);
                        PurchasedImage.enabled = true;
                        AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[0]);
                    }
                }
            }

            ShipSelectionControl.SetDescriptionText();

            // Credits are taken before Cost is zeroed; zeroing first would make the purchase free.
            GameData.GameManager.Credits -= Cost;
            PurchaseCostText.text = "Owned";
            Cost = 0;
            // Buying also equips the shield, which refreshes every button's marks.
            EquipedShield();
        }
        else
        {
            AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[2]);
        }
    }

    public void SetDescText()
    { 
        DescText.text = Shield.ShieldDesc;
        // Moves the description panel, DescText's parent, to this button's height while keeping
        // the panel's own x; going through Vector2 sets the panel's z to 0.
        Vector2 DescTextPos = this.gameObject.transform.position;
        DescTextPos.x = DescText.gameObject.transform.parent.position.x;

        DescText.gameObject.transform.parent.position = DescTextPos;
    }

    public void ReturnValuesToCurrent()
    {
        ShipSelectionControl.ShieldCapacityChangeText.color = Color.white;
        // Resets the preview texts to the plain slider values, undoing what
        // CheckShieldAgainstCurrentShield showed.
        ShipSelectionControl.ShieldCapacityChangeText.text = ShipSelectionControl.ShieldCapacitySlider.value.ToString();

        ShipSelectionControl.ShieldRechargeChangeText.color = Color.white;
        ShipSelectionControl.ShieldRechargeChangeText.text = ShipSelectionControl.ShieldRechargeSlider.value.ToString();
    }

    public void CheckShieldAgainstCurrentShield()
    {
        float CurrentIndicatorCapacity = ShipSelectionControl.ShieldCapacitySlider.value;
        // The preview is the slider value plus the gap between this shield and the equipped one.
        // For example, slider 120, equipped capacity 50 and this shield 80 give 150 in green,
        // while a shield of 30 would give 100 in red.
        float MagnifiedIndicatorCapacity = ShipSelectionControl.ShieldCapacitySlider.value + (Capacity - GameData.GameManager.ShieldAddValue);

        float CurrentIndicatorRecharge = ShipSelectionControl.ShieldRechargeSlider.value;
        float MagnifiedIndicatorRecharge = ShipSelectionControl.ShieldRechargeSlider.value + (RechargeRate - GameData.GameManager.ShieldRecharge);

        if (CurrentIndicatorCapacity > MagnifiedIndicatorCapacity)
        {
            ShipSelectionControl.ShieldCapacityChangeText.color = Color.red;
            ShipSelectionControl.ShieldCapacityChangeText.text = MagnifiedIndicatorCapacity.ToString();
        }
        else if (CurrentIndicatorCapacity < MagnifiedIndicatorCapacity)
        {
            ShipSelectionControl.ShieldCapacityChangeText.color = Color.green;
            ShipSelectionControl.ShieldCapacityChangeText.text = MagnifiedIndicatorCapacity.ToString();
        }
        else if (CurrentIndicatorCapacity == MagnifiedIndicatorCapacity)
        {
            ShipSelectionControl.ShieldCapacityChangeText.color = Color.white;
            ShipSelectionControl.ShieldCapacityChangeText.text = CurrentIndicatorCapacity.ToString();
        }

        // Recharge follows the same rule as capacity: red for lower, green for higher, white with
        // the current figure when equal.
        if(CurrentIndicatorRecharge > MagnifiedIndicatorRecharge)
        {
            ShipSelectionControl.ShieldRechargeChangeText.color = Color.red;
            ShipSelectionControl.ShieldRechargeChangeText.text = MagnifiedIndicatorRecharge.ToString();
        }
        else if(CurrentIndicatorRecharge < MagnifiedIndicatorRecharge)
        {
            ShipSelectionControl.ShieldRechargeChangeText.color = Color.green;
            ShipSelectionControl.ShieldRechargeChangeText.text = MagnifiedIndicatorRecharge.ToString();
        }
        else if(CurrentIndicatorRecharge == MagnifiedIndicatorRecharge)
        {
            ShipSelectionControl.ShieldRechargeChangeText.color = Color.white;
            ShipSelectionControl.ShieldRechargeChangeText.text = CurrentIndicatorRecharge.ToString();
        }
    }
}
