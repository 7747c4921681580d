// Stand-in for the renderer's CAD interface library: the request to save a host object as an external document.
using Eltador.Cad.Documents;

namespace Eltador.Cad.CustomObjects;

public class SaveNativeObjectAsExternalDocumentRequestEventArgs : AsyncEventArgs
{
    public ICadDocument Document { get; init; }
    public string NativeObjectId { get; init; }
    public string NameHint { get; init; }
}
