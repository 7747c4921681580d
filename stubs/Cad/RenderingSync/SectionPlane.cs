// Stand-in for the renderer's CAD interface library: the section plane of a viewport.
namespace Eltador.Cad.RenderingSync;

public abstract class SectionPlane;
