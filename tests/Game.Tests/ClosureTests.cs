/*
 * Exercises the Closure level (scene 20) end to end. A shared builder loads the level, hangs a
 * ClosureController on the tagged level controller and a MainCarrierWeaponController under the
 * boss carrier, and wires every serialized field a scene would supply. Each test then advances the
 * engine by frames or seconds and checks what follows: the player's warp-in, the countdown that
 * fires the carrier weapon, scripted and spawner waves drawn from the player's pools, and the
 * weapon launching early when it leaves the level boundary. The fields p, level, weapon and terra
 * are filled by the builder and used by the test that called it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SacrificeTests;

public class ClosureTests : GameTest
{
    PlayerRig.Parts p;
    ClosureController level;
    MainCarrierWeaponController weapon;
    GameObject terra;

    /// <summary>
    /// Wires the level inside LoadLevel's build callback. The optional more callback runs last,
    /// after the weapon is attached, so a test can move the start point or add boundary colliders
    /// and spawners before the two frames that follow let the controllers start.
    /// </summary>
    void Level(System.Action more = null)
    {
        LoadLevel(20, () =>
        {
            p = FuriesWingsTests.LevelBase();
            level = GameObject.FindWithTag("LevelController").AddComponent<ClosureController>();
            level.LevelAudioTrackNum = 12;
            level.PlayerWarpInStartPos = Go("WarpIn").transform;
            level.Fader = Ui<Image>();
            level.LeftSideLevelTitleText = Ui<Text>();
            level.RightSideLevelTitleText = Ui<Text>();
            level.HackSlider = Ui<Slider>();
            level.CockPitHackSlider = Ui<Slider>();
            level.WaterMoveEffect = Go("Water");
            level.WeaponFireTimer = Ui<Text>();
            level.EnemyGOHolder = Go("Enemies");
            level.MainWeaponPhase1 = Go("WeaponPhase1");
            level.MainWeaponPhase2 = Go("WeaponPhase2");
            // Phase 2 starts hidden; the countdown test checks that firing swaps it with phase 1.
            level.MainWeaponPhase2.SetActive(false);
            level.MainWeaponPhase1Effects = new System.Collections.Generic.List<ParticleSystem>();
            level.MainWeaponPhase2Effects = new System.Collections.Generic.List<ParticleSystem>();
            // The level and the weapon get different block names, CarrierFired and TerraDeath, so
            // the tests can tell which path ran.
            level.TerraDeathBlockName = "CarrierFired";
            level.BossCarrier = Go("Carrier");
            level.HitFlashImage = Ui<Image>("HitFlash");
            level.HitFlashImage.color = Color.clear;
            terra = Go("Terra", null, "Terra");
            // Terra sits far down +z, giving the weapon a long straight run toward it.
            terra.transform.position = new Vector3(0, 0, 10000);
            level.TerraPlanet = terra;
            level.TerraMeshRenderer = terra.AddComponent<MeshRenderer>();
            level.TerraAtmosphereMeshRenderer = Go("Atmosphere", terra.transform).AddComponent<MeshRenderer>();
            level.TerraGlow = terra.AddComponent<Light>();
            level.TerraDeathMaterial = new Material { name = "Dead" };
            level.TeranDeathAtmosphere = new Material { name = "DeadAir" };

            // The weapon starts as a child of the carrier; both firing tests check that its parent
            // becomes null once it shoots.
            weapon = Go("CarrierWeapon", level.BossCarrier.transform).AddComponent<MainCarrierWeaponController>();
            weapon.As = weapon.gameObject.AddComponent<AudioSource>();
            weapon.Terra = terra;
            weapon.MoveSpeed = 500f;
            weapon.TerraDeathBlockName = "TerraDeath";
            level.MainCarrierWeapon = weapon;
            more?.Invoke();
        });
        Frames(2);
    }

    [Fact]
    public void J43_TheShipStartsBeforeTheLevel_AndStillWarpsToTheStartPoint()
    {
        // The ship is built before the level controller, so its Start runs first.
        Level(() => level.PlayerWarpInStartPos.position = new Vector3(0, 0, 400));
        // Eight seconds leaves room for the warp to finish; the ship must end within 10 units of
        // the start point.
        EngineLoop.Run(8f);
        Assert.False(p.Movement.Warping);
        Assert.InRange(Vector3.Distance(p.Ship.transform.position, new Vector3(0, 0, 400)), 0f, 10f);
    }

    [Fact]
    public void J43_CarrierCountdownReachesZero_WeaponFiresOnce_HitsTerra_AndSuccessLoadsScene21()
    {
        Level();
        // LevelAudioTrackNum 12 selects the clip named Track12.
        Assert.Equal("Track12", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        // 62 seconds is shown as minutes and seconds, two digits each: 01:02.
        level.TimeToFire = 62f;
        level.WeaponChargeState(true);
        Frames(1);
        Assert.Equal("TIME TO CARRIER FIRE 01:02", level.WeaponFireTimer.text);
        Assert.Equal(Color.red, level.WeaponFireTimer.color);

        // 3110 frames run the 62-second countdown past zero.
        Frames(3110);
        Assert.True(weapon.Shoot);
        Assert.False(level.MainWeaponPhase1.activeSelf);
        Assert.True(level.MainWeaponPhase2.activeSelf);
        Assert.Null(weapon.transform.parent);
        Assert.Equal(Color.clear, level.WeaponFireTimer.color);

        // Leaving the boundary after firing schedules nothing more.
        weapon.SendMessage("OnTriggerExit", GameObject.FindWithTag("LevelBoundary").AddComponent<BoxCollider>());
        Frames(100);
        // Exactly one CarrierFired run: the countdown fired once and the late exit added nothing.
        Assert.Single(p.Flowchart.ExecutedBlocks, "CarrierFired");
        Assert.DoesNotContain("TerraDeath", p.Flowchart.ExecutedBlocks);

        Frames(50);
        Assert.False(weapon.gameObject.activeSelf);
        Frames(100);
        // Checked by reference against the level's TerraDeathMaterial.
        Assert.Same(level.TerraDeathMaterial, level.TerraMeshRenderer.material);
        Assert.Equal(Color.magenta, level.TerraGlow.color);
        Assert.Empty(EngineLoop.Exceptions);

        // Fades out through the level's FadeOutLevel and waits for the load; the next scene chosen
        // is 21.
        FadeOutUntilLoaded(level.FadeOutLevel);
        Assert.Equal(21, GameData.GameManager.NextSceneForLoadingScene);
    }

    [Fact]
    public void J43_ScriptedSpawn_PutsEnemiesAtTheSpawnPoint_WithTheDeathBlockGiven()
    {
        // A fixed seed keeps every random choice made while spawning the same on each run.
        Random.InitState(4);
        Level();
        var at = Go("SpawnHere").transform;
        at.position = new Vector3(4000, 0, 0);
        level.SpawnEnemies(2, at, 0, true, null, false, false, "GuardDown");
        var scouts = p.Pool.EnemyScouts.Where(e => e.activeSelf).ToList();
        Assert.Equal(2, scouts.Count);
        Assert.All(scouts, e =>
        {
            Assert.Equal(at.position, e.transform.position);
            Assert.Equal("GuardDown", e.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath);
            Assert.True(e.GetComponent<ActionController>().HuntPlayer);
        });
    }

    [Fact]
    public void J43_PhaseOneSpawners_RingTheirWavesAt75_ClearWhatThePoolKept_AndTheirBombsChaseThePlayer()
    {
        // A fixed seed keeps every random choice made while spawning the same on each run.
        Random.InitState(5);
        Level(() =>
        {
            p.Pool.ProximityBombPrefab = EnemyRig.ProximityBomb();
            foreach (float x in new[] { 3000f, -3000f })
            {
                var spawner = Go("Spawner").AddComponent<ClosureEnemySpawner>();
                spawner.transform.position = new Vector3(x, 0, 0);
                spawner.EnemyGOHolder = level.EnemyGOHolder.transform;
                level.EnemySpawnersP1.Add(spawner);
            }
        });
        // A first spawn with terra as the protect target and the GuardDown death block leaves four
        // pooled scouts with those settings; switching them off returns them to the pool, so
        // SpawnFrigates must overwrite those settings rather than inherit them.
        level.SpawnEnemies(4, level.EnemySpawnersP1[0].transform, 0, false, terra, true, false, "GuardDown");
        foreach (var e in p.Pool.EnemyScouts) e.SetActive(false);

        level.SpawnFrigates();
        var scouts = p.Pool.EnemyScouts.Where(e => e.activeSelf).ToList();
        Assert.Equal(4, scouts.Count);
        foreach (var spawner in level.EnemySpawnersP1)
            Assert.Equal(2, scouts.Count(e => Mathf.Abs(Vector3.Distance(e.transform.position, spawner.transform.position) - 75f) < 0.1f));
        Assert.All(scouts, e =>
        {
            var ai = e.GetComponent<ActionController>();
            // The reused scouts hunt the player, make no waypoints of their own and protect
            // nothing.
            Assert.Equal((true, false, null), (ai.HuntPlayer, ai.CreateOwnWayPoints, ai.ProtectTarget));
            Assert.Equal((false, ""), (e.GetComponent<EnemyHealthController>().CallBlockOnDeath, e.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath));
            Assert.Same(level.EnemyGOHolder.transform, e.transform.parent);
        });

        level.SpawnDestroyers();
        // SpawnDestroyers activates four destroyers in all.
        Assert.Equal(4, p.Pool.EnemyDestroyers.Count(e => e.activeSelf));
        level.SpawnBombs();
        var bombs = p.Pool.ProximityBombs.Where(b => b.activeSelf).ToList();
        // Six bombs, each aimed at the player's ship through its CloakBombController target.
        Assert.Equal(6, bombs.Count);
        Assert.All(bombs, b => Assert.Same(p.Ship, b.GetComponent<CloakBombController>().Target));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J43_WeaponLeavingTheBoundaryBeforeTheCountdown_FiresItself_StopsTheCarrier_AndStrikesTerrasSurface()
    {
        Level(() =>
        {
            // The box is 4000 on a side, so each face lies 2000 from its centre; the rigidbody and
            // collider added to the weapon are what let trigger exits reach it.
            var boundary = GameObject.FindWithTag("LevelBoundary").AddComponent<BoxCollider>();
            boundary.isTrigger = true;
            boundary.size = Vector3.one * 4000f;
            weapon.gameObject.AddComponent<Rigidbody>().useGravity = false;
            weapon.gameObject.AddComponent<SphereCollider>().radius = 20f;
            // Terra's centre is at z 14000 with radius 9500, so its near surface is at z 4500.
            terra.transform.position = new Vector3(0, 0, 14000);
            terra.AddComponent<SphereCollider>().radius = 9500f;
        });
        level.MoveCarrierSpeed = 1000f;
        // At 1000 units a second the carrier takes the weapon toward the boundary; the loop stops
        // as soon as the weapon shoots or after 200 frames.
        level.StartCarrierMoving();
        for (int i = 0; i < 200 && !weapon.Shoot; i++) Frames(1);
        Assert.True(weapon.Shoot);
        // It fired just past the boundary face at z 2000.
        Assert.InRange(weapon.transform.position.z, 2000f, 2100f);
        Assert.Null(weapon.transform.parent);
        Assert.False(level.MoveCarrier);
        Vector3 carrier = level.BossCarrier.transform.position;

        Frames(26);
        Assert.Single(p.Flowchart.ExecutedBlocks, "TerraDeath");
        // The carrier has not moved in 26 frames: it stopped when the weapon fired.
        Assert.Equal(carrier, level.BossCarrier.transform.position);
        for (int i = 0; i < 400 && weapon.gameObject.activeSelf; i++) Frames(1);
        Assert.False(weapon.gameObject.activeSelf);
        // The weapon stops about 9500 from Terra's centre, which is Terra's radius, so it struck
        // the surface.
        Assert.InRange(weapon.TerraDistance, 9400f, 9600f);
        Assert.True(level.TerraHit);
        for (int i = 0; i < 300 && level.TerraHit; i++) Frames(1);
        Assert.Same(level.TerraDeathMaterial, level.TerraMeshRenderer.material);
        // TerraDeath has still run only once after the strike.
        Assert.Single(p.Flowchart.ExecutedBlocks, "TerraDeath");
        Assert.Empty(EngineLoop.Exceptions);
    }
}
