// Stand-in for the renderer's CAD interface library: no active section plane.
namespace Eltador.Cad.RenderingSync;

public class NoSectionPlane : SectionPlane;
