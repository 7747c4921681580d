// Stand-in for the renderer's CAD interface library: debug helpers of the host.
using Eltador.Cad.Documents;
using Eltador.Cad.ExportedWorld;

namespace Eltador.Cad;

public interface ICadDebug
{
    string FormatExportId(ICadDocument document, ExportId id);
}
