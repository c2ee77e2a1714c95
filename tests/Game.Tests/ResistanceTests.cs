/*
 * Loads the Resistance level (build index 9) from a scene built in code, with one base turret. The
 * test drives the base-defence, shield-relay, site-bomb and shield events, checking timing and
 * counts. Bombs come from the player pool's proximity-bomb list, whose prefab the builder puts
 * back after BuildPool nulled it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ResistanceTests : GameTest
{
    PlayerRig.Parts p;
    ResistanceLevelController level;
    GameObject turret;

    // The Resistance scene: the player's rig and enemies, the level's shell, the controller with its
    // base turret 500 ahead, three shield beams and the relay's beam, the shield body and the
    // proximity bombs' pool.
    void Level()
    {
        Scenes.Register();
        EngineLoop.RegisterScene("Level9", () =>
        {
            p = PlayerRig.Build();
            SerpentDustTests.Enemies(p);
            SerpentDustTests.Shell(p, level = new GameObject("Resistance").AddComponent<ResistanceLevelController>());
            // All four holders are one shared "Waves" object.
            level.EnemyGOHolder = level.WaveOneEnemies = level.WaveTwoEnemies = level.WaveThreeEnemies = new GameObject("Waves");
            level.ShieldBody = new GameObject("ShieldBody");
            // The four beam fields are set by reflection on their names. Each beam gets a
            // LineRenderer and an AudioSource.
            foreach (var f in new[] { "ShieldBeam00", "ShieldBeam01", "ShieldBeam02", "ShieldBeam03" })
            {
                var beam = new GameObject(f);
                beam.AddComponent<LineRenderer>();
                beam.AddComponent<AudioSource>();
                typeof(ResistanceLevelController).GetField(f).SetValue(level, beam);
            }
            // The single base turret sits 500 ahead of the origin.
            level.BaseTurrets = new[] { turret = Turret(new Vector3(0, 0, 500)) };
            p.Pool.ProximityBombPrefab = EnemyRig.ProximityBomb();
        });
        SceneManager.LoadScene(9);
        Frames(2);
    }

    // A base turret as the scene holds it: movement, tracking, guns and health with both indicators.
    static GameObject Turret(Vector3 at)
    {
        var go = new GameObject("BaseTurret") { tag = "Enemy" };
        go.transform.position = at;
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<EnemyHealthController>().EnemyType = EnemyHealthController.EnemyClass.Turret;
        go.GetComponent<EnemyHealthController>().DamageParticleEffects = new ParticleSystem[0];
        go.AddComponent<TurretMovementController>();
        go.AddComponent<TurretTrackingController>();
        var guns = go.AddComponent<TurretWeaponController>();
        guns.WeaponPos = go.transform;
        guns.EnergyMuzzleFlash = new GameObject("EnergyFlash");
        guns.EnergyMuzzleFlash.AddComponent<Light>();
        guns.EnergyMuzzleFlash.AddComponent<MuzzleFlashRandomize>();
        guns.CannonMuzzleFlash = new GameObject("CannonFlash");
        guns.CannonMuzzleFlash.AddComponent<Light>();
        guns.CannonMuzzleFlash.AddComponent<MuzzleFlashRandomize>();
        guns.ShotSpeed = 300f;
        guns.WeaponAudioSource = go.AddComponent<AudioSource>();
        // Energy and cannon fire share one single-clip array.
        guns.EnergyWeaponAudio = guns.CannonWeaponAudio = new[] { AudioClip.Create("Shot", 4410, 1, 44100, false) };
        var marker = go.AddComponent<OnScreenIndicator>();
        // Shield and hull bars are one and the same Slider.
        marker.ShieldHealthSlider = marker.HullHealthSlider = new GameObject("Bars").AddComponent<UnityEngine.UI.Slider>();
        go.AddComponent<AddOffScreenIndicator>();
        return go;
    }

    /// <summary>
    /// Counts active objects in the pooled proximity bombs; inactive pool members don't count.
    /// </summary>
    int Bombs() { return p.Pool.ProximityBombs.Count(b => b.activeSelf); }

    [Fact]
    public void J35_BaseDefenceWakesTheTurrets_RelayEventSendsBombsEvery10s_SiteBombsChaseThePlayer()
    {
        // Fixed seed, so random spawn placement repeats between runs.
        Random.InitState(9);
        Level();
        Assert.Equal("Track9", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        // Every turret behaviour starts disabled, and 30 frames later its rotation is still
        // identity, so it has not moved.
        Assert.All(turret.GetComponents<MonoBehaviour>(), c => Assert.False(c.enabled));
        Frames(30);
        Assert.Equal(Quaternion.identity, turret.transform.rotation);

        level.StartBaseDefenceEvent();
        // 150 frames after the event, the turret points within 3° of the ship, and at least one
        // enemy plasma shot is active.
        Frames(150);
        Assert.InRange(Vector3.Angle(turret.transform.forward, p.Ship.transform.position - turret.transform.position), 0f, 3f);
        Assert.Contains(p.Pool.EnemyPlasmaShots, s => s.activeSelf);

        level.ShieldRelayEventStart();
        Assert.True(level.ShieldBeam00.activeSelf && level.ShieldBeam02.activeSelf);
        // No bombs at 2.9 s; ten frames later there are three, each aimed at the ship with speed
        // 100.
        EngineLoop.Run(2.9f);
        Assert.Equal(0, Bombs());
        Frames(10);
        Assert.Equal(3, Bombs());
        var bomb = p.Pool.ProximityBombs.First(b => b.activeSelf).GetComponent<CloakBombController>();
        Assert.Same(p.Ship, bomb.Target);
        Assert.Equal(100f, bomb.MoveSpeed);
        // After ten more seconds the mine counter has stayed at three.
        EngineLoop.Run(10f);
        Assert.Equal(3, LevelCounters.EnemyMineCounter);

        level.BombSpawnOff();
        // Two site bombs raise the counter from 3 to 5. Every active bomb after the first three
        // lies about 350 from the ship (within 349 to 351).
        level.SpawnSiteBombsAroundPlayer(2);
        Assert.Equal(5, LevelCounters.EnemyMineCounter);
        Assert.All(p.Pool.ProximityBombs.Where(b => b.activeSelf).Skip(3), b => Assert.InRange(Vector3.Distance(b.transform.position, p.Ship.transform.position), 349f, 351f));

        level.ShieldOn();
        EngineLoop.Run(6f);
        Assert.True(level.ShieldBody.activeSelf);
        Assert.Equal(Color.clear, level.ShieldOnImage.color);
        // The turret's OnScreenIndicator, switched on by the event, throws in its own Start (reported).
        Assert.All(EngineLoop.Exceptions, e => Assert.Contains("OnScreenIndicator.", e.StackTrace));
    }
}
