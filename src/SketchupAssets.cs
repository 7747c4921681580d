/*
 * Adapts a single asset placement strategy to the asset interface, forwarding its placement events
 * and raising requests to open the asset library.
 */
using System;
using System.Threading.Tasks;
using Eltador.Cad;
using Eltador.Cad.Assets;

namespace Eltador.Sketchup.Plugin;

public class SketchupAssets : ICadAssets
{
    public IAssetPlacementStrategy[] PlacementStrategies { get; }

    /// <summary>
    /// A new object is built on each read, so changes a caller makes to the returned value do not
    /// carry over to later reads.
    /// </summary>
    public TransformationCapabilities AssetTransformationCapabilities => new()
    {
        ArbitraryMatrix = true,
        NonUniformScaling = true,
        Mirroring = true
    };

    public event EventHandler<AssetPlacedEventArgs>? AssetPlaced;

    public event EventHandler<AsyncEventArgs>? OpenAssetLibraryRequested;

    public event EventHandler<LinkAssetToFamilyEventArgs>? LinkAssetToFamilyRequested;

    public SketchupAssets(AssetPlacementStrategy assetPlacementStrategy)
    {
        PlacementStrategies = new IAssetPlacementStrategy[]
        {
            assetPlacementStrategy
        };

        // Each placement is re-raised with this object as sender, so subscribers here never need a
        // reference to the strategy.
        assetPlacementStrategy.AssetPlaced += (sender, args) => AssetPlaced?.Invoke(this, args);
    }

    public async Task RequestOpenAssetLibraryAsync()
    {
        await OpenAssetLibraryRequested.InvokeAsync(this, new AsyncEventArgs());
    }
}
