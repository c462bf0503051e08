/*
 * Manages a single sit position and a replacement pose animation for whatever avatar the runtime
 * reports on that position. State entry sets the sit target, the sit text and the stored animation
 * name. The changed handler then either requests permission for the seated key or stops the
 * animation. The permissions callback swaps the stock "sit" animation for the stored one. The
 * fields are shared across these handlers, so anim must be set by state entry before any sit event
 * arrives.
 */
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using OpenSim.Region.ScriptEngine.Shared;
using OpenSim.Region.ScriptEngine.Shared.ScriptBase;
using OpenSim.Region.ScriptEngine.XEngine.ScriptBase;
using LSL_Float = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLFloat;
using LSL_Integer = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger;
using LSL_Key = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString;
using LSL_List = OpenSim.Region.ScriptEngine.Shared.LSL_Types.list;
using LSL_Rotation = OpenSim.Region.ScriptEngine.Shared.LSL_Types.Quaternion;
using LSL_String = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString;
using LSL_Vector = OpenSim.Region.ScriptEngine.Shared.LSL_Types.Vector3;
namespace SecondLife
{
public partial class XEngineScript : OpenSim.Region.ScriptEngine.XEngine.ScriptBase.XEngineScriptBase {
/// <summary>
/// offset feeds llSitTarget; anim is assigned in state entry and read by both the stop and start
/// calls; avatar caches the latest sit-target key.
/// </summary>
private LSL_Vector offset; private LSL_String anim, avatar;
public XEngineScript(System.Threading.WaitHandle coopSleepHandle) : base(coopSleepHandle)
{
// A vector of (0, 0, 1), paired with zero rotation in state entry.
offset = new OpenSim.Region.ScriptEngine.Shared.LSL_Types.Vector3((double) (new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLFloat(0.000000)), (double) (new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLFloat(0.000000)), (double) (new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLFloat(1.000000)));
anim = new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString("");
avatar = new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString("");
}
public void default_event_state_entry()
{
opensim_reserved_CheckForCoopTermination();
llSitTarget(offset, OpenSim.Region.ScriptEngine.Shared.ScriptBase.ScriptBaseClass.ZERO_ROTATION);
anim = new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString("turn_180");
llSetSitText(((string) (new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString("Pose"))));
}
public void default_event_changed(OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger change)
{
opensim_reserved_CheckForCoopTermination();
// Bits 1 and 128 are tested only when bit 32 is clear, so a change that carries 32 and 1 together
// does not reset the script.
if ((bool) ((OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger)32 & change))
{
avatar = llAvatarOnSitTarget();
if ((bool) !(avatar != "00000000-0000-0000-0000-000000000000"))
{
if ((bool) (llGetPermissionsKey() != "00000000-0000-0000-0000-000000000000"))
{
llStopAnimation(((string) anim));
}
}
else
{
// The grant arrives asynchronously through default_event_run_time_permissions, which starts the
// animation.
llRequestPermissions(((string) avatar), 16);
}
}
else
{
if ((bool) ((OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger)1 & change))
{
llResetScript();
}
if ((bool) ((OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger)128 & change))
{
llResetScript();
}
}
}
public void default_event_run_time_permissions(OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger perm)
{
opensim_reserved_CheckForCoopTermination();
// "sit" is stopped first so the stored animation replaces it rather than layering over it.
if ((bool) (perm & (OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger)16))
{
llStopAnimation(((string) (new OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString("sit"))));
llStartAnimation(((string) anim));
}
}
}
}
