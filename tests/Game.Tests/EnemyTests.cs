/*
 * Tests enemy behaviour in level scenes built with EngineLoop.Build from PlayerRig and EnemyRig.
 * Level fills the shared fields p and explosions, and the Spawn and PlayerShot helpers use those
 * fields, so Level must run before them. Other helpers build scouts, bombs, drones, missiles,
 * capital shots and the command ship. Each test then advances frames or runs for seconds. It
 * checks pools, health values, the static LevelCounters, the flowchart's ExecutedBlocks, and that
 * EngineLoop.Exceptions stayed empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// The player rig's parts from the latest Level call. Its Pool, Ship, Health, Camera and
    /// Flowchart are read by the helpers and asserts. It is null until Level runs.
    /// </summary>
    PlayerRig.Parts p;
    /// <summary>
    /// The pooled explosion controller that Level adds beside the pool. Tests count its active
    /// SmallShipExplosions.
    /// </summary>
    PooledExplosionController explosions;

    // A level: the player's rig, the LevelController with LevelCounters, and the pool object holding
    // the enemy shot and scout prefabs beside the ship explosions; `more` sets further pool parts.
    void Level(GameObject scoutPrefab = null, Vector3 playerAt = default, System.Action more = null)
    {
        // All level parts are created in one Build callback. `more` runs last, so it can set
        // further pool prefabs, such as missiles or markers, after the shot pools and explosions
        // are in place.
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build(playerAt);
            // Tagged "LevelController" and carrying LevelCounters, whose static counters the tests
            // read.
            EnemyRig.Go("LevelController", "LevelController").AddComponent<LevelCounters>();
            // Forty shots of each kind are pooled per level here, fewer than the 60 that
            // EnemyRig.Enemies uses.
            EnemyRig.Shots(p.Pool, 40);
            // When no prefab is passed this stays null, for tests that never spawn scouts.
            p.Pool.EnemyScoutPrefab = scoutPrefab;
            explosions = EnemyRig.Explosions(p.Pool);
            more?.Invoke();
        });
    }

    // An enemy scout as its prefab holds it: shots at 3000, guns ahead on both sides, a long probe.
    static GameObject ScoutPrefab()
    {
        // Built without HUD markers. Every child looked up below (FwdRCPos and the single left and
        // right gun) was created by EnemyRig.Ship, so the Find and index 0 calls have something to
        // return.
        var go = EnemyRig.Ship("EnemyScout", EnemyHealthController.EnemyClass.Scout, false);
        go.transform.Find("FwdRCPos").localPosition = new Vector3(0, 0, 6);
        // The death test reads this back as the explosion's NewScale of 2.
        go.GetComponent<EnemyHealthController>().ShipExplosionScaler = 2f;
        var weapons = go.GetComponent<EnemyWeaponController>();
        weapons.EnemyShotSpeed = 3000f;
        // These two values let the first test tell plasma shots (4) from gun shots (6).
        weapons.ShipEnergyDamage = 4f;
        weapons.ShipCannonDamage = 6f;
        weapons.LeftEnergyWeaponPos[0].localPosition = new Vector3(-2, 0, 4);
        weapons.RightEnergyWeaponPos[0].localPosition = new Vector3(2, 0, 4);
        return go;
    }

    // A body the physics sees: a Rigidbody without gravity and a sphere collider.
    static GameObject Body(string name, Vector3 at, float radius, string tag = null)
    {
        // Go sets the tag only when one is given, so untagged bodies are allowed.
        var go = EnemyRig.Go(name, tag);
        go.transform.position = at;
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = radius;
        return go;
    }

    // A pooled enemy missile (layer 27) with its trail.
    static GameObject MissilePrefab()
    {
        var go = Body("EnemyMissile", Vector3.zero, 1f);
        go.layer = 27;
        EnemyRig.Go("Trail", null, go.transform).AddComponent<TrailRenderer>();
        // The frigate test expects a fired torpedo built from this prefab to report 15000 rather
        // than this 400.
        go.AddComponent<EnemyMissileController>().MissileSpeed = 400f;
        return EngineLoop.MarkAsPrefab(go);
    }

    // What a level controller does to send a scout in: take it from the pool, place it, switch it on.
    GameObject Spawn(Vector3 at, bool huntPlayer, string deathBlock = null)
    {
        // Taken from the EnemyScouts pool. After the scout dies the same object can come back,
        // which the marker test checks with Assert.Same.
        GameObject scout = p.Pool.GetPooledInstance(p.Pool.EnemyScouts);
        scout.transform.position = at;
        // LookRotation(-at) faces the world origin. For at (0, 0, 400) that is straight down -z,
        // toward a player at the default origin.
        scout.transform.rotation = Quaternion.LookRotation(-at);
        // Hunting, the block flag and the block name are all set before SetActive, so the scout's
        // components find them in place when enabled.
        scout.GetComponent<ActionController>().HuntPlayer = huntPlayer;
        var health = scout.GetComponent<EnemyHealthController>();
        // The death block is switched on only when a name is given. That name is what the tests
        // later find once in Flowchart.ExecutedBlocks.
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
        // Keeps only the active objects of a shot pool and maps each to its EnemyShotController.
        // The list is empty when nothing is flying.
        return pool.Where(s => s.activeSelf).Select(s => s.GetComponent<EnemyShotController>()).ToList();
    }

    // A player gun shot, as the player's weapon fires it, flying into the target.
    void PlayerShot(GameObject target, float damage)
    {
        // Always reuses the first pooled player gun shot, so each call fires the same object
        // again.
        var shot = p.Pool.PlayerGunShotControl[0];
        shot.PooledObjectControl = p.Pool;
        shot.ShotDamage = damage;
        shot.ShotSpeed = 500f;
        // The shot starts 10 units behind the target on -z and uses the identity rotation, so its
        // +z forward heads straight at the target. InitialFirePos marks the same starting point.
        shot.InitialFirePos = shot.transform.position = target.transform.position + new Vector3(0, 0, -10);
        shot.transform.rotation = Quaternion.identity;
        shot.gameObject.SetActive(true);
    }

    [Fact]
    public void J21_ScoutHuntsThePlayer_PlasmaAtShieldsGunsAtHull_DiesOnceWithExplosionAndBlock()
    {
        // The random seed is fixed so the AI's random choices repeat from run to run.
        Random.InitState(5);
        Level(ScoutPrefab());
        Frames(2);
        Assert.Equal(0, LevelCounters.FlyingEnemyCounter);
        GameObject scout = Spawn(new Vector3(0, 0, 400), true, "ScoutDown");
        // The counter rises on SetActive inside Spawn, so enabling the scout registers it.
        Assert.Equal(1, LevelCounters.FlyingEnemyCounter);
        Frames(10);
        // HuntPlayer makes the player's position the AI destination.
        Assert.Equal(p.Ship.transform.position, scout.GetComponent<ActionController>().Destination);
        // Ten frames after spawning at z 400 facing the origin, the scout has closed by 10 to 30
        // units.
        Assert.InRange(scout.transform.position.z, 370f, 390f);

        var plasma = Active(p.Pool.EnemyPlasmaShots);
        Assert.NotEmpty(plasma);
        Assert.All(plasma, s => Assert.True(s.isEnergyShot && s.ShotDamage == 4f));
        // InitialPos is where each shot started. The angle to -InitialPos measures how closely it
        // aims at the origin, where the player sits.
        Assert.All(plasma, s => Assert.InRange(Vector3.Angle(s.transform.forward, -s.InitialPos), 0f, 10f));
        // With the player's shields up only plasma is fired. Gun shots appear once the shield is
        // set to 0.
        Assert.Empty(Active(p.Pool.EnemyGunShots));

        p.Health.ShieldHealthValue = 0;
        Frames(5);
        var guns = Active(p.Pool.EnemyGunShots);
        Assert.NotEmpty(guns);
        Assert.All(guns, s => Assert.True(!s.isEnergyShot && s.ShotDamage == 6f));

        // 500 damage is more than the scout can take in one shot.
        PlayerShot(scout, 500f);
        Frames(2);
        var health = scout.GetComponent<EnemyHealthController>();
        // The scout is marked dead at once but stays active through its death delay. After 80 more
        // frames it is back in the pool and the flying counter is 0.
        Assert.True(health.isDead);
        Assert.True(scout.activeSelf);
        Frames(80);
        Assert.False(scout.activeSelf);
        Assert.Equal(0, LevelCounters.FlyingEnemyCounter);
        Assert.Equal(new[] { "ScoutDown" }, p.Flowchart.ExecutedBlocks);
        // Single also proves the death produced exactly one small explosion.
        var boom = explosions.SmallShipExplosions.Single(e => e.activeSelf);
        Assert.Equal(2f, boom.GetComponent<ExplosionsParticleSystemScaler>().NewScale);
        Assert.InRange(Vector3.Distance(boom.transform.position, scout.transform.position), 0f, 10f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A cloak bomb (a mine-class enemy) homing on its target.
    static CloakBombController Bomb(Vector3 at, GameObject target, bool active = true)
    {
        var go = EnemyRig.Go("CloakBomb", "Enemy");
        go.SetActive(active);
        go.transform.position = at;
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 1f;
        Health(go, EnemyHealthController.EnemyClass.Mine);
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
        // The mine counter is already 1 right after Build, before any frame has been run.
        Assert.Equal(1, LevelCounters.EnemyMineCounter);
        Frames(2);
        // Health is read after two frames, so the later comparison measures only the bomb's
        // damage.
        float shield = p.Health.ShieldHealthValue;
        float hull = p.Health.HullHealthValue;
        Frames(200);
        Assert.False(bomb.gameObject.activeSelf);
        // 30 bomb damage plus the impact at 100 units/s (100 / 10).
        Assert.Equal(shield - 40f, p.Health.ShieldHealthValue, 1);
        // The hull is untouched because the shield absorbed all 40.
        Assert.Equal(hull, p.Health.HullHealthValue);
        Assert.Equal(0, LevelCounters.EnemyMineCounter);
        // The bomb blew up once: a single active small explosion.
        Assert.Single(explosions.SmallShipExplosions, e => e.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_CloakBombBesideAWall_TurnsAwayFromIt_OnItsWayToAFarTarget()
    {
        // The player is placed 3000 units off, so the bomb only steers during these frames and
        // never arrives.
        Level(playerAt: new Vector3(0, 0, 3000));
        CloakBombController bomb = null;
        EngineLoop.Build(() =>
        {
            // A wall 8 units to the bomb's left, inside its 5-unit side ray cast from 4 units out.
            var wall = EnemyRig.Go("Wall");
            wall.transform.position = new Vector3(-10, 0, 0);
            // The box spans x -12 to -8, 200 tall and 400 deep, so the bomb's side probe meets it
            // wherever it points.
            wall.AddComponent<BoxCollider>().size = new Vector3(4, 200, 400);
            bomb = Bomb(Vector3.zero, p.Ship);
            // Placed where the level wants it: no move away from its own collider on enable.
            bomb.OnEnableCheck = false;
        });
        Frames(3);
        Vector3 toTarget = p.Ship.transform.position - bomb.transform.position;
        // A positive forward x means the bomb turned right, away from the wall on the -x side.
        Assert.True(bomb.transform.forward.x > 0f);
        // It still heads broadly for the target, 15 to 25 degrees off the direct line.
        Assert.InRange(Vector3.Angle(bomb.transform.forward, toTarget), 15f, 25f);
        Frames(10);
        // After ten more frames it has drifted 5 to 30 units to the right.
        Assert.InRange(bomb.transform.position.x, 5f, 30f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_ScoutSentAtAFreighter_WearsItsShieldThenHull()
    {
        Random.InitState(2);
        // With the player 3000 units behind, the freighter is the only target within reach.
        Level(ScoutPrefab(), new Vector3(0, 0, -3000));
        AITargetHealthController freighter = null;
        EngineLoop.Build(() =>
        {
            // The NonPlayerTarget tag marks the freighter as an AI target.
            var go = EnemyRig.Go("Freighter", "NonPlayerTarget");
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<BoxCollider>().size = new Vector3(20, 20, 40);
            freighter = go.AddComponent<AITargetHealthController>();
            // Small maxima (shield 20, hull 30) let the scout wear the freighter down within the
            // frame limits below.
            freighter.MaxShieldHealth = 20;
            freighter.MaxHullHealth = 30;
        });
        GameObject scout = p.Pool.GetPooledInstance(p.Pool.EnemyScouts);
        scout.transform.position = new Vector3(0, 0, 400);
        scout.transform.rotation = Quaternion.LookRotation(Vector3.back);
        // AITarget is set before SetActive. The assert right after activation shows the weapons
        // took the freighter's health controller from it.
        scout.GetComponent<ActionController>().AITarget = freighter.gameObject;
        scout.SetActive(true);
        var weapons = scout.GetComponent<EnemyWeaponController>();
        Assert.Same(freighter, weapons.AITargetHealthControl);

        // Runs at most 200 frames, in steps of 10, and stops as soon as the shield reaches 0. The
        // plasma count then shows plasma did that work.
        for (int i = 0; i < 20 && freighter.ShieldHealthValue > 0; i++) Frames(10);
        Assert.Equal(0, freighter.ShieldHealthValue);
        Assert.True(weapons.PlasmaShotCount > 0);
        // Up to 600 more frames until the hull is gone. A nonzero gun shot count shows guns took
        // over after the shield fell.
        for (int i = 0; i < 60 && !freighter.isDead; i++) Frames(10);
        Assert.True(freighter.isDead);
        Assert.True(weapons.GunShotCount > 0);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_FirstEnableWithAPooledMarker_FillsTheMarkersBars_AndTheScoutStillDies()
    {
        // The on-screen marker and its health bars come from the pool's OnScreenIndicators when it starts.
        Random.InitState(6);
        // The prefab is built with markers, but its bars are cleared and both indicators are
        // enabled. OnScreenIndicator must therefore find its bars on a marker taken from the pool.
        var prefab = EnemyRig.Ship("EnemyScout", EnemyHealthController.EnemyClass.Scout, true);
        var marker = prefab.GetComponent<OnScreenIndicator>();
        marker.ShieldHealthSlider = marker.HullHealthSlider = null;
        marker.enabled = prefab.GetComponent<AddOffScreenIndicator>().enabled = true;
        // Markers runs through `more`, so the pool's marker prefabs and counts exist before the
        // pool fills.
        Level(prefab, more: () => EnemyRig.Markers(p));
        Frames(2);
        GameObject scout = Spawn(new Vector3(0, 0, 400), true, "ScoutDown");
        Frames(2);
        var bars = scout.GetComponent<OnScreenIndicator>();
        // Both bars start full, at 100.
        Assert.Equal(100f, bars.ShieldHealthSlider.value);
        Assert.Equal(100f, bars.HullHealthSlider.maxValue);
        Assert.Empty(EngineLoop.Exceptions);

        PlayerShot(scout, 500f);
        Frames(2);
        // The 500 damage empties the hull bar before the scout is deactivated.
        Assert.Equal(0f, bars.HullHealthSlider.value);
        Frames(100);
        Assert.False(scout.activeSelf);
        // The pooled marker is hidden along with its dead scout.
        Assert.False(bars.OnScreenIndicatorGameObject.activeSelf);
        Assert.Equal(new[] { "ScoutDown" }, p.Flowchart.ExecutedBlocks);
        Assert.Equal(0, LevelCounters.FlyingEnemyCounter);

        // Back from the pool: the same marker, its bars full again.
        Assert.Same(scout, Spawn(new Vector3(0, 0, 400), true));
        Frames(2);
        // On respawn the same marker shows again and its hull bar is back at 100.
        Assert.True(bars.OnScreenIndicatorGameObject.activeSelf);
        Assert.Equal(100f, bars.HullHealthSlider.value);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // An enemy's health of the given class, without damage effects.
    static EnemyHealthController Health(GameObject go, EnemyHealthController.EnemyClass type)
    {
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = type;
        // An empty array rather than null, for enemies built without damage effects.
        health.DamageParticleEffects = new ParticleSystem[0];
        return health;
    }

    // A drone: a flying enemy that dies 0.1 s after its hull empties.
    static EnemyHealthController Drone(string name, Vector3 at)
    {
        var go = Body(name, at, 3f, "Enemy");
        // The same enemy layer that EnemyRig.Ship gives ships.
        go.layer = 13;
        return Health(go, EnemyHealthController.EnemyClass.Drone);
    }

    // A drone with one damage smoke effect.
    static EnemyHealthController SmokingDrone(Vector3 at)
    {
        var health = Drone("Drone", at);
        var smoke = EnemyRig.Go("Smoke", null, health.transform).AddComponent<ParticleSystem>();
        // MainModule is a handle onto the particle system, so setting startSize through this local
        // copy changes the smoke itself.
        var main = smoke.main;
        main.startSize = 4f;
        // The one smoke effect, whose start size of 4 the missile test expects to scale with lost
        // hull.
        health.DamageParticleEffects = new[] { smoke };
        return health;
    }

    [Fact]
    public void J21_MissileCarriesPastTheShieldAndShowsDamage_ADeadDroneRammingAnAsteroidDiesOnce()
    {
        Level();
        EnemyHealthController drone = null;
        EngineLoop.Build(() => drone = SmokingDrone(new Vector3(0, 0, 300)));
        Frames(2);
        Assert.Equal(1, LevelCounters.FlyingEnemyCounter);
        GameObject missile = p.Pool.StandardMissiles[0];
        // The pooled missile is tagged by hand here, as its prefab is not.
        missile.tag = "StandardMissile";
        var m = missile.GetComponent<MissileController>();
        m.MissileDamage = 130f;
        m.MissileSpeed = 25000f;
        // It starts 30 units short of the drone at z 300 and moves very fast, so it strikes within
        // the ten frames.
        m.InitialFiredPos = missile.transform.position = new Vector3(0, 0, 270);
        missile.SetActive(true);
        Frames(10);
        Assert.False(missile.activeSelf);
        // The 130 damage empties the shield and carries on into the hull, leaving 70.
        Assert.Equal(0f, drone.ShieldHealth);
        Assert.Equal(70f, drone.HullHealth);
        // The smoke grows with the missing hull: 4 x (1 - 70/100).
        Assert.Equal(1.2f, drone.DamageParticleEffects[0].main.startSize.constant, 3);

        // Emptying the hull kills the drone. Three frames later an asteroid is placed 5 units
        // ahead, so the dead drone rams it during its death delay. The counter and the single
        // explosion show it still died only once.
        drone.HullHealth = 0;
        Frames(3);
        EngineLoop.Build(() => Body("Asteroid", drone.transform.position + new Vector3(0, 0, 5), 4f, "Asteroid"));
        Frames(10);
        Assert.False(drone.gameObject.activeSelf);
        Assert.Equal(0, LevelCounters.FlyingEnemyCounter);
        Assert.Single(explosions.SmallShipExplosions, e => e.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_ScoutOutOfBounds_TurnsBackTowardTheCentre()
    {
        // With the player far off at z -3000, the turn comes only from being out of bounds.
        Level(ScoutPrefab(), new Vector3(0, 0, -3000));
        Frames(2);
        GameObject scout = Spawn(new Vector3(3000, 0, 0), true);
        scout.transform.rotation = Quaternion.LookRotation(Vector3.right);
        // What the level boundary sets when the scout leaves it.
        scout.GetComponent<EnemyScoutController>().isOutOfBounds = true;
        Frames(10);
        // After ten frames the scout is at x 2000, 1000 units nearer the centre, to 0 decimal
        // places.
        Assert.Equal(2000f, scout.transform.position.x, 0);
        // It then faces within 5 degrees of the origin.
        Assert.InRange(Vector3.Angle(scout.transform.forward, -scout.transform.position), 0f, 5f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_ScoutShotDownJustOutOfTheHangar_LeavesTheHangarSolidForOtherEnemies()
    {
        Random.InitState(3);
        Level(ScoutPrefab());
        Frames(2);
        // What a level controller does to launch a scout from a hangar.
        GameObject scout = p.Pool.GetPooledInstance(p.Pool.EnemyScouts);
        var move = scout.GetComponent<EnemyScoutController>();
        // OutOfHangar is set before activation. After 25 frames it is still set when the scout is
        // shot down.
        move.OutOfHangar = true;
        scout.transform.position = new Vector3(0, 0, 2000);
        scout.transform.rotation = Quaternion.identity;
        scout.SetActive(true);
        Frames(25);
        Assert.True(move.OutOfHangar);
        PlayerShot(scout, 500f);
        Frames(80);
        Assert.False(scout.activeSelf);

        // A cloak bomb (enemy layer 13) homing on the player through the hangar's wall (layer 10).
        CloakBombController bomb = null;
        EngineLoop.Build(() =>
        {
            var wall = EnemyRig.Go("HangarWall");
            // The wall sits at z 100, between the bomb at z 200 and the player at the origin, and
            // is 200 by 200 across so the bomb cannot go around it.
            wall.layer = 10;
            wall.transform.position = new Vector3(0, 0, 100);
            wall.AddComponent<BoxCollider>().size = new Vector3(200, 200, 2);
            bomb = Bomb(new Vector3(0, 0, 200), p.Ship);
            bomb.gameObject.layer = 13;
            bomb.OnEnableCheck = false;
        });
        float shield = p.Health.ShieldHealthValue;
        // Within 200 frames the bomb is gone. Its explosion is found near the wall and the
        // player's shield is unchanged.
        Frames(200);
        Assert.False(bomb.gameObject.activeSelf);
        // It blew up at the wall (drifting on through its 0.1 s death delay), not at the player.
        Assert.Contains(explosions.SmallShipExplosions, e => e.activeSelf && e.transform.position.z > 80f && e.transform.position.z < 105f);
        Assert.Equal(shield, p.Health.ShieldHealthValue);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_UnarmedScout_TurnsTowardItsDestination()
    {
        // armed: false leaves off EnemyWeaponController, so only movement and AI run.
        Level(EnemyRig.Ship("UnarmedScout", EnemyHealthController.EnemyClass.Scout, false, armed: false));
        Frames(2);
        GameObject scout = Spawn(new Vector3(0, 0, 400), true);
        // Facing +x, away from its destination, forces a visible turn.
        scout.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Frames(30);
        Vector3 destination = scout.GetComponent<ActionController>().Destination;
        // The movement controller copies the AI's destination, and after 30 frames it points
        // within 5 degrees of it.
        Assert.Equal(destination, scout.GetComponent<EnemyScoutController>().Destination);
        Assert.InRange(Vector3.Angle(scout.transform.forward, destination - scout.transform.position), 0f, 5f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_StaticEnemy_ExplodesWhereItIs_LouderNearerTheCamera()
    {
        Level();
        BasicStaticAIEnemyController ship = null;
        EngineLoop.Build(() =>
        {
            ship = EnemyRig.Go("Relay", "Enemy").AddComponent<BasicStaticAIEnemyController>();
            // Placed 250 units from the camera. The volume assert's comment divides that by 500.
            ship.transform.position = p.Camera.transform.position + new Vector3(0, 0, 250);
        });
        Frames(2);
        ship.ExplodeShip();
        // This is the scene's tagged explosion effect from EnemyRig.Explosions. ExplodeShip must
        // move it onto the ship and play it.
        GameObject boom = GameObject.FindGameObjectWithTag("ShipExplosionEffect");
        Assert.Equal(ship.transform.position, boom.transform.position);
        Assert.True(boom.GetComponent<ParticleSystem>().isPlaying);
        // 1 - 250 / maxDistance 500.
        Assert.Equal(0.5f, boom.GetComponent<AudioSource>().volume, 3);
        Assert.False(ship.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_BombTriggers_ACloakBombLeavesForTheFirstFreighterOnce_VolumeBombsFinishOnceAllAreGone()
    {
        Level();
        CloakBombController bomb = null;
        VolumeBombTriggerController volume = null;
        GameObject freighter = null, zone = null;
        var bombs = new GameObject[2];
        EngineLoop.Build(() =>
        {
            zone = EnemyRig.Go("CloakZone");
            zone.transform.position = new Vector3(0, 0, 1000);
            var box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 200f;
            var trigger = zone.AddComponent<CloackBombTriggerController>();
            // The bomb starts inactive with no target, as a child of the zone that keeps its world
            // position at z 1300.
            bomb = Bomb(new Vector3(0, 0, 1300), null, false);
            bomb.transform.SetParent(zone.transform, true);
            trigger.CloakBomb = bomb.gameObject;
            // The freighter starts at z 3000, outside the 200-unit zone around z 1000.
            freighter = Body("Freighter", new Vector3(0, 0, 3000), 10f, "NonPlayerTarget");

            volume = EnemyRig.Go("VolumeZone").AddComponent<VolumeBombTriggerController>();
            volume.transform.position = new Vector3(0, 0, -1000);
            volume.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            // A trigger sphere of radius 50 around z -1000.
            volume.GetComponent<SphereCollider>().radius = 50f;
            volume.VolumeBombBlockToExecute = "VolumeBombsArmed";
            volume.VolumeBombBlockForFinish = "VolumeBombsCleared";
            // Both bombs are created active, yet the assert after two frames shows the volume
            // controller switched them off.
            for (int i = 0; i < 2; i++) bombs[i] = EnemyRig.Go("VolumeBomb" + i);
            volume.VolumeBombs = bombs;
        });
        Frames(2);
        Assert.All(bombs, b => Assert.False(b.activeSelf));

        // The player passing through the cloak zone sets nothing off; the freighter does.
        p.Ship.transform.position = zone.transform.position;
        Frames(3);
        Assert.False(bomb.gameObject.activeSelf);
        // 50 units off centre is inside the zone's half-size of 100.
        freighter.transform.position = zone.transform.position + new Vector3(50, 0, 0);
        Frames(1);
        Assert.True(bomb.gameObject.activeSelf);
        // Released, the bomb leaves the zone's hierarchy, targets the freighter, and the zone's
        // collider is off, so the zone cannot fire twice.
        Assert.Null(bomb.transform.parent);
        Assert.Same(freighter, bomb.Target);
        Assert.False(zone.GetComponent<Collider>().enabled);

        // Only layer 14 arms the volume bombs, once.
        var pilot = Body("Pilot", volume.transform.position, 2f);
        Frames(2);
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        pilot.layer = 14;
        // The pilot leaves the trigger on layer 14 and comes back, so a fresh entry on that layer
        // is what arms it.
        pilot.transform.position += Vector3.up * 500f;
        Frames(2);
        pilot.transform.position = volume.transform.position;
        Frames(2);
        Assert.Equal(new[] { "VolumeBombsArmed" }, p.Flowchart.ExecutedBlocks);
        // Arming disables the trigger, so the block ran exactly once.
        Assert.False(volume.GetComponent<Collider>().enabled);
        volume.StartBombEvent();
        Frames(5);
        Assert.All(bombs, b => Assert.True(b.activeSelf));
        // The finish block waits until every volume bomb is inactive. With one left, only the
        // arming block has run.
        bombs[0].SetActive(false);
        Frames(5);
        Assert.Single(p.Flowchart.ExecutedBlocks);
        bombs[1].SetActive(false);
        Frames(5);
        Assert.Equal(new[] { "VolumeBombsArmed", "VolumeBombsCleared" }, p.Flowchart.ExecutedBlocks);
        // Finishing clears EventStarted.
        Assert.False(volume.EventStarted);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_CommanderVolley_AMissileForEachFriendlyAndThePlayer_LocksAfterTrackTime_ExplodesOnContactOrLostTarget()
    {
        Random.InitState(8);
        // `more` supplies the missile prefab that the commander's volley draws from the pool.
        Level(more: () => p.Pool.EnemyMissilePrefab = MissilePrefab());
        SepratistCommanderMissileController commander = null;
        GameObject near = null, far = null;
        EngineLoop.Build(() =>
        {
            near = Body("Wingman1", new Vector3(300, 0, 1200), 5f, "FriendlyFighter");
            far = Body("Wingman2", new Vector3(-300, 0, 1200), 5f, "FriendlyFighter");
            commander = EnemyRig.Go("Commander").AddComponent<SepratistCommanderMissileController>();
            commander.transform.position = new Vector3(0, 0, 2000);
            // Missiles spawn from the commander's own transform at z 2000.
            commander.MissileSpawnPos = commander.transform;
        });
        Frames(6);
        var missiles = p.Pool.EnemyMissiles.Where(m => m.activeSelf).Select(m => m.GetComponent<EnemyMissileController>()).ToList();
        // One missile per target, in the order near wingman, far wingman, player.
        Assert.Equal(new[] { near, far, p.Ship }, missiles.Select(m => m.Target));
        Assert.All(missiles, m => Assert.False(m.Locked));
        // Each leaves aimed within 1 degree of its target and not yet locked.
        Assert.All(missiles, m => Assert.InRange(Vector3.Angle(m.transform.forward, m.Target.transform.position - m.transform.position), 0f, 1f));

        // Deactivating the far wingman removes its missile on the next frame.
        far.SetActive(false);
        Frames(1);
        Assert.False(missiles[1].gameObject.activeSelf);
        EngineLoop.Run(2f);
        // After 2 s the player's missile has locked.
        Assert.True(missiles[2].Locked);
        Frames(150);
        Assert.All(missiles, m => Assert.False(m.gameObject.activeSelf));
        // Three explosions: one from the lost target and two from contact.
        Assert.Equal(3, p.Pool.MissileExplosions.Count(e => e.activeSelf));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_FrigateCannons_TakeTurnsAtEachMuzzle_ReloadAfter51Shots_TorpedoesLeaveTheCadenceAlone()
    {
        Level(more: () => p.Pool.EnemyTorpedoPrefab = MissilePrefab());
        EnemyFrigateWeaponController frigate = null;
        EngineLoop.Build(() =>
        {
            frigate = EnemyRig.Go("Frigate").AddComponent<EnemyFrigateWeaponController>();
            frigate.transform.position = new Vector3(0, 0, 1500);
            frigate.CannonPos = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                frigate.CannonPos[i] = EnemyRig.Go("Cannon" + i, null, frigate.transform).transform;
                // Three muzzles at x -40, 0 and 40.
                frigate.CannonPos[i].localPosition = new Vector3(40 * i - 40, 0, 0);
            }
            frigate.MissilePos = new[] { EnemyRig.Go("Tube", null, frigate.transform).transform };
            // With a 0.1 s gap between shots and a 1 s reload, the loop below expects 5 to 6
            // frames per shot.
            frigate.CannonMaxROF = 0.1f;
            frigate.CannonReloadTime = 1f;
            frigate.CurrentTarget = p.Ship;
        });
        var fired = new List<Vector3>();
        int frames = 0;
        // The loop stops after the 51st shot or 400 frames. When the counter rises, the newly
        // fired shot is the one active gun shot still sitting on its InitialPos, so its position
        // shows which muzzle fired.
        while (frigate.CannonShotCounter <= 50 && frames++ < 400)
        {
            int before = frigate.CannonShotCounter;
            Frames(1);
            if (frigate.CannonShotCounter > before)
                fired.Add(p.Pool.EnemyGunShots.Where(g => g.activeSelf).Single(g => g.transform.position == g.GetComponent<EnemyShotController>().InitialPos).transform.position);
            // A torpedo every 100 frames. The 51 shots still fit 5 to 6 frames apiece, so
            // torpedoes leave the cannon cadence unchanged.
            if (frames % 100 == 0) frigate.FireMissiles();
        }
        Assert.Equal(51, fired.Count);
        Assert.InRange(frames, 51 * 5, 51 * 6);
        // Shot i comes from CannonPos[i % 3]. For example shot 4 comes from Cannon1, so the
        // muzzles rotate 0, 1, 2, 0 and so on.
        Assert.All(fired.Select((at, i) => (at, i)), f => Assert.Equal(frigate.CannonPos[f.i % 3].position, f.at));
        var torpedo = p.Pool.EnemyTorpedos[0].GetComponent<EnemyMissileController>();
        Assert.Equal(15000f, torpedo.MissileSpeed);
        EngineLoop.Run(0.9f);
        // The counter stays at 51 while reloading. 0.3 s later it has restarted at 1 or 2.
        Assert.Equal(51, frigate.CannonShotCounter);
        EngineLoop.Run(0.3f);
        Assert.InRange(frigate.CannonShotCounter, 1, 2);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_GuardFrigate_SendsFourGuardsHalfASecondApart_SkipsWhenThePoolIsDry_ReplacesALostGuard()
    {
        Random.InitState(9);
        Level(more: () =>
        {
            p.Pool.EnemyDestroyerPrefab = EnemyRig.Ship("EnemyDestroyer", EnemyHealthController.EnemyClass.Destroyer, false);
            // Only three destroyers are pooled, fewer than the four guards requested.
            p.Pool.NumEnemyDestroyersToPool = 3;
        });
        GuardFrigateEnemySpawner guard = null;
        EngineLoop.Build(() =>
        {
            guard = EnemyRig.Go("GuardFrigate").AddComponent<GuardFrigateEnemySpawner>();
            guard.transform.position = new Vector3(0, 0, 3000);
            guard.GuardSpawnPoints = new[] { EnemyRig.Go("Bay").transform };
            guard.GuardSpawnPoints[0].position = new Vector3(0, 0, 2800);
        });
        Frames(2);
        guard.InitialGuardProtectors();
        Frames(1);
        GameObject first = Assert.Single(p.Pool.EnemyDestroyers, d => d.activeSelf);
        // The first guard appears 200 units from the bay.
        Assert.Equal(200f, Vector3.Distance(first.transform.position, guard.GuardSpawnPoints[0].position), 2);
        var action = first.GetComponent<ActionController>();
        Assert.True(action.HuntPlayer);
        Assert.Same(guard.gameObject, action.ProtectTarget);
        Assert.Equal("GuardShipDeath", first.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath);
        // 24 frames later a second guard is out.
        Frames(24);
        Assert.Equal(2, p.Pool.EnemyDestroyers.Count(d => d.activeSelf));

        EngineLoop.Run(2f);
        Assert.Equal(4, guard.InitialProtectorsNum);
        // Four guards were asked for but only three came out, the dry pool skipping one. No
        // SpawnEnemyProtectors invoke remains pending.
        Assert.Equal(3, guard.CurrentSpawnedEnemies.Count);
        Assert.False(guard.IsInvoking("SpawnEnemyProtectors"));
        Assert.Empty(EngineLoop.Exceptions);

        // The first guard is killed. Its death block runs once, and SpawnGuardShipProtectors at
        // once reactivates the same pooled destroyer and raises InitialProtectorsNum to 5.
        first.GetComponent<EnemyHealthController>().HullHealth = 0;
        EngineLoop.Run(2f);
        Assert.False(first.activeSelf);
        Assert.Equal(new[] { "GuardShipDeath" }, p.Flowchart.ExecutedBlocks);
        guard.SpawnGuardShipProtectors();
        Assert.True(first.activeSelf);
        Assert.Equal(5, guard.InitialProtectorsNum);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A mining drone as its scene holds it: health, both HUD markers and the target-lead marker
    // (all pooled), the miner with its forward probe, laser beam, muzzle and hit effects.
    static EnemyMiningDroneController MiningDrone(Vector3 at)
    {
        var go = Drone("MiningDrone", at).gameObject;
        // White is the marker colour while mining. It turns red once the drone turns its beam on
        // the player.
        go.AddComponent<OnScreenIndicator>().IndicatorColor = Color.white;
        go.AddComponent<AddOffScreenIndicator>();
        go.AddComponent<TargetLeadIndicator>();
        var drone = go.AddComponent<EnemyMiningDroneController>();
        drone.RayCastForwardPos = EnemyRig.Go("Probe", null, go.transform).transform;
        drone.RayCastForwardPos.localPosition = new Vector3(0, 0, 7);
        drone.LaserPos = EnemyRig.Go("Laser", null, go.transform).transform;
        drone.LaserPos.localPosition = new Vector3(0, 0, 4);
        drone.LaserPos.gameObject.AddComponent<LineRenderer>().positionCount = 2;
        drone.LaserMuzzleEffect = EnemyRig.Go("Muzzle", null, go.transform);
        drone.LaserHitEffect = EnemyRig.Go("LaserHit");
        // After 1 s of firing at the player the laser overheats and the beam object switches off.
        drone.MaxAttackTime = 1f;
        return drone;
    }

    [Fact]
    public void J21_MiningDrone_LasersItsAsteroidFromAfar_TurnsItsBeamOnANearPlayer_UntilItOverheats()
    {
        Random.InitState(10);
        // Away from the world origin, so a beam end taken for a direction shows.
        var at = new Vector3(20000, 0, 2000);
        Level(playerAt: new Vector3(20000, 0, 0), more: () =>
        {
            EnemyRig.Markers(p);
            var lead = new GameObject("LeadMarker", typeof(RectTransform));
            lead.AddComponent<UnityEngine.UI.Image>();
            p.Pool.TargetLeadIndicatorPrefab = EngineLoop.MarkAsPrefab(lead);
        });
        EnemyMiningDroneController drone = null;
        EngineLoop.Build(() =>
        {
            // A kinematic asteroid of radius 20, centred 100 ahead, has its near face at at.z +
            // 80, where the hit effect is expected.
            Body("Asteroid", at + new Vector3(0, 0, 100), 20f, "Asteroid").GetComponent<Rigidbody>().isKinematic = true;
            drone = MiningDrone(at);
        });
        var beam = drone.LaserPos.GetComponent<LineRenderer>();
        EngineLoop.Run(4f);
        Assert.True(drone.MiningMode);
        Assert.True(drone.AtTarget);
        Assert.True(beam.gameObject.activeSelf);
        Assert.Equal(at.z + 80f, drone.LaserHitEffect.transform.position.z, 0);
        // The drone holds still, at fly speed 0, while mining.
        Assert.Equal(0f, drone.FlySpeed);
        Assert.Equal(Color.white, drone.GetComponent<OnScreenIndicator>().ThisIndicatorImage.color);

        Vector3 nose = drone.transform.position;
        // The player is placed 40 units ahead of the drone's nose.
        p.Ship.transform.position = nose + drone.transform.forward * 40f;
        float shield = p.Health.ShieldHealthValue;
        for (int i = 0; i < 10; i++)
        {
            Frames(1);
            // On every one of the ten frames the beam's far end stays within 5 degrees of the
            // player, seen from the drone.
            Assert.InRange(Vector3.Angle(beam.GetPosition(1) - nose, p.Ship.transform.position - nose), 0f, 5f);
        }
        Assert.False(drone.MiningMode);
        Assert.Same(p.Ship.transform, drone.CurrentTarget);
        Assert.Equal(Color.red, drone.GetComponent<OnScreenIndicator>().ThisIndicatorImage.color);
        Assert.True(p.Health.ShieldHealthValue < shield);
        EngineLoop.Run(1f);
        Assert.True(drone.LaserOverHeat);
        Assert.False(beam.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_WarpIns_StopAtTheirMark_AWarpedScoutTakesOverWithWaypointsAroundIt()
    {
        Level(ScoutPrefab());
        Transform mark = null;
        EnemyShipWarpIn drop = null;
        EngineLoop.Build(() =>
        {
            mark = EnemyRig.Go("WarpTo").transform;
            mark.position = new Vector3(0, 0, 800);
            drop = EnemyRig.Go("Dropship").AddComponent<EnemyShipWarpIn>();
            drop.transform.position = new Vector3(0, 0, 1800);
            drop.WarpInPos = mark;
            drop.WarpInSpeed = 500f;
        });
        Frames(2);
        // What a level controller does to warp a pooled scout in.
        GameObject scout = p.Pool.GetPooledInstance(p.Pool.EnemyScouts);
        var warp = scout.AddComponent<EnemyShipWarpInFromDistance>();
        warp.WarpToPos = mark;
        // The scout starts 5000 out, marked as in warp and told to create its own waypoints around
        // where it stops.
        scout.transform.position = new Vector3(0, 0, 5000);
        scout.GetComponent<ActionController>().CreateOwnWayPoints = true;
        var move = scout.GetComponent<EnemyScoutController>();
        move.InWarp = true;
        scout.SetActive(true);
        Frames(20);
        Assert.False(move.enabled);
        // 80 units per frame: 5000 - 20 * 80 = 3400, with the move controller off for now.
        Assert.Equal(5000f - 20 * 80f, scout.transform.position.z, 0);
        // Switched off for the warp: no engine sound and no obstacle probing yet.
        var engine = scout.GetComponent<AudioSource>();
        Assert.False(engine.isPlaying);
        Assert.False(move.IsInvoking("ObstacleHitCheck"));
        Frames(40);
        Assert.True(move.enabled);
        Assert.False(warp.InWarp);
        Assert.True(engine.isPlaying);
        Assert.True(move.IsInvoking("ObstacleHitCheck"));
        // After arriving the scout is within 30 units of the mark, with movement, engine sound and
        // obstacle checks running.
        Assert.InRange(Vector3.Distance(scout.transform.position, mark.position), 0f, 30f);
        var waypoints = scout.GetComponent<ActionController>().WayPointVector3;
        Assert.Equal(3, waypoints.Count);
        // Three waypoints, the count EnemyRig.Ship sets, all within 780 units of the mark.
        Assert.All(waypoints, w => Assert.InRange(Vector3.Distance(w, mark.position), 0f, 780f));

        Assert.True(drop.enabled);
        EngineLoop.Run(1.5f);
        // The dropship disables itself once within 10 units of the mark.
        Assert.False(drop.enabled);
        Assert.InRange(Vector3.Distance(drop.transform.position, mark.position), 0f, 10f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A capital-ship shot (layer 12) from the enemy capital shot pools.
    static GameObject CapShot()
    {
        var go = Body("EnemyCapShot", Vector3.zero, 0.5f);
        go.layer = 12;
        go.AddComponent<EnemyCapShotController>();
        return EngineLoop.MarkAsPrefab(go);
    }

    [Fact]
    public void J21_SupportShip_WarpsInUnarmed_ThenArmsCallsItsBlockOnce_TurnsOnItsTarget_AndItsCapShotsWearItDown()
    {
        // One capital shot prefab serves both the cap shot and the cap gun pools.
        Level(more: () => p.Pool.EnemyCapShotPrefab = p.Pool.EnemyCapGunPrefab = CapShot());
        EnemySupportShipMoveController support = null;
        AITargetHealthController freighter = null;
        EngineLoop.Build(() =>
        {
            var target = Body("Freighter", new Vector3(300, 0, 1000), 10f, "NonPlayerTarget");
            target.GetComponent<Rigidbody>().isKinematic = true;
            freighter = target.AddComponent<AITargetHealthController>();
            freighter.MaxShieldHealth = freighter.MaxHullHealth = 100;
            var go = EnemyRig.Go("SupportShip", "Enemy");
            go.transform.position = new Vector3(0, 0, 3000);
            go.AddComponent<Rigidbody>().useGravity = false;
            Health(go, EnemyHealthController.EnemyClass.CapitalShip);
            go.AddComponent<ActionController>().AITarget = target;
            var weapons = go.AddComponent<EnemyWeaponController>();
            weapons.EnemyShotSpeed = 1000f;
            weapons.ShipEnergyDamage = weapons.ShipCannonDamage = 50f;
            // One shot per clip with a 0.5 s reload, each doing 50, against a freighter with 100
            // shield and 100 hull.
            weapons.MaxPlasmaShotCount = weapons.MaxGunShotCount = 1;
            weapons.MaxReloadTime = 0.5f;
            weapons.EnergyWeaponAudio = new[] { EnemyRig.Clip("Plasma") };
            weapons.CannonWeaponAudio = new[] { EnemyRig.Clip("Gun") };
            weapons.LeftEnergyWeaponPos.Add(EnemyRig.Go("LeftGun", null, go.transform).transform);
            weapons.RightEnergyWeaponPos.Add(EnemyRig.Go("RightGun", null, go.transform).transform);
            support = go.AddComponent<EnemySupportShipMoveController>();
            support.MainMesh = go.AddComponent<MeshCollider>();
            support.WarpInPos = EnemyRig.Go("SupportMark").transform;
            support.WarpInPos.position = new Vector3(0, 0, 1000);
            // At 5000 units per second the 2000-unit warp to z 1000 is done within the 22 frames
            // checked.
            support.WarpInSpeed = 5000f;
            support.TurnSpeed = 30f;
            support.BlockToCallOnWarpIn = "SupportArrived";
        });
        var weaponControl = support.GetComponent<EnemyWeaponController>();
        Frames(10);
        Assert.True(support.InWarp);
        Assert.False(weaponControl.enabled);
        // Weapons and the main mesh collider stay off while in warp.
        Assert.False(support.MainMesh.enabled);
        Frames(12);
        Assert.False(support.InWarp);
        Assert.Equal(support.WarpInPos.position, support.transform.position);
        Assert.True(weaponControl.enabled && support.MainMesh.enabled);
        // The warp-in block has run once on arrival.
        Assert.Equal(new[] { "SupportArrived" }, p.Flowchart.ExecutedBlocks);
        float angle = Vector3.Angle(support.transform.forward, freighter.transform.position - support.transform.position);
        EngineLoop.Run(1f);
        // A TurnSpeed of 30 closes 30 degrees of angle to the freighter in one second.
        Assert.Equal(angle - 30f, Vector3.Angle(support.transform.forward, freighter.transform.position - support.transform.position), 0);
        EngineLoop.Run(3f);
        // Three more seconds of fighting add no second warp-in block.
        Assert.Equal(new[] { "SupportArrived" }, p.Flowchart.ExecutedBlocks);
        Assert.True(freighter.isDead);
        // Cap shot hits show up as pooled missile explosions.
        Assert.Contains(p.Pool.MissileExplosions, e => e.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The Raeden command ship between its two move positions, and a laser beam's hit box far off.
    static (EnemyHealthController ship, RaedenCommandShipMoveController move, GameObject laser) CommandShip(float strafeSpeed)
    {
        (EnemyHealthController ship, RaedenCommandShipMoveController move, GameObject laser) parts = default;
        EngineLoop.Build(() =>
        {
            var go = EnemyRig.Go("RaedenCommandShip", "Enemy");
            go.transform.position = new Vector3(0, 0, 2000);
            go.AddComponent<BoxCollider>().size = Vector3.one * 200f;
            parts.ship = Health(go, EnemyHealthController.EnemyClass.CapitalShip);
            parts.ship.MaxShieldHealth = 150000f;
            // Hits of 75000 take 150000 shield in two and 100000 hull in two more.
            parts.ship.MaxHullHealth = 100000f;
            go.AddComponent<RaedenCommandShipMonitor>().HitByLaserBlock = "CommandShipHit";
            parts.move = go.AddComponent<RaedenCommandShipMoveController>();
            parts.move.StrafeSpeed = strafeSpeed;
            parts.move.MovePos = new[] { EnemyRig.Go("Left").transform, EnemyRig.Go("Right").transform };
            parts.move.MovePos[0].position = new Vector3(-500, 0, 2000);
            parts.move.MovePos[1].position = new Vector3(500, 0, 2000);
            parts.laser = Body("LaserBeam", new Vector3(0, 0, 5000), 10f, "LaserHit");
            // A trigger tagged LaserHit, kept at z 5000 until a test moves it onto the ship.
            parts.laser.GetComponent<Collider>().isTrigger = true;
        });
        return parts;
    }

    [Fact]
    public void J21_CommandShip_TakesTheLaserIn75000Chunks_AtMostEveryThreeSeconds_UntilItDies()
    {
        Level();
        // A strafe speed of 0 keeps the ship in place for the laser passes.
        var (ship, move, laser) = CommandShip(0f);
        Frames(2);
        // The ship starts by heading for one of its two move positions.
        Assert.Contains(move.Destination, move.MovePos.Select(t => t.position));
        var hits = new List<(float, float)>();
        for (int i = 0; i < 5; i++)
        {
            laser.transform.position = ship.transform.position;
            Frames(2);
            hits.Add((ship.ShieldHealth, ship.HullHealth));
            laser.transform.position = new Vector3(0, 0, 5000);
            // Only 1 s after the first pass, so the second falls inside the 3 s window. Later gaps
            // are 3 s, so those passes count.
            EngineLoop.Run(i == 0 ? 1f : 3f);
        }
        // The second pass came within 3 s of the first and is ignored.
        Assert.Equal(new[] { (75000f, 100000f), (75000f, 100000f), (0f, 100000f), (0f, 25000f) }, hits.Take(4));
        // Four of the five passes were counted; the ignored one ran no block.
        Assert.Equal(4, p.Flowchart.ExecutedBlocks.Count(b => b == "CommandShipHit"));
        Assert.False(ship.gameObject.activeSelf);
        // The fifth pass ends the hull, and the boss counter is 0.
        Assert.Equal(0, LevelCounters.FlyingBossCounter);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_CommandShip_StrafesFromMovePosToMovePos_AndHoldsStillWhileALaserHitLasts()
    {
        Level();
        var (_, move, laser) = CommandShip(250f);
        var ends = move.MovePos.Select(t => t.position).ToList();
        var reached = new HashSet<Vector3>();
        // At 250 units per second over 600 frames, the ship must stop exactly on both ends.
        for (int i = 0; i < 600; i++)
        {
            Frames(1);
            if (ends.Contains(move.transform.position)) reached.Add(move.transform.position);
        }
        Assert.Equal(2, reached.Count);

        while (ends.Contains(move.transform.position)) Frames(1);
        laser.transform.position = move.transform.position;
        Frames(2);
        laser.transform.position = new Vector3(0, 0, 5000);
        var held = move.transform.position;
        EngineLoop.Run(2.5f);
        // Still held 2.5 s after the hit; within one more second it moves again.
        Assert.Equal(held, move.transform.position);
        EngineLoop.Run(1f);
        Assert.NotEqual(held, move.transform.position);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
