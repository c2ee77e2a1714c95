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

    void Level()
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
            level.MainWeaponPhase2.SetActive(false);
            level.MainWeaponPhase1Effects = new System.Collections.Generic.List<ParticleSystem>();
            level.MainWeaponPhase2Effects = new System.Collections.Generic.List<ParticleSystem>();
            level.TerraDeathBlockName = "CarrierFired";
            level.BossCarrier = Go("Carrier");
            level.HitFlashImage = Ui<Image>("HitFlash");
            level.HitFlashImage.color = Color.clear;
            terra = Go("Terra", null, "Terra");
            terra.transform.position = new Vector3(0, 0, 10000);
            level.TerraPlanet = terra;
            level.TerraMeshRenderer = terra.AddComponent<MeshRenderer>();
            level.TerraAtmosphereMeshRenderer = Go("Atmosphere", terra.transform).AddComponent<MeshRenderer>();
            level.TerraGlow = terra.AddComponent<Light>();
            level.TerraDeathMaterial = new Material { name = "Dead" };
            level.TeranDeathAtmosphere = new Material { name = "DeadAir" };

            weapon = Go("CarrierWeapon", level.BossCarrier.transform).AddComponent<MainCarrierWeaponController>();
            weapon.As = weapon.gameObject.AddComponent<AudioSource>();
            weapon.Terra = terra;
            weapon.MoveSpeed = 500f;
            weapon.TerraDeathBlockName = "TerraDeath";
            level.MainCarrierWeapon = weapon;
        });
        Frames(2);
    }

    [Fact]
    public void J43_CarrierCountdownReachesZero_WeaponFiresOnce_HitsTerra_AndSuccessLoadsScene21()
    {
        Level();
        Assert.Equal("Track12", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        level.TimeToFire = 62f;
        level.WeaponChargeState(true);
        Frames(1);
        Assert.Equal("TIME TO CARRIER FIRE 01:02", level.WeaponFireTimer.text);
        Assert.Equal(Color.red, level.WeaponFireTimer.color);

        Frames(3110);
        Assert.True(weapon.Shoot);
        Assert.False(level.MainWeaponPhase1.activeSelf);
        Assert.True(level.MainWeaponPhase2.activeSelf);
        Assert.Null(weapon.transform.parent);
        Assert.Equal(Color.clear, level.WeaponFireTimer.color);

        // Leaving the boundary after firing schedules nothing more.
        weapon.SendMessage("OnTriggerExit", GameObject.FindWithTag("LevelBoundary").AddComponent<BoxCollider>());
        Frames(100);
        Assert.Single(p.Flowchart.ExecutedBlocks, "CarrierFired");
        Assert.DoesNotContain("TerraDeath", p.Flowchart.ExecutedBlocks);

        Frames(50);
        Assert.False(weapon.gameObject.activeSelf);
        Frames(100);
        Assert.Same(level.TerraDeathMaterial, level.TerraMeshRenderer.material);
        Assert.Equal(Color.magenta, level.TerraGlow.color);
        Assert.Empty(EngineLoop.Exceptions);

        FadeOutUntilLoaded(level.FadeOutLevel);
        Assert.Equal(21, GameData.GameManager.NextSceneForLoadingScene);
    }

    [Fact]
    public void J43_ScriptedSpawn_PutsEnemiesAtTheSpawnPoint_WithTheDeathBlockGiven()
    {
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
}
