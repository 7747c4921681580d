// Stand-in for the SketchUp host: an attribute dictionary (string values). Setting or deleting a key is undoable and sends OnChangeEntity to
// the dictionary's observers, then the owner's change callbacks.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostAttributeDictionary : HostEntity, IAttributeDictionary
{
    private readonly HostAttributeDictionaries _parent;
    private readonly Dictionary<string, string> _values = new();

    public HostAttributeDictionary(HostModel model, HostAttributeDictionaries parent, string name) : base(model)
    {
        _parent = parent;
        Name = name;
    }

    public string Name { get; }

    public override IEntity? Parent => _parent;

    public string? this[string key]
    {
        get => _values.GetValueOrDefault(key);
        set
        {
            var old = this[key];
            Model.Change(() => Put(key, value), () => Put(key, old));
        }
    }

    public IEnumerable<string> GetKeys() => _values.Keys.ToList();

    public string? DeleteKey(string key)
    {
        var old = this[key];
        if (old is not null)
            this[key] = null;
        return old;
    }

    /// <summary>Sets a value without undo or callbacks (model file loading).</summary>
    internal void Load(string key, string value) => _values[key] = value;

    internal override void NotifyModified()
    {
        base.NotifyModified();
        _parent.NotifyOwner();
    }

    private void Put(string key, string? value)
    {
        if (value is null)
            _values.Remove(key);
        else
            _values[key] = value;
        NotifyModified();
    }
}
