/*
 * Plays the mission levels in the engine loop, building each level scene from code: the player rig
 * with a pool of scouts, shots and explosions, an objectives HUD, a level boundary and the level's
 * controller. Each test loads a scene by build index, then calls the controller's public methods,
 * moves the ship or kills scouts. It then checks which flowchart blocks ran, which objects were
 * switched on or off, and values in GameData or PlayerStats. Level<T> is the shared builder and
 * writes the fields p, objectives and boundary, which the helpers and tests read afterward. They
 * always refer to the level built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 11 missions: Tutorial, Escort, Patrol, Under Fire, Colony Raid, Data Thieves, Break Out, Knife's Point.</summary>
public class MissionTests : GameTest
{
    /// <summary>
    /// Written inside the scene-build callback, so they are valid only once Level&lt;T&gt; has
    /// loaded a scene; a second Level call in the same test replaces them.
    /// </summary>
    PlayerRig.Parts p;
    ObjectiveController objectives;
    LevelBoundaryController boundary;

    // ---- a level scene: the player's rig (scouts and their shots in its pool), the objectives HUD,
    // the boundary tagged LevelBoundary, and the level controller on the object tagged
    // LevelController beside LevelCounters; its unset references to engine parts get scene objects, its
    // block names their field names. The scene is loaded at build index `index`.
    T Level<T>(int index, Action<T> setup = null) where T : MonoBehaviour
    {
        // Stays null until the scene load runs the callback, which is why the method returns only
        // after LoadScene and the frames that follow.
        T level = null;
        // Seeding with the build index makes the random spawn placement the same on every run of a
        // level, so range checks on scout positions are repeatable.
        UnityEngine.Random.InitState(index);
        // The loading screen and main menu are registered as empty scenes so that end-of-level
        // transitions have a scene to land in.
        Scenes.Register();
        EngineLoop.RegisterScene("LoadingScreenScene", () => { });
        EngineLoop.RegisterScene("MainMenu", () => { });
        EngineLoop.RegisterScene(SceneName(index), () =>
        {
            p = PlayerRig.Build(new Vector3(0, 0, -300));
            p.Pool.EnemyScoutPrefab = Scout();
            // Six enemy shots are pooled; EnemyShotAt fires the first of them.
            EnemyRig.Shots(p.Pool, 6);
            EnemyRig.Explosions(p.Pool);
            objectives = Objectives();
            boundary = Boundary();
            // The controller's object carries the LevelController name and tag, with LevelCounters
            // on the same object.
            var go = Go("LevelController", "LevelController");
            go.AddComponent<LevelCounters>();
            level = go.AddComponent<T>();
            // A field is filled only when it holds null or an empty string and its name does not
            // end in Prefab. Value types and non-empty strings keep what they have. A reference
            // type that Part cannot build is set to null, so it stays empty.
            foreach (var f in typeof(T).GetFields())
                if ((f.GetValue(level) ?? "") as string == "" && !f.Name.EndsWith("Prefab")) f.SetValue(level, Part(f.FieldType, f.Name));
            // The setup callback runs after the defaults, so a test's own values override the
            // filled-in parts.
            setup?.Invoke(level);
        });
        // Loading by index runs the registered callback, and two frames let the controller's
        // start-up run before the test reads it.
        SceneManager.LoadScene(index);
        Frames(2);
        return level;
    }

    /// <summary>
    /// Build index 2 is the tutorial; any other index becomes Level plus the number, e.g. 7 gives
    /// Level7.
    /// </summary>
    static string SceneName(int index) { return index == 2 ? "Tutorial" : "Level" + index; }

    /// <summary>
    /// Strings get the field's own name, so a block-name field such as BlockToExecute names a block
    /// called BlockToExecute. Object and transform fields get a new object named after the field.
    /// Component types from GameObject's own assembly get a new object holding that component; any
    /// other type yields null.
    /// </summary>
    static object Part(Type type, string name)
    {
        if (type == typeof(string)) return name;
        if (type == typeof(GameObject)) return Go(name);
        if (type == typeof(Transform)) return Go(name).transform;
        if (!typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(GameObject).Assembly) return null;
        var go = Go(name);
        // A Slider comes with an AudioSource on the same object, which the beacon test reads back
        // as the slider's sound.
        if (type == typeof(Slider)) go.AddComponent<AudioSource>();
        return go.AddComponent(type);
    }

    static GameObject Go(string name, string tag = null, Transform parent = null, Vector3 at = default)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        // The parent is set with worldPositionStays false before the position is written, and
        // transform.position is a world position, so `at` is a world point either way.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = at;
        return go;
    }

    static ObjectiveController Objectives()
    {
        var o = Go("Objectives").AddComponent<ObjectiveController>();
        o.NewObjectiveNotificationText = Go("Notification", null, o.transform).AddComponent<TextMeshProUGUI>();
        o.ObjectivesCanvasPos = Go("ObjectivesPanel", null, o.transform);
        // Three objective rows, each a text box, an empty description and a status toggle whose
        // graphic is an Image; ObjectiveStatus[2] is the third objective's tick.
        for (int i = 0; i < 3; i++)
        {
            o.LevelObjectivesTextBox.Add(Go("Objective" + i, null, o.transform).AddComponent<TextMeshProUGUI>());
            o.ObjectiveDescription.Add("");
            var toggle = Go("Status" + i, null, o.transform).AddComponent<Toggle>();
            toggle.graphic = toggle.gameObject.AddComponent<Image>();
            o.ObjectiveStatus.Add(toggle);
        }
        return o;
    }

    static LevelBoundaryController Boundary()
    {
        var b = Go("Boundary", "LevelBoundary").AddComponent<LevelBoundaryController>();
        var box = b.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // A 20000-unit trigger cube centred on the origin, so a position within 10000 of it on
        // every axis counts as inside; z = 30000 is outside.
        box.size = new Vector3(20000, 20000, 20000);
        b.Boundaries.Add(box);
        b.OutOfBoundsFader = b.gameObject.AddComponent<SpriteRenderer>();
        b.OOBWorldCanvas = new GameObject[0];
        // One second is the out-of-bounds time allowed before the boundary fails the player.
        b.MaxTimerOutOfBoundsAllowed = 1f;
        return b;
    }

    /// <summary>
    /// A 4410-sample mono clip at 44100 Hz, a tenth of a second long.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

    // An enemy scout as its prefab holds it (inactive: the pool hands it out), its HUD markers
    // switched off (the marker pools are the HUD's part).
    static GameObject Scout()
    {
        var go = EnemyRig.Ship("EnemyScout", EnemyHealthController.EnemyClass.Scout, true);
        var weapons = go.GetComponent<EnemyWeaponController>();
        weapons.ShipEnergyDamage = 4f;
        weapons.ShipCannonDamage = 6f;
        return go;
    }

    /// <summary>
    /// Only scouts switched on count; scouts lying inactive in the pool are left out.
    /// </summary>
    List<GameObject> ActiveScouts() { return p.Pool.EnemyScouts.Where(s => s.activeInHierarchy).ToList(); }

    // Empties the hull of every scout flying, and lets their own health logic end them.
    void KillScouts()
    {
        // Hull set to zero on each active scout, then 100 frames for each scout's own death
        // handling to run, including any block it calls on death.
        foreach (var s in ActiveScouts()) s.GetComponent<EnemyHealthController>().HullHealth = 0;
        Frames(100);
    }

    static Collider TriggerBox(GameObject go, float size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // A trigger cube of the given edge length centred on the object, e.g. size 50 reaches 25
        // units each way.
        box.size = Vector3.one * size;
        return box;
    }

    // ---- Tutorial (J26) and the level flow (T) shared by the mission controllers

    [Fact]
    public void J26_Tutorial_OpensOnTrack2_CancelBeginsOnce_RollPassesOnce_DeathGoesToScene1()
    {
        var tutorial = Level<TutorialController>(2);
        Assert.Equal("Track2", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        // The tutorial opens with the ship warping in and the fader black.
        Assert.True(p.Movement.Warping);
        Assert.Equal(Color.black, tutorial.CanvasFader.color);
        tutorial.FadeIn();

        // Cancel held across three frames must run Begin Tutorial once, not once per frame.
        p.Input.Hold("Cancel", true);
        Frames(3);
        p.Input.Hold("Cancel", false);
        Assert.Equal(new[] { "Begin Tutorial" }, p.Flowchart.ExecutedBlocks);

        EngineLoop.Run(6f);
        Assert.Equal(Color.clear, tutorial.CanvasFader.color);
        tutorial.StartBarrelRollTest();
        // Two rolls, each a press and then a held strafe; the roll block must still appear only
        // once after both.
        for (int i = 0; i < 2; i++)
        {
            p.Input.Press("StrafeLeft");
            Frames(3);
            p.Input.Hold("StrafeLeft", true);
            Frames(1);
            Assert.True(p.Movement.BarrelRoll);
            p.Input.Hold("StrafeLeft", false);
            // Sixty frames let each roll finish before the next press.
            Frames(60);
        }
        Assert.Equal(new[] { "Begin Tutorial", "BarrelRollTestPassedBlock" }, p.Flowchart.ExecutedBlocks);

        // Credits start at 5 so that the death reset to 1000 can be seen, along with the move to
        // scene 1 through the loading screen.
        GameData.GameManager.Credits = 5;
        p.Health.HullHealthValue = 0;
        tutorial.FadeOutLevel();
        EngineLoop.Run(4f);
        Assert.Equal(1, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(1000, GameData.GameManager.Credits);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The level flow (T) that the mission controllers share, run once through Under Fire's copy.
    const int UnderFireIndex = 7;

    UnderFireController UnderFire()
    {
        // Mission number 4 is what leads the success test to expect NextLevelToShow 5.
        return Level<UnderFireController>(UnderFireIndex, u => u.ThisLevelsMissionNumber = 4);
    }

    [Fact]
    public void T_RestartFadesOut_ThenReplaysThisSceneWithTheStartingInventory()
    {
        var level = UnderFire();
        // Six seconds let the opening warp and fade finish before the restart.
        EngineLoop.Run(6f);
        GameData.GameManager.Credits = 7;
        GameData.GameManager.Missiles = 1;
        level.RestartLevelCalled();
        // One second into the restart this level is still active, because the fade-out takes
        // longer.
        EngineLoop.Run(1f);
        Assert.Equal(SceneName(UnderFireIndex), SceneManager.GetActiveScene().name);
        EngineLoop.Run(3f);

        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        Assert.Equal(UnderFireIndex, GameData.GameManager.NextSceneForLoadingScene);
        // The restart sets the inventory back to 1000 credits and 10 missiles and records no
        // finished level.
        Assert.Equal(1000, GameData.GameManager.Credits);
        Assert.Equal(10, GameData.GameManager.Missiles);
        Assert.Equal(0, GameData.GameManager.LastLevelFinished);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void T_SuccessRaisesProgressAndKeepsTheInventory_AReplayNeverLowersIt()
    {
        UnderFire().FadeOutLevel();
        // Shield boosts zeroed on the ship after the fade starts; success carries the ship's
        // inventory over, so GameData ends with 0.
        p.Inventory.ShieldBoostAmount = 0;
        EngineLoop.Run(4f);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        // Success goes through the loading screen to scene 3, records build index 7 as the last
        // level finished and shows mission 5 next.
        Assert.Equal(3, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(UnderFireIndex, GameData.GameManager.LastLevelFinished);
        Assert.Equal(5, GameData.GameManager.NextLevelToShow);
        Assert.Equal(0, GameData.GameManager.ShieldBoosts);

        // Progress already past this level is kept: replaying with 12 and 9 stored leaves both
        // unchanged, so success only ever raises them.
        GameData.GameManager.LastLevelFinished = 12;
        GameData.GameManager.NextLevelToShow = 9;
        UnderFire().FadeOutLevel();
        EngineLoop.Run(4f);
        Assert.Equal(3, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(12, GameData.GameManager.LastLevelFinished);
        Assert.Equal(9, GameData.GameManager.NextLevelToShow);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void T_LeavingTheBoundaryFails_ToScene3WithoutProgressAndWithTheStartingInventory()
    {
        var level = UnderFire();
        // When the player leaves the boundary a PlayerOOB block runs; here that block fades the
        // level out as a failure.
        p.Flowchart.AddBlock("PlayerOOB", level.FadeOutLevel);
        EngineLoop.Run(6f);
        GameData.GameManager.Credits = 7;
        p.Inventory.ShieldBoostAmount = 0;
        // z = 30000 lies outside the boundary cube; five seconds cover the one-second allowance
        // and the fade.
        p.Ship.transform.position = new Vector3(0, 0, 30000);
        EngineLoop.Run(5f);

        Assert.True(boundary.PlayerOOBFail);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        Assert.Equal(3, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(0, GameData.GameManager.LastLevelFinished);
        // Failure restores the starting inventory, 1000 credits and 2 shield boosts, despite the
        // changes made before leaving.
        Assert.Equal(1000, GameData.GameManager.Credits);
        Assert.Equal(2, GameData.GameManager.ShieldBoosts);
    }

    // ---- Under Fire (J29)

    [Fact]
    public void J29_UnderFire_TransportEntersTheTrigger_RunsItsBlockOnce_WaveSpawnsAtSuccessivePointsAimedAtIt()
    {
        EnemyWaveTriggerUnderFire trigger = null;
        GameObject transport = null;
        var level = Level<UnderFireController>(UnderFireIndex, u =>
        {
            trigger = Go("WaveTrigger", null, null, new Vector3(0, 0, 1000)).AddComponent<EnemyWaveTriggerUnderFire>();
            var box = trigger.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(50, 50, 50);
            trigger.BlockToCall = "TransportUnderFire";
            trigger.EnemyDeathBlockToCall = "WaveEnemyDown";
            trigger.NumEnemiesToSpawn = 2;
            // Four spawn points 100 units apart on x, at y 500 and z 1500.
            trigger.EnemySpawnPoints = Enumerable.Range(0, 4).Select(i => Go("Spawn" + i, null, null, new Vector3(i * 100, 500, 1500)).transform).ToArray();
            transport = Go("TerranTransport", "NonPlayerTarget", null, new Vector3(0, 0, 900));
            transport.AddComponent<Rigidbody>().useGravity = false;
            transport.AddComponent<SphereCollider>().radius = 20f;
            trigger.TerranTransport = transport;
        });
        Assert.Equal("Track8", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.True(p.Movement.Warping);
        Assert.Empty(p.Flowchart.ExecutedBlocks);

        // The transport's 20-radius sphere at z = 900 clears the box spanning z 975 to 1025.
        // Moving it to 990 enters the box and 1010 keeps it inside. A single run of the block
        // shows the trigger fires on entry and then turns its collider off.
        transport.transform.position = new Vector3(0, 0, 990);
        Frames(2);
        transport.transform.position = new Vector3(0, 0, 1010);
        Frames(2);
        Assert.Equal(new[] { "TransportUnderFire" }, p.Flowchart.ExecutedBlocks);
        Assert.False(trigger.GetComponent<Collider>().enabled);

        // Two calls of two enemies each fill all four spawn points in order. For example, the
        // third enemy sits at Spawn2 (200, 500, 1500), so each call carries on from where the last
        // stopped.
        trigger.SpawnTriggerEnemies();
        trigger.SpawnTriggerEnemies();
        var wave = level.CurrentSpawnedEnemies;
        Assert.Equal(4, wave.Count);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(trigger.EnemySpawnPoints[i].position, wave[i].transform.position);
            Assert.Same(transport, wave[i].GetComponent<ActionController>().AITarget);
            Assert.Equal("WaveEnemyDown", wave[i].GetComponent<EnemyHealthController>().BlockNameToCallOnDeath);
        }
        Frames(10);
        // All four count as flying enemies, and MonitorEnemies reports true while they live.
        Assert.Equal(4, LevelCounters.FlyingEnemyCounter);
        Assert.True(level.MonitorEnemies());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // ---- Colony Raid (J30)

    [Fact]
    public void J30_ColonyRaid_TriggerSendsAWaveAhead_ThenEachObjectiveBlockRunsOnce_EvenAfterTheReArmedTriggersWave()
    {
        EnemyWaveTriggerControllerColonyRaid trigger = null;
        var level = Level<ColonyRaidController>(5, c =>
        {
            trigger = Go("WaveTrigger", null, null, new Vector3(0, 0, 200)).AddComponent<EnemyWaveTriggerControllerColonyRaid>();
            // The trigger is a 50-unit box at z = 200, which the ship is moved into below.
            TriggerBox(trigger.gameObject, 50);
            c.EnemyWaveTriggers = new[] { Go("OtherWaveTrigger") };
            c.CurrentGeneratorTurrets.Add(Go("GeneratorTurret"));
            c.CurrentGenerators.Add(Go("Generator"));
            c.CurrentMockGenerators.Add(Go("MockGenerator"));
            c.MockRefineryPeices = new[] { Go("MockRefinery") };
            c.MainRefineryPeices = new[] { Go("Refinery"), Go("RefineryDock") };
        });
        Assert.Equal("Track4", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.False(level.CurrentGeneratorTurrets[0].activeSelf || level.MainRefineryPeices[0].activeSelf);
        Assert.True(level.MockRefineryPeices[0].activeSelf);
        EngineLoop.Run(6f);

        p.Ship.transform.position = new Vector3(0, 0, 200);
        Frames(2);
        // Each scout's distance along the ship's forward line is clamped to 500..749, and the
        // scout must lie within 750 units of that point on the line. For example, a scout 900
        // ahead is measured from the point 749 ahead.
        Vector3 at = p.Ship.transform.position, ahead = p.Ship.transform.forward;
        Assert.Equal(2, level.CurrentSpawnedEnemies.Count);
        foreach (var e in level.CurrentSpawnedEnemies)
        {
            float t = Mathf.Clamp(Vector3.Dot(e.transform.position - at, ahead), 500, 749);
            Assert.InRange(Vector3.Distance(e.transform.position, at + ahead * t), 0f, 750f);
            Assert.True(e.GetComponent<ActionController>().CreateOwnWayPoints);
        }
        // Firing the wave switches off the other wave triggers and this trigger's collider.
        Assert.False(level.EnemyWaveTriggers[0].activeSelf);
        Assert.False(trigger.GetComponent<Collider>().enabled);
        Assert.Empty(p.Flowchart.ExecutedBlocks);

        // The ship is moved far from the trigger before the scouts die.
        p.Ship.transform.position = new Vector3(0, 0, -1000);
        KillScouts();
        // Clearing the first wave runs RaedenPresenceFound, and only that.
        Assert.Equal(new[] { "RaedenPresenceFound" }, p.Flowchart.ExecutedBlocks);
        // Missions two and three switch the generator turrets and generators on and the mock
        // generators off, and the block count stays at two.
        level.StartMissionTwo();
        Frames(2);
        level.StartMissionThree();
        Frames(2);
        Assert.True(level.CurrentGeneratorTurrets[0].activeSelf && level.CurrentGenerators[0].activeSelf);
        Assert.False(level.CurrentMockGenerators[0].activeSelf);
        Assert.Equal(2, p.Flowchart.ExecutedBlocks.Count);
        // Switching off the only generator stands in for destroying it; over the 60 seconds the
        // patrol and generator blocks run, and the wave trigger is armed again.
        level.CurrentGenerators[0].SetActive(false);
        EngineLoop.Run(60f);
        Assert.Equal(new[] { "RaedenPresenceFound", "RaedenPatrolsEliminated", "GeneratorsDestroyed" }, p.Flowchart.ExecutedBlocks);
        Assert.True(trigger.GetComponent<Collider>().enabled);
        // The re-armed trigger sends another two scouts, but clearing them adds no block, so each
        // objective block runs once.
        p.Ship.transform.position = new Vector3(0, 0, 200);
        Frames(2);
        Assert.Equal(2, ActiveScouts().Count);
        KillScouts();
        Assert.Equal(new[] { "RaedenPresenceFound", "RaedenPatrolsEliminated", "GeneratorsDestroyed" }, p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J30_ColonyRaid_TheRefineryIsDefendedByTenShips_TwoAtATime()
    {
        var level = Level<ColonyRaidController>(5, c =>
        {
            c.EnemyWaveTriggers = new GameObject[0];
            c.MockRefineryPeices = new[] { Go("MockRefinery") };
            // The real refinery's dock sits at z = 3000, where mission four's defenders appear.
            c.MainRefineryPeices = new[] { Go("Refinery"), Go("RefineryDock", null, null, new Vector3(0, 0, 3000)) };
        });
        level.StartMissionFour();
        Assert.False(level.MockRefineryPeices[0].activeSelf);
        Assert.True(level.MainRefineryPeices[0].activeSelf);
        // Five waves of two, each within 700 units of the dock and killed before the next is
        // checked, make ten; after the fifth no more come.
        for (int wave = 0; wave < 5; wave++)
        {
            Frames(2);
            Assert.Equal(2, ActiveScouts().Count);
            Assert.All(ActiveScouts(), s => Assert.InRange(Vector3.Distance(s.transform.position, new Vector3(0, 0, 3000)), 0f, 700f));
            KillScouts();
        }
        Frames(2);
        Assert.Empty(ActiveScouts());
        // CurrentSpawnedEnemies keeps every ship spawned, not only those still alive.
        Assert.Equal(10, level.CurrentSpawnedEnemies.Count);
    }

    // ---- Break Out (J32)

    [Fact]
    public void J32_BreakOut_StationPartsStartOff_EachCallTurnsOnItsGroup_DronesCountDownToLevelFinishOnce()
    {
        // The station's parts hold their scripts as built; only BreakOutController's switching is wired.
        GameObject turret = null, module = null, battery = null, face = null;
        var level = Level<BreakOutController>(17, b =>
        {
            turret = Go("Turret");
            foreach (var t in new[] { typeof(TurretMovementController), typeof(TurretTrackingController), typeof(TurretWeaponController), typeof(EnemyHealthController), typeof(OnScreenIndicator) }) turret.AddComponent(t);
            module = Go("ShieldModule");
            foreach (var t in new[] { typeof(HackableObjectController), typeof(AddOffScreenIndicator), typeof(OnScreenIndicator), typeof(SphereCollider) }) module.AddComponent(t);
            battery = Go("Battery");
            foreach (var t in new[] { typeof(EnemyHealthController), typeof(AddOffScreenIndicator), typeof(OnScreenIndicator), typeof(TargetLeadIndicator) }) battery.AddComponent(t);
            face = Go("DefenceInterface");
            foreach (var t in new[] { typeof(OnScreenIndicator), typeof(AddOffScreenIndicator), typeof(HackableObjectController), typeof(SphereCollider) }) face.AddComponent(t);
            b.LiveTurrets.Add(turret);
            b.ShieldModules.Add(module);
            b.LiveBatteries.Add(battery);
            b.DefenceInterface.Add(face);
            // Three hangar spawn points 50 units apart at z = 2000.
            for (int i = 0; i < 3; i++) b.EnemyHangarSpawnPoints.Add(Go("Hangar" + i, null, null, new Vector3(i * 50, 0, 2000)).transform);
        });
        var fc = p.Flowchart;
        // DroneDown lowers the flowchart's DronesAlive by one each time it runs; the drones
        // spawned below call it on death.
        fc.AddBlock("DroneDown", () => fc.SetIntegerVariable("DronesAlive", fc.GetIntegerVariable("DronesAlive") - 1));
        // AllOn needs every Behaviour enabled and treats a missing collider as on; AllOff needs
        // every Behaviour disabled and treats a missing collider as off.
        bool AllOn(GameObject go) { return go.GetComponents<Behaviour>().All(c => c.enabled) && (go.GetComponent<Collider>()?.enabled ?? true); }
        bool AllOff(GameObject go) { return go.GetComponents<Behaviour>().All(c => !c.enabled) && !(go.GetComponent<Collider>()?.enabled ?? false); }
        Assert.Equal("Track13", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.True(AllOff(turret) && AllOff(module) && AllOff(battery) && AllOff(face));

        // Each call switches on only its own group, e.g. base defences turn on the turret but
        // leave the module and battery off.
        level.TurnOnBaseDefences();
        Assert.True(AllOn(turret) && AllOff(module) && AllOff(battery));
        level.ActivateModuleShields();
        level.ActivateBatteries();
        level.DefenceInterfaceActive();
        Assert.True(AllOn(module) && AllOn(battery) && AllOn(face));

        // DronesAlive starts at 1; spawning three drones raises it to 4, so SpawnEnemies adds its
        // count to the variable.
        fc.SetIntegerVariable("DronesAlive", 1);
        level.SpawnEnemies(3, false, true, "DroneDown");
        Assert.Equal(4, fc.GetIntegerVariable("DronesAlive"));
        for (int i = 0; i < 3; i++) Assert.Equal(level.EnemyHangarSpawnPoints[i].position, level.CurrentSpawnedEnemies[i].transform.position);
        Assert.All(level.CurrentSpawnedEnemies, s => Assert.True(s.GetComponent<ActionController>().HuntPlayer));
        level.ObjectiveThreeCheck();
        // ObjectiveThreeCheck writes the count as text and marks each drone as an objective for
        // both indicator kinds.
        Assert.Equal("4", level.ThirdObjectiveTextCounterBox.text);
        Assert.All(level.CurrentSpawnedEnemies, s => Assert.True(s.GetComponent<OnScreenIndicator>().isObjective && s.GetComponent<AddOffScreenIndicator>().isObjective));

        // Killing the three drones runs DroneDown three times, bringing DronesAlive to 1, so
        // LevelFinish must not run yet. The extra DroneDown by hand reaches 0, and LevelFinish
        // then runs exactly once.
        KillScouts();
        Assert.Empty(ActiveScouts());
        EngineLoop.Run(2f);
        Assert.DoesNotContain("LevelFinish", fc.ExecutedBlocks);
        fc.ExecuteBlock("DroneDown");
        EngineLoop.Run(3f);
        Assert.Equal("0", level.ThirdObjectiveTextCounterBox.text);
        Assert.Single(fc.ExecutedBlocks, "LevelFinish");
        // The station parts' own scripts (markers, turret weapons) lack their HUD and pools here.
        Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace.Contains("BreakOutController"));
    }

    // ---- Knife's Point (J33)

    [Fact]
    public void J33_KnifesPoint_InterceptorWing_ReGroupRestoresMissiles_RecallSendsFriendliesHome()
    {
        GameObject friendly = null;
        var level = Level<KnifesPointController>(15, k =>
        {
            // Enemies gather at z = 3000, and the ship warps in to z = 200.
            k.EnemySpawnPoint.position = new Vector3(0, 0, 3000);
            k.PlayerWarpInStartPos.position = new Vector3(0, 0, 200);
            friendly = Go("TerranScout", "FriendlyFighter");
            // The friendly's controller is switched off; only its Target field is read.
            friendly.AddComponent<FrendlyFighterActionController>().enabled = false;
        });
        Assert.Equal("Track11", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        EngineLoop.Run(6f);
        // After six seconds the ship has warped to within 10 units of its start point.
        Assert.InRange(Vector3.Distance(p.Ship.transform.position, level.PlayerWarpInStartPos.position), 0f, 10f);

        level.LaunchEnemyInterceptorWing(3);
        // The wing of three sits at x = 0 to three decimals and within just over 500 units of the
        // spawn point. The scouts hunt other fighters and call InterceptorDeath when they die.
        Assert.Equal(3, ActiveScouts().Count);
        foreach (var s in ActiveScouts())
        {
            Assert.Equal(0f, s.transform.position.x, 3);
            Assert.InRange(Vector3.Distance(s.transform.position, level.EnemySpawnPoint.position), 0f, 500.01f);
            Assert.True(s.GetComponent<ActionController>().TargetOtherFighters);
            Assert.Equal("InterceptorDeath", s.GetComponent<EnemyHealthController>().BlockNameToCallOnDeath);
        }

        GameData.GameManager.Missiles = 2;
        // ReGroup refills missiles from 2 to 10 and updates the cockpit count text to match.
        level.ReGroupInventory();
        Assert.Equal(10, GameData.GameManager.Missiles);
        Assert.Equal("10", p.Missiles.CockPitMissileCountArea.text);

        // Recall points the friendly at the friendly spawn point; release clears its target.
        level.RecallFriendlies();
        Assert.Same(level.FriendlySpawnPoint.gameObject, friendly.GetComponent<FrendlyFighterActionController>().Target);
        level.ReleaseFriendlies();
        Assert.Null(friendly.GetComponent<FrendlyFighterActionController>().Target);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // ---- Data Thieves (J31)

    const int DataThievesIndex = 6;
    /// <summary>
    /// Set by DataThieves' build callback.
    /// </summary>
    GameObject waveTrigger;

    DataThievesMissionController DataThieves(Action<DataThievesMissionController> setup = null)
    {
        return Level<DataThievesMissionController>(DataThievesIndex, d =>
        {
            Go("SolarSystemNavigation").AddComponent<SolarSystemNavigation>();
            // The wave trigger lies at z = -2000 with a 50-unit box, so the ship starting at z =
            // -300 is outside it until a test moves it there.
            waveTrigger = Go("WaveTrigger", null, null, new Vector3(0, 0, -2000));
            TriggerBox(waveTrigger, 50);
            waveTrigger.AddComponent<EnemyWaveTriggerControllerDataThieves>();
            d.EnemyWaveTriggers = new[] { waveTrigger };
            setup?.Invoke(d);
        });
    }

    [Fact]
    public void J31_DataThieves_FacingABeaconFor4sHacksIt_ItsWaveSpawns_ClearingItRunsTheBlockAndReArmsTheTriggers()
    {
        PatrolBeaconController beacon = null;
        var level = DataThieves(d =>
        {
            var go = Go("Beacon", null, null, new Vector3(0, 0, 200));
            go.AddComponent<SphereCollider>().radius = 5f;
            go.AddComponent<AudioSource>();
            var marker = go.AddComponent<OnScreenIndicator>();
            marker.enabled = false;
            marker.ThisIndicatorImage = Go("Marker").AddComponent<Image>();
            marker.OnScreenIndicatorGameObject = marker.ThisIndicatorImage.gameObject;
            var arrow = go.AddComponent<AddOffScreenIndicator>();
            arrow.enabled = false;
            arrow.ThisOffScreenIndicator = Go("Arrow");
            beacon = go.AddComponent<PatrolBeaconController>();
            foreach (var f in typeof(PatrolBeaconController).GetFields())
                if ((f.GetValue(beacon) ?? "") as string == "") f.SetValue(beacon, Part(f.FieldType, f.Name));
            // Part gave HackSlider an AudioSource on the same object; that source becomes the
            // slider's sound.
            beacon.HackSliderAS = beacon.HackSlider.GetComponent<AudioSource>();
            beacon.BeepSound = Clip("Beep");
            beacon.NumEnemiesToSpawn = 2;
        });
        Assert.Equal("Track3", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        level.AllowEnemyEnvironmentSpawnEvents();
        EngineLoop.Run(6f);
        Assert.False(beacon.HackSlider.gameObject.activeSelf);
        // The ship stops 80 units short of the beacon. At 3.9 seconds the hack slider shows but no
        // scouts have come; 0.2 seconds more passes the four-second hack and the wave spawns.
        p.Ship.transform.position = new Vector3(0, 0, 120);
        EngineLoop.Run(3.9f);
        Assert.Empty(ActiveScouts());
        Assert.True(beacon.HackSlider.gameObject.activeSelf);
        EngineLoop.Run(0.2f);

        Assert.Equal(2, ActiveScouts().Count);
        // Scouts appear within 520 units of the beacon, and hacking switches off the wave trigger,
        // the beacon's collider and the slider.
        Assert.All(ActiveScouts(), s => Assert.InRange(Vector3.Distance(s.transform.position, beacon.transform.position), 0f, 520f));
        Assert.False(waveTrigger.activeSelf);
        Assert.False(beacon.GetComponent<Collider>().enabled || beacon.HackSlider.gameObject.activeSelf);
        Frames(5);
        // No block runs until the wave is cleared; then FungusBlockToCall, the name Part gave that
        // field, runs and the wave trigger returns.
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        KillScouts();
        Assert.Equal(new[] { "FungusBlockToCall" }, p.Flowchart.ExecutedBlocks);
        Assert.True(waveTrigger.activeSelf && beacon.BeaconCleared);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J31_DataThieves_WaveTriggersIdleUntilAllowed_ThenSendOneOrTwo_AndComeBackWhenTheWaveIsCleared()
    {
        var level = DataThieves();
        EngineLoop.Run(6f);
        // Before AllowEnemyEnvironmentSpawnEvents the trigger ignores the ship: no scouts appear
        // and its collider stays on.
        p.Ship.transform.position = waveTrigger.transform.position;
        Frames(2);
        Assert.Empty(ActiveScouts());
        Assert.True(waveTrigger.GetComponent<Collider>().enabled);

        // The ship leaves and comes back after spawning is allowed, so the trigger sees a new
        // entry.
        p.Ship.transform.position = Vector3.zero;
        Frames(2);
        level.AllowEnemyEnvironmentSpawnEvents();
        p.Ship.transform.position = waveTrigger.transform.position;
        Frames(2);
        // The test accepts either one or two scouts; each makes its own waypoints.
        Assert.InRange(ActiveScouts().Count, 1, 2);
        Assert.All(ActiveScouts(), s => Assert.True(s.GetComponent<ActionController>().CreateOwnWayPoints));
        Assert.False(waveTrigger.activeSelf);
        // The ship is moved out of the trigger before the kill; clearing the wave brings the
        // trigger back.
        p.Ship.transform.position = Vector3.zero;
        KillScouts();
        Assert.True(waveTrigger.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J31_DataThieves_TransportWaveTargetsTheTransport_ClearedRunsItsBlock_TheTransportLeavesAlongItsNose()
    {
        var level = DataThieves(d =>
        {
            d.TransportShip.transform.position = new Vector3(0, 0, 1000);
            // Turned 90 degrees about y, the transport's nose points along +x.
            d.TransportShip.transform.rotation = Quaternion.Euler(0, 90, 0);
            d.TransportShip.AddComponent<AddOffScreenIndicator>().enabled = false;
            d.TransportShip.SetActive(false);
        });
        // Starting the save objective with 2 switches on the transport and its waypoints and sends
        // two scouts that aim both movement and weapons at it.
        level.StartTransportSaveObjective(2);
        Assert.True(level.TransportShip.activeSelf && level.TransportShipEnemyWayPoints.activeSelf);
        Assert.Equal(2, ActiveScouts().Count);
        Assert.All(ActiveScouts(), s => Assert.Same(level.TransportShip, s.GetComponent<ActionController>().AITarget));
        Assert.All(ActiveScouts(), s => Assert.Same(level.TransportShip, s.GetComponent<EnemyWeaponController>().AITarget));
        KillScouts();
        Assert.Equal(new[] { "SecondaryObjectiveFinsihedBlock" }, p.Flowchart.ExecutedBlocks);
        Assert.False(level.TransportShipEnemyWayPoints.activeSelf);

        level.TransportShipLeaveArea();
        Frames(50);
        // Leaving must move the transport more than 10 units, within 1 degree of +x.
        Vector3 moved = level.TransportShip.transform.position - new Vector3(0, 0, 1000);
        Assert.True(moved.magnitude > 10f);
        Assert.InRange(Vector3.Angle(moved, Vector3.right), 0f, 1f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // ---- Escort (J27): the freighter (layer 14) flies ahead from beside the warp-in point.

    GameObject freighter;

    EscortMissionController Escort(Action<EscortMissionController> setup)
    {
        return Level<EscortMissionController>(4, e =>
        {
            Go("SolarSystemNavigation").AddComponent<SolarSystemNavigation>();
            // The level shares the rig's pool so its spawned scouts come from the same scouts
            // ActiveScouts reads.
            e.PooledObjectControl = p.Pool;
            var stats = Go("PlayerStatsGO");
            stats.AddComponent<PlayerStatsManager>();
            // The stats object is marked as a prefab for the level to create player stats from.
            e.PlayerStatsGOPrefab = EngineLoop.MarkAsPrefab(stats);
            e.LevelBoundary = boundary.gameObject;
            // The freighter sits 60 units to the side of the warp-in point on layer 14. It has no
            // gravity and zero shield, so a shot's damage reaches its hull directly.
            freighter = e.Frieghter = Go("Frieghter", null, null, new Vector3(60, 0, 0));
            freighter.layer = 14;
            freighter.AddComponent<Rigidbody>().useGravity = false;
            freighter.AddComponent<SphereCollider>().radius = 30f;
            freighter.AddComponent<AITargetHealthController>().MaxShieldHealth = 0f;
            freighter.AddComponent<AIFrieghterController>();
            // Two enemy waypoints far off at x = -3000, where waves go once the freighter is dead.
            Go("WayPointA", "EnemyWayPoints", null, new Vector3(-3000, 0, 0));
            Go("WayPointB", "EnemyWayPoints", null, new Vector3(-3000, 0, 800));
            setup(e);
        });
    }

    // An enemy cannon shot fired into the target from 50 units behind it.
    void EnemyShotAt(GameObject target, float damage)
    {
        var shot = p.Pool.EnemyGunShotControl[0];
        shot.PooledObjectControl = p.Pool;
        shot.ShotDamage = damage;
        shot.ShotSpeed = 500f;
        shot.ShotRange = 1000f;
        // InitialPos is set to the launch point, from which the 1000-unit range runs; at 500 units
        // per second the shot covers the 50 units in a tenth of a second.
        shot.InitialPos = shot.transform.position = target.transform.position - target.transform.forward * 50f;
        shot.transform.rotation = target.transform.rotation;
        shot.gameObject.SetActive(true);
        Frames(10);
    }

    [Fact]
    public void J27_Escort_StartTriggerStartsTheMission_HaltTriggerSendsAWaveAtTheFreighter_HullLossFailsOnce_EndingSavesStats()
    {
        EscortMissionEvenTrigger halt = null;
        var level = Escort(e =>
        {
            var start = Go("MissionStartTrigger").AddComponent<MissionStartTrigger>();
            // The start trigger is a 60-unit box at the origin.
            TriggerBox(start.gameObject, 60);
            start.LevelController = e.gameObject;
            // The halt trigger lies 150 units ahead of the freighter's start on its line.
            halt = Go("HaltTrigger", null, null, new Vector3(60, 0, 150)).AddComponent<EscortMissionEvenTrigger>();
            TriggerBox(halt.gameObject, 20);
            halt.EscortMissionControl = e;
            halt.ThisLevelFlowChart = p.Flowchart;
            halt.FlowChartBlockName = "FreighterGoesOn";
            halt.NumEnemiesToSpawn = 2;
            halt.Frieghter = freighter;
            halt.HaltFrieghterTrigger = true;
        });
        var health = freighter.GetComponent<AITargetHealthController>();
        Assert.True(freighter.activeSelf);
        Assert.False(level.MissionStart || boundary.gameObject.activeSelf);
        // By 4.5 seconds the mission has started, the boundary is on and the screen fade is under
        // way.
        EngineLoop.Run(4.5f);
        Assert.True(level.MissionStart && boundary.gameObject.activeSelf);
        Assert.True(level.CameraFader.color.a < 0.9f);

        // Two more seconds bring the freighter into the halt trigger: it stops, and two scouts
        // spawn within 760 units aimed at it, with the Enemies Inbound notice.
        EngineLoop.Run(2f);
        Assert.Equal(0f, freighter.GetComponent<AIFrieghterController>().MoveSpeed);
        Assert.Equal(2, ActiveScouts().Count);
        Assert.All(ActiveScouts(), s => Assert.InRange(Vector3.Distance(s.transform.position, freighter.transform.position), 0f, 760f));
        Assert.All(ActiveScouts(), s => Assert.Same(freighter, s.GetComponent<ActionController>().AITarget));
        Assert.Equal("Enemies Inbound", objectives.NotificationMessage);

        // With the hull objective on, one 6-damage shot drops the hull below full, posts the
        // failure notice and turns the objective off.
        level.FrieghterHullStrengthObjective.isOn = true;
        EnemyShotAt(freighter, 6f);
        Frames(1);
        Assert.True(health.HullHealthValue < health.MaxHullHealth);
        Assert.Equal("Secondary Mission Failed\nFrieghter Hull Below 100%", objectives.NotificationMessage);
        Assert.False(level.FrieghterHullStrengthObjective.isOn);
        // The notification is cleared so the check below shows that killing the wave posts nothing
        // new while FreighterGoesOn runs once.
        objectives.NotificationMessage = "";
        KillScouts();
        Assert.Equal("", objectives.NotificationMessage);
        Assert.Equal(new[] { "FreighterGoesOn" }, p.Flowchart.ExecutedBlocks);

        // Ending the level saves the inventory's 640 credits into the player stats and returns to
        // the main menu.
        p.Inventory.PlayerCredits = 640;
        UnityEngine.Object.FindObjectOfType<SolarSystemNavigation>().SendEndLevelMessage();
        EngineLoop.Run(7f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(640, PlayerStatsManager.PlayerStats.CurrentCredits);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J27_Escort_UndamagedFreighterEarns1000Credits_ADeadOneSendsWavesToTheWayPoints()
    {
        var level = Escort(e => { });
        level.MainMissionStart();
        // An undamaged freighter keeps its objective ticked and pays out, leaving 2000 credits on
        // the ship.
        level.CheckFrieghterObjective();
        Frames(1);
        Assert.True(level.FrieghterHullStrengthObjective.isOn);
        Assert.Equal(2000, p.Inventory.PlayerCredits);

        // A 100-damage shot kills the shieldless freighter and ends MissionStart.
        EnemyShotAt(freighter, 100f);
        Assert.True(freighter.GetComponent<AITargetHealthController>().isDead);
        Assert.False(level.MissionStart);
        // With the freighter dead, each scout is placed on an EnemyWayPoints object and given no
        // target.
        level.SpawnEnemies(2);
        var points = GameObject.FindGameObjectsWithTag("EnemyWayPoints").Select(w => w.transform.position).ToList();
        Assert.Equal(2, ActiveScouts().Count);
        Assert.All(ActiveScouts(), s => Assert.Contains(s.transform.position, points));
        Assert.All(ActiveScouts(), s => Assert.Null(s.GetComponent<ActionController>().AITarget));
    }

    [Fact]
    public void J27_Escort_OreEvent_TenOreCarriedToTheHaltedFreighter_RunOreCollectedOnce()
    {
        FindOreEvenTrigger ore = null;
        Escort(e =>
        {
            var pickup = Go("OrePickUp");
            pickup.SetActive(false);
            var marker = new GameObject("OreMarker", typeof(RectTransform));
            marker.transform.SetParent(pickup.transform, false);
            marker.AddComponent<Image>();
            var indicator = marker.AddComponent<PickUpIndicator>();
            indicator.PickUpIndicatorTrans = marker.GetComponent<RectTransform>();
            indicator.Name = Go("Name", null, marker.transform).AddComponent<Text>();
            indicator.DistanceText = Go("Distance", null, marker.transform).AddComponent<Text>();
            pickup.AddComponent<OrePickUpController>().OnScreenIndicator = marker;
            // Ten ore pickups are pooled from the inactive pickup, which carries its own on-screen
            // marker.
            p.Pool.OrePickUpPrefab = new[] { EngineLoop.MarkAsPrefab(pickup) };
            p.Pool.NumOrePickUpsToPool = 10;
            // The ore trigger is a 20-unit box at (60, 0, 60), on the freighter's line.
            ore = Go("OreEventTrigger", null, null, new Vector3(60, 0, 60)).AddComponent<FindOreEvenTrigger>();
            TriggerBox(ore.gameObject, 20);
            // Empty fields are named by Part, so the block run on entry is BlockToExecute.
            foreach (var f in typeof(FindOreEvenTrigger).GetFields())
                if ((f.GetValue(ore) ?? "") as string == "") f.SetValue(ore, Part(f.FieldType, f.Name));
            ore.Frieghter = freighter;
            ore.HaltFrieghterTrigger = true;
        });
        // By 4 seconds the freighter has reached the trigger, halted and taken it as its current
        // ore event.
        EngineLoop.Run(4f);
        Assert.Equal(new[] { "BlockToExecute" }, p.Flowchart.ExecutedBlocks);
        Assert.Same(ore, freighter.GetComponent<AIFrieghterController>().CurrentOreEventScript);
        Assert.Equal(0f, freighter.GetComponent<AIFrieghterController>().MoveSpeed);

        // Ten ore is handed over: 11 seconds empty the ship's ore; 5 more run OreCollected once,
        // switch the trigger script off and release the freighter.
        p.Inventory.OreAmount = 10;
        ore.OreCollectEventGo();
        EngineLoop.Run(11f);
        Assert.Equal(0, p.Inventory.OreAmount);
        EngineLoop.Run(5f);
        Assert.Equal(new[] { "BlockToExecute", "OreCollected" }, p.Flowchart.ExecutedBlocks);
        Assert.False(ore.enabled);
        Assert.Null(freighter.GetComponent<AIFrieghterController>().CurrentOreEventScript);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // ---- Patrol (J28)

    PatrolMissionController Patrol()
    {
        return Level<PatrolMissionController>(8, m =>
        {
            Go("SolarSystemNavigation").AddComponent<SolarSystemNavigation>();
            var stats = Go("PlayerStatsGO");
            stats.AddComponent<PlayerStatsManager>();
            m.PlayerStatsGOPrefab = EngineLoop.MarkAsPrefab(stats);
            // Episode 2 and the Hangar scene are what success records and loads.
            m.ThisEpisodeNumber = 2;
            m.NextLevel = "Hangar";
            m.EnemyWaveTriggers = new[] { Go("WaveTrigger") };
            m.TransportShip.transform.position = new Vector3(0, 0, 2000);
            m.TransportShip.transform.rotation = Quaternion.Euler(0, 90, 0);
            m.TransportShip.AddComponent<AddOffScreenIndicator>().enabled = false;
            m.TransportShip.SetActive(false);
        });
    }

    [Fact]
    public void J28_Patrol_TransportWaveTargetsIt_ClearAllWaitsForEveryEnemy_SuccessRecordsTheLevelAndLoadsTheNext()
    {
        var level = Patrol();
        Assert.Equal("Track2", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        level.StartTransportSaveObjective(3);
        Assert.True(level.TransportShip.activeSelf && level.TransportShipEnemyWayPoints.activeSelf);
        Assert.Equal(3, ActiveScouts().Count);
        // Three scouts within 500 units of the transport, aimed at it with both movement and
        // weapons.
        Assert.All(ActiveScouts(), s => Assert.InRange(Vector3.Distance(s.transform.position, level.TransportShip.transform.position), 0f, 500f));
        Assert.All(ActiveScouts(), s => Assert.Same(level.TransportShip, s.GetComponent<ActionController>().AITarget));
        Assert.All(ActiveScouts(), s => Assert.Same(level.TransportShip, s.GetComponent<EnemyWeaponController>().AITarget));
        KillScouts();
        Assert.Equal(new[] { "SecondaryObjectiveFinsihedBlock" }, p.Flowchart.ExecutedBlocks);
        // Leaving here moves the transport along -x from z = 2000.
        level.TransportShipLeaveArea();
        Frames(50);
        Assert.InRange(Vector3.Angle(level.TransportShip.transform.position - new Vector3(0, 0, 2000), Vector3.left), 0f, 1f);

        // Two scouts at z = 3000; ClearEnemiesObjectivesStatus switches off the wave triggers and
        // waits for every enemy.
        level.SpawnEnemies(2, new Vector3(0, 0, 3000), false, true);
        level.ClearEnemiesObjectivesStatus();
        Assert.False(level.EnemyWaveTriggers[0].activeSelf);
        // One of two dead leaves the third objective unticked; killing the rest ticks it.
        level.CurrentSpawnedEnemies[0].GetComponent<EnemyHealthController>().HullHealth = 0;
        Frames(100);
        Assert.False(objectives.ObjectiveStatus[2].isOn);
        KillScouts();
        Assert.True(objectives.ObjectiveStatus[2].isOn);

        // Success loads Hangar and records episode 2 as the last finished level.
        level.FadeOutLevel();
        EngineLoop.Run(3f);
        Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
        Assert.Equal(2, PlayerStatsManager.PlayerStats.LastFinishedLevel);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J28_Patrol_DeathOrALostTransport_RespawnsTheStatsAndGoesToScene1()
    {
        var level = Patrol();
        EngineLoop.Run(5f);
        // A lost transport fails the level: scene 1 loads and no level is recorded.
        level.TransportShipMissionFail();
        level.FadeOutLevel();
        EngineLoop.Run(3f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, PlayerStatsManager.PlayerStats.LastFinishedLevel);

        // A second level built in the same test; p and objectives now refer to it.
        level = Patrol();
        EngineLoop.Run(5f);
        // Missiles at 3 before death; dying resets them to 10 and leaves Respawned false.
        PlayerStatsManager.PlayerStats.CurrentMissilesInInventory = 3;
        p.Health.HullHealthValue = 0;
        level.FadeOutLevel();
        EngineLoop.Run(3f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(10, PlayerStatsManager.PlayerStats.CurrentMissilesInInventory);
        Assert.False(PlayerStatsManager.PlayerStats.Respawned);
    }

    [Fact]
    public void J28_Patrol_PauseAllEnemies_HoldsScoutsAndSkipsEnemiesWithoutAScoutController()
    {
        var level = Patrol();
        // An Enemy-tagged turret with a disabled health script and no scout controller, which
        // PauseAllEnemies must pass over without throwing.
        var turret = Go("Turret", "Enemy");
        turret.AddComponent<EnemyHealthController>().enabled = false;
        level.SpawnEnemies(1, new Vector3(0, 0, 3000), false, true);
        level.PauseAllEnemies();
        // The scout's movement and weapon controllers are both put into dialogue hold.
        Assert.True(ActiveScouts()[0].GetComponent<EnemyScoutController>().DialogueOn);
        Assert.True(ActiveScouts()[0].GetComponent<EnemyWeaponController>().DialogueOn);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
