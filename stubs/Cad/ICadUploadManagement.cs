// Stand-in for the renderer's CAD interface library: upload management requests.
namespace Eltador.Cad;

public interface ICadUploadManagement
{
    event EventHandler<AsyncEventArgs> OpenUploadManagementDialogRequested;
    Task RequestOpenUploadManagementDialogAsync();
}
