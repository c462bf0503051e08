// Stand-in for OpenSimulator's region server: the object that holds the scripts, whose state
// they share, and the avatars that touch it, sit on it and play animations.
using System;
using System.Collections.Generic;
using System.IO;
using LSL_Types = OpenSim.Region.ScriptEngine.Shared.LSL_Types;

namespace OpenSim.Region.ScriptEngine.Shared.Api.Runtime
{
    public class SceneObject
    {
        public const string NULL_KEY = "00000000-0000-0000-0000-000000000000";
        // The prim that holds the scripts is the root of its link set.
        public const int LinkNumber = 1;

        public TextWriter Output = Console.Out;
        public readonly Dictionary<int, double> Glow = new Dictionary<int, double>();
        public readonly Dictionary<(int link, int face), LSL_Types.Vector3> Colors = new Dictionary<(int, int), LSL_Types.Vector3>();
        public LSL_Types.Vector3 SitTargetOffset;
        public LSL_Types.Quaternion SitTargetRotation;
        public bool HasSitTarget;
        public string SitText;
        public string SeatedAvatar;
        public readonly Dictionary<string, HashSet<string>> Animations = new Dictionary<string, HashSet<string>>();

        public void Print(string line)
        {
            Output.WriteLine(line);
        }

        public HashSet<string> AnimationsOf(string avatar)
        {
            HashSet<string> playing;
            if (!Animations.TryGetValue(avatar, out playing))
                Animations[avatar] = playing = new HashSet<string>();
            return playing;
        }
    }
}
