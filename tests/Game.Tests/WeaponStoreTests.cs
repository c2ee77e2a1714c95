/*
 * Exercises the hangar weapon store through its button components and checks the credits and
 * GameData loadout that each click leaves behind. Store loads the hangar with a given credit
 * balance and current ship, Weapon picks a WeaponButton out of a slot list, and each test then
 * clicks or previews buttons and asserts on GameData.GameManager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J10: the weapon store of the hangar (primary energy, secondary cannon, tertiary missile slots).</summary>
public class WeaponStoreTests : GameTest
{
    static WeaponSelectionController Store(int credits, int ship = 7)
    {
        // The setup lambda writes credits and ship into GameData before the hangar builds, so the
        // buttons see that balance and ship tier. The ship defaults to 7.
        return HangarTests.LoadHangar(gd => (gd.Credits, gd.CurrentShip) = (credits, ship)).GetComponent<WeaponSelectionController>();
    }

    static WeaponButton Weapon(System.Collections.Generic.List<UnityEngine.UI.Button> slot, int i) { return slot[i].GetComponent<WeaponButton>(); }

    [Fact]
    public void J10_BuyingAWeaponChargesIt_LoadsIt_AndWritesItsSlotIntoGameData()
    {
        var store = Store(10000);
        GameData gd = GameData.GameManager;
        // The starting loadout is a PlasmaBolt at ROF 4.24 with 10 missiles.
        Assert.Equal((4.24f, GameData.EnergyWeapon.PlasmaBolt, 10), (gd.EnergyWeaponROF, gd.EnergyWeaponType, gd.Missiles));

        var ion = Weapon(store.PrimaryWeaponButtons, 1);
        HangarTests.Click(ion);
        // The ion laser costs 1500, leaving 10000 - 1500 = 8500.
        Assert.Equal(8500, gd.Credits);
        Assert.Equal("LOADED", ion.PurchaseCostText.text);
        Assert.Equal((6f, 5f, "IONLASER", GameData.EnergyWeapon.IonLaser), (gd.EnergyWeaponROF, gd.EnergyWeaponDamage, gd.EnergyWeaponName, gd.EnergyWeaponType));
        Assert.True(ion.EquipedImage.enabled);
        // Equipping the ion laser clears the equipped mark on the plasma bolt.
        Assert.False(Weapon(store.PrimaryWeaponButtons, 0).EquipedImage.enabled);

        HangarTests.Click(Weapon(store.SecondaryWeaponButtons, 3));
        HangarTests.Click(Weapon(store.TertiaryWeaponButtons, 2));
        // The later purchases cost 5000 and 1600, in click order, leaving 1900 credits.
        Assert.Equal(10000 - 1500 - 5000 - 1600, gd.Credits);
        Assert.Equal((2f, 20f, GameData.CannonWeapon.RailGun), (gd.CannonWeaponROF, gd.CannonWeaponDamage, gd.CannonWeaponType));
        // The thermal missile load brings the missile count from 10 down to 8.
        Assert.Equal((8f, GameData.TertiaryWeapon.ThermalMissile, 8), (gd.TertiaryWeaponDamage, gd.TertiaryWeaponType, gd.Missiles));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J10_TooFewCredits_ShowsNotEnoughCredits_AndKeepsTheLoadout()
    {
        var store = Store(1000);
        var cutter = Weapon(store.PrimaryWeaponButtons, 3);
        HangarTests.Click(cutter);

        Assert.Equal("NOT ENOUGH CREDITS", cutter.PurchaseCostText.text);
        Assert.Equal((1000, GameData.EnergyWeapon.PlasmaBolt), (GameData.GameManager.Credits, GameData.GameManager.EnergyWeaponType));
        Assert.False(cutter.Purchased);
        EngineLoop.Run(2.1f);
        // After 2.1 s the message reverts to the cutter's price, 6000.
        Assert.Equal("6000", cutter.PurchaseCostText.text);
    }

    [Fact]
    public void J10_AnOwnedWeaponReequipsFree_AndTheOtherOwnedOneShowsReady()
    {
        var store = Store(3000);
        var ion = Weapon(store.PrimaryWeaponButtons, 1);
        var bolt = Weapon(store.PrimaryWeaponButtons, 0);
        HangarTests.Click(ion);
        HangarTests.Click(bolt);
        Assert.Equal("READY", ion.PurchaseCostText.text);
        HangarTests.Click(ion);

        // Only the first ion purchase is charged: 3000 - 1500 = 1500. Switching back to the owned
        // bolt and then to the ion laser again costs nothing.
        Assert.Equal(1500, GameData.GameManager.Credits);
        Assert.Equal(("LOADED", "READY"), (ion.PurchaseCostText.text, bolt.PurchaseCostText.text));
        Assert.Equal(GameData.EnergyWeapon.IonLaser, GameData.GameManager.EnergyWeaponType);
    }

    [Fact]
    public void J10_ShipTierLocksWeapons_AndPreviewMovesOnlyTheBars()
    {
        var store = Store(0, ship: 2);
        // The ship set to 2 unlocks the first two primaries and only the first secondary; credits
        // are 0, so unlocking does not depend on credits.
        Assert.Equal(new[] { true, true, false, false }, store.PrimaryWeaponButtons.Select(b => b.interactable));
        Assert.Equal(new[] { true, false, false, false }, store.SecondaryWeaponButtons.Select(b => b.interactable));
        Assert.True(Weapon(store.PrimaryWeaponButtons, 2).WeaponLockedOutImage.enabled);

        Weapon(store.PrimaryWeaponButtons, 1).PreviewWeaponStats();
        Weapon(store.PrimaryWeaponButtons, 3).PreviewWeaponStats(); // locked: no preview
        // The sliders show the ion laser's 5 damage and 6 ROF, because the preview of the locked
        // slot 3 changed nothing.
        Assert.Equal((5f, 6f), (store.EnergyDamageSlider.value, store.EnergyROFSlider.value));
        Assert.Equal(4.24f, GameData.GameManager.EnergyWeaponROF);
        store.ReturnToEquippedStats();
        // Previewing never touches GameData, and ReturnToEquippedStats puts the slider back to the
        // equipped 4.24.
        Assert.Equal(4.24f, store.EnergyROFSlider.value);
    }

    [Fact]
    public void J10_CompareShowsBetterInGreenAndWorseInRed()
    {
        var store = Store(0);
        var select = store.GetComponent<ShipSelectionController>();
        Weapon(store.SecondaryWeaponButtons, 3).CheckWeaponAgainstCurrentWeapon();
        // The railgun's damage of 20 is shown green and its ROF of 2 red, compared against the
        // equipped cannon.
        Assert.Equal((Color.green, "20"), (select.CannonDamageChangeText.color, select.CannonDamageChangeText.text));
        Assert.Equal((Color.red, "2"), (select.CannonROFChangeText.color, select.CannonROFChangeText.text));

        Weapon(store.SecondaryWeaponButtons, 3).ReturnValuesToCurrent();
        Assert.Equal(Color.white, select.CannonROFChangeText.color);
    }
}
