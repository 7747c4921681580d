// Stand-in for the renderer's CAD interface library: the outcome of a material name check.
namespace Eltador.Cad.Materials;

public class MaterialNameValidationResult
{
    public bool IsNameValid { get; init; }
    public int NumberOfNameDuplicates { get; init; }
}
