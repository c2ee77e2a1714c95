using System.Linq;
using UnityEngine;
using Xunit;

public class FriendlyTests : GameTest
{
    PlayerRig.Parts p;

    // A level: the player's rig, the LevelController, enemy shots and the ship explosions on the pool.
    void Level()
    {
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            new GameObject("LevelController") { tag = "LevelController" }.AddComponent<LevelCounters>();
            var shot = new GameObject("EnemyGunShot") { layer = 12 };
            shot.AddComponent<Rigidbody>().useGravity = false;
            shot.AddComponent<SphereCollider>().radius = 0.5f;
            shot.AddComponent<EnemyShotController>().CollisionImpact = Child("Impact", shot.transform).AddComponent<ParticleSystem>();
            p.Pool.EnemyGunShotPrefab = EngineLoop.MarkAsPrefab(shot);
            var explosions = p.Pool.gameObject.AddComponent<PooledExplosionController>();
            var boom = new GameObject("Explosion");
            boom.AddComponent<ParticleSystem>();
            boom.AddComponent<AudioSource>();
            boom.AddComponent<ExplosionsParticleSystemScaler>();
            explosions.SmallShipExplosionPrefabs = new[] { EngineLoop.MarkAsPrefab(boom) };
            explosions.LargeShipExplosionPrefab = boom;
            explosions.SmallExplosionsHolder = explosions.LargeExplosionsHolder = p.Pool.transform;
            explosions.NumSmallExplosionsToPool = explosions.NumLargeExplosionsToPool = 2;
        });
    }

    static GameObject Child(string name, Transform parent, string tag = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        go.transform.SetParent(parent, false);
        return go;
    }

    static AudioClip Clip() { return AudioClip.Create("Clip", 441, 1, 44100, false); }

    // A Terran wingman warping in from far away to WarpTo.
    static FriendlyFighterHealthController Wingman(Vector3 from, Transform warpTo, string deathBlock)
    {
        var go = new GameObject("TerranScout") { tag = "FriendlyFighter", layer = 17 };
        go.transform.position = from;
        go.transform.rotation = Quaternion.LookRotation(warpTo.position - from);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 3f;
        go.AddComponent<AudioSource>();
        foreach (string t in new[] { "FwdRCPos", "BwdRCPos", "LeftRCPos", "RightRCPos", "UpRCPos", "DownRCPos" }) Child(t, go.transform, t);
        go.transform.Find("FwdRCPos").localPosition = new Vector3(0, 0, 6);
        var health = go.AddComponent<FriendlyFighterHealthController>();
        health.TerranType = FriendlyFighterHealthController.FriendlyTerranClass.Scout;
        health.DamageParticleEffects = new ParticleSystem[0];
        health.CallBlockOnDeath = deathBlock != null;
        health.BlockNameToCallOnDeath = deathBlock;
        go.AddComponent<FrendlyFighterActionController>().NumWayPointsToCreate = 3;
        var weapons = go.AddComponent<FriendlyFighterWeaponController>();
        weapons.ShotSpeed = 3000f;
        weapons.ShipEnergyDamage = 5f;
        weapons.ShipCannonDamage = 8f;
        weapons.EnergyWeaponAudio = weapons.CannonWeaponAudio = new[] { Clip() };
        weapons.LeftEnergyWeaponPos.Add(Child("LeftGun", go.transform).transform);
        weapons.RightEnergyWeaponPos.Add(Child("RightGun", go.transform).transform);
        weapons.LeftEnergyWeaponPos[0].localPosition = new Vector3(-2, 0, 4);
        weapons.RightEnergyWeaponPos[0].localPosition = new Vector3(2, 0, 4);
        var move = go.AddComponent<TerranScoutMoveController>();
        move.FlyingSound = Clip();
        move.InWarp = true;
        var warp = go.AddComponent<ShipWarpInFromDistance>();
        warp.WarpToPos = warpTo;
        return health;
    }

    static EnemyHealthController Enemy(string name, Vector3 at)
    {
        var go = new GameObject(name) { tag = "Enemy", layer = 13 };
        go.transform.position = at;
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 4f;
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = EnemyHealthController.EnemyClass.Drone;
        health.DamageParticleEffects = new ParticleSystem[0];
        return health;
    }

    [Fact]
    public void J22_WingmanWarpsIn_ThenAttacksTheNearestEnemy_AndItsDeathRunsTheBlockOnce()
    {
        Random.InitState(3);
        Level();
        FriendlyFighterHealthController wing = null;
        EnemyHealthController near = null, far = null;
        EngineLoop.Build(() =>
        {
            var warpTo = new GameObject("WarpTo").transform;
            warpTo.position = new Vector3(0, 0, 200);
            wing = Wingman(new Vector3(0, 0, -5000), warpTo, "WingmanLost");
            near = Enemy("Near", new Vector3(0, 100, 600));
            far = Enemy("Far", new Vector3(0, -100, 900));
        });
        var move = wing.GetComponent<TerranScoutMoveController>();
        var action = wing.GetComponent<FrendlyFighterActionController>();
        Assert.False(move.enabled);
        Assert.Equal(1, LevelCounters.FlyingFriendlyCounter);

        Frames(80);
        Assert.True(move.enabled);
        Assert.InRange(Vector3.Distance(wing.transform.position, new Vector3(0, 0, 200)), 0f, 200f);
        Assert.Same(near.gameObject, action.Target);
        for (int i = 0; i < 30 && near.ShieldHealth == near.MaxShieldHealth; i++) Frames(10);
        Assert.True(near.ShieldHealth < near.MaxShieldHealth);
        Assert.Equal(far.MaxShieldHealth, far.ShieldHealth);

        var shot = p.Pool.EnemyGunShotControl[0];
        shot.PooledObjectControl = p.Pool;
        shot.ShotDamage = 1000f;
        shot.ShotSpeed = 500f;
        shot.ShotRange = 750f;
        shot.InitialPos = shot.transform.position = wing.transform.position + new Vector3(0, 0, -10);
        shot.transform.rotation = Quaternion.LookRotation(wing.transform.position - shot.transform.position);
        shot.gameObject.SetActive(true);
        Frames(200);
        Assert.False(wing.gameObject.activeSelf);
        Assert.Equal(new[] { "WingmanLost" }, p.Flowchart.ExecutedBlocks);
        Assert.Equal(0, LevelCounters.FlyingFriendlyCounter);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_EscortedTransportFollowsItsWayPointsInOrder_PausesOnCall_AndRunsArrivedBlockOnce()
    {
        Level();
        EscortTargetController transport = null;
        var points = new Vector3[] { new Vector3(0, 0, 400), new Vector3(300, 0, 700), new Vector3(300, 0, 1100) };
        EngineLoop.Build(() =>
        {
            var go = new GameObject("Transport") { tag = "NonPlayerTarget" };
            go.transform.position = new Vector3(0, 0, 100);
            go.AddComponent<Rigidbody>().useGravity = false;
            transport = go.AddComponent<EscortTargetController>();
            transport.MaxMoveSpeed = 200f;
            transport.TurnSpeed = 90f;
            transport.ArrivedBlock = "TransportArrived";
            transport.Burners = new[] { go.AddComponent<ParticleSystem>() };
            foreach (var at in points) transport.WayPoints.Add(new GameObject("WayPoint").transform);
            for (int i = 0; i < points.Length; i++) transport.WayPoints[i].position = points[i];
        });
        Frames(2);
        transport.TogglePauseShip();
        Frames(50);
        Assert.InRange(transport.transform.position.z, 100f, 100.5f);
        Assert.False(transport.Burners[0].isPlaying);
        transport.TogglePauseShip();

        int reached = 0;
        for (int i = 0; i < 4000 && !transport.ArrivedAtStation; i++)
        {
            Frames(1);
            if (reached < 3 && Vector3.Distance(transport.transform.position, points[reached]) < 30f) reached++;
        }
        Assert.Equal(3, reached);
        Frames(20);
        Assert.Equal(new[] { "TransportArrived" }, p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_JumpGateLaunchesATransportAfter10s_NextOneIn10To19s()
    {
        Random.InitState(7);
        Level();
        JumpGateController gate = null;
        EngineLoop.Build(() =>
        {
            var ship = new GameObject("EmptyTransport");
            ship.AddComponent<BoxCollider>();
            var t = ship.AddComponent<EmptyTransportShipController>();
            t.RayCastPositions = Enumerable.Range(0, 6).Select(i => Child("Ray" + i, ship.transform).transform).ToArray();
            gate = new GameObject("JumpGate").AddComponent<JumpGateController>();
            gate.TransportShipPrefabs = new[] { EngineLoop.MarkAsPrefab(ship) };
            gate.TransportShipHolder = new GameObject("Holder");
            gate.GateWarpInEffectGO = Child("WarpEffect", gate.transform);
            var effect = gate.GateWarpInEffectGO.AddComponent<ParticleSystem>();
            var main = effect.main;
            main.loop = false; main.duration = 1f; main.startLifetime = 0.5f;
            gate.GateWarpEffects.Add(effect);
            gate.WarpInSpot = Child("WarpInSpot", gate.transform).transform;
            gate.WarpInSpot.position = new Vector3(0, 0, 50);
            var destination = new GameObject("Destination").transform;
            destination.position = new Vector3(0, 0, 20000);
            gate.ThisGateDestinations = new[] { destination };
        });
        Frames(1);
        var transport = gate.CreatedTransportShips.Single();
        Assert.False(transport.activeSelf);
        EngineLoop.Run(9.9f);
        Assert.False(gate.GateWarpInEffectGO.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.True(gate.GateWarpInEffectGO.activeSelf);
        Assert.False(transport.activeSelf);
        EngineLoop.Run(1.6f);
        Assert.True(transport.activeSelf);
        Assert.False(gate.GateWarpInEffectGO.activeSelf);
        Assert.Equal(new Vector3(0, 0, 20000), transport.GetComponent<EmptyTransportShipController>().Destination);
        Assert.True(transport.transform.position.z > 50f);
        Assert.InRange(gate.TransportWarpInTime, 10f, 19f);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
