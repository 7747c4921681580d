// Stand-in for the renderer's CAD interface library: the identity of a stored data object.
using Eltador.Cad.Documents;

namespace Eltador.Cad.EmbeddedData;

public record DataObjectIdentifier(ICadDocument Document, Guid Id, string Scope);
