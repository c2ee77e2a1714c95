/*
 * Covers the story scenes. The outro explodes a station, lets one cancel press skip the cutscene,
 * and fades to the hangar or to credits. The credits scene silences the music and returns to scene
 * 0. In the council scene, an arrival camera warps in, hands the audio listener back to the
 * player's camera, and a carrier leaves. Outro loads scene 19 through SacrificeTests.LoadLevel and
 * runs one frame so the controller has started.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SacrificeTests;

public class StoryTests : GameTest
{
    PlayerRig.Parts p;
    ACTIOutroController outro;
    FracturedObject wreck;

    void Outro(bool loadCredits)
    {
        LoadLevel(19, () =>
        {
            p = PlayerRig.Build();
            outro = Go("Outro").AddComponent<ACTIOutroController>();
            outro.ThisLevelFlowChart = p.Flowchart;
            outro.CanvasFader = Ui<Image>();
            outro.CanvasFader.color = Color.black;
            outro.LevelAudioTrackNum = 9;
            outro.LoadCredits = loadCredits;
            wreck = Go("Station").AddComponent<FracturedObject>();
            outro.ObjectToExplode = wreck;
        });
        Frames(1);
    }

    [Fact]
    public void J45_Outro_ExplodesAfter1s_SkipsOnCancel_AndFadesOutToTheHangar()
    {
        Outro(false);
        Assert.Equal("Track9", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Frames(45);
        // Checking at 45 frames and again ten frames later brackets the explosion time instead of
        // pinning it to a single frame.
        Assert.False(wreck.Exploded);
        Frames(10);
        Assert.True(wreck.Exploded);
        Assert.Equal(1500000f, wreck.ExplosionForce);

        p.Input.Press("UICancel");
        Frames(1);
        Assert.Equal(1, p.Flowchart.StopAllBlocksCount);
        Assert.Equal(new[] { "SkipCutScene" }, p.Flowchart.ExecutedBlocks);

        outro.FadeOutScene();
        // Once the fade has begun, a second cancel press must not run another block, so the
        // executed list stays at one.
        p.Input.Press("UICancel");
        Frames(1);
        Assert.Single(p.Flowchart.ExecutedBlocks);
        FadeOutUntilLoaded(() => { });
        Assert.Equal(3, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J45_OutroWithCredits_LoadsTheCreditsScene_WhichFadesTheMusicAndReturns()
    {
        Outro(true);
        Frames(300);
        outro.FadeOutScene();
        Frames(200);
        // With LoadCredits set, the fade leads to build index 23 instead of the hangar.
        Assert.Equal(23, SceneManager.GetActiveScene().buildIndex);

        CreditsController credits = null;
        EngineLoop.Build(() =>
        {
            credits = Go("Credits").AddComponent<CreditsController>();
            // ReturnToBeginning loads this index, as the final check on build index 0 shows.
            credits.SceneIndexToLoadNext = 0;
        });
        Frames(150);
        Assert.Equal(0f, AudioManager.AudioControl.BGMusicAudioSource.volume);
        Assert.False(AudioManager.AudioControl.BGMusicAudioSource.isPlaying);
        credits.ReturnToBeginning();
        Frames(1);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void J45_CouncilPlaysTrack2_ArrivalCameraWarpsInAndHandsBackTheListener_CarrierLeaves()
    {
        ArrivalCutSceneCamera arrival = null;
        SepratistCarrierController carrier = null;
        GameObject warp = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            // The player's camera gets its own listener so the test can see the arrival camera
            // turn it off and later back on.
            p.Camera.gameObject.AddComponent<AudioListener>();
            Go("Council").AddComponent<CouncilLevelController>();
            arrival = Go("ArrivalCamera").AddComponent<ArrivalCutSceneCamera>();
            arrival.Target = Go("Fleet");
            arrival.Target.transform.position = new Vector3(500, 0, 0);
            warp = Go("Warp");
            warp.SetActive(false);
            warp.AddComponent<AudioSource>();
            arrival.WarpEffect = warp;
            // A two-second mono clip: 88200 samples at 44100 Hz.
            arrival.WarpInSFX = AudioClip.Create("WarpIn", 88200, 1, 44100, false);
            arrival.WarpSFXWarpInPlayTime = 1f;
            arrival.WarpEffectOnTime = 2f;
            arrival.CameraStartMoveTime = 4f;
            arrival.CameraRatotionSpeed = 2f;
            carrier = Go("Carrier").AddComponent<SepratistCarrierController>();
            carrier.Destination = arrival.Target.transform;
        });
        Frames(2);
        Assert.Equal("Track2", AudioManager.AudioControl.BGMusicAudioSource.clip.name);
        Assert.False(p.Camera.GetComponent<AudioListener>().enabled);

        // The warp object and its sound are checked off before, and on after, the configured
        // WarpEffectOnTime, by which point the camera faces the fleet at x 500 to within 5
        // degrees.
        Frames(50);
        Assert.False(warp.GetComponent<AudioSource>().isPlaying);
        Assert.False(warp.activeSelf);
        Frames(51);
        Assert.True(warp.activeSelf);
        Assert.True(warp.GetComponent<AudioSource>().isPlaying);
        Assert.True(Vector3.Angle(arrival.transform.forward, Vector3.right) < 5f);
        Frames(100);
        Assert.False(arrival.gameObject.activeSelf);
        Assert.True(p.Camera.GetComponent<AudioListener>().enabled);

        // The carrier starts at the origin and, after ExitCarrier, moves in +x toward its
        // Destination at the fleet.
        Assert.Equal(Vector3.zero, carrier.transform.position);
        carrier.ExitCarrier();
        Frames(50);
        Assert.True(carrier.transform.position.x > 0f);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
