// Stand-in for the renderer's CAD interface library: the event of a document whose access changed.
namespace Eltador.Cad.Documents;

public class DocumentAccessChangedEventArgs : EventArgs;
