// Stand-in for the renderer's CAD interface library: an exported world: the root instance and the materials.
namespace Eltador.Cad.ExportedWorld;

public class ExportedWorld
{
    public ExportedInstance Geometry { get; init; }
    public WorldGraphMaterials Materials { get; init; }
}
