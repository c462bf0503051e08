// Stand-in for OpenSimulator's script engine. 004_part's compiled script has a using directive
// for this namespace, the server's Prolog support, which no script here calls: this declaration
// only makes the namespace exist.
namespace OpenSim.Region.ScriptEngine.Shared.YieldProlog
{
    internal static class NamespaceMarker { }
}
