/*
 * Tests the background-music manager that the main menu scene creates, reached through the static
 * AudioManager.AudioControl once the menu scene has loaded and Frames(2) has run. Each test starts
 * tracks with LoadedNewLevel or FadeInNewMusic and stops them with LevelFinishing. It runs the
 * engine loop for set spans of seconds and then checks the music source's clip, volume, loop flag
 * and play state, and which invokes are still pending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The music prefab as the main menu instantiates it (host/Scenes.cs), on a start after the first: music enabled.</summary>
public class AudioTests : GameTest
{
    readonly AudioManager audio;

    public AudioTests()
    {
        Scenes.Register();
        // The preference is written before the menu scene loads, so the manager starts with music
        // enabled.
        PlayerPrefs.SetInt("MusicEnabled", 1);
        SceneManager.LoadScene(Scenes.MainMenu);
        Frames(2);
        audio = AudioManager.AudioControl;
    }

    [Fact]
    public void J6_ANewLevelFadesItsTrackIn_AndLevelFinishingFadesItOutAndStops()
    {
        audio.LoadedNewLevel(4);
        EngineLoop.Run(3f);
        Assert.Same(audio.BGMusic[4], audio.BGMusicAudioSource.clip);
        Assert.True(audio.BGMusicAudioSource.isPlaying);
        Assert.Equal(1f, audio.BGMusicAudioSource.volume);
        Assert.True(audio.BGMusicAudioSource.loop);
        // Running for one full clip length checks that looping keeps the track playing past its
        // end.
        EngineLoop.Run(audio.BGMusic[4].length);
        Assert.True(audio.BGMusicAudioSource.isPlaying);

        audio.LevelFinishing();
        EngineLoop.Run(2f);
        Assert.Equal(0f, audio.BGMusicAudioSource.volume);
        Assert.False(audio.BGMusicAudioSource.isPlaying);
        Assert.Empty(EngineLoop.Exceptions);

        // A fade-out that starts only 0.3 s into a fade-in must still leave the source stopped.
        audio.LoadedNewLevel(6);
        EngineLoop.Run(0.3f);
        audio.LevelFinishing();
        EngineLoop.Run(2f);
        Assert.False(audio.BGMusicAudioSource.isPlaying);
    }

    [Fact]
    public void J6_FadesEndAtTheSavedMusicVolume()
    {
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        audio.LoadedNewLevel(4);
        EngineLoop.Run(3f);
        Assert.Equal(0.3f, audio.BGMusicAudioSource.volume);
        // No StartBGMusic invoke may remain pending once the fade has reached the saved volume of
        // 0.3.
        Assert.False(audio.IsInvoking("StartBGMusic"));

        audio.FadeInNewMusic(5);
        EngineLoop.Run(60f);
        Assert.Same(audio.BGMusic[5], audio.BGMusicAudioSource.clip);
        Assert.Equal(0.3f, audio.BGMusicAudioSource.volume);
        Assert.False(audio.IsInvoking("FadeInNewBGMusic"));
    }

    [Fact]
    public void J6_PlayClipPlaysOnTheCamera_AndASecondManagerIsDestroyed()
    {
        audio.PlayClip(audio.UIClips[0]);
        Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);

        Object.Instantiate(audio.gameObject);
        Frames(1);
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
    }

    [Fact]
    public void J6_EachFadeFinishes_SoTheNextFadeWorks()
    {
        audio.LoadedNewLevel(4);
        EngineLoop.Run(3f);
        audio.LoadedNewLevel(5);
        EngineLoop.Run(1f);
        audio.LevelFinishing();
        EngineLoop.Run(3f);
        Assert.False(audio.BGMusicAudioSource.isPlaying);

        // LevelFinishing is called on a source that is already stopped. The fade-in after it must
        // still climb above 0.9, and the fade-out and fade-in after that must play again, so no
        // fade may be left half done.
        audio.LevelFinishing();
        EngineLoop.Run(1f);
        audio.FadeInNewMusic(0);
        EngineLoop.Run(40f);
        Assert.True(audio.BGMusicAudioSource.volume > 0.9f);

        audio.LevelFinishing();
        EngineLoop.Run(3f);
        audio.FadeInNewMusic(0);
        EngineLoop.Run(5f);
        Assert.True(audio.BGMusicAudioSource.isPlaying);
    }
}
