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
        Frames(1);

        Assert.Same(first, GameData.GameManager);
        Assert.True(second == null);
    }
}
