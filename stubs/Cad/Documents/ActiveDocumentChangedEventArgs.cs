// Stand-in for the renderer's CAD interface library: the event of a changed active document (null: none).
namespace Eltador.Cad.Documents;

public class ActiveDocumentChangedEventArgs : EventArgs
{
    public ICadDocument? ActiveDocument { get; init; }
}
