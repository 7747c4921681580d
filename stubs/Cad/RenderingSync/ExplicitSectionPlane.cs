// Stand-in for the renderer's CAD interface library: an active section plane: (a, b, c, d) with a*x + b*y + c*z + d = 0 in renderer meters, (a, b, c) the kept side's normal.
using GlmSharp;

namespace Eltador.Cad.RenderingSync;

public class ExplicitSectionPlane(dvec4 sectionPlane) : SectionPlane
{
    public dvec4 SectionPlane { get; } = sectionPlane;
}
