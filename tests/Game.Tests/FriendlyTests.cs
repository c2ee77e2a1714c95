/*
 * Tests for friendly ships and their supporting objects: wingmen that warp in and attack, escorted
 * transports that follow way points or take damage, a jump gate that launches transports, a
 * support cruiser, a hammer ship's missile volleys and a static friendly. Level builds the player
 * rig, a tagged LevelController with LevelCounters, and pooled enemy shots and explosions. The
 * Wingman, Enemy, Asteroid, Marker and EnemyShot helpers add actors on top of that, and time is
 * stepped with Frames or EngineLoop.Run. Several tests seed Random so that timing and target
 * choices repeat, and most end by asserting that EngineLoop.Exceptions is empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendlyTests : GameTest
{
    PlayerRig.Parts p;

    // A level: the player's rig, the LevelController, enemy shots and the ship explosions on the pool.
    void Level(System.Action more = null)
    {
        // more is invoked last, inside the same Build call, so a test can set further pool prefabs
        // or add objects before the scene starts. The pool keeps two small and two large
        // explosions, and both kinds sit under the pool's transform.
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            new GameObject("LevelController") { tag = "LevelController" }.AddComponent<LevelCounters>();
            var shot = new GameObject("EnemyGunShot") { layer = 12 };
            shot.AddComponent<Rigidbody>().useGravity = false;
            shot.AddComponent<SphereCollider>().radius = 0.5f;
            // Each enemy shot carries an Impact child with a particle system, which is used as its
            // CollisionImpact.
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
            more?.Invoke();
        });
    }

    /// <summary>
    /// Creates a child with a RectTransform under parent. Passing false to SetParent keeps the
    /// local values, so the child starts at the parent's origin. The tag is set only when one is
    /// given.
    /// </summary>
    static GameObject Child(string name, Transform parent, string tag = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (tag != null) go.tag = tag;
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// A mono clip of 441 samples at 44100 Hz, which lasts 0.01 s and serves wherever a clip must
    /// be assigned.
    /// </summary>
    static AudioClip Clip() { return AudioClip.Create("Clip", 441, 1, 44100, false); }

    // A Terran wingman warping in from far away to WarpTo.
    static FriendlyFighterHealthController Wingman(Vector3 from, Transform warpTo, string deathBlock)
    {
        // With warpTo null, the wingman starts out of warp, keeps its default rotation and gets no
        // ShipWarpInFromDistance. Otherwise it faces the warp point and its move controller starts
        // InWarp. A deathBlock, when given, turns on CallBlockOnDeath with that block name.
        var go = new GameObject("TerranScout") { tag = "FriendlyFighter", layer = 17 };
        go.transform.position = from;
        if (warpTo != null) go.transform.rotation = Quaternion.LookRotation(warpTo.position - from);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 3f;
        go.AddComponent<AudioSource>();
        // Six children are tagged with their own names, and only FwdRCPos is moved, to 6 units
        // ahead of the ship.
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
        // The two guns sit 2 units to either side and 4 units ahead of the ship.
        weapons.LeftEnergyWeaponPos[0].localPosition = new Vector3(-2, 0, 4);
        weapons.RightEnergyWeaponPos[0].localPosition = new Vector3(2, 0, 4);
        var move = go.AddComponent<TerranScoutMoveController>();
        move.FlyingSound = Clip();
        move.InWarp = warpTo != null;
        if (warpTo != null) go.AddComponent<ShipWarpInFromDistance>().WarpToPos = warpTo;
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
        // Seed 3 makes the random draws repeat from run to run.
        Random.InitState(3);
        Level();
        FriendlyFighterHealthController wing = null;
        EnemyHealthController near = null, far = null;
        EngineLoop.Build(() =>
        {
            var warpTo = new GameObject("WarpTo").transform;
            warpTo.position = new Vector3(0, 0, 200);
            // The wingman starts 5000 units behind and warps to z = 200. From that point, Near is
            // at (0, 100, 400), about 412 away, and Far is at (0, -100, 700), about 707 away, so
            // Near is the nearest.
            wing = Wingman(new Vector3(0, 0, -5000), warpTo, "WingmanLost");
            near = Enemy("Near", new Vector3(0, 100, 600));
            far = Enemy("Far", new Vector3(0, -100, 900));
        });
        var move = wing.GetComponent<TerranScoutMoveController>();
        var action = wing.GetComponent<FrendlyFighterActionController>();
        // Straight after the build, movement is disabled while the counter already counts one
        // flying friendly.
        Assert.False(move.enabled);
        Assert.Equal(1, LevelCounters.FlyingFriendlyCounter);
        // While warping it has handed itself over: no engine sound, no obstacle probe.
        Frames(10);
        Assert.False(wing.GetComponent<AudioSource>().isPlaying);
        Assert.False(move.IsInvoking("ObstacleHitCheck"));

        // By 80 frames in, the warp must be over: movement on, engine sound playing,
        // ObstacleHitCheck scheduled, and the ship within 200 units of the warp point.
        Frames(70);
        Assert.True(move.enabled);
        Assert.True(wing.GetComponent<AudioSource>().isPlaying);
        Assert.True(move.IsInvoking("ObstacleHitCheck"));
        Assert.InRange(Vector3.Distance(wing.transform.position, new Vector3(0, 0, 200)), 0f, 200f);
        Assert.Same(near.gameObject, action.Target);
        // Steps at most 300 frames, in blocks of ten, until Near's shield drops. Far's shield must
        // remain full.
        for (int i = 0; i < 30 && near.ShieldHealth == near.MaxShieldHealth; i++) Frames(10);
        Assert.True(near.ShieldHealth < near.MaxShieldHealth);
        Assert.Equal(far.MaxShieldHealth, far.ShieldHealth);

        // The first pooled shot is aimed from 10 units behind the wingman with 1000 damage. Within
        // 200 frames the wingman must be inactive, WingmanLost must have run exactly once and the
        // counter must be back at 0.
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
        // Three way points, with the transport starting at z = 100.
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
        // Paused from frame 2, the transport may move at most 0.5 on z over 50 frames, and its
        // burner must stop.
        transport.TogglePauseShip();
        Frames(50);
        Assert.InRange(transport.transform.position.z, 100f, 100.5f);
        Assert.False(transport.Burners[0].isPlaying);
        transport.TogglePauseShip();

        int reached = 0;
        // Runs for up to 4000 frames until ArrivedAtStation. reached counts a way point only after
        // the ones before it, once the ship comes within 30 units of it, so the points must be
        // passed in list order.
        for (int i = 0; i < 4000 && !transport.ArrivedAtStation; i++)
        {
            Frames(1);
            // ++reached == 1 holds only when reached goes from 0 to 1, so the pause check runs
            // once, at points[0].
            if (reached < 3 && Vector3.Distance(transport.transform.position, points[reached]) < 30f && ++reached == 1)
            {
                // Paused right at a way point, it holds still and neither skips on nor arrives.
                transport.TogglePauseShip();
                var at = transport.transform.position;
                Frames(50);
                Assert.True(Vector3.Distance(at, transport.transform.position) < 0.01f);
                Assert.False(transport.ArrivedAtStation);
                transport.TogglePauseShip();
            }
        }
        // All three points must be passed, and the ArrivedBlock must have run exactly once, even
        // 20 frames after arrival.
        Assert.Equal(3, reached);
        Frames(20);
        Assert.Equal(new[] { "TransportArrived" }, p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_JumpGateLaunchesATransportAfter10s_NextOneIn10To19s()
    {
        // Seed 7 makes the next warp time repeat from run to run.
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
            // A 1 s effect that does not loop. The test expects the effect object to be off again
            // within 1.6 s of turning on.
            main.loop = false; main.duration = 1f; main.startLifetime = 0.5f;
            gate.GateWarpEffects.Add(effect);
            gate.WarpInSpot = Child("WarpInSpot", gate.transform).transform;
            gate.WarpInSpot.position = new Vector3(0, 0, 50);
            var destination = new GameObject("Destination").transform;
            destination.position = new Vector3(0, 0, 20000);
            gate.ThisGateDestinations = new[] { destination };
        });
        Frames(1);
        // After one frame the gate holds exactly one transport, still inactive. The expected
        // timeline: effect off at 9.9 s, effect on by 10.1 s with the transport still inactive,
        // then by 11.7 s the transport active beyond the spot at z = 50 with its destination set
        // and the effect off again. The next warp time is drawn from 10 to 19 s.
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

    // An enemy gun shot from the pool, fired from `from` at `at`.
    EnemyShotController EnemyShot(Vector3 from, Vector3 at, float damage)
    {
        // Takes the first inactive pooled shot, so several shots can be in flight at once. First
        // throws if every shot is already active. Every shot flies at 500 with a range of 750, and
        // InitialPos is set to its start point.
        var shot = p.Pool.EnemyGunShotControl.First(s => !s.gameObject.activeSelf);
        shot.PooledObjectControl = p.Pool;
        shot.ShotDamage = damage;
        shot.ShotSpeed = 500f;
        shot.ShotRange = 750f;
        shot.InitialPos = shot.transform.position = from;
        shot.transform.rotation = Quaternion.LookRotation(at - from);
        shot.gameObject.SetActive(true);
        return shot;
    }

    static GameObject Asteroid(Vector3 at)
    {
        var rock = new GameObject("Asteroid") { tag = "Asteroid" };
        rock.transform.position = at;
        rock.AddComponent<SphereCollider>().radius = 2f;
        return rock;
    }

    /// <summary>
    /// The number of pooled small explosions that are active right now.
    /// </summary>
    int ActiveExplosions() { return p.Pool.GetComponent<PooledExplosionController>().SmallShipExplosions.Count(e => e.activeSelf); }

    [Fact]
    public void J22_ADeadWingmanTouchingTwoAsteroids_ExplodesOnce_AndTheFlyingCountStaysRight()
    {
        // The wingman sits at z = 300 with MaxFlySpeed 0. A 1000-damage shot from 12 units behind
        // must kill it while it stays active. Two asteroids 3 units to either side then touch it
        // at the same time, and after 3.5 s it must be gone, with exactly one small explosion and
        // the flying count at 0.
        Random.InitState(5);
        Level();
        FriendlyFighterHealthController wing = null;
        EngineLoop.Build(() =>
        {
            wing = Wingman(new Vector3(0, 0, 300), null, null);
            wing.GetComponent<TerranScoutMoveController>().MaxFlySpeed = 0f;
        });
        Frames(1);
        EnemyShot(wing.transform.position + new Vector3(0, 0, -12), wing.transform.position, 1000f);
        Frames(2);
        Assert.True(wing.isDead);
        Assert.True(wing.gameObject.activeSelf);
        Asteroid(wing.transform.position + new Vector3(3, 0, 0));
        Asteroid(wing.transform.position + new Vector3(-3, 0, 0));
        Frames(2);
        EngineLoop.Run(3.5f);
        Assert.False(wing.gameObject.activeSelf);
        Assert.Equal(1, ActiveExplosions());
        Assert.Equal(0, LevelCounters.FlyingFriendlyCounter);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_AWingmanOutOfBounds_TurnsToFaceTheOriginOnItsWayBack()
    {
        Random.InitState(2);
        Level();
        TerranScoutMoveController move = null;
        EngineLoop.Build(() =>
        {
            var boundary = new GameObject("Boundary").AddComponent<LevelBoundaryController>();
            var box = boundary.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // A box 2000 on each side spans ±1000. The wingman starts at z = 995 with FlySpeed
            // 400, so it is expected to cross the +1000 face within the ten frames allowed.
            box.size = new Vector3(2000, 2000, 2000);
            boundary.OutOfBoundsFader = boundary.gameObject.AddComponent<SpriteRenderer>();
            boundary.OOBWorldCanvas = new GameObject[0];
            var wing = Wingman(new Vector3(0, 0, 995), null, null);
            move = wing.GetComponent<TerranScoutMoveController>();
            move.FlySpeed = 400f;
        });
        for (int i = 0; i < 10 && !move.isOutOfBounds; i++) Frames(1);
        Assert.True(move.isOutOfBounds);
        Frames(30);
        // Thirty frames later its forward axis must be within about 18° of the direction to the
        // origin (dot above 0.95), and it must be back within 1000 of the origin.
        Vector3 home = (Vector3.zero - move.transform.position).normalized;
        Assert.True(Vector3.Dot(move.transform.forward, home) > 0.95f);
        Assert.True(move.transform.position.magnitude < 1000f);
    }

    // Counts the contacts its object is told of.
    class ContactLog : MonoBehaviour
    {
        /// <summary>
        /// Count rises on both collision and trigger entry, so either kind of contact with the
        /// hangar is recorded.
        /// </summary>
        public int Count;
        void OnCollisionEnter(Collision c) { Count++; }
        void OnTriggerEnter(Collider c) { Count++; }
    }

    [Fact]
    public void J22_AWingmanPooledWithin4sOfLeavingTheHangar_CollidesWithTheHangarWhenItComesBack()
    {
        Random.InitState(6);
        Level();
        FriendlyFighterHealthController wing = null;
        ContactLog hangar = null;
        EngineLoop.Build(() =>
        {
            wing = Wingman(new Vector3(0, 0, 300), null, null);
            // OutOfHangar must still be true after 2 s. The wingman is then deactivated, moved to
            // the hangar box's centre and reactivated, and within two frames the hangar must log a
            // contact.
            wing.GetComponent<TerranScoutMoveController>().OutOfHangar = true;
            var bay = new GameObject("HangarBay") { layer = 10 };
            bay.transform.position = new Vector3(0, 0, -500);
            bay.AddComponent<BoxCollider>().size = new Vector3(60, 60, 60);
            hangar = bay.AddComponent<ContactLog>();
        });
        EngineLoop.Run(2f);
        Assert.True(wing.GetComponent<TerranScoutMoveController>().OutOfHangar);
        wing.gameObject.SetActive(false);

        // Back from the pool later, launched in open space, with the hangar's hull around it.
        wing.transform.position = hangar.transform.position;
        wing.gameObject.SetActive(true);
        Frames(2);
        Assert.True(hangar.Count > 0);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The pooled on-screen marker: an image whose parts OnScreenIndicator finds by tag.
    static GameObject Marker()
    {
        // Each child's tag names its role, and the finished marker is registered as a prefab for
        // the pool.
        var m = new GameObject("OnScreenMarker", typeof(RectTransform));
        m.AddComponent<UnityEngine.UI.Image>();
        Child("Selected", m.transform, "TargetSelectedImage").AddComponent<UnityEngine.UI.Image>().gameObject.AddComponent<Animator>();
        Child("Hull", m.transform, "OnScreenIndTargetHullSlider").AddComponent<UnityEngine.UI.Slider>();
        Child("Shield", m.transform, "OnScreenIndTargetShieldSlider").AddComponent<UnityEngine.UI.Slider>();
        Child("Distance", m.transform, "OnScreenIndDistance").AddComponent<TMPro.TextMeshProUGUI>();
        Child("Name", m.transform, "OnScreenIndName").AddComponent<TMPro.TextMeshProUGUI>();
        Child("Range", m.transform, "RangeIndicator").AddComponent<UnityEngine.UI.Image>();
        return EngineLoop.MarkAsPrefab(m);
    }

    [Fact]
    public void J22_EscortTransport_ShotsDrainTheShieldThenAFifthHitsTheHull_ItsDeathRunsTheBlockOnce_EvenOnAnAsteroid()
    {
        // The Level callback gives the pool a marker prefab before the scene starts.
        Level(() => p.Pool.OnScreenIndicatorPrefab = Marker());
        EscortTargetHealthController transport = null;
        Fungus.SayDialog say = null;
        EngineLoop.Build(() =>
        {
            var go = new GameObject("Transport") { tag = "NonPlayerTarget" };
            go.transform.position = new Vector3(0, 0, 300);
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<SphereCollider>().radius = 5f;
            go.AddComponent<OnScreenIndicator>();
            transport = go.AddComponent<EscortTargetHealthController>();
            transport.TransportDeathBlock = "TransportLost";
            transport.DamageParticleEffects = new ParticleSystem[0];
            say = new GameObject("SayDialog").AddComponent<Fungus.SayDialog>();
            // The say dialog is kept so the test can check that it is cleared once and stopped
            // once on death.
            transport.AllCharacterSayDialogues = new[] { say };
        });
        Frames(2);
        Vector3 at = transport.transform.position, from = at + new Vector3(0, 0, -20);
        // Two 60-damage shots from 20 units away: the test expects shield 40 and hull 100 after
        // the first shot, then shield 0 and hull 88 after the second.
        EnemyShot(from, at, 60f);
        Frames(5);
        Assert.Equal((40f, 100f), (transport.ShieldHealth, transport.HullHealth));
        EnemyShot(from, at, 60f);
        Frames(5);
        Assert.Equal((0f, 88f), (transport.ShieldHealth, transport.HullHealth));

        // A 1000-damage shot kills the transport. An asteroid 4 units away then overlaps its
        // 5-unit sphere, and TransportLost must still run only once.
        EnemyShot(from, at, 1000f);
        Frames(6);
        Assert.True(transport.isDead);
        Asteroid(at + new Vector3(4, 0, 0));
        Frames(10);
        Assert.False(transport.gameObject.activeSelf);
        Assert.Equal(new[] { "TransportLost" }, p.Flowchart.ExecutedBlocks);
        Assert.Equal((1, 1), (say.ClearCount, say.StopCount));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_EscortTransportWithoutAMarker_ShotDown_DiesOnceAndRunsItsDeathBlock()
    {
        Level();
        EscortTargetHealthController transport = null;
        EngineLoop.Build(() =>
        {
            var go = new GameObject("Transport") { tag = "NonPlayerTarget" };
            go.transform.position = new Vector3(0, 0, 300);
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<SphereCollider>().radius = 5f;
            transport = go.AddComponent<EscortTargetHealthController>();
            transport.TransportDeathBlock = "TransportLost";
            transport.DamageParticleEffects = new ParticleSystem[0];
            transport.AllCharacterSayDialogues = new Fungus.SayDialog[0];
        });
        Frames(2);
        Vector3 at = transport.transform.position;
        // The same kill, but with no OnScreenIndicator and no say dialogs. Exactly one large
        // explosion must be active afterwards.
        EnemyShot(at + new Vector3(0, 0, -20), at, 1000f);
        Frames(6);
        Assert.True(transport.isDead);
        Frames(10);
        Assert.False(transport.gameObject.activeSelf);
        Assert.Single(p.Pool.GetComponent<PooledExplosionController>().LargeShipExplosions, e => e.activeSelf);
        Assert.Equal(new[] { "TransportLost" }, p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_TerranSupportShip_WarpsInUnarmed_ThenTurnsOnItsTarget_AndItsCapShotsHitAndExplode()
    {
        // Seed 4 makes the run repeat. The Level callback adds the TerranCapShot prefab to the
        // pool.
        Random.InitState(4);
        Level(() =>
        {
            var shot = new GameObject("TerranCapShot");
            shot.AddComponent<Rigidbody>().useGravity = false;
            shot.AddComponent<SphereCollider>().radius = 1f;
            shot.AddComponent<TerranCapShotController>();
            p.Pool.TerranCapShotPrefab = EngineLoop.MarkAsPrefab(shot);
        });
        TerranSupportShipMoveController ship = null;
        FriendlyFighterWeaponController weapons = null;
        EnemyHealthController enemy = null;
        EngineLoop.Build(() =>
        {
            var go = new GameObject("TerranCruiser") { tag = "FriendlyFighter", layer = 17 };
            // The cruiser starts 3000 units from its warp-in point at the origin, with WarpInSpeed
            // 5000. At frame 10 it must still be in warp with weapons and main mesh off, and by
            // frame 35 it must sit exactly at the origin with both turned on.
            go.transform.position = new Vector3(0, 0, -3000);
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<AudioSource>();
            var health = go.AddComponent<FriendlyFighterHealthController>();
            health.TerranType = FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip;
            health.DamageParticleEffects = new ParticleSystem[0];
            go.AddComponent<FrendlyFighterActionController>().NumWayPointsToCreate = 0;
            weapons = go.AddComponent<FriendlyFighterWeaponController>();
            weapons.ShotSpeed = 400f;
            weapons.ShotRange = 1000f;
            weapons.ShipEnergyDamage = 7f;
            weapons.EnergyWeaponAudio = weapons.CannonWeaponAudio = new[] { Clip() };
            weapons.LeftEnergyWeaponPos.Add(Child("LeftGun", go.transform).transform);
            weapons.RightEnergyWeaponPos.Add(Child("RightGun", go.transform).transform);
            ship = go.AddComponent<TerranSupportShipMoveController>();
            ship.WarpInPos = new GameObject("WarpIn").transform;
            ship.WarpInPos.position = new Vector3(0, 0, 0);
            ship.WarpInSpeed = 5000f;
            ship.TurnSpeed = 30f;
            ship.MainMesh = go.AddComponent<MeshCollider>();
            // Seen from the origin, the frigate is about atan(300 / 520) ≈ 30° off the +z axis. At
            // TurnSpeed 30 that is roughly one second of turning, inside the 3 s the test waits.
            enemy = Enemy("Frigate", new Vector3(300, 0, 520));
        });
        Frames(10);
        Assert.True(ship.InWarp);
        Assert.False(weapons.enabled || ship.MainMesh.enabled);
        Assert.Equal(0f, enemy.MaxShieldHealth - enemy.ShieldHealth);
        Frames(25);
        Assert.False(ship.InWarp);
        Assert.Equal(Vector3.zero, ship.transform.position);
        Assert.True(weapons.enabled && ship.MainMesh.enabled);
        Assert.Same(enemy.gameObject, weapons.Target);

        EngineLoop.Run(3f);
        Vector3 toEnemy = (enemy.transform.position - ship.transform.position).normalized;
        Assert.True(Vector3.Dot(ship.transform.forward, toEnemy) > 0.99f);
        float lost = enemy.MaxShieldHealth - enemy.ShieldHealth;
        Assert.True(lost > 0f);
        // The shield lost must be a whole multiple of ShipEnergyDamage 7, so every hit counted
        // lands at full damage.
        Assert.Equal(0f, lost % 7f, 3);
        Assert.Contains(p.Pool.MissileExplosions, e => e.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_HammerShipVolley_SplitsTheTargetsHealthOverItsLaunchers_AndFiresAgainFasterOnlyWhileTheTargetLives()
    {
        // The Level callback tags the pool's heavy missile prefab.
        Level(() => p.Pool.HeavyMissilePrefab.tag = "HeavyMissile");
        HammerShipAIMissileLaunch hammer = null;
        EnemyHealthController enemy = null;
        EngineLoop.Build(() =>
        {
            hammer = new GameObject("HammerShip").AddComponent<HammerShipAIMissileLaunch>();
            // Three launchers at x = -10, 0 and 10, each 20 units ahead.
            hammer.MissileFirePos = Enumerable.Range(0, 3).Select(i => Child("Launcher" + i, hammer.transform).transform).ToArray();
            for (int i = 0; i < 3; i++) hammer.MissileFirePos[i].localPosition = new Vector3(10 * i - 10, 0, 20);
            enemy = Enemy("Cruiser", new Vector3(0, 0, 700));
            enemy.MaxShieldHealth = 100f;
            enemy.MaxHullHealth = 200f;
        });
        Frames(1);
        // The test expects the volley to be sized from shield 100 + hull 200 = 300, split over
        // three launchers as 100 per missile.
        hammer.SetTarget(enemy.gameObject);
        enemy.HullHealth = 300f; // healed after the volley was sized: one volley leaves it alive
        var fired = new System.Collections.Generic.List<(float time, MissileController missile)>();
        // was holds each pooled heavy missile's active state from the previous frame. A change
        // from false to true records one launch together with its time.
        bool[] was = new bool[p.Pool.HeavyMissiles.Count];
        for (int f = 0; f < 700; f++)
        {
            Frames(1);
            for (int i = 0; i < was.Length; i++)
            {
                bool on = p.Pool.HeavyMissiles[i].activeSelf;
                if (on && !was[i]) fired.Add((Time.time, p.Pool.HeavyMissiles[i].GetComponent<MissileController>()));
                was[i] = on;
            }
        }
        Assert.True(enemy.isDead);
        // Six launches make two volleys of three. Within the first volley the launches are 0.45 to
        // 0.55 s apart, the second volley starts about 4 s after the first ends, and its launches
        // come faster, 0.2 to 0.3 s apart.
        Assert.Equal(6, fired.Count);
        Assert.All(fired, f => Assert.Equal(100f, f.missile.MissileDamage));
        Assert.InRange(fired[1].time - fired[0].time, 0.45f, 0.55f);
        Assert.InRange(fired[4].time - fired[3].time, 0.2f, 0.3f);
        Assert.InRange(fired[3].time - fired[2].time, 3.9f, 4.1f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_AStaticFriendlyWithoutAMarkerTurnsOnAndOffCleanly()
    {
        BasicStaticAIFriendlyController ship = null;
        // A static friendly with no marker is switched off and on again, and this must raise no
        // exceptions.
        Level(() => ship = new GameObject("Relay").AddComponent<BasicStaticAIFriendlyController>());
        Frames(1);
        ship.gameObject.SetActive(false);
        ship.gameObject.SetActive(true);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
