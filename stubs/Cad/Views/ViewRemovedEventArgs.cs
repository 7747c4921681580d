// Stand-in for the renderer's CAD interface library: the event of a removed view.
namespace Eltador.Cad.Views;

public class ViewRemovedEventArgs : EventArgs
{
    public ICadView View { get; init; }
}
