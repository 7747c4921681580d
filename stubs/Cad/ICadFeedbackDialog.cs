// Stand-in for the renderer's CAD interface library: feedback dialog requests.
namespace Eltador.Cad;

public interface ICadFeedbackDialog
{
    event EventHandler<AsyncEventArgs>? OpenFeedbackDialogRequested;
    Task RequestOpenFeedbackDialogAsync();
}
