// Stand-in for the renderer's CAD interface library: a way of placing assets into the host model.
namespace Eltador.Cad.Assets;

public interface IAssetPlacementStrategy
{
    Task PlaceAssetAsync(PlaceableAsset asset);
}
