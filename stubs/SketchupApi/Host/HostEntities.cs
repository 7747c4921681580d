// Stand-in for the SketchUp host: the entities of a model or definition. Adding and erasing are undoable changes that send the
// entities observers' callbacks (and OnEraseEntity to the erased entity's observers).
using System.Collections;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostEntities : IEntities
{
    private readonly List<HostDrawingElement> _items = new();
    private readonly HostObservers<IEntitiesObserver> _observers = new();

    public HostEntities(HostModel model, IEntitiesHost parent)
    {
        Model = model;
        Parent = parent;
    }

    public HostModel Model { get; }

    /// <summary>The model or the definition that owns the collection.</summary>
    public IEntitiesHost Parent { get; }

    public IReadOnlyList<HostDrawingElement> Items => _items;

    public int Count => _items.Count;

    public ISectionPlane? ActiveSectionPlane => _items.OfType<HostSectionPlane>().FirstOrDefault(p => p.IsActive);

    public void AddObserver(IEntitiesObserver observer) => _observers.Add(observer);

    public void RemoveObserver(IEntitiesObserver observer) => _observers.Remove(observer);

    /// <summary>Host side (undoable): adds a face with the outer loop (inches).</summary>
    public HostFace AddFace(dvec3[] vertices) =>
        Add(new HostFace(Model, vertices));

    public HostEdge AddEdge(dvec3 start, dvec3 end) => Add(new HostEdge(Model, start, end));

    /// <summary>Host side (undoable): places an instance of the definition.</summary>
    public HostComponentInstance AddInstance(HostComponentDefinition definition, dmat4 transformation) =>
        Add(new HostComponentInstance(Model, definition, transformation));

    /// <summary>Adds the element as one undoable change.</summary>
    public T Add<T>(T element) where T : HostDrawingElement
    {
        element.Load(false, null, null);
        Model.Change(() => Attach(element), () => Detach(element));
        return element;
    }

    /// <summary>Host side (undoable): erases the element.</summary>
    public void Erase(HostDrawingElement element)
    {
        if (element.Container != this || element.IsDeleted)
            return;
        Model.Change(() => Detach(element), () => Attach(element));
    }

    public void ClearAndAddFaces(dvec3[] vertices, int[] triangleIndices)
    {
        foreach (var element in _items.ToArray())
            Erase(element);
        _observers.Notify(o => o.OnEraseEntities(this));
        for (var i = 0; i + 2 < triangleIndices.Length; i += 3)
            AddFace([vertices[triangleIndices[i]], vertices[triangleIndices[i + 1]], vertices[triangleIndices[i + 2]]]);
    }

    public void AddBoundingBoxEdges(dvec3 min, dvec3 max)
    {
        var c = HostDrawingElement.Corners(Tuple.Create(min, max)).ToArray();
        // Corner i has bit 0 = x, bit 1 = y, bit 2 = z at max; an edge joins corners that differ in one bit.
        for (var i = 0; i < 8; i++)
            foreach (var bit in new[] { 1, 2, 4 })
                if ((i & bit) == 0)
                    AddEdge(c[i], c[i | bit]);
    }

    /// <summary>Adds the element without an undo record or callbacks (model file loading).</summary>
    internal void Load(HostDrawingElement element)
    {
        element.Container = this;
        _items.Add(element);
    }

    internal void NotifyModified(HostDrawingElement element) => _observers.Notify(o => o.OnElementModified(this, element));

    private void Attach(HostDrawingElement element)
    {
        element.Container = this;
        element.IsDeleted = false;
        _items.Add(element);
        _observers.Notify(o => o.OnElementAdded(this, element));
    }

    private void Detach(HostDrawingElement element)
    {
        _items.Remove(element);
        element.IsDeleted = true;
        element.EntityObservers.Notify(o => o.OnEraseEntity(element));
        _observers.Notify(o => o.OnElementRemoved(this, element.Id));
    }

    public IEnumerator<IEntity> GetEnumerator() => _items.Cast<IEntity>().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
