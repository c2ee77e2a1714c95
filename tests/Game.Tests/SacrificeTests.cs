/*
 * Builds the Devon level (build index 17) in code, with four sat-coms around the capital ship, and
 * shares scene helpers through internal static members. The level tests check the sat-coms
 * bringing the shield down and back up and the success load, the death ray's charge limits and
 * kill, the Endless ship ramming Devon, and spawning with empty pools. Fields set by the builder
 * while the scene loads are read by the tests afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SacrificeTests : GameTest
{
    PlayerRig.Parts p;
    SacrificeController level;
    DevonFightController fight;
    DevonDeathRayController ray;
    EnemyHealthController devonHealth;
    GameObject devon, shield;
    /// <summary>
    /// The builder clears this list before adding sats, so it holds exactly the four of the current
    /// build.
    /// </summary>
    readonly List<DevonSatComMovementController> sats = new List<DevonSatComMovementController>();

    // ---- scene pieces every level of issue 13 holds (used by the other level test files too)
    internal static GameObject Go(string name, Transform parent = null, string tag = null)
    {
        // Always adds a RectTransform, even to world objects, and keeps the child at its local
        // zero under any parent.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// Unlike PlayerRig's Ui, this one takes no parent or tag and leaves raycasting as it is.
    /// </summary>
    internal static T Ui<T>(string name = null) where T : Component { return Go(name ?? typeof(T).Name).AddComponent<T>(); }

    internal static ObjectiveController Objectives()
    {
        var o = Ui<ObjectiveController>();
        o.NewObjectiveNotificationText = Ui<TMPro.TextMeshProUGUI>("Notification");
        o.ObjectivesCanvasPos = Go("ObjectivesCanvas");
        return o;
    }

    internal static LevelBoundaryController Boundary()
    {
        // Tagged LevelBoundary, with the fader on the boundary object itself and an empty list of
        // world canvases.
        var b = Go("LevelBoundary", null, "LevelBoundary").AddComponent<LevelBoundaryController>();
        b.OutOfBoundsFader = b.gameObject.AddComponent<SpriteRenderer>();
        b.OOBWorldCanvas = new GameObject[0];
        return b;
    }

    /// <summary>Loads build index `index` through the scene manager; its content is what `build` makes.</summary>
    internal static void LoadLevel(int index, Action build)
    {
        Scenes.Register();
        EngineLoop.RegisterScene(SceneUtilityName(index), build);
        SceneManager.LoadScene(index);
        EngineLoop.Step();
    }

    /// <summary>
    /// Index 2 maps to "Tutorial"; every other index maps to "Level" plus the number, so 17 gives
    /// "Level17".
    /// </summary>
    static string SceneUtilityName(int index) { return index == 2 ? "Tutorial" : "Level" + index; }

    internal static void FadeOutUntilLoaded(Action fadeOut)
    {
        fadeOut();
        // Steps at most 400 frames and stops early once the loading-screen scene is active. If it
        // never becomes active, the method just returns, and the assertions after it report the
        // outcome.
        for (int i = 0; i < 400 && SceneManager.GetActiveScene().name != "LoadingScreenScene"; i++) EngineLoop.Step();
    }

    // ---- the Devon level
    void Level(Vector3 playerAt)
    {
        LoadLevel(17, () =>
        {
            p = PlayerRig.Build(playerAt);
            level = Go("LevelController", null, "LevelController").AddComponent<SacrificeController>();
            level.gameObject.AddComponent<LevelCounters>();
            // The warp-in point is put where the player starts.
            level.PlayerWarpInStartPos = Go("WarpIn").transform;
            level.PlayerWarpInStartPos.position = playerAt;
            level.LeftSideLevelTitleText = Ui<Text>();
            level.RightSideLevelTitleText = Ui<Text>();
            level.Fader = Ui<Image>();
            level.HackSlider = Ui<Slider>();
            level.CockPitHackSlider = Ui<Slider>();
            level.SatAttackBlock = "SatAttack";
            Objectives();

            devon = Go("Devon", null, "Devon");
            // Devon sits at (0, 1000, 2000) with a body radius of 100 and a shield child of radius
            // 150. The tests check health against its maximums of 5000 shield and 10000 hull.
            devon.transform.position = new Vector3(0, 1000, 2000);
            devon.AddComponent<Rigidbody>().isKinematic = true;
            devon.AddComponent<SphereCollider>().radius = 100f;
            devonHealth = devon.AddComponent<EnemyHealthController>();
            devonHealth.EnemyType = EnemyHealthController.EnemyClass.CapitalShip;
            devonHealth.DamageParticleEffects = new ParticleSystem[0];
            devonHealth.MaxShieldHealth = 5000;
            devonHealth.MaxHullHealth = 10000;
            var indicator = devon.AddComponent<OnScreenIndicator>();
            // The on-screen indicator starts disabled.
            indicator.enabled = false;
            indicator.ShieldHealthSlider = Ui<Slider>();
            indicator.HullHealthSlider = Ui<Slider>();
            shield = Go("DevonShield", devon.transform);
            shield.AddComponent<SphereCollider>().radius = 150f;

            ray = devon.AddComponent<DevonDeathRayController>();
            ray.DeathRayInitialAbove = Go("Above", devon.transform).transform;
            // The emitters sit 250 above and below Devon, at world y 1250 and 750. A player at y
            // 900 is below Devon's y of 1000, so the lower emitter is the one expected to fire.
            ray.DeathRayInitialAbove.localPosition = new Vector3(0, 250, 0);
            ray.DeathRayInitialBelow = Go("Below", devon.transform).transform;
            ray.DeathRayInitialBelow.localPosition = new Vector3(0, -250, 0);
            ray.AboveChargeEffect = Go("AboveCharge", devon.transform).AddComponent<ParticleSystem>();
            ray.BelowChargeEffect = Go("BelowCharge", devon.transform).AddComponent<ParticleSystem>();
            ray.DeathRayHitPointEffect = Go("RayHit").AddComponent<ParticleSystem>();
            ray.DeathRayBeam = Go("Beam", devon.transform).AddComponent<LineRenderer>();
            ray.DeathRayInfoTextBox = Ui<Text>();
            ray.HideTextBlock = "HideText";

            fight = devon.AddComponent<DevonFightController>();
            fight.DevonShield = shield;
            fight.TurretsHolder = Go("Turrets", devon.transform);
            fight.Turrets = new GameObject[0];
            fight.PowerCouplings = Go("Couplings", devon.transform);
            fight.LevelControl = level;
            fight.DeathRayControl = ray;
            fight.DevonHealthControl = devonHealth;
            fight.ThisLevelFlowChart = p.Flowchart;
            fight.SpawnSatProtectorsBlock = "SpawnSatProtectors";
            fight.DeathRayShorterChargeBlock = "ShorterCharge";

            sats.Clear();
            var fire = new List<DevonSatComFiringController>();
            // Four sat-coms at Devon's height, 1500 away: to the right, to the left, behind (z
            // 3500) and in front (z 500).
            foreach (var at in new[] { new Vector3(1500, 1000, 2000), new Vector3(-1500, 1000, 2000), new Vector3(0, 1000, 3500), new Vector3(0, 1000, 500) })
            {
                var sat = Go("SatCom");
                sat.transform.position = at;
                var mesh = Go("Mesh", sat.transform);
                // Each mesh faces away from Devon, along the line from Devon to the sat.
                mesh.transform.rotation = Quaternion.LookRotation(at - devon.transform.position);
                var move = sat.AddComponent<DevonSatComMovementController>();
                move.Devon = devon;
                move.SatComMesh = mesh;
                move.RotateSpeed = 90f;
                var hack = Go("HackPoint", sat.transform);
                // Each hack point is a trigger 300 below its sat.
                hack.transform.localPosition = new Vector3(0, -300, 0);
                hack.AddComponent<SphereCollider>().isTrigger = true;
                move.HackControl = hack.AddComponent<HackableObjectController>();
                // All four hack controllers share the level's two sliders.
                move.HackControl.HackSlider = level.HackSlider;
                move.HackControl.CockPitHackSlider = level.CockPitHackSlider;
                move.HackControl.HackingAudioSource = hack.AddComponent<AudioSource>();
                var shot = sat.AddComponent<DevonSatComFiringController>();
                shot.BeamStartParticleEffect = Go("BeamStart", sat.transform);
                shot.AttackHitParticleEffect = Go("AttackHit");
                shot.AttackBeam = Go("AttackBeam", mesh.transform);
                shot.FiringInitialPos = Go("Muzzle", mesh.transform).transform;
                // The muzzle sits 5 units ahead along the mesh's forward axis.
                shot.FiringInitialPos.localPosition = new Vector3(0, 0, 5);
                shot.DevonShield = shield;
                shot.DevonFightControl = fight;
                sats.Add(move);
                fire.Add(shot);
            }
            level.SatComMoveControllers = sats.ToArray();
            level.SatComFireControllers = fire.ToArray();
        });
        Frames(2);
    }

    [Fact]
    public void J40_FourSatComsInPlace_FireOnTheShield_DropItFor20s_AndSuccessLoadsScene22()
    {
        Level(new Vector3(0, 900, 1000));
        Assert.Equal("Track17", AudioManager.AudioControl.BGMusicAudioSource.clip.name);

        level.StartMonitoringSatComs();
        foreach (var sat in sats) sat.StartRotation();
        // After 150 frames all four sats are in place and firing, and the SatAttack block has run
        // exactly once, not once per sat.
        Frames(150);
        Assert.All(sats, s => Assert.True(s.InPlace));
        Assert.All(level.SatComFireControllers, f => Assert.True(f.FireBeam && f.AttackBeam.activeSelf && f.AttackHitParticleEffect.activeSelf));
        Assert.Equal(1, p.Flowchart.ExecutedBlocks.Count(b => b == "SatAttack"));

        // After 510 more frames the shield is down at 0, turrets and couplings are shown, and the
        // sats have left their places.
        Frames(510);
        Assert.True(fight.ShieldsAreDown);
        Assert.False(shield.activeSelf);
        Assert.True(fight.TurretsHolder.activeSelf && fight.PowerCouplings.activeSelf);
        Assert.Equal(0, devonHealth.ShieldHealth);
        Assert.All(sats, s => Assert.False(s.InPlace));
        Assert.DoesNotContain("ShorterCharge", p.Flowchart.ExecutedBlocks);

        // After 1000 more frames the shield is back at its 5000 maximum, and the shorter-charge
        // block has run.
        Frames(1000);
        Assert.False(fight.ShieldsAreDown);
        Assert.True(shield.activeSelf);
        Assert.Equal(5000, devonHealth.ShieldHealth);
        Assert.Contains("ShorterCharge", p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);

        // The success fade loads the loading screen with scene 22 next and records 17 as the last
        // level finished.
        FadeOutUntilLoaded(level.FadeOutLevel);
        Assert.Equal(22, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(17, GameData.GameManager.LastLevelFinished);
    }

    [Fact]
    public void J40_DeathRay_ChargesAtLeast30s_FiresFromTheEmitterOnThePlayersSide_AndKillsThePlayer()
    {
        Level(new Vector3(0, 900, 1000));
        // Asking twice for 40 leaves the charge time at 30 both times; it does not go below 30
        // through this call.
        ray.ShortenRayChargeTime(40);
        Assert.Equal(30, ray.DeathRayChargeUpTime);
        ray.ShortenRayChargeTime(40);
        Assert.Equal(30, ray.DeathRayChargeUpTime);

        // After the minimum is lowered to 1, 340 frames are enough for the ray to fire and kill
        // the player.
        ray.SetMinRayChargeTime(1);
        Frames(340);
        Assert.True(ray.DeathRayOn);
        Assert.True(p.Health.isDead);
        Assert.Equal(0, p.Health.HullHealthValue);
        Assert.Contains("PlayerDead", p.Flowchart.ExecutedBlocks);
        // The player is below Devon: the lower emitter fires.
        Assert.Equal(ray.DeathRayInitialBelow.position, ray.DeathRayBeam.GetPosition(0));
        // The beam's end matches the ship's height to zero decimal places.
        Assert.Equal(p.Ship.transform.position.y, ray.DeathRayBeam.GetPosition(1).y, 0);

        // A reset mid-fire, as the shields-down event makes, leaves the beam off.
        ray.ResetDeathRay();
        Frames(5);
        Assert.False(ray.DeathRayOn || ray.DeathRayBeam.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J40_EndlessRamsDevon_ShieldsGoDownForGood_AndItsBlockRuns()
    {
        // This time the player starts at (0, 0, -500).
        Level(new Vector3(0, 0, -500));
        EndlessSacrificeController endless = null;
        EngineLoop.Build(() =>
        {
            var boom = Go("LargeExplosion");
            boom.AddComponent<ParticleSystem>();
            boom.AddComponent<AudioSource>();
            boom.AddComponent<ExplosionsParticleSystemScaler>();
            // Each explosion pool holds one object.
            var explosions = p.Pool.gameObject.AddComponent<PooledExplosionController>();
            explosions.SmallShipExplosionPrefabs = new[] { EngineLoop.MarkAsPrefab(boom) };
            explosions.LargeShipExplosionPrefab = boom;
            explosions.SmallExplosionsHolder = Go("Small").transform;
            explosions.LargeExplosionsHolder = Go("Large").transform;
            explosions.NumSmallExplosionsToPool = explosions.NumLargeExplosionsToPool = 1;

            var ship = Go("Endless");
            // Endless starts 600 in front of Devon (toward -z), flying at 25000, and is set to
            // deal 1000 damage.
            ship.transform.position = devon.transform.position + new Vector3(0, 0, -600);
            ship.AddComponent<Rigidbody>().useGravity = false;
            ship.AddComponent<SphereCollider>().radius = 20f;
            endless = ship.AddComponent<EndlessSacrificeController>();
            endless.Devon = devon.transform;
            endless.FlySpeed = 25000f;
            endless.AmountDamageToDevon = 1000;
            endless.ShipExplosionScaler = 3f;
            endless.DeathBlockToCall = "EndlessDestroyed";
        });
        // After 100 frames Endless is gone and its block has run. The shield is 0, but the hull is
        // still at 10000, and the one active large explosion is scaled by 3.
        Frames(100);
        Assert.False(endless.gameObject.activeSelf);
        Assert.Contains("EndlessDestroyed", p.Flowchart.ExecutedBlocks);
        Assert.True(fight.HitByEndless);
        Assert.Equal(0, devonHealth.ShieldHealth);
        Assert.Equal(10000, devonHealth.HullHealth);
        Assert.Equal(3f, p.Pool.GetComponent<PooledExplosionController>().LargeShipExplosions.Single(e => e.activeSelf).GetComponent<ExplosionsParticleSystemScaler>().NewScale);
        // Twelve hundred frames later the shield is still off, unlike after the sat-com drop,
        // where it came back.
        Frames(1200);
        Assert.False(shield.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J40_SpawnWithEmptyPools_SpawnsNothingAndThrowsNothing()
    {
        Level(Vector3.zero);
        // Two hack points are given, but BuildPool left the enemy prefabs null, so the spawn finds
        // nothing to place.
        level.SatHackPoints = new[] { Go("Hack0").transform, Go("Hack1").transform };
        level.SpawnEnemiesAtSatelittes(2);
        Assert.Empty(level.CurrentSpawnedEnemies);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
