// Stand-in for the renderer's CAD interface library: the renderer's viewport state to store as a new view.
using Eltador.Cad.Documents;

namespace Eltador.Cad.Views;

public class ViewportSnapshot
{
    public ICadDocument Document { get; init; }
    public Camera Camera { get; init; }
    public SunPosition? SunPosition { get; init; }
}
