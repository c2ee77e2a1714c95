/*
 * Runs the host's Main with standard input and output redirected to strings. It sends one valid
 * wait, two malformed waits and quit, then checks the exit code, the scene log line, the two usage
 * lines, the final quit line and the save file written to DataPath. The finally block puts the
 * console back even when Main throws.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The host as a player starts it: commands on standard input (host/Program.cs).</summary>
public class HostTests : GameTest
{
    [Fact]
    public void AWaitThatIsNotANumberGetsTheUsageLine_AndQuitStillWritesTheSave()
    {
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        Console.SetIn(new StringReader("wait 13\nwait x\nwait 1,5\nquit\n"));
        Console.SetOut(output);
        try { Assert.Equal(0, Program.Main(new[] { DataPath })); }
        finally { Console.SetIn(stdin); Console.SetOut(stdout); }

        // Trimming removes any carriage returns left after splitting on newlines.
        string[] lines = output.ToString().Split('\n').Select(l => l.Trim()).ToArray();
        Assert.Contains("[scene] 1 MainMenu", lines);
        Assert.Contains("[host] unknown command: wait x (click NAME, press ACTION, wait SECONDS, quit)", lines);
        // A comma decimal counts as not a number, just like the letter x.
        Assert.Contains("[host] unknown command: wait 1,5 (click NAME, press ACTION, wait SECONDS, quit)", lines);
        Assert.Equal("[host] quit", lines.Last(l => l != ""));
        Assert.True(File.Exists(Path.Combine(DataPath, "PlayerData.dat")));
    }
}
