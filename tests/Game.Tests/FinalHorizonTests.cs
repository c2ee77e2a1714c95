/*
 * Builds the final level (scene 7) with its planet-killer boss parts, then drives frames and
 * checks flowchart blocks, hull and shield values, positions and laser line ends. Level fills the
 * shared fields p, level, phaseOne, towers, engine and engineTurret inside one LoadLevel build, so
 * every test calls it before touching them; extra setup passed to it runs last in that build,
 * after the engine exists. Tests then advance time with Frames or EngineLoop.Run and end by
 * checking EngineLoop.Exceptions, in phases two and three only for the phase's own stack frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SacrificeTests;

public class FinalHorizonTests : GameTest
{
    /// <summary>
    /// Set by Level; null until it has run.
    /// </summary>
    PlayerRig.Parts p;
    FinalHorizonController level;
    /// <summary>
    /// Readonly lists outlive a build, so Level clears them before refilling.
    /// </summary>
    readonly List<PlanetKillerPhaseOne> phaseOne = new List<PlanetKillerPhaseOne>();
    readonly List<BossGunTowerController> towers = new List<BossGunTowerController>();
    PlanetKillerEngineMonitor engine;
    GameObject engineTurret;

    /// <summary>
    /// Adds the requested component first, then the three indicator components, so the returned
    /// value is always the T asked for; the phase-two test later checks that all three get switched
    /// on together.
    /// </summary>
    static T WithIndicators<T>(GameObject go) where T : Component
    {
        var c = go.AddComponent<T>();
        go.AddComponent<OnScreenIndicator>();
        go.AddComponent<AddOffScreenIndicator>();
        go.AddComponent<TargetLeadIndicator>();
        return c;
    }

    void Level(System.Action more = null)
    {
        // The setup runs as one build; the engine monitor is created before more is invoked, so
        // extra setup can move the engine or read the towers.
        LoadLevel(7, () =>
        {
            p = FuriesWingsTests.LevelBase();
            level = GameObject.FindWithTag("LevelController").AddComponent<FinalHorizonController>();
            level.PlayerWarpInStartPos = Go("WarpIn").transform;
            level.CanvasFader = Ui<Image>();
            level.HackSlider = Ui<Slider>();
            level.CockPitHackSlider = Ui<Slider>();
            level.LeftSideLevelTitleText = Ui<Text>();
            level.RightSideLevelTitleText = Ui<Text>();
            level.MainLevelWarpEffect = Ui<ParticleSystem>("Warp");
            level.InwardEffect = Ui<ParticleSystem>("In");
            level.OutwardEffect = Ui<ParticleSystem>("Out");
            level.HorizonEffect = Ui<ParticleSystem>("Horizon");
            level.EnemyGOHolder = Go("Enemies");

            // Without the clear, a second Level call would leave the earlier build's ships in the
            // list.
            phaseOne.Clear();
            // Two phase-one ships; the first test expects PhaseTwo to run only once both are
            // inactive.
            for (int i = 0; i < 2; i++)
            {
                var ship = Go("PhaseOne" + i);
                ship.AddComponent<Rigidbody>().useGravity = false;
                ship.AddComponent<MeshCollider>().enabled = false;
                var one = WithIndicators<PlanetKillerPhaseOne>(ship);
                one.PhaseTwoStartBlockName = "PhaseTwo";
                one.FightingPos = Go("Fight" + i).transform;
                one.UnDockPos = Go("UnDock" + i).transform;
                one.Laser = Go("Laser", ship.transform).AddComponent<LineRenderer>();
                one.LaserHit = Go("LaserHit");
                phaseOne.Add(one);
            }
            towers.Clear();
            for (int i = 0; i < 4; i++)
            {
                var tower = WithIndicators<BossGunTowerController>(Go("Tower" + i));
                // Every tower gets the same four names; the first test expects them to run in this
                // order as the towers go down one after another.
                tower.GunTowerDistroyedBlockNames = new[] { "TowerOne", "TowerTwo", "TowerThree", "LastTower" };
                towers.Add(tower);
            }

            var eng = Go("Engine");
            // The engine's 50-radius sphere at the origin is what the LaserHit triggers in the
            // tests overlap.
            eng.AddComponent<SphereCollider>().radius = 50f;
            var health = eng.AddComponent<EnemyHealthController>();
            health.EnemyType = EnemyHealthController.EnemyClass.Structure;
            health.DamageParticleEffects = new ParticleSystem[0];
            // The asserts expect one laser hit to take this from 100000 to 65000, a loss of 35000.
            health.MaxHullHealth = 100000;
            engine = eng.AddComponent<PlanetKillerEngineMonitor>();
            engine.NoShieldsBlock = "EngineShieldsDown";
            engine.EngineHitByLaserBlock = "EngineHit";
            engineTurret = Go("EngineTurret");
            // The shields-down block is expected only after this turret is deactivated.
            engine.EngineTurrets.Add(engineTurret);
            more?.Invoke();
        });
        // Two frames after the build, so the level's Start work has run before any test asserts.
        Frames(2);
    }

    [Fact]
    public void J42_PhasesAdvanceAsShipsAndTowersGoDown_LaserHitsTheEngine_AndSuccessLoadsScene9()
    {
        Level();
        Assert.Equal("Track7", AudioManager.AudioControl.BGMusicAudioSource.clip.name);

        // Deactivating one ship of two must not start phase two; the second must start it exactly
        // once.
        phaseOne[0].gameObject.SetActive(false);
        Assert.DoesNotContain("PhaseTwo", p.Flowchart.ExecutedBlocks);
        phaseOne[1].gameObject.SetActive(false);
        Assert.Single(p.Flowchart.ExecutedBlocks, "PhaseTwo");

        foreach (var t in towers) t.gameObject.SetActive(false);
        // Where keeps the executed order, so this checks both which tower blocks ran and their
        // sequence.
        Assert.Equal(new[] { "TowerOne", "TowerTwo", "TowerThree", "LastTower" }, p.Flowchart.ExecutedBlocks.Where(b => b.Contains("Tower")));

        var health = engine.GetComponent<EnemyHealthController>();
        Assert.Equal(100000, health.HullHealth);
        // A trigger placed at the origin inside the engine's collider; the kinematic rigidbody
        // lets Unity raise trigger events without physics moving it.
        var laser = Go("PlanetKillerLaser", null, "LaserHit");
        laser.AddComponent<Rigidbody>().isKinematic = true;
        laser.AddComponent<SphereCollider>().isTrigger = true;
        Frames(2);
        // 100000 − 35000 = 65000, one hit, with EngineHit run once and the shields still up.
        Assert.Equal(65000, health.HullHealth);
        Assert.Single(p.Flowchart.ExecutedBlocks, "EngineHit");
        Assert.DoesNotContain("EngineShieldsDown", p.Flowchart.ExecutedBlocks);
        engineTurret.SetActive(false);
        // Three frames after the last engine turret goes inactive are enough for EngineShieldsDown
        // to run once.
        Frames(3);
        Assert.Single(p.Flowchart.ExecutedBlocks, "EngineShieldsDown");
        Assert.Empty(EngineLoop.Exceptions);

        FadeOutUntilLoaded(level.FadeOutLevel);
        // Finishing level 7 queues scene 9 for the loading scene.
        Assert.Equal(9, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(7, GameData.GameManager.LastLevelFinished);
    }

    [Fact]
    public void J42_PhaseThree_LastTowerDown_StopsTheTowerGameCleanly()
    {
        Level();
        PlanetKillerPhaseThree three = null;
        EngineLoop.Build(() =>
        {
            // A tagged waypoint 5000 ahead, built after Level in its own build.
            Go("WP", null, "EnemyWayPoints").transform.position = new Vector3(0, 0, 5000);
            var pk = Go("PlanetKiller");
            pk.AddComponent<Rigidbody>().useGravity = false;
            var health = pk.AddComponent<EnemyHealthController>();
            health.EnemyType = EnemyHealthController.EnemyClass.CapitalShip;
            health.DamageParticleEffects = new ParticleSystem[0];
            three = WithIndicators<PlanetKillerPhaseThree>(pk);
            pk.GetComponent<OnScreenIndicator>().ShieldHealthSlider = Ui<UnityEngine.UI.Slider>();
            pk.GetComponent<OnScreenIndicator>().HullHealthSlider = Ui<UnityEngine.UI.Slider>();
            three.Body = Go("Body", pk.transform);
            three.LaserPinPoint = Go("Pin", three.Body.transform).transform;
            three.LaserPinPoint.gameObject.AddComponent<LineRenderer>();
            three.LaserPinPoint.gameObject.AddComponent<AudioSource>();
            three.PointLasers = new LineRenderer[0];
            three.LaserHit = Go("PKLaserHit");
            // Tower 0 is the only tower the boss tracks; once it is inactive, 320 frames later the
            // list must be empty.
            three.GunTowers.Add(towers[0].gameObject);
            three.BossDefeatedBlockName = "BossDefeated";
        });
        Frames(2);
        three.StartPhaseThree();
        Frames(10);
        towers[0].gameObject.SetActive(false);
        Frames(320);
        Assert.Empty(three.GunTowers);
        // The indicators switched on here need the HUD's indicator pools, which this scene leaves out.
        Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace.Contains("PlanetKillerPhaseThree"));
    }

    // A phase-two ship held by its tow lines: its undock point 100 behind, its fighting spot 1000 ahead
    // and two roaming waypoints 3000 to either side of that spot.
    static PlanetKillerPhaseTwo PhaseTwo(string name, Vector3 at)
    {
        var ship = Go(name);
        ship.transform.position = at;
        ship.AddComponent<Rigidbody>().useGravity = false;
        var two = WithIndicators<PlanetKillerPhaseTwo>(ship);
        two.PhaseThreeStartBlockName = "PhaseThree";
        two.ShipBody = Go("Body", ship.transform);
        two.ShipBody.AddComponent<MeshCollider>().enabled = false;
        two.UnDockPos = Go("UnDock").transform;
        // The undock point lies 100 behind the start on z, so a ship started at z 1000 should
        // reach about z 900 when it turns to its fighting spot.
        two.UnDockPos.position = at - new Vector3(0, 0, 100);
        two.FightingPos = Go("FightPos").transform;
        two.FightingPos.position = at + new Vector3(0, 0, 1000);
        two.WayPoints = new[] { Go("WP0"), Go("WP1") };
        two.WayPoints[0].transform.position = at + new Vector3(3000, 0, 1000);
        two.WayPoints[1].transform.position = at + new Vector3(-3000, 0, 1000);
        (two.MoveSpeed, two.RotateSpeed, two.MaxMoveSpeed, two.MaxSpinSpeed, two.StopSpinTime, two.HoldPosTime) = (300f, 5f, 1500f, 90f, 2f, 1f);
        // Speeds set above are the starting values the phase-two test later expects to change,
        // e.g. RotateSpeed from 5 to 1.5 once fighting.
        return two;
    }

    [Fact]
    public void J42_PhaseTwo_UndocksBackwards_FightsSpinningInCycles_CallsHelpOnlyWhenNoneFly_AndTheLastShipDownStartsPhaseThree()
    {
        // Seeds Unity's random sequence so spin and help timings repeat from run to run.
        Random.InitState(2);
        PlanetKillerPhaseTwo two = null, other = null;
        Level(() =>
        {
            two = PhaseTwo("PhaseTwoA", new Vector3(0, 0, 1000));
            // A second ship 500 above the first; phase three waits for both.
            other = PhaseTwo("PhaseTwoB", new Vector3(0, 500, 1000));
        });
        // WithIndicators adds the indicators enabled, yet after the level's first frames they are
        // expected off, and StartPhaseTwo must switch all three on.
        Assert.False(two.GetComponent<OnScreenIndicator>().enabled);
        two.StartPhaseTwo();
        Assert.True(two.GetComponent<OnScreenIndicator>().enabled && two.GetComponent<AddOffScreenIndicator>().enabled && two.GetComponent<TargetLeadIndicator>().enabled);

        // Waits at most 30 frames for the backward undock to end, then expects the ship near z 900
        // (start 1000 minus 100).
        for (int i = 0; i < 30 && !two.GoToFightPos; i++) Frames(1);
        Assert.InRange(two.transform.position.z, 890f, 910f);
        // Waits at most 300 frames for the fight to begin; by then the ship must be within 10 of
        // its spot and its body collider enabled.
        for (int i = 0; i < 300 && !two.StartFight; i++) Frames(1);
        Assert.InRange(two.FightingPosDistance, 0f, 10f);
        Assert.True(two.ShipBody.GetComponent<MeshCollider>().enabled);
        Assert.Equal(1.5f, two.RotateSpeed);

        // After 95 fighting frames the speed should be near 1100 of the 1500 maximum and the spin
        // at its 90 cap, with the body turned.
        Frames(95);
        Assert.InRange(two.MoveSpeed, 1090f, 1100f);
        Assert.InRange(two.SpinSpeed, 89f, 90f);
        Assert.NotEqual(Quaternion.identity, two.ShipBody.transform.localRotation);
        Frames(40);
        Assert.Empty(level.CurrentSpawnedEnemies);
        // No help for 40 frames, then help must appear within 30 more.
        for (int i = 0; i < 30 && level.CurrentSpawnedEnemies.Count == 0; i++) Frames(1);
        var help = level.CurrentSpawnedEnemies;
        // Select maps Scout then Destroyer to their counts, so the expected array reads two scouts
        // and one destroyer.
        Assert.Equal(new[] { 2, 1 }, new[] { EnemyHealthController.EnemyClass.Scout, EnemyHealthController.EnemyClass.Destroyer }
            .Select(t => help.Count(e => e.GetComponent<EnemyHealthController>().EnemyType == t)));
        // Every helper spawns 495 to 505 from (0, 0, 3500) and hunts the player.
        Assert.All(help, e => Assert.InRange(Vector3.Distance(e.transform.position, new Vector3(0, 0, 3500)), 495f, 505f));
        Assert.All(help, e => Assert.True(e.GetComponent<ActionController>().HuntPlayer));
        Frames(160);
        // 160 frames later still three: no new help is called while these fly.
        Assert.Equal(3, level.CurrentSpawnedEnemies.Count);

        other.gameObject.SetActive(false);
        Assert.DoesNotContain("PhaseThree", p.Flowchart.ExecutedBlocks);
        two.gameObject.SetActive(false);
        Assert.Single(p.Flowchart.ExecutedBlocks, "PhaseThree");
        // As in phase three, the indicators switched on need the HUD's indicator pools, which this scene leaves out.
        Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace.Contains("PlanetKillerPhaseTwo"));
    }

    [Fact]
    public void J42_LaserShip_StrafesThenLocksOn_WarnsOnce_FiresThroughTheEngineFor5s_ThenStrafesAgain()
    {
        PlanetKillerShipLaserController laser = null;
        CombinedLaserMoveController move = null;
        EnemyScoutController scout = null;
        Level(() =>
        {
            // The engine sits at (70, 0, 500), off the ship's strafe line at z 1000.
            engine.transform.position = new Vector3(70, 0, 500);
            var ship = Go("CombinedLaserShip");
            ship.transform.position = new Vector3(160, 0, 1000);
            scout = ship.AddComponent<EnemyScoutController>();
            scout.enabled = false;
            scout.TurnTowardsSpeed = 40f;
            laser = ship.AddComponent<PlanetKillerShipLaserController>();
            laser.LaserFireNotificationBlock = "LaserWarning";
            laser.LaserRayCastPos = Go("RayCastPos", ship.transform).transform;
            laser.StartCharge = Go("Charge", ship.transform).AddComponent<ParticleSystem>();
            laser.StartCharge.gameObject.SetActive(false);
            laser.Laser = ship.AddComponent<LineRenderer>();
            laser.Laser.enabled = false;
            var hit = Go("LaserHitPoint", null, "LaserHit");
            hit.AddComponent<Rigidbody>().isKinematic = true;
            hit.AddComponent<SphereCollider>().isTrigger = true;
            laser.LaserHitPoint = hit.AddComponent<ParticleSystem>();
            hit.SetActive(false);
            move = ship.AddComponent<CombinedLaserMoveController>();
            move.MoveLeftPos = Go("Left").transform;
            move.MoveLeftPos.position = new Vector3(-200, 0, 1000);
            move.MoveRightPos = Go("Right").transform;
            move.MoveRightPos.position = new Vector3(200, 0, 1000);
            move.StrafeSpeed = 50f;
            // The ship strafes between x −200 and 200 at 50 per second, turning at 90 degrees per
            // second.
            move.RotationSpeed = 90f;
        });
        var health = engine.GetComponent<EnemyHealthController>();
        Frames(48);
        // After 48 frames the ship is heading for the left point and is near x 190.
        Assert.Equal(move.MoveLeftPos.position, move.Destination);
        Assert.InRange(move.transform.position.x, 188f, 192f);
        Frames(100);
        // The strafe stops with the ship near x 140, its ray point aimed at the world origin
        // within half a degree.
        Assert.Equal(0f, move.StrafeSpeed);
        Assert.InRange(move.transform.position.x, 138f, 142f);
        Assert.InRange(Vector3.Angle(laser.LaserRayCastPos.forward, -move.transform.position), 0f, 0.5f);

        // After 4.1 more seconds the charge shows, the scout stops turning, the warning has run
        // once and the beam is still off.
        EngineLoop.Run(4.1f);
        Assert.True(laser.StartCharge.gameObject.activeSelf);
        Assert.Equal(0f, scout.TurnTowardsSpeed);
        Assert.Single(p.Flowchart.ExecutedBlocks, "LaserWarning");
        Assert.False(laser.Laser.enabled);

        EngineLoop.Run(3f);
        Assert.True(laser.FireLaser && laser.Laser.enabled);
        // The beam runs from the charge effect to the engine's position, and the engine took one
        // 35000 hit.
        Assert.Equal(engine.transform.position, laser.Laser.GetPosition(1));
        Assert.Equal(laser.StartCharge.transform.position, laser.Laser.GetPosition(0));
        Assert.Equal(65000, health.HullHealth);
        Assert.Single(p.Flowchart.ExecutedBlocks, "EngineHit");

        // After the 5-second burn everything is off, turn and strafe speeds are back at 40 and 50,
        // the ship has moved left from 138, and no second warning or hit happened.
        EngineLoop.Run(5f);
        Assert.False(laser.FireLaser || laser.Laser.enabled || laser.LaserHitPoint.gameObject.activeSelf || laser.StartCharge.gameObject.activeSelf);
        Assert.Equal(40f, scout.TurnTowardsSpeed);
        Assert.Equal(50f, move.StrafeSpeed);
        Assert.InRange(move.transform.position.x, 90f, 138f);
        Assert.Single(p.Flowchart.ExecutedBlocks, "LaserWarning");
        Assert.Equal(65000, health.HullHealth);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J42_TurretLaser_TurnsSlowlyOntoThePlayer_BurnsHisShieldPerSecond_AndOverreachesOnceHeSlipsAside()
    {
        Random.InitState(7);
        PlanetKillerLaserController turret = null;
        Level(() =>
        {
            engine.transform.position = new Vector3(5000, 0, 0);
            var go = Go("LaserTurret");
            go.transform.position = new Vector3(0, 0, 1000);
            // The turret starts facing (1, 0, −10), a few degrees off the player, so its beam runs
            // to full range at width 4.
            go.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, -10));
            turret = go.AddComponent<PlanetKillerLaserController>();
            (turret.LaserDamage, turret.RotSpeed, turret.SphereCastRadius) = (10f, 5f, 1f);
            turret.Laser = Go("Beam", go.transform).AddComponent<LineRenderer>();
            turret.Laser.startWidth = 4f;
            turret.LaserHitEffect = Go("LaserHitEffect");
            turret.LaserMuzzleEffect = Go("LaserMuzzle");
        });
        float shield = p.Health.ShieldHealthValue;
        Assert.True(turret.Laser.gameObject.activeSelf);
        Assert.Equal(4f, turret.Laser.endWidth);
        Assert.Equal(20000f, Vector3.Distance(turret.transform.position, turret.Laser.GetPosition(1)), 1);
        Assert.Equal(shield, p.Health.ShieldHealthValue);

        // Waits at most 100 frames for the beam to narrow from 4 to 2, the sign that it has locked
        // on the player.
        for (int i = 0; i < 100 && turret.Laser.endWidth == 4f; i++) Frames(1);
        Assert.Equal(2f, turret.Laser.endWidth);
        Assert.InRange(Vector3.Distance(turret.Laser.GetPosition(1), p.Ship.transform.position), 0f, 4f);
        Assert.Equal(turret.Laser.GetPosition(1), turret.LaserHitEffect.transform.position);
        shield = p.Health.ShieldHealthValue;
        EngineLoop.Run(1f);
        // LaserDamage 10 over one second of contact should cost about 10 shield.
        Assert.InRange(shield - p.Health.ShieldHealthValue, 9.5f, 10.5f);

        // Shifting the ship 200 sideways at about 1000 away is roughly 11 degrees; at 5 degrees
        // per second the turret turns only about 2.5 in half a second, so the beam misses and
        // returns to width 4 and full range.
        p.Ship.transform.position += new Vector3(200, 0, 0);
        Frames(2);
        shield = p.Health.ShieldHealthValue;
        EngineLoop.Run(0.5f);
        Assert.Equal(shield, p.Health.ShieldHealthValue);
        Assert.Equal(4f, turret.Laser.endWidth);
        Assert.Equal(20000f, Vector3.Distance(turret.transform.position, turret.Laser.GetPosition(1)), 1);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J42_LaserShipBeam_EndsOnWhatItHits_AndRunsToFullRangeOnceThePlayerSlipsOutOfItsLockedLine()
    {
        PlanetKillerShipLaserController laser = null;
        Level(() =>
        {
            engine.transform.position = new Vector3(5000, 0, 0);
            var ship = Go("LaserShip");
            ship.transform.position = new Vector3(0, 0, 1000);
            laser = ship.AddComponent<PlanetKillerShipLaserController>();
            (laser.LaserFireNotificationBlock, laser.FireLaserTime) = ("", 3.5f);
            laser.LaserRayCastPos = Go("RayCastPos", ship.transform).transform;
            laser.StartCharge = Go("Charge", ship.transform).AddComponent<ParticleSystem>();
            laser.Laser = ship.AddComponent<LineRenderer>();
            laser.LaserHitPoint = Go("LaserHitPoint").AddComponent<ParticleSystem>();
        });
        EngineLoop.Run(3.5f);
        Assert.True(laser.FireLaser);
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        // The beam ends on what it hits, about 3 from the player's position, with the hit effect
        // at that end.
        Assert.InRange(Vector3.Distance(laser.Laser.GetPosition(1), p.Ship.transform.position), 2.5f, 3.5f);
        Assert.Equal(laser.Laser.GetPosition(1), laser.LaserHitPoint.transform.position);

        // Moving the player off the line the beam locked on leaves nothing in the way, so the beam
        // must reach its full 20000 from the ray point.
        p.Ship.transform.position = new Vector3(100, 0, 0);
        Frames(2);
        Assert.Equal(20000f, Vector3.Distance(laser.LaserRayCastPos.position, laser.Laser.GetPosition(1)), 1);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
