// Stand-in for the SketchUp host API: observer of a model's selection (Ruby Sketchup::SelectionObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ISelectionObserver
{
    void OnSelectionBulkChange(ISelection selection);
}
