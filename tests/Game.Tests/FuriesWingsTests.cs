/*
 * Tests the Furies' Wings level, scene 6, by calling its controller directly rather than playing
 * it. Level builds the scene inside LoadLevel: the shared base from LevelBase, two enemy
 * waypoints, one silo with its protector, and a cruiser. It then runs two frames so the controller
 * has started. Each test first seeds Random, so the random scout/destroyer mix and the waypoint
 * choices repeat from run to run. The tests then check enemy components, the ship counter text and
 * the flowchart's executed blocks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SacrificeTests;

public class FuriesWingsTests : GameTest
{
    /// <summary>
    /// Assigned inside the LoadLevel callback and read afterwards by the test bodies.
    /// </summary>
    PlayerRig.Parts p;
    FuriesWingsController level;
    GameObject silo, protector, cruiser;
    Transform[] wayPoints;

    // A pooled enemy as the level spawns it: health on, its AI scripts (not under test here) off.
    internal static GameObject Enemy(string name, EnemyHealthController.EnemyClass type)
    {
        // The object is made inactive before its components are added, so Unity runs none of their
        // Awake or OnEnable until a copy is activated.
        var go = Go(name, null, "Enemy");
        go.SetActive(false);
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = type;
        // An empty array rather than null, so health code that walks the damage effects finds
        // nothing to play.
        health.DamageParticleEffects = new ParticleSystem[0];
        go.AddComponent<ActionController>().enabled = false;
        go.AddComponent<EnemyScoutController>().enabled = false;
        return EngineLoop.MarkAsPrefab(go);
    }

    // The level's scene: the player's rig, the pools with scouts and destroyers, and the Furies' Wings controller.
    internal static PlayerRig.Parts LevelBase(Vector3 playerAt = default)
    {
        var p = PlayerRig.Build(playerAt);
        // The rig's AudioManager gets this tag so that tag lookups in the level find it.
        Object.FindObjectOfType<AudioManager>().gameObject.tag = "AudioManager";
        // Objectives and Boundary below come from SacrificeTests through the using static import.
        p.Pool.EnemyScoutPrefab = Enemy("Scout", EnemyHealthController.EnemyClass.Scout);
        p.Pool.EnemyDestroyerPrefab = Enemy("Destroyer", EnemyHealthController.EnemyClass.Destroyer);
        // The chained assignment sets both pool sizes to 10, which matches the ten protectors the
        // first test spawns.
        p.Pool.NumEnemyScoutsToPool = p.Pool.NumEnemyDestroyersToPool = 10;
        Go("LevelCounters", null, "LevelController").AddComponent<LevelCounters>();
        Objectives();
        Boundary();
        var boom = Go("ShipExplosion", null, "ShipExplosionEffect");
        boom.AddComponent<ParticleSystem>();
        boom.AddComponent<AudioSource>();
        return p;
    }

    void Level()
    {
        LoadLevel(6, () =>
        {
            p = LevelBase();
            Go("Navigation").AddComponent<SolarSystemNavigation>().enabled = false;
            // The two waypoints sit 3000 units either side of the origin on z, so each spawn
            // position shows which waypoint was used.
            wayPoints = new[] { Go("WP0", null, "EnemyWayPoints").transform, Go("WP1", null, "EnemyWayPoints").transform };
            wayPoints[0].position = new Vector3(0, 0, 3000);
            wayPoints[1].position = new Vector3(0, 0, -3000);
            level = Go("Level").AddComponent<FuriesWingsController>();
            level.PlayerWarpInStartPos = Go("WarpIn").transform;
            level.CanvasFader = Ui<Image>();
            level.HackSlider = Ui<Slider>();
            level.CockPitHackSlider = Ui<Slider>();
            level.LeftSideLevelTitleText = Ui<Text>();
            level.RightSideLevelTitleText = Ui<Text>();
            level.ObjectiveFourShipCounterText = Ui<Text>();
            level.EnemyGOHolder = Go("Enemies");
            level.RaedenShipYard = Go("ShipYard");
            level.RaedenShipYard.AddComponent<AudioSource>();
            var yardPart = Go("Dock", level.RaedenShipYard.transform);
            yardPart.AddComponent<Animator>();
            yardPart.AddComponent<BoxCollider>();
            level.PlanetKillerLasers = Go("Lasers");
            protector = Go("SiloProtector");
            level.SiloProtectors = new[] { protector };
            silo = Go("Silo");
            var health = silo.AddComponent<EnemyHealthController>();
            health.EnemyType = EnemyHealthController.EnemyClass.Structure;
            health.DamageParticleEffects = new ParticleSystem[0];
            silo.AddComponent<OnScreenIndicator>();
            silo.AddComponent<AddOffScreenIndicator>();
            level.Silos = new[] { silo };
            cruiser = Go("Cruiser");
            // The cruiser is placed at x 5000 so the 1000-unit spawn distance is measured from it,
            // not from the origin.
            cruiser.transform.position = new Vector3(5000, 0, 0);
            level.RaedenCruiser = cruiser;
        });
        Frames(2);
    }

    [Fact]
    public void J41_Silos_TurnOnWhenActivated_ProtectorsGuardTheCruiser_AndTheCounterShowsFlyingEnemies()
    {
        Random.InitState(3);
        Level();
        // Loading level 6 has set the background clip named Track6.
        Assert.Equal("Track6", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        // Before ActivateSiloComponents runs, the protector is inactive and the silo's health
        // component is off.
        Assert.False(protector.activeSelf);
        Assert.False(silo.GetComponent<EnemyHealthController>().enabled);
        Assert.Empty(EngineLoop.Exceptions);

        level.ActivateSiloComponents();
        Assert.True(protector.activeSelf);
        Assert.True(silo.GetComponent<EnemyHealthController>().enabled && silo.GetComponent<OnScreenIndicator>().enabled && silo.GetComponent<AddOffScreenIndicator>().enabled);

        // Ten calls give ten enemies; the assertion below accepts from 6 to 10 scouts, so the mix
        // may vary but stays mostly scouts.
        for (int i = 0; i < 10; i++) level.SpawnCruiserProtector();
        var spawned = level.CurrentSpawnedEnemies;
        Assert.Equal(10, spawned.Count);
        Assert.InRange(spawned.Count(e => e.GetComponent<EnemyHealthController>().EnemyType == EnemyHealthController.EnemyClass.Scout), 6, 10);
        Assert.All(spawned, e =>
        {
            // Each protector spawns 1000 units from the cruiser, compared to one decimal place,
            // and guards it and reports its death through CruiserProtectorDeath.
            Assert.Equal(1000f, Vector3.Distance(e.transform.position, cruiser.transform.position), 1);
            Assert.Same(cruiser, e.GetComponent<ActionController>().ProtectTarget);
            Assert.Equal("CruiserProtectorDeath", e.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath);
        });

        // With all ten still active, clearing the respawn calls writes 10 into the counter and
        // switches every death block to ClearFlyingEnemies.
        level.ClearAllRespawnCalls();
        Assert.Equal("10", level.ObjectiveFourShipCounterText.text);
        Assert.All(spawned, e => Assert.Equal("ClearFlyingEnemies", e.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath));
        // Once every enemy is inactive and the flowchart's CurrentFlyingEnemies is 0, the counter
        // becomes empty and LevelFinished runs.
        foreach (var e in spawned) e.SetActive(false);
        level.ClearAllRespawnCalls();
        p.Flowchart.SetIntegerVariable("CurrentFlyingEnemies", 0);
        level.UpdateRemainingRaedenShips();
        Assert.Equal("", level.ObjectiveFourShipCounterText.text);
        Assert.Contains("LevelFinished", p.Flowchart.ExecutedBlocks);
    }

    [Fact]
    public void J41_RespawnedEnemiesUseEveryWayPoint()
    {
        // Six spawns with seed 1 land exactly on waypoint positions, because Contains compares
        // Vector3 values for equality, and together they cover both waypoints.
        Random.InitState(1);
        Level();
        for (int i = 0; i < 6; i++) level.SpawnNewEnemy();
        var at = level.CurrentSpawnedEnemies.Select(e => e.transform.position).ToList();
        Assert.Contains(wayPoints[0].position, at);
        Assert.Contains(wayPoints[1].position, at);
    }
}
