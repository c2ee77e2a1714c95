/*
 * Tests the Truth level: its power-core enemy waves, tractoring the hammer ship at a pylon, the
 * ship's escape, its waypoint flight and its torpedo fire. Level registers a builder for the scene
 * and loads it, and p, level, hammer and core are assigned only inside that builder. TorpedoLevel
 * adds the torpedo bay through the builder's more callback, so that setup also runs during the
 * scene build, before any frame. FireZone drops a trigger zone on the ship's current position, and
 * Torpedoes lists the active pooled torpedoes. Most tests end by requiring no engine exceptions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TruthTests : GameTest
{
    PlayerRig.Parts p;
    TruthController level;
    Enemy_HammerShip_Move_Controller hammer;
    Transform core;

    // The Truth scene: the player's rig and enemies, the level's shell, a power core, the hammer ship
    // 2000 to the right flying its two waypoints (1000 ahead, then 1000 further right), a tractor
    // pylon on its way and the tractor beam.
    void Level(System.Action more = null)
    {
        // Scenes are registered before this level's builder is added.
        Scenes.Register();
        EngineLoop.RegisterScene("Level15", () =>
        {
            // These fields are set only when the scene loads below, so tests must call Level
            // before using them.
            p = PlayerRig.Build();
            SerpentDustTests.Enemies(p);
            SerpentDustTests.Shell(p, level = new GameObject("Truth").AddComponent<TruthController>());
            level.EnemyGOHolder = new GameObject("Enemies");
            core = new GameObject("PowerCore").transform;
            core.position = new Vector3(0, 0, 1500);
            level.PowerCores.Add(core.gameObject);
            var ship = new GameObject("HammerShip");
            ship.transform.position = new Vector3(2000, 0, 0);
            // Without gravity, the body moves only through the controller.
            ship.AddComponent<Rigidbody>().useGravity = false;
            ship.AddComponent<Animator>();
            ship.AddComponent<AudioSource>();
            hammer = ship.AddComponent<Enemy_HammerShip_Move_Controller>();
            hammer.MaxFlySpeed = 300f;
            hammer.SpeedAcceleration = 40f;
            hammer.TractoredEffect = new GameObject("TractoredEffect");
            hammer.Waypoints.Add(new GameObject("Waypoint0").transform);
            hammer.Waypoints[0].position = new Vector3(2000, 0, 1000);
            hammer.Waypoints.Add(new GameObject("Waypoint1").transform);
            hammer.Waypoints[1].position = new Vector3(3000, 0, 1000);
            var escape = ship.AddComponent<HammerShipEscape>();
            escape.Burners.Add(new GameObject("Burner").AddComponent<ParticleSystem>());
            // 4410 samples at 44100 Hz gives a 0.1 s mono clip.
            escape.BlastOff = AudioClip.Create("BlastOff", 4410, 1, 44100, false);
            level.HammerShip = ship;
            // The hold position is the first waypoint, 1000 ahead of the ship's start.
            level.HammerShipHoldPos = hammer.Waypoints[0];
            level.TractorPylons.Add(new GameObject("Pylon"));
            // The pylon sits 200 beyond the first waypoint, on the ship's path.
            level.TractorPylons[0].transform.position = new Vector3(2000, 0, 1200);
            level.TractorBeam = new GameObject("TractorBeam").AddComponent<LineRenderer>();
            level.TractorBeam.gameObject.SetActive(false);
            // more runs after everything else, so callers can override any part of the scene.
            more?.Invoke();
        });
        SceneManager.LoadScene(15);
        Frames(2);
    }

    [Fact]
    public void J37_PowerCoreWave_TractorNearAPylonOnce_EscapeGoesOffAfter10s()
    {
        // A fixed random seed makes the wave's spawn positions the same on every run.
        Random.InitState(15);
        Level();
        Assert.Equal("Track15", AudioManager.AudioControl.BGMusicAudioSource.clip.name);

        level.AttackPowerCore(core.gameObject, core, 3);
        var wave = p.Pool.EnemyScouts.Where(s => s.activeSelf).ToList();
        Assert.Equal(3, wave.Count);
        // Each scout must spawn between 49 and 51 from the core, target it, report deaths to the
        // PowerCoreEnemyKillCount block and be marked as an objective.
        Assert.All(wave, s => Assert.InRange(Vector3.Distance(s.transform.position, core.position), 49f, 51f));
        Assert.All(wave, s => Assert.Same(core.gameObject, s.GetComponent<ActionController>().AITarget));
        Assert.All(wave, s => Assert.Equal("PowerCoreEnemyKillCount", s.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath));
        Assert.All(wave, s => Assert.True(s.GetComponent<OnScreenIndicator>().isObjective));

        level.StartTractorHammerShip();
        Vector3 caught = Vector3.zero;
        // Steps one frame at a time, for at most 1000 frames, until the ship is tractored,
        // recording its position each frame so that caught holds the position at the moment of
        // capture.
        for (int i = 0; i < 1000 && !hammer.Tractored; i++) { Frames(1); caught = hammer.transform.position; }
        Assert.True(hammer.Tractored);
        // The ship is expected to be caught between 740 and 750 from the pylon, with the beam's
        // end point placed at that spot.
        Assert.InRange(Vector3.Distance(caught, level.TractorPylons[0].transform.position), 740f, 750f);
        Assert.Equal(caught, level.TractorBeam.GetPosition(1));
        EngineLoop.Run(2f);
        // Two seconds after capture, exactly one HoldHammerDialogue block has run, the ship's
        // speed is zero and the tractored effect is shown.
        Assert.Equal(new[] { "HoldHammerDialogue" }, p.Flowchart.ExecutedBlocks);
        Assert.Equal(0f, hammer.FlySpeed);
        Assert.True(hammer.TractoredEffect.activeSelf);

        level.StopTractorHammerShip();
        hammer.GetComponent<HammerShipEscape>().EscapeGo();
        // Still active 9.9 s after EscapeGo, but inactive six frames later, so the escape removes
        // the ship at about the ten-second mark.
        EngineLoop.Run(9.9f);
        Assert.True(hammer.gameObject.activeSelf);
        Frames(6);
        Assert.False(hammer.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HammerShip_StopsAtAWaypoint_AndTurnsToTheNextBeforeFlyingOn()
    {
        Level();
        // Waits up to 2000 frames for the ship to start turning; it must have stopped 90 to 100
        // short of the first waypoint.
        for (int i = 0; i < 2000 && !hammer.WaitToRotate; i++) Frames(1);
        Assert.InRange(Vector3.Distance(hammer.transform.position, hammer.Waypoints[0].position), 90f, 100f);
        // Once turning ends, the destination is the second waypoint, and the ship faces it within
        // one degree.
        for (int i = 0; i < 2000 && hammer.WaitToRotate; i++) Frames(1);
        Assert.Same(hammer.Waypoints[1], hammer.WaypointDestination);
        Assert.InRange(Vector3.Angle(hammer.transform.forward, hammer.Waypoints[1].position - hammer.transform.position), 0f, 1f);
    }

    [Fact]
    public void AWaveLargerThanThePool_SpawnsWhatThePoolHolds()
    {
        Level();
        // Eight scouts are requested, but the test expects only the six the pool holds, with no
        // exception.
        level.AttackPowerCore(core.gameObject, core, 8);
        Assert.Equal(6, level.CurrentSpawnedEnemies.Count);
        Assert.Empty(EngineLoop.Exceptions);
    }

    HammerShipMissileFireTrigger fire;

    // The hammer ship's torpedo bay: a launcher at its centre, target points 600 ahead and 3000
    // behind, four satellites above, its trigger body, and the pool's torpedoes.
    void TorpedoLevel(System.Action more = null)
    {
        Level(() =>
        {
            // Torpedoes reuse the player's missile prefab, and 40 are pooled.
            p.Pool.EnemyTorpedoPrefab = p.Pool.PlayerMissilePrefab;
            p.Pool.NumEnemyTorpedosToPool = 40;
            var ship = hammer.gameObject;
            var body = ship.AddComponent<SphereCollider>();
            (body.radius, body.isTrigger) = (20f, true);
            fire = ship.AddComponent<HammerShipMissileFireTrigger>();
            fire.MissileFirePos = new[] { new GameObject("Launcher").transform };
            fire.MissileFirePos[0].SetParent(ship.transform, false);
            // The satellite shots leave from the same launcher, which sits at the ship's centre
            // because it is parented with its local position kept.
            fire.SatFirePos = fire.MissileFirePos[0];
            foreach (var at in new[] { new Vector3(2000, 0, 600), new Vector3(2000, 0, -3000) })
                fire.TargetPoints.Add(new GameObject("TargetPoint") { transform = { position = at } }.transform);
            for (int i = 0; i < 4; i++)
                fire.SatallitePos.Add(new GameObject("Sat" + i) { transform = { position = new Vector3(500 * i, 3000, 0) } }.transform);
            hammer.EscapeVector = new GameObject("EscapeVector") { transform = { position = new Vector3(2000, 0, -20000) } }.transform;
            more?.Invoke();
        });
    }

    GameObject FireZone(float radius)
    {
        // The tag is what marks this object as a missile fire zone.
        var zone = new GameObject("MissileFireZone") { tag = "HammerShipMissileFireTrigger" };
        zone.transform.position = hammer.transform.position;
        var c = zone.AddComponent<SphereCollider>();
        (c.radius, c.isTrigger) = (radius, true);
        return zone;
    }

    System.Collections.Generic.List<MissileController> Torpedoes()
    {
        // Only active pool entries count as fired torpedoes still in flight.
        return p.Pool.EnemyTorpedos.Where(t => t.activeSelf).Select(t => t.GetComponent<MissileController>()).ToList();
    }

    [Fact]
    public void HammerShipInAFireZone_FiresAtTheNearestTargetPointEvery035s_StopsOnLeavingAfter2s_AndWhenTractored()
    {
        TorpedoLevel();
        var zone = FireZone(300f);
        Frames(1);
        // One frame inside the 300 zone must start firing at once, with a first torpedo already
        // out.
        Assert.True(fire.FireMissiles && hammer.InRange);
        Assert.Single(Torpedoes());
        EngineLoop.Run(1f);
        var shots = Torpedoes();
        // Shots every 0.35 s give launches at 0, 0.35 and 0.70 s; the next, at 1.05 s, falls after
        // the one-second run, so three are in flight.
        Assert.Equal(3, shots.Count);
        Assert.All(shots, t =>
        {
            // The ship starts at z 0 heading for z 1000, so the point at z 600 is nearer than the
            // one at z -3000.
            Assert.Same(fire.TargetPoints[0].gameObject, t.Target);
            Assert.Equal((false, 45000f, 10000f), (t.FiredByPlayer, t.MissileSpeed, t.MissileRange));
        });

        float start = Time.time;
        // Waits up to 500 frames for firing to stop; the stop must come 2 to 6 s later, with the
        // ship beyond the zone's 300 radius.
        for (int i = 0; i < 500 && fire.FireMissiles; i++) Frames(1);
        Assert.InRange(Time.time - start, 2f, 6f);
        Assert.True(Vector3.Distance(hammer.transform.position, zone.transform.position) > 300f);
        Assert.False(hammer.InRange);
        int fired = Torpedoes().Count;
        EngineLoop.Run(1f);
        // After leaving the zone, no new torpedo appears for a further second.
        Assert.Equal(fired, Torpedoes().Count);

        zone.transform.position = hammer.transform.position;
        Frames(1);
        Assert.True(fire.FireMissiles);
        // Putting the pylon 100 ahead of the ship lets the tractor catch it within two frames.
        level.TractorPylons[0].transform.position = hammer.transform.position + hammer.transform.forward * 100f;
        level.StartTractorHammerShip();
        Frames(2);
        Assert.True(hammer.Tractored);
        // Being tractored must clear the fire flag and InRange and cancel the pending
        // FireAllMissiles invoke.
        Assert.False(fire.FireMissiles || hammer.InRange || fire.IsInvoking("FireAllMissiles"));
        fired = Torpedoes().Count;
        // Switching the zone off and on again repeats the zone entry; a tractored ship must still
        // not fire.
        zone.SetActive(false);
        Frames(1);
        zone.SetActive(true);
        EngineLoop.Run(1f);
        Assert.False(fire.FireMissiles);
        Assert.Equal(fired, Torpedoes().Count);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J37_AVolleyAfterTheSatelliteShots_ReusesTheirTorpedoesWithThePrefabsDamage_Not5000()
    {
        // Room in the pool for the eight torpedoes' explosions on the satellites.
        TorpedoLevel(() => p.Pool.NumMissileExplosionsToPool = 8);
        // A 60 radius lets the torpedoes strike the satellites so that they return to the pool.
        foreach (var sat in fire.SatallitePos) sat.gameObject.AddComponent<SphereCollider>().radius = 60f;
        fire.StartFireOnSatPos();
        EngineLoop.Run(3f);
        // Three seconds are enough for all eight satellite shots.
        Assert.Equal(8, fire.SatMissilesFired);
        // Waits up to 1000 frames until every satellite torpedo has gone inactive.
        for (int i = 0; i < 1000 && Torpedoes().Count > 0; i++) Frames(1);
        Assert.Empty(Torpedoes());

        FireZone(300f);
        Frames(1);
        var volley = Torpedoes().Single();
        // The volley reuses the first pooled torpedo, and its damage must be the prefab's 50, not
        // the 5000 given to satellite shots.
        Assert.Same(p.Pool.EnemyTorpedos[0], volley.gameObject);
        Assert.Equal(50f, volley.MissileDamage);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HammerShipSatelliteVolley_EightHeavyTorpedoesTwiceRoundTheSatellites_ThenStops_AndAnEscapingShipFiresNoVolleys()
    {
        TorpedoLevel();
        fire.StartFireOnSatPos();
        EngineLoop.Run(4f);
        // Takes the first nine pool entries, though only the first eight are checked below.
        var shots = p.Pool.EnemyTorpedos.Take(9).Select(t => t.GetComponent<MissileController>()).ToList();
        Assert.Equal(8, Torpedoes().Count);
        // The eight torpedoes target the satellites in order, going round all four twice.
        Assert.Equal(new[] { 0, 1, 2, 3, 0, 1, 2, 3 }, shots.Take(8).Select(t => fire.SatallitePos.FindIndex(s => s.gameObject == t.Target)));
        Assert.All(shots.Take(8), t => Assert.Equal((5000f, 90000f, 20000f), (t.MissileDamage, t.MissileSpeed, t.MissileRange)));
        // After eight shots, no further satellite shot is scheduled.
        Assert.False(fire.IsInvoking("FireAtSatToReveal"));

        // Once escaping, entering a fire zone still leaves FireAllMissiles invoked, yet the
        // torpedo count stays at eight, so no volley is launched.
        hammer.HammerShipEscape();
        FireZone(300f);
        EngineLoop.Run(1f);
        Assert.True(fire.IsInvoking("FireAllMissiles"));
        Assert.Equal(8, Torpedoes().Count);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
