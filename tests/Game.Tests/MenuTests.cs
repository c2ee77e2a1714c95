/*
 * Drives the intro, main menu and loading screen scenes through the engine loop and checks what
 * each step leaves behind: settings read from PlayerPrefs, the active scene,
 * GameData.GameManager's save fields, panel positions and which options accept input. Each test
 * either starts the engine loop from the intro or loads the main menu directly. It then advances
 * time with EngineLoop.Run or Frames and asserts on scene objects found by type. Menu buttons are
 * pressed through Click, which sends a pointer click the way a mouse would.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>The first scenes as the host builds and wires them (host/Scenes.cs).</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// xUnit builds a fresh instance for each test method, so scene registration runs ahead of
    /// every test.
    /// </summary>
    public MenuTests() { Scenes.Register(); }

    static void OpenMainMenu()
    {
        SceneManager.LoadScene(Scenes.MainMenu);
        // Two frames let the menu's own start-up run (default settings, the selected button)
        // before a test clicks anything.
        Frames(2);
    }

    static void Click(string name)
    {
        // Only interactable buttons with this object name are considered, so a same-named button
        // on a panel that is switched off is passed over; First throws when nothing matches, which
        // fails the test.
        Button button = Object.FindObjectsOfType<Button>().First(b => b.name == name && b.IsInteractable());
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    [Fact]
    public void J1_IntroAppliesSavedSettings_ThenOpensTheMainMenu()
    {
        // Saved values set before start-up: vsync off and music at 0.3, which the intro must copy
        // into QualitySettings and its video's audio source.
        PlayerPrefs.SetInt("VSyncEnabled", 0);
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        EngineLoop.Start();
        var intro = Object.FindObjectOfType<OpeningCutSceneController>();

        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(0.3f, intro.VidAudioSource.volume, 3);
        // The listener stays at full volume; the saved music volume reaches only the video's own
        // source.
        Assert.Equal(1f, AudioListener.volume);
        // At 11 seconds the intro is still the active scene, with its fade panel fully clear.
        EngineLoop.Run(11f);
        Assert.Equal(Scenes.OpeningCutScene, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(Color.clear, intro.Panel.color);

        // 1.5 more seconds, 12.5 in all, brings the main menu up.
        EngineLoop.Run(1.5f);
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J1_AbsentSettingsGetDefaults()
    {
        EngineLoop.Start();
        // With nothing stored, the video volume falls back to 0.5.
        Assert.Equal(0.5f, Object.FindObjectOfType<OpeningCutSceneController>().VidAudioSource.volume);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void J2_NewGameResetsTheSave_AndGoesThroughTheLoadingScreenToScene2()
    {
        OpenMainMenu();
        // The menu has stored these defaults by the time it is open.
        Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MasterVolumeValue"));
        Assert.Equal(2, PlayerPrefs.GetInt("QualityLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("ResolutionNum"));
        // Credits saved at a non-default value first, so the reset to 1000 on New Game can be
        // seen.
        GameData.GameManager.Credits = 5;
        GameData.GameManager.SaveLoadOutData();

        Click("StartButton");
        // The reset happens within the click itself, before any frame passes.
        Assert.Equal(1000, GameData.GameManager.Credits);
        EngineLoop.Run(2f);

        Assert.Equal(2, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J2_ContinueGoesThroughTheLoadingScreenToScene3()
    {
        OpenMainMenu();
        // Continue is selected as the menu opens, so keyboard or pad input starts on it.
        Assert.Equal("ContinueButton", EventSystem.current.currentSelectedGameObject.name);

        Click("ContinueButton");
        EngineLoop.Run(2f);
        Assert.Equal(3, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J2_SettingsAndControlsPanelsOpenAndGoBack()
    {
        OpenMainMenu();
        var menu = Object.FindObjectOfType<MainMenuController>();

        Click("SettingsButton");
        // Opening a panel moves it onto the on-screen pivot and hands input from the primary
        // options to the panel's options.
        Assert.Equal(menu.MoveOnScreenPivot.position, menu.SettingsScreen.position);
        Assert.True(menu.SettingsOptions.interactable);
        Assert.False(menu.PrimaryOptions.interactable);

        // Cancel on player 0 closes settings, moving it back off screen and returning the
        // selection to the Settings button.
        Rewired.ReInput.players.GetPlayer(0).Press("UICancel");
        Frames(1);
        Assert.Equal(menu.MoveOffScreenPivot.position, menu.SettingsScreen.position);
        Assert.True(menu.PrimaryOptions.interactable);
        Assert.Equal("SettingsButton", EventSystem.current.currentSelectedGameObject.name);

        Click("ControlsButton");
        // Controls opens the control-mapper window; its Back button closes it and leaves the
        // controls panel off screen.
        Assert.True(Object.FindObjectOfType<Rewired.UI.ControlMapper.ControlMapper>().isOpen);
        Click("BackButton");
        Assert.Equal(menu.MoveOffScreenPivot.position, menu.ControlsScreen.position);
    }

    [Fact]
    public void J2_QuitFadesOut_ThenQuitsAndSaves()
    {
        OpenMainMenu();
        GameData.GameManager.Credits = 77;
        Click("QuitButton");
        Frames(1);
        // One frame after the click no quit has been requested, because the menu fades out first.
        Assert.False(EngineLoop.QuitRequested);

        EngineLoop.Run(2f);
        Assert.True(EngineLoop.QuitRequested);
        // Credits are cleared and reloaded from the save, so 77 comes back only if quitting saved
        // the loadout.
        GameData.GameManager.Credits = 0;
        GameData.GameManager.LoadLoadOutData();
        Assert.Equal(77, GameData.GameManager.Credits);
    }

    [Fact]
    public void J2_AStoredResolutionPastTheListIsReplacedByTheCurrentOne()
    {
        // Index 9 lies past the resolution list; after start-up the stored index has been replaced
        // by 1.
        PlayerPrefs.SetInt("ResolutionNum", 9);
        EngineLoop.Start();
        EngineLoop.Run(12.5f);
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("ResolutionNum"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J3_LoadingScreenHoldsTheTargetScene_UntilTheBarIsFullAndFaded()
    {
        OpenMainMenu();
        GameData.GameManager.NextSceneForLoadingScene = 3;
        SceneManager.LoadScene("LoadingScreenScene");
        Frames(2);
        var loading = Object.FindObjectOfType<LoadingScene>();

        EngineLoop.Run(3f);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        // After 3 seconds the bar sits between 4 and 6, and its label shows the value times ten
        // with a percent sign, e.g. 5 shows as 50%.
        Assert.InRange(loading.LoadingBar.value, 4f, 6f);
        Assert.Equal(loading.LoadingBar.value * 10 + "%", loading.LoadingBarValueText.text);

        // Seven seconds in all fills the bar, and the screen then waits for input.
        EngineLoop.Run(4f);
        Assert.Equal("READY...", loading.StatusText.text);
        Assert.Equal("100%", loading.LoadingBarValueText.text);

        // A mouse press starts the exit; after 5 more seconds the target scene, build index 3, is
        // active.
        Input.PressMouseButton(0);
        Frames(2);
        Assert.Equal("ENTERING SYSTEM", loading.StatusText.text);
        EngineLoop.Run(5f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
