// Stand-in for the renderer's CAD interface library: settings requests.
namespace Eltador.Cad;

public interface ICadSettings
{
    event EventHandler<AsyncEventArgs> OpenGeneralSettingsDialogRequested;
    Task RequestOpenGeneralSettingsDialogAsync();
}
