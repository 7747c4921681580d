// Stand-in for the renderer's CAD interface library: asset placement and the asset library.
namespace Eltador.Cad.Assets;

public interface ICadAssets
{
    IAssetPlacementStrategy[] PlacementStrategies { get; }
    TransformationCapabilities AssetTransformationCapabilities { get; }
    event EventHandler<AssetPlacedEventArgs>? AssetPlaced;
    event EventHandler<AsyncEventArgs>? OpenAssetLibraryRequested;
    event EventHandler<LinkAssetToFamilyEventArgs>? LinkAssetToFamilyRequested;
    Task RequestOpenAssetLibraryAsync();
}
