// Stand-in for the SketchUp host API: a group (Ruby Sketchup::Group).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IGroup : IDrawingElement
{
    IComponentDefinition Definition { get; }

    dmat4 Transformation { get; }
}
