// Stand-in for the renderer's CAD interface library: the outcome of a view name check.
namespace Eltador.Cad.Views;

public class ViewNameValidationResult
{
    public bool IsNameValid { get; init; }
    public string? ErrorMessage { get; init; }
}
