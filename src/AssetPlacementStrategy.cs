using Eltador.Cad.Assets;
using Eltador.Localization;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Places the renderer's assets into the active model the way SketchUp places components: the
/// asset's definition is found or made, and AssetPlaced is raised once an instance of it is in the
/// model.
/// </summary>
public class AssetPlacementStrategy : IAssetPlacementStrategy, IEntitiesObserver
{
    private readonly ISketchup _sketchup;
    private readonly IEltadorAssetManager _assetManager;
    private readonly ICadDispatcher _dispatcher;
    private readonly ISynchronizedEventQueue _eventQueue;

    /// <summary>
    /// The placement waiting for its instance; a new placement replaces it.
    /// </summary>
    private (IModel Model, IComponentDefinition Definition, PlaceableAsset Asset)? _pending;

    public AssetPlacementStrategy(ISketchup sketchup, IEltadorAssetManager assetManager, ICadDispatcher dispatcher, ISynchronizedEventQueue eventQueue)
    {
        _sketchup = sketchup;
        _assetManager = assetManager;
        _dispatcher = dispatcher;
        _eventQueue = eventQueue;
    }

    public event EventHandler<AssetPlacedEventArgs>? AssetPlaced;

    public Task PlaceAssetAsync(PlaceableAsset asset)
    {
        return _dispatcher.InvokeAsync(() =>
        {
            var model = _sketchup.ActiveModel ?? throw new InvalidOperationException("No model to place the asset in.");
            if (!_assetManager.TryGetAssetComponentDefinition(model, asset, out var definition))
            {
                // Made in an undo step, as files loaded into the model are.
                definition = model.RunOperation(SketchUp.Assets_PlaceUndoStep_Name,
                    () => _assetManager.CreateAssetComponentDefinition(model, asset));
            }

            StopWaiting();
            _pending = (model, definition, asset);
            model.Entities.AddObserver(this);
            model.PlaceComponent(definition, false);
        }, DispatchSource.Remote);
    }

    public void OnElementAdded(IEntities entities, IEntity entity)
    {
        if (_pending is not { } pending || entity is not IComponentInstance instance || !Equals(instance.Definition, pending.Definition))
        {
            return;
        }

        StopWaiting();
        _eventQueue.Invoke(AssetPlaced, this, new AssetPlacedEventArgs { Asset = pending.Asset });
    }

    public void OnElementModified(IEntities entities, IEntity entity) { }

    public void OnElementRemoved(IEntities entities, EntityId entityId) { }

    public void OnEraseEntities(IEntities entities) { }

    private void StopWaiting()
    {
        _pending?.Model.Entities.RemoveObserver(this);
        _pending = null;
    }
}
