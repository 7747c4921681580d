// Stand-in for the SketchUp host: the selection of a model.
using System.Collections;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostSelection : ISelection
{
    private readonly List<IEntity> _entities = new();
    private readonly HostObservers<ISelectionObserver> _observers = new();

    public void AddObserver(ISelectionObserver observer) => _observers.Add(observer);

    public void Set(IEntity entity)
    {
        _entities.Clear();
        _entities.Add(entity);
        _observers.Notify(o => o.OnSelectionBulkChange(this));
    }

    /// <summary>Erased entities leave the selection, as in SketchUp.</summary>
    public IEnumerator<IEntity> GetEnumerator() => _entities.Where(e => !e.IsDeleted).ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
