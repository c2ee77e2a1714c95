/*
 * Runs HUD components through engine frames to check enemy markers, objective toggles, pooled
 * on-screen markers and off-screen arrows, and the shield base and neutral-target markers. Each
 * test builds its scene inside EngineLoop.Build, where PlayerRig.Build supplies the player parts
 * kept in p. It then advances with Frames or EngineLoop.Run and asserts on component state. Child
 * and Tagged create UI children with a RectTransform, and MarkedTargets assembles both pool
 * prefabs and the marked objects before waiting thirty frames. Most tests end by requiring
 * EngineLoop.Exceptions to be empty, so an exception in any frame fails them.
 */
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    /// <summary>
    /// Reassigned inside each Build callback, so Enemy and MarkedTargets must only read it after
    /// PlayerRig.Build has run in that same callback.
    /// </summary>
    PlayerRig.Parts p;

    /// <summary>An enemy ahead of the ship with its marker (EnemyIndicator) on the indicator canvas.</summary>
    EnemyIndicator Enemy(Vector3 position)
    {
        // The Enemy tag gives the object the shape of an enemy, and disabling its
        // EnemyHealthController keeps that component's Update from running during the test frames.
        var enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.transform.position = position;
        enemy.AddComponent<EnemyHealthController>().enabled = false;
        var marker = new GameObject("EnemyMarker", typeof(RectTransform)).AddComponent<Image>();
        // Passing false keeps the marker's local layout under the indicator canvas instead of
        // preserving its world position.
        marker.transform.SetParent(p.IndicatorCanvas, false);
        var ind = marker.gameObject.AddComponent<EnemyIndicator>();
        ind.ThisEnemy = enemy;
        ind.EnemyIndicatorTrans = marker.GetComponent<RectTransform>();
        // Every indicator field gets its own child component, so none of the parts the indicator
        // is given is null.
        ind.TargetSelectedImage = Child<Image>(marker.transform);
        ind.ShieldHealthSlider = Child<Slider>(marker.transform);
        ind.HullHealthSlider = Child<Slider>(marker.transform);
        ind.DistanceText = Child<Text>(marker.transform);
        ind.Name = Child<Text>(marker.transform);
        // An empty array rather than null.
        ind.HealthImg = new Image[0];
        return ind;
    }

    static T Child<T>(Transform parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        // Only Graphic children are affected; turning off raycastTarget keeps them from catching
        // UI raycasts.
        if (c is Graphic g) g.raycastTarget = false;
        return c;
    }

    [Fact]
    public void J18_TargetLockOnTheMarker_SelectsTheEnemy_OffTheMarker_SelectsNothing()
    {
        // One enemy is straight ahead at 400, the other 150 to the side at the same depth.
        EnemyIndicator ahead = null, aside = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            ahead = Enemy(new Vector3(0f, 0f, 400f));
            aside = Enemy(new Vector3(150f, 0f, 400f));
        });
        Frames(3);

        // With the aim centred, a single TargetLock press is expected to pick the enemy straight
        // ahead rather than the one 150 to its side.
        p.Input.Press("TargetLock");
        Frames(2);
        Assert.Same(ahead.ThisEnemy, p.Targeting.CurrentSelectedTarget);

        // Clearing the selection makes the second press count on its own, so a leftover target
        // cannot satisfy the null assertion.
        p.Targeting.CurrentSelectedTarget = null;
        // Holding full vertical aim for 20 frames swings the aim off both markers; the axis is
        // zeroed again before the press.
        p.Input.SetAxis("AimVertical", 1f);
        Frames(20);
        p.Input.SetAxis("AimVertical", 0f);
        p.Input.Press("TargetLock");
        Frames(2);
        // Pressing lock away from every marker must leave nothing selected.
        Assert.Null(p.Targeting.CurrentSelectedTarget);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J18_AllShownObjectivesOn_RunLevelFinishOnce()
    {
        ObjectiveController objectives = null;
        Toggle first = null, second = null, hidden = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            objectives = new GameObject("Objectives").AddComponent<ObjectiveController>();
            objectives.NewObjectiveNotificationText = Child<TMPro.TextMeshProUGUI>(p.Hud);
            objectives.ObjectivesCanvasPos = new GameObject("ObjectivesPanel", typeof(RectTransform));
            Toggle Add()
            {
                var t = Child<Toggle>(objectives.transform);
                t.graphic = Child<Image>(t.transform);
                objectives.ObjectiveStatus.Add(t);
                return t;
            }
            first = Add(); second = Add(); hidden = Add();
            // The third toggle is inactive, so only the first two count as shown objectives even
            // though it is never switched on.
            hidden.gameObject.SetActive(false);
        });
        Frames(1);
        // Monitoring starts only after one frame has run, once the scene is built.
        objectives.StartMonitoringObjectiveStatus();
        first.isOn = true;
        EngineLoop.Run(2.5f);
        // With one of the two shown objectives on, 2.5 s must pass without any flowchart block
        // running, while only the ticked toggle shows its check graphic.
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        Assert.True(first.graphic.enabled);
        Assert.False(second.graphic.enabled);

        second.isOn = true;
        EngineLoop.Run(6f);
        // Six seconds after both shown toggles are on, exactly one LevelFinish block must have
        // run, which checks it does not fire repeatedly.
        Assert.Equal(new[] { "LevelFinish" }, p.Flowchart.ExecutedBlocks);
    }

    /// <summary>The pooled marker prefab: an image whose parts OnScreenIndicator finds by tag.</summary>
    static GameObject MarkerPrefab(bool highlight)
    {
        var m = new GameObject("OnScreenMarker", typeof(RectTransform));
        m.AddComponent<Image>();
        // The selection highlight with its Animator is added only when highlight is true; the
        // false case builds a marker without that tagged child.
        if (highlight) Tagged<Image>(m, "TargetSelectedImage").gameObject.AddComponent<Animator>();
        Tagged<Slider>(m, "OnScreenIndTargetHullSlider");
        Tagged<Slider>(m, "OnScreenIndTargetShieldSlider");
        Tagged<TMPro.TextMeshProUGUI>(m, "OnScreenIndDistance");
        Tagged<TMPro.TextMeshProUGUI>(m, "OnScreenIndName");
        Tagged<Image>(m, "RangeIndicator");
        return EngineLoop.MarkAsPrefab(m);
    }

    static T Tagged<T>(GameObject parent, string tag) where T : Component
    {
        // The tag is set after Child creates the object, so each part can be found by its tag.
        T c = Child<T>(parent.transform);
        c.gameObject.tag = tag;
        return c;
    }

    /// <summary>The pooled edge-arrow prefab: an image with its distance text as child 0.</summary>
    static GameObject ArrowPrefab()
    {
        var a = new GameObject("OffScreenArrow", typeof(RectTransform));
        a.AddComponent<Image>();
        // The text is the arrow's first child, at index 0.
        Child<TMPro.TextMeshProUGUI>(a.transform);
        return EngineLoop.MarkAsPrefab(a);
    }

    /// <summary>A scene with the marker and arrow pools and a marked object at each position.</summary>
    OnScreenIndicator[] MarkedTargets(params Vector3[] positions) => MarkedTargets(true, positions);

    OnScreenIndicator[] MarkedTargets(bool highlight, params Vector3[] positions)
    {
        var targets = new OnScreenIndicator[positions.Length];
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            // The indicator canvas gets a CanvasScaler.
            p.IndicatorCanvas.gameObject.AddComponent<CanvasScaler>();
            p.Pool.OnScreenIndicatorPrefab = MarkerPrefab(highlight);
            p.Pool.OffScreenIndicatorPrefab = ArrowPrefab();
            for (int i = 0; i < positions.Length; i++)
            {
                var go = new GameObject("Target" + i);
                go.transform.position = positions[i];
                targets[i] = go.AddComponent<OnScreenIndicator>();
                targets[i].ObjectName = "Relay " + i;
                targets[i].IndicatorColor = Color.red;
                // Each target carries both an OnScreenIndicator and an AddOffScreenIndicator, so
                // it takes one pooled marker and one pooled arrow.
                go.AddComponent<AddOffScreenIndicator>().initialIndicatorColor = Color.red;
            }
        });
        // Thirty frames let the indicators take pooled objects and position themselves before any
        // assertion runs.
        Frames(30);
        return targets;
    }

    [Fact]
    public void J18_EachTarget_TakesAPooledMarkerAndArrow_TheArrowShowsOffScreen_AndFlashesWhenSelected()
    {
        // The first target is straight ahead; the second sits 600 to the right at depth 300, off
        // the side of the screen.
        var t = MarkedTargets(new Vector3(0f, 0f, 400f), new Vector3(600f, 0f, 300f));
        GameObject marker = t[0].OnScreenIndicatorGameObject;
        AddOffScreenIndicator ahead = t[0].GetComponent<AddOffScreenIndicator>(), aside = t[1].GetComponent<AddOffScreenIndicator>();

        // Two marked targets are expected to leave four objects in each pool.
        Assert.Equal(4, p.Pool.OnScreenIndicators.Count);
        Assert.Equal(4, p.Pool.OffScreenIndicators.Count);
        Assert.NotSame(marker, t[1].OnScreenIndicatorGameObject);
        // The marker must sit on the target's projected screen point, compared at precision 0,
        // which rounds both values to whole pixels.
        Vector3 onScreen = p.Camera.WorldToScreenPoint(t[0].transform.position);
        Assert.Equal(onScreen.x, marker.transform.position.x, 0);
        Assert.Equal(onScreen.y, marker.transform.position.y, 0);
        Assert.True(marker.GetComponent<Image>().enabled);
        // ObjectName "Relay 0" must appear upper-cased on the marker.
        Assert.Equal("RELAY 0", t[0].Name.text);

        // The arrow is hidden for the on-screen target and shown for the off-screen one.
        Assert.False(ahead.ThisOffScreenIndicator.activeSelf);
        Assert.True(aside.ThisOffScreenIndicator.activeSelf);
        // Expects the arrow's local x at 960 minus 175, which is 785, compared to one decimal
        // place.
        Assert.Equal(960f - 175f, aside.ThisOffScreenIndicator.transform.localPosition.x, 1);

        // Selecting the second target must set flashing only on its own arrow.
        p.Targeting.CurrentSelectedTarget = t[1].gameObject;
        Frames(2);
        Assert.True(aside.FlashOffscreenIndicator);
        Assert.False(ahead.FlashOffscreenIndicator);
        // The arrow text is the distance under the "####m" custom format, so a distance of 671.4
        // becomes "671m".
        Assert.Equal(aside.PlayerDistance.ToString("####m"), aside.ThisOffScreenIndicator.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J18_AMarkerWithoutTheSelectionHighlight_ShowsAheadHidesBehind_AndIsSelectable()
    {
        // Built without the selection highlight; the second target is 400 behind the player.
        var t = MarkedTargets(false, new Vector3(0f, 0f, 400f), new Vector3(0f, 0f, -400f));
        // Selecting a marker that lacks the highlight child must not throw, which the final
        // exceptions check enforces.
        p.Targeting.CurrentSelectedTarget = t[0].gameObject;
        Frames(2);
        Assert.True(t[0].OnScreenIndicatorGameObject.GetComponent<Image>().enabled);
        Assert.False(t[1].OnScreenIndicatorGameObject.GetComponent<Image>().enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J18_ReleaseFromTarget_ClearsOnlyItsOwnSelection()
    {
        var t = MarkedTargets(new Vector3(0f, 0f, 400f), new Vector3(50f, 0f, 400f));
        p.Targeting.CurrentSelectedTarget = t[0].gameObject;
        // Releasing the unselected target must leave the selection alone; only releasing the
        // selected one clears it.
        t[1].ReleaseFromTarget();
        Assert.Same(t[0].gameObject, p.Targeting.CurrentSelectedTarget);
        t[0].ReleaseFromTarget();
        Assert.Null(p.Targeting.CurrentSelectedTarget);
    }

    [Fact]
    public void J18_AShieldBase_NamesItsMarker_WhichFollowsIt_AndHidesBehindThePlayer()
    {
        ShieldBaseController shieldBase = null;
        GameObject marker = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            marker = new GameObject("ShieldBaseMarker", typeof(RectTransform));
            marker.transform.SetParent(p.IndicatorCanvas, false);
            marker.AddComponent<Image>();
            marker.AddComponent<SpaceObjectTargetIndicator>();
            Child<Text>(marker.transform);
            // The marker starts inactive, and the test expects the shield base to activate it
            // within three frames and write its Name into the child Text.
            marker.SetActive(false);
            shieldBase = new GameObject("ShieldBase").AddComponent<ShieldBaseController>();
            shieldBase.transform.position = new Vector3(100f, 0f, 500f);
            shieldBase.Indicator = marker;
            shieldBase.Name = "SHIELD BASE";
        });
        Frames(3);
        Assert.True(marker.activeSelf);
        Assert.Equal("SHIELD BASE", marker.GetComponentInChildren<Text>().text);
        Vector3 onScreen = p.Camera.WorldToScreenPoint(shieldBase.transform.position);
        // Only x is compared with the projected point, rounded to whole pixels.
        Assert.Equal(onScreen.x, marker.transform.position.x, 0);
        Assert.True(marker.GetComponent<Image>().enabled);

        // Moving the base 300 behind the player must hide both the image and the text within one
        // frame.
        shieldBase.transform.position = new Vector3(0f, 0f, -300f);
        Frames(1);
        Assert.False(marker.GetComponent<Image>().enabled);
        Assert.False(marker.GetComponentInChildren<Text>().enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J18_NeutralMarker_ShowsTheAIShipsHealth_AndItsDistanceWhileHovered_AndHidesBehindTheShipOrBeyondViewDistance()
    {
        NeutralTargetIndicator marker = null;
        AITargetHealthController freighter = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            freighter = new GameObject("Freighter").AddComponent<AITargetHealthController>();
            freighter.transform.position = new Vector3(0f, 0f, 500f);
            // The slider maxima are expected to match these values, 200 and 300.
            freighter.MaxShieldHealth = 200f;
            freighter.MaxHullHealth = 300f;
            var image = new GameObject("NeutralMarker", typeof(RectTransform)).AddComponent<Image>();
            image.transform.SetParent(p.IndicatorCanvas, false);
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            marker = image.gameObject.AddComponent<NeutralTargetIndicator>();
            marker.ThisAITarget = freighter.gameObject;
            marker.IndicatorColor = Color.green;
            marker.ShieldHealthSlider = Child<Slider>(image.transform);
            marker.HullHealthSlider = Child<Slider>(image.transform);
            marker.DistanceText = Child<Text>(image.transform);
            marker.Name = Child<Text>(image.transform);
        });
        Frames(5);
        Assert.Equal((200f, 300f), (marker.ShieldHealthSlider.maxValue, marker.HullHealthSlider.maxValue));
        // With 200 shield and 300 hull, 250 bomb damage is expected to empty the shield and take
        // the remaining 50 from the hull, leaving 300 minus 50, which is 250.
        freighter.TakeBombDamage(250f);
        Frames(2);
        Assert.Equal((0f, 250f), (marker.ShieldHealthSlider.value, marker.HullHealthSlider.value));
        Assert.True(marker.GetComponent<Image>().enabled && marker.Name.enabled);
        Assert.True(marker.DistanceText.enabled);
        // The freighter is 500 ahead, so the text reads "500 m", with a space before the unit.
        Assert.Equal("500 m", marker.DistanceText.text);

        // The first position is 100 behind the ship and the second 2000 ahead; at both, the image,
        // the name and the distance must all be hidden.
        foreach (float z in new[] { -100f, 2000f })
        {
            freighter.transform.position = new Vector3(0f, 0f, z);
            Frames(2);
            Assert.False(marker.GetComponent<Image>().enabled || marker.Name.enabled || marker.DistanceText.enabled);
        }
        Assert.Empty(EngineLoop.Exceptions);
    }
}
