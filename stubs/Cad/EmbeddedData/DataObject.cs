// Stand-in for the renderer's CAD interface library: a piece of renderer data stored in a document.
namespace Eltador.Cad.EmbeddedData;

public class DataObject(DataObjectIdentifier id, string data)
{
    public DataObjectIdentifier Id { get; } = id;
    public string Data { get; } = data;
}
