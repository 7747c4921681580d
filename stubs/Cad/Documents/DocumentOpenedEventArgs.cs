// Stand-in for the renderer's CAD interface library: the event of an opened document.
namespace Eltador.Cad.Documents;

public class DocumentOpenedEventArgs : EventArgs
{
    public ICadDocument Document { get; init; }
}
