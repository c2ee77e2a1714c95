/*
 * Covers the hangar's consumables shop and the upgrade menu's boost buttons. One builder creates
 * GameData, the audio manager prefab, a ShipLoadOutController and two shop buttons. The other
 * creates a PlayerStatsManager, an EventSystem and one boost button of a given type. Tests then
 * buy items and check counts, credits and labels. A purchase goes through only when credits cover
 * the cost and the item is below its carry limit; otherwise nothing changes. The last test checks
 * that showing the upgrade options closes the Rewired control mapper and hides the briefing.
 */
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>J12: the hangar's consumables shop, the upgrade menu's boost buttons and the upgrades panel.</summary>
public class ConsumablesTests : GameTest
{
    static Text Label(Transform parent) { return HangarTests.Ui<Text>("Label", parent); }

    /// <summary>
    /// Sets the button's type and cost and gives it two child labels, one for the price and one for
    /// the count held.
    /// </summary>
    static ConsumablesButton Consumable(ConsumablesButton.Type type, int cost)
    {
        var b = HangarTests.Ui<ConsumablesButton>(type.ToString(), null);
        (b.Consumable, b.Cost, b.PurchaseCost, b.CurretnylHaveText) = (type, cost, Label(b.transform), Label(b.transform));
        return b;
    }

    /// <summary>The hangar's shop: GameData from the menu, the music prefab, the level controller and the shop buttons.</summary>
    static (ConsumablesButton missile, ConsumablesButton fuel) Shop(int credits)
    {
        ConsumablesButton missile = null, fuel = null;
        EngineLoop.Build(() =>
        {
            Make<GameData>();
            var cam = Make<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.gameObject.AddComponent<AudioSource>();
            Object.Instantiate(HangarTests.AudioManagerPrefab());
            new GameObject("LevelController") { tag = "LevelController" }.AddComponent<ShipLoadOutController>();
            missile = Consumable(ConsumablesButton.Type.Missile, 250);
            fuel = Consumable(ConsumablesButton.Type.Fuel, 400);
        });
        // Credits are set after the build, then one frame lets the buttons draw their labels.
        GameData.GameManager.Credits = credits;
        Frames(1);
        return (missile, fuel);
    }

    /// <summary>
    /// Builds a boost button of type T with its child UI filled by HangarTests.Fill, and hands back
    /// the stats manager that holds inventory and credits.
    /// </summary>
    static T Boost<T>(out PlayerStatsManager stats) where T : MonoBehaviour
    {
        T boost = null;
        PlayerStatsManager made = null;
        EngineLoop.Build(() =>
        {
            made = Make<PlayerStatsManager>();
            new GameObject("EventSystem") { tag = "EventSystem" }.AddComponent<EventSystem>();
            boost = HangarTests.Ui<T>(typeof(T).Name, null);
            HangarTests.Fill(boost, boost.transform);
        });
        stats = made;
        return boost;
    }

    [Fact]
    public void J12_BuyingAMissileAddsOne_AndABoostGoesIntoThePlayerStats()
    {
        var (missile, _) = Shop(1000);
        // GameData starts with 10 missiles.
        Assert.Equal("x10", missile.CurretnylHaveText.text);
        missile.PurchaseItem();
        // One missile costs 250: credits go 1000 to 750 and missiles 10 to 11.
        Assert.Equal((11, 750), (GameData.GameManager.Missiles, GameData.GameManager.Credits));
        Assert.Equal("x11", missile.CurretnylHaveText.text);

        var coolant = Boost<CoolantBoostButtonController>(out PlayerStatsManager stats);
        stats.CurrentCredits = 2500;
        Frames(1);
        // Two held, out of a limit of five.
        Assert.Equal("2/5", coolant.AmountOfBoostsArea.text);
        coolant.BuyCoolantBoost();
        // A coolant boost costs 1000: credits go 2500 to 1500.
        Assert.Equal((3, 1500), (stats.CurrentCoolantBoostsInInventory, stats.CurrentCredits));
        Assert.Equal("3/5", coolant.AmountOfBoostsArea.text);
        Assert.EndsWith("1500", coolant.UpgradeMenuCreditsText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J12_NoCreditsOrAFullRack_BuysNothing()
    {
        var (_, fuel) = Shop(399);
        // 399 is one short of fuel's 400 cost, so fuel boosts stay at 2 and credits stay at 399.
        fuel.PurchaseItem();
        Assert.Equal((2, 399), (GameData.GameManager.FuelBoosts, GameData.GameManager.Credits));

        var shield = Boost<ShieldBoostButtonController>(out PlayerStatsManager stats);
        Frames(1);
        // The stats manager's starting credits do not cover a shield boost, so inventory stays at
        // 2.
        shield.BuyShieldBoost();
        Assert.Equal(2, stats.CurrentShieldBoostsInInventory);
        stats.CurrentCredits = 10000;
        for (int i = 0; i < 5; i++) shield.BuyShieldBoost();
        // Five tries starting from 2: three succeed at 1000 each (10000 to 7000), and the last two
        // stop at the limit of five.
        Assert.Equal((5, 7000), (stats.CurrentShieldBoostsInInventory, stats.CurrentCredits));
    }

    [Fact]
    public void J12_SelectingABoostShowsItsDescription_AndBuyingFuelStopsAtTheCarryLimit()
    {
        var fuel = Boost<FuelBoostButtonController>(out PlayerStatsManager stats);
        (fuel.BoostName, fuel.BoostDescription) = ("FUEL CELL", "Half a tank.");
        Frames(1);
        EventSystem.current.SetSelectedGameObject(fuel.gameObject);
        Frames(1);
        // The text is "Name: " and the name, a blank line, then the description.
        Assert.Equal("Name: FUEL CELL\n\nHalf a tank.", fuel.UpgradeDescriptionAreaText.text);

        (stats.CurrentCredits, stats.CurrentFuelBoostsInInventory) = (5000, 4);
        fuel.BuyFuelBoost();
        fuel.BuyFuelBoost();
        // From 4, the first buy reaches 5 for 1000 and the second is refused at the limit.
        Assert.Equal((5, 4000), (stats.CurrentFuelBoostsInInventory, stats.CurrentCredits));
    }

    [Fact]
    public void J12_ShowUpgradeOptionsClosesTheControlMapper_AndSwapsTheBriefForTheUpgrades()
    {
        UpgradesButtonController upgrades = null;
        ControlMapper mapper = null;
        EngineLoop.Build(() =>
        {
            mapper = new GameObject("ControlMapper") { tag = "ControlMapper" }.AddComponent<ControlMapper>();
            upgrades = Make<UpgradesButtonController>();
            HangarTests.Fill(upgrades, upgrades.transform);
            upgrades.UpgradeOptions = new GameObject("UpgradeOptions");
            upgrades.UpgradeOptions.SetActive(false);
        });
        Frames(1);
        // Opens the mapper and sets the brief text so the call has something to close and clear.
        mapper.Open();
        upgrades.MissionInfoText.text = "Brief";

        upgrades.ShowUpgradeOptions();
        Assert.False(mapper.isOpen);
        Assert.Equal("", upgrades.MissionInfoText.text);
        Assert.False(upgrades.BriefingButton.gameObject.activeSelf || upgrades.ObjectivesButton.gameObject.activeSelf);
        Assert.True(upgrades.UpgradeOptions.activeSelf);
    }
}
