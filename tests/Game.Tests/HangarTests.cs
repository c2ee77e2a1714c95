/*
 * Rebuilds the hangar in code with the objects and wiring its scene file holds, then tests the
 * mission brief flow. LoadHangar registers the scenes and creates GameData before the hangar
 * loads. That lets the save callback change the live GameManager that carries into the hangar.
 * BuildHangar makes six mission buttons, twelve weapon buttons, eight ship buttons, three store
 * buttons each for engines, shields and hulls, and the controllers on the LevelController object.
 * Fill gives their unset UI fields fresh objects. Tests click buttons or call controller methods,
 * advance frames, and check interactability, texts, the active scene and saved data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fungus;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>J8: the hangar (scene 3) as its scene file holds it; the store tests (J9–J11) load it from here.</summary>
public class HangarTests : GameTest
{
    /// <summary>
    /// Mission i loads scene 4 + i, so the six missions cover scenes 4 to 9.
    /// </summary>
    internal const int Missions = 6;

    /// <summary>
    /// A RectTransform makes the object UI; SetParent with worldPositionStays false keeps its local
    /// layout under the parent.
    /// </summary>
    internal static GameObject Ui(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    internal static T Ui<T>(string name, Transform parent) where T : Component { return Ui(name, parent).AddComponent<T>(); }

    /// <summary>
    /// OnPointerClick is called directly with fresh event data for the current EventSystem, so the
    /// button's onClick listeners run without simulated input.
    /// </summary>
    internal static void Click(Component button) { button.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current)); }

    /// <summary>
    /// 8820 samples at 44100 Hz make a stereo clip of 0.2 s.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 8820, 2, 44100, false); }

    /// <summary>The music prefab menus instantiate when none is alive.</summary>
    internal static GameObject AudioManagerPrefab()
    {
        var am = new GameObject("AudioManagerGO").AddComponent<AudioManager>();
        am.BGMusicAudioSource = am.gameObject.AddComponent<AudioSource>();
        am.CombatMusicAudioSource = am.gameObject.AddComponent<AudioSource>();
        var mixer = new AudioMixer();
        am.OutOfCombat = new AudioMixerSnapshot(mixer);
        am.InCombat = new AudioMixerSnapshot(mixer);
        // The eighteen background clips are named Track0 to Track17.
        am.BGMusic = Enumerable.Range(0, 18).Select(i => Clip("Track" + i)).ToArray();
        am.CombatMusic = new AudioClip[0];
        am.UIClips = new[] { Clip("Buy"), Clip("Equip"), Clip("Error") };
        return EngineLoop.MarkAsPrefab(am.gameObject);
    }

    /// <summary>Gives every unset inspector field of a UI type (Text, Image, Slider, ...) its own object, as the scene does.</summary>
    internal static void Fill(Component c, Transform parent)
    {
        // Only public instance fields are filled. Any field already set, not a Component, or typed
        // outside the assembly that holds Text is skipped, so values set in the inspector survive.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(c) != null || !typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.Assembly != typeof(Text).Assembly) continue;
            if (f.FieldType == typeof(Transform) || f.FieldType == typeof(Camera)) continue;
            // A RectTransform field gets the new object's own transform, because every object from
            // Ui already has one; any other type is added as a component.
            Component made = f.FieldType == typeof(RectTransform) ? Ui(f.Name, parent).transform : Ui(f.Name, parent).AddComponent(f.FieldType);
            // Sliders get a maximum of 1000 instead of Unity's default of 1.
            if (made is Slider s) s.maxValue = 1000;
            f.SetValue(c, made);
        }
    }

    static T Asset<T>(Action<T> set) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        set(asset);
        return asset;
    }

    /// <summary>
    /// Four weapons per slot in Primary, Secondary, Tertiary order. BuildHangar splits them with
    /// Take(4), Skip(4).Take(4) and Skip(8), so this order must be kept. The first weapon of each
    /// slot costs 0, and only tertiary weapons have a missile capacity.
    /// </summary>
    static readonly (WeaponType.Type slot, WeaponType.Weapon name, float rof, float damage, int cost, int capacity)[] WeaponStock =
    {
        (WeaponType.Type.Primary, WeaponType.Weapon.PlasmaBolt, 4.24f, 4.24f, 0, 0),
        (WeaponType.Type.Primary, WeaponType.Weapon.IonLaser, 6f, 5f, 1500, 0),
        (WeaponType.Type.Primary, WeaponType.Weapon.ParticleBlaster, 3f, 9f, 3000, 0),
        (WeaponType.Type.Primary, WeaponType.Weapon.PlasmaCutter, 8f, 8f, 6000, 0),
        (WeaponType.Type.Secondary, WeaponType.Weapon.Vulcan, 24f, 0.75f, 0, 0),
        (WeaponType.Type.Secondary, WeaponType.Weapon.Ripper, 30f, 1f, 1200, 0),
        (WeaponType.Type.Secondary, WeaponType.Weapon.ThermalCannon, 12f, 2f, 2500, 0),
        (WeaponType.Type.Secondary, WeaponType.Weapon.RailGun, 2f, 20f, 5000, 0),
        (WeaponType.Type.Tertiary, WeaponType.Weapon.StandardMissile, 4f, 5f, 0, 10),
        (WeaponType.Type.Tertiary, WeaponType.Weapon.StasisMissile, 3f, 2f, 800, 6),
        (WeaponType.Type.Tertiary, WeaponType.Weapon.ThermalMissile, 3f, 8f, 1600, 8),
        (WeaponType.Type.Tertiary, WeaponType.Weapon.HeavyMissile, 2f, 15f, 3200, 4),
    };

    /// <summary>
    /// Declares the build list, keeps GameData alive from the menu (set up by <paramref name="save"/>), loads the
    /// hangar and runs its first frame. <paramref name="scene"/> may change inspector values before Awake.
    /// </summary>
    internal static MissionBriefController LoadHangar(Action<GameData> save = null, Action<MissionBriefController> scene = null)
    {
        // The order matters: scenes are registered, GameData exists and is edited, and only then
        // does the hangar load and run two frames.
        Scenes.Register();
        // The loading screen scene is empty, so tests can check the scene switch without building
        // it.
        EngineLoop.RegisterScene("LoadingScreenScene", () => { });
        EngineLoop.RegisterScene("Hangar", () => { var brief = BuildHangar(); scene?.Invoke(brief); });
        EngineLoop.Build(() => new GameObject("GameData").AddComponent<GameData>());
        save?.Invoke(GameData.GameManager);
        SceneManager.LoadScene("Hangar");
        Frames(2);
        return UnityEngine.Object.FindObjectOfType<MissionBriefController>();
    }

    static MissionBriefController BuildHangar()
    {
        var cam = Ui("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        // The tags match the names the hangar's controllers look up.
        new GameObject("EventSystem") { tag = "EventSystem" }.AddComponent<EventSystem>();
        new GameObject("Flowchart") { tag = "FlowChart" }.AddComponent<Flowchart>();
        new GameObject("ControlMapper") { tag = "ControlMapper" }.AddComponent<ControlMapper>();
        Transform canvas = Ui("Canvas").transform;
        var lc = new GameObject("LevelController") { tag = "LevelController" };
        Transform levelMenu = Ui("LevelSelectMenu", canvas).transform, shipMenu = Ui("ShipSelectMenu", canvas).transform,
            weaponMenu = Ui("WeaponSelectMenu", canvas).transform, bay = Ui("UpgradeBay", canvas).transform;
        var video = Ui<VideoPlayer>("MissionVideo", canvas);
        var launchText = Ui<Text>("LaunchMission", canvas);

        var missions = new List<MissionButtonController>();
        for (int i = 0; i < Missions; i++)
        {
            var m = Ui<MissionButtonController>("Mission" + i, levelMenu);
            // A click on a mission button runs PassInfo, which is what Click(missions[1]) triggers
            // in the tests.
            m.gameObject.AddComponent<Button>().onClick.AddListener(m.PassInfo);
            Fill(m, m.transform);
            (m.MissionNum, m.MissionSceneIndex, m.MissionDescBlockName) = (i, 4 + i, "Brief" + i);
            m.MissionNameToShowInLauchText.text = m.MissionNameTextBox.text = "MISSION " + i;
            (m.SceneLoadedText, m.MissionVideoPlayer) = (launchText, video);
            m.ThisMissionsVidClip = new VideoClip { length = 10 };
            missions.Add(m);
        }

        var weapons = WeaponStock.Select(w =>
        {
            var b = Ui<WeaponButton>(w.name.ToString(), weaponMenu);
            b.gameObject.AddComponent<Button>();
            b.gameObject.AddComponent<Animator>();
            Fill(b, b.transform);
            // The tuple assignment fills the WeaponType asset from the stock row, with the
            // upper-cased name as its display name.
            b.ThisWeaponType = Asset<WeaponType>(t => (t.WeaponName, t.WeaponTypeObject, t.WeaponTypeName, t.WeaponROF, t.WeaponDamage, t.Cost, t.TertiaryWeaponCapacity, t.WeaponDesc)
                = (w.name.ToString().ToUpper(), w.slot, w.name, w.rof, w.damage, w.cost, w.capacity, "About " + w.name));
            b.GetComponent<Button>().onClick.AddListener(() => b.ChooseWeapon(true));
            return b;
        }).ToList();

        var ships = new List<ShipButton>();
        // Ship n costs 1000·n and unlocks at level n, so ship 0 is free and open from the start.
        for (int i = 0; i < 8; i++)
        {
            var s = Ui<ShipButton>("Ship" + i, shipMenu);
            s.gameObject.AddComponent<Button>().onClick.AddListener(s.PurchaseShip);
            Fill(s, s.transform);
            int n = i;
            // n copies the loop variable, so each lambda sees its own index.
            s.Ship = Asset<ShipInstance>(a => (a.ShipName, a.ShipNumInList, a.Cost) = ("SHIP " + n, n, 1000 * n));
            s.LevelToUnlockThisShip = i;
            ships.Add(s);
        }

        // Each store gets items 0 to 2, and item 0 costs 0 in every store.
        var engines = Store<EngineButton>("Engine", bay, 3, (e, i) => e.Engine = Asset<EngineInstance>(a => (a.EngineName, a.EngineAddSpeed, a.FuelRecharge, a.Cost) = ("ENGINE " + i, 10 * i, 4 + i, 500 * i)));
        var shields = Store<ShieldButton>("Shield", bay, 3, (e, i) => e.Shield = Asset<ShieldInstance>(a => (a.ShieldName, a.ShieldCapactiy, a.ShieldRechargeRate, a.Cost) = ("SHIELD " + i, 20 * i, 10 + i, 700 * i)));
        var hulls = Store<HullButton>("Hull", bay, 3, (e, i) => e.Hull = Asset<HullInstance>(a => (a.HullName, a.HullStrength, a.Cost) = ("HULL " + i, 25 * i, 600 * i)));
        var modules = Enumerable.Range(0, 8).Select(i => Ui<Button>("Module" + i, shipMenu)).ToList();

        var brief = lc.AddComponent<MissionBriefController>();
        var select = lc.AddComponent<ShipSelectionController>();
        var loadout = lc.AddComponent<ShipLoadOutController>();
        var weaponSelect = lc.AddComponent<WeaponSelectionController>();
        var scroll = lc.AddComponent<ScrollRectUpdate>();
        lc.AddComponent<PlayerStationInventory>();
        // Fill runs on these controllers before the wiring below, which reads fields it creates,
        // such as brief.Fader.
        foreach (Component c in new Component[] { brief, select, weaponSelect, scroll }) Fill(c, canvas);

        brief.BackGroundCamera = new GameObject("BackGroundCamera", typeof(AudioSource));
        brief.AllCharacterSayDialogues = new[] { Ui<SayDialog>("SayDialog", canvas) };
        brief.AudioManagerGOPrefab = AudioManagerPrefab();
        brief.MissionButtons = missions.Select(m => m.GetComponent<Button>()).ToArray();
        brief.MissionChosenImg = missions.Select(m => Ui<Image>("Chosen", m.transform)).ToArray();
        brief.PlayTestLevels.Add(Ui<Button>("PlayTest", levelMenu));
        (brief.LevelSelectMenu, brief.ShipSelectMenu, brief.WeaponSelectMenu) = (levelMenu.gameObject, shipMenu.gameObject, weaponMenu.gameObject);
        brief.AllCanvas = new[] { levelMenu.gameObject, shipMenu.gameObject, weaponMenu.gameObject, brief.Fader.gameObject };
        foreach (var m in missions) m.MissionBriefControl = brief;

        select.ShipsToSelect = ships.Select(s => new GameObject("Model" + s.name)).ToList();
        // PurchasedShips and ShipButtons are assigned the same list object.
        select.PurchasedShips = select.ShipButtons = ships.Select(s => s.GetComponent<Button>()).ToList();
        // Scroll positions i/7 run evenly from 0 to 1 across the eight ships.
        select.ShipScrollValues = ships.Select((s, i) => i / 7f).ToList();
        select.AllModules = modules;
        select.ModAnims = modules.Select(m => m.gameObject.AddComponent<Animator>()).ToArray();
        select.NoModButton = Ui<Button>("NoModule", shipMenu);
        // Each of the eight modules and the no-module button gets a Selected image, nine images in
        // all.
        select.ModSelectedImages = modules.Append(select.NoModButton).Select(m => Ui<Image>("Selected", m.transform)).ToArray();
        (select.ShieldCapDescription, select.NoModDescription) = ("Shield +25%", "No module");

        (loadout.StoreEngines, loadout.StoreShields, loadout.StoreHulls) = (Buttons(engines), Buttons(shields), Buttons(hulls));
        weaponSelect.PrimaryWeaponButtons = Buttons(weapons.Take(4));
        weaponSelect.SecondaryWeaponButtons = Buttons(weapons.Skip(4).Take(4));
        weaponSelect.TertiaryWeaponButtons = Buttons(weapons.Skip(8));
        (scroll.Missions, scroll.Ships) = (brief.MissionButtons.ToList(), select.ShipButtons);
        return brief;
    }

    static List<T> Store<T>(string name, Transform parent, int count, Action<T, int> asset) where T : MonoBehaviour
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            var b = Ui<T>(name + i, parent);
            b.gameObject.AddComponent<Button>();
            Fill(b, b.transform);
            asset(b, i);
            return b;
        }).ToList();
    }

    static List<Button> Buttons<T>(IEnumerable<T> items) where T : Component { return items.Select(i => i.GetComponent<Button>()).ToList(); }

    /// <summary>
    /// Looked up on each use, because every hangar load builds a new flowchart.
    /// </summary>
    static Flowchart Flow { get { return UnityEngine.Object.FindObjectOfType<Flowchart>(); } }

    // ---- J8

    [Fact]
    public void J8_UnlockedMissionsOpen_ChosenMissionIsBriefed_AndStartMissionSavesAndLoadsIt()
    {
        // With NextLevelToShow 3, missions 0 to 3 are open, the count reads 4/6, and the newest
        // open mission, 3, is preselected at scene 4 + 3 = 7.
        var brief = LoadHangar(gd => gd.NextLevelToShow = 3);
        var missions = brief.MissionButtons.Select(b => b.GetComponent<MissionButtonController>()).ToArray();

        Assert.Equal(new[] { true, true, true, true, false, false }, brief.MissionButtons.Select(b => b.interactable));
        // Locked missions show CLASSIFIED in place of their name.
        Assert.Equal(new[] { "MISSION 3", "CLASSIFIED", "CLASSIFIED" }, missions.Skip(3).Select(m => m.MissionNameTextBox.text));
        Assert.Equal("4/6", brief.NumCompletedMissions.text);
        Assert.Equal(7, brief.NextLevelSceneIndex); // the newest open mission is preselected

        // Choosing mission 1 sets scene 5, fills the launch text and shows only its chosen image.
        Click(missions[1]);
        Assert.True(brief.LevelLoaded);
        Assert.Equal(5, brief.NextLevelSceneIndex);
        Assert.Equal("MISSION 1", missions[1].SceneLoadedText.text);
        Assert.Equal(new[] { false, true, false }, brief.MissionChosenImg.Take(3).Select(i => i.enabled));
        // The briefing block has not run after 10 frames but has by frame 15.
        Frames(10);
        Assert.DoesNotContain("Brief1", Flow.ExecutedBlocks);
        Frames(5);
        Assert.Contains("Brief1", Flow.ExecutedBlocks);

        // StartMission saves the 777 credits; zeroing them and reloading brings 777 back, which
        // shows the save was written.
        GameData.GameManager.Credits = 777;
        brief.StartMission();
        Assert.False(brief.LevelSelectMenu.activeSelf);
        EngineLoop.Run(1.5f);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        Assert.Equal(5, GameData.GameManager.NextSceneForLoadingScene);
        GameData.GameManager.Credits = 0;
        GameData.GameManager.LoadLoadOutData();
        Assert.Equal(777, GameData.GameManager.Credits);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J8_NoMissionChosen_MoveScreenRunsNoMissionSelected_AndStartMissionDoesNothing()
    {
        // The scene callback sets PlayTestLevelsOnly before Awake, so no mission opens and none is
        // preselected.
        var brief = LoadHangar(null, b => b.PlayTestLevelsOnly = true);
        Assert.False(brief.LevelLoaded);
        Assert.All(brief.MissionButtons, b => Assert.False(b.interactable));

        // Moving screens with no mission chosen runs NoMissionSelected, and StartMission then
        // stays in the hangar.
        brief.MoveScreen(brief.ShipSelectMenu.GetComponent<RectTransform>());
        brief.StartMission();
        EngineLoop.Run(2f);

        Assert.Contains("NoMissionSelected", Flow.ExecutedBlocks);
        Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
        Assert.True(brief.LevelSelectMenu.activeSelf);
    }

    [Fact]
    public void J8_TheHangarRecordsItselfAsReached_ButNeverLowersProgress()
    {
        // A fresh save reaches the hangar as level 3; a save already at 9 keeps 9.
        LoadHangar();
        Assert.Equal(3, GameData.GameManager.LastLevelFinished);
        EngineLoop.Reset();
        LoadHangar(gd => gd.LastLevelFinished = 9);
        Assert.Equal(9, GameData.GameManager.LastLevelFinished);
    }

    [Fact]
    public void J8_MoveScreenSlidesThePanels_AndGoToMainMenuLeavesThroughTheLoadingScreen()
    {
        var brief = LoadHangar();
        var to = brief.ShipSelectMenu.GetComponent<RectTransform>();
        // The panel target is 2000 units along x; after 10 frames the canvas centre is at 800, 40%
        // of the way, and after 30 it has arrived.
        to.position = new Vector3(2000, 0, 0);

        brief.MoveScreen(to);
        Frames(10);
        Assert.Equal(800f, brief.CanvasCenter.position.x, 1);
        Frames(20);
        Assert.Equal(to.position, brief.CanvasCenter.position);

        // Going to the main menu goes through the loading screen with scene 1 as its next scene.
        brief.GoToMainMenu();
        EngineLoop.Run(1.5f);
        Assert.Equal(1, GameData.GameManager.NextSceneForLoadingScene);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J8_InfoButtonTypesItsTextWhileSelected_AndStopsWhenLeft()
    {
        LoadHangar();
        var info = Ui<MissionInfoButtons>("Info", null);
        info.gameObject.AddComponent<Button>();
        info.InfoTextBox = Ui<Text>("InfoBox", null);
        info.TextToPasstoInfoBox = "ABCDEFGHIJ";
        Frames(1);

        EventSystem.current.SetSelectedGameObject(info.gameObject);
        info.DisplayText();
        Frames(4);
        // Once the button is deselected, typing stops, and twenty more frames add no letters.
        Assert.Equal("ABC", info.InfoTextBox.text); // a letter every second frame
        EventSystem.current.SetSelectedGameObject(null);
        Frames(20);
        Assert.Equal("ABC", info.InfoTextBox.text);
    }

    [Fact]
    public void J8_TechDepotAndHangarAreasSwap()
    {
        MissionBriefObjectAnimation anim = null;
        EngineLoop.Build(() =>
        {
            anim = Make<MissionBriefObjectAnimation>();
            (anim.TechDepotUIArea, anim.HangarUIArea) = (new GameObject("TechDepot"), new GameObject("Hangar"));
        });
        // The tech depot area starts inactive after the build.
        Assert.False(anim.TechDepotUIArea.activeSelf);

        anim.ToTechDepotFromHangar();
        Assert.Equal((true, false), (anim.TechDepotUIArea.activeSelf, anim.HangarUIArea.activeSelf));
        anim.TurnOnHangarUIArea();
        Assert.Equal((false, true), (anim.TechDepotUIArea.activeSelf, anim.HangarUIArea.activeSelf));
    }
}
