/*
 * Loads the Raeden Secrets level (build index 5) from a scene built in code. The test then drives
 * the level controller's gauntlet and planet-kill missions and runs the planet-killer cannon
 * through time. Fields are set by the scene builder while the scene loads, and the test reads them
 * afterwards. Assertions check the music track, which enemies spawn and how they are flagged, the
 * cannon's timing, and where the beam hits the planet.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaedenSecretsTests : GameTest
{
    PlayerRig.Parts p;
    RaedenSecretsController level;
    KillPlanetController cannon;
    FracturedObject planet;

    // The Raeden Secrets scene: the player's rig and enemies, the level's shell, the ship yard, the
    // preset enemy groups, and the planet-killer cannon 1000 to the right aimed at the planet (a
    // 500-radius sphere 3000 beyond it), charging for 3 s.
    void Level()
    {
        // Scene registration must come before the builder is registered under "Level5".
        // LoadScene(5) then runs the builder, and two frames are stepped before the test looks at
        // state.
        Scenes.Register();
        EngineLoop.RegisterScene("Level5", () =>
        {
            p = PlayerRig.Build();
            SerpentDustTests.Enemies(p);
            SerpentDustTests.Shell(p, level = new GameObject("RaedenSecrets").AddComponent<RaedenSecretsController>());
            // An empty boundary array: this level gets no LevelBoundaryController.
            level.LevelBoundaryControl = new LevelBoundaryController[0];
            level.EnemyGOHolder = new GameObject("Enemies");
            level.RaedenShipYard = new GameObject("ShipYard");
            // The ship yard holds one Dock child with an Animator.
            new GameObject("Dock").AddComponent<Animator>().transform.SetParent(level.RaedenShipYard.transform);
            level.GaunletEnemies = new GameObject("GauntletEnemies");
            level.PreSetScouts = new GameObject("PreSetScouts");
            level.PreSetDestroyers = new GameObject("PreSetDestroyers");
            level.PreSetTurrets = new GameObject("PreSetTurrets");
            level.EnemiesToActivateAtFadeIn = new GameObject("FadeInEnemies");
            level.MainCannon = new GameObject("MainCannon");
            level.MainCannon.transform.position = new Vector3(1000, 0, 0);
            planet = new GameObject("Planet").AddComponent<FracturedObject>();
            // The planet is 3000 straight ahead of the cannon with radius 500, so its near surface
            // is at z = 2500, where the test expects LaserHits[0].
            planet.transform.position = new Vector3(1000, 0, 3000);
            planet.gameObject.AddComponent<SphereCollider>().radius = 500f;
            cannon = new GameObject("PlanetKiller").AddComponent<KillPlanetController>();
            cannon.transform.position = new Vector3(1000, 0, 0);
            cannon.RaycastStartPos = cannon.transform;
            cannon.FracturePlanet = planet;
            // Three seconds of charge: the test checks at 2.9 s (not fired) and 3.1 s (fired).
            cannon.TimeToFireLaser = 3f;
            cannon.LaserChargeUp = new GameObject("ChargeUp").AddComponent<ParticleSystem>();
            cannon.LaserBeam = new GameObject("Beam").AddComponent<ParticleSystem>();
            cannon.HeatDistortion = new GameObject("Heat").AddComponent<ParticleSystem>();
            cannon.LaserHits = new[] { new GameObject("Hit").AddComponent<ParticleSystem>() };
            cannon.ExplosionLight = new GameObject("Light").AddComponent<Light>();
            // The light starts off, so its being on later shows that the cannon switched it on.
            cannon.ExplosionLight.enabled = false;
            cannon.CannonBaseAS = cannon.gameObject.AddComponent<AudioSource>();
            cannon.CannonLaserFire = cannon.gameObject.AddComponent<AudioSource>();
            cannon.CannonInitialFire = AudioClip.Create("Fire", 4410, 1, 44100, false);
            cannon.LevelController = level;
        });
        SceneManager.LoadScene(5);
        Frames(2);
    }

    [Fact]
    public void J39_GauntletSetsAllHunting_PlanetKillWaveAtTheCannon_CannonFiresAndFracturesThePlanet()
    {
        // Fixes Unity's random sequence, so spawn positions and picks repeat on every run.
        Random.InitState(5);
        Level();
        Assert.Equal("Track5", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.False(level.MainCannon.activeSelf);

        // These two spawns are the first entries of CurrentSpawnedEnemies, which is why the wave
        // below skips two.
        level.SpawnEnemies(0, 2, new Vector3(0, 0, 800), false, false, false, string.Empty);
        level.StartMiniGauntletMission();
        Assert.All(level.CurrentSpawnedEnemies, e => Assert.True(e.GetComponent<ActionController>().HuntPlayer));
        Assert.All(level.CurrentSpawnedEnemies, e => Assert.True(e.GetComponent<OnScreenIndicator>().isObjective && e.GetComponent<AddOffScreenIndicator>().isObjective));

        level.StartPlanetKillMissionMonitoring();
        // The planet-kill wave is everything after those two entries: two scouts and a destroyer,
        // each within 500 of the main cannon.
        var wave = level.CurrentSpawnedEnemies.Skip(2).ToList();
        Assert.Equal(new[] { "EnemyScout(Clone)", "EnemyScout(Clone)", "EnemyDestroyer(Clone)" }, wave.Select(e => e.name));
        Assert.All(wave, e => Assert.InRange(Vector3.Distance(e.transform.position, level.MainCannon.transform.position), 0f, 500f));
        Assert.All(wave, e => Assert.Equal("EndWaveEnemyDeathCounter", e.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath));

        // 2.9 s and then 0.2 s straddle the 3 s TimeToFireLaser.
        EngineLoop.Run(2.9f);
        Assert.False(cannon.FireLaser);
        Assert.True(cannon.LaserChargeUp.isPlaying);
        EngineLoop.Run(0.2f);
        Assert.True(cannon.LaserBeam.isPlaying);
        Assert.True(planet.Exploded);
        Assert.True(cannon.ExplosionLight.enabled);
        // 3000 − 500 = 2500: the hit sits on the sphere's near surface along the cannon's line.
        Assert.Equal(new Vector3(1000, 0, 2500), cannon.LaserHits[0].transform.position);
        // After ten more seconds both the fire flag and the beam are off again.
        EngineLoop.Run(10f);
        Assert.False(cannon.FireLaser || cannon.LaserBeam.isPlaying);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
