/*
 * Tests saved game state. A GameData created on a fresh data folder writes PlayerData.dat with
 * starting values and becomes GameData.GameManager. Edits made before Application.Quit come back
 * after the loop is reset and a new GameData is made, and a second GameData does not replace the
 * first. The save controller round-trips inventory and progress. Objects are built inside
 * EngineLoop.Build and the loop is advanced with Frames before the checks.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void J4_FirstStartWritesDefaults_AndARestartLoadsTheSavedLoadout()
    {
        GameData data = null;
        EngineLoop.Build(() => data = Make<GameData>());

        // The file already exists before any explicit save call, so creating the object alone
        // writes the defaults.
        Assert.True(File.Exists(Path.Combine(DataPath, "PlayerData.dat")));
        Assert.Same(data, GameData.GameManager);
        Assert.Equal(1000, data.Credits);
        Assert.Equal(10, data.Missiles);
        Assert.Equal(2, data.FuelBoosts);
        Assert.Equal(new[] { 0 }, data.PurchasedEnergyWeapons);
        Assert.Equal(1, data.NextSceneForLoadingScene);
        Assert.Equal(0, data.NextLevelToShow);

        data.Credits = 420;
        data.PurchasedShips.Add(2);
        data.NextLevelToShow = 3;
        data.ShieldCapModIncrease = 0.25f;
        data.CannonWeaponType = GameData.CannonWeapon.RailGun;
        // The restart below can only see what was written to disk, so these five edits come back
        // only if quitting saves them.
        Application.Quit();

        EngineLoop.Reset();
        EngineLoop.Build(() => data = Make<GameData>());
        Assert.Equal(420, data.Credits);
        Assert.Equal(new[] { 2 }, data.PurchasedShips);
        Assert.Equal(3, data.NextLevelToShow);
        Assert.Equal(0.25f, data.ShieldCapModIncrease);
        Assert.Equal(GameData.CannonWeapon.RailGun, data.CannonWeaponType);
    }

    [Fact]
    public void J4_ASecondGameDataIsDestroyed()
    {
        GameData first = null, second = null;
        EngineLoop.Build(() => first = Make<GameData>());
        EngineLoop.Build(() => second = Make<GameData>());
        // One frame passes because Unity's Destroy takes effect at frame end; the == check relies
        // on Unity's object equality, under which a destroyed object equals null.
        Frames(1);

        Assert.Same(first, GameData.GameManager);
        Assert.True(second == null);
    }

    [Fact]
    public void J5_PlayerDataSavesTheInventory_AndLoadsItBack_KeepingTheShipStats()
    {
        PlayerRig.Parts player = null;
        SaveLoadDataController saves = null;
        EngineLoop.Build(() =>
        {
            player = PlayerRig.Build();
            saves = Make<SaveLoadDataController>();
            saves.Player = player.Ship;
        });
        saves.LoadPlayerData();
        Frames(2);
        InventoryController inventory = player.Inventory;
        // Speed and hull are read before saving so the final checks show that loading restores
        // inventory and progress without changing the ship's stats.
        float speed = player.Movement.MaxFlySpeed, hull = player.Health.PlayerHullHealthMax;
        inventory.FuelBoostAmount = 3;
        inventory.CurrentMissiles = 7;
        inventory.PlayerCredits = 1234;
        saves.LastLevelFinished = 6;
        saves.SavePlayerData();

        inventory.FuelBoostAmount = inventory.CurrentMissiles = inventory.PlayerCredits = 0;
        saves.LastLevelFinished = 0;
        saves.LoadPlayerData();
        Assert.Equal(3, inventory.FuelBoostAmount);
        Assert.Equal(7, inventory.CurrentMissiles);
        Assert.Equal(1234, inventory.PlayerCredits);
        Assert.Equal(6, saves.LastLevelFinished);
        Assert.Equal(speed, player.Movement.MaxFlySpeed);
        Assert.Equal(hull, player.Health.PlayerHullHealthMax);
    }
}
