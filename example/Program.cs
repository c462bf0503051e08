// The start: puts the named parts' scripts into one object, runs each one's state_entry, then
// delivers the events read from standard input, a line each, to every script in the object.
using System;
using OpenSim.Region.ScriptEngine.Shared.Api.Runtime;
using OpenSim.Region.ScriptEngine.XEngine.Script;
using LSLInteger = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger;
using LSLString = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString;

/// <summary>
/// Each line from standard input is parsed and checked by guards; if no case's guard matches, the
/// line falls to default and the usage text is printed, so a wrong line changes no script state.
/// </summary>
internal static class Program
{
    private const string Usage = "events: touch <avatar> | say <channel> <avatar> <text> | link <num> <text> | sit <avatar> | unsit | changed <flags> | rez | timer";

    private static void Main(string[] parts)
    {
        Engine engine = new Engine();
        foreach (string part in parts)
            engine.Add(part);
        string line;
        // ReadLine gives null only at the end of input, so the program runs until its input
        // closes.
        while ((line = Console.ReadLine()) != null)
        {
            // Only the first space splits, so "say 0 A hello there" gives the command "say" and
            // the rest "0 A hello there".
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length == 2 ? words[1] : "";
            // A say line splits into at most three pieces so the text keeps its spaces ("0", "A",
            // "hello there"); other commands split into two, so extra words raise args.Length and
            // fail guards such as changed's args.Length == 1.
            string[] args = rest.Split(new[] { ' ' }, words[0] == "say" ? 3 : 2);
            // The parsed number is used only in cases whose guard also checks numbered.
            bool numbered = int.TryParse(args[0], out int number);
            switch (words[0])
            {
                case "touch" when rest != "": engine.Touch(rest); break;
                case "say" when numbered && args.Length == 3: engine.Chat(number, args[1], args[2]); break;
                case "link" when numbered && args.Length == 2:
                    // The link message carries sender number 2 and the null key as its id; the
                    // test helper Link sends the same values.
                    engine.Post("link_message", null, new LSLInteger(2), new LSLInteger(number), new LSLString(args[1]), new LSLString(SceneObject.NULL_KEY));
                    break;
                case "sit" when rest != "": engine.Sit(rest); break;
                case "unsit" when rest == "": engine.Stand(); break;
                case "changed" when numbered && args.Length == 1: engine.Post("changed", null, new LSLInteger(number)); break;
                case "rez" when rest == "": engine.Post("on_rez", null, new LSLInteger(0)); break;
                case "timer" when rest == "": engine.Timer(); break;
                default: Console.WriteLine(Usage); break;
            }
        }
    }
}
