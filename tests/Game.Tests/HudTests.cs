using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    PlayerRig.Parts p;

    /// <summary>An enemy ahead of the ship with its marker (EnemyIndicator) on the indicator canvas.</summary>
    EnemyIndicator Enemy(Vector3 position)
    {
        var enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.transform.position = position;
        enemy.AddComponent<EnemyHealthController>().enabled = false;
        var marker = new GameObject("EnemyMarker", typeof(RectTransform)).AddComponent<Image>();
        marker.transform.SetParent(p.IndicatorCanvas, false);
        var ind = marker.gameObject.AddComponent<EnemyIndicator>();
        ind.ThisEnemy = enemy;
        ind.EnemyIndicatorTrans = marker.GetComponent<RectTransform>();
        ind.TargetSelectedImage = Child<Image>(marker.transform);
        ind.ShieldHealthSlider = Child<Slider>(marker.transform);
        ind.HullHealthSlider = Child<Slider>(marker.transform);
        ind.DistanceText = Child<Text>(marker.transform);
        ind.Name = Child<Text>(marker.transform);
        ind.HealthImg = new Image[0];
        return ind;
    }

    static T Child<T>(Transform parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        if (c is Graphic g) g.raycastTarget = false;
        return c;
    }

    [Fact]
    public void J18_TargetLockOnTheMarker_SelectsTheEnemy_OffTheMarker_SelectsNothing()
    {
        EnemyIndicator ahead = null, aside = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            ahead = Enemy(new Vector3(0f, 0f, 400f));
            aside = Enemy(new Vector3(150f, 0f, 400f));
        });
        Frames(3);

        p.Input.Press("TargetLock");
        Frames(2);
        Assert.Same(ahead.ThisEnemy, p.Targeting.CurrentSelectedTarget);

        p.Targeting.CurrentSelectedTarget = null;
        p.Input.SetAxis("AimVertical", 1f);
        Frames(20);
        p.Input.SetAxis("AimVertical", 0f);
        p.Input.Press("TargetLock");
        Frames(2);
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
            hidden.gameObject.SetActive(false);
        });
        Frames(1);
        objectives.StartMonitoringObjectiveStatus();
        first.isOn = true;
        EngineLoop.Run(2.5f);
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        Assert.True(first.graphic.enabled);
        Assert.False(second.graphic.enabled);

        second.isOn = true;
        EngineLoop.Run(6f);
        Assert.Equal(new[] { "LevelFinish" }, p.Flowchart.ExecutedBlocks);
    }
}
