// Stand-in for the renderer's world export library: the exported materials by id; snapshots are copies.
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.Materials;

namespace Eltador.WorldExport;

public class ModifiableMaterialsCollection : IModifiableMaterialsCollection
{
    private readonly Dictionary<ExportId, WorldGraphMaterial> _materials = [];

    public void Clear() => _materials.Clear();

    public void Set(IReadOnlyDictionary<ExportId, WorldGraphMaterial> materials)
    {
        _materials.Clear();
        foreach (var (id, material) in materials)
        {
            _materials[id] = material;
        }
    }

    public void AddOrUpdate(ExportId id, Material material) => _materials[id] = new WorldGraphMaterial(material);

    public void Remove(ExportId id) => _materials.Remove(id);

    public WorldGraphMaterials CreateSnapshot() => new(new Dictionary<ExportId, WorldGraphMaterial>(_materials));
}
