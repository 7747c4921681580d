// Stand-in for the SketchUp host API: a component instance (Ruby Sketchup::ComponentInstance).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IComponentInstance : IDrawingElement
{
    IComponentDefinition Definition { get; }

    dmat4 Transformation { get; set; }
}
