// Stand-in for the renderer's CAD interface library: the event of a changed (renamed) view.
namespace Eltador.Cad.Views;

public class ViewChangedEventArgs : EventArgs
{
    public ICadView View { get; init; }
    public string OldName { get; init; }
}
