// Stand-in for OpenSimulator's script engine: the LSL constants that the compiled scripts name.
using LSL_Types = OpenSim.Region.ScriptEngine.Shared.LSL_Types;

namespace OpenSim.Region.ScriptEngine.Shared.ScriptBase
{
    public class ScriptBaseClass
    {
        public const int TRUE = 1;
        public static readonly LSL_Types.Quaternion ZERO_ROTATION = new LSL_Types.Quaternion(0, 0, 0, 1);
    }
}
