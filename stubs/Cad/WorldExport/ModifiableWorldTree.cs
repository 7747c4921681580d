// Stand-in for the renderer's world export library: the exported world as immutable records; a change rebuilds the path to the root.
using Eltador.Cad.ExportedWorld;

namespace Eltador.WorldExport;

public class ModifiableWorldTree : IModifiableWorldTree
{
    private ExportedInstance? _root;
    private Dictionary<ExportId, ExportedDefinition> _definitions = [];
    private Dictionary<ExportId, ExportedInstance> _instances = [];

    public ExportedInstance RootInstance => _root ?? throw new InvalidOperationException("The world holds no data.");

    public bool HasData => _root is not null;

    public void Clear() => Update(null);

    public void Set(ExportedInstance root) => Update(root);

    public Dictionary<ExportId, ExportedDefinition> CreateOverlayComponentDefinitions() => new(_definitions);

    public ExportedDefinition GetDefinition(ExportId id) =>
        _definitions.TryGetValue(id, out var definition) ? definition : throw new KeyNotFoundException($"No definition {id} in the world.");

    public bool TryGetDefinition(ExportId id, out ExportedDefinition definition) => _definitions.TryGetValue(id, out definition!);

    public ExportedInstance GetInstance(ExportId id) =>
        _instances.TryGetValue(id, out var instance) ? instance : throw new KeyNotFoundException($"No instance {id} in the world.");

    public void Replace(ExportedDefinition oldDefinition, ExportedDefinition updatedDefinition) =>
        Rebuild(d => d.Id == oldDefinition.Id ? updatedDefinition : d, i => i);

    public void Replace(ExportedInstance oldInstance, ExportedInstance updatedInstance) =>
        Rebuild(d => d, i => i.Id == oldInstance.Id ? updatedInstance : i);

    private void Rebuild(Func<ExportedDefinition, ExportedDefinition> replaceDefinition, Func<ExportedInstance, ExportedInstance> replaceInstance)
    {
        // Each definition is mapped once, so a definition shared by many instances stays one object.
        var mapped = new Dictionary<ExportedDefinition, ExportedDefinition>(ReferenceEqualityComparer.Instance);

        ExportedInstance MapInstance(ExportedInstance instance)
        {
            var result = replaceInstance(instance);
            var definition = MapDefinition(result.Definition);
            return ReferenceEquals(definition, result.Definition) ? result : result with { Definition = definition };
        }

        ExportedDefinition MapDefinition(ExportedDefinition definition)
        {
            if (mapped.TryGetValue(definition, out var known))
            {
                return known;
            }

            var result = replaceDefinition(definition);
            var subInstances = result.SubInstances.Select(MapInstance).ToArray();
            if (!subInstances.SequenceEqual(result.SubInstances, ReferenceEqualityComparer.Instance))
            {
                result = result with { SubInstances = subInstances };
            }

            mapped[definition] = result;
            return result;
        }

        Update(MapInstance(RootInstance));
    }

    private void Update(ExportedInstance? root)
    {
        var definitions = new Dictionary<ExportId, ExportedDefinition>();
        var instances = new Dictionary<ExportId, ExportedInstance>();

        void Add(ExportedInstance instance)
        {
            instances.TryAdd(instance.Id, instance);
            if (definitions.TryAdd(instance.Definition.Id, instance.Definition))
            {
                foreach (var subInstance in instance.Definition.SubInstances)
                {
                    Add(subInstance);
                }
            }
        }

        if (root is not null)
        {
            Add(root);
        }

        _root = root;
        _definitions = definitions;
        _instances = instances;
    }
}
