/*
 * Tests a hackable terminal set 60 units ahead of the player, inside its 80-unit trigger.
 * EngineLoop advances time while the tests watch the slider value, the player's hack line renderer
 * and the flowchart's executed blocks. Leaving the range, turning away or dying sets the progress
 * back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HackingTests : GameTest
{
    PlayerRig.Parts p;
    HackableObjectController hack;

    // The player and a hackable terminal 60 ahead, its range 80, with its sliders and sound.
    void Terminal(System.Action more = null)
    {
        // The optional callback runs in the same build, so the fields it sets are in place before
        // the terminal starts.
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            hack = new GameObject("Terminal").AddComponent<HackableObjectController>();
            hack.transform.position = new Vector3(0f, 0f, 60f);
            var range = hack.gameObject.AddComponent<SphereCollider>();
            range.isTrigger = true;
            range.radius = 80f;
            hack.HackSlider = new GameObject("HackSlider").AddComponent<Slider>();
            hack.CockPitHackSlider = new GameObject("CockPitHackSlider").AddComponent<Slider>();
            hack.HackingAudioSource = hack.gameObject.AddComponent<AudioSource>();
            more?.Invoke();
        });
    }

    [Fact]
    public void J20_FacingInRange_FillsInFourSeconds_RunsTheBlockOnce_LeavingResets()
    {
        GameObject relay = null;
        Terminal(() =>
        {
            hack.FungusBlockToExecute = "TerminalHacked";
            hack.ActivateAfterHack = true;
            relay = new GameObject("Relay");
            relay.SetActive(false);
            hack.ToActivate.Add(relay);
        });
        EngineLoop.Run(2f);
        // After 2 s of a four-second fill, the slider is just under halfway.
        Assert.InRange(hack.HackSlider.value, 0.45f, 0.5f);
        Assert.True(GameObject.FindGameObjectWithTag("PlayerHackPE").GetComponent<LineRenderer>().enabled);

        // At z -500 the ship is 560 units from the terminal, well outside the 80-unit trigger.
        p.Ship.transform.position = new Vector3(0f, 0f, -500f);
        Frames(2);
        Assert.Equal(0f, hack.HackSlider.value);
        Assert.False(hack.HackSlider.gameObject.activeSelf);

        p.Ship.transform.position = Vector3.zero;
        // 3.9 s is still short of a full hack; another 0.3 s (4.2 s in all) completes it and runs
        // the block.
        EngineLoop.Run(3.9f);
        Assert.Empty(p.Flowchart.ExecutedBlocks);
        EngineLoop.Run(0.3f);
        Assert.Equal(new[] { "TerminalHacked" }, p.Flowchart.ExecutedBlocks);
        Assert.True(relay.activeSelf && hack.BlockExecuted);
        // Five more seconds add no second execution, so the block runs once per completed hack.
        EngineLoop.Run(5f);
        Assert.Single(p.Flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J20_TurningAwayOrDying_DropsTheProgress()
    {
        Terminal();
        EngineLoop.Run(1f);
        // A 180° yaw turns the ship away from the terminal at +z while it stays in range.
        p.Ship.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Frames(2);
        Assert.Equal(0f, hack.HackSlider.value);

        EngineLoop.Run(2f);
        Assert.True(hack.HackSlider.value > 0.2f);
        p.Health.isDead = true;
        Frames(2);
        Assert.Equal(0f, hack.HackSlider.value);
    }
}
