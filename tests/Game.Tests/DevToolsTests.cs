/*
 * Checks developer helpers. TakeScreenShot must write ScreenShot.png on F5 and leave the HUD
 * canvas enabled. InputTester, MoveTestScript, FindResource and DebuggingScript are run together
 * in one scene. The screenshot file and the console writer are put back in finally blocks, so a
 * failed assertion leaves no file or redirected output behind.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static SacrificeTests;

public class DevToolsTests : GameTest
{
    [Fact]
    public void J46_F5_WritesScreenShotPng_WithTheCanvasesShownAgain()
    {
        // Removes any leftover file so the first check sees only this run's output.
        File.Delete("ScreenShot.png");
        Canvas hud = null;
        EngineLoop.Build(() =>
        {
            hud = Ui<Canvas>("HUD");
            Go("Tools").AddComponent<TakeScreenShot>();
        });
        Frames(2);
        Assert.False(File.Exists("ScreenShot.png"));
        Input.PressKey(KeyCode.F5);
        Frames(3);
        try
        {
            Assert.True(File.Exists("ScreenShot.png"));
            Assert.True(hud.enabled);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally { File.Delete("ScreenShot.png"); }
    }

    [Fact]
    public void J46_InputTesterLogsForward_MoveTestMovesToWarpToPos_TestBlockSetsUpAndRunsTheBlock()
    {
        MoveTestScript mover = null;
        DebuggingScript debug = null;
        FindResource finder = null;
        GameObject on = null, off = null;
        Fungus.Flowchart flowchart = null;
        EngineLoop.Build(() =>
        {
            flowchart = Go("Flowchart", null, "FlowChart").AddComponent<Fungus.Flowchart>();
            Go("Tester").AddComponent<InputTester>();
            mover = Go("Mover").AddComponent<MoveTestScript>();
            mover.rb = mover.gameObject.AddComponent<Rigidbody>();
            mover.rb.useGravity = false;
            mover.WarpToPos = new Vector3(0, 0, 300);
            mover.WarpSpeed = 1f;
            on = Go("MustBeOn");
            on.SetActive(false);
            off = Go("MustBeOff");
            debug = Go("Debugging").AddComponent<DebuggingScript>();
            debug.NeedToBeActive = new[] { on };
            debug.NeedToNotBeActive = new[] { off };
            finder = Go("Finder").AddComponent<FindResource>();
        });
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // Captures console output so the tester's log lines can be counted.
        Console.SetOut(log);
        try
        {
            Rewired.ReInput.players.GetPlayer(0).Hold("Forward", true);
            Frames(50);
        }
        finally { Console.SetOut(console); }
        // About one line per frame while Forward is held; 48 to 50 out of 50 frames allows a frame
        // or two without a line.
        Assert.InRange(log.ToString().Split('\n').Count(l => l.Contains("Forward REgistered")), 48, 50);
        // After 50 frames the mover is halfway to WarpToPos at z 300.
        Assert.Equal(150f, mover.transform.position.z, 0);
        Frames(60);
        // Sixty more frames let it reach WarpToPos exactly and stay there.
        Assert.Equal(mover.WarpToPos, mover.transform.position);
        // FindResource's list also holds the inactive MustBeOn object.
        Assert.Contains(on, finder.objects);

        // TestBlock switches on the NeedToBeActive objects, switches off the NeedToNotBeActive
        // ones, and runs the named block on the tagged flowchart.
        debug.TestBlock("ScenarioUnderTest");
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);
        Assert.Equal(new[] { "ScenarioUnderTest" }, flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
