/*
 * Script class whose default-state entry handler calls a cooperative-termination check and then
 * says "Script running" on chat channel 0.
 */
using System.Threading;
using OpenSim.Region.ScriptEngine.Shared;
using OpenSim.Region.ScriptEngine.Shared.Api.Runtime;
using OpenSim.Region.ScriptEngine.Shared.ScriptBase;
using OpenSim.Region.ScriptEngine.Shared.YieldProlog;
using OpenSim.Region.ScriptEngine.XEngine.Script;
using OpenSim.Region.ScriptEngine.XEngine.ScriptBase;
namespace SecondLife
{
	public class XEngineScript : XEngineScriptBase
	{
		/// <summary>
		/// The wait handle goes unchanged to the base class.
		/// </summary>
		public XEngineScript(WaitHandle coopSleepHandle) : base(coopSleepHandle)
		{
		}
		public void default_event_state_entry()
		{
			// This check runs before the message, so a termination it acts on comes before
			// anything is said.
			opensim_reserved_CheckForCoopTermination();
			llSay(new LSL_Types.LSLInteger(0), new LSL_Types.LSLString("Script running"));
		}
	}
}
