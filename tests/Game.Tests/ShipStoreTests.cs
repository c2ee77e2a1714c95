/*
 * Checks the hangar's ship store. Store loads the hangar through HangarTests.LoadHangar with a
 * given credit balance and returns its ShipSelectionController, and Ship reads the ShipButton
 * behind a store button. The tests buy, refuse and lock in ships, read the button labels and check
 * which modules each ship opens, all against GameData.GameManager. The last test adds a
 * view-camera mover and an orbit rig to the hangar.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J9: buying and locking in ships and choosing a module in the hangar.</summary>
public class ShipStoreTests : GameTest
{
    static ShipSelectionController Store(int credits)
    {
        // Progress is set to 7 here; with progress 2, as in the unlock test, the fourth ship
        // button is not interactable.
        var brief = HangarTests.LoadHangar(gd => (gd.Credits, gd.NextLevelToShow) = (credits, 7));
        return brief.GetComponent<ShipSelectionController>();
    }

    static ShipButton Ship(ShipSelectionController s, int i) { return s.ShipButtons[i].GetComponent<ShipButton>(); }

    [Fact]
    public void J9_BuyingAShipChargesIt_LocksItIn_AndWritesItsStats_AndAModuleSetsOnlyItsBonus()
    {
        var select = Store(5000);
        GameData gd = GameData.GameManager;

        select.SelectHotham();
        HangarTests.Click(Ship(select, 2));
        // Buying ship 2 takes 2000 of the 5000 credits, records the ship as purchased and makes it
        // current; the tuple then holds its speed, shield, hull and recharge as written to
        // GameData.
        Assert.Equal(3000, gd.Credits);
        Assert.Equal(new[] { 2 }, gd.PurchasedShips);
        Assert.Equal(2, gd.CurrentShip);
        Assert.Equal("SELECTED", Ship(select, 2).PurchaseCostText.text);
        Assert.Equal((220f, 200f, 300f, 20f), (gd.ShipMaxSpeed, gd.ShipShieldCapacity, gd.ShipHullCapacity, gd.ShieldRecharge));
        Assert.Equal("HOTHAM", select.SelectedObjectName.text);

        // A bonus from another module is set first, so the next check shows that choosing the
        // shield module zeroes the other bonuses while setting its own to 0.25.
        gd.WeaponROFModIncrease = 0.1f;
        select.SelectShieldCapMod();
        Assert.Equal(0.25f, gd.ShieldCapModIncrease);
        Assert.Equal(0f, gd.WeaponROFModIncrease + gd.HullCapModIncrease + gd.MissileCapModIncrease);
        Assert.Equal("SHEILD CORE UPGRADE", gd.CurrentModuleName);
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, 9).Where(i => select.ModSelectedImages[i].enabled));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J9_TooFewCredits_ShowsNotEnoughCredits_AndBuysNothing()
    {
        // 500 credits fall short of ship 3's price of 3000.
        var select = Store(500);
        HangarTests.Click(Ship(select, 3));
        Frames(1);

        Assert.Equal("NOT ENOUGH CREDITS", Ship(select, 3).PurchaseCostText.text);
        Assert.Equal((500, 0), (GameData.GameManager.Credits, GameData.GameManager.CurrentShip));
        Assert.Empty(GameData.GameManager.PurchasedShips);
        // After 3.1 seconds the warning label goes back to showing the price.
        EngineLoop.Run(3.1f);
        Assert.Equal("3000", Ship(select, 3).PurchaseCostText.text);
    }

    [Fact]
    public void J9_ShipsUnlockWithProgress_AndOwnedShipsShowReady_SelectedFree()
    {
        var select = HangarTests.LoadHangar(gd => { (gd.Credits, gd.NextLevelToShow, gd.CurrentShip) = (9000, 2, 1); gd.PurchasedShips.AddRange(new[] { 1, 2 }); })
            .GetComponent<ShipSelectionController>();

        Assert.Equal(new[] { true, true, true, false }, select.ShipButtons.Take(4).Select(b => b.interactable));
        Assert.Equal(9000, GameData.GameManager.Credits);
        // The labels follow ownership: ship 0 costs 0, current ship 1 reads SELECTED, owned ship 2
        // reads READY and unowned ship 3 shows its price.
        Assert.Equal(new[] { "0", "SELECTED", "READY", "3000" }, Enumerable.Range(0, 4).Select(i => Ship(select, i).PurchaseCostText.text));

        // Locking in an owned ship makes it current without charging credits, and the labels of
        // the old and new ships swap.
        Ship(select, 2).LockInShip();
        Assert.Equal(2, GameData.GameManager.CurrentShip);
        Assert.Equal(9000, GameData.GameManager.Credits);
        Assert.Equal(new[] { "SELECTED", "READY" }, new[] { 2, 1 }.Select(i => Ship(select, i).PurchaseCostText.text));
    }

    [Fact]
    public void J9_ModulesOpenByShipTier_AndNoModuleClearsEveryBonus()
    {
        var select = Store(0);
        select.UpdateAvailableModules();
        Assert.Equal(new[] { true, true, false, false, false, false, false, false }, select.AllModules.Select(m => m.interactable));
        Assert.True(select.NoModButton.interactable);
        select.SetModDescription(4);
        Assert.Equal("MODULE NOT AVAILABLE FOR SHIP TYPE", select.ModDescriptionTextBox.text);

        GameData.GameManager.CurrentShip = 4;
        // Choosing the weapon damage module and then updating module availability leaves no module
        // installed and its bonus at 0.
        select.SelectWeaponDamageMod();
        select.UpdateAvailableModules();
        Assert.Equal(5, select.AllModules.Count(m => m.interactable));
        Assert.Equal("NO MODULE INSTALLED", GameData.GameManager.CurrentModuleName);
        Assert.Equal(0f, GameData.GameManager.WeaponDamageModIncrease);
    }

    [Fact]
    public void J9_ShipViewCameraAndOrbitFollowTheChosenShip()
    {
        HangarTests.LoadHangar(gd => gd.CurrentShip = 2);
        ShipSelectionShipMover mover = null;
        SelectedShipRotate orbit = null;
        var models = Enumerable.Range(0, 4).Select(i => new GameObject("Model" + i)).ToArray();
        EngineLoop.Build(() =>
        {
            for (int i = 0; i < 4; i++) models[i].transform.position = new Vector3(100 * i, 0, 0);
            mover = Make<ShipSelectionShipMover>();
            mover.ShipViewCamera = new GameObject("ShipViewCamera").transform;
            mover.ShipTransforms = models.Select(m => m.transform).ToList();
            mover.ShipOffSet = new Vector3(0, 0, -10);
            orbit = Make<SelectedShipRotate>();
            (orbit.AllShipModels, orbit.AxisToRotateAround, orbit.RotateSpeed) = (models, Vector3.up, 90f);
        });
        Frames(1);
        Assert.Same(models[2], orbit.Target);

        mover.ViewShip(3);
        Frames(50);
        // Model 3 sits at (300, 0, 0), so the offset puts the camera's goal at (300, 0, -10).
        // After 50 frames the camera is about 100 from the origin, to one decimal place, and after
        // 300 more it has arrived exactly.
        Assert.Equal(100f, Vector3.Distance(Vector3.zero, mover.ShipViewCamera.position), 1);
        Frames(300);
        Assert.Equal(new Vector3(300, 0, -10), mover.ShipViewCamera.position);

        orbit.SwitchTarget(models[1]);
        Frames(50);
        Assert.Equal(20f, Vector3.Distance(orbit.transform.position, models[1].transform.position), 2);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
