// Stand-in for the SketchUp host: any entity of a model: id, deletion, parent, attribute dictionaries and entity observers.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public abstract class HostEntity : IEntity
{
    private static int s_nextId;
    private HostAttributeDictionaries? _dictionaries;

    protected HostEntity(HostModel model)
    {
        Model = model;
        Id = NewId();
    }

    public EntityId Id { get; }

    public bool IsDeleted { get; internal set; }

    public virtual IEntity? Parent => null;

    public HostModel Model { get; }

    IModel IEntity.Model => Model;

    internal HostObservers<IEntityObserver> EntityObservers { get; } = new();

    /// <summary>Null while the entity has no dictionary, as in Ruby.</summary>
    public IAttributeDictionaries? AttributeDictionaries => _dictionaries is { Count: > 0 } ? _dictionaries : null;

    public IAttributeDictionary? AttributeDictionary(string name, bool create) => Dictionaries.Get(name, create);

    /// <summary>The dictionaries collection, created on first use.</summary>
    internal HostAttributeDictionaries Dictionaries => _dictionaries ??= new HostAttributeDictionaries(Model, this, NotifyModified);

    public void AddObserver(IEntityObserver observer) => EntityObservers.Add(observer);

    public void RemoveObserver(IEntityObserver observer) => EntityObservers.Remove(observer);

    /// <summary>Sends the callbacks of a change of this entity (its attributes included).</summary>
    internal virtual void NotifyModified() => EntityObservers.Notify(o => o.OnChangeEntity(this));

    internal static EntityId NewId() => new(Interlocked.Increment(ref s_nextId));

    public override string ToString() => $"{GetType().Name.Replace("Host", "")}#{Id}";
}
