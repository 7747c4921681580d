// Stand-in for the SketchUp host API: the selection of a model (Ruby Sketchup::Selection).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ISelection : IEnumerable<IEntity>
{
    void AddObserver(ISelectionObserver observer);

    /// <summary>Makes the entity the only selected one.</summary>
    void Set(IEntity entity);
}
