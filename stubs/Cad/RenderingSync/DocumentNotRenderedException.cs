// Stand-in for the renderer's CAD interface library: the error for a document that is not the rendered one.
using Eltador.Cad.Documents;

namespace Eltador.Cad.RenderingSync;

public class DocumentNotRenderedException(ICadDocument document) : Exception($"The document '{document.Name}' is not rendered.");
