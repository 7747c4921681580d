using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.WorldExport;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Applies a scene's hidden entities, layers and layer folders to the exported world.
/// </summary>
public static class VisibilityUpdater
{
    /// <summary>
    /// Faces listed in <paramref name="hiddenGeometry"/>, groups and instances listed in
    /// <paramref name="hiddenObjects"/>, and everything on a hidden layer or on a layer in a hidden folder
    /// are marked hidden; all others visible. A null list hides nothing of its kind.
    /// </summary>
    public static void SetHiddenEntitiesAndLayers(IModifiableWorldTree world, IEntity[]? hiddenGeometry, IEntity[]? hiddenObjects, ILayer[]? hiddenLayers, ILayerFolder[]? hiddenLayerFolders)
    {
        var hiddenFaces = hiddenGeometry?.Select(x => new ExportId(x.Id)).ToHashSet() ?? [];
        var hiddenInstances = hiddenObjects?.Select(x => new ExportId(x.Id)).ToHashSet() ?? [];
        var hiddenLayerNames = hiddenLayers?.Select(x => x.Name).ToHashSet() ?? [];
        foreach (var folder in hiddenLayerFolders ?? [])
        {
            AddLayerNames(folder, hiddenLayerNames);
        }

        var updated = new Dictionary<ExportId, ExportedDefinition>();

        bool IsOnHiddenLayer(string? layer) => layer is not null && hiddenLayerNames.Contains(layer);

        ExportedDefinition Update(ExportedDefinition definition)
        {
            // Definitions are shared, so each is updated once and reused.
            if (updated.TryGetValue(definition.Id, out var done))
            {
                return done;
            }

            var result = definition with
            {
                Faces = definition.Faces.Select(x => x with { IsHidden = hiddenFaces.Contains(x.Id) || IsOnHiddenLayer(x.Layer) }).ToArray(),
                SubInstances = definition.SubInstances.Select(x => x with
                {
                    IsHidden = hiddenInstances.Contains(x.Id) || IsOnHiddenLayer(x.Layer),
                    Definition = Update(x.Definition)
                }).ToArray()
            };
            updated[definition.Id] = result;
            return result;
        }

        var root = world.RootInstance;
        world.Set(root with { Definition = Update(root.Definition) });
    }

    private static void AddLayerNames(ILayerFolder folder, HashSet<string> names)
    {
        names.UnionWith(folder.Layers.Select(x => x.Name));
        foreach (var child in folder.Folders)
        {
            AddLayerNames(child, names);
        }
    }
}
