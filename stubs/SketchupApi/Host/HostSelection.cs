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

    /// <summary>Host side: adds the entity, as a shift-click does.</summary>
    public void Add(IEntity entity)
    {
        if (_entities.Contains(entity))
            return;
        _entities.Add(entity);
        _observers.Notify(o => o.OnSelectionAdded(this, entity));
    }

    /// <summary>Host side: deselects the entity.</summary>
    public void Remove(IEntity entity)
    {
        if (_entities.Remove(entity))
            _observers.Notify(o => o.OnSelectionRemoved(this, entity));
    }

    /// <summary>Host side: selects nothing, as a click into the void does.</summary>
    public void Clear()
    {
        _entities.Clear();
        _observers.Notify(o => o.OnSelectionCleared(this));
    }

    /// <summary>Erased entities leave the selection, as in SketchUp.</summary>
    public IEnumerator<IEntity> GetEnumerator() => _entities.Where(e => !e.IsDeleted).ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
