// Stand-in for the renderer's CAD interface library: what the host supports.
namespace Eltador.Cad;

public interface ICadConfiguration
{
    bool HasRpcSupport { get; }
    bool IsBimSupported { get; }
    string NameForViews { get; }
    bool AllowCadInputDuringExport { get; }
}
