// Stand-in for the renderer's world export library: the exported materials that a live sync session keeps and edits.
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.Materials;

namespace Eltador.WorldExport;

public interface IModifiableMaterialsCollection
{
    void Clear();
    void Set(IReadOnlyDictionary<ExportId, WorldGraphMaterial> materials);
    void AddOrUpdate(ExportId id, Material material);
    void Remove(ExportId id);
    WorldGraphMaterials CreateSnapshot();
}
