using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.WorldExport;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Applies the changes of one transaction to the exported world and materials.
/// </summary>
public class SketchupTransactionExecutor
{
    private readonly SketchupGeometryParser _geometryParser;
    private readonly ISketchupMaterialParser _materialParser;
    private readonly ISketchupExportIdGenerator _idGenerator;

    public SketchupTransactionExecutor(SketchupGeometryParser geometryParser, ISketchupMaterialParser materialParser, ISketchupExportIdGenerator idGenerator)
    {
        _geometryParser = geometryParser;
        _materialParser = materialParser;
        _idGenerator = idGenerator;
    }

    /// <summary>
    /// Removed entities leave their host's definition; added and modified ones are parsed again where
    /// they are hosted (the model or a definition, so every instance of it sees the change). Layer
    /// changes, removed definitions and undo/redo export the whole model again.
    /// </summary>
    public void Execute(IModifiableWorldTree world, SketchupTransactionChanges changes)
    {
        if (changes.Layers.HasChanges || changes.HasRemovedDefinition || changes.IsUndoRedo)
        {
            ExportAgain(world, changes.Model);
            return;
        }

        var definitions = world.CreateOverlayComponentDefinitions();
        foreach (var removed in changes.Geometry.RemovedEntityIds.GroupBy(x => x.Host))
        {
            if (!world.TryGetDefinition(GetHostId(removed.Key), out var host))
            {
                continue;
            }

            var ids = removed.Select(x => _idGenerator.Export(x.Id)).ToHashSet();
            Replace(world, definitions, host, host with
            {
                Faces = host.Faces.Where(x => !ids.Contains(x.Id)).ToArray(),
                SubInstances = host.SubInstances.Where(x => !ids.Contains(x.Id)).ToArray()
            });
        }

        foreach (var (entity, hostEntity) in changes.Geometry.AddedEntities.Concat(changes.Geometry.ModifiedEntities).Distinct())
        {
            if (entity.IsDeleted)
            {
                continue;
            }

            if (entity is IComponentDefinition definition)
            {
                // A definition in use is parsed again, e.g. after its custom object attributes changed;
                // one not in use yet comes with its first instance.
                var id = _idGenerator.Export(definition.Id);
                if (world.TryGetDefinition(id, out var oldDefinition))
                {
                    definitions.Remove(id);
                    Replace(world, definitions, oldDefinition, _geometryParser.ParseDefinition(definition, definitions));
                }

                continue;
            }

            if (!world.TryGetDefinition(GetHostId(hostEntity), out var host))
            {
                continue;
            }

            var faces = new List<ExportedFace>();
            var instances = new List<ExportedInstance>();
            _geometryParser.ParseEntity(entity, hostEntity, definitions, faces, instances);
            if (faces.Count == 0 && instances.Count == 0)
            {
                continue;
            }

            Replace(world, definitions, host, host with
            {
                Faces = Upsert(host.Faces, faces, x => x.Id),
                SubInstances = Upsert(host.SubInstances, instances, x => x.Id)
            });
        }
    }

    /// <summary>
    /// Modified materials are parsed again, removed ones leave the collection; the materials of linked
    /// files that the geometry took in are added.
    /// </summary>
    public void Execute(IModifiableMaterialsCollection materials, ChangedMaterials changes)
    {
        foreach (var (id, material) in _geometryParser.ExternalDocumentMaterials)
        {
            materials.AddOrUpdate(id, material.Material);
        }

        _geometryParser.ExternalDocumentMaterials.Clear();
        foreach (var id in changes.RemovedMaterialIds)
        {
            materials.Remove(_idGenerator.Export(id));
        }

        foreach (var material in changes.ModifiedMaterials.Distinct().Where(x => !x.IsDeleted))
        {
            materials.AddOrUpdate(_idGenerator.Export(material), _materialParser.ParseMaterial(material, true));
        }
    }

    private void ExportAgain(IModifiableWorldTree world, IModel model)
    {
        var root = _geometryParser.ParseCompleteGeometry(model, _ => { }, false, CancellationToken.None);
        // The Skatter proxies are kept: they change through render instance updates only.
        var container = world.HasData ? world.RootInstance.Definition.SubInstances.FirstOrDefault(x => x.Id == ExportId.SpecialSkatterContainer) : null;
        if (container is not null)
        {
            root = root with
            {
                Definition = root.Definition with
                {
                    SubInstances = root.Definition.SubInstances.Select(x => x.Id == ExportId.SpecialSkatterContainer ? container : x).ToArray()
                }
            };
        }

        world.Set(root);
    }

    private ExportId GetHostId(IEntitiesHost host)
    {
        return _idGenerator.Export(host is IComponentDefinition definition ? definition.Id : (EntityId?)null);
    }

    private static void Replace(IModifiableWorldTree world, Dictionary<ExportId, ExportedDefinition> definitions, ExportedDefinition oldDefinition, ExportedDefinition newDefinition)
    {
        world.Replace(oldDefinition, newDefinition);
        definitions[newDefinition.Id] = newDefinition;
    }

    private static T[] Upsert<T>(T[] existing, List<T> parsed, Func<T, ExportId> getId) where T : class
    {
        var result = existing.Select(x => parsed.FirstOrDefault(p => getId(p) == getId(x)) ?? x).ToList();
        result.AddRange(parsed.Where(p => existing.All(x => getId(x) != getId(p))));
        return result.ToArray();
    }
}
