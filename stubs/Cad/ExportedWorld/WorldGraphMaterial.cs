// Stand-in for the renderer's CAD interface library: a material of the exported world.
using Eltador.Cad.Materials;

namespace Eltador.Cad.ExportedWorld;

public record WorldGraphMaterial(Material Material);
