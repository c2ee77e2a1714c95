/*
 * Registers a Level5 scene that builds a player rig, an event system, a control mapper, level
 * counters, one cloaking bomb enemy and a pause menu whose panels and buttons are children of it.
 * It then loads scene 5 and steps two frames. The tests drive the menu through the player's Pause
 * input, the restart and return-to-HQ calls, and joystick connect and disconnect events. They read
 * back the time scale, the dialogue flags on the player's movement, weapons and camera, the bomb's
 * pause flag and GameData's next scene index.
 */
using System.Collections.Generic;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseTests : GameTest
{
    PlayerRig.Parts player;
    PauseMenuController pause;
    CloakBombController bomb;

    /// <summary>
    /// xUnit creates a new instance for each test, so the scene and the fields captured by the
    /// registration lambda are rebuilt every time.
    /// </summary>
    public PauseTests()
    {
        Scenes.Register();
        EngineLoop.RegisterScene("Level5", () =>
        {
            player = PlayerRig.Build();
            new GameObject("EventSystem") { tag = "EventSystem" }.AddComponent<EventSystem>();
            new GameObject("ControlMapper") { tag = "ControlMapper" }.AddComponent<ControlMapper>();
            var enemy = new GameObject("Bomb") { tag = "Enemy" };
            enemy.AddComponent<Rigidbody>().useGravity = false;
            enemy.AddComponent<SphereCollider>();
            new GameObject("LevelController") { tag = "LevelController" }.AddComponent<LevelCounters>();
            var health = enemy.AddComponent<EnemyHealthController>();
            health.ShieldHealth = health.HullHealth = 100f;
            bomb = enemy.AddComponent<CloakBombController>();
            pause = new GameObject("PauseMenu").AddComponent<PauseMenuController>();
            Transform canvas = pause.transform;
            // These local helpers parent each new panel or button under the pause menu object.
            GameObject Panel(string name) { var go = new GameObject(name); go.transform.SetParent(canvas); return go; }
            Button Btn(string name) => Panel(name).AddComponent<Button>();
            pause.PauseMenuCanvas = Panel("PauseMenuCanvas");
            pause.SettingsPanel = Panel("SettingsPanel");
            pause.InfoArea = Panel("InfoArea");
            pause.SettingsArea = Panel("SettingsArea");
            pause.QuitCheckArea = Panel("QuitCheckArea");
            pause.ControlsInfoText = Panel("ControlsInfo").AddComponent<Text>();
            pause.PauseFader = Panel("PauseFader").AddComponent<Image>();
            pause.MainOptionsGroup = pause.PauseMenuCanvas.AddComponent<CanvasGroup>();
            pause.ResumeGameButton = Btn("ResumeGame");
            pause.ControlsButton = Btn("Controls");
            pause.SettingsButton = Btn("Settings");
            pause.ObjectivesButton = Btn("Objectives");
            pause.QuitButton = Btn("Quit");
            pause.ReturnToHQButton = Btn("ReturnToHQ");
            pause.SkipTutorialButton = Btn("SkipTutorial");
            pause.CancelQuitButton = Btn("CancelQuit").gameObject;
            pause.FirstSelectedSettingsOption = Btn("MusicToggle").gameObject;
            // The main button list holds four buttons; Objectives, ReturnToHQ and SkipTutorial are
            // not in it.
            pause.PauseMenuMainButtons = new List<Button> { pause.ResumeGameButton, pause.ControlsButton, pause.SettingsButton, pause.QuitButton };
        });
        // The scene is loaded by build index 5, the same index RestartLevel is expected to record.
        SceneManager.LoadScene(5);
        Frames(2);
    }

    [Fact]
    public void J7_PauseFreezesTimeThePlayerAndEnemies_AndPausingAgainUndoesIt()
    {
        // Pause toggles. The first press sets the time scale to 0, shows the canvas, raises the
        // dialogue flags that hold the player still and sets the bomb's pause flag.
        player.Input.Press("Pause");
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.PauseMenuCanvas.activeSelf);
        Assert.True(player.Movement.DialogueOn && player.Weapons.DialogueOn && player.CamFollow.DialogueOn);
        Assert.True(bomb.PauseBomb);

        // A second press undoes every one of those.
        player.Input.Press("Pause");
        Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.PauseMenuCanvas.activeSelf);
        Assert.False(player.Movement.DialogueOn || bomb.PauseBomb);
    }

    [Fact]
    public void J7_RestartReplaysThisLevel_AndReturnToHQGoesToScene3_WithTheStartingInventory()
    {
        GameData.GameManager.Credits = 999;
        // RestartLevel should record this level's index 5 and reset credits from 999 to the
        // inventory's starting amount.
        pause.RestartLevel();
        Assert.Equal(5, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal(player.Inventory.InitialCredits, GameData.GameManager.Credits);

        pause.ReturnToHQ();
        // One frame lets the loading screen become the active scene, with scene 3 stored as its
        // next target.
        Frames(1);
        Assert.Equal(3, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J7_AConnectedJoystickIsAssignedAndPausesTheGame_OtherDevicesAreIgnored()
    {
        // Connecting a joystick should assign it to a player and pause the game at once.
        Joystick pad = ReInput.ConnectJoystick("Pad");
        Frames(1);
        Assert.True(ReInput.controllers.IsJoystickAssigned(pad));
        Assert.True(pause.GamePause);
        Assert.Equal(0f, Time.timeScale);

        pause.ResumeGame();
        Frames(1);
        // With a cutscene marked active, disconnecting the pad still pauses the game but must not
        // raise the player's dialogue flag.
        pause.CutSceneIsActive(true);
        ReInput.DisconnectJoystick(pad.id);
        Frames(1);
        Assert.True(pause.GamePause);
        Assert.False(player.Movement.DialogueOn);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
