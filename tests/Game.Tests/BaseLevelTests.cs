/*
 * Drives the base hub, the death room, the carried stats object and the service bays through the
 * engine loop, then checks their timed results. Base builds a navigation level from
 * NavigationTests and adds a BaseLevelController with a warp-in point, a fader, a stats template
 * and four inactive mission objects. It then runs one frame, so the controller's startup has run
 * before any assertion. Tests move time on with EngineLoop.Run or Frames, then read state; several
 * end by requiring EngineLoop.Exceptions to be empty, so an exception caught during the loop fails
 * them. Bay builds service bays by reflection, which lets text checks compare against field names.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J13: the older hub (base level with its bays), the death room and the carried PlayerStatsManager.</summary>
public class BaseLevelTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this registration runs before every test.
    /// </summary>
    public BaseLevelTests() { Scenes.Register(); }

    /// <summary>A UI image that records the fade it was last asked for (the stand-in draws nothing).</summary>
    class FadingImage : Image
    {
        public float Alpha = 1;
        /// <summary>
        /// Duration and time scale are ignored, so the recorded alpha is the requested target at
        /// once and can be read in the same frame.
        /// </summary>
        public override void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { Alpha = alpha; }
    }

    static GameObject StatsPrefab() { return EngineLoop.MarkAsPrefab(new GameObject("PlayerStatsGO", typeof(PlayerStatsManager))); }

    static (NavigationTests.Level l, BaseLevelController b) Base(Vector3 warpIn)
    {
        NavigationTests.Level l = null;
        BaseLevelController b = null;
        EngineLoop.Build(() =>
        {
            l = NavigationTests.BuildNavigation();
            l.P.Fuel.FuelRegenStartTime = 60f;
            b = new GameObject("BaseLevel").AddComponent<BaseLevelController>();
            b.PlayerWarpInStartPos = new GameObject("WarpIn").transform;
            b.PlayerWarpInStartPos.position = warpIn;
            b.CameraFader = new GameObject("Fader").AddComponent<SpriteRenderer>();
            b.PlayerStatsGOPrefab = StatsPrefab();
            b.Missions = Enumerable.Range(0, 4).Select(i => new GameObject("Mission" + i)).ToArray();
            foreach (var m in b.Missions) m.SetActive(false);
        });
        Frames(1);
        return (l, b);
    }

    [Fact]
    public void J13_BaseMakesTheStats_WarpsThePlayerIn_AndAWarpOutFadesSavesAndLoadsTheNextScene()
    {
        var (l, b) = Base(new Vector3(0, 0, 100));
        var stats = Object.FindObjectOfType<PlayerStatsManager>();
        // The expected name is the template's name plus a suffix, so the object came from
        // StatsPrefab and was then renamed.
        Assert.Equal("PlayerStatsGO - DDOL", stats.name);
        Assert.Equal((2, 2, 2, 10), (stats.CurrentShieldBoostsInInventory, stats.CurrentFuelBoostsInInventory, stats.CurrentCoolantBoostsInInventory, stats.CurrentMissilesInInventory));
        Assert.True(l.P.Movement.Warping);
        Assert.True(b.CameraFader.color.a > 0.98f);

        EngineLoop.Run(4f);
        Assert.False(l.P.Movement.Warping);
        Assert.InRange(l.P.Ship.transform.position.z, 90f, 100f);
        Assert.True(b.CameraFader.color.a < 0.2f);

        l.Marker.OnPointerEnter(null);
        l.P.Inventory.PlayerCredits = 3300;
        EngineLoop.Run(3.1f);
        Assert.True(b.EndingLevel);
        EngineLoop.Run(7f);
        Assert.Equal("Level5", SceneManager.GetActiveScene().name);
        // Unity's bool conversion on an object is false once it is destroyed, so this checks that
        // the stats survived the scene load.
        Assert.True(stats);
        // 3300 matches the credits set on the inventory before the warp-out, so the warp-out
        // copied them into the stats.
        Assert.Equal((0.75f, 3300), (stats.CurrentFuelAmount, stats.CurrentCredits));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J13_ASecondStatsManagerIsDestroyed_AndTheFirstKeepsItsStats()
    {
        PlayerStatsManager first = null;
        EngineLoop.Build(() => first = Make<PlayerStatsManager>());
        first.CurrentCredits = 500;
        var second = Object.Instantiate(StatsPrefab()).GetComponent<PlayerStatsManager>();
        Frames(1);

        // Unity's == reports a destroyed component as null, so this checks that the copy was
        // removed within one frame.
        Assert.True(second == null);
        Assert.Same(first, PlayerStatsManager.PlayerStats);
        Assert.Equal(500, first.CurrentCredits);
    }

    [Fact]
    public void J13_DeathRoomFadesTheMenuInAndOut_ThenRespawnsAtTheBaseWithEmptyRacks()
    {
        DeathRoomLevelController room = null;
        EngineLoop.Build(() =>
        {
            room = Make<DeathRoomLevelController>();
            room.UpgradeMenu = new GameObject("UpgradeMenu", typeof(RectTransform));
            room.UpgradeMenu.SetActive(false);
            // The panel is a FadingImage, so the menu's fades can be read back from Alpha.
            HangarTests.Ui<FadingImage>("Panel", room.UpgradeMenu.transform);
            room.CameraFader = new GameObject("Fader").AddComponent<SpriteRenderer>();
            room.PlayerStatsGOPrefab = StatsPrefab();
        });
        var stats = Object.FindObjectOfType<PlayerStatsManager>();
        // Passing true includes inactive children, which is needed because the menu starts
        // inactive.
        var panel = room.UpgradeMenu.GetComponentInChildren<FadingImage>(true);
        (stats.OreAmount, stats.CurrentFuelAmount, stats.CurrentMissilesInInventory) = (7, 20f, 3);

        EngineLoop.Run(0.3f);
        Assert.True(room.UpgradeMenu.activeSelf);
        Assert.Equal(1f, panel.Alpha);
        EngineLoop.Run(4f);

        room.NextLevel();
        Frames(1);
        Assert.Equal(0f, panel.Alpha);
        EngineLoop.Run(8f);
        Assert.Equal("TRIBase", SceneManager.GetActiveScene().name);
        Assert.Equal((0, 0, 0, 0), (stats.OreAmount, stats.CurrentShieldBoostsInInventory, stats.CurrentFuelBoostsInInventory, stats.CurrentCoolantBoostsInInventory));
        Assert.Equal((100f, 10, false), (stats.CurrentFuelAmount, stats.CurrentMissilesInInventory, stats.Respawned));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J13_BayMessageShowsWhileThePlayerIsInside_AndMissionsOpenUpToTheGivenOne()
    {
        var (l, b) = Base(Vector3.zero);
        BaseBayMessageControl bay = null;
        EngineLoop.Build(() =>
        {
            bay = new GameObject("FuelBay").AddComponent<BaseBayMessageControl>();
            bay.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            bay.transform.localScale = new Vector3(50, 50, 50);
            (bay.BaseBayText, bay.BaseBayTextBG) = (HangarTests.Ui<Text>("BayText", null), HangarTests.Ui<Image>("BayBG", null));
            (bay.BayMessage, bay.BaseBayTextBGColor) = ("REFUEL BAY", Color.blue);
        });
        // The ship warps in at the origin, inside the bay's trigger box, so 30 frames leave time
        // for the enter message.
        Frames(30);
        Assert.Equal("REFUEL BAY", bay.BaseBayText.text);
        Assert.True(bay.BaseBayTextBG.color.b > 0.9f);

        l.P.Ship.GetComponent<Rigidbody>().position = l.P.Ship.transform.position = new Vector3(500, 0, 0);
        // A default box collider of size 1 at scale 50 spans 25 each way, so x = 500 is outside,
        // and two frames clear both text and background.
        Frames(2);
        Assert.Equal(("", Color.clear), (bay.BaseBayText.text, bay.BaseBayTextBG.color));

        // Index 2 of four missions turns on Mission0 through Mission2 and leaves Mission3 off, so
        // the index is inclusive.
        b.DisplayAvailableMissions(2);
        Assert.Equal(new[] { true, true, true, false }, b.Missions.Select(m => m.activeSelf));
    }

    // A service bay as the base holds it: a trigger box of 50, its bay message and its own HUD notice.
    static T Bay<T>(string name, Vector3 at) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.transform.localScale = new Vector3(50, 50, 50);
        go.transform.position = at;
        var message = go.AddComponent<BaseBayMessageControl>();
        (message.BaseBayText, message.BaseBayTextBG, message.BayMessage) = (HangarTests.Ui<Text>("BayText", null), HangarTests.Ui<Image>("BayBG", null), name);
        var bay = go.AddComponent<T>();
        HangarTests.Fill(bay, null);
        foreach (var f in typeof(T).GetFields())
        {
            // Each public string field gets its own name as its value, so a notification shows as
            // its field name, e.g. "RepairHullNotification".
            if (f.FieldType == typeof(string)) f.SetValue(bay, f.Name);
            // Each public BaseBayMessageControl field points at this bay's own message control,
            // which the tests read back through ShowInfo.
            if (f.FieldType == typeof(BaseBayMessageControl)) f.SetValue(bay, message);
        }
        ((Text)typeof(T).GetField("BaseBayText").GetValue(bay)).color = Color.green;
        return bay;
    }

    [Fact]
    public void J13_RepairBayMendsADamagedHullWhileThereIsOre_TheFuelBayFillsTheTank_AndBothClearOnExit()
    {
        var (l, b) = Base(Vector3.zero);
        HullRepairBayController repair = null;
        FuelBayController fuel = null;
        var health = l.P.Health;
        float max = health.PlayerHullHealthMax;
        (health.HullHealthValue, l.P.Inventory.OreAmount) = (max - 15, 0);
        EngineLoop.Build(() =>
        {
            repair = Bay<HullRepairBayController>("RepairBay", Vector3.zero);
            fuel = Bay<FuelBayController>("FuelBay", new Vector3(500, 0, 0));
        });
        EngineLoop.Run(2f);
        Assert.Equal(("InsufficientOreNotification", false, max - 15), (repair.BaseBayText.text, repair.RepairingHull, health.HullHealthValue));

        l.P.Inventory.OreAmount = 3;
        // ToList forces the lazy Select, so one frame runs per sample; the blink must swing below
        // 0.3 and above 0.7 within these ten frames.
        var alphas = Enumerable.Range(0, 10).Select(i => { Frames(1); return repair.BaseBayText.color.a; }).ToList();
        Assert.Equal(("RepairHullNotification", true), (repair.BaseBayText.text, repair.RepairingHull));
        Assert.True(alphas.Min() < 0.3f && alphas.Max() > 0.7f);
        Assert.True(repair.HullBayMessageControl.ShowInfo);
        // Trace: 15 points are missing, 10 are mended after 1.5 s, and the rest within 1.5 s more,
        // when the hull stops at max and repair ends.
        EngineLoop.Run(1.5f);
        Assert.Equal(max - 5, health.HullHealthValue);
        EngineLoop.Run(1.5f);
        Assert.Equal(("HullRepairedNotification", false, max), (repair.BaseBayText.text, repair.RepairingHull, health.HullHealthValue));
        Assert.Equal("", fuel.BaseBayText.text);

        // The tank is at 0.4 before entering the fuel bay; 1.6 s later it is full at 1.
        l.P.Fuel.FuelValue = 0.4f;
        l.P.Ship.transform.position = new Vector3(500, 0, 0);
        Frames(2);
        Assert.Equal(("", Color.green, false, Color.clear), (repair.BaseBayText.text, repair.BaseBayText.color, repair.HullBayMessageControl.ShowInfo, repair.BaseBayTextBG.color));
        Assert.Equal(("RefuelingNotification", true), (fuel.BaseBayText.text, fuel.Refueling));
        EngineLoop.Run(1.6f);
        Assert.Equal(("RefueledNotification", false, 1f), (fuel.BaseBayText.text, fuel.Refueling, l.P.Fuel.FuelValue));

        l.P.Ship.transform.position = new Vector3(-500, 0, 0);
        Frames(2);
        Assert.Equal(("", Color.green, false, Color.clear), (fuel.BaseBayText.text, fuel.BaseBayText.color, fuel.FuelBayMessageControl.ShowInfo, fuel.BaseBayTextBG.color));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
