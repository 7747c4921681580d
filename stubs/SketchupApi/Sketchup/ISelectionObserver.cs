// Stand-in for the SketchUp host API: observer of a model's selection (Ruby Sketchup::SelectionObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ISelectionObserver
{
    void OnSelectionAdded(ISelection selection, IEntity entity);

    void OnSelectionBulkChange(ISelection selection);

    void OnSelectionCleared(ISelection selection);

    void OnSelectionRemoved(ISelection selection, IEntity entity);
}
