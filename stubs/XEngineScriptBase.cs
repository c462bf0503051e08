// Stand-in for OpenSimulator's script engine: the base class of every compiled script, with the
// ll functions that the scripts call, acting on the object that holds them. Each script keeps its
// own listeners, timer and permissions; a reset drops them with the instance.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using OpenSim.Region.ScriptEngine.Shared.Api.Runtime;
using OpenSim.Region.ScriptEngine.Shared.ScriptBase;
using OpenSim.Region.ScriptEngine.XEngine.Script;
using LSL_Types = OpenSim.Region.ScriptEngine.Shared.LSL_Types;

namespace OpenSim.Region.ScriptEngine.XEngine.ScriptBase
{
    internal class ScriptTerminatedException : Exception { }

    public class XEngineScriptBase : ScriptBaseClass
    {
        private const int PRIM_GLOW = 25;
        private const int PERMISSION_TRIGGER_ANIMATION = 16;
        private static readonly Random s_random = new Random();

        internal readonly WaitHandle m_coopSleepHandle;
        internal Engine m_engine;
        internal string m_name;
        internal string m_detected;
        internal readonly Dictionary<int, (int channel, string name, string key, string message)> m_listeners =
            new Dictionary<int, (int, string, string, string)>();
        private int m_nextHandle = 1;
        internal double m_timer;
        private string m_permissionsKey = SceneObject.NULL_KEY;
        private int m_permissions;

        public XEngineScriptBase(WaitHandle coopSleepHandle)
        {
            m_coopSleepHandle = coopSleepHandle;
        }

        private SceneObject Prim => m_engine.Object;

        private void Print(string format, params object[] args)
        {
            Prim.Print(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        // Ends the running event once the engine has signalled this script's handle to stop it.
        public void opensim_reserved_CheckForCoopTermination()
        {
            if (m_coopSleepHandle.WaitOne(0))
                throw new ScriptTerminatedException();
        }

        public void llSay(int channel, string text)
        {
            Print("Object says on channel {0}: {1}", channel, text);
        }

        public void llResetScript()
        {
            m_engine.Reset(this);
            opensim_reserved_CheckForCoopTermination();
        }

        /// <summary>
        /// Only PRIM_GLOW rules are accepted here, and any other rule throws NotSupportedException,
        /// whereas OpenSim applies many other PRIM_ rules.
        /// </summary>
        public void llSetPrimitiveParams(LSL_Types.list rules)
        {
            object[] data = rules.Data;
            for (int i = 0; i < data.Length; i += 3)
            {
                if ((int)data[i] != PRIM_GLOW)
                    throw new NotSupportedException("llSetPrimitiveParams: rule " + data[i] + " is not PRIM_GLOW");
                int face = (LSL_Types.LSLInteger)data[i + 1];
                double glow = (LSL_Types.LSLFloat)data[i + 2];
                Prim.Glow[face] = glow;
                Print("glow of face {0} set to {1}", face, glow);
            }
        }

        public void llTriggerSound(string sound, double volume)
        {
            Print("sound {0} played at volume {1}", sound, volume);
        }

        public void llSitTarget(LSL_Types.Vector3 offset, LSL_Types.Quaternion rot)
        {
            Prim.HasSitTarget = offset.x != 0 || offset.y != 0 || offset.z != 0;
            Prim.SitTargetOffset = offset;
            Prim.SitTargetRotation = rot;
            Print(Prim.HasSitTarget ? "sit target set to {0}, rotation {1}" : "sit target removed", offset, rot);
        }

        public void llSetSitText(string text)
        {
            Prim.SitText = text;
            Print("sit text set to \"{0}\"", text);
        }

        public LSL_Types.LSLString llAvatarOnSitTarget()
        {
            return Prim.HasSitTarget && Prim.SeatedAvatar != null ? Prim.SeatedAvatar : SceneObject.NULL_KEY;
        }

        // The server grants an avatar seated on the object the animation permission with no question.
        public void llRequestPermissions(string agent, int perm)
        {
            // Any other request is never answered here, whereas the real server asks the avatar
            // with a permission dialog.
            if (perm != PERMISSION_TRIGGER_ANIMATION || agent != Prim.SeatedAvatar)
            {
                Print("permission {0} requested of {1}: left unanswered", perm, agent);
                return;
            }
            m_permissionsKey = agent;
            m_permissions = perm;
            Print("permission {0} requested of {1}: granted", perm, agent);
            m_engine.Queue(this, "run_time_permissions", null, new LSL_Types.LSLInteger(perm));
        }

        public LSL_Types.LSLString llGetPermissionsKey()
        {
            return m_permissionsKey;
        }

        private bool MayAnimate()
        {
            if ((m_permissions & PERMISSION_TRIGGER_ANIMATION) != 0)
                return true;
            Print("script error in {0}: animations need PERMISSION_TRIGGER_ANIMATION, which was not granted", m_name);
            return false;
        }

        public void llStartAnimation(string anim)
        {
            if (!MayAnimate())
                return;
            Prim.AnimationsOf(m_permissionsKey).Add(anim);
            Print("animation {0} started on {1}", anim, m_permissionsKey);
        }

        public void llStopAnimation(string anim)
        {
            if (!MayAnimate())
                return;
            Prim.AnimationsOf(m_permissionsKey).Remove(anim);
            Print("animation {0} stopped on {1}", anim, m_permissionsKey);
        }

        public LSL_Types.LSLString llDetectedKey(int number)
        {
            return number == 0 && m_detected != null ? m_detected : SceneObject.NULL_KEY;
        }

        public LSL_Types.LSLFloat llFrand(double mag)
        {
            return new LSL_Types.LSLFloat(s_random.NextDouble() * mag);
        }

        public LSL_Types.LSLInteger llListen(int channel, string name, string key, string message)
        {
            int handle = m_nextHandle++;
            m_listeners[handle] = (channel, name, key, message);
            Print("listener {0} on channel {1}", handle, channel);
            return handle;
        }

        public void llListenRemove(int handle)
        {
            if (m_listeners.Remove(handle))
                Print("listener {0} removed", handle);
        }

        public void llDialog(string avatar, string message, LSL_Types.list buttons, int channel)
        {
            Print("dialog to {0} on channel {1}: \"{2}\" [{3}]", avatar, channel, message.Replace("\n", "\\n"), string.Join(", ", buttons.Data));
        }

        /// <summary>
        /// This stub only records the interval and never fires a timer itself; timer events come
        /// only from Engine.Timer. In OpenSim, the timer fires again after every interval.
        /// </summary>
        public void llSetTimerEvent(double sec)
        {
            m_timer = sec;
            Print(sec > 0 ? "timer set to {0} s" : "timer stopped", sec);
        }

        public LSL_Types.LSLInteger llListFindList(LSL_Types.list src, LSL_Types.list test)
        {
            object[] s = src.Data, t = test.Data;
            for (int i = 0; i + t.Length <= s.Length; i++)
            {
                int j = 0;
                while (j < t.Length && s[i + j].Equals(t[j]))
                    j++;
                if (j == t.Length)
                    return i;
            }
            return -1;
        }

        // The entries from start to end (negative counting from the last) whose index is a multiple of stride.
        public LSL_Types.list llList2ListStrided(LSL_Types.list src, int start, int end, int stride)
        {
            object[] data = src.Data;
            if (start < 0)
                start += data.Length;
            if (end < 0)
                end += data.Length;
            List<object> result = new List<object>();
            for (int i = start; i <= end; i++)
                if (i % stride == 0)
                    result.Add(data[i]);
            return new LSL_Types.list(result.ToArray());
        }

        public LSL_Types.Vector3 llList2Vector(LSL_Types.list src, int index)
        {
            // A non-vector element or an index out of range throws here, whereas LSL's
            // llList2Vector returns ZERO_VECTOR in those cases.
            return (LSL_Types.Vector3)src.Data[index < 0 ? index + src.Length : index];
        }

        public void llSetLinkColor(int linknumber, LSL_Types.Vector3 color, int face)
        {
            Prim.Colors[(linknumber, face)] = color;
            Print("colour of link {0} set to {1} on {2}", linknumber, color, face == -1 ? "all sides" : "face " + face);
        }

        public void llSetColor(LSL_Types.Vector3 color, int face)
        {
            llSetLinkColor(SceneObject.LinkNumber, color, face);
        }
    }
}
