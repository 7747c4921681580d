// Stand-in for the renderer's CAD interface library: the projection of a viewport.
namespace Eltador.Cad.Views;

public enum ProjectionState
{
}
