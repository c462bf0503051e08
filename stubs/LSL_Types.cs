// Stand-in for OpenSimulator's script engine: the LSL value types that the compiled scripts use.
using System.Globalization;

namespace OpenSim.Region.ScriptEngine.Shared
{
    public class LSL_Types
    {
        /// <summary>
        /// Only these conversions and the &amp; operator exist in this stub, whereas OpenSim's
        /// LSLInteger also defines arithmetic and comparison operators.
        /// </summary>
        public struct LSLInteger
        {
            public int value;

            public LSLInteger(int i) { value = i; }

            public static implicit operator LSLInteger(int i) { return new LSLInteger(i); }
            public static implicit operator int(LSLInteger i) { return i.value; }
            public static explicit operator bool(LSLInteger i) { return i.value != 0; }
            public static LSLInteger operator &(LSLInteger a, LSLInteger b) { return new LSLInteger(a.value & b.value); }
        }

        public struct LSLFloat
        {
            public double value;

            /// <summary>
            /// This stub has no implicit conversion from double to LSLFloat, unlike OpenSim's, so a
            /// double must be wrapped with this constructor.
            /// </summary>
            public LSLFloat(double d) { value = d; }

            public static implicit operator double(LSLFloat f) { return f.value; }
        }

        public struct LSLString
        {
            public string m_string;

            public LSLString(string s) { m_string = s; }

            public static implicit operator LSLString(string s) { return new LSLString(s); }
            public static implicit operator string(LSLString s) { return s.m_string; }

            public override string ToString() { return m_string; }
        }

        public struct Vector3
        {
            public double x, y, z;

            public Vector3(double X, double Y, double Z) { x = X; y = Y; z = Z; }

            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "<{0}, {1}, {2}>", x, y, z);
            }
        }

        public struct Quaternion
        {
            public double x, y, z, s;

            public Quaternion(double X, double Y, double Z, double S) { x = X; y = Y; z = Z; s = S; }

            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "<{0}, {1}, {2}, {3}>", x, y, z, s);
            }
        }

        // A struct, as LSL lists are values: default(list), an unset global, is the empty list.
        public struct list
        {
            private object[] m_data;

            public list(params object[] elements) { m_data = elements; }

            public object[] Data { get { return m_data ?? new object[0]; } }
            public int Length { get { return Data.Length; } }
        }
    }
}
