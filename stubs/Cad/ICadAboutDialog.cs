// Stand-in for the renderer's CAD interface library: about dialog requests.
namespace Eltador.Cad;

public interface ICadAboutDialog
{
    event EventHandler<AsyncEventArgs>? OpenAboutDialogRequested;
    Task RequestOpenAboutDialogAsync();
}
