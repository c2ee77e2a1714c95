/*
 * Tests the Treason mission. Level registers a Level16 builder that reuses the enemies and shell
 * from SerpentDustTests, adds small-ship and warp-in points and a Devon capital ship that calls
 * CapitalShipDown when it dies, then loads build index 16. The first test follows one extra enemy
 * from warp-in to flight, then stops small-ship kill counting and calls in the Terran ships. The
 * second checks that spawning stops once the pool runs out.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TreasonTests : GameTest
{
    PlayerRig.Parts p;
    TreasonController level;
    EnemyHealthController capital;

    // The Treason scene: the player's rig and enemies, the level's shell, two small-ship spawn points
    // 600 ahead, a warp-in start point 5000 away, the Terran support ships (off) and a Devon capital
    // ship whose death calls its block.
    void Level()
    {
        Scenes.Register();
        EngineLoop.RegisterScene("Level16", () =>
        {
            p = PlayerRig.Build();
            SerpentDustTests.Enemies(p);
            SerpentDustTests.Shell(p, level = new GameObject("Treason").AddComponent<TreasonController>());
            level.EnemyGOHolder = new GameObject("Enemies");
            level.SmallEnemyShipSpawnPos = new[] { At(-300, 0, 600), At(300, 0, 600) };
            level.SmallFriendlyShipSpawnPos = new[] { At(0, 0, -600) };
            level.EnemyShipsWarpInStartPoints.Add(At(0, 0, 5000));
            level.TerranShipsWarpInStartPoints.Add(At(0, 0, -5000));
            level.TerranSupportShips = new GameObject("TerranSupportShips");
            // The Terran support ships start inactive so CallInTerranSupportShips can be seen
            // switching them on.
            level.TerranSupportShips.SetActive(false);
            level.DevonSupportShips = new GameObject("DevonSupportShips");
            capital = new GameObject("DevonCapitalShip") { tag = "Enemy" }.AddComponent<EnemyHealthController>();
            capital.EnemyType = EnemyHealthController.EnemyClass.CapitalShip;
            capital.transform.position = new Vector3(0, 0, 3000);
            capital.CallBlockOnDeath = true;
            capital.BlockNameToCallOnDeath = "CapitalShipDown";
        });
        SceneManager.LoadScene(16);
        Frames(2);
    }

    static Transform At(float x, float y, float z)
    {
        var t = new GameObject("Point").transform;
        t.position = new Vector3(x, y, z);
        return t;
    }

    [Fact]
    public void J38_ExtraEnemyWarpsInCountingKills_StopCallingClearsSmallShipsOnly_SupportShipsCalledIn()
    {
        // A fixed seed makes the choice of spawn point repeatable, though the check below accepts
        // either of the two.
        Random.InitState(16);
        Level();
        Assert.Equal("Track16", AudioManager.AudioControl.BGMusicAudioSource.clip.name);

        level.SpawnAdditionalSmallShipEnemy(0);
        var scout = level.CurrentSpawnedEnemies.Single();
        var warp = scout.GetComponent<EnemyShipWarpInFromDistance>();
        Assert.Equal("CountSmallShipKill", scout.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath);
        Assert.True(scout.GetComponent<ActionController>().TargetOtherFighters);
        Assert.Equal(4000f, warp.WarpInSpeed);
        Assert.Contains(warp.WarpToPos, level.SmallEnemyShipSpawnPos);
        // The scout's controller stays off during the warp. At a warp speed of 4000, 1.5 seconds
        // covers 6000 units, more than the roughly 4410 between the enemy warp-in point and either
        // spawn point.
        Assert.False(scout.GetComponent<EnemyScoutController>().enabled);
        EngineLoop.Run(1.5f);
        Assert.True(scout.GetComponent<EnemyScoutController>().enabled);
        Assert.InRange(Vector3.Distance(scout.transform.position, warp.WarpToPos.position), 0f, 60f);

        // Only the spawned small ships lose their death callback; the capital ship keeps its block
        // and name.
        level.StopCallingSmallEnemyShipCount();
        Assert.False(scout.GetComponent<EnemyHealthController>().CallBlockOnDeath);
        Assert.True(capital.CallBlockOnDeath);
        Assert.Equal("CapitalShipDown", capital.BlockNameToCallOnDeath);

        level.CallInTerranSupportShips();
        Assert.True(level.TerranSupportShips.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ShipsBeyondThePool_AreNotSpawned_EnemiesOrFriendlies()
    {
        Level();
        // Seven enemy requests yield six ships, so requests beyond what the pool holds add
        // nothing, and no friendly comes out of the pool at all.
        for (int i = 0; i < 7; i++) level.SpawnAdditionalSmallShipEnemy(0);
        level.SpawnAdditionalSmallShipFriendly(0);
        Assert.Equal(6, level.CurrentSpawnedEnemies.Count);
        Assert.Empty(level.CurrentSpawnedFriendlies);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
