using Eltador.Cad.Assets;
using Eltador.Localization;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Runs the renderer's asset operations on a model, all in one undo step.
/// </summary>
public class AssetModificator
{
    private readonly IEltadorAssetManager _assetManager;
    private readonly ParametricOptionsSerializer _parametricOptionsSerializer;

    public AssetModificator(IEltadorAssetManager assetManager, ParametricOptionsSerializer parametricOptionsSerializer)
    {
        _assetManager = assetManager;
        _parametricOptionsSerializer = parametricOptionsSerializer;
    }

    /// <summary>
    /// Gives one result per operation, in their order, and reports the percentage done after each.
    /// An operation that fails aborts the undo step, so none of them stays in the model.
    /// </summary>
    public AssetOperationResult[] ExecuteAssetOperations(IModel model, IProgress<int> progress, ICadAssetOperation[] operations)
    {
        return model.RunOperation(SketchUp.Assets_OperationsUndoStep_Name, () =>
        {
            var results = new AssetOperationResult[operations.Length];
            for (var i = 0; i < operations.Length; i++)
            {
                results[i] = operations[i] switch
                {
                    InsertAssetOperation insert => Insert(model, insert),
                    var operation => throw new NotSupportedException($"Asset operation {operation.GetType().Name} is not supported.")
                };
                progress.Report((i + 1) * 100 / operations.Length);
            }

            return results;
        });
    }

    private AssetOperationResult Insert(IModel model, InsertAssetOperation operation)
    {
        if (!_assetManager.TryGetAssetComponentDefinition(model, operation.Asset, out var definition))
        {
            definition = _assetManager.CreateAssetComponentDefinition(model, operation.Asset);
        }

        // The definition holds the asset's points in inches: the world transformation takes them back to the asset's space.
        var instance = model.CreateInstance(definition, _assetManager.GetTransformation(operation.Transformation) * SketchupGeometryParser.WorldTransformation);
        _parametricOptionsSerializer.WriteTo(instance, operation.ParametricOptions);
        return new AssetOperationResult { NativeObjectId = instance.Id.Value.ToString() };
    }
}
