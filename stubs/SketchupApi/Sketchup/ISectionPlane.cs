// Stand-in for the SketchUp host API: a section plane (Ruby Sketchup::SectionPlane).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ISectionPlane : IDrawingElement
{
    /// <summary>(a, b, c, d) with a*x + b*y + c*z + d = 0 (inches); (a, b, c) is the unit normal of the side cut away.</summary>
    dvec4 Plane { get; }
}
