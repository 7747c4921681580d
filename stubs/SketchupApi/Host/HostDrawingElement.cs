// Stand-in for the SketchUp host: an entity that sits in an entities collection and is drawn: layer, material, hidden flag.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public abstract class HostDrawingElement : HostEntity, IDrawingElement
{
    protected HostDrawingElement(HostModel model) : base(model) => Layer = model.HostLayers.Layer0;

    /// <summary>The collection that holds the element, null for a definition.</summary>
    public HostEntities? Container { get; internal set; }

    /// <summary>The owning definition, or null at the model's top level.</summary>
    public override IEntity? Parent => Container?.Parent as IEntity;

    /// <summary>The instance or group name, used by the model file's hidden entity lists.</summary>
    public string Name { get; set; } = "";

    public bool Hidden { get; private set; }

    public bool IsVisible => !Hidden;

    public HostLayer Layer { get; private set; }

    ILayer IDrawingElement.Layer => Layer;

    public HostMaterial? Material { get; private set; }

    IMaterial? IDrawingElement.Material => Material;

    public abstract Tuple<dvec3, dvec3> Bounds { get; }

    /// <summary>Host side (undoable): hides or shows the element.</summary>
    public void SetHidden(bool hidden) => Change(Hidden, hidden, v => Hidden = v);

    /// <summary>Host side (undoable): paints the element.</summary>
    public void SetMaterial(HostMaterial? material) => Change(Material, material, v => Material = v);

    /// <summary>Host side (undoable): erases the element from its collection.</summary>
    public void Erase() => Container?.Erase(this);

    /// <summary>Sets a value without notifications (model file loading).</summary>
    internal void Load(bool hidden, HostMaterial? material, HostLayer? layer)
    {
        Hidden = hidden;
        Material = material;
        Layer = layer ?? Layer;
    }

    internal override void NotifyModified()
    {
        base.NotifyModified();
        Container?.NotifyModified(this);
    }

    /// <summary>Sets a value as one undoable change that sends the modification callbacks both ways.</summary>
    protected void Change<T>(T oldValue, T newValue, Action<T> set) =>
        Model.Change(() => { set(newValue); NotifyModified(); }, () => { set(oldValue); NotifyModified(); });

    /// <summary>The box of points, or a zero box when there are none.</summary>
    internal static Tuple<dvec3, dvec3> BoxOf(IEnumerable<dvec3> points)
    {
        var list = points.ToList();
        if (list.Count == 0)
            return Tuple.Create(dvec3.Zero, dvec3.Zero);
        return Tuple.Create(list.Aggregate(dvec3.Min), list.Aggregate(dvec3.Max));
    }

    /// <summary>The eight corners of a box.</summary>
    internal static IEnumerable<dvec3> Corners(Tuple<dvec3, dvec3> box)
    {
        var (min, max) = box;
        for (var i = 0; i < 8; i++)
            yield return new dvec3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
    }
}
