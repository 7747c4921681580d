// Stand-in for the renderer's CAD interface library: the error for a document that is closed.
namespace Eltador.Cad.Documents;

public class DocumentClosedException(ICadDocument document) : Exception($"The document '{document.Name}' is closed.");
