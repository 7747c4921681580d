// Stand-in for the renderer's CAD interface library: starting live sync of the host with the renderer.
using Eltador.Cad.Views;

namespace Eltador.Cad.RenderingSync;

public interface ICadRenderingSync
{
    event EventHandler<AsyncEventArgs> StartRendererRequested;
    event EventHandler<AsyncEventArgs> OpenDocumentPanelRequested;
    Task<ICadRenderingSession> ExportAndStartLiveSyncAsync(ILiveViewport viewport, CancellationToken cancellationToken);
    Task PreselectViewForNextStartAsync(ICadView view);
    Task RequestStartRendererAsync();
    Task RequestOpenDocumentPanelAsync();
}
