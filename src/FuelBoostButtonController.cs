/*
 * Drives one shop button that sells fuel boosts. Credits, boost count and carry limit live in the
 * persistent PlayerStatsManager. The script copies them into its own fields before acting, so
 * those public fields are only display copies. Each frame it refreshes the "owned/max" label. The
 * boost's name and description are written once each time the EventSystem selects this button.
 */
using UnityEngine;



using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FuelBoostButtonController : MonoBehaviour
{

    EventSystem es;

    bool DescriptionDisplayed;

    PlayerStatsManager PlayerStats;

    public string BoostName;

    [Multiline(3)]
    public string BoostDescription;

    public Text CostPerBoostArea;

    public Text AmountOfBoostsArea;

    public int CurrentFuelBoostsInInventory;

    public int MaxAllowedFuelBoostToCarry;

    public int BoostCost = 1000;

    public int CurrentCredits;

    public Text UpgradeMenuCreditsText;

    public Text UpgradeDescriptionAreaText;

    // Use this for initialization
    void Start()
    {
        PlayerStats = FindObjectOfType(typeof(PlayerStatsManager)) as PlayerStatsManager;

        es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();

        CurrentCredits = PlayerStats.CurrentCredits;

        UpgradeMenuCreditsText.text = CurrentCredits.ToString();
        CurrentFuelBoostsInInventory = PlayerStats.CurrentFuelBoostsInInventory;
        MaxAllowedFuelBoostToCarry = PlayerStats.MaxAmountOfFuelBoostsToCarry;
        CostPerBoostArea.text = BoostCost.ToString();
        UpdateUpgradeValues();
        DescriptionDisplayed = false;

    }

    public void BuyFuelBoost()
    {
        CurrentCredits = PlayerStats.CurrentCredits;
        CurrentFuelBoostsInInventory = PlayerStats.CurrentFuelBoostsInInventory;
        MaxAllowedFuelBoostToCarry = PlayerStats.MaxAmountOfFuelBoostsToCarry;

        // A purchase needs at least BoostCost credits and room under the carry limit. For example,
        // 2500 credits with 1 of 3 boosts at cost 1000 ends with 1500 credits and 2 boosts.
        // Otherwise nothing changes except the credits label.
        if(CurrentCredits >= BoostCost && CurrentFuelBoostsInInventory < PlayerStats.MaxAmountOfFuelBoostsToCarry)
        {
            PlayerStats.CurrentFuelBoostsInInventory++;
            CurrentFuelBoostsInInventory = PlayerStats.CurrentFuelBoostsInInventory;
            PlayerStats.CurrentCredits -= BoostCost;
            UpdateUpgradeValues();
        }

        CurrentCredits = PlayerStats.CurrentCredits;
        // Start writes only the number; after any purchase attempt the label gains the "Credits "
        // prefix.
        UpgradeMenuCreditsText.text = "Credits " + CurrentCredits.ToString();


    }

    public void UpdateUpgradeValues()
    {

        CurrentFuelBoostsInInventory = PlayerStats.CurrentFuelBoostsInInventory;
        AmountOfBoostsArea.text = CurrentFuelBoostsInInventory.ToString() + "/" + MaxAllowedFuelBoostToCarry.ToString();

    }


    public void DisplayDescription()
    {
        UpgradeDescriptionAreaText.text = string.Empty;
        UpdateUpgradeValues();

        UpgradeDescriptionAreaText.text = "Name: " + BoostName + "\n\n" + BoostDescription;

    }

    public void RemoveDescription()
    {
        UpgradeDescriptionAreaText.text = string.Empty;

    }

    // Update is called once per frame
    void Update()
    {

        UpdateUpgradeValues();

        // DescriptionDisplayed latches so the description is written once per selection rather
        // than every frame, and resets when selection moves to another object.
        if (es.currentSelectedGameObject == this.gameObject && DescriptionDisplayed == false)
        {
            RemoveDescription();
            DisplayDescription();
            DescriptionDisplayed = true;
        } else if (es.currentSelectedGameObject != this.gameObject)
        {
            DescriptionDisplayed = false;
        }

    }
}
