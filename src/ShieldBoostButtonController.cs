/*
 * Shop button that sells shield boosts for credits held by the scene's PlayerStatsManager, which
 * stays the source of truth: the local credit and inventory fields are copies refreshed from it
 * before use. Start finds the stats and the tagged EventSystem and fills the texts. Update
 * refreshes the count every frame and shows the boost description once each time this button
 * becomes the EventSystem's selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShieldBoostButtonController : MonoBehaviour {

    EventSystem es;

    public string BoostName;
    [Multiline(3)]
    public string BoostDescription;

    public int BoostCost = 1000;

    public Text CostPerBoostArea;
    public Text AmountOfBoostsArea;

    public int CurrentShieldBoostsInInventory;
    public int MaxAllowedShieldBoostToCarry;

    public int CurrentCredits;
    public Text UpgradeMenuCreditsText;
    public Text UpgradeDescriptionAreaText;

    PlayerStatsManager PlayerStats;


    bool DescriptionDisplayed;

    // Use this for initialization
    void Start () {

        PlayerStats = FindObjectOfType<PlayerStatsManager>();
        es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();

        CurrentCredits = PlayerStats.CurrentCredits;
        UpgradeMenuCreditsText.text = CurrentCredits.ToString();


        CurrentShieldBoostsInInventory = PlayerStats.CurrentShieldBoostsInInventory;
        MaxAllowedShieldBoostToCarry = PlayerStats.MaxAmountOfShieldBoostsToCarry;

        CostPerBoostArea.text = BoostCost.ToString();

        UpdateUpgradeValues();

        DescriptionDisplayed = false;
    }

    public void BuyShieldBoost()
    {

        CurrentCredits = PlayerStats.CurrentCredits;
        CurrentShieldBoostsInInventory = PlayerStats.CurrentShieldBoostsInInventory;
        MaxAllowedShieldBoostToCarry = PlayerStats.MaxAmountOfShieldBoostsToCarry;

        // Both limits are checked against fresh values. Example: 1500 credits, cost 1000 and 2 of
        // 3 boosts buys one, leaving 500 credits and 3/3; a second call then fails both tests and
        // changes nothing.
        if (CurrentCredits >= BoostCost && CurrentShieldBoostsInInventory < PlayerStats.MaxAmountOfShieldBoostsToCarry)
        {
            PlayerStats.CurrentShieldBoostsInInventory++;
            CurrentShieldBoostsInInventory = PlayerStats.CurrentShieldBoostsInInventory;

            PlayerStats.CurrentCredits -= BoostCost;

            UpdateUpgradeValues();
        }

        CurrentCredits = PlayerStats.CurrentCredits;
        // Runs whether or not a purchase happened, so a failed attempt still refreshes the credits
        // line.
        UpgradeMenuCreditsText.text = "Credits " + CurrentCredits.ToString();

    }

    public void UpdateUpgradeValues()
    {
        CurrentShieldBoostsInInventory = PlayerStats.CurrentShieldBoostsInInventory;

        // The maximum comes from the cached field set in Start or BuyShieldBoost and is not read
        // again here.
        AmountOfBoostsArea.text = CurrentShieldBoostsInInventory.ToString() + "/" + MaxAllowedShieldBoostToCarry.ToString();
    }

    public void DisplayDescription()
    {
        UpgradeDescriptionAreaText.text = string.Empty;
        UpdateUpgradeValues();

        UpgradeDescriptionAreaText.text = "Name: " + BoostName + "\n"
                                                + "\n"
                                                + BoostDescription
            ;

    }

    public void RemoveDescription()
    {
        UpgradeDescriptionAreaText.text = string.Empty;
        UpdateUpgradeValues();
    }


    // Update is called once per frame
    void Update () {


        UpdateUpgradeValues();

        // DescriptionDisplayed latches after the first frame of selection so the text is not
        // rebuilt every frame; leaving the selection clears it.
        if (es.currentSelectedGameObject == this.gameObject && DescriptionDisplayed == false)
        {
            RemoveDescription();
            DisplayDescription();
            DescriptionDisplayed = true;
        }
        else if (es.currentSelectedGameObject != this.gameObject)
        {
            DescriptionDisplayed = false;
        }
	}
}
