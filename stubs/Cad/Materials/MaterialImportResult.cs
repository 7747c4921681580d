// Stand-in for the renderer's CAD interface library: the outcome of a material import.
namespace Eltador.Cad.Materials;

public enum MaterialImportResult
{
    Added,
    Overwritten
}
