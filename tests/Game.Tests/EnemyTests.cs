using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    PlayerRig.Parts p;
    PooledExplosionController explosions;

    // A level: the player's rig, the LevelController with LevelCounters, and the pool object holding
    // the enemy shot and scout prefabs beside the ship explosions.
    void Level(GameObject scoutPrefab = null, Vector3 playerAt = default)
    {
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build(playerAt);
            Go("LevelController", "LevelController").AddComponent<LevelCounters>();
            p.Pool.EnemyPlasmaShotPrefab = Shot("EnemyPlasmaShot");
            p.Pool.EnemyGunShotPrefab = Shot("EnemyGunShot");
            p.Pool.NumEnemyPlasmaShotsToPool = 20;
            p.Pool.NumEnemyGunShotsToPool = 40;
            p.Pool.EnemyScoutPrefab = scoutPrefab;
            explosions = p.Pool.gameObject.AddComponent<PooledExplosionController>();
            var boom = Go("SmallExplosion");
            boom.AddComponent<ParticleSystem>();
            boom.AddComponent<AudioSource>();
            boom.AddComponent<ExplosionsParticleSystemScaler>();
            explosions.SmallShipExplosionPrefabs = new[] { EngineLoop.MarkAsPrefab(boom) };
            explosions.LargeShipExplosionPrefab = EngineLoop.MarkAsPrefab(Object.Instantiate(boom));
            explosions.SmallExplosionsHolder = Go("SmallExplosions").transform;
            explosions.LargeExplosionsHolder = Go("LargeExplosions").transform;
            explosions.NumSmallExplosionsToPool = explosions.NumLargeExplosionsToPool = 2;
        });
    }

    static GameObject Go(string name, string tag = null, Transform parent = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

    static GameObject Shot(string name)
    {
        var go = Go(name);
        go.layer = 12;
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<EnemyShotController>().CollisionImpact = Go("Impact", null, go.transform).AddComponent<ParticleSystem>();
        return EngineLoop.MarkAsPrefab(go);
    }

    // An enemy scout as its prefab holds it (kept inactive: the pool hands it out).
    static GameObject ScoutPrefab()
    {
        var go = Go("EnemyScout", "Enemy");
        go.layer = 13;
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 3f;
        go.AddComponent<AudioSource>();
        foreach (string t in new[] { "FwdRCPos", "BwdRCPos", "LeftRCPos", "RightRCPos", "UpRCPos", "DownRCPos" }) Go(t, t, go.transform);
        go.transform.Find("FwdRCPos").localPosition = new Vector3(0, 0, 6);
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = EnemyHealthController.EnemyClass.Scout;
        health.DamageParticleEffects = new ParticleSystem[0];
        health.ShipExplosionScaler = 2f;
        var action = go.AddComponent<ActionController>();
        action.NumWayPointsToCreate = 3;
        action.PlayerOverShootTimerLimit = 2f;
        var weapons = go.AddComponent<EnemyWeaponController>();
        weapons.EnemyShotSpeed = 3000f;
        weapons.ShipEnergyDamage = 4f;
        weapons.ShipCannonDamage = 6f;
        weapons.EnergyWeaponAudio = new[] { Clip("Plasma") };
        weapons.CannonWeaponAudio = new[] { Clip("Gun") };
        weapons.LeftEnergyWeaponPos.Add(Go("LeftGun", null, go.transform).transform);
        weapons.RightEnergyWeaponPos.Add(Go("RightGun", null, go.transform).transform);
        weapons.LeftEnergyWeaponPos[0].localPosition = new Vector3(-2, 0, 4);
        weapons.RightEnergyWeaponPos[0].localPosition = new Vector3(2, 0, 4);
        var move = go.AddComponent<EnemyScoutController>();
        move.EnemyFlyingSound = Clip("Engine");
        return EngineLoop.MarkAsPrefab(go);
    }

    // What a level controller does to send a scout in: take it from the pool, place it, switch it on.
    GameObject Spawn(Vector3 at, bool huntPlayer, string deathBlock = null)
    {
        GameObject scout = p.Pool.GetPooledInstance(p.Pool.EnemyScouts);
        scout.transform.position = at;
        scout.transform.rotation = Quaternion.LookRotation(-at);
        scout.GetComponent<ActionController>().HuntPlayer = huntPlayer;
        var health = scout.GetComponent<EnemyHealthController>();
        health.CallBlockOnDeath = deathBlock != null;
        health.BlockNameToCallOnDeath = deathBlock;
        scout.SetActive(true);
        return scout;
    }

    List<EnemyShotController> ShotsFlying()
    {
        return p.Pool.EnemyPlasmaShots.Concat(p.Pool.EnemyGunShots).Where(s => s.activeSelf).Select(s => s.GetComponent<EnemyShotController>()).ToList();
    }

    static List<EnemyShotController> Active(List<GameObject> pool)
    {
        return pool.Where(s => s.activeSelf).Select(s => s.GetComponent<EnemyShotController>()).ToList();
    }

    // A player gun shot, as the player's weapon fires it, flying into the target.
    void PlayerShot(GameObject target, float damage)
    {
        var shot = p.Pool.PlayerGunShotControl[0];
        shot.PooledObjectControl = p.Pool;
        shot.ShotDamage = damage;
        shot.ShotSpeed = 500f;
        shot.InitialFirePos = shot.transform.position = target.transform.position + new Vector3(0, 0, -10);
        shot.transform.rotation = Quaternion.identity;
        shot.gameObject.SetActive(true);
    }

    [Fact]
    public void J21_ScoutHuntsThePlayer_PlasmaAtShieldsGunsAtHull_DiesOnceWithExplosionAndBlock()
    {
        Random.InitState(5);
        Level(ScoutPrefab());
        Frames(2);
        Assert.Equal(0, LevelCounters.FlyingEnemyCounter);
        GameObject scout = Spawn(new Vector3(0, 0, 400), true, "ScoutDown");
        Assert.Equal(1, LevelCounters.FlyingEnemyCounter);
        Frames(10);
        Assert.Equal(p.Ship.transform.position, scout.GetComponent<ActionController>().Destination);
        Assert.InRange(scout.transform.position.z, 370f, 390f);

        var plasma = Active(p.Pool.EnemyPlasmaShots);
        Assert.NotEmpty(plasma);
        Assert.All(plasma, s => Assert.True(s.isEnergyShot && s.ShotDamage == 4f));
        Assert.All(plasma, s => Assert.InRange(Vector3.Angle(s.transform.forward, -s.InitialPos), 0f, 10f));
        Assert.Empty(Active(p.Pool.EnemyGunShots));

        p.Health.ShieldHealthValue = 0;
        Frames(5);
        var guns = Active(p.Pool.EnemyGunShots);
        Assert.NotEmpty(guns);
        Assert.All(guns, s => Assert.True(!s.isEnergyShot && s.ShotDamage == 6f));

        PlayerShot(scout, 500f);
        Frames(2);
        var health = scout.GetComponent<EnemyHealthController>();
        Assert.True(health.isDead);
        Assert.True(scout.activeSelf);
        Frames(80);
        Assert.False(scout.activeSelf);
        Assert.Equal(0, LevelCounters.FlyingEnemyCounter);
        Assert.Equal(new[] { "ScoutDown" }, p.Flowchart.ExecutedBlocks);
        var boom = explosions.SmallShipExplosions.Single(e => e.activeSelf);
        Assert.Equal(2f, boom.GetComponent<ExplosionsParticleSystemScaler>().NewScale);
        Assert.InRange(Vector3.Distance(boom.transform.position, scout.transform.position), 0f, 10f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A cloak bomb (a mine-class enemy) homing on its target.
    static CloakBombController Bomb(Vector3 at, GameObject target, bool active = true)
    {
        var go = Go("CloakBomb", "Enemy");
        go.SetActive(active);
        go.transform.position = at;
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 1f;
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = EnemyHealthController.EnemyClass.Mine;
        health.DamageParticleEffects = new ParticleSystem[0];
        var bomb = go.AddComponent<CloakBombController>();
        bomb.Target = target;
        bomb.Damage = 30f;
        bomb.MoveSpeed = 100f;
        return bomb;
    }

    [Fact]
    public void J21_CloakBombOnThePlayer_TakesBombDamageOnce_ThenExplodesOnce()
    {
        Random.InitState(4);
        Level();
        CloakBombController bomb = null;
        EngineLoop.Build(() => bomb = Bomb(new Vector3(0, 0, 200), p.Ship));
        Assert.Equal(1, LevelCounters.EnemyMineCounter);
        Frames(2);
        float shield = p.Health.ShieldHealthValue;
        float hull = p.Health.HullHealthValue;
        Frames(200);
        Assert.False(bomb.gameObject.activeSelf);
        // 30 bomb damage plus the impact at 100 units/s (100 / 10).
        Assert.Equal(shield - 40f, p.Health.ShieldHealthValue, 1);
        Assert.Equal(hull, p.Health.HullHealthValue);
        Assert.Equal(0, LevelCounters.EnemyMineCounter);
        Assert.Single(explosions.SmallShipExplosions, e => e.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_ScoutSentAtAFreighter_WearsItsShieldThenHull()
    {
        Random.InitState(2);
        Level(ScoutPrefab(), new Vector3(0, 0, -3000));
        AITargetHealthController freighter = null;
        EngineLoop.Build(() =>
        {
            var go = Go("Freighter", "NonPlayerTarget");
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<BoxCollider>().size = new Vector3(20, 20, 40);
            freighter = go.AddComponent<AITargetHealthController>();
            freighter.MaxShieldHealth = 20;
            freighter.MaxHullHealth = 30;
        });
        GameObject scout = p.Pool.GetPooledInstance(p.Pool.EnemyScouts);
        scout.transform.position = new Vector3(0, 0, 400);
        scout.transform.rotation = Quaternion.LookRotation(Vector3.back);
        scout.GetComponent<ActionController>().AITarget = freighter.gameObject;
        scout.SetActive(true);
        var weapons = scout.GetComponent<EnemyWeaponController>();
        Assert.Same(freighter, weapons.AITargetHealthControl);

        for (int i = 0; i < 20 && freighter.ShieldHealthValue > 0; i++) Frames(10);
        Assert.Equal(0, freighter.ShieldHealthValue);
        Assert.True(weapons.PlasmaShotCount > 0);
        for (int i = 0; i < 60 && !freighter.isDead; i++) Frames(10);
        Assert.True(freighter.isDead);
        Assert.True(weapons.GunShotCount > 0);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
