// Stand-in for the renderer's CAD interface library: the open documents of the host.
namespace Eltador.Cad.Documents;

public interface ICadDocuments
{
    ICadDocument ActiveDocument { get; }
    ICadDocument[] GetAllDocuments();
    event EventHandler<ActiveDocumentChangedEventArgs> ActiveDocumentChanged;
    event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
    event EventHandler<DocumentClosedEventArgs> DocumentClosed;
    event EventHandler<DocumentRenamedEventArgs> DocumentRenamed;
    event EventHandler<DocumentAccessChangedEventArgs> DocumentAccessChanged;
}
