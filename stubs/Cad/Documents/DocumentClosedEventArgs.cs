// Stand-in for the renderer's CAD interface library: the event of a closed document.
namespace Eltador.Cad.Documents;

public class DocumentClosedEventArgs : EventArgs
{
    public ICadDocument Document { get; init; }
}
