/*
 * Builds the scene list and, in code, the objects of three scenes. Register declares 26 scene
 * names in build order, so each name's index matches the constants, and gives builder methods to
 * three of them; the other names have no builder. Each builder makes a tagged camera with audio
 * sources and a controller component, then fills the controller's public fields with the objects,
 * clips and buttons it reads.
 */
using System;
using System.Collections.Generic;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The player's part: the build list with the scene numbers the game's code loads, and the content
/// of the first scenes, built from the game's own classes and wired as their scenes wire them.
/// The other scenes' files are not in this repository.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// LoadingScreen must equal the number of names added before LoadingScreenScene in Register:
    /// four named scenes plus Level4 to Level23 make 24, so it does.
    /// </summary>
    public const int OpeningCutScene = 0, MainMenu = 1, LoadingScreen = 24;

    public static void Register()
    {
        var names = new List<string> { "OpeningCutScene", "MainMenu", "Tutorial", "Hangar" };
        // The loop bound is LoadingScreen, so the level names fill indices 4 to 23 and the loading
        // scene lands exactly on index 24.
        for (int i = 4; i < LoadingScreen; i++) names.Add("Level" + i);
        names.Add("LoadingScreenScene");
        names.Add("TRIBase");
        EngineLoop.DeclareScenes(names.ToArray());
        EngineLoop.RegisterScene("OpeningCutScene", BuildOpeningCutScene);
        EngineLoop.RegisterScene("MainMenu", BuildMainMenu);
        EngineLoop.RegisterScene("LoadingScreenScene", BuildLoadingScreen);
    }

    /// <summary>
    /// Every object gets a RectTransform, so code that reads one finds it even on non-UI objects;
    /// SetParent with false keeps the local position, rotation and scale instead of the world ones.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// Stereo at 44100 samples a second, not streamed: 0.2 seconds gives 8820 samples per channel,
    /// and 180 seconds gives 7938000; the cast drops any fraction.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false); }

    static Camera MainCamera()
    {
        // The MainCamera tag is what Camera.main looks for.
        var cam = Go("Main Camera", null, "MainCamera").AddComponent<Camera>();
        cam.gameObject.AddComponent<AudioSource>();
        Go("EnemyAudio", cam.transform).AddComponent<AudioSource>();
        return cam;
    }

    static void BuildOpeningCutScene()
    {
        MainCamera();
        var ctrl = Go("OpeningCutScene").AddComponent<OpeningCutSceneController>();
        // Build index 1, the main menu scene in Register's list.
        ctrl.MainMenuSceneIndex = MainMenu;
        ctrl.VidPlayer = ctrl.gameObject.AddComponent<VideoPlayer>();
        ctrl.VidPlayer.clip = new VideoClip { name = "Intro", length = 12.0 };
        ctrl.VidAudioSource = ctrl.gameObject.AddComponent<AudioSource>();
        ctrl.Panel = Go("Panel", ctrl.transform).AddComponent<Image>();
    }

    /// <summary>The music prefab the menus and loading screen instantiate when none is alive.</summary>
    static GameObject AudioManagerPrefab()
    {
        var go = new GameObject("AudioManagerGO") { tag = "AudioManager" };
        var audio = go.AddComponent<AudioManager>();
        audio.BGMusicAudioSource = new GameObject("BGMusic").AddComponent<AudioSource>();
        audio.CombatMusicAudioSource = new GameObject("CombatMusic").AddComponent<AudioSource>();
        // Parenting both music sources under the manager means they move and are destroyed along
        // with it.
        audio.BGMusicAudioSource.transform.SetParent(go.transform);
        audio.CombatMusicAudioSource.transform.SetParent(go.transform);
        audio.BackGroundMusicMixer = new AudioMixer { name = "BackGroundMusic" };
        audio.OutOfCombat = new AudioMixerSnapshot(audio.BackGroundMusicMixer) { name = "OutOfCombat" };
        audio.InCombat = new AudioMixerSnapshot(audio.BackGroundMusicMixer) { name = "InCombat" };
        // Eighteen three-minute background tracks and no combat tracks, so BGMusic indices run
        // from 0 to 17 and CombatMusic has none.
        audio.BGMusic = new AudioClip[18];
        for (int i = 0; i < audio.BGMusic.Length; i++) audio.BGMusic[i] = Clip("Track" + i, 180f);
        audio.CombatMusic = new AudioClip[0];
        audio.UIClips = new[] { Clip("Click", 0.2f), Clip("Back", 0.2f), Clip("Error", 0.3f) };
        return EngineLoop.MarkAsPrefab(go);
    }

    static Button AddButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        // The button's object name doubles as its label text, and it is the name the host's click
        // command matches.
        var button = Go(name, parent).AddComponent<Button>();
        Go("Text", button.transform).AddComponent<Text>().text = name;
        button.onClick.AddListener(onClick);
        return button;
    }

    static void BuildMainMenu()
    {
        var camera = MainCamera();
        var planet = new GameObject("Planet").AddComponent<MeshRenderer>();
        var orbit = camera.gameObject.AddComponent<MainMenuCameraController>();
        orbit.TargetToOrbit = planet.transform;

        var gameData = new GameObject("GameData").AddComponent<GameData>();
        // The ControlMapper sits on the GameData object and carries the ControlMapper tag.
        gameData.gameObject.AddComponent<ControlMapper>().gameObject.tag = "ControlMapper";

        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = Go("MainCanvas").AddComponent<Canvas>();
        var mm = canvas.gameObject.AddComponent<MainMenuController>();
        mm.es = events;
        mm.MainCanvas = canvas;
        mm.Planet = planet;
        mm.PlanetTypes = new List<Material> { new Material { name = "Rock" } };
        mm.PlanetRings = new GameObject("PlanetRings");
        mm.AudioManagerGOPrefab = AudioManagerPrefab();
        mm.MainMenuCanvasGroup = canvas.gameObject.AddComponent<CanvasGroup>();
        mm.Fader = Go("Fader", canvas.transform).AddComponent<Image>();
        mm.PrimaryUIImages = new Image[0];
        mm.MainMenuBackgroundPlayer = camera.gameObject.AddComponent<VideoPlayer>();
        mm.LevelVidClips = new[] { new VideoClip { name = "Background", length = 30.0 } };

        mm.PrimaryOptions = Go("PrimaryOptions", canvas.transform).AddComponent<CanvasGroup>();
        Transform primary = mm.PrimaryOptions.transform;
        // Click names for the host are StartButton, ContinueButton, SettingsButton, ControlsButton
        // and QuitButton; each one calls the MainMenuController method of the same meaning.
        mm.NewGameButton = AddButton("StartButton", primary, mm.StartButton).gameObject;
        mm.ContinueButtonButton = AddButton("ContinueButton", primary, mm.ContinueButton);
        mm.SettingsButtonButton = AddButton("SettingsButton", primary, mm.SettingsButton);
        mm.ControlsButtonButton = AddButton("ControlsButton", primary, mm.ControlsButton);
        AddButton("QuitButton", primary, mm.QuitButton);

        mm.MoveOffScreenPivot = Go("MoveOffScreenPivot", canvas.transform).GetComponent<RectTransform>();
        // This is 4000 units to the right on x, beyond a usual screen width, so anything moved to
        // this pivot sits off screen.
        mm.MoveOffScreenPivot.position = new Vector3(4000f, 0f, 0f);
        mm.MoveOnScreenPivot = Go("MoveOnScreenPivot", canvas.transform).GetComponent<RectTransform>();
        mm.SettingsScreen = Go("SettingsScreen", canvas.transform).GetComponent<RectTransform>();
        mm.SettingsOptions = mm.SettingsScreen.gameObject.AddComponent<CanvasGroup>();
        // The settings and controls screens both use the name BackButton. A host "click
        // BackButton" therefore presses the first interactable one found, so which screen it acts
        // on depends on which button is interactable.
        mm.SettingsBackButton = AddButton("BackButton", mm.SettingsScreen, mm.BackButton);
        mm.ControlsScreen = Go("ControlsScreen", canvas.transform).GetComponent<RectTransform>();
        mm.ControlsOptions = mm.ControlsScreen.gameObject.AddComponent<CanvasGroup>();
        mm.ControlsBackButton = AddButton("BackButton", mm.ControlsScreen, mm.BackButton);
    }

    static void BuildLoadingScreen()
    {
        MainCamera();
        var canvas = Go("LoadingCanvas").AddComponent<Canvas>();
        var loading = canvas.gameObject.AddComponent<LoadingScene>();
        loading.AudioManagerGOPrefab = AudioManagerPrefab();
        // The loading screen gets exactly one background sprite and one tip to choose from.
        loading.BGs = new[] { new Sprite { name = "Nebula" } };
        loading.BGArea = Go("Background", canvas.transform).AddComponent<Image>();
        loading.LoadingBar = Go("LoadingBar", canvas.transform).AddComponent<Slider>();
        loading.LoadingBarValueText = Go("LoadingBarValue", canvas.transform).AddComponent<Text>();
        loading.StatusText = Go("Status", canvas.transform).AddComponent<Text>();
        loading.TipTextArea = Go("Tip", canvas.transform).AddComponent<Text>();
        loading.TipText = new List<string> { "Boost drains fuel; a barrel roll costs a little too." };
        loading.CanvasFader = Go("Fader", canvas.transform).AddComponent<Image>();
        // Color.black is opaque, so the loading canvas starts fully covered by the fader.
        loading.CanvasFader.color = Color.black;
    }
}
