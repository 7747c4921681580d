// Stand-in for the SketchUp host: a group: an instance of its own group definition.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostGroup : HostInstance, IGroup
{
    public HostGroup(HostModel model, HostComponentDefinition definition, dmat4 transformation)
        : base(model, definition, transformation)
    {
    }

    IComponentDefinition IGroup.Definition => Definition;
}
