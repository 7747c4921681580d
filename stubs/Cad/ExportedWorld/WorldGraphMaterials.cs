// Stand-in for the renderer's CAD interface library: the materials of an exported world by id.
namespace Eltador.Cad.ExportedWorld;

public class WorldGraphMaterials(IReadOnlyDictionary<ExportId, WorldGraphMaterial> materials)
{
    public IReadOnlyDictionary<ExportId, WorldGraphMaterial> Materials { get; } = materials;
}
