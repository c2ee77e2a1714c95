/*
 * Flight tests for the player ship. Each test calls Build, which runs inside EngineLoop.Build to
 * create a player rig and a trigger box that acts as the level boundary. The test then drives
 * input by name, advances time with Frames or EngineLoop.Run, and asserts on movement, fuel,
 * camera and flowchart state. Build stores the rig and the boundary in fields that the test reads
 * afterwards, so every test calls Build before stepping any frame.
 */
using UnityEngine;
using Xunit;

public class FlightTests : GameTest
{
    /// <summary>
    /// Set again by each Build call. The tests reach the ship, input, fuel, cameras, flowchart and
    /// weapon components through it.
    /// </summary>
    PlayerRig.Parts p;
    LevelBoundaryController boundary;

    /// <summary>
    /// When missionStart is given, the movement component gets a MissionStart transform at that
    /// point; otherwise no MissionStart transform is assigned. The boundary box is 500 on each
    /// side, centred on its GameObject at the origin, so it spans ±250 on every axis. A ship at z =
    /// 1000 is therefore outside it, and a ship at the origin is inside.
    /// </summary>
    void Build(Vector3? missionStart = null)
    {
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            if (missionStart.HasValue)
            {
                p.Movement.MissionStartPos = new GameObject("MissionStart").transform;
                p.Movement.MissionStartPos.position = missionStart.Value;
            }
            boundary = new GameObject("Boundary").AddComponent<LevelBoundaryController>();
            var box = boundary.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(500f, 500f, 500f);
            boundary.Boundaries.Add(box);
            boundary.OutOfBoundsFader = boundary.gameObject.AddComponent<SpriteRenderer>();
            boundary.OOBWorldCanvas = new[] { new GameObject("Countdown") };
            // One second is allowed outside the box. The boundary test relies on this: 0.6 s
            // outside leaves the player in play, while 0.6 + 0.5 = 1.1 s ends in OOB.
            boundary.MaxTimerOutOfBoundsAllowed = 1f;
            boundary.OutOfBoundsText = "RETURN ";
        });
    }

    [Fact]
    public void J15_WarpsInToTheStart_ThenRollsAndBoostsOnFuel()
    {
        // Mission start is 2000 units ahead. The ship must be warping after one frame and lie
        // within 10 units of that point once 6 s have passed.
        Build(new Vector3(0f, 0f, 2000f));
        Frames(1);
        Assert.True(p.Movement.Warping);

        EngineLoop.Run(6f);
        Assert.False(p.Movement.Warping);
        Assert.True(Vector3.Distance(p.Ship.transform.position, new Vector3(0f, 0f, 2000f)) < 10f);

        var input = p.Input;
        // A press, then a hold three frames later, must start a barrel roll and leave FuelValue at
        // 0.9.
        input.Press("StrafeLeft");
        Frames(3);
        input.Hold("StrafeLeft", true);
        Frames(1);
        Assert.True(p.Movement.BarrelRoll);
        Assert.Equal(0.9f, p.Fuel.FuelValue, 3);
        input.Hold("StrafeLeft", false);

        input.Hold("Forward", true);
        input.Hold("BoostSpeed", true);
        Frames(25);
        Assert.True(p.Movement.Boosting);
        Assert.True(p.Movement.BoostSpeed > 0f);
        // Boosting for 25 frames must burn more than 0.6 from the post-roll 0.9, which leaves fuel
        // below 0.3.
        Assert.True(p.Fuel.FuelValue < 0.9f - 0.6f);
        Assert.True(p.Ship.GetComponent<Rigidbody>().velocity.magnitude > p.Movement.FlySpeed);
        Assert.Equal(75f, p.Camera.fieldOfView);
        Assert.Equal(75f, p.CamFollow.CockPitCamera.fieldOfView);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J15_WithoutFuel_NoBoostAndNoRoll()
    {
        Build();
        Frames(1);
        // With FuelValue forced to zero, a held boost and two StrafeRight presses two frames apart
        // must start neither boost nor roll. Fuel must stay at exactly 0 while FlySpeed stays
        // positive.
        p.Fuel.FuelValue = 0f;
        var input = p.Input;
        input.Hold("Forward", true);
        input.Hold("BoostSpeed", true);
        Frames(10);
        input.Press("StrafeRight");
        Frames(2);
        input.Press("StrafeRight");
        Frames(1);

        Assert.False(p.Movement.Boosting);
        Assert.False(p.Movement.BarrelRoll);
        Assert.Equal(0f, p.Fuel.FuelValue);
        Assert.True(p.Movement.FlySpeed > 0f);
    }

    [Fact]
    public void J15_OutsideTheBoundary_CountdownEndsInPlayerOOB_AndReturningResetsIt()
    {
        Build();
        Frames(2);
        // After two frames the boundary must report the box the player is in.
        Assert.True(boundary.CurrentBoundary);

        // z = 1000 lies past the box's +250 face. After 0.6 s outside, the tagged OutOfBoundsText
        // must start with the RETURN prefix. Two frames back at the origin must then reset the
        // timer, which is checked by a second 0.6 s trip outside that does not end in OOB.
        p.Ship.transform.position = new Vector3(0f, 0f, 1000f);
        EngineLoop.Run(0.6f);
        Assert.StartsWith("RETURN ", GameObject.FindGameObjectWithTag("OutOfBoundsText").GetComponent<TMPro.TextMeshProUGUI>().text);
        p.Ship.transform.position = Vector3.zero;
        Frames(2);
        p.Ship.transform.position = new Vector3(0f, 0f, 1000f);
        EngineLoop.Run(0.6f);
        Assert.False(p.Movement.OOB);
        Assert.DoesNotContain("PlayerOOB", p.Flowchart.ExecutedBlocks);

        // This adds 0.5 s to the second trip, for 1.1 s outside in total, which exceeds the 1 s
        // limit. OOB must be set and PlayerOOB must run, and two more seconds must not run the
        // block again.
        EngineLoop.Run(0.5f);
        Assert.True(p.Movement.OOB);
        Assert.Equal(new[] { "PlayerOOB" }, p.Flowchart.ExecutedBlocks);
        EngineLoop.Run(2f);
        Assert.Single(p.Flowchart.ExecutedBlocks);
    }

    [Fact]
    public void J15_PlayerShipPause_StopsTheShipAndItsWeapons_Go_ResumesThem()
    {
        Build();
        Frames(1);
        p.Input.Hold("Forward", true);
        Frames(20);
        // The pause must zero the rigidbody's velocity within one frame and set DialogueOn on the
        // weapons, missiles, targeting and camera follow. PlayerShipGo must clear DialogueOn on
        // the weapons and let the ship move again.
        p.Movement.PlayerShipPause();
        Frames(1);

        Assert.Equal(Vector3.zero, p.Ship.GetComponent<Rigidbody>().velocity);
        Assert.True(p.Weapons.DialogueOn && p.Missiles.DialogueOn && p.Targeting.DialogueOn && p.CamFollow.DialogueOn);
        p.Movement.PlayerShipGo();
        Frames(5);
        Assert.False(p.Weapons.DialogueOn);
        Assert.True(p.Ship.GetComponent<Rigidbody>().velocity.magnitude > 0f);
    }

    [Fact]
    public void J15_LeavingTheCockpitView_PutsTheCameraBehindTheShipWhereItIsNow()
    {
        Build();
        p.Input.Hold("Forward", true);
        Frames(50);
        // SwitchView toggles the cockpit view. After 150 frames in the cockpit, switching back
        // must put the camera within 5 units of the chase point, computed from the ship's current
        // pose.
        p.Input.Press("SwitchView");
        Frames(2);
        Assert.True(p.CamFollow.CockPitView);
        Frames(150);
        p.Input.Press("SwitchView");
        Frames(2);

        Assert.False(p.CamFollow.CockPitView);
        Transform ship = p.Ship.transform;
        // The chase point is 5 up and 20 back in the ship's frame. For a ship at the origin with
        // identity rotation it is (0, 5, -20).
        Vector3 chase = ship.position + ship.rotation * new Vector3(0f, 5f, -20f);
        Assert.InRange(Vector3.Distance(p.Camera.transform.position, chase), 0f, 5f);
    }

    [Fact]
    public void J15_AnObstacleBehindTheChaseCamera_PullsItInTowardTheShip()
    {
        Build();
        // The mask 1 << 9 selects layer 9, which is the layer the wall is placed on below.
        p.CamFollow.PlayersLayer = 1 << 9;
        Frames(100);
        float free = Vector3.Distance(p.Camera.transform.position, p.Ship.transform.position);
        var wall = new GameObject("Wall") { layer = 9 }.AddComponent<BoxCollider>();
        wall.size = new Vector3(100f, 100f, 1f);
        // The wall is 15 units behind the camera along the camera's forward axis. With it there,
        // FollowDistance must settle between -18.5 and -15, and the camera must sit 15 to 19 units
        // from the ship, against a free distance of 19 to 22.
        wall.transform.position = p.Camera.transform.position - p.Camera.transform.forward * 15f;
        Frames(150);

        Assert.InRange(free, 19f, 22f);
        Assert.InRange(p.CamFollow.FollowDistance, -18.5f, -15f);
        Assert.InRange(Vector3.Distance(p.Camera.transform.position, p.Ship.transform.position), 15f, 19f);
    }
}
