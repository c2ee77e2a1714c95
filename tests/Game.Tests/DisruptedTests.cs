/*
 * Tests the Disrupted level (scene 14) and the hammer ship's behaviour. The level builder
 * registers a callback for scene 14 that builds the player rig, the enemies and the level shell
 * through SerpentDustTests, then the hub, hack beam, tractor bubble, hammer ship and one drone;
 * loading the scene runs that callback. One test walks through the level in order: all four hubs
 * hacked and the drones dead each run a block, the main hub becomes hackable, hacking pulls the
 * hammer ship toward the hub until it stops, and WarpOff sets it moving again. The other tests
 * build the cut-scene camera or a lone patrolling hammer ship and check its placement, speed and
 * steering.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DisruptedTests : GameTest
{
    PlayerRig.Parts p;
    DisruptedController level;
    HammerShipPatrolPerimeter hammer;
    EnemyHealthController drone;

    // The Disrupted scene: the player's rig, the level's shell, the main hub (box 3000 to the right,
    // its hackable centre and hack beam), the hammer ship patrolling 2000 beyond it with its tractor
    // bubble, one initial drone, and the cutscene camera behind the hub.
    void Level()
    {
        Scenes.Register();
        EngineLoop.RegisterScene("Level14", () =>
        {
            p = PlayerRig.Build();
            SerpentDustTests.Enemies(p);
            SerpentDustTests.Shell(p, level = new GameObject("Disrupted").AddComponent<DisruptedController>());
            level.EnemyGOHolder = new GameObject("Enemies");
            level.HackImg = new Sprite();
            level.CannotHackImg = new Sprite();
            level.MainHubBox = new GameObject("MainHub");
            level.MainHubBox.transform.position = new Vector3(3000, 0, 0);
            level.MainHubCenter = new GameObject("MainHubCenter");
            level.MainHubCenter.transform.position = new Vector3(3000, 50, 0);
            level.MainHubCenter.AddComponent<SphereCollider>().radius = 50f;
            var marker = level.MainHubCenter.AddComponent<OnScreenIndicator>();
            marker.ThisIndicatorImage = new GameObject("HubMarker").AddComponent<Image>();
            marker.enabled = false;
            var hack = level.MainHubCenter.AddComponent<HackableObjectController>();
            hack.HackSlider = level.HackSlider = new GameObject("HackSlider").AddComponent<Slider>();
            hack.CockPitHackSlider = level.CockPitHackSlider = new GameObject("CockPitHackSlider").AddComponent<Slider>();
            hack.HackingAudioSource = level.MainHubCenter.AddComponent<AudioSource>();
            level.HammerShipHackBeam = new GameObject("HackBeam");
            level.HammerShipHackBeam.AddComponent<LineRenderer>();
            level.HammerShipHackBeam.SetActive(false);
            level.HammerShipTractorBubble = new GameObject("TractorBubble");
            var ship = new GameObject("HammerShip");
            ship.transform.position = new Vector3(3000, 0, 2000);
            ship.AddComponent<Rigidbody>().useGravity = false;
            ship.AddComponent<AudioSource>();
            hammer = ship.AddComponent<HammerShipPatrolPerimeter>();
            hammer.PatrolWayPoints.Add(ship.transform);
            // Every ray-cast origin is the ship's own transform.
            hammer.RayCastForwardPos = hammer.RayCastUpPos = hammer.RayCastDownPos = hammer.RayCastLeftPos = hammer.RayCastRightPos = ship.transform;
            level.HammerShip = ship;
            drone = new GameObject("Drone") { tag = "Enemy" }.AddComponent<EnemyHealthController>();
            drone.EnemyType = EnemyHealthController.EnemyClass.Drone;
            drone.DamageParticleEffects = new ParticleSystem[0];
            // The only initial drone, 900 units out along z.
            drone.transform.position = new Vector3(0, 0, 900);
        });
        SceneManager.LoadScene(14);
        Frames(2);
    }

    [Fact]
    public void J36_FourHubsFinishTheHubs_DronesGoneFinishTheDrones_HackPullsTheHammerShipToTheHub()
    {
        Level();
        Assert.Equal("Track14", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        // Until CanHackMainHub runs, the hub marker shows the cannot-hack sprite and the hub's
        // collider is off.
        Assert.Same(level.CannotHackImg, level.MainHubCenter.GetComponent<OnScreenIndicator>().ThisIndicatorImage.sprite);
        Assert.False(level.MainHubCenter.GetComponent<Collider>().enabled);

        // Only three of the four hub flags are set, so neither check below runs a block;
        // InitialDronesEliminated also finds the drone still alive.
        foreach (string hub in new[] { "RightHubHacked", "LeftHubHacked", "UpperHubHacked" }) p.Flowchart.SetBooleanVariable(hub, true);
        level.CheckForAllHubsDestroyed();
        level.InitialDronesEliminated();
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        p.Flowchart.SetBooleanVariable("LowerHubHacked", true);
        level.CheckForAllHubsDestroyed();
        // Hull at zero; 20 frames let the drone's death play out before the drones are checked
        // again.
        drone.HullHealth = 0f;
        Frames(20);
        level.InitialDronesEliminated();
        // The blocks appear in the order of the calls that passed their check.
        Assert.Equal(new[] { "AllHubsDestroyed", "InitialDronesEliminated" }, p.Flowchart.ExecutedBlocks);

        level.CanHackMainHub();
        Assert.Same(level.HackImg, level.MainHubCenter.GetComponent<OnScreenIndicator>().ThisIndicatorImage.sprite);
        Assert.True(level.MainHubCenter.GetComponent<Collider>().enabled && level.MainHubCenter.GetComponent<HackableObjectController>().enabled);

        level.HackHammerShip();
        Assert.True(hammer.HammerShipHacked && level.HammerShipTractorBubble.activeSelf && level.HammerShipHackBeam.activeSelf);
        var beam = level.HammerShipHackBeam.GetComponent<LineRenderer>();
        // The beam starts at the hub centre; its far end follows the ship, as checked below.
        Assert.Equal(level.MainHubCenter.transform.position, beam.GetPosition(0));
        EngineLoop.Run(1f);
        // The ship starts 2000 from the hub box; after one second it is about 1700 away, so it has
        // been pulled about 300.
        Assert.InRange(Vector3.Distance(hammer.transform.position, level.MainHubBox.transform.position), 1695f, 1705f);
        Assert.InRange(Vector3.Distance(hammer.transform.position, beam.GetPosition(1)), 0f, 6f);
        EngineLoop.Run(10f);
        Assert.False(level.PullHammerShip);
        // The pull ends about 500 from the hub with PullHammerShip cleared, and the ship points
        // straight away from the hub.
        Assert.InRange(Vector3.Distance(hammer.transform.position, level.MainHubBox.transform.position), 490f, 500f);
        Assert.InRange(Vector3.Angle(hammer.transform.forward, hammer.transform.position - level.MainHubBox.transform.position), 0f, 0.5f);

        hammer.WarpOff();
        Vector3 from = hammer.transform.position;
        EngineLoop.Run(1f);
        // After WarpOff the ship covers about 50 units in the first second.
        Assert.InRange(Vector3.Distance(from, hammer.transform.position), 49f, 51f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J36_CutSceneCamera_SitsBehindTheHubLookingAtTheTarget_ThenHandsOver()
    {
        CutSceneCameraPlayerPOV cam = null;
        GameObject next = null, hub = null, target = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            hub = new GameObject("MainHub");
            hub.transform.position = new Vector3(1000, 0, 0);
            target = new GameObject("HammerShip");
            target.transform.position = new Vector3(1000, 0, 2000);
            next = new GameObject("NextCamera");
            next.SetActive(false);
            cam = new GameObject("CutSceneCamera").AddComponent<CutSceneCameraPlayerPOV>();
            cam.MainHub = hub;
            cam.TargetToFollow = target;
            cam.RotationSpeed = 2f;
            cam.ActivateAnotherCamera = true;
            cam.NextCamera = next;
            cam.NextCameraActivateTime = 1f;
        });
        Frames(1);
        // The hub is at (1000,0,0); the camera sits 10 above it and 750 behind it, at
        // (1000,10,-750), aimed at the target.
        Assert.Equal(new Vector3(1000, 10, -750), cam.transform.position);
        Assert.InRange(Vector3.Angle(cam.transform.forward, target.transform.position - cam.transform.position), 0f, 0.5f);
        EngineLoop.Run(1f);
        // Once NextCameraActivateTime of 1 s has passed, the next camera is on and this one is
        // off.
        Assert.True(next.activeSelf);
        Assert.False(cam.gameObject.activeSelf);
    }

    // The hammer ship patrolling in open space (its casts from its own centre), the player at `playerAt`.
    HammerShipPatrolPerimeter Patrol(Vector3 playerAt, params Vector3[] wayPoints)
    {
        HammerShipPatrolPerimeter ship = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build(playerAt);
            var go = new GameObject("HammerShip");
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<AudioSource>();
            ship = go.AddComponent<HammerShipPatrolPerimeter>();
            foreach (var w in wayPoints) ship.PatrolWayPoints.Add(new GameObject("WayPoint") { transform = { position = w } }.transform);
            ship.RayCastForwardPos = ship.RayCastUpPos = ship.RayCastDownPos = ship.RayCastLeftPos = ship.RayCastRightPos = go.transform;
            (ship.MaxFlySpeed, ship.Acceleration, ship.TurnSpeed) = (200f, 100f, 2f);
        });
        return ship;
    }

    [Fact]
    public void HammerShipPatrol_HeadsForTheWaypointNearestThePlayer_StopsWithin100FacingHim_AndFollowsWhenHeMoves()
    {
        // With the player at z 1500, the first waypoint is about 1118 from him and the second
        // about 3640, so the ship heads for the first.
        var ship = Patrol(new Vector3(0, 0, 1500), new Vector3(1000, 0, 2000), new Vector3(1000, 0, -2000));
        EngineLoop.Run(2f);
        // Acceleration 100 for 2 s reaches the cap of 200.
        Assert.InRange(ship.FlySpeed, 199f, 200f);
        Assert.InRange(Vector3.Angle(ship.transform.forward, ship.PatrolWayPoints[0].position - ship.transform.position), 0f, 1f);

        // Flies until within 100 of the waypoint, for at most 1500 frames.
        for (int i = 0; i < 1500 && ship.TargetDistance > 100; i++) Frames(1);
        Frames(5);
        // The ship has stopped; it then turns to face the player.
        Assert.Equal(0f, ship.FlySpeed);
        EngineLoop.Run(2f);
        Assert.InRange(Vector3.Angle(ship.transform.forward, p.Ship.transform.position - ship.transform.position), 0f, 1f);

        // With the player at z -1500, the second waypoint is now the nearer one (about 1118
        // against 3640); the ship, still near the first, is about 4000 from it.
        p.Ship.transform.position = new Vector3(0, 0, -1500);
        EngineLoop.Run(1f);
        Assert.InRange(ship.TargetDistance, 3800f, 4000f);
        // One second from rest at acceleration 100 gives a speed of about 100.
        Assert.InRange(ship.FlySpeed, 95f, 101f);
    }

    [Fact]
    public void HammerShipPatrol_SteersOffAWallBesideIt()
    {
        // The ship starts at the origin and heads up +z toward the waypoint at 3000.
        var ship = Patrol(new Vector3(0, 0, 2900), new Vector3(0, 0, 3000));
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.size = new Vector3(2, 100, 600);
        // A thin wall from x -16 to -14, along z 0 to 600, just left of the ship's path.
        wall.transform.position = new Vector3(-15, 0, 300);
        EngineLoop.Run(1f);
        // After a second the ship has moved 3 to 10 units to the right and is pointing right.
        Assert.InRange(ship.transform.position.x, 3f, 10f);
        Assert.True(ship.transform.forward.x > 0.05f);
    }
}
