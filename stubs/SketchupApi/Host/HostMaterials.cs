// Stand-in for the SketchUp host: the materials of a model; adding and removing are undoable.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostMaterials : IMaterials
{
    private readonly HostModel _model;
    private readonly List<HostMaterial> _materials = new();
    private readonly HostObservers<IMaterialsObserver> _observers = new();
    private HostMaterial? _current;

    public HostMaterials(HostModel model) => _model = model;

    public IReadOnlyList<HostMaterial> Items => _materials;

    public IEnumerable<IMaterial> GetAllMaterials() => _materials;

    /// <summary>Host side: the material with the name, or null.</summary>
    public HostMaterial? this[string name] => _materials.FirstOrDefault(m => m.Name == name);

    /// <summary>Adds a material; a taken name gets a number appended, as in SketchUp.</summary>
    public IMaterial Add(string name) => AddMaterial(name);

    public HostMaterial AddMaterial(string name)
    {
        var unique = name;
        for (var i = 1; this[unique] is not null; i++)
            unique = name + i;
        var material = new HostMaterial(_model, unique);
        _model.Change(() => Attach(material), () => Detach(material));
        return material;
    }

    /// <summary>Host side (undoable): removes the material; faces and instances painted with it keep their reference.</summary>
    public void Remove(HostMaterial material) => _model.Change(() => Detach(material), () => Attach(material));

    public IMaterial? Current
    {
        get => _current;
        set
        {
            _current = (HostMaterial?)value;
            if (_current is { } material)
                _observers.Notify(o => o.OnMaterialSetCurrent(material));
        }
    }

    public void AddObserver(IMaterialsObserver observer) => _observers.Add(observer);

    public void RemoveObserver(IMaterialsObserver observer) => _observers.Remove(observer);

    internal void Load(HostMaterial material) => _materials.Add(material);

    internal void NotifyChanged(HostMaterial material)
    {
        if (_model.IsReplaying)
            _observers.Notify(o => o.OnMaterialUndoRedo(material));
        else
            _observers.Notify(o => o.OnMaterialChange(material));
    }

    private void Attach(HostMaterial material)
    {
        material.IsDeleted = false;
        _materials.Add(material);
        _observers.Notify(o => o.OnMaterialAdd(material));
    }

    private void Detach(HostMaterial material)
    {
        _materials.Remove(material);
        material.IsDeleted = true;
        if (_current == material)
            _current = null;
        material.EntityObservers.Notify(o => o.OnEraseEntity(material));
        _observers.Notify(o => o.OnMaterialRemove(material));
    }
}
