using Eltador.Cad;
using Eltador.Cad.Documents;
using Eltador.Cad.ExportedWorld;

namespace Eltador.Sketchup.Plugin;

/// <inheritdoc cref="ICadDebug" />
public class SketchupDebug : ICadDebug
{

    /// <inheritdoc />
    public string FormatExportId(ICadDocument document, ExportId id) => id.ToString();

}
