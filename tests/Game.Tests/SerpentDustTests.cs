/*
 * Drives the Serpent's Dust mission through a hand-built scene. Level registers a builder under
 * Level10, loads build index 10 and runs two frames, so the rig, pooled enemies, shell, gas cloud,
 * spawn points, four inactive silos and freighter exist before the test calls the controller.
 * Shell and Enemies are internal static so the other mission tests can reuse them. The test seeds
 * Random, calls the controller in mission order and checks counters, flowchart blocks and the
 * scout pool after timed runs.
 */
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
            // Twelve pooled scouts is more than the eight that the first wave is expected to
            // activate.
            p.Pool.NumEnemyScoutsToPool = 12;
            boundary = Shell(p, level = new GameObject("SerpentDust").AddComponent<SerpentDustController>());
            level.GasCloud = new GameObject("GasCloud");
            level.GasCloud.AddComponent<SphereCollider>().isTrigger = true;
            level.EnemySpawnLocations.Add(At("SpawnNear", new Vector3(0, 0, 800)));
            level.EnemySpawnLocations.Add(At("SpawnFar", new Vector3(0, 0, -3000)));
            level.EnemyGOHolder = new GameObject("Enemies");
            freighter = At("Freighter", Vector3.zero).gameObject.AddComponent<SerpentDustFrieghterController>();
            // With gravity off the freighter keeps its height; it starts at x 500, inside the
            // boundary box, which reaches 1000 from the origin on each axis.
            freighter.gameObject.AddComponent<Rigidbody>().useGravity = false;
            freighter.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 30);
            freighter.FrieghterEscapeBlockName = "FrieghterEscaped";
            freighter.MaxSpeed = 400f;
            freighter.Acceleration = 100f;
            freighter.transform.position = new Vector3(500, 0, 0);
            for (int i = 0; i < 4; i++)
            {
                var silo = new GameObject("Silo" + i) { tag = "Enemy" };
                // The silos start inactive, and TurnOnSilos is expected to bring all four in,
                // which shows as a structure counter of 4.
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
        // An empty array rather than null gives the boundary controller no world canvases to act
        // on.
        bounds.OOBWorldCanvas = new GameObject[0];
        // GetFields returns only public fields. Any field of type Image, Text, Slider or Transform
        // that is still null gets a new GameObject named after the field. A Transform field
        // receives that object's transform; the other types receive a component of the field's
        // type added to it. Fields the scene builder already set are left alone.
        foreach (var f in controller.GetType().GetFields())
            if (f.GetValue(controller) == null && (f.FieldType == typeof(Image) || f.FieldType == typeof(Text) || f.FieldType == typeof(Slider) || f.FieldType == typeof(Transform)))
                f.SetValue(controller, f.FieldType == typeof(Transform) ? new GameObject(f.Name).transform : new GameObject(f.Name).AddComponent(f.FieldType));
        return boundary;
    }

    // The pool's enemy scouts and destroyers as their prefabs hold them (health, AI, weapons, movement,
    // both indicators), their shots, explosions and the indicators' pooled markers and arrows.
    internal static void Enemies(PlayerRig.Parts p) { EnemyRig.Enemies(p); }

    [Fact]
    public void J34_CloudArmsOnCall_WavesEvery10s_EnemiesRetreat_FreighterEscapesOnce()
    {
        // A fixed seed makes the random choices during the wave repeat from run to run.
        Random.InitState(3);
        Level();
        Assert.Equal("Track10", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.False(level.GasCloud.activeSelf);

        level.QueCloudEmission();
        Assert.True(level.GasCloud.activeSelf);
        // QueCloudEmission shows the cloud with its trigger collider off; the collider comes on
        // only with EnableHackCloud.
        Assert.False(level.GasCloud.GetComponent<Collider>().enabled);
        level.EnableHackCloud();
        Assert.True(level.GasCloud.GetComponent<Collider>().enabled);

        level.TurnOnSilos();
        Assert.Equal(4, LevelCounters.EnemyStructureCounter);
        level.StartConstantWaves();
        Frames(10);
        var wave = p.Pool.EnemyScouts.Where(s => s.activeSelf).ToList();
        Assert.Equal(8, wave.Count);
        // Each active scout must lie within 20 units of the nearer spawn point, at z 800 or z
        // -3000.
        Assert.All(wave, s => Assert.True(level.EnemySpawnLocations.Min(t => Vector3.Distance(t.position, s.transform.position)) < 20f));
        Assert.All(wave, s => Assert.Equal(1000f, s.GetComponent<OnScreenIndicator>().IndicatorHideDistance));
        Assert.All(wave, s => Assert.Equal("SpawnNewEnemy", s.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath));
        Assert.All(wave, s => Assert.True(s.GetComponent<ActionController>().HuntPlayer));
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        EngineLoop.Run(9.8f);
        Assert.Equal(8, LevelCounters.FlyingEnemyCounter);
        Assert.Equal(new[] { "FrieghterEscaped" }, p.Flowchart.ExecutedBlocks);
        // The count is checked again after ten frames and a further ten seconds, showing that it
        // stays at eight.
        Frames(10);
        Assert.Equal(8, LevelCounters.FlyingEnemyCounter);
        EngineLoop.Run(10f);
        Assert.Equal(8, LevelCounters.FlyingEnemyCounter);

        level.EnemiesRetreat();
        // FindGameObjectsWithTag returns only active objects, so this also shows that the four
        // silos tagged Enemy are no longer active.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        // The freighter is moved back to the origin and four more seconds run to confirm that its
        // escape block does not execute a second time.
        freighter.transform.position = Vector3.zero;
        EngineLoop.Run(4f);
        Assert.Equal(new[] { "FrieghterEscaped" }, p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
