// Stand-in for the renderer's CAD interface library: the event of added, modified and removed data objects.
using Eltador.Cad.Documents;

namespace Eltador.Cad.EmbeddedData;

public class DataObjectsModifiedEventArgs(ICadDocument document, DataObject[] added, DataObject[] modified, DataObjectIdentifier[] removed) : EventArgs
{
    public ICadDocument Document { get; } = document;
    public DataObject[] Added { get; } = added;
    public DataObject[] Modified { get; } = modified;
    public DataObjectIdentifier[] Removed { get; } = removed;
}
