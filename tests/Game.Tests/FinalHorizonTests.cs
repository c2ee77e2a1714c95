using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SacrificeTests;

public class FinalHorizonTests : GameTest
{
    PlayerRig.Parts p;
    FinalHorizonController level;
    readonly List<PlanetKillerPhaseOne> phaseOne = new List<PlanetKillerPhaseOne>();
    readonly List<BossGunTowerController> towers = new List<BossGunTowerController>();
    PlanetKillerEngineMonitor engine;
    GameObject engineTurret;

    static T WithIndicators<T>(GameObject go) where T : Component
    {
        var c = go.AddComponent<T>();
        go.AddComponent<OnScreenIndicator>();
        go.AddComponent<AddOffScreenIndicator>();
        go.AddComponent<TargetLeadIndicator>();
        return c;
    }

    void Level()
    {
        LoadLevel(7, () =>
        {
            p = FuriesWingsTests.LevelBase();
            level = GameObject.FindWithTag("LevelController").AddComponent<FinalHorizonController>();
            level.PlayerWarpInStartPos = Go("WarpIn").transform;
            level.CanvasFader = Ui<Image>();
            level.HackSlider = Ui<Slider>();
            level.CockPitHackSlider = Ui<Slider>();
            level.LeftSideLevelTitleText = Ui<Text>();
            level.RightSideLevelTitleText = Ui<Text>();
            level.MainLevelWarpEffect = Ui<ParticleSystem>("Warp");
            level.InwardEffect = Ui<ParticleSystem>("In");
            level.OutwardEffect = Ui<ParticleSystem>("Out");
            level.HorizonEffect = Ui<ParticleSystem>("Horizon");
            level.EnemyGOHolder = Go("Enemies");

            phaseOne.Clear();
            for (int i = 0; i < 2; i++)
            {
                var ship = Go("PhaseOne" + i);
                ship.AddComponent<Rigidbody>().useGravity = false;
                ship.AddComponent<MeshCollider>().enabled = false;
                var one = WithIndicators<PlanetKillerPhaseOne>(ship);
                one.PhaseTwoStartBlockName = "PhaseTwo";
                one.FightingPos = Go("Fight" + i).transform;
                one.UnDockPos = Go("UnDock" + i).transform;
                one.Laser = Go("Laser", ship.transform).AddComponent<LineRenderer>();
                one.LaserHit = Go("LaserHit");
                phaseOne.Add(one);
            }
            towers.Clear();
            for (int i = 0; i < 4; i++)
            {
                var tower = WithIndicators<BossGunTowerController>(Go("Tower" + i));
                tower.GunTowerDistroyedBlockNames = new[] { "TowerOne", "TowerTwo", "TowerThree", "LastTower" };
                towers.Add(tower);
            }

            var eng = Go("Engine");
            eng.AddComponent<SphereCollider>().radius = 50f;
            var health = eng.AddComponent<EnemyHealthController>();
            health.EnemyType = EnemyHealthController.EnemyClass.Structure;
            health.DamageParticleEffects = new ParticleSystem[0];
            health.MaxHullHealth = 100000;
            engine = eng.AddComponent<PlanetKillerEngineMonitor>();
            engine.NoShieldsBlock = "EngineShieldsDown";
            engine.EngineHitByLaserBlock = "EngineHit";
            engineTurret = Go("EngineTurret");
            engine.EngineTurrets.Add(engineTurret);
        });
        Frames(2);
    }

    [Fact]
    public void J42_PhasesAdvanceAsShipsAndTowersGoDown_LaserHitsTheEngine_AndSuccessLoadsScene9()
    {
        Level();
        Assert.Equal("Track7", AudioManager.AudioControl.BGMusicAudioSource.clip.name);

        phaseOne[0].gameObject.SetActive(false);
        Assert.DoesNotContain("PhaseTwo", p.Flowchart.ExecutedBlocks);
        phaseOne[1].gameObject.SetActive(false);
        Assert.Single(p.Flowchart.ExecutedBlocks, "PhaseTwo");

        foreach (var t in towers) t.gameObject.SetActive(false);
        Assert.Equal(new[] { "TowerOne", "TowerTwo", "TowerThree", "LastTower" }, p.Flowchart.ExecutedBlocks.Where(b => b.Contains("Tower")));

        var health = engine.GetComponent<EnemyHealthController>();
        Assert.Equal(100000, health.HullHealth);
        var laser = Go("PlanetKillerLaser", null, "LaserHit");
        laser.AddComponent<Rigidbody>().isKinematic = true;
        laser.AddComponent<SphereCollider>().isTrigger = true;
        Frames(2);
        Assert.Equal(65000, health.HullHealth);
        Assert.Single(p.Flowchart.ExecutedBlocks, "EngineHit");
        Assert.DoesNotContain("EngineShieldsDown", p.Flowchart.ExecutedBlocks);
        engineTurret.SetActive(false);
        Frames(3);
        Assert.Single(p.Flowchart.ExecutedBlocks, "EngineShieldsDown");
        Assert.Empty(EngineLoop.Exceptions);

        FadeOutUntilLoaded(level.FadeOutLevel);
        Assert.Equal(9, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(7, GameData.GameManager.LastLevelFinished);
    }

    [Fact]
    public void J42_PhaseThree_LastTowerDown_StopsTheTowerGameCleanly()
    {
        Level();
        PlanetKillerPhaseThree three = null;
        EngineLoop.Build(() =>
        {
            Go("WP", null, "EnemyWayPoints").transform.position = new Vector3(0, 0, 5000);
            var pk = Go("PlanetKiller");
            pk.AddComponent<Rigidbody>().useGravity = false;
            var health = pk.AddComponent<EnemyHealthController>();
            health.EnemyType = EnemyHealthController.EnemyClass.CapitalShip;
            health.DamageParticleEffects = new ParticleSystem[0];
            three = WithIndicators<PlanetKillerPhaseThree>(pk);
            pk.GetComponent<OnScreenIndicator>().ShieldHealthSlider = Ui<UnityEngine.UI.Slider>();
            pk.GetComponent<OnScreenIndicator>().HullHealthSlider = Ui<UnityEngine.UI.Slider>();
            three.Body = Go("Body", pk.transform);
            three.LaserPinPoint = Go("Pin", three.Body.transform).transform;
            three.LaserPinPoint.gameObject.AddComponent<LineRenderer>();
            three.LaserPinPoint.gameObject.AddComponent<AudioSource>();
            three.PointLasers = new LineRenderer[0];
            three.LaserHit = Go("PKLaserHit");
            three.GunTowers.Add(towers[0].gameObject);
            three.BossDefeatedBlockName = "BossDefeated";
        });
        Frames(2);
        three.StartPhaseThree();
        Frames(10);
        towers[0].gameObject.SetActive(false);
        Frames(320);
        Assert.Empty(three.GunTowers);
        // The indicators switched on here need the HUD's indicator pools, which this scene leaves out.
        Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace.Contains("PlanetKillerPhaseThree"));
    }
}
