// Stand-in for the renderer's CAD interface library: the kind of host.
namespace Eltador.Cad;

public enum HostCad
{
    SketchUp
}
