// Stand-in for the renderer's CAD interface library: one kind of renderer data stored in host documents.
using Eltador.Cad.Documents;

namespace Eltador.Cad.EmbeddedData;

public interface ICadEmbeddedDataObjects
{
    event EventHandler<DataObjectsModifiedEventArgs>? DataObjectsModified;
    DataObject[] GetAllStoredData(ICadDocument document);
    DataObject? GetStoredData(DataObjectIdentifier dataObjectId);
    Task StoreDataAsync(DataObject dataObject);
    Task DeleteDataAsync(DataObjectIdentifier dataObjectId);
}
