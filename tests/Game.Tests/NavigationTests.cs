/*
 * Builds a minimal level with a player rig, a star field, the solar-system navigator and one
 * planet marker on an 800 by 600 map canvas. The planet sits at z 20000 and the marker's warp-out
 * point at z 15000. Load runs that build inside the engine loop and steps two frames so every
 * component has started. The tests then hover and leave the marker and advance game time. They
 * check the countdown, the fuel a warp spends, the level ending, the star field stopping and the
 * marker hiding when the planet is behind the ship.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>J14: the solar-system map markers and the warp out of a level.</summary>
public class NavigationTests : GameTest
{
    /// <summary>
    /// Holds the objects a navigation test inspects after the build.
    /// </summary>
    internal class Level
    {
        public PlayerRig.Parts P;
        public SolarSystemNavigation Nav;
        public NavigationIndicator Marker;
        public StarFieldController Stars;
    }

    /// <summary>A level's navigation: the player, the star field, the navigator and one planet marker on the map canvas.</summary>
    internal static Level BuildNavigation()
    {
        var l = new Level();
        l.P = PlayerRig.Build();
        l.Nav = new GameObject("SolarSystemNavigation").AddComponent<SolarSystemNavigation>();
        l.Stars = new GameObject("StarField").AddComponent<StarFieldController>();
        var planet = new GameObject("Caeli I");
        planet.transform.position = new Vector3(0, 0, 20000);
        // A fixed canvas size gives the marker a defined area on the map.
        var map = HangarTests.Ui("NavigationCanvas").GetComponent<RectTransform>();
        map.sizeDelta = new Vector2(800, 600);
        l.Marker = HangarTests.Ui<NavigationIndicator>("Marker", map);
        l.Marker.gameObject.AddComponent<Image>();
        l.Marker.AreaToTraveToInfo = HangarTests.Ui<Text>("Info", l.Marker.transform);
        (l.Marker.AreaToTravelTo, l.Marker.AreaToTravelTUIoIndicator, l.Marker.MainCanvas) = (planet, l.Marker.GetComponent<RectTransform>(), map);
        (l.Marker.WarpToNotifier, l.Marker.WarpTimerText) = (HangarTests.Ui<Text>("WarpTo", map), HangarTests.Ui<Text>("WarpTimer", map));
        l.Marker.WarpTimer = HangarTests.Ui<Image>("WarpTimerFill", map);
        var info = l.Marker.gameObject.AddComponent<NavigationInformation>();
        info.WarpOutToTransform = new GameObject("WarpOut").transform;
        info.WarpOutToTransform.position = new Vector3(0, 0, 15000);
        // This is the scene name the navigator should store as its next scene when the marker is
        // hovered.
        info.WarpToLevelSceneName = "Level5";
        return l;
    }

    static Level Load()
    {
        Level l = null;
        // Building inside the engine loop and stepping two frames lets each component's start-up
        // run before the test acts.
        EngineLoop.Build(() => l = BuildNavigation());
        Frames(2);
        return l;
    }

    [Fact]
    public void J14_HoveringAMarkerForItsTimer_WarpsOutForAQuarterTank()
    {
        var l = Load();
        l.Marker.OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.Equal((new Vector3(0, 0, 15000), "Level5"), (l.Nav.TravelToPos, l.Nav.NextSceneName));

        // The countdown is about three seconds: at 2.9 s no warp has begun, and by 3.1 s one has.
        EngineLoop.Run(2.9f);
        Assert.False(l.P.Movement.Warping);
        EngineLoop.Run(0.2f);
        Assert.True(l.P.Movement.Warping);
        Assert.Equal(new Vector3(0, 0, 15000), l.P.Movement.WarpToPos);
        // The warp spends a quarter tank, so 0.75 should remain.
        Assert.Equal(0.75f, l.P.Fuel.FuelValue, 3);
        Assert.True(l.Nav.EndingLevel && l.Stars.ExitMission);

        // After another 2.1 s the star field has stopped and the ship has moved past z 100 toward
        // the target.
        EngineLoop.Run(2.1f);
        Assert.Equal(0f, l.Stars.Speed);
        Assert.True(l.P.Ship.transform.position.z > 100f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J14_TooLittleFuel_StoresTheTargetButDoesNotWarp()
    {
        var l = Load();
        l.Marker.OnPointerEnter(new PointerEventData(EventSystem.current));
        // 0.2 is below the quarter tank a warp spends. WarpTo therefore records the target but
        // starts nothing and takes no fuel.
        l.P.Fuel.FuelValue = 0.2f;
        l.Nav.WarpTo();

        Assert.Equal(new Vector3(0, 0, 15000), l.P.Movement.WarpToPos);
        Assert.False(l.P.Movement.Warping || l.Nav.EndingLevel || l.Stars.ExitMission);
        Assert.Equal(0.2f, l.P.Fuel.FuelValue);
    }

    [Fact]
    public void J14_LeavingTheMarkerCancelsTheCountdown_AndTheMarkerShowsDistanceAndHidesBehind()
    {
        var l = Load();
        // The label joins the planet's name with a distance in km, and the marker image starts
        // visible.
        Assert.Equal("Caeli I 15000 km", l.Marker.AreaToTraveToInfo.text);
        Assert.True(l.Marker.GetComponent<Image>().enabled);

        l.Marker.OnPointerEnter(null);
        EngineLoop.Run(2f);
        // Leaving after 2 s and re-entering restarts the countdown, so 4 s in all still produces
        // no warp.
        l.Marker.OnPointerExit(null);
        l.Marker.OnPointerEnter(null);
        EngineLoop.Run(2f);
        Assert.False(l.P.Movement.Warping);

        // Turning the ship 180 degrees puts the planet behind it, and the marker image should be
        // disabled on the next frame.
        l.P.Ship.transform.rotation = Quaternion.Euler(0, 180, 0);
        l.Marker.OnPointerExit(null);
        Frames(1);
        Assert.False(l.Marker.GetComponent<Image>().enabled);
    }
}
