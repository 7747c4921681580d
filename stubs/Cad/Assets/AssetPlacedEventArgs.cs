// Stand-in for the renderer's CAD interface library: the event of a placed asset.
namespace Eltador.Cad.Assets;

public class AssetPlacedEventArgs : EventArgs
{
    public PlaceableAsset Asset { get; init; }
}
