/*
 * These xUnit tests load a compiled part into a new Engine and send the object's printed lines
 * into a StringWriter. They then drive the scripts with touches, chats, link messages, sits and
 * timer ticks. Printed reads and empties that buffer, so each assertion sees only what was printed
 * since the previous call. Dialog channels are read from the printed dialog line, not written into
 * the tests.
 */
using System.IO;
using System.Text.RegularExpressions;
using OpenSim.Region.ScriptEngine.XEngine.Script;
using Xunit;
using LSLInteger = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger;
using LSLString = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString;
using Vector3 = OpenSim.Region.ScriptEngine.Shared.LSL_Types.Vector3;

public class ScriptTests
{
    /// <summary>
    /// xUnit makes a new instance of the test class for each test, so no test sees another's
    /// output.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    private Engine Start(string part)
    {
        Engine engine = new Engine();
        // The output must be redirected before Add, because Add already runs state_entry, which
        // can print; the 004_part test expects that line.
        engine.Object.Output = output;
        engine.Add(part);
        return engine;
    }

    // What the object printed since the last call.
    private string Printed()
    {
        string text = output.ToString();
        // Clearing the writer's StringBuilder empties it, so the next call returns only later
        // output.
        output.GetStringBuilder().Clear();
        return text;
    }

    private void Link(Engine engine, int num, string text)
    {
        engine.Post("link_message", null, new LSLInteger(2), new LSLInteger(num), new LSLString(text), new LSLString("00000000-0000-0000-0000-000000000000"));
    }

    private static int DialogChannel(string printed)
    {
        // If no dialog line was printed, the group's value is empty and int.Parse throws a
        // FormatException, which fails the test.
        return int.Parse(Regex.Match(printed, @"dialog to A on channel (-?\d+)").Groups[1].Value);
    }

    [Fact]
    public void DefaultScriptSaysScriptRunning()
    {
        Start("004_part");
        Assert.Equal("Object says on channel 0: Script running", Printed().Trim());
    }

    [Fact]
    public void GlowTurnsOnAndOffWithSounds()
    {
        Engine engine = Start("002_part");
        Link(engine, -99, "turn glow on");
        Assert.Contains("sound powerup", Printed());
        // A face missing from Glow would throw KeyNotFoundException, which fails the test, so this
        // also checks that the face was set.
        Assert.Equal(0.4, engine.Object.Glow[2]);
        Assert.Equal(0.4, engine.Object.Glow[0]);
        Link(engine, -99, "turn glow off");
        Assert.Contains("sound powerdown", Printed());
        Assert.Equal(0, engine.Object.Glow[2]);
        Assert.Equal(0, engine.Object.Glow[0]);
    }

    [Fact]
    public void GlowResetsOnlyOnItsOwnChannel()
    {
        Engine engine = Start("002_part");
        Link(engine, -99, "turn glow on");
        Printed();
        Link(engine, -3857343, "do:reset");
        string dialogReset = Printed();
        Assert.Contains("sound powerdown", dialogReset);
        // On channel -3857343 the glow turns off with its sound, but no "reset" line is printed,
        // so the script was not reset.
        Assert.DoesNotContain("reset", dialogReset);
        Assert.Equal(0, engine.Object.Glow[2]);

        Link(engine, -99, "turn glow on");
        Printed();
        Link(engine, -99, "do:reset");
        Assert.Contains("002_part reset", Printed());
        Assert.Equal(0, engine.Object.Glow[0]);

        // A link message on number 7, or unknown text on -99, is expected to print nothing at all.
        Link(engine, 7, "turn glow on");
        Link(engine, -99, "glow please");
        Assert.Equal("", Printed());
    }

    [Fact]
    public void MenuColoursTheThreeLinks()
    {
        Engine engine = Start("003_part");
        engine.Touch("A");
        engine.Chat(DialogChannel(Printed()), "A", "reds");
        engine.Chat(DialogChannel(Printed()), "A", "crimson");
        Vector3 crimson = new Vector3(0.86, 0.08, 0.24);
        // Colors is keyed by link number and face, where -1 stands for all sides.
        Assert.Equal(crimson, engine.Object.Colors[(1, -1)]);
        Assert.Equal(crimson, engine.Object.Colors[(5, -1)]);
        Assert.Equal(crimson, engine.Object.Colors[(6, -1)]);
    }

    [Fact]
    public void MenuIgnoresUnknownAnswersAndTimesOut()
    {
        Engine engine = Start("003_part");
        engine.Touch("A");
        engine.Chat(DialogChannel(Printed()), "A", "reds");
        engine.Chat(DialogChannel(Printed()), "A", "hotpink");
        Assert.Empty(engine.Object.Colors);

        engine.Touch("A");
        int channel = DialogChannel(Printed());
        // After the timer event, a chat on the old dialog channel is expected to print nothing.
        engine.Timer();
        Printed();
        engine.Chat(channel, "A", "reds");
        Assert.Equal("", Printed());
    }

    [Fact]
    public void SeatPlaysTurnWhileSeated()
    {
        Engine engine = Start("001_ScriptEngines");
        engine.Sit("A");
        // Engine.Sit itself adds "sit", so this expects the script to leave only turn_180 playing.
        Assert.Equal(new[] { "turn_180" }, engine.Object.Animations["A"]);
        engine.Stand();
        Assert.Empty(engine.Object.Animations["A"]);
    }

    [Fact]
    public void SeatResetDropsThePermission()
    {
        Engine engine = Start("001_ScriptEngines");
        engine.Sit("A");
        // Unlike Sit and Stand, which post CHANGED_LINK (32), this posts a changed event with flag
        // value 1; turn_180 is expected to stay playing after Stand.
        engine.Post("changed", null, new LSLInteger(1));
        engine.Stand();
        Assert.Equal(new[] { "turn_180" }, engine.Object.Animations["A"]);
    }
}
