// Stand-in for the SketchUp host: a component instance.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostComponentInstance : HostInstance, IComponentInstance
{
    public HostComponentInstance(HostModel model, HostComponentDefinition definition, dmat4 transformation)
        : base(model, definition, transformation)
    {
    }

    IComponentDefinition IComponentInstance.Definition => Definition;
}
