// Stand-in for the SketchUp host: a component definition (or a group's definition): its entities, behavior and file path.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostComponentDefinition : HostDrawingElement, IComponentDefinition
{
    public HostComponentDefinition(HostModel model, string name) : base(model)
    {
        Name = name;
        Entities = new HostEntities(model, this);
    }

    public HostEntities Entities { get; }

    IEntities IComponentDefinition.Entities => Entities;

    public string Path { get; internal set; } = "";


    public HostBehavior Behavior { get; } = new();

    IBehavior IComponentDefinition.Behavior => Behavior;

    /// <summary>Set by HostApplication.NotifyRenderInstancesUpdated.</summary>
    public IReadOnlyList<dmat4> RenderInstances { get; internal set; } = [];

    public override Tuple<dvec3, dvec3> Bounds =>
        BoxOf(Entities.Items.Where(e => e is not HostSectionPlane).SelectMany(e => Corners(e.Bounds)));

    public void SaveAs(string path)
    {
        HostModelFile.WriteDefinition(this, path);
        Path = System.IO.Path.GetFullPath(path);
    }

    /// <summary>A definition is not held by an entities collection; a change is reported on the model's entities.</summary>
    internal override void NotifyModified()
    {
        EntityObservers.Notify(o => o.OnChangeEntity(this));
        Model.HostEntities.NotifyModified(this);
    }
}
