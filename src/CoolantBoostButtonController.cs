/*
 * Runs one shop button that sells coolant boosts for credits, reading and writing the counts kept
 * on PlayerStatsManager. Start fills the cost, credits and inventory texts. BuyCoolantBoost spends
 * credits when the player can afford and carry another boost. Update keeps the inventory text
 * current and shows the name and description when the EventSystem selects this button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class CoolantBoostButtonController : MonoBehaviour {

    EventSystem es;

    bool DescriptionDisplayed;

    public string BoostName;
    [Multiline(3)]
    public string BoostDescription;
    /// <summary>
    /// Price per boost; a purchase needs at least this many credits.
    /// </summary>
    public int BoostCost = 1000;


    public Text CostPerBoostArea;
    public Text AmountOfBoostsArea;

    /// <summary>
    /// Local copies of PlayerStatsManager values, re-read before each use; the stats manager holds
    /// the real counts.
    /// </summary>
    public int CurrentCoolantBoostsInInventory, MaxAllowedCoolantBoostToCarry;

    public int CurrentCredits;

    public Text UpgradeMenuCreditsText;
    public Text UpgradeDescriptionAreaText;

    GameObject Player;

    PlayerStatsManager PlayerStats;
    // Use this for initialization
    void Start () {
        Player = GameObject.FindGameObjectWithTag("Player");
        es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();
        PlayerStats = FindObjectOfType<PlayerStatsManager>();

        CurrentCredits = PlayerStats.CurrentCredits;
        UpgradeMenuCreditsText.text = CurrentCredits.ToString();
        CurrentCoolantBoostsInInventory = PlayerStats.CurrentCoolantBoostsInInventory;
        MaxAllowedCoolantBoostToCarry = PlayerStats.MaxAmountOfCoolantBoostsToCarry;
        CostPerBoostArea.text = BoostCost.ToString();

        UpdateUpgradeValues();
        DescriptionDisplayed = false;
    }

    public void BuyCoolantBoost() {
        CurrentCredits = PlayerStats.CurrentCredits;
        CurrentCoolantBoostsInInventory = PlayerStats.CurrentCoolantBoostsInInventory;
        MaxAllowedCoolantBoostToCarry = PlayerStats.MaxAmountOfCoolantBoostsToCarry;

        // Example: with 2500 credits, cost 1000 and inventory 2 of 3, one boost is bought, leaving
        // 1500 credits and 3 of 3; a further press fails the carry limit and changes nothing.
        if (CurrentCredits >= BoostCost && CurrentCoolantBoostsInInventory < PlayerStats.MaxAmountOfCoolantBoostsToCarry) {
            PlayerStats.CurrentCoolantBoostsInInventory++;
            CurrentCoolantBoostsInInventory = PlayerStats.CurrentCoolantBoostsInInventory;
            PlayerStats.CurrentCredits -= BoostCost;
            UpdateUpgradeValues();
        }

        //credits
        CurrentCredits = PlayerStats.CurrentCredits;

        // The credits text is refreshed after every press, whether or not anything was bought.
        UpgradeMenuCreditsText.text = "Credits " + CurrentCredits.ToString();
    }

    public void UpdateUpgradeValues() {
        CurrentCoolantBoostsInInventory = PlayerStats.CurrentCoolantBoostsInInventory;
        // Shown as current/max, for example 2/3.
        AmountOfBoostsArea.text = CurrentCoolantBoostsInInventory.ToString() + "/" + MaxAllowedCoolantBoostToCarry.ToString();
    }



    public void DisplayDescription() {
        UpgradeDescriptionAreaText.text = string.Empty;
        UpdateUpgradeValues();
        UpgradeDescriptionAreaText.text = "Name: " + BoostName + "\n\n" + BoostDescription;
    }

    public void RemoveDescription() {
        UpgradeDescriptionAreaText.text = string.Empty;
    }
    // Update is called once per frame
    void Update () {
        UpdateUpgradeValues();

        // The description is written once per selection; the latch resets when focus moves
        // elsewhere, so reselecting shows it again.
        if (es.currentSelectedGameObject == gameObject && DescriptionDisplayed == false) {
            RemoveDescription();
            DisplayDescription();
            DescriptionDisplayed = true;
        }

        else if (es.currentSelectedGameObject != gameObject) {
            DescriptionDisplayed = false;
        }
    }
}
