// Stand-in for the renderer's CAD interface library: custom objects (lights, sounds, external documents) of the host.
using Eltador.Cad.Documents;

namespace Eltador.Cad.CustomObjects;

public interface ICadCustomObjects
{
    event EventHandler<AsyncEventArgs>? OpenCustomObjectsDialogRequested;
    event EventHandler<SelectedObjectChangedEventArgs>? SelectedObjectChanged;
    event EventHandler<SaveNativeObjectAsExternalDocumentRequestEventArgs>? SaveNativeObjectAsExternalDocumentRequested;
    Task RequestOpenCustomObjectsDialogAsync();
    Task PlaceNewObjectAsync(CustomObject data);
    Task SetPreviewOfSelectedObjectAsync(CustomObject data);
    Task WriteSelectedObjectAsync(CustomObject data);
    Task EnterEditToolAsync();
    Task SaveNativeObjectAsExternalDocumentAsync(ICadDocument document, string nativeObjectId, string filepath);
}
