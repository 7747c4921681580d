// Stand-in for the maker's interop library: the native arguments the host passes to the plugin's entry point.
namespace Eltador.Interop;

public struct PluginEntryArgs
{
}
