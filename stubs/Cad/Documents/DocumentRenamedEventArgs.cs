// Stand-in for the renderer's CAD interface library: the event of a renamed document.
namespace Eltador.Cad.Documents;

public class DocumentRenamedEventArgs : EventArgs
{
    public ICadDocument Document { get; init; }
}
