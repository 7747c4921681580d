// Stand-in for the renderer's CAD interface library: the result of an asset operation (the host id of the object it made).
namespace Eltador.Cad.Assets;

public record AssetOperationResult
{
    public string NativeObjectId { get; init; }
}
