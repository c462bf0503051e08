// Stand-in for OpenSimulator's script engine (XEngine): loads compiled parts into one object,
// creates each part's SecondLife.XEngineScript with a wait handle, and runs its
// default_event_<event> methods one event at a time, in the order they were queued.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using OpenSim.Region.ScriptEngine.Shared.Api.Runtime;
using OpenSim.Region.ScriptEngine.XEngine.ScriptBase;
using LSLInteger = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLInteger;
using LSLString = OpenSim.Region.ScriptEngine.Shared.LSL_Types.LSLString;

namespace OpenSim.Region.ScriptEngine.XEngine.Script
{
    public class Engine
    {
        private const int CHANGED_LINK = 32;

        public readonly SceneObject Object = new SceneObject();
        private readonly List<XEngineScriptBase> m_scripts = new List<XEngineScriptBase>();
        private readonly Queue<(XEngineScriptBase script, string name, string detected, object[] args)> m_events =
            new Queue<(XEngineScriptBase, string, string, object[])>();

        // Loads the part's assembly from beside the program and runs its script's state_entry.
        public void Add(string part)
        {
            m_scripts.Add(Create(Assembly.Load(part).GetType("SecondLife.XEngineScript", true), part));
            Run();
        }

        private XEngineScriptBase Create(Type type, string part)
        {
            XEngineScriptBase script = (XEngineScriptBase)Activator.CreateInstance(type, new ManualResetEvent(false));
            script.m_engine = this;
            script.m_name = part;
            Queue(script, "state_entry", null);
            return script;
        }

        // Stops the instance and puts a new one, with its globals at their first values, in its place.
        internal void Reset(XEngineScriptBase script)
        {
            ((EventWaitHandle)script.m_coopSleepHandle).Set();
            m_scripts[m_scripts.IndexOf(script)] = Create(script.GetType(), script.m_name);
            Object.Print(script.m_name + " reset");
        }

        internal void Queue(XEngineScriptBase script, string name, string detected, params object[] args)
        {
            m_events.Enqueue((script, name, detected, args));
        }

        // Delivers an event to every script in the object; detected is the key llDetectedKey(0) gives.
        public void Post(string name, string detected, params object[] args)
        {
            foreach (XEngineScriptBase script in m_scripts)
                Queue(script, name, detected, args);
            Run();
        }

        public void Touch(string avatar)
        {
            Post("touch_start", avatar, new LSLInteger(1));
        }

        // The avatar chats: a listen event for each listener whose filter matches. Its key serves as its name.
        public void Chat(int channel, string avatar, string text)
        {
            foreach (XEngineScriptBase script in m_scripts)
                foreach (var listener in script.m_listeners.Values)
                    if (listener.channel == channel && Matches(listener.name, avatar) && Matches(listener.key, avatar) && Matches(listener.message, text))
                        Queue(script, "listen", null, new LSLInteger(channel), new LSLString(avatar), new LSLString(avatar), new LSLString(text));
            Run();
        }

        private static bool Matches(string filter, string value)
        {
            return filter == "" || filter == value;
        }

        public void Sit(string avatar)
        {
            Object.SeatedAvatar = avatar;
            Object.AnimationsOf(avatar).Add("sit");
            Object.Print(avatar + " sits on the object and plays sit");
            Post("changed", null, new LSLInteger(CHANGED_LINK));
        }

        public void Stand()
        {
            string avatar = Object.SeatedAvatar;
            if (avatar == null)
                return;
            Object.SeatedAvatar = null;
            Object.AnimationsOf(avatar).Remove("sit");
            Object.Print(avatar + " stands up");
            Post("changed", null, new LSLInteger(CHANGED_LINK));
        }

        // The interval set by llSetTimerEvent passes: a timer event for each script whose timer is set.
        public void Timer()
        {
            foreach (XEngineScriptBase script in m_scripts)
                if (script.m_timer > 0)
                    Queue(script, "timer", null);
            Run();
        }

        private void Run()
        {
            // Runs every queued event on the caller's thread before returning, including events
            // queued meanwhile such as run_time_permissions. OpenSimulator's XEngine runs events
            // on worker threads, so its callers do not wait.
            while (m_events.Count > 0)
            {
                var e = m_events.Dequeue();
                MethodInfo method = e.script.GetType().GetMethod("default_event_" + e.name);
                if (method == null)
                    continue;
                e.script.m_detected = e.detected;
                try
                {
                    method.Invoke(e.script, e.args);
                }
                catch (TargetInvocationException x) when (x.InnerException is ScriptTerminatedException)
                {
                }
                catch (TargetInvocationException x)
                {
                    Object.Print("script error in " + e.script.m_name + ": " + x.InnerException.Message);
                }
            }
        }
    }
}
