// Stand-in for the SketchUp host: the attribute dictionaries of an entity or model. Its Parent is the owner (null for a model).
using System.Collections;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostAttributeDictionaries : HostEntity, IAttributeDictionaries
{
    private readonly List<HostAttributeDictionary> _dictionaries = new();
    private readonly IEntity? _owner;
    private readonly Action _ownerModified;

    public HostAttributeDictionaries(HostModel model, IEntity? owner, Action ownerModified) : base(model)
    {
        _owner = owner;
        _ownerModified = ownerModified;
    }

    public override IEntity? Parent => _owner;

    public int Count => _dictionaries.Count;

    public IAttributeDictionary? this[string name] => _dictionaries.FirstOrDefault(d => d.Name == name);

    /// <summary>The dictionary; with create, a missing one is added as an undoable change.</summary>
    public HostAttributeDictionary? Get(string name, bool create)
    {
        var existing = _dictionaries.FirstOrDefault(d => d.Name == name);
        if (existing is not null || !create)
            return existing;
        var dictionary = new HostAttributeDictionary(Model, this, name);
        Model.Change(() => { dictionary.IsDeleted = false; _dictionaries.Add(dictionary); NotifyModified(); },
            () => { _dictionaries.Remove(dictionary); dictionary.IsDeleted = true; NotifyModified(); });
        return dictionary;
    }

    /// <summary>Adds a dictionary without undo or callbacks (model file loading).</summary>
    internal HostAttributeDictionary Load(string name)
    {
        var dictionary = new HostAttributeDictionary(Model, this, name);
        _dictionaries.Add(dictionary);
        return dictionary;
    }

    /// <summary>A value of one of the dictionaries changed: the owner's change callbacks.</summary>
    internal void NotifyOwner() => _ownerModified();

    /// <summary>OnChangeEntity to the collection's observers, then the owner's change callbacks.</summary>
    internal override void NotifyModified()
    {
        base.NotifyModified();
        _ownerModified();
    }

    public IEnumerator<IAttributeDictionary> GetEnumerator() => _dictionaries.Cast<IAttributeDictionary>().ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
