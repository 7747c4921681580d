// Stand-in for the SketchUp host: what component instances and groups share: a definition placed with a transformation.
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public abstract class HostInstance : HostDrawingElement
{
    private dmat4 _transformation;

    protected HostInstance(HostModel model, HostComponentDefinition definition, dmat4 transformation) : base(model)
    {
        Definition = definition;
        _transformation = transformation;
    }

    public HostComponentDefinition Definition { get; }

    /// <summary>As SketchUp reports it: to model coordinates when the instance is in the open group or instance, else
    /// to the parent's. Setting it is one undoable change.</summary>
    public dmat4 Transformation
    {
        get => Model.ContextTransform(Container) * _transformation;
        set => Change(_transformation, Model.ContextTransform(Container).Inverse * value, v => _transformation = v);
    }

    /// <summary>In the parent's coordinates.</summary>
    public override Tuple<dvec3, dvec3> Bounds =>
        BoxOf(Definition.Entities.Count == 0 ? [] : Corners(Definition.Bounds).Select(p => (_transformation * new dvec4(p, 1)).xyz));
}
