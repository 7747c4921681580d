// Stand-in for the renderer's CAD interface library: the event of an added view.
namespace Eltador.Cad.Views;

public class ViewAddedEventArgs : EventArgs
{
    public ICadView View { get; init; }
}
