using System.Linq;
using UnityEngine;
using Xunit;
using static SacrificeTests;

public class CaeliBossTests : GameTest
{
    PlayerRig.Parts p;
    CaeliIBossController boss;
    CaeliIBossWeaponController weapons;
    EnemyHealthController health;

    static GameObject Shot(string name)
    {
        var go = Go(name);
        go.layer = 12;
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        var shot = go.AddComponent<EnemyShotController>();
        shot.CollisionImpact = Go("Impact", go.transform).AddComponent<ParticleSystem>();
        shot.ShotRange = 5000f;
        shot.ShotDamage = 10f;
        return EngineLoop.MarkAsPrefab(go);
    }

    static GameObject CarpetBomb(float maxScale)
    {
        var go = Go("CarpetBomb", null, "Enemy");
        go.transform.localScale = new Vector3(2, 2, 2);
        go.AddComponent<SphereCollider>().radius = 1f;
        var bomb = go.AddComponent<CarpetBombController>();
        bomb.MaxScaleValue = maxScale;
        go.AddComponent<CarpetBombHealthController>().ThisEnemyIndicator = Go("BombIndicator", go.transform);
        return EngineLoop.MarkAsPrefab(go);
    }

    void Level(float[] spawnAt = null, float bombMaxScale = 500f)
    {
        EngineLoop.Build(() =>
        {
            p = FuriesWingsTests.LevelBase();
            p.Pool.EnemyPlasmaShotPrefab = Shot("EnemyPlasmaShot");
            p.Pool.EnemyGunShotPrefab = Shot("EnemyGunShot");
            p.Pool.BossCarpetBombPrefab = CarpetBomb(bombMaxScale);
            p.Pool.PooledEnemyHolder = Go("PooledEnemies").transform;
            Go("WP0", null, "EnemyWayPoints").transform.position = new Vector3(2000, 0, 0);
            Go("WP1", null, "EnemyWayPoints").transform.position = new Vector3(-2000, 0, 0);

            var go = Go("CaeliI", null, "Enemy");
            go.transform.position = new Vector3(0, 0, 700);
            go.transform.rotation = Quaternion.LookRotation(Vector3.back);
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<AudioSource>().maxDistance = 5000f;
            health = go.AddComponent<EnemyHealthController>();
            health.EnemyType = EnemyHealthController.EnemyClass.Cruiser;
            health.DamageParticleEffects = new ParticleSystem[0];
            health.MaxShieldHealth = health.MaxHullHealth = 500;
            boss = go.AddComponent<CaeliIBossController>();
            boss.FlySpeed = 10000f;
            weapons = go.AddComponent<CaeliIBossWeaponController>();
            weapons.NormalWeaponPos = new[] { Go("LeftGun", go.transform).transform, Go("RightGun", go.transform).transform };
            weapons.NormalWeaponPos[0].localPosition = new Vector3(-5, 0, 10);
            weapons.NormalWeaponPos[1].localPosition = new Vector3(5, 0, 10);
            weapons.PercentHealthEnemySpawn = spawnAt ?? new[] { 0.75f };
        });
        Frames(2);
    }

    static int Active(System.Collections.Generic.List<GameObject> pool) { return pool.Count(s => s.activeSelf); }

    [Fact]
    public void J44_BossChasesThePlayer_PlasmaAtShieldsGunsAtHull_AndDropsABombEvery5s()
    {
        Level();
        Frames(20);
        Assert.Same(p.Ship.transform, boss.Destination);
        Assert.True(boss.transform.position.z < 700f);
        // At this point only plasma has fired; guns come after the shield value is set to 0 below.
        Assert.True(weapons.PlasmaShotCount > 0 && weapons.GunShotCount == 0);
        Assert.All(p.Pool.EnemyPlasmaShots.Where(s => s.activeSelf), s => Assert.True(s.GetComponent<EnemyShotController>().isEnergyShot));

        p.Health.ShieldHealthValue = 0;
        Frames(110);
        Assert.True(weapons.GunShotCount > 0);
        Assert.Contains(p.Pool.EnemyGunShots, s => s.activeSelf && !s.GetComponent<EnemyShotController>().isEnergyShot);

        Frames(120);
        // Bombs are counted 250 frames into this test and again 250 frames later: one, then two.
        Assert.Equal(1, Active(p.Pool.BossCarpetBombs));
        Frames(250);
        Assert.Equal(2, Active(p.Pool.BossCarpetBombs));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J44_NoBombsInDialogue_ABombHitTakes25_AndBombsStopGrowingAtTheirCap()
    {
        // Bombs are capped at scale 100 for the growth check below.
        Level(null, 100f);
        boss.BossPause();
        Frames(300);
        Assert.Equal(0, Active(p.Pool.BossCarpetBombs));
        Assert.Equal(0, Active(p.Pool.EnemyPlasmaShots));

        boss.BossGo();
        // One running frame is enough for a bomb to drop; Single throws unless exactly one is
        // active.
        Frames(1);
        boss.BossPause();
        var bomb = p.Pool.BossCarpetBombs.Single(b => b.activeSelf);
        // Starting from scale 2, the bomb has 750 frames to reach the cap and must stop at 100.
        Frames(750);
        Assert.Equal(100f, bomb.transform.localScale.z);

        float shield = p.Health.ShieldHealthValue;
        // At scale 100 the unit-radius sphere reaches 100 units along z, so a ship 60 units along
        // z from its centre lies inside it.
        p.Ship.transform.position = bomb.transform.position + new Vector3(0, 0, 60);
        Frames(2);
        // The third argument is precision in decimal places; the hit takes 25 from the shield, and
        // the bomb is switched off.
        Assert.Equal(shield - 25f, p.Health.ShieldHealthValue, 1);
        Assert.False(bomb.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J44_PastTheLastHealthThreshold_TheBossCallsAScoutOnceAndKeepsFiring()
    {
        Level(new[] { 0.75f });
        boss.BossPause();
        // Emptying the shield takes health past the single 0.75 threshold, and a scout comes even
        // while the boss is paused.
        health.ShieldHealth = 0;
        Frames(2);
        Assert.Equal(1, Active(p.Pool.EnemyScouts));
        // The index moves to 1, the length of the threshold array, so no threshold remains to
        // spawn another scout.
        Assert.Equal(1, weapons.CurrentEnemyHealthToSpawnEnemy);
        boss.BossGo();
        Frames(20);
        Assert.True(weapons.PlasmaShotCount > 0);
        Assert.Equal(1, Active(p.Pool.EnemyScouts));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J44_OvershootingThePlayer_TheBossTurnsToAnyWayPoint()
    {
        // A fixed seed makes the waypoint picks repeatable; with seed 7, ten tries reach both
        // waypoints.
        Random.InitState(7);
        Level();
        boss.BossPause();
        var picked = new System.Collections.Generic.HashSet<Transform>();
        for (int i = 0; i < 10; i++)
        {
            // Both fields are reset on each pass, so every call starts from the same state.
            boss.PlayerDistance = 100f;
            boss.OverShootTarget = false;
            boss.AttackPlayer();
            picked.Add(boss.Destination);
        }
        Assert.Equal(2, picked.Count);
    }
}
