using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DisruptedTests : GameTest
{
    PlayerRig.Parts p;
    DisruptedController level;
    HammerShipPatrolPerimeter hammer;
    EnemyHealthController drone;

    // The Disrupted scene: the player's rig, the level's shell, the main hub (box 3000 to the right,
    // its hackable centre and hack beam), the hammer ship patrolling 2000 beyond it with its tractor
    // bubble, one initial drone, and the cutscene camera behind the hub.
    void Level()
    {
        Scenes.Register();
        EngineLoop.RegisterScene("Level14", () =>
        {
            p = PlayerRig.Build();
            SerpentDustTests.Enemies(p);
            SerpentDustTests.Shell(p, level = new GameObject("Disrupted").AddComponent<DisruptedController>());
            level.EnemyGOHolder = new GameObject("Enemies");
            level.HackImg = new Sprite();
            level.CannotHackImg = new Sprite();
            level.MainHubBox = new GameObject("MainHub");
            level.MainHubBox.transform.position = new Vector3(3000, 0, 0);
            level.MainHubCenter = new GameObject("MainHubCenter");
            level.MainHubCenter.transform.position = new Vector3(3000, 50, 0);
            level.MainHubCenter.AddComponent<SphereCollider>().radius = 50f;
            var marker = level.MainHubCenter.AddComponent<OnScreenIndicator>();
            marker.ThisIndicatorImage = new GameObject("HubMarker").AddComponent<Image>();
            marker.enabled = false;
            var hack = level.MainHubCenter.AddComponent<HackableObjectController>();
            hack.HackSlider = level.HackSlider = new GameObject("HackSlider").AddComponent<Slider>();
            hack.CockPitHackSlider = level.CockPitHackSlider = new GameObject("CockPitHackSlider").AddComponent<Slider>();
            hack.HackingAudioSource = level.MainHubCenter.AddComponent<AudioSource>();
            level.HammerShipHackBeam = new GameObject("HackBeam");
            level.HammerShipHackBeam.AddComponent<LineRenderer>();
            level.HammerShipHackBeam.SetActive(false);
            level.HammerShipTractorBubble = new GameObject("TractorBubble");
            var ship = new GameObject("HammerShip");
            ship.transform.position = new Vector3(3000, 0, 2000);
            ship.AddComponent<Rigidbody>().useGravity = false;
            ship.AddComponent<AudioSource>();
            hammer = ship.AddComponent<HammerShipPatrolPerimeter>();
            hammer.PatrolWayPoints.Add(ship.transform);
            hammer.RayCastForwardPos = hammer.RayCastUpPos = hammer.RayCastDownPos = hammer.RayCastLeftPos = hammer.RayCastRightPos = ship.transform;
            level.HammerShip = ship;
            drone = new GameObject("Drone") { tag = "Enemy" }.AddComponent<EnemyHealthController>();
            drone.EnemyType = EnemyHealthController.EnemyClass.Drone;
            drone.DamageParticleEffects = new ParticleSystem[0];
            drone.transform.position = new Vector3(0, 0, 900);
        });
        SceneManager.LoadScene(14);
        Frames(2);
    }

    [Fact]
    public void J36_FourHubsFinishTheHubs_DronesGoneFinishTheDrones_HackPullsTheHammerShipToTheHub()
    {
        Level();
        Assert.Equal("Track14", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.Same(level.CannotHackImg, level.MainHubCenter.GetComponent<OnScreenIndicator>().ThisIndicatorImage.sprite);
        Assert.False(level.MainHubCenter.GetComponent<Collider>().enabled);

        foreach (string hub in new[] { "RightHubHacked", "LeftHubHacked", "UpperHubHacked" }) p.Flowchart.SetBooleanVariable(hub, true);
        level.CheckForAllHubsDestroyed();
        level.InitialDronesEliminated();
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        p.Flowchart.SetBooleanVariable("LowerHubHacked", true);
        level.CheckForAllHubsDestroyed();
        drone.HullHealth = 0f;
        Frames(20);
        level.InitialDronesEliminated();
        Assert.Equal(new[] { "AllHubsDestroyed", "InitialDronesEliminated" }, p.Flowchart.ExecutedBlocks);

        level.CanHackMainHub();
        Assert.Same(level.HackImg, level.MainHubCenter.GetComponent<OnScreenIndicator>().ThisIndicatorImage.sprite);
        Assert.True(level.MainHubCenter.GetComponent<Collider>().enabled && level.MainHubCenter.GetComponent<HackableObjectController>().enabled);

        level.HackHammerShip();
        Assert.True(hammer.HammerShipHacked && level.HammerShipTractorBubble.activeSelf && level.HammerShipHackBeam.activeSelf);
        var beam = level.HammerShipHackBeam.GetComponent<LineRenderer>();
        Assert.Equal(level.MainHubCenter.transform.position, beam.GetPosition(0));
        EngineLoop.Run(1f);
        Assert.InRange(Vector3.Distance(hammer.transform.position, level.MainHubBox.transform.position), 1695f, 1705f);
        Assert.InRange(Vector3.Distance(hammer.transform.position, beam.GetPosition(1)), 0f, 6f);
        EngineLoop.Run(10f);
        Assert.False(level.PullHammerShip);
        Assert.InRange(Vector3.Distance(hammer.transform.position, level.MainHubBox.transform.position), 490f, 500f);
        Assert.InRange(Vector3.Angle(hammer.transform.forward, hammer.transform.position - level.MainHubBox.transform.position), 0f, 0.5f);

        hammer.WarpOff();
        Vector3 from = hammer.transform.position;
        EngineLoop.Run(1f);
        Assert.InRange(Vector3.Distance(from, hammer.transform.position), 49f, 51f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J36_CutSceneCamera_SitsBehindTheHubLookingAtTheTarget_ThenHandsOver()
    {
        CutSceneCameraPlayerPOV cam = null;
        GameObject next = null, hub = null, target = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            hub = new GameObject("MainHub");
            hub.transform.position = new Vector3(1000, 0, 0);
            target = new GameObject("HammerShip");
            target.transform.position = new Vector3(1000, 0, 2000);
            next = new GameObject("NextCamera");
            next.SetActive(false);
            cam = new GameObject("CutSceneCamera").AddComponent<CutSceneCameraPlayerPOV>();
            cam.MainHub = hub;
            cam.TargetToFollow = target;
            cam.RotationSpeed = 2f;
            cam.ActivateAnotherCamera = true;
            cam.NextCamera = next;
            cam.NextCameraActivateTime = 1f;
        });
        Frames(1);
        Assert.Equal(new Vector3(1000, 10, -750), cam.transform.position);
        Assert.InRange(Vector3.Angle(cam.transform.forward, target.transform.position - cam.transform.position), 0f, 0.5f);
        EngineLoop.Run(1f);
        Assert.True(next.activeSelf);
        Assert.False(cam.gameObject.activeSelf);
    }
}
