/*
 * Drives the hangar's upgrade bay by calling its store button methods directly, then reads the
 * shared GameData singleton. It checks the credits, owned lists, equipped indices and stat values
 * that each purchase or equip leaves behind. Each test builds a fresh hangar through Bay with a
 * chosen credit balance, so prices can be read off the change in credits.
 */
using UnityEngine;
using Xunit;

/// <summary>J11: the engine, shield and hull stores of the hangar's upgrade bay.</summary>
public class ModuleStoreTests : GameTest
{
    /// <summary>
    /// Loads the hangar with the credit balance set in the callback, so every store starts from a
    /// known amount. Items are then picked by slot index from the bay's store lists.
    /// </summary>
    static ShipLoadOutController Bay(int credits)
    {
        return HangarTests.LoadHangar(gd => gd.Credits = credits).GetComponent<ShipLoadOutController>();
    }

    [Fact]
    public void J11_BuyingAnEngineShieldOrHullChargesIt_MarksItOwned_AndEquipsItsStats()
    {
        var bay = Bay(5000);
        GameData gd = GameData.GameManager;
        var engine = bay.StoreEngines[2].GetComponent<EngineButton>();

        engine.PurchaseEngine();
        // Engine slot 2 is expected to cost 1000, since 5000 - 4000 = 1000.
        Assert.Equal(4000, gd.Credits);
        Assert.Contains(2, gd.PurchasedEngines);
        Assert.Equal(("Owned", true, true), (engine.PurchaseCostText.text, engine.PurchasedImage.enabled, engine.EquipedImage.enabled));
        Assert.Equal((2, 20f, 6f), (gd.EquipedEngine, gd.EngineAddSpeed, gd.FuelRecharge));
        // Equipping slot 2 must clear the equipped marker on slot 0, the index every equip field
        // starts at.
        Assert.False(bay.StoreEngines[0].GetComponent<EngineButton>().EquipedImage.enabled);

        bay.StoreShields[1].GetComponent<ShieldButton>().PurchaseShield();
        bay.StoreHulls[2].GetComponent<HullButton>().PurchaseHull();
        // Shield slot 1 costs 700 and hull slot 2 costs 1200, which leaves 4000 - 1900 = 2100.
        Assert.Equal(4000 - 700 - 1200, gd.Credits);
        Assert.Equal((1, 20f, 11f), (gd.EquipedShield, gd.ShieldAddValue, gd.ShieldRecharge));
        Assert.Equal((2, 50f), (gd.EquipedHull, gd.HullAddValue));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J11_TooFewCredits_BuysNothing_AndABoughtItemIsNeverChargedOrListedTwice()
    {
        var bay = Bay(1100);
        GameData gd = GameData.GameManager;
        var hull = bay.StoreHulls[2].GetComponent<HullButton>();
        var shield = bay.StoreShields[1].GetComponent<ShieldButton>();

        hull.PurchaseHull();
        // 1100 is short of the 1200 price, so credits stay put and the label still shows the price
        // rather than Owned.
        Assert.Equal((1100, "1200"), (gd.Credits, hull.PurchaseCostText.text));
        Assert.Empty(gd.PurchasedHulls);
        // The refused purchase is expected to start a clip on the camera's audio source.
        Assert.True(UnityEngine.Object.FindObjectOfType<AudioManager>().CameraAudioSource.isPlaying); // error clip

        shield.PurchaseShield();
        // The repeat call on an already owned shield must not charge again: 1100 - 700 = 400, and
        // the owned list holds slot 1 only once.
        shield.PurchaseShield();
        Assert.Equal(400, gd.Credits);
        Assert.Equal(new[] { 1 }, gd.PurchasedShields);
    }

    [Fact]
    public void J11_EquippingAnUnownedItemChangesNoStat()
    {
        var bay = Bay(0);
        GameData gd = GameData.GameManager;
        (gd.FuelRecharge, gd.ShieldRecharge, gd.HullAddValue) = (4f, 10f, 0f);

        // With zero credits nothing is owned, so these equip calls must leave every index at 0 and
        // the stats set just above untouched.
        bay.StoreEngines[2].GetComponent<EngineButton>().EquipedEngine();
        bay.StoreShields[2].GetComponent<ShieldButton>().EquipedShield();
        bay.StoreHulls[2].GetComponent<HullButton>().EquipedHull();

        Assert.Equal((0, 0, 0), (gd.EquipedEngine, gd.EquipedShield, gd.EquipedHull));
        Assert.Equal((4f, 10f, 0f), (gd.FuelRecharge, gd.ShieldRecharge, gd.HullAddValue));
    }

    [Fact]
    public void J11_CompareAddsTheDifferenceToTheBar_GreenWhenBetter()
    {
        var bay = Bay(0);
        var select = bay.GetComponent<ShipSelectionController>();
        // A current shield value of 20 is the baseline the comparison bars are measured against.
        GameData.GameManager.ShieldAddValue = 20f;

        bay.StoreShields[0].GetComponent<ShieldButton>().CheckShieldAgainstCurrentShield();
        // Shield slot 0 is weaker than the current shield, so the change text turns red and shows
        // 130.
        Assert.Equal((Color.red, "130"), (select.ShieldCapacityChangeText.color, select.ShieldCapacityChangeText.text));
        bay.StoreEngines[1].GetComponent<EngineButton>().CheckEngineAgainstCurrentEngine();
        Assert.Equal((Color.green, "210"), (select.MaxSpeedChangeText.color, select.MaxSpeedChangeText.text));
        bay.StoreEngines[1].GetComponent<EngineButton>().ReturnValuesToCurrent();
        // ReturnValuesToCurrent turns the speed text back to white and back to the current 200,
        // which the engine comparison had raised to 210.
        Assert.Equal((Color.white, "200"), (select.MaxSpeedChangeText.color, select.MaxSpeedChangeText.text));
    }
}
