using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SerpentDustTests : GameTest
{
    PlayerRig.Parts p;
    SerpentDustController level;
    SerpentDustFrieghterController freighter;
    GameObject boundary;

    // The Serpent's Dust scene: the player's rig, the level's counters, objectives and boundary, the
    // controller with its gas cloud, two spawn points and the scouts' pool, and the freighter.
    void Level()
    {
        Scenes.Register();
        EngineLoop.RegisterScene("Level10", () =>
        {
            p = PlayerRig.Build();
            Enemies(p);
            p.Pool.NumEnemyScoutsToPool = 12;
            boundary = Shell(p, level = new GameObject("SerpentDust").AddComponent<SerpentDustController>());
            level.GasCloud = new GameObject("GasCloud");
            level.GasCloud.AddComponent<SphereCollider>().isTrigger = true;
            level.EnemySpawnLocations.Add(At("SpawnNear", new Vector3(0, 0, 800)));
            level.EnemySpawnLocations.Add(At("SpawnFar", new Vector3(0, 0, -3000)));
            level.EnemyGOHolder = new GameObject("Enemies");
            freighter = At("Freighter", Vector3.zero).gameObject.AddComponent<SerpentDustFrieghterController>();
            freighter.gameObject.AddComponent<Rigidbody>().useGravity = false;
            freighter.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 30);
            freighter.FrieghterEscapeBlockName = "FrieghterEscaped";
            freighter.MaxSpeed = 400f;
            freighter.Acceleration = 100f;
            freighter.transform.position = new Vector3(500, 0, 0);
            for (int i = 0; i < 4; i++)
            {
                var silo = new GameObject("Silo" + i) { tag = "Enemy" };
                silo.SetActive(false);
                silo.AddComponent<EnemyHealthController>().EnemyType = EnemyHealthController.EnemyClass.Structure;
                silo.AddComponent<DeuteriumSiloSerpentsDustController>();
                level.Silos.Add(silo);
            }
        });
        SceneManager.LoadScene(10);
        Frames(2);
    }

    static Transform At(string name, Vector3 position)
    {
        var t = new GameObject(name).transform;
        t.position = position;
        return t;
    }

    // What every mission scene holds beside its controller: LevelCounters, the objectives panel, the
    // level boundary (a trigger box of 2000) and the controller's fader, title texts and hack sliders.
    internal static GameObject Shell(PlayerRig.Parts p, MonoBehaviour controller)
    {
        new GameObject("LevelController") { tag = "LevelController" }.AddComponent<LevelCounters>();
        var objectives = new GameObject("Objectives").AddComponent<ObjectiveController>();
        objectives.NewObjectiveNotificationText = new GameObject("Notification").AddComponent<TextMeshProUGUI>();
        objectives.ObjectivesCanvasPos = new GameObject("ObjectivesPos");
        var boundary = new GameObject("Boundary") { tag = "LevelBoundary" };
        boundary.AddComponent<BoxCollider>().size = Vector3.one * 2000f;
        boundary.GetComponent<BoxCollider>().isTrigger = true;
        var bounds = boundary.AddComponent<LevelBoundaryController>();
        bounds.OutOfBoundsFader = boundary.AddComponent<SpriteRenderer>();
        bounds.OOBWorldCanvas = new GameObject[0];
        foreach (var f in controller.GetType().GetFields())
            if (f.GetValue(controller) == null && (f.FieldType == typeof(Image) || f.FieldType == typeof(Text) || f.FieldType == typeof(Slider) || f.FieldType == typeof(Transform)))
                f.SetValue(controller, f.FieldType == typeof(Transform) ? new GameObject(f.Name).transform : new GameObject(f.Name).AddComponent(f.FieldType));
        return boundary;
    }

    // The pool's enemy scouts and destroyers as their prefabs hold them (health, AI, weapons, movement,
    // both indicators), their shots, explosions and the indicators' pooled markers and arrows.
    internal static void Enemies(PlayerRig.Parts p)
    {
        p.Pool.EnemyScoutPrefab = Ship("EnemyScout", EnemyHealthController.EnemyClass.Scout);
        p.Pool.EnemyDestroyerPrefab = Ship("EnemyDestroyer", EnemyHealthController.EnemyClass.Destroyer);
        p.Pool.EnemyPlasmaShotPrefab = Shot("EnemyPlasmaShot");
        p.Pool.EnemyGunShotPrefab = Shot("EnemyGunShot");
        p.Pool.NumEnemyPlasmaShotsToPool = p.Pool.NumEnemyGunShotsToPool = 60;
        var explosions = p.Pool.gameObject.AddComponent<PooledExplosionController>();
        var boom = new GameObject("Explosion");
        boom.AddComponent<ParticleSystem>();
        boom.AddComponent<AudioSource>();
        boom.AddComponent<ExplosionsParticleSystemScaler>();
        explosions.SmallShipExplosionPrefabs = new[] { EngineLoop.MarkAsPrefab(boom) };
        explosions.LargeShipExplosionPrefab = boom;
        explosions.SmallExplosionsHolder = explosions.LargeExplosionsHolder = p.Pool.transform;
        p.IndicatorCanvas.gameObject.AddComponent<CanvasScaler>();
        var marker = Ui<Image>("OnScreenMarker", null, null).gameObject;
        foreach (string tag in new[] { "OnScreenIndDistance", "OnScreenIndName" }) Ui<TextMeshProUGUI>(tag, tag, marker.transform);
        foreach (string tag in new[] { "OnScreenIndTargetHullSlider", "OnScreenIndTargetShieldSlider" }) Ui<Slider>(tag, tag, marker.transform);
        Ui<Image>("RangeIndicator", "RangeIndicator", marker.transform);
        p.Pool.OnScreenIndicatorPrefab = EngineLoop.MarkAsPrefab(marker);
        var arrow = Ui<Image>("OffScreenArrow", null, null).gameObject;
        Ui<TextMeshProUGUI>("Distance", null, arrow.transform);
        p.Pool.OffScreenIndicatorPrefab = EngineLoop.MarkAsPrefab(arrow);
        p.Pool.NumOnScreenIndicatorsToPool = p.Pool.NumOffScreenIndicatorsToPool = 30;
    }

    static T Ui<T>(string name, string tag, Transform parent) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (tag != null) go.tag = tag;
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

    static GameObject Shot(string name)
    {
        var go = new GameObject(name) { layer = 12 };
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<EnemyShotController>().CollisionImpact = Ui<ParticleSystem>("Impact", null, go.transform);
        return EngineLoop.MarkAsPrefab(go);
    }

    static GameObject Ship(string name, EnemyHealthController.EnemyClass type)
    {
        var go = new GameObject(name) { tag = "Enemy", layer = 13 };
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 3f;
        go.AddComponent<AudioSource>();
        foreach (string t in new[] { "FwdRCPos", "BwdRCPos", "LeftRCPos", "RightRCPos", "UpRCPos", "DownRCPos" }) Ui<Transform>(t, t, go.transform);
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = type;
        health.DamageParticleEffects = new ParticleSystem[0];
        var action = go.AddComponent<ActionController>();
        action.NumWayPointsToCreate = 3;
        action.PlayerOverShootTimerLimit = 2f;
        var weapons = go.AddComponent<EnemyWeaponController>();
        weapons.EnemyShotSpeed = 400f;
        weapons.EnergyWeaponAudio = new[] { Clip("Plasma") };
        weapons.CannonWeaponAudio = new[] { Clip("Gun") };
        weapons.LeftEnergyWeaponPos.Add(Ui<Transform>("LeftGun", null, go.transform));
        weapons.RightEnergyWeaponPos.Add(Ui<Transform>("RightGun", null, go.transform));
        go.AddComponent<EnemyScoutController>().EnemyFlyingSound = Clip("Engine");
        var marker = go.AddComponent<OnScreenIndicator>();
        // Health enables before the marker's Start hands it the pooled sliders: the prefab holds its own.
        marker.ShieldHealthSlider = marker.HullHealthSlider = Ui<Slider>("Bars", null, go.transform);
        // Switched off: OnScreenIndicator's Start throws on a pooled marker here (reported).
        marker.enabled = go.AddComponent<AddOffScreenIndicator>().enabled = false;
        return EngineLoop.MarkAsPrefab(go);
    }

    [Fact]
    public void J34_CloudArmsOnCall_WavesEvery10s_EnemiesRetreat_FreighterEscapesOnce()
    {
        Random.InitState(3);
        Level();
        Assert.Equal("Track10", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.False(level.GasCloud.activeSelf);

        level.QueCloudEmission();
        Assert.True(level.GasCloud.activeSelf);
        Assert.False(level.GasCloud.GetComponent<Collider>().enabled);
        level.EnableHackCloud();
        Assert.True(level.GasCloud.GetComponent<Collider>().enabled);

        level.TurnOnSilos();
        Assert.Equal(4, LevelCounters.EnemyStructureCounter);
        level.StartConstantWaves();
        Frames(10);
        var wave = p.Pool.EnemyScouts.Where(s => s.activeSelf).ToList();
        Assert.Equal(4, wave.Count);
        Assert.All(wave, s => Assert.True(level.EnemySpawnLocations.Min(t => Vector3.Distance(t.position, s.transform.position)) < 20f));
        Assert.All(wave, s => Assert.Equal(1000f, s.GetComponent<OnScreenIndicator>().IndicatorHideDistance));
        Assert.All(wave, s => Assert.Equal("SpawnNewEnemy", s.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath));
        Assert.All(wave, s => Assert.True(s.GetComponent<ActionController>().HuntPlayer));
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        EngineLoop.Run(9.8f);
        Assert.Equal(4, LevelCounters.FlyingEnemyCounter);
        Assert.Equal(new[] { "FrieghterEscaped" }, p.Flowchart.ExecutedBlocks);
        Frames(10);
        Assert.Equal(8, LevelCounters.FlyingEnemyCounter);
        EngineLoop.Run(10f);
        Assert.Equal(8, LevelCounters.FlyingEnemyCounter);

        level.EnemiesRetreat();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        freighter.transform.position = Vector3.zero;
        EngineLoop.Run(4f);
        Assert.Equal(new[] { "FrieghterEscaped" }, p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
